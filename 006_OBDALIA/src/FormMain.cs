using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// Main window of the trace viewer: the module tree on the left, the file, module and versions
/// tabs on the right, the find-in-files results below them, and the menus that open every screen.
/// </summary>
public partial class FormMain : Form
{
    /// <summary>
    /// Time stamp put in front of captured debug messages and added comments.
    /// </summary>
    public const string HHMMSSMMM = "HH:mm:ss.fff ";

    public TraceFilters traceFilters;
    public OBDALIA.UpdateControls updateControlsFromOutsideDelegate;
    public DbgPrint dbgPrint;
    public FormFind formFind;
    public TCBB_TagesAnsicht.FormOfflineFilter formOfflineFilter;
    public TabPageFindInFiles tabPageFindInFiles;

    public int iNewTextFileNumber;
    public int lineNumber;
    public string addCommentText = string.Empty;
    public string addExternalTraceModuleName = string.Empty;

    /// <summary>
    /// Edition switch; the customer edition hides the Run menu and the export of executables.
    /// </summary>
    public bool bIsCustomerVersion;

    /// <summary>
    /// Security key: no key source exists in this program, so encrypted trace files are shown as
    /// they are stored and protected trace keys stay off.
    /// </summary>
    public bool validSecurityKeyFound = false;
    public RSACryptoServiceProvider rsaEncryptor = null;

    // names of the tab pages that TabControlClosable.CloseTab tests
    public const string TAB_NAME_TRACE_FILE = "DEVICE_TRACE_FILE";
    public const string TAB_NAME_FIND_RESULTS = "Find Results";
    public const string TAB_NAME_TRACE_SETTINGS = "TRACE_SETTINGS";
    public const string TAB_NAME_GENERAL = "GENERAL";
    public const string TAB_NAME_COMMON_TRACE_FILTERS = "COMMON_TRACE_FILTERS";
    public const string TAB_NAME_VERSIONS = "VERSIONS";
    public const string TAB_TEXT_GENERAL = " Default(Global)";

    public FormMain()
    {
        InitializeComponent();

        TraceConceptDefines.DIRECTORY_TRACE_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trace");
        Directory.CreateDirectory(TraceConceptDefines.DIRECTORY_TRACE_PATH);

        updateControlsFromOutsideDelegate = new OBDALIA.UpdateControls(UpdateControlsFromOutside);
        traceFilters = new TraceFilters(this);
        formFind = new FormFind(this);

        runToolStripMenuItem.Visible = !bIsCustomerVersion;
        if (!bIsCustomerVersion)
        {
            AddExecutablesToMenuRun();
        }

        FillTreeViewModules();
        PrintVersionInfoInMainForm(true);
        AdjustMenuAndToolbar(null, false);

        // the worker threads invoke this window, so its handle must exist before any of them runs
        CreateHandle();
    }

    //
    // tabs
    //

    public TabPageTraceFile GetSelectedTabPageTraceFile()
    {
        return tabControlClosable.SelectedTab as TabPageTraceFile;
    }

    /// <summary>
    /// Opens a file tab, or a module's online tab when a module path is given; a file that is open
    /// already gets its tab selected.
    /// </summary>
    public TabPageTraceFile MakeNewTabPageTraceFile(string file, string modulePath, string moduleName)
    {
        foreach (TabPage tabPage in tabControlClosable.TabPages)
        {
            TabPageTraceFile openTabPage = tabPage as TabPageTraceFile;
            if (openTabPage == null)
            {
                continue;
            }
            if ((file != null && openTabPage.fileName != null && Path.GetFullPath(openTabPage.fileName) == Path.GetFullPath(file))
                || (file == null && modulePath != null && openTabPage.modulePath == modulePath))
            {
                tabControlClosable.SetSelectedTab(openTabPage);
                return openTabPage;
            }
        }

        TabPageTraceFile tabPageTraceFile = new TabPageTraceFile(file, modulePath, moduleName, modulePath != null, this);
        tabPageTraceFile.Name = TAB_NAME_TRACE_FILE;
        AddTabPage(tabPageTraceFile);
        return tabPageTraceFile;
    }

    private void AddTabPage(TabPage tabPage)
    {
        tabControlClosable.TabPages.Add(tabPage);
        tabControlClosable.SetSelectedTab(tabPage);
    }

