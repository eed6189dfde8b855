/*
 * Declares a parameterless void delegate type that any matching method can bind to.
 */
namespace OBDALIA
{
	public delegate void FillLabelsDelegate();
}
