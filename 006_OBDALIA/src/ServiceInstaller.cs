using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

public static class ServiceInstaller
{
    public const int SC_MANAGER_CREATE_SERVICE = 0x0002;
    public const int SERVICE_KERNEL_DRIVER = 0x00000001;
    public const int SERVICE_WIN32_OWN_PROCESS = 0x00000010;
    public const int SERVICE_ERROR_IGNORE = 0x00000000;
    public const int SERVICE_ERROR_NORMAL = 0x00000001;
    public const int STANDARD_RIGHTS_REQUIRED = 0xF0000;
    public const int SERVICE_QUERY_CONFIG = 0x0001;
    public const int SERVICE_CHANGE_CONFIG = 0x0002;
    public const int SERVICE_QUERY_STATUS = 0x0004;
    public const int SERVICE_ENUMERATE_DEPENDENTS = 0x0008;
    public const int SERVICE_START = 0x0010;
    public const int SERVICE_STOP = 0x0020;
    public const int SERVICE_PAUSE_CONTINUE = 0x0040;
    public const int SERVICE_INTERROGATE = 0x0080;
    public const int SERVICE_USER_DEFINED_CONTROL = 0x0100;
    public const int SERVICE_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SERVICE_QUERY_CONFIG | SERVICE_CHANGE_CONFIG | SERVICE_QUERY_STATUS | SERVICE_ENUMERATE_DEPENDENTS | SERVICE_START | SERVICE_STOP | SERVICE_PAUSE_CONTINUE | SERVICE_INTERROGATE | SERVICE_USER_DEFINED_CONTROL);
    public const int ERROR_SERVICE_EXISTS = 1073;
    public const int ERROR_SERVICE_DOES_NOT_EXIST = 1060;
    public const int ERROR_SERVICE_NOT_ACTIVE = 1062;
    public const int SERVICE_AUTO_START = 0x00000002;
    public const int ERROR_SERVICE_ALREADY_RUNNING = 1056;
    public const int GENERIC_WRITE = 0x40000000;
    public const int DELETE = 0x00010000;
    public const int SERVICE_CONTROL_STOP = 0x00000001;
    public const int SERVICE_STOPPED = 0x00000001;
    public const int SERVICE_RUNNING = 0x00000004;


    [DllImport("advapi32.dll")]
    public static extern IntPtr OpenSCManager(string lpMachineName, string lpSCDB, int scParameter);

    [DllImport("Advapi32.dll")]
    public static extern IntPtr CreateService(IntPtr SC_HANDLE, string lpSvcName, string lpDisplayName,
    int dwDesiredAccess, int dwServiceType, int dwStartType, int dwErrorControl, string lpPathName,
    string lpLoadOrderGroup, int lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword);

    [DllImport("advapi32.dll")]
    public static extern void CloseServiceHandle(IntPtr SCHANDLE);

    [DllImport("advapi32.dll")]
    public static extern int StartService(IntPtr SVHANDLE, int dwNumServiceArgs, string lpServiceArgVectors);

    [DllImport("advapi32.dll", SetLastError = true)]
    public static extern IntPtr OpenService(IntPtr SCHANDLE, string lpSvcName, int dwNumServiceArgs);

    [DllImport("advapi32.dll")]
    public static extern int DeleteService(IntPtr SVHANDLE);

    [DllImport("kernel32.dll")]
    public static extern uint GetLastError();

    [DllImport("advapi32.dll")]
    public static extern int ControlService(IntPtr SVHANDLE, uint dwControl, [Out] IntPtr lpServiceStatus);

    [DllImport("advapi32.dll")]
    public static extern int QueryServiceStatus(IntPtr SVHANDLE, [Out] IntPtr lpServiceStatus);

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SERVICE_STATUS
    {
        public uint dwServiceType;
        public uint dwCurrentState;
        public uint dwControlsAccepted;
        public uint dwWin32ExitCode;
        public uint dwServiceSpecificExitCode;
        public uint dwCheckPoint;
        public uint dwWaitHint;
    }

    /// <summary>
    /// Installs the driver at svcPath as an on-demand kernel service, or reuses it if it is already
    /// installed, then starts it. Returns true once it is running or the wait runs out.
    /// </summary>
    public static bool InstallAndStartService(string svcPath, string svcName, string svcDispName)
    {
        IntPtr sh = IntPtr.Zero;
        IntPtr svh = IntPtr.Zero;
        bool ret = false;
        uint lastError;

        IntPtr lpServiceStatus = IntPtr.Zero;

        try
        {
            // One unmanaged SERVICE_STATUS buffer is reused for every status query and freed in
            // the finally block.
            lpServiceStatus =
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SERVICE_STATUS)));
            if (lpServiceStatus == IntPtr.Zero)
                return ret;

            // open SCManager
            sh = OpenSCManager(null, null, SC_MANAGER_CREATE_SERVICE);
            if (sh == IntPtr.Zero)
                return ret;

            // create service or open existing service
            svh = CreateService(
                sh,
                svcName, svcDispName,
                ServiceInstaller.SERVICE_ALL_ACCESS,
                ServiceInstaller.SERVICE_KERNEL_DRIVER,
                3, // demand start
                ServiceInstaller.SERVICE_ERROR_IGNORE,
                svcPath, null, 0, null, null, null);

            // GetLastError must be read right after CreateService, before any other API call can
            // overwrite it.
            lastError = GetLastError();

            // service is already installed(not affect)
            if (svh == IntPtr.Zero && lastError != ERROR_SERVICE_EXISTS)
                return ret;

            // if service existed and failed to create, open it
            if (svh == IntPtr.Zero)
            {
                // An existing service is reopened with only query and start rights, which is all
                // the rest of this method needs.
                svh = OpenService(sh, svcName, ServiceInstaller.SERVICE_QUERY_STATUS | ServiceInstaller.SERVICE_START);
                if (svh == IntPtr.Zero)
                {
                    return ret;
                }
            }

            // start driver service
            int result = StartService(svh, 0, null);
            lastError = GetLastError();

            // service is already running(not affect)
            if (result == 0 && lastError != ERROR_SERVICE_ALREADY_RUNNING)
                return ret;

            // The loop polls up to 10 times with 100 ms between polls, so the service gets about
            // one second to reach SERVICE_RUNNING before the loop gives up.
            int count = 10; // wait for 1000 millisec
            do
            {
                if (QueryServiceStatus(svh, lpServiceStatus) == 0)
                {
                    lastError = GetLastError();
                    return ret;
                }
                else
                {
                    SERVICE_STATUS status = (SERVICE_STATUS)Marshal.PtrToStructure(lpServiceStatus, typeof(SERVICE_STATUS));
                    if (status.dwCurrentState == ServiceInstaller.SERVICE_RUNNING)
                    {
                        ret = true;
                        return ret;
                    }
                }
                Thread.Sleep(100);
            } while (--count > 0);
            // When the wait runs out without seeing SERVICE_RUNNING, this still counts as success,
            // because StartService was accepted or the service was already running.
            ret = true;
        }
        finally
        {
            // Handles are closed service-first, then the manager, on every return path, including
            // the early returns inside the try block.
            if (svh != IntPtr.Zero)
            {
                CloseServiceHandle(svh);
            }

            if (sh != IntPtr.Zero)
            {
                CloseServiceHandle(sh);
            }

            if (lpServiceStatus != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(lpServiceStatus);
            }
        }

        return ret;
    }

    /// <summary>
    /// Stops the driver service and deletes it. A service that does not exist counts as success.
    /// </summary>
    public static bool StopAndUninstallService(string svcName)
    {
        bool ret = false;
        IntPtr sh = IntPtr.Zero;
        IntPtr svh = IntPtr.Zero;
        uint lastError;

        IntPtr lpServiceStatus = IntPtr.Zero;

        try
        {
            lpServiceStatus =
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SERVICE_STATUS)));
            if (lpServiceStatus == IntPtr.Zero)
                return ret;

            // open SCManager
            sh = ServiceInstaller.OpenSCManager(null, null, GENERIC_WRITE);
            if (sh == IntPtr.Zero)
                return ret;

            // open service
            svh = ServiceInstaller.OpenService(sh, svcName,
                ServiceInstaller.DELETE | ServiceInstaller.SERVICE_STOP | ServiceInstaller.SERVICE_QUERY_STATUS);
            lastError = GetLastError();

            // service does not exist
            if (svh == IntPtr.Zero && lastError == ERROR_SERVICE_DOES_NOT_EXIST)
            {
                ret = true;
                return ret;
            }

            // service exists
            if (svh != IntPtr.Zero)
            {
                // stop service
                if (ControlService(svh, ServiceInstaller.SERVICE_CONTROL_STOP, lpServiceStatus) == 0)
                {
                    lastError = GetLastError();

                    // error occurred excluding "Service has not been started."
                    if (lastError != ERROR_SERVICE_NOT_ACTIVE)
                    {
                        return ret;
                    }
                }

                // check if service is stopped
                int count = 10; // wait for 1000 millisec
                do
                {
                    if (QueryServiceStatus(svh, lpServiceStatus) == 0)
                    {
                        lastError = GetLastError();
                        break;
                    }
                    else
                    {
                        SERVICE_STATUS status = (SERVICE_STATUS)Marshal.PtrToStructure(lpServiceStatus, typeof(SERVICE_STATUS));
                        // The service is deleted only after it has been seen stopped, so a stop
                        // still pending after about one second leaves it installed and returns
                        // false.
                        if (status.dwCurrentState == ServiceInstaller.SERVICE_STOPPED)
                        {
                            // delete service
                            DeleteService(svh);
                            lastError = GetLastError();
                            // Success is set whatever DeleteService returns.
                            ret = true;
                            break;
                        }
                    }
                    Thread.Sleep(100);
                } while (--count > 0);
            }
        }
        finally
        {
            if (svh != IntPtr.Zero)
            {
                ServiceInstaller.CloseServiceHandle(svh);
            }

            if (sh != IntPtr.Zero)
            {
                ServiceInstaller.CloseServiceHandle(sh);
            }

            if (lpServiceStatus != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(lpServiceStatus);
            }
        }

        return ret;
    }
}
