/*
 * Declares a void delegate type with no parameters and no result.
 */
using System.Windows.Forms;

namespace OBDALIA
{
	public delegate void UpdateWindow();
}
