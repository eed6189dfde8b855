/*
 * Collects debug output from two sources and appends each finished line to a log file. A kernel
 * thread polls the device opened by OpenDevice with IOCTL_CATCH_DBG_PRINT and parses DBG_MESSAGE
 * records. A Win32 thread serves two named 4096-byte shared-memory sections, each with its own
 * data and acknowledge events. Both threads build lines in a StringBuilder, run them through
 * formMain.traceFilters and pass them to UpdateDbgPrintFile, which takes a lock on the instance
 * and rotates files by line count. ViewKernelMessages and ViewWin32Messages start and stop the
 * threads, and Close stops both.
 */
using System;

using System.Runtime.InteropServices; //DllImport

using System.Runtime.ConstrainedExecution;

using System.Management; //ManagementObject

using System.IO; //FileStream

using System.Security;

using System.Windows.Forms; //for MessageBox

using System.Text; //for StringBuilder


public class DbgPrint
{
	//-----------------------------------------------
	//		CONSTANTS
	//-----------------------------------------------
	const uint FILE_SHARE_READ = 0x00000001;
	const uint FILE_SHARE_WRITE = 0x00000002;
	const uint PAGE_READWRITE = 0x0004;
	const uint OPEN_EXISTING = 3;
	const uint GENERIC_READ = 0x80000000;
	const uint GENERIC_WRITE = 0x40000000;
	const uint GENERIC_EXECUTE = 0x20000000;
	const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
	const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;
	const uint ERROR_INSUFFICIENT_BUFFER = 122;
	const long WAIT_TIMEOUT = 258;
	const uint ERROR_ALREADY_EXISTS = 183;
	const int FILE_MAP_READ = 4;
	const uint FILE_DEVICE_TRACE_CONCEPT = 0x22;
	const uint METHOD_BUFFERED = 0;
	const uint FILE_ANY_ACCESS = 0;

	/// <summary>
	/// Owning form: its traceFilters filter every line, and its menu items and
	/// updateControlsFromOutsideDelegate receive state changes from this class.
	/// </summary>
	FormMain formMain;

	/// <summary>
	/// Thread running dbgPrintKernelThreadMain; null while kernel capture is off, so
	/// ViewKernelMessages uses it to tell whether a reader already exists.
	/// </summary>
	System.Threading.Thread kernelThread;

	string lastError;

	public TraceConceptDefines.DBG_MESSAGE dbgMessage;

	/// <summary>
	/// Stop handshake: ViewKernelMessages sets it to ask the kernel thread to end, and the thread
	/// clears it on exit to confirm.
	/// </summary>
	bool stopKernelThread;

	/// <summary>
	/// When false, a fragment without a trailing newline is held and joined with the next one
	/// instead of being ended with "\r\n" and written at once.
	/// </summary>
	public bool bAddCarriageReturn;

	private System.Threading.Thread win32Thread;

	/// <summary>
	/// Raw Win32 handles stored as int; 0 means not open, which CloseAllHandlesWin32 relies on to
	/// skip handles that were never created.
	/// </summary>
	private int exitEvent;
	private int bufferDataEvent;
	private int readDataEvent;
	private int bufferAckEvent;
	private int readAckEvent;
	private int bufferMutex;
	private int readMutex;
	private int bufferMapping;
	private int readMapping;

	public bool bAddWin32PID;

	System.IO.FileStream traceFile;

	public string traceFileName;

	public string actualRingFileName;

	/// <summary>
	/// Counts writes to the current file, one per flushed line; at 20000 UpdateDbgPrintFile
	/// switches to a new file.
	/// </summary>
	uint linesInFile;

	/// <summary>
	/// Counts file switches; in dated-file mode every 100th switch triggers a free-space check and
	/// resets the counter.
	/// </summary>
	uint fileCounter;

	public bool bAddWin32ClockTime;

	/// <summary>
	/// Selects ring mode (two files in a Ring folder, used alternately) or dated files in hourly
	/// folders; read under the instance lock.
	/// </summary>
	bool bDbgPrintTraceToRingFile;

	SECURITY_ATTRIBUTES securityAttributes;

	SECURITY_DESCRIPTOR securityDescriptor;

	/// <summary>
	/// WMI object for the system drive, refreshed by HasEnoughDiskSpace; null when the constructor
	/// could not build it, which makes every space check fail.
	/// </summary>
	System.Management.ManagementObject systemDisk;

