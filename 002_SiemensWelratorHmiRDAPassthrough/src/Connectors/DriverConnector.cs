/*
 * Opens a serial device driver with Win32 overlapped I/O, configures it, and moves bytes between
 * the device and the base connector's message pipeline. ConnectAsync opens the device exclusively,
 * then applies line settings, read/write timeouts, an event mask and, when settings are synced, an
 * LSR/MST escape-insertion mode whose driver reply is fed to ReadMessagesAsync; a failure or
 * cancellation at any step closes the handle. Once connected, a long-running loop waits for
 * receive or DSR events and passes each read of up to 1024 bytes to ReadMessagesAsync, while
 * ProcessSendMessageAsync writes outgoing data. _deviceHandle and IsConnected are shared by the
 * loop, the send path and DisconnectAsync, which cancels the loop, cancels pending I/O and closes
 * the handle. Each overlapped operation uses a manual-reset event created by its own method and
 * closed in a finally block.
 */
using Microsoft.Win32.SafeHandles;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors.Filters;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors
{
    public class DriverConnector : BaseConnector
    {
        /// <summary>
        /// Used as a duration in milliseconds, not as a wait result code: it bounds
        /// WaitForSingleObject before each blocking GetOverlappedResult and is the retry delay in
        /// the event loop.
        /// </summary>
        private const int WAIT_TIMEOUT = 1000;
        /// <summary>
        /// Width of the signature field in the 9-byte IOCTL input: byte 0 is the lead byte, bytes
        /// 1-4 hold the signature, bytes 5-8 hold the mask.
        /// </summary>
        private const int C0CE_SIGNATURE_SIZE = 4;
        /// <summary>
        /// One control code serves both the capability query in GetLSRMSTCaps and the mode setting
        /// in SetEscModeAsync; the mask in bytes 5-8 of the input tells them apart.
        /// </summary>
        private const UInt32 IOCTL_SERIAL_LSRMST_INSERT = 1769596;
        /// <summary>
        /// Sent as the mask when asking the driver for its capabilities instead of setting a mode.
        /// </summary>
        private const UInt32 C0CE_INSERT_IOCTL_CAPS = 0xffffffff;
        /// <summary>
        /// When this bit is in the final mask, SetEscModeAsync reserves an output buffer for the
        /// driver's reply; without it the buffer size stays zero.
        /// </summary>
        private const UInt32 C0CE_INSERT_IOCTL_GET = 0x01000000;
        private const UInt32 C0CE_INSERT_IOCTL_RXCLEAR = 0x02000000;
        /// <summary>
        /// LSR and MST together form the fallback mask when the capability query fails.
        /// </summary>
        private const UInt32 C0CE_INSERT_ENABLE_LSR = 0x00000001;
        private const UInt32 C0CE_INSERT_ENABLE_MST = 0x00000002;
        private const UInt32 C0CE_INSERT_ENABLE_RBR = 0x00000100;
        private const UInt32 C0CE_INSERT_ENABLE_RLC = 0x00000200;
        private const UInt32 C0CE_INSERT_ENABLE_LSR_BI = 0x00000400;

        /// <summary>
        /// Only these three characters are copied into the four-byte signature field, so byte 4 of
        /// each input buffer stays zero.
        /// </summary>
        private static readonly char[] C0CE_SIGNATURE = { 'c', '0', 'c' };

        #region WinAPIs

        /// <summary>
        /// Every import sets SetLastError, so Marshal.GetLastWin32Error returns the code of the
        /// call that just failed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern SafeFileHandle CreateFile(
            string lpFileName,
            ulong dwDesiredAccess,
            uint dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(
            SafeFileHandle hFile,
            IntPtr lpBuffer,
            uint nNumberOfBytesToWrite,
            out uint lpNumberOfBytesWritten,
            ref OVERLAPPED lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern bool ReadFile(
            SafeFileHandle hFile,
            IntPtr lpBuffer,
            uint nNumberOfBytesToRead,
            out uint lpNumberOfBytesRead,
            ref OVERLAPPED lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "CancelIoEx", SetLastError = true)]
        private static extern bool CancelIoEx(
            SafeFileHandle hFile,
            IntPtr lpOverlapped);

        /// <summary>
        /// Input is a managed array; output goes to an unmanaged AllocHGlobal buffer whose address
        /// stays fixed until the call completes.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        private static extern bool DeviceIoControl(
            SafeFileHandle hDevice,
            uint dwIoControlCode,
            byte[] lpInBuffer,
            uint nInBufferSize,
            IntPtr lpOutBuffer,
            uint nOutBufferSize,
            out uint lpBytesReturned,
            ref OVERLAPPED lpOverlapped);

        /// <summary>
        /// All callers pass bWait as true, so this blocks until the operation finishes or is
        /// cancelled.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetOverlappedResult", SetLastError = true)]
        private static extern bool GetOverlappedResult(
            SafeFileHandle hFile,
            ref OVERLAPPED lpOverlapped,
            out uint lpNumberOfBytesTransferred,
            bool bWait);

        [DllImport("kernel32.dll", EntryPoint = "CreateEvent", SetLastError = true)]
        private static extern IntPtr CreateEvent(
            IntPtr lpEventAttributes,
            bool bManualReset,
            bool bInitialState,
            string? lpName);

        [DllImport("kernel32.dll", EntryPoint = "ResetEvent", SetLastError = true)]
        private static extern IntPtr ResetEvent(IntPtr hEvent);

        /// <summary>
        /// Used only for the COMSTAT input-queue count; the error flags are discarded.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ClearCommError", SetLastError = true)]
        private static extern bool ClearCommError(
            SafeFileHandle hFile,
            out uint lpErrors,
            out COMSTAT lpStat);

        [DllImport("kernel32.dll", EntryPoint = "SetCommMask", SetLastError = true)]
        private static extern bool SetCommMask(
            SafeFileHandle hFile,
            uint dwEvtMask);

        /// <summary>
        /// Reports only the events selected earlier by SetCommMask.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WaitCommEvent", SetLastError = true)]
        private static extern bool WaitCommEvent(
            SafeFileHandle hFile,
            out uint lpEvtMask,
            ref OVERLAPPED lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(
            IntPtr hObject);

        [DllImport("kernel32.dll", EntryPoint = "GetCommState", SetLastError = true)]
        private static extern bool GetCommState(
            SafeFileHandle hFile,
            ref DCB lpDCB);

        [DllImport("kernel32.dll", EntryPoint = "SetCommState", SetLastError = true)]
        private static extern bool SetCommState(
            SafeFileHandle hFile,
            ref DCB lpDCB);

        [DllImport("kernel32.dll", EntryPoint = "GetCommTimeouts", SetLastError = true)]
        private static extern bool GetCommTimeouts(
            SafeFileHandle hFile,
            out COMMTIMEOUTS lpCommTimeouts);

        [DllImport("kernel32.dll", EntryPoint = "SetCommTimeouts", SetLastError = true)]
        private static extern bool SetCommTimeouts(
            SafeFileHandle hFile,
            ref COMMTIMEOUTS lpCommTimeouts);

        /// <summary>
        /// Callers ignore the returned status; the following GetOverlappedResult call decides the
        /// outcome.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject", SetLastError = true)]
        private static extern uint WaitForSingleObject(
            IntPtr hHandle,
            uint dwMilliseconds);

        [DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int FormatMessage(
            int dwFlags,
            IntPtr lpSource,
            int dwMessageId,
            int dwLanguageId,
            StringBuilder lpBuffer,
            int nSize,
            IntPtr Arguments);

        /// <summary>
        /// The same value, 512, is also used as the message buffer capacity in GetLastErrorMessage.
        /// </summary>
        private const int FORMAT_MESSAGE_IGNORE_INSERTS = 512;
        private const int FORMAT_MESSAGE_FROM_SYSTEM = 4096;
        /// <summary>
        /// EV_RXCHAR and EV_DSR together are the comm mask; either one makes the event loop attempt
        /// a read.
        /// </summary>
        private const uint EV_RXCHAR = 0x0001;
        private const uint EV_DSR = 0x0010;
        private const uint CREATE_NEW = 1;
        private const uint CREATE_ALWAYS = 2;
        private const uint OPEN_EXISTING = 3;
        private const uint OPEN_ALWAYS = 4;
        private const uint TRUNCATE_EXISTING = 5;
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint GENERIC_EXECUTE = 0x20000000;
        private const uint GENERIC_ALL = 0x10000000;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const uint FILE_FLAG_WRITE_THROUGH = 0x80000000;
        private const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        private const uint FILE_FLAG_NO_BUFFERING = 0x20000000;
        private const uint FILE_FLAG_RANDOM_ACCESS = 0x10000000;
        private const uint FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000;
        private const uint FILE_FLAG_DELETE_ON_CLOSE = 0x04000000;
        private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private const uint FILE_FLAG_POSIX_SEMANTICS = 0x01000000;
        private const uint FILE_FLAG_SESSION_AWARE = 0x00800000;
        private const uint FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;
        private const uint FILE_FLAG_OPEN_NO_RECALL = 0x00100000;
        private const uint FILE_FLAG_FIRST_PIPE_INSTANCE = 0x00080000;
        /// <summary>
        /// The overlapped call was accepted but has not finished; every caller treats this as a
        /// normal path and waits for completion.
        /// </summary>
        private const uint ERROR_IO_PENDING = 997;

        #endregion WinAPIs

        #region Structures

        /// <summary>
        /// Values fit the two-bit fDtrControl field, bits 4-5 of DCB.Flags.
        /// </summary>
        private enum DTR_CONTROL
        {
            DISABLE = 0,
            ENABLE = 1,
            HANDSHAKE = 2
        }

        /// <summary>
        /// Values fit the two-bit fRtsControl field, bits 12-13 of DCB.Flags; TOGGLE = 3 is the
        /// largest value the 0x3 mask allows.
        /// </summary>
        private enum RTS_CONTROL
        {
            DISABLE = 0,
            ENABLE = 1,
            HANDSHAKE = 2,
            TOGGLE = 3
        }

        private enum STOPBIT
        {
            One = 0,
            OnePointFive = 1,
            Two = 2
        }

        /// <summary>
        /// Mirrors the Win32 DCB layout; DCBlength must be set to its marshalled size before
        /// GetCommState fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DCB
        {
            public uint DCBlength;
            public uint BaudRate;
            public uint Flags; // Thay thế các bit fields bằng 1 uint
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }

        /// <summary>
        /// All values are in milliseconds; SetTimeout fills them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COMMTIMEOUTS
        {
            public uint ReadIntervalTimeout;
            public uint ReadTotalTimeoutMultiplier;
            public uint ReadTotalTimeoutConstant;
            public uint WriteTotalTimeoutMultiplier;
            public uint WriteTotalTimeoutConstant;
        }

        /// <summary>
        /// Each operation builds a fresh zeroed structure with only hEvent set, so the Internal
        /// fields start clear.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct OVERLAPPED
        {
            public IntPtr Internal;
            public IntPtr InternalHigh;
            public uint Offset;
            public uint OffsetHigh;
            public IntPtr hEvent;
        }

        /// <summary>
        /// The Win32 bit fields are packed into fFlags; only cbInQue is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COMSTAT
        {
            public uint fFlags;
            public uint cbInQue;
            public uint cbOutQue;
        }

        #endregion Structures

        /// <summary>
        /// Replaced by every ConnectAsync; DisconnectAsync closes it without clearing the field,
        /// and only DisposeAsync sets it to null.
        /// </summary>
        private SafeFileHandle? _deviceHandle; // Handle of the device
        /// <summary>
        /// Created on each successful connect; cancelling its token ends the event loop.
        /// </summary>
        private CancellationTokenSource? _cts;

        public string DeviceName { get; private set; }
        public bool IsVirtual { get; private set; }
        /// <summary>
        /// Read by ConnectAsync to decide on the escape mode; the escape-parsing filter is
        /// registered only in the constructor, so changing this later does not add or remove that
        /// filter.
        /// </summary>
        public bool ShouldSyncSetting { get; set; }

        /// <summary>
        /// Covers a missing handle, an invalid one returned by a failed CreateFile, and one already
        /// closed by DisconnectAsync, since that method closes the handle but leaves the field set.
        /// </summary>
        private bool IsHandleValid => _deviceHandle != null && !_deviceHandle.IsInvalid && !_deviceHandle.IsClosed;
        public DriverConnector(string deviceName, bool isVirtual = true, bool useDynamicSetting = true)
        {
            DeviceName = deviceName;
            IsVirtual = isVirtual;
            ShouldSyncSetting = useDynamicSetting;

            // The filter type must be in FilterConfig before InitFilter runs, so the order of
            // these two calls matters.
            if (ShouldSyncSetting)
            {
                FilterConfig.Add(typeof(EscParseFilter));
                InitFilter();
            }
        }

        public override async Task<ActionResult> ConnectAsync(CancellationToken token = default)
        {
            // Only an active connection is rejected; a handle left from a failed or closed
            // connection is simply replaced below.
            if (IsConnected && _deviceHandle is not null)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Already connected");
            }

            // For DeviceName "COM3", a virtual device opens "\\.\V_COM3" and a real one
            // "\\.\COM3".
            var devicePath = $@"\\.\{(IsVirtual ? "V_" : "")}{DeviceName}";

            // Open the device file for access and share attributes
            _deviceHandle = CreateFile(
                devicePath,
                GENERIC_READ | GENERIC_WRITE,
                0,
                IntPtr.Zero,
                OPEN_EXISTING,
                FILE_ATTRIBUTE_NORMAL | FILE_FLAG_OVERLAPPED,
                IntPtr.Zero);

            // CreateFile reports failure with an invalid handle rather than null, which
            // IsHandleValid catches; share mode 0 makes the open exclusive, so a port already open
            // elsewhere fails here.
            if (!IsHandleValid)
            {
                // The code is read before logging and is built into the message in the same
                // expression, so both describe the failed CreateFile.
                int errorCode = Marshal.GetLastWin32Error();
                string? error = $"ConnectAsync Failed, Device cannot visit, it may not exist. {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, error);
            }

            // Setup order is line settings, then timeouts, then the event mask, then the optional
            // escape mode; cancellation is polled only between steps, never during one.
            var result = SetCommState();
            if (result.Status == ActionStatus.Fail || token.IsCancellationRequested)
            {
                // IsConnected has not been set yet, so closing the handle on failure or
                // cancellation leaves the connector plainly disconnected.
                _deviceHandle.Close();
                return result.Status == ActionStatus.Fail ? result : ActionResult.Fail(ActionErrorCode.GeneralError, "Connect cancelled");
            }

            result = SetTimeout();
            if (result.Status == ActionStatus.Fail || token.IsCancellationRequested)
            {
                _deviceHandle.Close();
                return result.Status == ActionStatus.Fail ? result : ActionResult.Fail(ActionErrorCode.GeneralError, "Connect cancelled");
            }

            result = SetCommunicationMask();
            if (result.Status == ActionStatus.Fail || token.IsCancellationRequested)
            {
                _deviceHandle.Close();
                return result.Status == ActionStatus.Fail ? result : ActionResult.Fail(ActionErrorCode.GeneralError, "Connect cancelled");
            }

            // The escape-mode reply is passed to ReadMessagesAsync before IsConnected is set and
            // before the event loop starts.
            if (ShouldSyncSetting)
            {
                result = await SetEscModeAsync();
                if (result.Status == ActionStatus.Fail || token.IsCancellationRequested)
                {
                    _deviceHandle.Close();
                    return result.Status == ActionStatus.Fail ? result : ActionResult.Fail(ActionErrorCode.GeneralError, "Connect cancelled");
                }
            }

            if (token.IsCancellationRequested)
            {
                _deviceHandle.Close();
                return ActionResult.Fail(ActionErrorCode.GeneralError, "Connect cancelled");
            }

            // Must be set before the loop starts, because the loop condition requires IsConnected
            // and would otherwise exit at once.
            IsConnected = true;

            // Start command control loop in a separate thread
            _cts = new CancellationTokenSource();
            // LongRunning gives the loop its own thread, because WaitCommEvent and
            // GetOverlappedResult block while waiting. When the loop ends on its own, the
            // continuation disconnects the connector; after a disconnect, or once a reconnect has
            // opened a new handle, it leaves the connector alone.
            var handle = _deviceHandle;
            _ = Task.Factory.StartNew(
                async () => await CommandControlAsync(_cts.Token), // Async operation in separate thread
               _cts.Token,
                TaskCreationOptions.LongRunning,
                TaskScheduler.Default
            ).Unwrap() // Unwrap the Task<Task> to Task
            .ContinueWith(async (t) =>
            {
                if (handle == _deviceHandle && IsConnected)
                {
                    await DisconnectAsync();
                }
            });

            // Returns without waiting for the loop; it keeps running on its own thread until
            // cancelled or until the handle fails.
            return ActionResult.Success();
        }

        public override async Task<ActionResult> DisconnectAsync(bool notify = true)
        {
            if (_cts != null)
            {
                // Cancels only once; a token already cancelled, for example by the send path, is
                // left as is.
                if (!_cts.Token.IsCancellationRequested)
                {
                    await _cts.CancelAsync();
                }
            }

            if (_deviceHandle != null && IsHandleValid)
            {
                // CancelIoEx with a null OVERLAPPED cancels all outstanding I/O on the handle,
                // which wakes the loop's blocking GetOverlappedResult so it can see the
                // cancellation and exit before the handle is closed.
                CancelIoEx(_deviceHandle, IntPtr.Zero);
                _deviceHandle.Close();
            }

            // The notify flag is handed on unchanged to the base class.
            return await base.DisconnectAsync(notify);
        }

        protected override Task<ActionResult> ProcessSendMessageAsync(PassthroughDataMsg data)
        {
            if (!IsConnected || _deviceHandle == null)
            {
                return Task.FromResult(ActionResult.Fail(ActionErrorCode.InvalidOperation, "connector is not connected"));
            }

            // Reached when IsConnected is still true but the handle is closed or invalid; the loop
            // is cancelled so it does not keep waiting on a dead handle.
            if (!IsHandleValid)
            {
                _cts?.Cancel(); // Stop command control loop

                int errorCode = Marshal.GetLastWin32Error();
                string? error = $"ProcessSendMessageAsync Failed, Device cannot visit, it may not exist. {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return Task.FromResult(ActionResult.Fail(ActionErrorCode.InvalidOperation, error));
            }

            uint bytesWritten;
            // Zero or negative lengths are rejected before any memory or event is allocated.
            if (data.Length <= 0)
            {
                return Task.FromResult(ActionResult.Fail(ActionErrorCode.InvalidOperation, "Data length is invalid"));
            }

            // The data is copied to unmanaged memory because an overlapped write needs a buffer at
            // a fixed address until it completes; only the slice is copied, e.g. Source of 100
            // bytes, StartIndex 10, Length 20 copies bytes 10-29.
            IntPtr ptrData = Marshal.AllocHGlobal(data.Length);
            // Manual-reset and initially non-signalled, so the wait below returns only once the
            // write signals completion.
            OVERLAPPED overlapped = new OVERLAPPED { hEvent = CreateEvent(IntPtr.Zero, true, false, null) };
            try
            {
                // Copy managed array to unmanaged memory
                Marshal.Copy(data.Source, data.StartIndex, ptrData, data.Length);

                // Synchronous completion: bytesWritten is already final, so the count is checked
                // at once.
                if (WriteFile(_deviceHandle, ptrData, (uint)data.Length, out bytesWritten, ref overlapped))
                {
                    return bytesWritten == data.Length
                        ? Task.FromResult(ActionResult.Success())
                        : Task.FromResult(ActionResult.Fail(ActionErrorCode.GeneralError, $"Partial data written: {bytesWritten} of {data.Length} bytes"));
                }

                int errorCode = Marshal.GetLastWin32Error();
                // Pending path: after waiting up to 1000 ms, GetOverlappedResult with bWait true
                // blocks until the write finishes, so bytesWritten is final; writing 12 of 20
                // bytes yields "Partial data written: 12 of 20 bytes".
                if (errorCode == ERROR_IO_PENDING)
                {
                    // Wait for the operation to complete
                    WaitForSingleObject(overlapped.hEvent, WAIT_TIMEOUT);
                    GetOverlappedResult(_deviceHandle, ref overlapped, out bytesWritten, true);
                    return bytesWritten == data.Length
                        ? Task.FromResult(ActionResult.Success())
                        : Task.FromResult(ActionResult.Fail(ActionErrorCode.GeneralError, $"Partial data written: {bytesWritten} of {data.Length} bytes"));
                }

                // Any error other than ERROR_IO_PENDING means the write never started.
                var error = $"Failed to write data using WriteFile: {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return Task.FromResult(ActionResult.Fail(ActionErrorCode.GeneralError, error));
            }
            finally
            {
                // Runs on every return path; on the pending path the write has already completed
                // through GetOverlappedResult, so the buffer is no longer in use.
                Marshal.FreeHGlobal(ptrData);
                if (overlapped.hEvent != IntPtr.Zero)
                {
                    CloseHandle(overlapped.hEvent);
                }
            }
        }

        public override async ValueTask DisposeAsync()
        {
            // The base class is disposed first, then the device is disconnected with notify set to
            // false.
            await base.DisposeAsync();

            if (_deviceHandle != null)
            {
                await DisconnectAsync(notify: false);
                _deviceHandle = null;
            }

            // Disposed only after DisconnectAsync has cancelled it, so the loop has already been
            // told to stop.
            _cts?.Dispose();
        }

        #region Private Methods

        /// <summary>
        /// Reads the current device state, overwrites speed, framing and flow-control bits, and
        /// writes it back, so fields not touched here keep the driver's values.
        /// </summary>
        private ActionResult SetCommState()
        {
            if (_deviceHandle == null || !IsHandleValid)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Device handle is invalid");
            }

            // GetCommState requires DCBlength to equal the structure size before it fills the
            // rest.
            var dcb = new DCB { DCBlength = (uint)Marshal.SizeOf<DCB>() };
            if (!GetCommState(_deviceHandle, ref dcb))
            {
                int errorCode = Marshal.GetLastWin32Error();
                string? error = $"Failed to get comm state: {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return ActionResult.Fail(ActionErrorCode.GeneralError, error);
            }

            // Fixed line settings: 19200 baud, 8 data bits, no parity, one stop bit.
            dcb.BaudRate = 19200; // Thiết lập tốc độ bit
            dcb.ByteSize = 8; // Số bit dữ liệu
            dcb.Parity = 0; // Parity None
            dcb.StopBits = 0; // StopBits One

            // fBinary and fTXContinueOnXoff are not passed, so they keep what GetCommState
            // returned; starting from 0x00000001 the call yields 0x00002011 (bit 0 kept, DTR
            // enable at bit 4, RTS handshake at bit 13, all other named bits cleared).
            dcb.Flags = UpdateDcbFlags(
                originalFlags: dcb.Flags,
                fInX: false,
                fRtsControl: (uint)RTS_CONTROL.HANDSHAKE,
                fOutxCtsFlow: false,
                fOutxDsrFlow: false,
                fDtrControl: (uint)DTR_CONTROL.ENABLE,
                fDsrSensitivity: false,
                fParity: false,
                fOutX: false,
                fAbortOnError: false,
                fErrorChar: false,
                fNull: false);

            // Stored even though fOutX and fInX are off above, so these characters only matter if
            // software flow control is enabled later.
            dcb.XonChar = 0x11; // Ký tự XON
            dcb.XoffChar = 0x13; // Ký tự XOFF

            // All changes are applied in one call; if it fails, the device keeps its previous
            // settings.
            if (!SetCommState(_deviceHandle, ref dcb))
            {
                int errorCode = Marshal.GetLastWin32Error();
                string? error = $"Failed to set comm state: {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return ActionResult.Fail(ActionErrorCode.GeneralError, error);
            }
            return ActionResult.Success();
        }

        /// <summary>
        /// Reads the current timeouts, replaces all five values, and writes them back; called after
        /// SetCommState and before the event mask is set.
        /// </summary>
        private ActionResult SetTimeout()
        {
            if (_deviceHandle == null || !IsHandleValid)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Device handle is invalid");
            }


            if (!GetCommTimeouts(_deviceHandle, out COMMTIMEOUTS timeouts))
            {
                int errorCode = Marshal.GetLastWin32Error();
                string? error = $"Failed to get comm timeouts: {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return ActionResult.Fail(ActionErrorCode.GeneralError, error);
            }
            // Under Win32 rules, MAXDWORD for both the interval and the multiplier with a constant
            // below MAXDWORD makes ReadFile return at once with whatever is buffered, or wait for
            // one byte up to 0xFFFFFFFE ms (about 49.7 days) when nothing is.
            timeouts.ReadIntervalTimeout = 0xFFFFFFFF;
            timeouts.ReadTotalTimeoutMultiplier = 0xFFFFFFFF;
            timeouts.ReadTotalTimeoutConstant = 0xFFFFFFFE;
            // Zero for both write values means no total timeout on writes.
            timeouts.WriteTotalTimeoutMultiplier = 0;
            timeouts.WriteTotalTimeoutConstant = 0;

            if (!SetCommTimeouts(_deviceHandle, ref timeouts))
            {
                int errorCode = Marshal.GetLastWin32Error();
                string? error = $"Failed to set comm timeouts: {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return ActionResult.Fail(ActionErrorCode.GeneralError, error);
            }

            return ActionResult.Success();
        }

        /// <summary>
        /// Builds a mode mask from the driver's capabilities, sends it with the LSR/MST insert
        /// control code, and passes any reply bytes through ReadMessagesAsync like received data.
        /// </summary>
        private async Task<ActionResult> SetEscModeAsync()
        {
            if (_deviceHandle == null || !IsHandleValid)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Device handle is invalid");
            }

            // LSR | MST is 0x00000003.
            const uint SETRXCLEAR_ESCMODE = C0CE_INSERT_ENABLE_LSR | C0CE_INSERT_ENABLE_MST;
            uint escModeMask; // to b used in IOCTL_SERIAL_LSRMST_INSERT
            // The capabilities are filtered by the wanted bits, so LSR and MST also survive only
            // if the driver reports them; caps 0x01000303 gives the mask 0x01000303.
            if (GetLSRMSTCaps(out uint deviceCaps).Status == ActionStatus.Success)
            {
                escModeMask = deviceCaps & (C0CE_INSERT_IOCTL_GET |
                                           C0CE_INSERT_IOCTL_RXCLEAR |
                                           C0CE_INSERT_ENABLE_RBR |        // Inserts DATA characters for LSR receive errors. Provides help with Data Availability detection when LSR Errors are inserted. Returned RDASEM_RECEIVENODATA means timeout.
                                           C0CE_INSERT_ENABLE_RLC |        // Indicates that receive line status is changing (Readable only, received in Dataflags.DataTerminalReady prop. Cannot be processed by driver). 3 more characters are generated.
                                           C0CE_INSERT_ENABLE_LSR_BI |     // Indicates that receive line status indicated BREAK was detected. Rest of 11 BITS cannot be presented, so no help from PC!
                                           SETRXCLEAR_ESCMODE);            //  Driver enables LSR and MST esc sequences.
                                                                           // MST default to be enabled to indicate when the modem (or null modem) signals are changing.
            }
            else
            {
                // Fallback when the query fails: LSR and MST only, with no GET bit, so no reply
                // buffer is reserved below.
                escModeMask = SETRXCLEAR_ESCMODE;
            }

            // Create overlapped structure with event
            OVERLAPPED overlapped = new OVERLAPPED();
            overlapped.hEvent = CreateEvent(IntPtr.Zero, true, false, null);
            IntPtr lpOutBuffer = IntPtr.Zero;

            try
            {
                // Nine bytes: escape character, three signature bytes, a zero byte, then the mask
                // in machine byte order (on little-endian Windows, 0x01000303 becomes 03 03 00
                // 01).
                byte[] pInBuffer = new byte[C0CE_SIGNATURE_SIZE + 5];
                // This byte holds the escape character, unlike the capability query, which sends 0
                // here.
                pInBuffer[0] = EscParseFilter.ESCAPE_CHAR;
                Array.Copy(Encoding.ASCII.GetBytes(C0CE_SIGNATURE), 0, pInBuffer, 1, Math.Min(C0CE_SIGNATURE.Length, C0CE_SIGNATURE_SIZE));
                Array.Copy(BitConverter.GetBytes(escModeMask), 0, pInBuffer, 5, 4);

                UInt32 bytesReturned = 0;
                uint outBufferSize = 0;

                // The reply size is counted only when the GET bit is present; for mask 0x01000303
                // it is 3 (LSR) + 3 (MST) + 3 (RBR) + 14 (RLC) = 23 bytes.
                if ((escModeMask & C0CE_INSERT_IOCTL_GET) == C0CE_INSERT_IOCTL_GET)
                {
                    if ((escModeMask & C0CE_INSERT_ENABLE_LSR) == C0CE_INSERT_ENABLE_LSR)
                    {
                        outBufferSize += 3;  // LSRESC ESC char + TYPE char + ERROR char
                    }
                    if ((escModeMask & C0CE_INSERT_ENABLE_MST) == C0CE_INSERT_ENABLE_MST)
                    {
                        outBufferSize += 3;  // MSTESC ESC char + TYPE char + MSR STATUS)
                    }
                    if ((escModeMask & C0CE_INSERT_ENABLE_RBR) == C0CE_INSERT_ENABLE_RBR)
                    {
                        outBufferSize += 3;  // Depends on DATA character 
                    }
                    if ((escModeMask & C0CE_INSERT_ENABLE_RLC) == C0CE_INSERT_ENABLE_RLC)
                    {
                        outBufferSize += 14; //ESC + TYPE + 3 {I_, R_, S_, C_ , TIME} + MST + 5 SERIAL_RECEIVE_LINE_STATUS + ESC
                    }
                }
                lpOutBuffer = Marshal.AllocHGlobal((int)outBufferSize);

                // Completes either at once or with ERROR_IO_PENDING; in the pending case the
                // blocking GetOverlappedResult supplies bytesReturned.
                if (!DeviceIoControl(_deviceHandle, IOCTL_SERIAL_LSRMST_INSERT, pInBuffer, (uint)pInBuffer.Length, lpOutBuffer, outBufferSize, out bytesReturned, ref overlapped))
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    if (errorCode == ERROR_IO_PENDING)
                    {
                        WaitForSingleObject(overlapped.hEvent, WAIT_TIMEOUT);
                        GetOverlappedResult(_deviceHandle, ref overlapped, out bytesReturned, true);
                    }
                    else
                    {
                        string? error = $"Failed to set esc mode: {GetLastErrorMessage()} (Error Code: {errorCode})";
                        LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                        return ActionResult.Fail(ActionErrorCode.GeneralError, error);
                    }
                }

                // A zero-byte reply is reported as failure, which also covers a mask without GET,
                // since a zero-size output buffer cannot receive any bytes.
                if (bytesReturned <= 0)
                {
                    return ActionResult.Fail(ActionErrorCode.GeneralError, "Failed to set esc mode: returned bytes is invalid");
                }

                // The reply is copied out before finally frees lpOutBuffer and is handed on as one
                // data message.
                byte[] returnedData = new byte[bytesReturned];
                Marshal.Copy(lpOutBuffer, returnedData, 0, (int)bytesReturned);

                var returnMessages = new List<PassthroughMsg> { new PassthroughDataMsg(ref returnedData, 0, (int)bytesReturned) };
                await ReadMessagesAsync(returnMessages);
                return ActionResult.Success();
            }
            finally
            {
                if (lpOutBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpOutBuffer);
                }
                if (overlapped.hEvent != IntPtr.Zero)
                {
                    CloseHandle(overlapped.hEvent);
                }
            }
        }

        /// <summary>
        /// caps is zeroed first, so every failure path returns 0, and SetEscModeAsync then falls
        /// back to LSR | MST.
        /// </summary>
        private ActionResult GetLSRMSTCaps(out uint caps)
        {
            caps = 0;

            if (_deviceHandle == null || !IsHandleValid)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Device handle is invalid");
            }

            OVERLAPPED overlapped = new OVERLAPPED();
            overlapped.hEvent = CreateEvent(IntPtr.Zero, true, false, null);
            IntPtr lpOutBuffer = IntPtr.Zero;

            try
            {
                // Same 9-byte layout as SetEscModeAsync, with 0 as the lead byte and 0xFFFFFFFF as
                // the mask.
                byte[] pInBuffer = new byte[C0CE_SIGNATURE_SIZE + 5];
                pInBuffer[0] = 0;

                Array.Copy(Encoding.ASCII.GetBytes(C0CE_SIGNATURE), 0, pInBuffer, 1, Math.Min(C0CE_SIGNATURE.Length, C0CE_SIGNATURE_SIZE));
                Array.Copy(BitConverter.GetBytes(C0CE_INSERT_IOCTL_CAPS), 0, pInBuffer, 5, 4); //C0CE_SIGNATURE + CAP. The signature is not required in IOCTL

                // The reply must be exactly 8 bytes; the capability mask is read from bytes 4-7,
                // and bytes 0-3 are not used.
                int outBufferSize = 8;
                lpOutBuffer = Marshal.AllocHGlobal(outBufferSize);

                if (!DeviceIoControl(_deviceHandle, IOCTL_SERIAL_LSRMST_INSERT, pInBuffer, (uint)pInBuffer.Length, lpOutBuffer, (uint)outBufferSize, out uint bytesReturned, ref overlapped))
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    if (errorCode == ERROR_IO_PENDING)
                    {
                        WaitForSingleObject(overlapped.hEvent, WAIT_TIMEOUT);
                        GetOverlappedResult(_deviceHandle, ref overlapped, out bytesReturned, true);
                    }
                    else
                    {
                        string? error = $"Failed to get LSRMST caps: {GetLastErrorMessage()} (Error Code: {errorCode})";
                        LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                        return ActionResult.Fail(ActionErrorCode.GeneralError, error);
                    }
                }

                // Any other count, including zero after a pending call, is treated as failure.
                if (bytesReturned != outBufferSize)
                {
                    return ActionResult.Fail(ActionErrorCode.GeneralError, "Failed to get LSRMST caps: returned bytes is invalid");
                }

                byte[] retBytes = new byte[bytesReturned];
                Marshal.Copy(lpOutBuffer, retBytes, 0, (int)bytesReturned);
                caps = BitConverter.ToUInt32(retBytes, 4);

                return ActionResult.Success();
            }
            finally
            {
                if (lpOutBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpOutBuffer);
                }
                if (overlapped.hEvent != IntPtr.Zero)
                {
                    CloseHandle(overlapped.hEvent);
                }
            }
        }

        /// <summary>
        /// Must run before the event loop starts, because WaitCommEvent reports only the events set
        /// here.
        /// </summary>
        private ActionResult SetCommunicationMask()
        {
            if (_deviceHandle == null || !IsHandleValid)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, null);
            }

            // EV_RXCHAR | EV_DSR is 0x0011.
            if (!SetCommMask(_deviceHandle, EV_RXCHAR | EV_DSR)) // Mask set to receive data and DSR events before start processing.
            {
                int errorCode = Marshal.GetLastWin32Error();
                string error = $"Failed to set comm mask: {GetLastErrorMessage()} (Error Code: {errorCode})";
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, error);
            }
            return ActionResult.Success();
        }

        /// <summary>
        /// Waits for comm events on the shared handle and hands each receive or DSR event to
        /// ReadDataAsync, until cancelled, disconnected or the handle fails.
        /// </summary>
        private async Task CommandControlAsync(CancellationToken token) // Execute in thread
        {
            // One event serves every WaitCommEvent of this loop and is closed only when the loop
            // ends.
            OVERLAPPED overlapped = new OVERLAPPED();
            overlapped.hEvent = CreateEvent(IntPtr.Zero, true, false, null);
            try
            {
                // Rechecked on every pass, so cancelling the token, clearing IsConnected or
                // closing the handle all end the loop after the current wait.
                while (!token.IsCancellationRequested && IsConnected && _deviceHandle != null && IsHandleValid)
                {
                    // Succeeds at once if an event is already waiting; otherwise it normally
                    // returns ERROR_IO_PENDING.
                    if (!WaitCommEvent(_deviceHandle, out uint eventMask, ref overlapped))
                    {
                        int errorCode = Marshal.GetLastWin32Error();
                        if (errorCode == ERROR_IO_PENDING)
                        {
                            // Blocks this thread until an event arrives or CancelIoEx aborts the
                            // wait; an aborted wait returns false, is logged, and the loop
                            // condition then ends the loop.
                            if (!GetOverlappedResult(_deviceHandle, ref overlapped, out _, true))
                            {
                                errorCode = Marshal.GetLastWin32Error();
                                var error = $"CommandControlAsync GetOverlappedResult Failed: {GetLastErrorMessage()} (Error Code: {errorCode})";
                                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                                // Failures are logged and the loop retries after a short wait, so a
                                // lasting failure that does not invalidate the handle does not spin.
                                await Task.Delay(WAIT_TIMEOUT);
                                continue;
                            }
                        }
                        else
                        {
                            var error = $"WaitCommEvent Failed: {GetLastErrorMessage()} (Error Code: {errorCode})";
                            LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                            await Task.Delay(WAIT_TIMEOUT);
                            continue;
                        }
                    }

                    // Either bit triggers one read; other event bits are ignored.
                    if ((eventMask & EV_RXCHAR) != 0 || (eventMask & EV_DSR) != 0)
                    {
                        // Awaited, so the next WaitCommEvent is issued only after the data has
                        // been handed to ReadMessagesAsync.
                        await ReadDataAsync(token);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop; the continuation set up in ConnectAsync then
                // disconnects if this handle is still the current one.
                LogFileHelper.Instance.WriteApplicationLog(ex, $"Driver connector exception");
            }
            finally
            {
                if (overlapped.hEvent != IntPtr.Zero)
                {
                    CloseHandle(overlapped.hEvent);
                }
            }
        }

        /// <summary>
        /// Performs at most one read per call and returns early when nothing is queued, so a DSR
        /// event with no pending data reads nothing.
        /// </summary>
        private async Task ReadDataAsync(CancellationToken token)
        {
            if (_deviceHandle == null || !IsHandleValid) return;

            OVERLAPPED overlapped = new OVERLAPPED();
            overlapped.hEvent = CreateEvent(IntPtr.Zero, true, false, null);

            // At most 1024 bytes are read per call; any more stay in the driver queue for a later
            // read.
            int sizedata = 1024;
            IntPtr buffer = Marshal.AllocHGlobal(sizedata);
            try
            {
                if (!token.IsCancellationRequested && IsConnected && _deviceHandle != null && IsHandleValid)
                {
                    // Besides giving the queue count, ClearCommError clears the device's error
                    // state; a failed call or an empty queue ends the read.
                    if (!ClearCommError(_deviceHandle, out _, out COMSTAT comStat) || comStat.cbInQue == 0)
                    {
                        return;
                    }

                    // With the timeouts from SetTimeout and data known to be queued, this returns
                    // the buffered bytes without waiting for more.
                    if (!ReadFile(_deviceHandle, buffer, (uint)sizedata, out uint bytesRead, ref overlapped))
                    {
                        int errorCode = Marshal.GetLastWin32Error();
                        if (errorCode != ERROR_IO_PENDING)
                        {
                            var error = $"Failed to read data: {GetLastErrorMessage()} (Error Code: {errorCode})";
                            LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, error);
                            return;
                        }

                        // Blocks until the pending read completes and fills bytesRead with the
                        // final count.
                        GetOverlappedResult(_deviceHandle, ref overlapped, out bytesRead, true);
                    }
                    ResetEvent(overlapped.hEvent);

                    // Process the data we just read, if any
                    if (bytesRead > 0)
                    {
                        // The bytes are copied into a managed array before finally frees the
                        // unmanaged buffer.
                        byte[] managedArray = new byte[bytesRead];
                        Marshal.Copy(buffer, managedArray, 0, (int)bytesRead);

                        var returnMessages = new List<PassthroughMsg> { new PassthroughDataMsg(ref managedArray, 0, (int)bytesRead) };
                        await ReadMessagesAsync(returnMessages);
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                if (overlapped.hEvent != IntPtr.Zero)
                {
                    CloseHandle(overlapped.hEvent);
                }
            }
        }

        /// <summary>
        /// Formats the last Win32 error saved by the most recent import call; callers build the
        /// message before any other such call, so it matches the code they logged.
        /// </summary>
        private static string GetLastErrorMessage()
        {
            int errorCode = Marshal.GetLastWin32Error();
            // The capacity is 512 characters, and the same value is passed to FormatMessage as the
            // buffer size.
            StringBuilder buffer = new StringBuilder(FORMAT_MESSAGE_IGNORE_INSERTS); // Max length for error message

            FormatMessage(FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, errorCode, 0, buffer, buffer.Capacity, IntPtr.Zero);

            return buffer.ToString();
        }

        /// <summary>
        /// Each null argument leaves its bits in originalFlags untouched; a bool sets or clears one
        /// bit, and the two control fields replace two bits each.
        /// </summary>
        private static uint UpdateDcbFlags(uint originalFlags, bool? fBinary = null, bool? fParity = null, bool? fOutxCtsFlow = null,
                                     bool? fOutxDsrFlow = null, uint? fDtrControl = null, bool? fDsrSensitivity = null,
                                     bool? fTXContinueOnXoff = null, bool? fOutX = null, bool? fInX = null, bool? fErrorChar = null,
                                     bool? fNull = null, uint? fRtsControl = null, bool? fAbortOnError = null)
        {
            uint newFlags = originalFlags;

            // Bit positions follow the Win32 DCB bit-field order: fBinary at bit 0 up to
            // fAbortOnError at bit 14.
            if (fBinary.HasValue) newFlags = (newFlags & ~(1u << 0)) | (fBinary.Value ? 1u : 0u) << 0;
            if (fParity.HasValue) newFlags = (newFlags & ~(1u << 1)) | (fParity.Value ? 1u : 0u) << 1;
            if (fOutxCtsFlow.HasValue) newFlags = (newFlags & ~(1u << 2)) | (fOutxCtsFlow.Value ? 1u : 0u) << 2;
            if (fOutxDsrFlow.HasValue) newFlags = (newFlags & ~(1u << 3)) | (fOutxDsrFlow.Value ? 1u : 0u) << 3;
            // Only the low two bits of the value are used, so a fDtrControl of 5 is stored as 1 (5
            // & 3) in bits 4-5.
            if (fDtrControl.HasValue) newFlags = (newFlags & ~(3u << 4)) | (fDtrControl.Value & 0x3u) << 4;
            if (fDsrSensitivity.HasValue) newFlags = (newFlags & ~(1u << 6)) | (fDsrSensitivity.Value ? 1u : 0u) << 6;
            if (fTXContinueOnXoff.HasValue) newFlags = (newFlags & ~(1u << 7)) | (fTXContinueOnXoff.Value ? 1u : 0u) << 7;
            if (fOutX.HasValue) newFlags = (newFlags & ~(1u << 8)) | (fOutX.Value ? 1u : 0u) << 8;
            if (fInX.HasValue) newFlags = (newFlags & ~(1u << 9)) | (fInX.Value ? 1u : 0u) << 9;
            if (fErrorChar.HasValue) newFlags = (newFlags & ~(1u << 10)) | (fErrorChar.Value ? 1u : 0u) << 10;
            if (fNull.HasValue) newFlags = (newFlags & ~(1u << 11)) | (fNull.Value ? 1u : 0u) << 11;
            // For RTS_CONTROL.HANDSHAKE (2), bits 12-13 become 10 in binary, which adds 0x2000.
            if (fRtsControl.HasValue) newFlags = (newFlags & ~(3u << 12)) | (fRtsControl.Value & 0x3u) << 12;
            if (fAbortOnError.HasValue) newFlags = (newFlags & ~(1u << 14)) | (fAbortOnError.Value ? 1u : 0u) << 14;

            return newFlags;
        }
        #endregion Private Methods
    }
}
