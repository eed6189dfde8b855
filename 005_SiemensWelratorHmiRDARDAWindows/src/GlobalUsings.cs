// The part was written with implicit usings; these are the ones its files need. System.Threading
// stays out: it would make Timer ambiguous in Controls/PopupControl.cs.
global using System;
global using System.Drawing;
global using System.Windows.Forms;
