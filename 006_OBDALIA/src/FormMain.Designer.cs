using System;
using System.Drawing;
using System.Windows.Forms;

public partial class FormMain
{
    private System.ComponentModel.IContainer components = null;

    public MenuStrip menuStrip;
    public ToolStrip toolStrip;
    public StatusStrip statusStrip;
    public ToolStripStatusLabel toolStripStatusLabel;
    public ToolStripProgressBar toolStripProgressBar;
    public SplitContainer splitContainerModules;
    public SplitContainer splitContainerMain;
    public TreeView treeViewModules;
    public TabControlClosable tabControlClosable;
    public TabControlClosable tabControlFindResults;
    public Label labelVersionInfo;
    public HelpProvider helpProvider;

    public ToolStripMenuItem fileToolStripMenuItem;
    public ToolStripMenuItem newToolStripMenuItem;
    public ToolStripMenuItem openToolStripMenuItem;
    public ToolStripMenuItem saveToolStripMenuItem;
    public ToolStripMenuItem saveAsToolStripMenuItem;
    public ToolStripMenuItem closeToolStripMenuItem;
    public ToolStripMenuItem printToolStripMenuItem;
    public ToolStripMenuItem toolStripMenuItemFileSetOnline;
    public ToolStripMenuItem clearTraceFilesToolStripMenuItem;
    public ToolStripMenuItem importTraceSettingsToolStripMenuItem;
    public ToolStripMenuItem exportTraceSettingsToolStripMenuItem;
    public ToolStripMenuItem exitToolStripMenuItem;

    public ToolStripMenuItem editToolStripMenuItem;
    public ToolStripMenuItem cutToolStripMenuItem;
    public ToolStripMenuItem copyToolStripMenuItem;
    public ToolStripMenuItem pasteToolStripMenuItem;
    public ToolStripMenuItem contextMenuToolStripMenuItem;
    public ToolStripMenuItem findToolStripMenuItem;
    public ToolStripMenuItem findNextToolStripMenuItem;
    public ToolStripMenuItem findPreviousToolStripMenuItem;
    public ToolStripMenuItem findInFilesToolStripMenuItem;
    public ToolStripMenuItem nextFindInFilesResultToolStripMenuItem;
    public ToolStripMenuItem previousFindInFilesResultToolStripMenuItem;
    public ToolStripMenuItem gotoLineToolStripMenuItem;
    public ToolStripMenuItem toggleBookmarkToolStripMenuItem;
    public ToolStripMenuItem nextBookmarkToolStripMenuItem;
    public ToolStripMenuItem previousBookmarkToolStripMenuItem;
    public ToolStripMenuItem offlineFilterToolStripMenuItem;
    public ToolStripMenuItem addCommentToolStripMenuItem;

    public ToolStripMenuItem viewToolStripMenuItem;
    public ToolStripMenuItem versionsToolStripMenuItem;
    public ToolStripMenuItem refreshModulesToolStripMenuItem;
    public ToolStripMenuItem dbgPrintToolStripMenuItem;
    public ToolStripMenuItem win32MessagesToolStripMenuItem;
    public ToolStripMenuItem kernelMessagesToolStripMenuItem;
    public ToolStripMenuItem crashDumpAnalysisToolStripMenuItem;
    public ToolStripMenuItem registryEditorToolStripMenuItem;

    public ToolStripMenuItem moduleToolStripMenuItem;
    public ToolStripMenuItem moduleOnlineTraceToolStripMenuItem;
    public ToolStripMenuItem moduleGeneralToolStripMenuItem;
    public ToolStripMenuItem moduleTraceSettingsToolStripMenuItem;
    public ToolStripMenuItem commonTraceFiltersToolStripMenuItem;
    public ToolStripMenuItem developmentProjectToolStripMenuItem;
    public ToolStripMenuItem componentFilterMaskToolStripMenuItem;
    public ToolStripMenuItem addExternalTraceToolStripMenuItem;

    public ToolStripMenuItem runToolStripMenuItem;
    public ToolStripMenuItem addExecutableToolStripMenuItem;
    public ToolStripMenuItem removeExecutableToolStripMenuItem;
    public ToolStripSeparator toolStripSeparator11;

