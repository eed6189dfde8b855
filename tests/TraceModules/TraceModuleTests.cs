using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Tests.TraceViewer;
using Xunit;

namespace Tests.TraceModules
{
    /// <summary>
    /// TraceViewer's module jobs, opened from FormMain's menus, on a module that the test registers
    /// (through RegistryTraceConcept) and whose shared-memory entry it creates, as a traced module
    /// does.
    /// </summary>
    [Collection("TraceViewer")]
    public class TraceModuleTests : IDisposable
    {
        [DllImport("libwinapi.so", EntryPoint = "CreateFileMappingA")]
        static extern int CreateFileMapping(int hFile, IntPtr lpAttributes, int flProtect, int dwMaximumSizeHigh, int dwMaximumSizeLow, string lpName);
        [DllImport("libwinapi.so", EntryPoint = "OpenFileMappingA")]
        static extern int OpenFileMapping(int dwDesiredAccess, bool bInheritHandle, string lpName);
        [DllImport("libwinapi.so")]
        static extern IntPtr MapViewOfFile(int hFileMappingObject, int dwDesiredAccess, int dwFileOffsetHigh, int dwFileOffsetLow, int dwNumberOfBytesToMap);
        [DllImport("libwinapi.so")]
        static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);
        [DllImport("libwinapi.so")]
        static extern int CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);
        [DllImport("libwinapi.so")]
        static extern bool ReleaseMutex(int hMutex);
        [DllImport("libwinapi.so")]
        static extern int CreateEvent(IntPtr lpEventAttributes, int bManualReset, int bInitialState, string lpName);
        [DllImport("libwinapi.so")]
        static extern bool SetEvent(int hEvent);
        [DllImport("libwinapi.so")]
        static extern uint WaitForSingleObject(int hHandle, uint dwMilliseconds);
        [DllImport("libwinapi.so")]
        static extern bool CloseHandle(int hObject);

        const int FILE_MAP_WRITE = 2;

        // lower case: Mono gives registry key names back in lower case
        readonly string moduleName = "testmodule" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".exe";
        readonly string verboseName = "TestModule";
        readonly string temporaryDirectory = Ui.NewFolder("modules");
        readonly string registryPath;
        FormMain formMain;
        int moduleMapping;

        public TraceModuleTests()
        {
            registryPath = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + "\\" + moduleName;
        }

        /// <summary>
        /// Runs the steps on the window thread with the main window shown and the trace folder in
        /// the test's folder; the tabs are closed afterwards, which stops their threads.
        /// </summary>
        void WithMainWindow(Action steps)
        {
            // no common trace filter from an earlier run
            Registry.LocalMachine.DeleteSubKeyTree(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Res.TraceFilter, false);
            Ui.Run(() =>
            {
                formMain = new FormMain();
                TraceConceptDefines.DIRECTORY_TRACE_PATH = Directory.CreateDirectory(Path.Combine(temporaryDirectory, "Trace")).FullName;
                formMain.Show();
                try
                {
                    steps();
                }
                finally
                {
                    while (formMain.tabControlClosable.TabCount > 0)
                    {
                        formMain.tabControlClosable.CloseTab(0);
                    }
                    formMain.Dispose();
                }
            });
        }

        public void Dispose()
        {
            if (moduleMapping != 0)
            {
                CloseHandle(moduleMapping);
            }
            Registry.LocalMachine.DeleteSubKeyTree(registryPath, false);
            Registry.LocalMachine.DeleteSubKeyTree(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Res.TraceFilter, false);
            Directory.Delete(temporaryDirectory, true);
        }

        /// <summary>
        /// The module key as a traced module writes it: EXE, its folder and verbose name, its level
        /// and two trace levels (name#bits#description).
        /// </summary>
        void RegisterModule(string modulePath, uint traceLevel)
        {
            RegistryTraceConcept registry = new RegistryTraceConcept(moduleName, registryPath);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_MODULE_TYPE, TraceConceptDefines.MODULE_TYPE_EXE);
            registry.SetStringInRegistry(TraceConceptDefines.REGISTRY_VALUE_MODULE_PATH, modulePath);
            registry.SetStringInRegistry(TraceConceptDefines.REGISTRY_VALUE_VERBOSE_NAME, verboseName);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL, traceLevel);
            RegistryTraceConcept levels = new RegistryTraceConcept(moduleName, registryPath + TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT__LEVELS);
            levels.SetStringInRegistry(PCMDefines.REGISTRY_VALUE_TRACE_LEVEL_NAME + "1", "Error#0001#Errors");
            levels.SetStringInRegistry(PCMDefines.REGISTRY_VALUE_TRACE_LEVEL_NAME + "2", "Info#0002#Progress");
        }

        SharedMemory CreateModuleEntry()
        {
            moduleMapping = CreateFileMapping(-1, IntPtr.Zero, 0x04, 0, Marshal.SizeOf(typeof(TraceConceptDefines.TC_ModuleEntry)), calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName);
            SharedMemory sharedMemory = new SharedMemory(moduleName);
            Assert.True(sharedMemory.OpenModuleEntry());
            return sharedMemory;
        }

        /// <summary>
        /// Refreshes the module tree and selects the module, as a user does before a Module menu entry.
        /// </summary>
        void SelectModule()
        {
            formMain.refreshModulesToolStripMenuItem.PerformClick();
            formMain.treeViewModules.SelectedNode = formMain.treeViewModules.Nodes[0].Nodes.Cast<TreeNode>()
                .Single(node => ((TraceConceptDefines.ModuleInfo)node.Tag).moduleName == moduleName);
        }

        TabPageTraceFile OpenOnlineTab()
        {
            SelectModule();
            formMain.moduleOnlineTraceToolStripMenuItem.PerformClick();
            return (TabPageTraceFile)formMain.tabControlClosable.SelectedTab;
        }

        [Fact]
        public void VersionsTabListsTheModuleWithItsFileVersion()
        {
            // the module's file: a program with a version resource, under the module's name
            string moduleFolder = Directory.CreateDirectory(Path.Combine(temporaryDirectory, "bin")).FullName;
            string moduleFile = Path.Combine(moduleFolder, moduleName);
            File.Copy(typeof(FormMain).Assembly.Location, moduleFile);
            RegisterModule(moduleFolder, 1);

            WithMainWindow(() =>
            {
                formMain.versionsToolStripMenuItem.PerformClick();

                ListView listViewVersions = (ListView)formMain.tabControlClosable.SelectedTab.Controls[0];
                ListViewItem row = listViewVersions.Items.Cast<ListViewItem>().Single(item => item.Text == moduleName);
                Assert.Equal(FileVersionInfo.GetVersionInfo(moduleFile).FileVersion, row.SubItems[1].Text);
                Assert.Equal(moduleFile, row.SubItems[4].Text);

                // a double-click below the rows: Mono activates the list with no row selected
                typeof(ListView).GetMethod("OnItemActivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(listViewVersions, new object[] { EventArgs.Empty });
            });
        }

        [Fact]
        public void TraceSettingsShowTheLevelAndPutChangesIntoRegistryAndSharedMemory()
        {
            RegisterModule(temporaryDirectory, 0x1);
            SharedMemory sharedMemory = CreateModuleEntry();

            WithMainWindow(() =>
            {
                SelectModule();
                formMain.moduleTraceSettingsToolStripMenuItem.PerformClick();
                TraceSettingsControl traceSettings = (TraceSettingsControl)formMain.tabControlClosable.SelectedTab.Controls[0];
                ListViewItem error = traceSettings.listViewTraceLevels.Items.Cast<ListViewItem>().Single(item => item.Text == "Error");
                ListViewItem info = traceSettings.listViewTraceLevels.Items.Cast<ListViewItem>().Single(item => item.Text == "Info");
                Assert.True(error.Checked);
                Assert.False(info.Checked);

                info.Checked = true;
                Ui.Find<CheckBox>(traceSettings, "checkBoxToDbgPrint").Checked = true;
            });

            RegistryTraceConcept registry = new RegistryTraceConcept(moduleName, registryPath);
            Assert.Equal(0x3u, registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL));
            Assert.Equal(1u, registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_DBGPRINT));
            TraceConceptDefines.TC_ModuleEntry moduleEntry = sharedMemory.GetModuleEntry(true);
            sharedMemory.CloseModuleEntry();
            Assert.Equal(0x3u, moduleEntry.traceLevel);
            Assert.Equal(1u, moduleEntry.traceToDbgPrint);
        }

        [Fact]
        public void TraceSettingsOpenWithoutLevelsWhenALevelIsNotHex()
        {
            RegisterModule(temporaryDirectory, 0x1);
            new RegistryTraceConcept(moduleName, registryPath + TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT__LEVELS).SetStringInRegistry(PCMDefines.REGISTRY_VALUE_TRACE_LEVEL_NAME + "3", "Broken#zz#Not hex");

            WithMainWindow(() =>
            {
                SelectModule();
                formMain.moduleTraceSettingsToolStripMenuItem.PerformClick();
                TraceSettingsControl traceSettings = (TraceSettingsControl)formMain.tabControlClosable.SelectedTab.Controls[0];
                Assert.Empty(traceSettings.listViewTraceLevels.Items);
            });
        }

        /// <summary>
        /// A line is kept only if it holds an include string and no exclude string; a stop trigger
        /// switches the file and debug outputs of every module off, in the registry and in the
        /// module's entry.
        /// </summary>
        [Fact]
        public void CommonFilterRulesAndStopTrigger()
        {
            RegisterModule(temporaryDirectory, 1);
            RegistryTraceConcept registry = new RegistryTraceConcept(moduleName, registryPath);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_FILE, 1);
            registry.SetDWORDinRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_DBGPRINT, 1);
            SharedMemory sharedMemory = CreateModuleEntry();
            TraceConceptDefines.TC_ModuleEntry moduleEntry = sharedMemory.GetModuleEntry(true);
            moduleEntry.traceToFile = 1;
            moduleEntry.traceToDbgPrint = 1;
            sharedMemory.SetModuleEntry(moduleEntry, true);

            WithMainWindow(() =>
            {
                formMain.commonTraceFiltersToolStripMenuItem.PerformClick();
                Control filters = formMain.tabControlClosable.SelectedTab.Controls[0];
                Ui.Find<Button>(filters, "editButton").PerformClick();
                Ui.Find<TextBox>(filters, "includeFilterTextBox").Text = "Error\r\nInfo";
                Ui.Find<CheckBox>(filters, "includeCheckBox").Checked = true;
                Ui.Find<TextBox>(filters, "excludeFilterTextBox").Text = "step 2";
                Ui.Find<CheckBox>(filters, "excludeCheckBox").Checked = true;
                Ui.Find<TextBox>(filters, "stopTriggerTextBox").Text = "FATAL";
                Ui.Find<CheckBox>(filters, "stopTriggerCheckBox").Checked = true;
                Ui.Find<Button>(filters, "saveButton").PerformClick();

                Func<string, string> filter = line =>
                {
                    StringBuilder stringBuilder = new StringBuilder(line);
                    formMain.traceFilters.ApplyCommonTraceFilter(ref stringBuilder);
                    return stringBuilder.ToString();
                };
                Assert.Equal("Info: step 1", filter("Info: step 1"));
                Assert.Equal(string.Empty, filter("Debug: step 1"));
                Assert.Equal(string.Empty, filter("Error: step 2"));
                Assert.Equal(1u, registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_FILE));

                Assert.Equal("Error: FATAL step 3", filter("Error: FATAL step 3"));
            });

            Assert.Equal(0u, registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_FILE));
            Assert.Equal(0u, registry.GetDWORDfromRegistry(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_DBGPRINT));
            moduleEntry = sharedMemory.GetModuleEntry(true);
            sharedMemory.CloseModuleEntry();
            Assert.Equal(0u, moduleEntry.traceToFile);
            Assert.Equal(0u, moduleEntry.traceToDbgPrint);
        }

        [Fact]
        public void OnlineTabFollowsTheModuleTraceFolder()
        {
            RegisterModule(temporaryDirectory, 1);

            WithMainWindow(() =>
            {
                string traceFile = Path.Combine(Directory.CreateDirectory(Path.Combine(TraceConceptDefines.DIRECTORY_TRACE_PATH, verboseName)).FullName, "TestModule_1.log");
                File.WriteAllText(traceFile, "Error: step 1\r\n");

                TabPageTraceFile onlineTab = OpenOnlineTab();
                Assert.Contains("Error: step 1", onlineTab.richTextBox.Text);

                File.AppendAllText(traceFile, "Error: step 2\r\n");
                Ui.WaitFor(() => onlineTab.richTextBox.Text.Contains("Error: step 2"));

                // the module's next file (its creation and first line come as two changes at once,
                // while the window is busy), then Online off: the tab stays where it is, and Online
                // on catches up
                traceFile = Path.Combine(Path.GetDirectoryName(traceFile), "TestModule_2.log");
                File.AppendAllText(traceFile, "Error: step 3\r\n");
                Thread.Sleep(500);
                Ui.WaitFor(() => onlineTab.richTextBox.Text.Contains("Error: step 3"));
                formMain.toolStripButtonFileSetOnline.PerformClick();
                Pump(1500);
                string shown = onlineTab.richTextBox.Text;
                File.AppendAllText(traceFile, "Error: written offline\r\n");
                Pump(3000);
                Assert.Equal(shown, onlineTab.richTextBox.Text);
                formMain.toolStripButtonFileSetOnline.PerformClick();
                Assert.Contains("Error: written offline", onlineTab.richTextBox.Text);

                // the module's next file, still empty: the tab shows it empty and keeps no handle
                traceFile = Path.Combine(Path.GetDirectoryName(traceFile), "TestModule_3.log");
                File.WriteAllText(traceFile, string.Empty);
                Ui.WaitFor(() => onlineTab.richTextBox.Text.Length == 0);
                Pump(1500);
                File.Open(traceFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            });
        }

        static void Pump(int milliseconds)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            Ui.WaitFor(() => stopwatch.ElapsedMilliseconds >= milliseconds);
        }

        [Fact]
        public void ClearTraceFilesDeletesTheModuleFilesAndStartsItsNextFile()
        {
            RegisterModule(temporaryDirectory, 1);
            SharedMemory sharedMemory = CreateModuleEntry();
            TraceConceptDefines.TC_ModuleEntry moduleEntry = sharedMemory.GetModuleEntry(true);
            moduleEntry.actualTraceFile[0] = (byte)'/';
            moduleEntry.actualTraceLineNumber = 1;
            sharedMemory.SetModuleEntry(moduleEntry, true);

            WithMainWindow(() =>
            {
                string traceFile = Path.Combine(Directory.CreateDirectory(Path.Combine(TraceConceptDefines.DIRECTORY_TRACE_PATH, verboseName)).FullName, "TestModule_1.log");
                File.WriteAllText(traceFile, "Error: step 1\r\n");

                TabPageTraceFile onlineTab = OpenOnlineTab();
                // the question to delete is answered with Yes
                Ui.OnDialog(f => f.GetType().Name == "MessageBoxForm", f => f.Controls.OfType<Button>().First(button => button.Text.Replace("&", "") == "Yes").PerformClick());
                formMain.clearTraceFilesToolStripMenuItem.PerformClick();

                Assert.False(File.Exists(traceFile));
                Assert.Equal(string.Empty, onlineTab.richTextBox.Text);
            });

            moduleEntry = sharedMemory.GetModuleEntry(true);
            sharedMemory.CloseModuleEntry();
            Assert.Equal(0, moduleEntry.actualTraceFile[0]);
            Assert.Equal(0u, moduleEntry.actualTraceLineNumber);
        }

        [Fact]
        public void DbgPrintCaptureWritesWin32MessagesIntoItsLogAndTheTabFollowsThem()
        {
            WithMainWindow(() =>
            {
                formMain.win32MessagesToolStripMenuItem.PerformClick();
                TabPageTraceFile dbgPrintTab = formMain.GetSelectedTabPageTraceFile();

                // a module's debug message, handed over as the capture expects it: one writer at a
                // time, after the capture's acknowledge, then the data event
                Action<string> sendMessage = text =>
                {
                    int mapping = OpenFileMapping(FILE_MAP_WRITE, false, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_SHARED_MEMORY_NAME);
                    int readyMutex = CreateMutex(IntPtr.Zero, false, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_READY_EVENT_W);
                    int ackEvent = CreateEvent(IntPtr.Zero, 0, 0, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_ACK_EVENT_W);
                    int dataEvent = CreateEvent(IntPtr.Zero, 0, 0, TraceConceptDefines.DD_TRACE_CONCEPT_DBGPRINT_BUFFER_DATA_EVENT_W);
                    IntPtr view = MapViewOfFile(mapping, FILE_MAP_WRITE, 0, 0, Marshal.SizeOf(typeof(TraceConceptDefines.DBG_MESSAGE_WIN32)));
                    Assert.NotEqual(IntPtr.Zero, view);
                    Assert.Equal(0u, WaitForSingleObject(readyMutex, 5000));
                    Assert.Equal(0u, WaitForSingleObject(ackEvent, 5000));
                    TraceConceptDefines.DBG_MESSAGE_WIN32 message = new TraceConceptDefines.DBG_MESSAGE_WIN32();
                    message.ProcessId = 0x1234;
                    message.Message = new byte[TraceConceptDefines.MAX_MESSAGE_LENGTH_WIN32];
                    Encoding.ASCII.GetBytes(text, 0, text.Length, message.Message, 0);
                    Marshal.StructureToPtr(message, view, false);
                    SetEvent(dataEvent);
                    ReleaseMutex(readyMutex);
                    UnmapViewOfFile(view);
                    CloseHandle(dataEvent);
                    CloseHandle(ackEvent);
                    CloseHandle(readyMutex);
                    CloseHandle(mapping);
                };

                sendMessage("TestModule Info: step 1\n");
                string dbgPrintFolder = Path.Combine(TraceConceptDefines.DIRECTORY_TRACE_PATH, TraceConceptDefines.MODULENAME_DEBUG_PRINTF);
                Ui.WaitFor(() => Directory.GetFiles(dbgPrintFolder, "*.log", SearchOption.AllDirectories)
                    .Any(file => File.ReadAllText(file).Contains("P00001234:  TestModule Info: step 1\r\n")));
                // Mono's watcher may miss a file made at once in a new subfolder; the tab follows the
                // module's next message
                sendMessage("TestModule Info: step 2\n");
                Ui.WaitFor(() => dbgPrintTab.richTextBox.Text.Contains("TestModule Info: step 2"));

                // the log folder removed while the capture runs: that line is lost, the capture
                // goes on in a new file
                Directory.Delete(dbgPrintFolder, true);
                sendMessage("TestModule Info: step 3\n");
                sendMessage("TestModule Info: step 4\n");
                Ui.WaitFor(() => Directory.Exists(dbgPrintFolder) && Directory.GetFiles(dbgPrintFolder, "*.log", SearchOption.AllDirectories)
                    .Any(file => File.ReadAllText(file).Contains("TestModule Info: step 4")));

                // no trace driver here: the kernel capture stays off
                formMain.kernelMessagesToolStripMenuItem.PerformClick();
                Assert.False(formMain.kernelMessagesToolStripMenuItem.Checked);
            });
        }
    }
}