	//-----------------------------------------------
	//		Win32 API
	//-----------------------------------------------
	[DllImport("kernel32.dll", EntryPoint="CreateFile", SetLastError=true)]
	static extern int CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
	[DllImport("kernel32.dll", EntryPoint="CloseHandle", SetLastError=true)]
	static extern int CloseHandle(int hObject);
	[DllImport("kernel32.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
	static extern bool DeviceIoControl(int hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize, [Out] IntPtr lpOutBuffer, uint nOutBufferSize, ref uint lpBytesReturned, IntPtr lpOverlapped);
	[DllImport("kernel32", EntryPoint="CreateFileMappingA")]
	private static extern int CreateFileMapping(int hFile, ref SECURITY_ATTRIBUTES lpAttributes, int flProtect, int dwMaximumSizeHigh, int dwMaximumSizeLow, string lpName);
	[DllImport("kernel32", EntryPoint="OpenFileMappingA")]
	private static extern int OpenFileMapping(int dwDesiredAccess, bool bInheritHandle, string lpName);
	[DllImport("kernel32", EntryPoint="UnmapViewOfFile")]
	private static extern bool UnmapViewOfFile(IntPtr hHandle);
	[DllImport("kernel32", EntryPoint="MapViewOfFile")]
	private static extern IntPtr MapViewOfFile(int hHandle, int dwAccess, int dwOffsetHigh, int dwOffsetLow, int dwBytes);
	[DllImport("kernel32", EntryPoint="CreateEvent")]
	private static extern int CreateEvent(ref SECURITY_ATTRIBUTES lpEventAttributes, int bManualReset, int bInitialState, string lpName);
	[DllImport("kernel32", EntryPoint="SetEvent")]
	private static extern int SetEvent(int hEvent);
	[DllImport("kernel32", EntryPoint="WaitForSingleObject")]
	private static extern uint WaitForSingleObject(int hHandle, uint dwMilliseconds);
	[DllImport("kernel32", EntryPoint="WaitForMultipleObjects")]
	private static extern uint WaitForMultipleObjects(uint nCount, IntPtr[] lpHandles, uint bWaitAll, uint dwMilliseconds);
	[DllImport("kernel32", EntryPoint="GetLastError", CharSet=CharSet.Unicode, SetLastError=true)]
	internal static extern uint GetLastError();
	[DllImport("advapi32", EntryPoint="InitializeSecurityDescriptor", SetLastError=true)]
	private static extern bool InitializeSecurityDescriptor(IntPtr pSecurityDescriptor, int dwRevision);
	[DllImport("advapi32", EntryPoint="SetSecurityDescriptorDacl", SetLastError=true)]
	private static extern bool SetSecurityDescriptorDacl(IntPtr pSecurityDescriptor, bool bDaclPresent, IntPtr pDacl, bool bDaclDefaulted);
	[DllImport("advapi32", EntryPoint="IsValidSecurityDescriptor", SetLastError=true)]
	private static extern bool IsValidSecurityDescriptor(IntPtr pSecurityDescriptor);
	[DllImport("kernel32", EntryPoint="CreateMutex")]
	internal static extern int CreateMutex(ref SECURITY_ATTRIBUTES lpMutexAttributes, bool bInitialOwner, string lpName);

	/// <summary>
	/// Packs an IOCTL code by the standard layout: device type in bits 16 and up, access in bits
	/// 14-15, function in bits 2-13, method in bits 0-1.
	/// </summary>
	private static uint CTL_CODE(uint deviceType, uint function, uint method, uint access)
	{
		return deviceType << 16 | access << 14 | function << 2 | method;
	}

	//-----------------------------------------------
	//		Data structures
	//-----------------------------------------------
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
		public Int16 Control;
		public IntPtr Owner;
		public IntPtr Group;
		public IntPtr Sacl;
		public IntPtr Dacl;
	}

	public enum AccessTypes
	{
		Copy = 0x1,
		Read = 0x0004,
		Write = 0x0002,
		Full = 0xF001F
	}


	/// <summary>
	/// Example: CTL_CODE(0x22, 0x801, 0, 0) = 0x220000 | 0x2004 = 0x222004; the bug-check code
	/// below gives 0x222008 the same way.
	/// </summary>
	public static uint IOCTL_CATCH_DBG_PRINT = CTL_CODE(FILE_DEVICE_TRACE_CONCEPT,
										0x801,
										METHOD_BUFFERED, FILE_ANY_ACCESS);

	public static uint IOCTL_TRACE_CONCEPT_BUG_CHECK = CTL_CODE(FILE_DEVICE_TRACE_CONCEPT,
										0x802,
										METHOD_BUFFERED, FILE_ANY_ACCESS);

	/// <summary>
	/// Handle from OpenDevice; -1 is the CreateFile failure value and marks the device as closed.
	/// </summary>
	int driverHandle = -1;

	bool bViewKernelMessages = true;

	/// <summary>
	/// Read-only views of the two shared sections; IntPtr.Zero when unmapped.
	/// </summary>
	IntPtr bufferView = IntPtr.Zero;
	IntPtr readView = IntPtr.Zero;


	bool bViewWin32Messages = true;

	public bool bAddKernelClockTime = true;

	/// <summary>
	/// Unmanaged memory holding the descriptor that securityAttributes points to; it must stay
	/// allocated while the named objects are being created and is freed in CloseAllHandlesWin32.
	/// </summary>
	IntPtr securityDescriptorPtr = IntPtr.Zero;

	/// <summary>
	/// Only stores settings and prepares the disk query; no thread or handle is created until a
	/// View method is called.
	/// </summary>
	public DbgPrint(FormMain _formMain, bool _bDbgPrintTraceToRingFile, bool _bAddCarriageReturn, bool _bAddWin32PID)
	{
		formMain = _formMain;
		this.bDbgPrintTraceToRingFile = _bDbgPrintTraceToRingFile;
		bAddCarriageReturn = _bAddCarriageReturn;
		bAddWin32PID = _bAddWin32PID;

		string lSystemDrive = System.Environment.GetEnvironmentVariable("SystemDrive"); //"C:"

		try
		{
			// The query path has the form win32_logicaldisk.deviceid="C:"; any failure leaves
			// systemDisk null.
			systemDisk = new System.Management.ManagementObject(
						@"win32_logicaldisk.deviceid=""" + lSystemDrive + @"""");
		}
		catch (System.Exception eException)
		{
			systemDisk = null;
		}

	}

	/// <summary>
	/// Stops the Win32 reader before the kernel reader; both calls return early when their thread
	/// is not running.
	/// </summary>
	public bool Close()
	{
		ViewWin32Messages(false);
		ViewKernelMessages(false);

		return true;
	}

	/// <summary>
	/// Turning on opens the device and starts one reader thread; turning off stops the thread and
	/// closes the device. Returns false only when the device cannot be opened.
	/// </summary>
	public bool ViewKernelMessages(bool _bViewKernelMessages)
	{
		bViewKernelMessages = _bViewKernelMessages;

		if (bViewKernelMessages)
		{
			if (!this.OpenDevice(TraceConceptDefines.TRACE_CONCEPT_KERNEL_DEVICE))
				return false;

			// A second enable call reuses the open handle (OpenDevice returns true at once) and
			// does not start another thread.
			if (kernelThread != null)
				return true;
				
			kernelThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.dbgPrintKernelThreadMain));
			kernelThread.Priority = System.Threading.ThreadPriority.AboveNormal;
			kernelThread.Start();
		}
		else
		{
			if (kernelThread != null)
			{
				stopKernelThread = true;
				// Waits up to 20 × 100 ms = 2 s for the thread to clear the flag, then clears it
				// anyway and closes the device even if the thread has not confirmed.
				for (int j = 20; j != 0; j--)
				{
					if (stopKernelThread == false)
						break;
					System.Threading.Thread.Sleep(100);
				}
				stopKernelThread = false;
				this.CloseDevice();
			}
			kernelThread = null;
		}

		return true;
	}

	/// <summary>
	/// Turning on creates the named mutexes, sections and events in a fixed chain; any failed step
	/// closes whatever was opened, shows a warning and disables the menu item. Turning off signals
	/// the exit event, then aborts and joins the thread.
	/// </summary>
	public bool ViewWin32Messages(bool _bViewWin32Messages)
	{
		bViewWin32Messages = _bViewWin32Messages;
		if (bViewWin32Messages)
		{
			if (win32Thread != null)
				return true;

			if (InitializeSecurityAttributes())
			{

				// Both mutexes are created unowned so that writers on the other side can take
				// them.
				bufferMutex = CreateMutex(ref securityAttributes,
							 false,
							 TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_READY_EVENT_W);

				readMutex = CreateMutex(ref securityAttributes,
							 false,
							 TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_READ_READY_EVENT_W);

				bufferMapping = CreateFileMapping(-1,
						ref securityAttributes,
						(int)PAGE_READWRITE,
						0,
						4096,
						TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_SHARED_MEMORY_NAME);

				// Continues only if this call created the section; if one with the same name
				// already exists, GetLastError reports ERROR_ALREADY_EXISTS and setup fails.
				if (bufferMapping != 0 && ERROR_ALREADY_EXISTS != GetLastError())
				{
					bufferView = MapViewOfFile(bufferMapping,
							   FILE_MAP_READ,
							   0,
							   0,
							   4096);

					if (bufferView != IntPtr.Zero)
					{
						readMapping = CreateFileMapping(-1,
								ref securityAttributes,
								(int)PAGE_READWRITE,
								0,
								4096,
								TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_READ_SHARED_MEMORY_W);

						if (readMapping != 0)
						{
							readView = MapViewOfFile(readMapping,
									   FILE_MAP_READ,
									   0,
									   0,
									   4096);

							if (readView != IntPtr.Zero)
							{
								// All five events are auto-reset (second argument 0) and start
								// unsignaled, so each SetEvent releases exactly one waiter.
								exitEvent = CreateEvent(ref securityAttributes,
											   0,
											   0,
											   TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_EXIT_EVENT_W);
								bufferDataEvent = CreateEvent(ref securityAttributes,
											   0,
											   0,
											   TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_DATA_EVENT_W);
								readDataEvent = CreateEvent(ref securityAttributes,
											   0,
											   0,
											   TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_READ_DATA_EVENT_W);
								bufferAckEvent = CreateEvent(ref securityAttributes,
											   0,
											   0,
											   TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_ACK_EVENT_W);
								readAckEvent = CreateEvent(ref securityAttributes,
											   0,
											   0,
											   TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_READ_ACK_EVENT_W);

								if (win32Thread == null)
								{
									win32Thread = new System.Threading.Thread(new System.Threading.ThreadStart(dbgPrintWin32ThreadMain));
									win32Thread.Start();
								}
								return true;
							}
						}
					}
				}
			}

			// Reached from any failed step; CloseAllHandlesWin32 skips the handles that are still
			// 0.
			this.CloseAllHandlesWin32();

			System.Windows.Forms.MessageBox.Show("This tool could not open DbgPrint-buffer. Try to reload the driver!",
										 "Win32 API messages",
										 System.Windows.Forms.MessageBoxButtons.OK,
										 System.Windows.Forms.MessageBoxIcon.Warning);

			formMain.win32MessagesToolStripMenuItem.Checked = false;
			formMain.win32MessagesToolStripMenuItem.Enabled = false;
			return false;
		}
		else
		{
			if (win32Thread == null)
				return true;

			// Wakes the thread through wait slot 0 so it can leave its loop before Abort is used
			// as a fallback.
			SetEvent(exitEvent);

			System.Threading.Thread.Sleep(100);
			win32Thread.Abort();
			win32Thread.Join();

			win32Thread = null;

			this.CloseAllHandlesWin32();
		}

		return true;

	}

	/// <summary>
	/// Releases everything ViewWin32Messages created and resets each field to its empty value, so
	/// it is safe to call repeatedly or after a partial setup. Views are unmapped before their
	/// sections are closed.
	/// </summary>
	public void CloseAllHandlesWin32()
	{
		if (bufferView != IntPtr.Zero)
		{
			UnmapViewOfFile(bufferView);
			bufferView = IntPtr.Zero;
		}

		if (readView != IntPtr.Zero)
		{
			UnmapViewOfFile(readView);
			readView = IntPtr.Zero;
		}

		if (bufferMapping != 0)
		{
			CloseHandle(bufferMapping);
			bufferMapping = 0;
		}

		if (readMapping != 0)
		{
			CloseHandle(readMapping);
			readMapping = 0;
		}

		if (bufferDataEvent != 0)
		{
			CloseHandle(bufferDataEvent);
			bufferDataEvent = 0;
		}

		if (readDataEvent != 0)
		{
			CloseHandle(readDataEvent);
			readDataEvent = 0;
		}

		if (bufferAckEvent != 0)
		{
			CloseHandle(bufferAckEvent);
			bufferAckEvent = 0;
		}

		if (readAckEvent != 0)
		{
			CloseHandle(readAckEvent);
			readAckEvent = 0;
		}

		if (exitEvent != 0)
		{
			CloseHandle(exitEvent);
			exitEvent = 0;
		}

		if (securityDescriptorPtr != IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(securityDescriptorPtr);
			securityDescriptorPtr = IntPtr.Zero;
		}

		if (bufferMutex != 0)
		{
			CloseHandle(bufferMutex);
			bufferMutex = 0;
		}

		if (readMutex != 0)
		{
			CloseHandle(readMutex);
			readMutex = 0;
		}
	}

	/// <summary>
	/// Protocol loop: signal an ack, wait for exit or data on either section, copy the message out
	/// of the view that signaled, then ack that same section on the next pass so the writer may
	/// reuse it. Partial text is held in stringBuilder until a newline, or until the 200-character
	/// limit when carriage returns are not forced.
	/// </summary>
	public void dbgPrintWin32ThreadMain()
	{
		uint lRes = 0;

		int messageLength;
		// This local shadows the public dbgMessage field, so the Win32 thread never touches the
		// record the kernel thread keeps.
		TraceConceptDefines.DBG_MESSAGE_WIN32 dbgMessage;

		IntPtr[] waitHandles = new IntPtr[4];

		StringBuilder stringBuilder = new StringBuilder();

		System.Threading.Thread.Sleep(100);

		waitHandles[0] = (IntPtr)exitEvent;
		waitHandles[1] = (IntPtr)bufferDataEvent;
		waitHandles[2] = (IntPtr)readDataEvent;
		// Initial acks tell writers that both sections are free before any data has arrived.
		SetEvent(bufferAckEvent);
		SetEvent(readAckEvent);
		for (; ; )
		{
			// lRes still holds the index from the previous wait, so the section just read is
			// acknowledged even when the previous pass ended in continue.
			if (lRes == 1)
			{
				SetEvent(bufferAckEvent);
			}

			if (lRes == 2)
			{
				SetEvent(readAckEvent);
			}

			do
			{
				// Returns the index of the signaled handle (0 exit, 1 buffer data, 2 read data); a
				// 1000 ms timeout just waits again. Only the first three slots of waitHandles are
				// passed.
				lRes = WaitForMultipleObjects(3, waitHandles, 0, 1000);
			} while (lRes == WAIT_TIMEOUT);

			if (lRes == 0)
				break;

			if (lRes == 1)
			{
				dbgMessage = (TraceConceptDefines.DBG_MESSAGE_WIN32)System.Runtime.InteropServices.Marshal.PtrToStructure(bufferView, typeof(TraceConceptDefines.DBG_MESSAGE_WIN32));
			}
			else
			{
				dbgMessage = (TraceConceptDefines.DBG_MESSAGE_WIN32)System.Runtime.InteropServices.Marshal.PtrToStructure(readView, typeof(TraceConceptDefines.DBG_MESSAGE_WIN32));
			}


			// Measures the text up to its first NUL. A message with no NUL within
			// MAX_MESSAGE_LENGTH_WIN32 bytes is dropped by the check below, and so is an empty
			// one.
			for (messageLength = 0; messageLength < TraceConceptDefines.MAX_MESSAGE_LENGTH_WIN32; ++messageLength)
			{
				if (0x00 == dbgMessage.Message[messageLength])
					break;
			}

			if (messageLength != 0)
			{
				if (messageLength != TraceConceptDefines.MAX_MESSAGE_LENGTH_WIN32)
				{
					// A timestamp from the local clock and the process id as eight hex digits,
					// e.g. " P000004D2:  " for 1234, are added only at the start of a new line.
					if (stringBuilder.Length == 0)
					{
						if (bAddWin32ClockTime)
						{
							stringBuilder.Append(System.DateTime.Now.ToString(FormMain.HHMMSSMMM));
						}

						if (bAddWin32PID)
						{
							stringBuilder.Append(" P");
							stringBuilder.Append(dbgMessage.ProcessId.ToString("X8"));
							stringBuilder.Append(":  ");
						}
					}

					stringBuilder.Append(System.Text.Encoding.ASCII.GetString(dbgMessage.Message, 0, messageLength));


					// A complete line is written as it is; UpdateDbgPrintFile turns a lone "\n"
					// into "\r\n".
					if (stringBuilder[stringBuilder.Length - 1] == '\n')
					{

						formMain.traceFilters.ApplyCommonTraceFilter(ref stringBuilder);

						if (stringBuilder.Length != 0)
						{
							UpdateDbgPrintFile(stringBuilder);
							stringBuilder.Length = 0;
						}
					}
					else
					{
						if (!bAddCarriageReturn)
						{
							// Without forced carriage returns, fragments are joined until the text
							// passes 200 characters. Example: 150 characters wait; a further 110
							// make 260, so "\r\n" is appended and the line is written.
							if (stringBuilder.Length <= 200)
								continue;
						}

						stringBuilder.Append("\r\n");

						formMain.traceFilters.ApplyCommonTraceFilter(ref stringBuilder);

						if (stringBuilder.Length != 0)
						{
							UpdateDbgPrintFile(stringBuilder);
							stringBuilder.Length = 0;
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Polls the driver for one DBG_MESSAGE per call until stopKernelThread is set or
	/// DeviceIoControl fails. A gap in MessageNumber inserts a loss notice. Text is buffered and
	/// flushed as in the Win32 thread, except that without forced carriage returns there is no
	/// length limit.
	/// </summary>
	private void dbgPrintKernelThreadMain()
	{
		IntPtr messageBuffer = IntPtr.Zero;
		uint bufferSize = 0;
		uint ret = 0;
		uint free = 0;
		DateTime messageTime;


		uint prevMessageNumber = 0;
		bool firstMessage = true;
		uint lostCount;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();


		// The output buffer holds exactly one marshaled DBG_MESSAGE, so each IOCTL returns at most
		// one record.
		bufferSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(TraceConceptDefines.DBG_MESSAGE));

		messageBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)bufferSize);

		if (messageBuffer != IntPtr.Zero)
		{
			System.Threading.Thread.Sleep(100);

			//read DbgPrint()-messages from driver
			for (; ; )
			{
				if (stopKernelThread == true)
					break;

				if (!DeviceIoControl(driverHandle,
						IOCTL_CATCH_DBG_PRINT,
						IntPtr.Zero,
						0,
						messageBuffer,
						bufferSize,
						ref ret,
						IntPtr.Zero))
					break;

				// Zero bytes returned means no message is queued; sleeping 20 ms keeps the poll
				// from spinning.
				if (ret == 0)
				{
					System.Threading.Thread.Sleep(20);
					continue;
				}

				dbgMessage = (TraceConceptDefines.DBG_MESSAGE)System.Runtime.InteropServices.Marshal.PtrToStructure(
				   messageBuffer, typeof(TraceConceptDefines.DBG_MESSAGE));


				// The timestamp comes from the record's FILETIME, not from the time it was read.
				messageTime = DateTime.FromFileTime(dbgMessage.FileTime);

				free = dbgMessage.Free;

				// The gap check runs only when Free is below 0xa and the number grows, and never
				// for the first record. Example: previous 5, current 9 gives a loss of 9 - 5 - 1 =
				// 3.
				if (free < 0xa)
				{
					if (dbgMessage.MessageNumber > prevMessageNumber)
					{
						if (dbgMessage.MessageNumber != prevMessageNumber + 1)
						{
							if (!firstMessage)
							{
								lostCount = dbgMessage.MessageNumber - prevMessageNumber - 1;

								stringBuilder.Append("\r\n!ATTENTION: loss " + lostCount.ToString() + " messages for " + dbgMessage.MessageNumber.ToString() + " - " + prevMessageNumber.ToString() + "\r\n");

								if (bAddKernelClockTime)
								{
									stringBuilder.Append(messageTime.ToString(FormMain.HHMMSSMMM));
								}
							}
						}
					}
				}

				// The previous number is updated for every record, so a reset or a wrap to a lower
				// number starts a new sequence without a notice.
				firstMessage = false;
				prevMessageNumber = dbgMessage.MessageNumber;

				if (stringBuilder.Length == 0)
				{
					if (bAddKernelClockTime)
					{
						stringBuilder.Append(messageTime.ToString(FormMain.HHMMSSMMM));
					}
				}

				// Uses the record's Length field rather than searching for a NUL.
				stringBuilder.Append(System.Text.Encoding.ASCII.GetString(dbgMessage.Message, 0, (int)(dbgMessage.Length)));

				if (stringBuilder[stringBuilder.Length - 1] == '\n')
				{
					formMain.traceFilters.ApplyCommonTraceFilter(ref stringBuilder);
					if (stringBuilder.Length != 0)
					{
						UpdateDbgPrintFile(stringBuilder);
						stringBuilder.Length = 0;
					}
				}
				else
				{
					if (!bAddCarriageReturn)
						continue;
					stringBuilder.Append("\r\n");
					formMain.traceFilters.ApplyCommonTraceFilter(ref stringBuilder);
					if (stringBuilder.Length != 0)
					{
						UpdateDbgPrintFile(stringBuilder);
						stringBuilder.Length = 0;
					}
				}
			}
		}

		if (messageBuffer != IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.FreeHGlobal(messageBuffer);
		}

		// Confirms the stop to ViewKernelMessages, which is polling this flag.
		stopKernelThread = false;
	}

	/// <summary>
	/// Idempotent: an existing handle is reused. On failure driverHandle stays -1 and the Win32
	/// error code is kept as text in lastError.
	/// </summary>
	bool OpenDevice(string _sDeviceName)
	{
		if (driverHandle != -1)
			return true;

		driverHandle = CreateFile(_sDeviceName,		//lpFileName
				GENERIC_READ | GENERIC_WRITE,      // dwDesiredAccess
				(FILE_SHARE_READ | FILE_SHARE_WRITE),      // dwShareMode
				IntPtr.Zero,       // lpSecurityAttributes
				OPEN_EXISTING,     // dwCreationDisposition
				0,          // dwFlagsAndAttributes
				IntPtr.Zero);        // hTemplateFile

		if (driverHandle == -1)
		{
			lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString();
			return false;
		}

		return true;
	}



	private void CloseDevice()
	{
		if (driverHandle == -1)
			return;

		CloseHandle(driverHandle);
		driverHandle = -1;
	}

	/// <summary>
	/// Takes the same lock as UpdateDbgPrintFile so a mode change never lands in the middle of a
	/// write. Clearing traceFileName makes the next write choose a file name in the new mode.
	/// </summary>
	public void SetDbgPrintTraceToRingFile(bool _bDbgPrintTraceToRingFile)
	{
		System.Threading.Monitor.Enter(this);

		if (_bDbgPrintTraceToRingFile == bDbgPrintTraceToRingFile)
		{
			System.Threading.Monitor.Exit(this);
			return;
		}

		bDbgPrintTraceToRingFile = _bDbgPrintTraceToRingFile;
		traceFileName = null;

		System.Threading.Monitor.Exit(this);
	}

	/// <summary>
	/// Called from both reader threads. It opens, appends and closes the file on every call under a
	/// lock on the instance, so the file is never held open between lines.
	/// </summary>
	public void UpdateDbgPrintFile(System.Text.StringBuilder stringBuilder)
	{

		// Normalizes line endings: "abc\n" becomes "abc\r\n", while "abc\r\n" is left as it is.
		if (stringBuilder.Length >= 2 && stringBuilder[stringBuilder.Length - 1] == '\n' && stringBuilder[stringBuilder.Length - 2] != '\r')
		{
			stringBuilder.Length = stringBuilder.Length - 1;
			stringBuilder.Append("\r\n");
		}

		System.Threading.Monitor.Enter(this);

		// a trace file that cannot be opened or written (its folder removed, the file locked by another
		// program) loses the line; the next line starts a new file
		try
		{
			// A new file is chosen after 20000 writes or when no name is set (first call, mode
			// change, earlier IO error).
			if (linesInFile >= 20000 || traceFileName == null)
			{
				traceFileName = GetTraceFileName();

				linesInFile = 0;

				fileCounter += 1;

				if (!bDbgPrintTraceToRingFile)
				{
					if (fileCounter == 100)
					{
						fileCounter = 0;

						// Only in dated-file mode: when free space is low, the form is asked
						// through Invoke, on its UI thread, to apply
						// TRACE_OFF_ALL_MODULES_HDD_CAPACITY.
						if (!HasEnoughDiskSpace())
						{
							object[] aParams = new object[1];
							aParams[0] = TraceConceptDefines.TRACE_OFF_ALL_MODULES_HDD_CAPACITY;
							formMain.Invoke(formMain.updateControlsFromOutsideDelegate, aParams);
						}
					}
				}
			}

			// In ring mode the first write after a switch truncates the reused file, so the ring
			// keeps at most two files of 20000 lines each.
			if (bDbgPrintTraceToRingFile && linesInFile == 0)
			{
				traceFile = System.IO.File.Open(traceFileName,
										System.IO.FileMode.Create,
										System.IO.FileAccess.ReadWrite,
										System.IO.FileShare.ReadWrite);
			}
			else
			{
				traceFile = System.IO.File.Open(traceFileName,
										System.IO.FileMode.OpenOrCreate,
										System.IO.FileAccess.ReadWrite,
										System.IO.FileShare.ReadWrite);
			}

			linesInFile += 1;

			// Appends at the end; OpenOrCreate keeps the existing content of a dated file across
			// calls.
			traceFile.Seek(0, System.IO.SeekOrigin.End);

			// Writes each char as one byte; Convert.ToByte takes the character code directly.
			for (int j = 0; j < stringBuilder.Length; ++j)
			{
				traceFile.WriteByte(System.Convert.ToByte(stringBuilder[j]));
			}

			traceFile.Flush();
			traceFile.Close();
		}
		catch (System.IO.IOException)
		{
			traceFileName = null;
		}
		finally
		{
			if (traceFile != null)
				traceFile.Close();

			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Ring mode alternates between DbgPrint2.log and DbgPrint1.log, starting with 2. Dated mode
	/// builds a folder per hour and a file per minute and second, e.g. at 14:05:09 a folder ending
	/// "-14" and the file "05_09_DbgPrint.log". Both modes create the folder if it is missing.
	/// </summary>
	string GetTraceFileName()
	{
		string lTracePathAndFile;

		if (bDbgPrintTraceToRingFile)
		{
			string lPath = TraceConceptDefines.DIRECTORY_TRACE_PATH + "\\" + TraceConceptDefines.MODULENAME_DEBUG_PRINTF + "\\Ring";

			System.IO.Directory.CreateDirectory(lPath);

			if (actualRingFileName == null || actualRingFileName == "DbgPrint1.log")
			{
				actualRingFileName = "DbgPrint2.log";
			}
			else
			{
				actualRingFileName = "DbgPrint1.log";
			}


			lTracePathAndFile = lPath + "\\" + actualRingFileName;
		}
		else
		{
			string lPath = TraceConceptDefines.DIRECTORY_TRACE_PATH + "\\" + TraceConceptDefines.MODULENAME_DEBUG_PRINTF + "\\" + System.DateTime.Now.ToString("yyyyMMdd-HH");

			System.IO.Directory.CreateDirectory(lPath);

			lTracePathAndFile = lPath + "\\" +
								System.DateTime.Now.ToString("mm_ss") +
								@"_DbgPrint.log";
		}


		return lTracePathAndFile;
	}

	/// <summary>
	/// Builds a descriptor with a present but null DACL so that other processes can open the named
	/// objects, and makes handles inheritable. On any failure the unmanaged block is freed and
	/// false is returned.
	/// </summary>
	bool InitializeSecurityAttributes()
	{
		bool lRes = false;

		securityDescriptor = new SECURITY_DESCRIPTOR();

		// Frees a descriptor left from an earlier enable before allocating a new one.
		if (securityDescriptorPtr != IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(securityDescriptorPtr);
		}

		securityDescriptorPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(securityDescriptor));

		System.Runtime.InteropServices.Marshal.StructureToPtr(securityDescriptor, securityDescriptorPtr, true);

		// Revision 1 is the standard descriptor revision the API requires.
		if (InitializeSecurityDescriptor(securityDescriptorPtr, 1))
		{
			if (SetSecurityDescriptorDacl(securityDescriptorPtr, true, IntPtr.Zero, false))
			{
				if (IsValidSecurityDescriptor(securityDescriptorPtr))
				{
					securityAttributes = new SECURITY_ATTRIBUTES();
					securityAttributes.pSecurityDescriptor = securityDescriptorPtr;
					securityAttributes.bInheritHandle = true;
					securityAttributes.nLength = System.Runtime.InteropServices.Marshal.SizeOf(securityAttributes);
					lRes = true;

				}
			}
		}

		if (!lRes)
		{
			if (securityDescriptorPtr != IntPtr.Zero)
			{
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(securityDescriptorPtr);
				securityDescriptorPtr = IntPtr.Zero;
			}
		}

		return lRes;
	}

	/// <summary>
	/// Re-reads the WMI disk object and reports false when it is missing, the query fails, or
	/// FreeSpace is below 400,000,000 bytes.
	/// </summary>
	bool HasEnoughDiskSpace()
	{

		if (systemDisk == null)
		{
			return false;
		}

		try
		{
			systemDisk.Get();
		}
		catch (System.Exception ex)
		{
			return false;
		}



		if (System.Convert.ToUInt64(systemDisk["FreeSpace"]) < 400000000)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Opens its own short-lived handle instead of driverHandle and sends
	/// IOCTL_TRACE_CONCEPT_BUG_CHECK with no input or output buffer. The handle is closed whatever
	/// the result, and the error code is kept in lastError on failure.
	/// </summary>
	public bool CreateManuallyInitiatedBugCheck()
	{
		uint retBytes = 0;

		int driverhandleObject = -1;

		driverhandleObject = CreateFile(TraceConceptDefines.TRACE_CONCEPT_KERNEL_DEVICE,		//lpFileName
				GENERIC_READ | GENERIC_WRITE,      // dwDesiredAccess
				(FILE_SHARE_READ | FILE_SHARE_WRITE),      // dwShareMode
				IntPtr.Zero,       // lpSecurityAttributes
				OPEN_EXISTING,     // dwCreationDisposition
				0,          // dwFlagsAndAttributes
				IntPtr.Zero);        // hTemplateFile


		if (driverhandleObject == -1)
		{
			lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString();
			return false;
		}



		bool bReturn = DeviceIoControl(driverhandleObject,
				 IOCTL_TRACE_CONCEPT_BUG_CHECK,
				 IntPtr.Zero,
				 0,
				 IntPtr.Zero,
				 0,
				 ref retBytes,
				 IntPtr.Zero);

		if (!bReturn)
		{
			lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString();

		}

		CloseHandle(driverhandleObject);

		return bReturn;
	}

}
