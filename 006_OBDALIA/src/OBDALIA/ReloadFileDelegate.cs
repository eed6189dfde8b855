/*
 * Declares a void delegate type that receives one file name string.
 */
namespace OBDALIA
{
	public delegate void ReloadFileDelegate(string fileName);
}
