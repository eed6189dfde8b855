/*
 * Stand-in for a native traced module (a program that traces through the trace concept); none
 * exists here. It lets TraceViewer's module jobs be tried under Mono.
 *
 * - Registers itself as an EXE module below the trace concept registry key: path, verbose name,
 *   its trace levels (name#bits#description) and its level and output values.
 * - Creates and keeps its shared-memory entry (TC_ModuleEntry) and the common entry, through the
 *   Windows API stand-in (stubs/WinApi, mapped by the dllmap in its .config).
 * - Once a second reads the level and output fields that the viewer writes into its entry, and
 *   writes one line for each level switched on: to its trace folder (DIRECTORY_TRACE_PATH\verbose
 *   name, as a ring of two files when asked), to the common trace folder, and as a Win32 debug
 *   message into the buffer and events that DbgPrint.ViewWin32Messages reads. A cleared file name
 *   in an entry starts a new file.
 *
 * Names, structures and the registry and shared-memory classes are TraceViewer's own, so the two
 * agree by construction. Start: mono tracedmodule.exe [seconds] (default: runs until stopped).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace TracedModule
{
    static class Program
    {
        // the key name is the module's file name; Mono gives key names back in lower case
        const string ModuleName = "tracedmodule.exe";
        const string VerboseName = "TracedModule";
        static readonly string[] TraceLevels = { "Error#0001#Errors", "Info#0002#Progress of the work", "Debug#0004#Each step" };
        const int LinesPerFile = 500;

        const int PAGE_READWRITE = 0x04;
        const int FILE_MAP_WRITE = 0x02;
        const uint INFINITE = 0xFFFFFFFF;

        [DllImport("kernel32", EntryPoint = "CreateFileMappingA")]
        static extern int CreateFileMapping(int hFile, IntPtr lpAttributes, int flProtect, int dwMaximumSizeHigh, int dwMaximumSizeLow, string lpName);
        [DllImport("kernel32", EntryPoint = "OpenFileMappingA")]
        static extern int OpenFileMapping(int dwDesiredAccess, bool bInheritHandle, string lpName);
        [DllImport("kernel32")]
        static extern IntPtr MapViewOfFile(int hFileMappingObject, int dwDesiredAccess, int dwFileOffsetHigh, int dwFileOffsetLow, int dwNumberOfBytesToMap);
        [DllImport("kernel32")]
        static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);
        [DllImport("kernel32")]
        static extern int CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);
        [DllImport("kernel32")]
        static extern bool ReleaseMutex(int hMutex);
        [DllImport("kernel32")]
        static extern int CreateEvent(IntPtr lpEventAttributes, int bManualReset, int bInitialState, string lpName);
        [DllImport("kernel32")]
        static extern bool SetEvent(int hEvent);
        [DllImport("kernel32")]
        static extern uint WaitForSingleObject(int hHandle, uint dwMilliseconds);
        [DllImport("kernel32")]
        static extern bool CloseHandle(int hObject);

        static string traceDirectory;

        static int Main(string[] args)
        {
            int seconds = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
            // the folder FormMain sets as DIRECTORY_TRACE_PATH
            traceDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trace");

            string registryPath = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + "\\" + ModuleName;
            Register(registryPath);

            // the entries live as long as the module holds their mappings
            int moduleMapping = CreateFileMapping(-1, IntPtr.Zero, PAGE_READWRITE, 0, Marshal.SizeOf(typeof(TraceConceptDefines.TC_ModuleEntry)), MappingName(ModuleName));
            int commonMapping = CreateFileMapping(-1, IntPtr.Zero, PAGE_READWRITE, 0, Marshal.SizeOf(typeof(TraceConceptDefines.TC_CommonModuleEntry)), MappingName(TraceConceptDefines.TC_COMMON));
            SharedMemory module = new SharedMemory(ModuleName);
            SharedMemory common = new SharedMemory(TraceConceptDefines.TC_COMMON);
            if (moduleMapping == 0 || commonMapping == 0 || !module.OpenModuleEntry() || !common.OpenCommonModuleEntry())
            {
                Console.Error.WriteLine("The shared-memory entries cannot be created.");
                return 1;
            }
            FillModuleEntry(module, registryPath);
            Console.WriteLine(VerboseName + " runs as module " + ModuleName + ", process " + Process.GetCurrentProcess().Id + ".");

            RegistryTraceConcept.TRACE_LEVEL[] levels = new RegistryTraceConcept(ModuleName, registryPath + TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT__LEVELS).GetTraceLevelsFromRegistry();
            for (int step = 1; step <= seconds; step++)
            {
                Thread.Sleep(1000);
                List<string> debugMessages = new List<string>();

                module.moduleLock.Acquire();
                TraceConceptDefines.TC_ModuleEntry entry = module.GetModuleEntry(false);
                foreach (RegistryTraceConcept.TRACE_LEVEL level in levels)
                {
                    if ((entry.traceLevel & level.traceLevel) == 0)
                    {
                        continue;
                    }
                    string line = DateTime.Now.ToString("HH:mm:ss.fff ") + Location(entry.traceWithFunctionFileLineInformation != 0) + level.traceLevelName + ": step " + step;
                    if (entry.traceToFile != 0)
                    {
                        WriteTraceLine(Path.Combine(traceDirectory, VerboseName), entry.traceToRingFile != 0, entry.actualTraceFile, ref entry.actualTraceLineNumber, ref entry.actualTraceFileCounter, line);
                    }
                    if (entry.traceToCommonFile != 0)
                    {
                        common.moduleLock.Acquire();
                        TraceConceptDefines.TC_CommonModuleEntry commonEntry = common.GetCommonModuleEntry(false);
                        WriteTraceLine(Path.Combine(traceDirectory, TraceConceptDefines.MODULENAME_COMMON), commonEntry.traceToRingFile != 0, commonEntry.actualTraceFile, ref commonEntry.actualTraceLineNumber, ref commonEntry.actualTraceFileCounter, VerboseName + " " + line);
                        common.SetCommonModuleEntry(commonEntry, false);
                        common.moduleLock.Release();
                    }
                    if (entry.traceToDbgPrint != 0)
                    {
                        debugMessages.Add(VerboseName + " " + line + "\n");
                    }
                }
                module.SetModuleEntry(entry, false);
                module.moduleLock.Release();

                foreach (string debugMessage in debugMessages)
                {
                    SendDebugMessage(debugMessage);
                }
            }

            module.CloseModuleEntry();
            common.CloseCommonModuleEntry();
            CloseHandle(moduleMapping);
            CloseHandle(commonMapping);
            return 0;
        }

        static string MappingName(string moduleName)
        {
            return calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;
        }

        /// <summary>
        /// Writes the module key as an installed module does; level and outputs keep what the
        /// viewer set in an earlier run.
        /// </summary>
        static void Register(string registryPath)
        {
            RegistryTraceConcept registry = new RegistryTraceConcept(ModuleName, registryPath);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_MODULE_TYPE, TraceConceptDefines.MODULE_TYPE_EXE);
            registry.SetStringInRegistry(TraceConceptDefines.REGISTRY_VALUE_MODULE_PATH, Path.GetDirectoryName(typeof(Program).Assembly.Location));
            registry.SetStringInRegistry(TraceConceptDefines.REGISTRY_VALUE_VERBOSE_NAME, VerboseName);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_LEVEL, 1);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_TO_FILE, 1);

            RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath);
            bool firstRun = key.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL) == null;
            key.Close();
            if (firstRun)
            {
                registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL, 1);
                registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_FILE, 1);
            }

            RegistryTraceConcept levels = new RegistryTraceConcept(ModuleName, registryPath + TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT__LEVELS);
            for (int i = 0; i < TraceLevels.Length; i++)
            {
                levels.SetStringInRegistry(PCMDefines.REGISTRY_VALUE_TRACE_LEVEL_NAME + (i + 1), TraceLevels[i]);
            }
        }

        /// <summary>
        /// Puts the module's name, process and registry settings into its new entry.
        /// </summary>
        static void FillModuleEntry(SharedMemory module, string registryPath)
        {
            RegistryTraceConcept registry = new RegistryTraceConcept(ModuleName, registryPath);
            module.moduleLock.Acquire();
            TraceConceptDefines.TC_ModuleEntry entry = module.GetModuleEntry(false);
            Encoding.ASCII.GetBytes(ModuleName, 0, ModuleName.Length, entry.moduleName, 0);
            Encoding.ASCII.GetBytes(VerboseName, 0, VerboseName.Length, entry.processName, 0);
            entry.processId[0] = (uint)Process.GetCurrentProcess().Id;
            entry.traceLevel = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL);
            entry.traceToFile = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_FILE);
            entry.traceToRingFile = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_RING_FILE);
            entry.traceToCommonFile = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_COMMON_FILE);
            entry.traceToDbgPrint = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_DBGPRINT);
            entry.traceWithFunctionFileLineInformation = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION);
            entry.fastFileTracing = registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_FAST_FILE_TRACING);
            module.SetModuleEntry(entry, false);
            module.moduleLock.Release();
        }

        static string Location(bool withLocation, [CallerMemberName] string function = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            return withLocation ? function + " (" + Path.GetFileName(file) + ", " + line + ") " : "";
        }

        /// <summary>
        /// Appends the line to the entry's trace file. An empty file name (the viewer clears it when
        /// an output changes or the files are deleted) or a full file starts the next file: a new
        /// one each time, or one of two as a ring file.
        /// </summary>
        static void WriteTraceLine(string folder, bool ringFile, byte[] actualTraceFile, ref uint lineNumber, ref uint fileCounter, string line)
        {
            if (actualTraceFile[0] == 0 || lineNumber >= LinesPerFile)
            {
                fileCounter++;
                string name = ringFile
                    ? Path.GetFileName(folder) + "_Ring" + (fileCounter % 2 + 1) + ".log"
                    : Path.GetFileName(folder) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + fileCounter + ".log";
                string path = Path.Combine(folder, name);
                Directory.CreateDirectory(folder);
                File.Delete(path);
                Array.Clear(actualTraceFile, 0, actualTraceFile.Length);
                Encoding.UTF8.GetBytes(path, 0, path.Length, actualTraceFile, 0);
                lineNumber = 0;
            }
            string file = Encoding.UTF8.GetString(actualTraceFile, 0, Array.IndexOf(actualTraceFile, (byte)0));
            File.AppendAllText(file, line + "\r\n");
            lineNumber++;
        }

        /// <summary>
        /// Hands the text to the viewer's debug message capture, if one runs: one writer at a time
        /// (ready mutex), waits for the reader's acknowledge, fills the buffer with the process id
        /// and the zero-ended text, and signals the data event.
        /// </summary>
        static void SendDebugMessage(string text)
        {
            int mapping = OpenFileMapping(FILE_MAP_WRITE, false, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_SHARED_MEMORY_NAME);
            if (mapping == 0)
            {
                return;
            }
            int readyMutex = CreateMutex(IntPtr.Zero, false, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_READY_EVENT_W);
            int ackEvent = CreateEvent(IntPtr.Zero, 0, 0, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_ACK_EVENT_W);
            int dataEvent = CreateEvent(IntPtr.Zero, 0, 0, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_DATA_EVENT_W);
            IntPtr view = MapViewOfFile(mapping, FILE_MAP_WRITE, 0, 0, Marshal.SizeOf(typeof(TraceConceptDefines.DBG_MESSAGE_WIN32)));

            WaitForSingleObject(readyMutex, INFINITE);
            if (view != IntPtr.Zero && WaitForSingleObject(ackEvent, 1000) == 0)
            {
                TraceConceptDefines.DBG_MESSAGE_WIN32 message = new TraceConceptDefines.DBG_MESSAGE_WIN32();
                message.ProcessId = (uint)Process.GetCurrentProcess().Id;
                message.Message = new byte[TraceConceptDefines.MAX_MESSAGE_LENGTH_WIN32];
                Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, message.Message.Length - 1), message.Message, 0);
                Marshal.StructureToPtr(message, view, false);
                SetEvent(dataEvent);
            }
            ReleaseMutex(readyMutex);

            if (view != IntPtr.Zero)
            {
                UnmapViewOfFile(view);
            }
            CloseHandle(dataEvent);
            CloseHandle(ackEvent);
            CloseHandle(readyMutex);
            CloseHandle(mapping);
        }
    }
}
