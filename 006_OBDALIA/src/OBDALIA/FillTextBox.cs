/*
 * Declares a void delegate type taking a string and an integer progressPerformStep.
 */
namespace OBDALIA
{
	public delegate void DelegateFillTextBox( string textString, int progressPerformStep );
}