    public ToolStripButton toolStripButtonFileNew;
    public ToolStripButton toolStripButtonFileOpen;
    public ToolStripButton toolStripButtonFileSave;
    public ToolStripButton toolStripButtonFileSetOnline;
    public ToolStripButton toolStripButtonFind;
    public ToolStripButton toolStripButtonRegistryEditor;

    /// <summary>
    /// Entries that work on the text of the selected file tab.
    /// </summary>
    private ToolStripItem[] traceFileToolStripItems;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private static ToolStripMenuItem NewMenuItem(string text, Keys shortcutKeys, EventHandler click)
    {
        ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text);
        toolStripMenuItem.ShortcutKeys = shortcutKeys;
        if (click != null)
        {
            toolStripMenuItem.Click += click;
        }
        return toolStripMenuItem;
    }

    private static ToolStripButton NewButton(string text, EventHandler click)
    {
        ToolStripButton toolStripButton = new ToolStripButton(text);
        toolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        toolStripButton.Click += click;
        return toolStripButton;
    }

    /// <summary>
    /// Cross drawn on each tab to close it.
    /// </summary>
    private static Bitmap MakeCloseImage()
    {
        Bitmap bitmap = new Bitmap(9, 9);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.DrawLine(Pens.DimGray, 1, 1, 7, 7);
            graphics.DrawLine(Pens.DimGray, 1, 7, 7, 1);
        }
        return bitmap;
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.helpProvider = new HelpProvider();

        //
        // File menu; the set online entry and button come first, since every file tab reaches them
        //
        this.toolStripMenuItemFileSetOnline = NewMenuItem("Set &online", Keys.Control | Keys.L, new EventHandler(toolStripMenuItemFileSetOnline_Click));
        this.toolStripButtonFileSetOnline = NewButton("Online", new EventHandler(toolStripMenuItemFileSetOnline_Click));
        this.newToolStripMenuItem = NewMenuItem("&New", Keys.Control | Keys.N, new EventHandler(newToolStripMenuItem_Click));
        this.openToolStripMenuItem = NewMenuItem("&Open...", Keys.Control | Keys.O, new EventHandler(openToolStripMenuItem_Click));
        this.saveToolStripMenuItem = NewMenuItem("&Save", Keys.Control | Keys.S, new EventHandler(saveToolStripMenuItem_Click));
        this.saveAsToolStripMenuItem = NewMenuItem("Save &as...", Keys.None, new EventHandler(saveAsToolStripMenuItem_Click));
        this.closeToolStripMenuItem = NewMenuItem("&Close", Keys.Control | Keys.F4, new EventHandler(closeToolStripMenuItem_Click));
        this.printToolStripMenuItem = NewMenuItem("&Print...", Keys.Control | Keys.P, new EventHandler(printToolStripMenuItem_Click));
        this.clearTraceFilesToolStripMenuItem = NewMenuItem("Clear &trace files", Keys.None, new EventHandler(clearTraceFilesToolStripMenuItem_Click));
        this.importTraceSettingsToolStripMenuItem = NewMenuItem("&Import trace settings...", Keys.None, new EventHandler(importTraceSettingsToolStripMenuItem_Click));
        this.exportTraceSettingsToolStripMenuItem = NewMenuItem("&Export trace settings...", Keys.None, new EventHandler(exportTraceSettingsToolStripMenuItem_Click));
        this.exitToolStripMenuItem = NewMenuItem("E&xit", Keys.Alt | Keys.F4, new EventHandler(exitToolStripMenuItem_Click));
        this.fileToolStripMenuItem = new ToolStripMenuItem("&File");
        this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.printToolStripMenuItem,
            new ToolStripSeparator(),
            this.toolStripMenuItemFileSetOnline,
            this.clearTraceFilesToolStripMenuItem,
            new ToolStripSeparator(),
            this.importTraceSettingsToolStripMenuItem,
            this.exportTraceSettingsToolStripMenuItem,
            new ToolStripSeparator(),
            this.exitToolStripMenuItem});

        //
        // Edit menu
        //
        this.cutToolStripMenuItem = NewMenuItem("Cu&t", Keys.None, new EventHandler(cutToolStripMenuItem_Click));
        this.copyToolStripMenuItem = NewMenuItem("&Copy", Keys.None, new EventHandler(copyToolStripMenuItem_Click));
        this.pasteToolStripMenuItem = NewMenuItem("&Paste", Keys.None, new EventHandler(pasteToolStripMenuItem_Click));
        this.contextMenuToolStripMenuItem = NewMenuItem("C&olour and bookmark menu", Keys.Shift | Keys.F10, new EventHandler(contextMenuToolStripMenuItem_Click));
        this.findToolStripMenuItem = NewMenuItem("&Find...", Keys.Control | Keys.F, new EventHandler(findToolStripMenuItem_Click));
        this.findNextToolStripMenuItem = NewMenuItem("Find &next", Keys.F3, new EventHandler(findNextToolStripMenuItem_Click));
        this.findPreviousToolStripMenuItem = NewMenuItem("Find pre&vious", Keys.Shift | Keys.F3, new EventHandler(findPreviousToolStripMenuItem_Click));
        this.findInFilesToolStripMenuItem = NewMenuItem("Find in f&iles...", Keys.Control | Keys.Shift | Keys.F, new EventHandler(findInFilesToolStripMenuItem_Click));
        this.nextFindInFilesResultToolStripMenuItem = NewMenuItem("Next find in files result", Keys.F4, new EventHandler(nextFindInFilesResultToolStripMenuItem_Click));
        this.previousFindInFilesResultToolStripMenuItem = NewMenuItem("Previous find in files result", Keys.Shift | Keys.F4, new EventHandler(nextFindInFilesResultToolStripMenuItem_Click));
        this.gotoLineToolStripMenuItem = NewMenuItem("&Go to line...", Keys.Control | Keys.G, new EventHandler(gotoLineToolStripMenuItem_Click));
        this.toggleBookmarkToolStripMenuItem = NewMenuItem("Toggle &bookmark", Keys.Control | Keys.F2, new EventHandler(toggleBookmarkToolStripMenuItem_Click));
        this.nextBookmarkToolStripMenuItem = NewMenuItem("Next bookmark", Keys.F2, new EventHandler(nextBookmarkToolStripMenuItem_Click));
        this.previousBookmarkToolStripMenuItem = NewMenuItem("Previous bookmark", Keys.Shift | Keys.F2, new EventHandler(nextBookmarkToolStripMenuItem_Click));
        this.offlineFilterToolStripMenuItem = NewMenuItem("Offline fi&lter...", Keys.None, new EventHandler(offlineFilterToolStripMenuItem_Click));
        this.addCommentToolStripMenuItem = NewMenuItem("&Add comment...", Keys.None, new EventHandler(addCommentToolStripMenuItem_Click));
        this.editToolStripMenuItem = new ToolStripMenuItem("&Edit");
        this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.contextMenuToolStripMenuItem,
            new ToolStripSeparator(),
            this.findToolStripMenuItem,
            this.findNextToolStripMenuItem,
            this.findPreviousToolStripMenuItem,
            this.findInFilesToolStripMenuItem,
            this.nextFindInFilesResultToolStripMenuItem,
            this.previousFindInFilesResultToolStripMenuItem,
            this.gotoLineToolStripMenuItem,
            new ToolStripSeparator(),
            this.toggleBookmarkToolStripMenuItem,
            this.nextBookmarkToolStripMenuItem,
            this.previousBookmarkToolStripMenuItem,
            new ToolStripSeparator(),
            this.offlineFilterToolStripMenuItem,
            this.addCommentToolStripMenuItem});

        //
        // View menu
        //
        this.versionsToolStripMenuItem = NewMenuItem("&Versions", Keys.None, new EventHandler(versionsToolStripMenuItem_Click));
        this.refreshModulesToolStripMenuItem = NewMenuItem("&Refresh modules", Keys.F5, new EventHandler(refreshModulesToolStripMenuItem_Click));
        this.win32MessagesToolStripMenuItem = NewMenuItem("&Win32 messages", Keys.None, new EventHandler(dbgPrintToolStripMenuItem_Click));
        this.kernelMessagesToolStripMenuItem = NewMenuItem("&Kernel messages", Keys.None, new EventHandler(dbgPrintToolStripMenuItem_Click));
        this.dbgPrintToolStripMenuItem = new ToolStripMenuItem("&DbgPrint capture");
        this.dbgPrintToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.win32MessagesToolStripMenuItem,
            this.kernelMessagesToolStripMenuItem});
        this.crashDumpAnalysisToolStripMenuItem = NewMenuItem("&Crash dump analysis...", Keys.None, new EventHandler(crashDumpAnalysisToolStripMenuItem_Click));
        this.registryEditorToolStripMenuItem = NewMenuItem("Registry &editor", Keys.None, new EventHandler(toolStripButtonRegistryEditor_Click));
        this.viewToolStripMenuItem = new ToolStripMenuItem("&View");
        this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.versionsToolStripMenuItem,
            this.refreshModulesToolStripMenuItem,
            new ToolStripSeparator(),
            this.dbgPrintToolStripMenuItem,
            this.crashDumpAnalysisToolStripMenuItem,
            this.registryEditorToolStripMenuItem});

        //
        // Module menu: works on the module selected in the tree
        //
        this.moduleOnlineTraceToolStripMenuItem = NewMenuItem("&Online trace", Keys.None, new EventHandler(moduleOnlineTraceToolStripMenuItem_Click));
        this.moduleGeneralToolStripMenuItem = NewMenuItem("&General", Keys.None, new EventHandler(moduleGeneralToolStripMenuItem_Click));
        this.moduleTraceSettingsToolStripMenuItem = NewMenuItem("&Trace settings", Keys.None, new EventHandler(moduleTraceSettingsToolStripMenuItem_Click));
        this.developmentProjectToolStripMenuItem = NewMenuItem("&Development project...", Keys.None, new EventHandler(developmentProjectToolStripMenuItem_Click));
        this.commonTraceFiltersToolStripMenuItem = NewMenuItem("&Common trace filters", Keys.None, new EventHandler(commonTraceFiltersToolStripMenuItem_Click));
        this.componentFilterMaskToolStripMenuItem = NewMenuItem("Component &filter masks...", Keys.None, new EventHandler(componentFilterMaskToolStripMenuItem_Click));
        this.addExternalTraceToolStripMenuItem = NewMenuItem("Add &external trace...", Keys.None, new EventHandler(addExternalTraceToolStripMenuItem_Click));
        this.moduleToolStripMenuItem = new ToolStripMenuItem("&Module");
        this.moduleToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.moduleOnlineTraceToolStripMenuItem,
            this.moduleGeneralToolStripMenuItem,
            this.moduleTraceSettingsToolStripMenuItem,
            this.developmentProjectToolStripMenuItem,
            new ToolStripSeparator(),
            this.commonTraceFiltersToolStripMenuItem,
            this.componentFilterMaskToolStripMenuItem,
            this.addExternalTraceToolStripMenuItem});

        //
        // Run menu: the fixed entries, then one entry per executable in the registry
        //
        this.addExecutableToolStripMenuItem = NewMenuItem("&Add executable...", Keys.None, new EventHandler(addExecutableToolStripMenuItem_Click));
        this.removeExecutableToolStripMenuItem = NewMenuItem("&Edit or remove executable", Keys.None, null);
        this.removeExecutableToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
        this.removeExecutableToolStripMenuItem.DropDownOpening += new EventHandler(removeExecutableToolStripMenuItem_DropDownOpening);
        this.toolStripSeparator11 = new ToolStripSeparator();
        this.runToolStripMenuItem = new ToolStripMenuItem("&Run");
        this.runToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.addExecutableToolStripMenuItem,
            this.removeExecutableToolStripMenuItem,
            this.toolStripSeparator11});

        this.menuStrip = new MenuStrip();
        this.menuStrip.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.moduleToolStripMenuItem,
            this.runToolStripMenuItem});

        //
        // tool strip
        //
        this.toolStripButtonFileNew = NewButton("New", new EventHandler(newToolStripMenuItem_Click));
        this.toolStripButtonFileOpen = NewButton("Open", new EventHandler(openToolStripMenuItem_Click));
        this.toolStripButtonFileSave = NewButton("Save", new EventHandler(saveToolStripMenuItem_Click));
        this.toolStripButtonFind = NewButton("Find", new EventHandler(findToolStripMenuItem_Click));
        this.toolStripButtonRegistryEditor = NewButton("Registry", new EventHandler(toolStripButtonRegistryEditor_Click));
        this.toolStrip = new ToolStrip();
        this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonFileNew,
            this.toolStripButtonFileOpen,
            this.toolStripButtonFileSave,
            this.toolStripButtonFileSetOnline,
            new ToolStripSeparator(),
            this.toolStripButtonFind,
            this.toolStripButtonRegistryEditor});

        //
        // status strip
        //
        this.toolStripStatusLabel = new ToolStripStatusLabel();
        this.toolStripStatusLabel.Spring = true;
        this.toolStripStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.toolStripProgressBar = new ToolStripProgressBar();
        this.toolStripProgressBar.Visible = false;
        this.statusStrip = new StatusStrip();
        this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripProgressBar});

        //
        // module tree, tabs and find results
        //
        this.treeViewModules = new TreeView();
        this.treeViewModules.Dock = DockStyle.Fill;
        this.treeViewModules.HideSelection = false;
        this.treeViewModules.ShowNodeToolTips = true;
        this.treeViewModules.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeViewModules_NodeMouseDoubleClick);

        this.tabControlClosable = new TabControlClosable(this);
        this.tabControlClosable.Dock = DockStyle.Fill;
        this.tabControlClosable.SetImage = MakeCloseImage();
        this.tabControlFindResults = new TabControlClosable(this);
        this.tabControlFindResults.Dock = DockStyle.Fill;
        this.tabControlFindResults.SetImage = this.tabControlClosable.SetImage;

        this.labelVersionInfo = new Label();
        this.labelVersionInfo.Dock = DockStyle.Fill;
        this.labelVersionInfo.TextAlign = ContentAlignment.MiddleCenter;
        this.labelVersionInfo.Font = new Font(this.labelVersionInfo.Font.FontFamily, 14f);
        this.labelVersionInfo.AllowDrop = true;
        this.labelVersionInfo.DragEnter += new DragEventHandler(FormMain_DragEnter);
        this.labelVersionInfo.DragDrop += new DragEventHandler(FormMain_DragDrop);
        this.tabControlClosable.AllowDrop = true;
        this.tabControlClosable.DragEnter += new DragEventHandler(FormMain_DragEnter);
        this.tabControlClosable.DragDrop += new DragEventHandler(FormMain_DragDrop);

        this.splitContainerMain = new SplitContainer();
        this.splitContainerMain.Dock = DockStyle.Fill;
        this.splitContainerMain.Orientation = Orientation.Horizontal;
        this.splitContainerMain.Panel1.Controls.Add(this.tabControlClosable);
        this.splitContainerMain.Panel1.Controls.Add(this.labelVersionInfo);
        this.splitContainerMain.Panel2.Controls.Add(this.tabControlFindResults);
        this.splitContainerMain.Panel2Collapsed = true;

        this.splitContainerModules = new SplitContainer();
        this.splitContainerModules.Dock = DockStyle.Fill;
        this.splitContainerModules.Panel1.Controls.Add(this.treeViewModules);
        this.splitContainerModules.Panel2.Controls.Add(this.splitContainerMain);

        this.traceFileToolStripItems = new ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.printToolStripMenuItem,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.contextMenuToolStripMenuItem,
            this.findToolStripMenuItem,
            this.findNextToolStripMenuItem,
            this.findPreviousToolStripMenuItem,
            this.gotoLineToolStripMenuItem,
            this.toggleBookmarkToolStripMenuItem,
            this.nextBookmarkToolStripMenuItem,
            this.previousBookmarkToolStripMenuItem,
            this.offlineFilterToolStripMenuItem,
            this.addCommentToolStripMenuItem,
            this.toolStripButtonFileSave,
            this.toolStripButtonFind};

        //
        // FormMain
        //
        this.ClientSize = new Size(1000, 700);
        this.Controls.Add(this.splitContainerModules);
        this.Controls.Add(this.statusStrip);
        this.Controls.Add(this.toolStrip);
        this.Controls.Add(this.menuStrip);
        this.MainMenuStrip = this.menuStrip;
        this.Name = "FormMain";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "TraceViewer";
        this.FormClosing += new FormClosingEventHandler(FormMain_FormClosing);
        this.splitContainerModules.SplitterDistance = 220;
    }
    #endregion
}