    /// <summary>
    /// Selects the tab of that name if one is open.
    /// </summary>
    private bool SelectTabPage(string name)
    {
        foreach (TabPage tabPage in tabControlClosable.TabPages)
        {
            if (tabPage.Name == name)
            {
                tabControlClosable.SetSelectedTab(tabPage);
                return true;
            }
        }
        return false;
    }

    private void AddControlTabPage(string name, string text, Control control)
    {
        TabPage tabPage = new TabPage(text);
        tabPage.Name = name;
        // the page scrolls where the window is smaller than the control was laid out for
        tabPage.AutoScroll = true;
        tabPage.AutoScrollMinSize = control.Size;
        control.Dock = DockStyle.Fill;
        tabPage.Controls.Add(control);
        AddTabPage(tabPage);
    }

    public void FileOpenStringArray(string[] files)
    {
        foreach (string file in files)
        {
            if (File.Exists(file))
            {
                MakeNewTabPageTraceFile(file, null, null);
            }
        }
    }

    private void FormMain_DragEnter(object sender, DragEventArgs e)
    {
        e.Effect = (e.Data.GetDataPresent(DataFormats.FileDrop) && !IsOfflineFilterWindowRunning()) ? DragDropEffects.Link : DragDropEffects.None;
    }

    private void FormMain_DragDrop(object sender, DragEventArgs e)
    {
        FileOpenStringArray((string[])e.Data.GetData(DataFormats.FileDrop));
    }

    public bool IsOfflineFilterWindowRunning()
    {
        return formOfflineFilter != null;
    }

    /// <summary>
    /// Enables the menu entries and buttons that work on the selected tab.
    /// </summary>
    public void AdjustMenuAndToolbar(TabPage tabPage, bool bSelected)
    {
        // the find results below the tabs do not change what the tabs above offer
        if (tabPage is TabPageFindInFiles)
        {
            return;
        }

        TabPageTraceFile tabPageTraceFile = bSelected ? tabPage as TabPageTraceFile : null;
        bool bTraceFile = tabPageTraceFile != null;
        bool bModule = bTraceFile && tabPageTraceFile.modulePath != null;

        foreach (ToolStripItem toolStripItem in traceFileToolStripItems)
        {
            toolStripItem.Enabled = bTraceFile;
        }

        toolStripButtonFileSetOnline.Enabled = bModule;
        toolStripMenuItemFileSetOnline.Enabled = bModule;
        toolStripButtonFileSetOnline.Checked = bModule && tabPageTraceFile.bOnline;
        toolStripMenuItemFileSetOnline.Checked = bModule && tabPageTraceFile.bOnline;
        clearTraceFilesToolStripMenuItem.Enabled = bModule;
        closeToolStripMenuItem.Enabled = bSelected;
    }

    /// <summary>
    /// Shows the program's name and version in place of the tabs while no tab is open.
    /// </summary>
    public void PrintVersionInfoInMainForm(bool bShow)
    {
        bool bShowVersionInfo = bShow && tabControlClosable.TabCount == 0;
        bool bShowTabsAgain = !bShowVersionInfo && !tabControlClosable.Visible;

        labelVersionInfo.Text = Application.ProductName + Environment.NewLine + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        labelVersionInfo.Visible = bShowVersionInfo;
        tabControlClosable.Visible = !bShowVersionInfo;
        if (bShowVersionInfo)
        {
            toolStripStatusLabel.Text = string.Empty;
        }
        if (bShowTabsAgain)
        {
            // Mono focuses the tabs as another tab is selected, not as the first is shown; a click
            // gives its text no focus where a closed dialog left none in the window
            tabControlClosable.Focus();
        }
    }

    //
    // modules
    //

    /// <summary>
    /// Lists the modules registered below the trace concept key.
    /// </summary>
    public void FillTreeViewModules()
    {
        treeViewModules.BeginUpdate();
        treeViewModules.Nodes.Clear();
        TreeNode mainNode = treeViewModules.Nodes.Add(TraceConceptDefines.COMPANY_TREEVIEW_MAINNODE_NAME);

        foreach (TraceConceptDefines.ModuleInfo moduleInfo in RegistryTraceConcept.GetModuleInfosFromRegistry(this))
        {
            TreeNode moduleNode = mainNode.Nodes.Add(moduleInfo.moduleVerboseName);
            moduleNode.Tag = moduleInfo;
            moduleNode.ToolTipText = moduleInfo.registryPath;
            if (moduleInfo.bTraceOn)
            {
                moduleNode.NodeFont = new Font(treeViewModules.Font, FontStyle.Bold);
            }
        }
        mainNode.Expand();
        treeViewModules.EndUpdate();
    }

