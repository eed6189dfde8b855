/*
 * Declares a void callback type taking a bool close flag and a long percent.
 */
using System.Management;

namespace OBDALIA
{
	public delegate void DelegatePerformStepProgressBar( bool bClose, long percent );

}
