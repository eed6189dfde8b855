// The part was written with the SDK's implicit usings; these are the ones its built files need.
global using System;