    private bool GetSelectedModule(out TraceConceptDefines.ModuleInfo moduleInfo)
    {
        moduleInfo = new TraceConceptDefines.ModuleInfo();
        if (treeViewModules.SelectedNode == null || !(treeViewModules.SelectedNode.Tag is TraceConceptDefines.ModuleInfo))
        {
            MessageBox.Show("Select a module in the module tree first.", TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
        moduleInfo = (TraceConceptDefines.ModuleInfo)treeViewModules.SelectedNode.Tag;
        return true;
    }

    /// <summary>
    /// Folder a module writes its trace files to.
    /// </summary>
    public static string GetModuleTracePath(string moduleName)
    {
        // joined with the platform's separator: Mono's file system watcher reports nothing for a
        // folder path joined with backslashes
        return Path.Combine(TraceConceptDefines.DIRECTORY_TRACE_PATH, moduleName);
    }

    /// <summary>
    /// Reads the module and subject values out of a trace levels path: the hex number after the
    /// first "___" marker is the module value, the one after the second the subject value; a
    /// missing or unreadable number gives 0.
    /// </summary>
    public static void GetModuleValueAndSubjectValueFromRegistryPath(string registryPath, ref uint moduleValue, ref uint subjectValue)
    {
        string[] parts = registryPath.Split(new string[] { TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT___ }, StringSplitOptions.None);
        moduleValue = parts.Length > 1 ? GetHexValueAtStart(parts[1]) : 0;
        subjectValue = parts.Length > 2 ? GetHexValueAtStart(parts[2]) : 0;
    }

    private static uint GetHexValueAtStart(string part)
    {
        int length = 0;
        while (length < part.Length && Uri.IsHexDigit(part[length]))
        {
            length++;
        }
        if (length == 0 || length > 8)
        {
            return 0;
        }
        return Convert.ToUInt32(part.Substring(0, length), 16);
    }

    /// <summary>
    /// Called from the capture and filter threads: 1 = a stop trigger was reached, 2 = the disk is
    /// nearly full. Both switch the file and debug outputs of every module off.
    /// </summary>
    public void UpdateControlsFromOutside(int reason)
    {
        foreach (TraceConceptDefines.ModuleInfo moduleInfo in RegistryTraceConcept.GetModuleInfosFromRegistry(this))
        {
            RegistryTraceConcept registryTraceConcept = new RegistryTraceConcept(moduleInfo.moduleName, moduleInfo.registryPath);
            registryTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_FILE_REGISTRY_VALUE_NAME, 0);
            registryTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_COMMON_FILE_REGISTRY_VALUE_NAME, 0);
            registryTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_DBG_REGISTRY_VALUE_NAME, 0);

            SharedMemory sharedMemory = new SharedMemory(moduleInfo.moduleName);
            if (sharedMemory.OpenModuleEntry())
            {
                TraceConceptDefines.TC_ModuleEntry moduleEntry = sharedMemory.GetModuleEntry(true);
                moduleEntry.traceToFile = 0;
                moduleEntry.traceToCommonFile = 0;
                moduleEntry.traceToDbgPrint = 0;
                sharedMemory.SetModuleEntry(moduleEntry, true);
                sharedMemory.CloseModuleEntry();
            }
        }

