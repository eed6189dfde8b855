/*
 * Wraps a named Win32 mutex so that separate processes using the same name can take turns through
 * Acquire and Release. The constructor first builds an unmanaged security descriptor whose DACL is
 * marked present but given a null pointer. It wraps that descriptor in inheritable security
 * attributes and then creates or opens the mutex with them. The instance owns the mutex handle and
 * the descriptor memory until its finalizer closes and frees them.
 */
using System;
using System.Runtime.InteropServices;

public class Lock
{
    public struct SECURITY_ATTRIBUTES
    {
        public int nLength;
        public IntPtr pSecurityDescriptor;
        public bool bInheritHandle;
    }
    public struct SECURITY_DESCRIPTOR
    {
        public byte Revision;
        public byte Sbz1;
        public short Control;
        public IntPtr Owner, Group, Sacl, Dacl;
    }
    [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern uint GetLastError();
    [DllImport("kernel32")] internal static extern UInt32 WaitForSingleObject(Int32 hHandle, UInt32 dwMilliseconds);
    [DllImport("kernel32", SetLastError = true)] internal static extern Int32 CreateMutex(ref SECURITY_ATTRIBUTES lpMutexAttributes, bool bInitialOwner, string lpName);
    [DllImport("kernel32")] internal static extern bool ReleaseMutex(Int32 hMutex);
    [DllImport("kernel32")] internal static extern bool CloseHandle(Int32 handle);
    [DllImport("advapi32", SetLastError = true)] private static extern bool InitializeSecurityDescriptor(IntPtr pSecurityDescriptor, Int32 dwRevision);
    [DllImport("advapi32", SetLastError = true)] private static extern bool SetSecurityDescriptorDacl(IntPtr pSecurityDescriptor, bool bDaclPresent, IntPtr pDacl, bool bDaclDefaulted);
    [DllImport("advapi32", SetLastError = true)] private static extern bool IsValidSecurityDescriptor(IntPtr pSecurityDescriptor);
    private String m_ModuleMutexName;
    /// <summary>
    /// Zero means there is no handle; it stays zero when building the descriptor or CreateMutex
    /// fails.
    /// </summary>
    private Int32 m_Mutex = 0;
    private UInt32 m_LastWin32CreateMutexError = 0;
    private const UInt32 INFINITE = 0xFFFFFFFF;
    private SECURITY_ATTRIBUTES m_SecurityAttributes;
    private SECURITY_DESCRIPTOR m_SecurityDescriptor;
    private IntPtr m_pSecurityDescriptor = IntPtr.Zero;

    public Lock(String _moduleMutexName)
    {
        m_ModuleMutexName = _moduleMutexName;
        // If the descriptor cannot be built, no mutex is created and m_Mutex remains 0.
        if(false == BuildMutexDescriptor()) return;
        m_Mutex = CreateMutex(ref m_SecurityAttributes, false, m_ModuleMutexName);
        // Read straight after CreateMutex, before any other interop call can overwrite it; it also
        // reports when an existing mutex of this name was opened instead of a new one being
        // created.
        m_LastWin32CreateMutexError = (UInt32)Marshal.GetLastWin32Error();
        if(0 == m_Mutex)
        {
            System.Diagnostics.Debug.WriteLine(String.Format("Failed to create Mutex: {0}", m_ModuleMutexName));
        }
    }
    ~Lock()
    {
        // The handle is zeroed only when CloseHandle succeeds.
        if(0 != m_Mutex)
        {
            if(CloseHandle(m_Mutex)) m_Mutex=0;
        }
        if(IntPtr.Zero != m_pSecurityDescriptor)
        {
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_pSecurityDescriptor);
            m_pSecurityDescriptor = IntPtr.Zero;
        }
    }
    public UInt32 GetLastWin32CreateMutexError()
    {
        return m_LastWin32CreateMutexError;
    }
    public void Acquire()
    {
        // Blocks with no timeout until the calling thread owns the mutex; each Acquire needs a
        // Release on the same thread.
        UInt32 lWaitResult = WaitForSingleObject(m_Mutex, INFINITE);
    }
    public void Release()
    {
        bool r = ReleaseMutex(m_Mutex);
    }
    bool BuildMutexDescriptor()
    {
        bool bSuccess = false;
        m_SecurityDescriptor = new SECURITY_DESCRIPTOR();
        // Frees any earlier block so that rebuilding does not leak it.
        if(IntPtr.Zero != m_pSecurityDescriptor)
        {
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_pSecurityDescriptor);
        }
        // Allocates unmanaged memory the size of the zeroed struct and copies the struct in,
        // giving the initializer a buffer to fill.
        m_pSecurityDescriptor = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(m_SecurityDescriptor));
        System.Runtime.InteropServices.Marshal.StructureToPtr((object)m_SecurityDescriptor, m_pSecurityDescriptor, true);
        const Int32 SECURITY_DESCRIPTOR_REVISION = 1;
        bool bInitOK = InitializeSecurityDescriptor(m_pSecurityDescriptor, SECURITY_DESCRIPTOR_REVISION);
        // The && chain means each call runs only if the previous one succeeded.
        bool bSetOK = bInitOK && SetSecurityDescriptorDacl(m_pSecurityDescriptor, true, IntPtr.Zero, false);
        bool bValidDaclOK = bSetOK && IsValidSecurityDescriptor(m_pSecurityDescriptor);
        if(bInitOK && bSetOK && bValidDaclOK)
        {
            m_SecurityAttributes = new SECURITY_ATTRIBUTES();
            m_SecurityAttributes.pSecurityDescriptor = m_pSecurityDescriptor;
            // A true value lets child processes inherit the mutex handle.
            m_SecurityAttributes.bInheritHandle = true;
            m_SecurityAttributes.nLength = System.Runtime.InteropServices.Marshal.SizeOf(m_SecurityAttributes);
            bSuccess = true;
        }
        // On failure the block is freed and the pointer is reset, so the finalizer does not free
        // it a second time.
        if((false == bSuccess) && (IntPtr.Zero != m_pSecurityDescriptor))
        {
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_pSecurityDescriptor);
            m_pSecurityDescriptor = IntPtr.Zero;
        }
        return bSuccess;
    }
}
