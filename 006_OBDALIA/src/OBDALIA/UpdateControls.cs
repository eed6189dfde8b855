/*
 * Declares a void delegate type that receives a single integer switch value.
 */
namespace OBDALIA
{
	public delegate void UpdateControls( int iSwitch );
}
