/*
 * Declares a four-value alignment enum and a void delegate taking one bool flag.
 */
using System.Windows.Forms;

namespace OBDALIA
{
	/// <summary>
	/// Values run from Left=1 to Justify=4, so default(TextAlign), which is zero, matches no
	/// member.
	/// </summary>
	public enum TextAlign { Left = 1, Right , Center , Justify };

	public delegate void FillTreeviewDelegate( bool bFirstTime );
}
