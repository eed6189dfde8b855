/*
 * Has the same signature as FillTreeviewDelegate, yet C# won't implicitly convert between the two
 * delegate types.
 */
namespace OBDALIA
{
	public delegate void WatchWindowDelegate( bool bFirstTime );
}