        if (reason == TraceConceptDefines.TRACE_OFF_ALL_MODULES_STOP_TRIGGER_REACHED)
        {
            toolStripStatusLabel.Text = "Stop trigger reached: tracing of all modules is off.";
        }
        else
        {
            toolStripStatusLabel.Text = "Disk nearly full: tracing of all modules is off.";
        }
    }

    /// <summary>
    /// Records a change of a module's trace state.
    /// </summary>
    public void LogEvent(string message)
    {
        Trace.WriteLine(DateTime.Now.ToString(HHMMSSMMM) + message);
    }

    //
    // Run menu
    //

    /// <summary>
    /// The executables of the Run menu: one registry key per menu name below the Run key.
    /// </summary>
    public static List<TraceConceptDefines.Executable> GetExecutablesFromRegistry()
    {
        List<TraceConceptDefines.Executable> executables = new List<TraceConceptDefines.Executable>();
        string runPath = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN;

        RegistryKey runKey = Registry.LocalMachine.OpenSubKey(runPath.TrimEnd('\\'));
        if (runKey == null)
        {
            return executables;
        }

        foreach (string menuName in runKey.GetSubKeyNames())
        {
            RegistryKey executableKey = runKey.OpenSubKey(menuName);
            if (executableKey == null)
            {
                continue;
            }
            TraceConceptDefines.Executable executable = new TraceConceptDefines.Executable();
            executable.menuName = menuName;
            executable.executablePath = Convert.ToString(executableKey.GetValue(TraceConceptDefines.Resources.EXECUTABLE_PATH, string.Empty));
            executable.workingDirectory = Convert.ToString(executableKey.GetValue(TraceConceptDefines.Resources.WORKING_DIRECTORY, string.Empty));
            executable.arguments = Convert.ToString(executableKey.GetValue(TraceConceptDefines.Resources.ARGUMENTS, string.Empty));
            executableKey.Close();
            executables.Add(executable);
        }
        runKey.Close();

        return executables;
    }

    public void AddExecutablesToMenuRun()
    {
        foreach (TraceConceptDefines.Executable executable in GetExecutablesFromRegistry())
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem.Name = executable.menuName;
            toolStripMenuItem.Text = executable.menuName;
            toolStripMenuItem.Tag = executable;
            toolStripMenuItem.Click += new EventHandler(executableToolStripMenuItem_Click);
            toolStripMenuItem.MouseDown += new MouseEventHandler(deleteOrEditExecutableToolStripMenuItem_MouseDown);
            runToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
        }
    }

    public void executableToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TraceConceptDefines.Executable executable = (TraceConceptDefines.Executable)((ToolStripMenuItem)sender).Tag;

        ProcessStartInfo processStartInfo = new ProcessStartInfo(executable.executablePath, executable.arguments);
        processStartInfo.WorkingDirectory = executable.workingDirectory;
        processStartInfo.UseShellExecute = false;
        try
        {
            Process.Start(processStartInfo);
        }
        catch (Exception ex)
        {
            MessageBox.Show(executable.executablePath + Environment.NewLine + ex.Message, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// A right click on an executable of the Run menu opens it for editing or deleting.
    /// </summary>
    public void deleteOrEditExecutableToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right)
        {
            return;
        }
        runToolStripMenuItem.DropDown.Close();
        ShowFormChangeExecutableInRunMenu((ToolStripMenuItem)sender);
    }

    private void addExecutableToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ShowFormChangeExecutableInRunMenu(null);
    }

    /// <summary>
    /// Adds or edits an executable, then builds the Run menu again from the registry: the dialog
    /// finds an entry by the name the registry gives back, which Mono gives in lower case.
    /// </summary>
    private void ShowFormChangeExecutableInRunMenu(ToolStripMenuItem toolStripMenuItem)
    {
        new FormChangeExecutableInRunMenu(this, toolStripMenuItem).ShowDialog(this);
        RebuildMenuRun();
    }

    /// <summary>
    /// The Run menu's three fixed items, then the executables the registry holds.
    /// </summary>
    public void RebuildMenuRun()
    {
        runToolStripMenuItem.DropDownItems.Clear();
        runToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { addExecutableToolStripMenuItem, removeExecutableToolStripMenuItem, toolStripSeparator11 });
        AddExecutablesToMenuRun();
    }

    private void removeExecutableToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
    {
        removeExecutableToolStripMenuItem.DropDownItems.Clear();
        foreach (ToolStripItem toolStripItem in runToolStripMenuItem.DropDownItems)
        {
            if (toolStripItem.Tag is TraceConceptDefines.Executable)
            {
                ToolStripMenuItem editItem = new ToolStripMenuItem(toolStripItem.Text);
                editItem.Tag = toolStripItem;
                editItem.Click += new EventHandler(editExecutableToolStripMenuItem_Click);
                removeExecutableToolStripMenuItem.DropDownItems.Add(editItem);
            }
        }
        removeExecutableToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("(right click an entry of the Run menu)") { Enabled = false });
    }

    private void editExecutableToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ShowFormChangeExecutableInRunMenu((ToolStripMenuItem)((ToolStripMenuItem)sender).Tag);
    }

    //
    // File menu
    //

    private void newToolStripMenuItem_Click(object sender, EventArgs e)
    {
        iNewTextFileNumber++;
        MakeNewTabPageTraceFile(null, null, null);
    }

    private void openToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.InitialDirectory = TraceConceptDefines.DIRECTORY_TRACE_PATH;
        openFileDialog.Filter = TraceConceptDefines.FILTER_TEXT_FILES_TXT;
        openFileDialog.Multiselect = true;
        if (openFileDialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }
        FileOpenStringArray(openFileDialog.FileNames);
    }

    private void saveToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (tabPageTraceFile != null)
        {
            tabPageTraceFile.FileSave();
        }
    }

    private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (tabPageTraceFile != null)
        {
            tabPageTraceFile.FileSaveAs();
        }
    }

    private void closeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        CloseTab(tabControlClosable, tabControlClosable.SelectedIndex);
    }

    /// <summary>
    /// Closes the tab with the focus on the tab control: Mono gives the focus of a removed tab's
    /// text to the tab control, which then reads its last tab after it is gone.
    /// </summary>
    private bool CloseTab(TabControlClosable tabControl, int index)
    {
        tabControl.Focus();
        return tabControl.CloseTab(index);
    }

    private void printToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (tabPageTraceFile == null)
        {
            return;
        }
        PrintDialog printDialog = new PrintDialog();
        printDialog.Document = tabPageTraceFile.printDocument;
        try
        {
            if (printDialog.ShowDialog(this) == DialogResult.OK)
            {
                tabPageTraceFile.printDocument.Print();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void toolStripMenuItemFileSetOnline_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (tabPageTraceFile == null || tabPageTraceFile.modulePath == null)
        {
            return;
        }
        tabPageTraceFile.SetOnline(!tabPageTraceFile.bOnline);
        AdjustMenuAndToolbar(tabPageTraceFile, true);
    }

    private void clearTraceFilesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (tabPageTraceFile != null && tabPageTraceFile.modulePath != null)
        {
            tabPageTraceFile.ClearTraceFiles(true);
        }
    }

    private void importTraceSettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        new FormImportTraceSettings(this).ImportTraceConceptSettingsFile();
        FillTreeViewModules();
    }

    private void exportTraceSettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        new OBDALIA.FormExportTraceSettings(this).ShowDialog(this);
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
    {
        // each tab stops its threads and may ask to save its text
        while (tabControlClosable.TabCount > 0)
        {
            if (!CloseTab(tabControlClosable, 0))
            {
                e.Cancel = true;
                return;
            }
        }
        CloseTab(tabControlFindResults, tabControlFindResults.SelectedIndex);
        if (dbgPrint != null)
        {
            dbgPrint.Close();
            dbgPrint = null;
        }
    }

    //
    // Edit menu
    //

    private void cutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().richTextBox.Cut();
    }

    private void copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().richTextBox.Copy();
    }

    private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().PasteText();
    }

    private void contextMenuToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().OpenContextMenu();
    }

    private void findToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().Find();
    }

    private void findNextToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().FindNext(false);
    }

    private void findPreviousToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().FindNext(true);
    }

    private void findInFilesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (tabPageFindInFiles == null)
        {
            tabPageFindInFiles = new TabPageFindInFiles(this);
            tabPageFindInFiles.Name = TAB_NAME_FIND_RESULTS;
            tabControlFindResults.TabPages.Add(tabPageFindInFiles);
        }
        tabPageFindInFiles.StartFindInFiles();
    }

    private void nextFindInFilesResultToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (tabPageFindInFiles != null)
        {
            tabPageFindInFiles.ShowNextFindInFiles(sender == nextFindInFilesResultToolStripMenuItem);
        }
    }

    private void gotoLineToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        // Mono closes the dialog before its OK handler refuses the line (-1), so a refused line
        // asks again in a new dialog until a valid line or Cancel
        do
        {
            lineNumber = 0;
            new FormGotoLine(this).ShowDialog(this);
        }
        while (lineNumber == -1);
        if (lineNumber > 0)
        {
            tabPageTraceFile.ScrollToLineNumber(lineNumber);
        }
    }

    private void toggleBookmarkToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().BookmarkOrJumpEditorLine(true, false);
    }

    private void nextBookmarkToolStripMenuItem_Click(object sender, EventArgs e)
    {
        GetSelectedTabPageTraceFile().BookmarkOrJumpEditorLine(false, sender == previousBookmarkToolStripMenuItem);
    }

    private void offlineFilterToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (tabPageTraceFile == null || IsOfflineFilterWindowRunning())
        {
            return;
        }
        formOfflineFilter = new TCBB_TagesAnsicht.FormOfflineFilter(this, tabPageTraceFile);
        formOfflineFilter.Show(this);
    }

    /// <summary>
    /// Puts the comment with the time into the selected tab: as a new line at the caret, or at the
    /// end of the file that a read-only tab shows, so that it is there on the next reload.
    /// </summary>
    private void addCommentToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TabPageTraceFile tabPageTraceFile = GetSelectedTabPageTraceFile();
        if (new FormAddComment(this).ShowDialog(this) != DialogResult.OK || addCommentText.Length == 0)
        {
            return;
        }

        string commentLine = DateTime.Now.ToString(HHMMSSMMM) + addCommentText;
        if (!tabPageTraceFile.richTextBox.ReadOnly)
        {
            AdvRichTextBox richTextBox = tabPageTraceFile.richTextBox;
            richTextBox.SelectionStart = richTextBox.GetFirstCharIndexOfCurrentLine();
            richTextBox.SelectionLength = 0;
            richTextBox.SelectedText = commentLine + "\n";
            return;
        }

        string shownFile = tabPageTraceFile.fileName ?? tabPageTraceFile.ToolTipText;
        if (File.Exists(shownFile))
        {
            File.AppendAllText(shownFile, commentLine + Environment.NewLine);
        }
    }

    //
    // View menu
    //

    private void versionsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (SelectTabPage(TAB_NAME_VERSIONS))
        {
            return;
        }
        TabPageVersions tabPageVersions = new TabPageVersions(this);
        tabPageVersions.Name = TAB_NAME_VERSIONS;
        tabPageVersions.Text = "Versions";
        AddTabPage(tabPageVersions);
    }

    private void refreshModulesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        FillTreeViewModules();
    }

    /// <summary>
    /// Starts or stops the capture of debug messages into log files and shows them in a tab.
    /// </summary>
    private void dbgPrintToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
        toolStripMenuItem.Checked = !toolStripMenuItem.Checked;

        if (dbgPrint == null)
        {
            dbgPrint = new DbgPrint(this, false, true, true);
        }
        if (toolStripMenuItem == win32MessagesToolStripMenuItem)
        {
            dbgPrint.ViewWin32Messages(toolStripMenuItem.Checked);
        }
        else if (!dbgPrint.ViewKernelMessages(toolStripMenuItem.Checked))
        {
            toolStripMenuItem.Checked = false;
        }

        if (toolStripMenuItem.Checked)
        {
            MakeNewTabPageTraceFile(null, GetModuleTracePath(TraceConceptDefines.MODULENAME_DEBUG_PRINTF), TraceConceptDefines.MODULENAME_DEBUG_PRINTF);
        }
    }

    private void crashDumpAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Title = "Crash dump file";
        if (openFileDialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }
        ShowCrashDumpAnalysis(openFileDialog.FileName);
    }

    /// <summary>
    /// Runs the analysis of the dump in its progress dialog and shows the entries found in a new
    /// tab.
    /// </summary>
    public void ShowCrashDumpAnalysis(string crashDumpFileName)
    {
        FormCrashDumpAnalyse formCrashDumpAnalyse = new FormCrashDumpAnalyse(this, crashDumpFileName);
        // the analysis thread reports through the dialog's handle, which exists once it is shown
        formCrashDumpAnalyse.Shown += delegate (object dialog, EventArgs shownEventArgs) { formCrashDumpAnalyse.PerformCrashDumpAnalysis(); };
        formCrashDumpAnalyse.ShowDialog(this);

        if (formCrashDumpAnalyse.crashDumpAnalysis == null)
        {
            return;
        }
        iNewTextFileNumber++;
        TabPageTraceFile tabPageTraceFile = MakeNewTabPageTraceFile(null, null, null);
        tabPageTraceFile.richTextBox.Text = formCrashDumpAnalyse.crashDumpAnalysis.ToString();
    }

    public void toolStripButtonRegistryEditor_Click(object sender, EventArgs e)
    {
        try
        {
            Process.Start("regedit.exe");
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    //
    // Module menu
    //

    private void moduleOnlineTraceToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TraceConceptDefines.ModuleInfo moduleInfo;
        if (GetSelectedModule(out moduleInfo))
        {
            MakeNewTabPageTraceFile(null, GetModuleTracePath(moduleInfo.moduleVerboseName), moduleInfo.moduleName);
        }
    }

    private void moduleGeneralToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TraceConceptDefines.ModuleInfo moduleInfo;
        if (GetSelectedModule(out moduleInfo) && !SelectTabPage(TAB_NAME_GENERAL + moduleInfo.moduleName))
        {
            AddControlTabPage(TAB_NAME_GENERAL + moduleInfo.moduleName, moduleInfo.moduleVerboseName + TAB_TEXT_GENERAL, new GeneralControl(moduleInfo.moduleName, moduleInfo.registryPath));
        }
    }

    private void moduleTraceSettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TraceConceptDefines.ModuleInfo moduleInfo;
        if (!GetSelectedModule(out moduleInfo) || SelectTabPage(TAB_NAME_TRACE_SETTINGS + moduleInfo.moduleName))
        {
            return;
        }
        TraceSettingsControl traceSettingsControl = new TraceSettingsControl(moduleInfo.moduleName, moduleInfo.moduleVerboseName, moduleInfo.registryPath, bIsCustomerVersion, this);
        traceSettingsControl.listViewTraceLevels.ItemChecked += new ItemCheckedEventHandler(traceSettingsControl.listViewTraceLevels_ItemChecked);
        AddControlTabPage(TAB_NAME_TRACE_SETTINGS + moduleInfo.moduleName, moduleInfo.moduleVerboseName, traceSettingsControl);
    }

    private void commonTraceFiltersToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (!SelectTabPage(TAB_NAME_COMMON_TRACE_FILTERS))
        {
            AddControlTabPage(TAB_NAME_COMMON_TRACE_FILTERS, "Common trace filters", new TraceSettingsControlCommon(TraceConceptDefines.MODULENAME_COMMON, this));
        }
    }

    private void developmentProjectToolStripMenuItem_Click(object sender, EventArgs e)
    {
        TraceConceptDefines.ModuleInfo moduleInfo;
        if (GetSelectedModule(out moduleInfo))
        {
            FormSetDevelopmentProject formSetDevelopmentProject = new FormSetDevelopmentProject(this, moduleInfo.moduleName, moduleInfo.registryPath);
            if (!formSetDevelopmentProject.IsDisposed)
            {
                formSetDevelopmentProject.ShowDialog(this);
            }
        }
    }

    private void componentFilterMaskToolStripMenuItem_Click(object sender, EventArgs e)
    {
        new FormComponentFilterMask(this).ShowDialog(this);
    }

    /// <summary>
    /// Registers a module that only brings trace files, so that it appears in the module tree and
    /// its trace folder can be followed.
    /// </summary>
    private void addExternalTraceToolStripMenuItem_Click(object sender, EventArgs e)
    {
        addExternalTraceModuleName = string.Empty;
        if (new FormAddExternalTrace(this).ShowDialog(this) != DialogResult.OK || addExternalTraceModuleName.Trim().Length == 0)
        {
            return;
        }

        RegistryKey moduleKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + "\\" + addExternalTraceModuleName.Trim());
        moduleKey.SetValue(TraceConceptDefines.REGISTRY_VALUE_MODULE_TYPE, TraceConceptDefines.MODULE_TYPE_TRACEFILE, RegistryValueKind.DWord);
        // the name as typed: Mono gives key names back in lower case, the trace folder keeps its case
        moduleKey.SetValue(TraceConceptDefines.REGISTRY_VALUE_VERBOSE_NAME, addExternalTraceModuleName.Trim());
        moduleKey.Close();
        Directory.CreateDirectory(GetModuleTracePath(addExternalTraceModuleName.Trim()));
        FillTreeViewModules();
    }

    private void treeViewModules_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        if (e.Node.Tag is TraceConceptDefines.ModuleInfo)
        {
            moduleOnlineTraceToolStripMenuItem_Click(sender, e);
        }
    }
}
