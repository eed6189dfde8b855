/*
 * Builds a tab page that lists each module found in the registry with its file version, last write
 * time, size and path, and starts an external program on the path of an activated row. It also
 * holds shared constants and byte-packed interop layouts for exchanging module settings, trace
 * buffers, messages and key blobs with unmanaged code, plus managed records for module info,
 * filters and executables. TraceFilters loads include, exclude and stop-trigger strings from the
 * registry into fixed 24-slot arrays and applies them to each trace line. Reloading and filtering
 * both lock the TraceFilters instance, because a reload rewrites the same arrays the filter scans.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using mb;

/// <summary>
/// A tab page whose only control is a details-view list; it keeps formMain to pass to the registry
/// lookup each time the rows are rebuilt.
/// </summary>
public class TabPageVersions : TabPage
{
    private ListView listViewVersions;
    private FormMain formMain;

    // constructor
    public TabPageVersions(FormMain _formMain)
    {
        formMain = _formMain;

        // Dock Fill, set below, makes the list fill the page once layout runs, so this Location
        // and Size matter only before that.
        listViewVersions = new ListView();
        this.listViewVersions.Location = new System.Drawing.Point(20, 288);
        this.listViewVersions.Name = Res.listViewVersions;
        this.listViewVersions.Size = new System.Drawing.Size(630, 178);
        this.listViewVersions.TabIndex = 1;
        this.listViewVersions.UseCompatibleStateImageBehavior = false;
        this.listViewVersions.View = System.Windows.Forms.View.Details;
        this.listViewVersions.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listViewVersions.MultiSelect = false;
        this.listViewVersions.FullRowSelect = true;
        // Ascending sorting orders rows by the item text, the module name in column 0, whatever
        // order the registry lookup returns.
        this.listViewVersions.Sorting = SortOrder.Ascending;
        this.listViewVersions.MouseDoubleClick += new MouseEventHandler(this.listViewVersions_DoubleClick);

        // Activating a row opens its path through StartExplorer; with the default activation mode
        // that is a double-click or Enter on a selected row.
        this.listViewVersions.ItemActivate += new System.EventHandler(this.listViewVersions_ItemActivate);

        this.Controls.Add(this.listViewVersions);
        // The first fill passes true so the five column headers are created once.
        createListViewVersions(true);
    }

    /// <summary>
    /// Rebuilds the rows from the registry module list with layout suspended, so the list is not
    /// laid out again per added row. Pass prepare as true only on the first call: AddRange appends,
    /// so a second call with true would add a second set of five columns.
    /// </summary>
    private void createListViewVersions(bool prepare)
    {
        this.SuspendLayout();

        if(prepare)
        {
            System.Windows.Forms.ColumnHeader itemName = new System.Windows.Forms.ColumnHeader();
            itemName.Text = Res.itemName;
            itemName.Width = 150;
            System.Windows.Forms.ColumnHeader itemVersion = new System.Windows.Forms.ColumnHeader();
            itemVersion.Text = Res.itemVersion;
            itemVersion.Width = 150;
            System.Windows.Forms.ColumnHeader itemDate = new System.Windows.Forms.ColumnHeader();
            itemDate.Text = Res.itemDate;
            itemDate.Width = 120;
            System.Windows.Forms.ColumnHeader itemSize = new System.Windows.Forms.ColumnHeader();
            itemSize.Text = Res.itemSize;
            itemSize.Width = 100;
            System.Windows.Forms.ColumnHeader itemPath = new System.Windows.Forms.ColumnHeader();
            itemPath.Text = Res.itemPath;
            itemPath.Width = 600;

            listViewVersions.View = View.Details;
            listViewVersions.CheckBoxes = false;
            // Column order fixes the indexes of getItem's array: name 0, version 1, date 2, size
            // 3, path 4; StartExplorer reads index 4.
            listViewVersions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                itemName, itemVersion, itemDate, itemSize, itemPath});           
        }

        // Rows are cleared before refilling, so a rebuild replaces the list instead of appending
        // to it.
        listViewVersions.Items.Clear();
        var moduleInfos = RegistryTraceConcept.GetModuleInfosFromRegistry(formMain);

        foreach(TraceConceptDefines.ModuleInfo actualModule in moduleInfos)
        {
            // The entry whose module name equals Res.TraceToolGui is left out of the list.
            if(actualModule.moduleName == Res.TraceToolGui) continue;
            // Image index -1 means no image; the row's five subitems come from the five strings
            // that getItem returns.
            var listViewItem = new ListViewItem(getItem(actualModule), -1);
            listViewItem.StateImageIndex = 0;
            listViewVersions.Items.Add(listViewItem);
        }

        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Returns one string per column for a module. The version comes from the file's version
    /// resource, or itemUnknown when it has none. The date joins the short date and long time of
    /// the last write with Res.TAB, and the size is the byte length formatted by
    /// Res.niceBlockFormat. Any exception, such as a missing file or an unusable path, marks the
    /// module itemExternal and sets date, size and path to Res.empty, which is the value that makes
    /// StartExplorer ignore the row.
    /// </summary>
    private string[] getItem(TraceConceptDefines.ModuleInfo moduleInfo)
    {
        string[] newStringArray = new string[5];
        newStringArray[0] = moduleInfo.moduleName;

        try
        {
            // GetVersionInfo throws FileNotFoundException when the file is absent, which sends the
            // module to the catch branch before columns 1 to 4 are filled.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(moduleInfo.modulePathName);
            if(fvi.FileVersion != null)
                newStringArray[1] = fvi.FileVersion;
            else newStringArray[1] = Res.itemUnknown;
            FileInfo fileInfo = new FileInfo(moduleInfo.modulePathName);
            newStringArray[2] = fileInfo.LastWriteTime.ToShortDateString() + Res.TAB + fileInfo.LastWriteTime.ToLongTimeString();
            newStringArray[3] = String.Format(Res.niceBlockFormat, fileInfo.Length);
            newStringArray[4] = moduleInfo.modulePathName;
        }
        catch(Exception)
        {
            // All four later columns are overwritten here, so a version that was already set
            // before a later step failed does not survive.
            newStringArray[1] = Res.itemExternal;
            newStringArray[2] = Res.empty;
            newStringArray[3] = Res.empty;
            newStringArray[4] = Res.empty;           
        }
        return newStringArray;
    }

    private void listViewVersions_DoubleClick(object sender, MouseEventArgs e)
    {
        // do nothing here
    }

    // display transmitted path in Explorer
    private void listViewVersions_ItemActivate(object sender, EventArgs e)
    {
        StartExplorer();
    }

    /// <summary>
    /// Takes the selected row, reads its path column, and starts Res.WINDOWS_EXPLORER with
    /// Res.REMOVE_FILENAME prepended to that path as the argument string. A row whose path equals
    /// Res.empty starts nothing; getItem writes that value for modules whose file could not be
    /// read.
    /// </summary>
    private void StartExplorer()
    {
        // MultiSelect is false, so there is at most one selected item; Mono activates with none
        // on a double-click below the rows.
        ListViewItem selectedItem = listViewVersions.SelectedItems.Count > 0 ? listViewVersions.SelectedItems[0] : null;
        if(selectedItem == null) return;
        // Every row has five subitems because getItem builds a five-element array for each module,
        // so index 4 is in range.
        string path = selectedItem.SubItems[4].Text;
        if(path == Res.empty) return;
        Process.Start(Res.WINDOWS_EXPLORER, Res.REMOVE_FILENAME + path);
    }
}

public static partial class TraceConceptDefines
{
    /// <summary>
    /// These sizes feed the SizeConst of the marshalled structs below, so changing one changes the
    /// byte layout that the unmanaged side must agree on.
    /// </summary>
    public const int MAX_LINES = 20000;
    public const int MAX_TRACE_BUFFER_LINES = 20000;
    public const int MAX_TRACE_LINE_LENGTH = 1096;
    public const int MAX_FAST_FILE_TRACE_BUFFER_LINES = 100;

    public const int MAX_PROCESS_COUNT = 50;   // as defined in tools.h -> beware possible SW version conflicts
    public const int PROCESS_NAME_STRING_SIZE = 512;

    public const int MAX_MESSAGE_LENGTH = 512;
    public const int MAX_MESSAGE_LENGTH_WIN32 = 4092;

    /// <summary>
    /// The type codes line up with indexes into moduleTypes. Code 11 reads moduleTypes[11],
    /// msgLEGACY_DRIVER. Codes 3 to 9, including MODULE_TYPE_TRACEFILE, all read msgOther.
    /// </summary>
    public const int MODULE_TYPE_EXE = 0;
    public const int MODULE_TYPE_DLL = 1;
    public const int MODULE_TYPE_SERVICE = 2;
    public const int MODULE_TYPE_TRACEFILE = 9;
    public const int MODULE_TYPE_WDM_DRIVER = 10;
    public const int MODULE_TYPE_LEGACY_DRIVER = 11;
    public const int MODULE_TYPE_NIC_DRIVER = 12;
    public const uint SECRET_TRACING_CONSTANT_HIDDEN = 0xA;               // = 10
    public const uint SECRET_TRACING_CONSTANT_PROTECTED = 0x0003AAEE;     // = 240366

    public const int FILTER_STRING_COUNT = 24;  // each is a zero terminated array of FILTER_STRING_SIZE chars
    public const int FILTER_STRING_SIZE = 256;  // as defined in DBGMONOCX.c -> beware possible SW version conflicts

    /// <summary>
    /// Reason codes sent as the single argument of updateControlsFromOutsideDelegate;
    /// ApplyCommonTraceFilter sends the stop-trigger code when a trigger string matches.
    /// </summary>
    public const int TRACE_OFF_ALL_MODULES_STOP_TRIGGER_REACHED = 1;
    public const int TRACE_OFF_ALL_MODULES_HDD_CAPACITY = 2;


    /* Types and structure definitions ===========================================================================*/

    // get some constants from 'Res' class which are not known at compile time
    public static String PRODUCT_NAME = Res.TraceToolGuiOcx_Control_;
    public static String COMPANY_TREEVIEW_MAINNODE_NAME = Res.COMPANY_TREEVIEW_MAINNODE_NAME;
    public static String COMPANY_AND_DEPARTMENT_ID = Res.COMPANY_AND_DEPARTMENT_ID;
    public static String REGISTRY_PATH_PRODUCT_DIR = Res.REGISTRY_PATH_PRODUCT_DIR;
    public static String REGISTRY_VALUE_PRODUCT_DIR = Res.REGISTRY_VALUE_PRODUCT_DIR;
    public static String REGISTRY_PATH_WELRATOR_NET = Res.REGISTRY_PATH_WELRATOR_NET;
    public static String REGISTRY_PATH_WELRATOR_NET_WOW6432NODE = Res.REGISTRY_PATH_WELRATOR_NET_WOW6432NODE;
    public static String REGISTRY_PATH_SIEMENS = Res.REGISTRY_PATH_SIEMENS;
    public static String REGISTRY_PATH_SIEMENS_WOW6432NODE = Res.REGISTRY_PATH_SIEMENS_WOW6432NODE;
    public static String REGISTRY_PATH_TRACE_CONCEPT = Res.REGISTRY_PATH_TRACE_CONCEPT;
    public static String REGISTRY_PATH_TRACE_CONCEPT_WOW6432NODE = Res.REGISTRY_PATH_TRACE_CONCEPT_WOW6432NODE;
    /// <summary>
    /// Starts as Res.empty rather than a value from a path resource; as a writable static field,
    /// any later assignment is seen by the whole process.
    /// </summary>
    public static String DIRECTORY_TRACE_PATH = Res.empty;
    /// <summary>
    /// Thirteen entries, indexes 0 to 12, so MODULE_TYPE_NIC_DRIVER = 12 is the last valid index.
    /// </summary>
    public static String[] moduleTypes = {Res.msgEXE,
                                          Res.msgDLL,
                                          Res.msgService,
                                          Res.msgOther,
                                          Res.msgOther,
                                          Res.msgOther,
                                          Res.msgOther,
                                          Res.msgOther,
                                          Res.msgOther,
                                          Res.msgOther,
                                          Res.msgWDM_DRIVER,
                                          Res.msgLEGACY_DRIVER,
                                          Res.msgNIC_DRIVER };


    /// <summary>
    /// Sequential layout with Pack = 1 leaves no padding between fields, so field offsets are plain
    /// sums of field sizes. processName reserves 512 × 50 = 25,600 bytes, one name slot per
    /// possible process, beside 50 uint process ids.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_ModuleEntry
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] moduleName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PROCESS_NAME_STRING_SIZE * MAX_PROCESS_COUNT)]
        public byte[] processName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_PROCESS_COUNT)]
        public uint[] processId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] actualTraceFile;
        public uint actualTraceLineNumber;
        public uint actualTraceFileCounter;
        // the following variable is not used in tracetool environment anymore. Instead the new trace to ring file option
        // is used with a new meaning.
        public uint reserved1;
        public uint traceLevel;
        public uint traceToCommonFile;
        public uint traceToDbgPrint;
        public uint traceToFile;
        public uint traceToRingFile;
        public uint reserved2;
        public uint reserved3;
        public uint traceWithFunctionFileLineInformation;
        public uint number_of_TC_TraceLevelN_SM;
        public uint traceToTraceEngine;
        public uint reserved4;
        public uint fastFileTracing;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 236)]
        public byte[] reserved;
    };

    /// <summary>
    /// Shared settings record holding one trace file state and three filter lists, stored both as
    /// bytes and as 16-bit units. The 6144 in the trailing comments is an element count: as ushort,
    /// each of the three w arrays takes 12,288 bytes, twice the size of its byte counterpart.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_CommonModuleEntry
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] actualTraceFile;
        public uint actualTraceLineNumber;
        public uint actualTraceFileCounter;
        public uint traceToRingFile;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FILTER_STRING_COUNT*FILTER_STRING_SIZE)] //=24*256 = 6144
        public byte[] excludeFilter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FILTER_STRING_COUNT * FILTER_STRING_SIZE)]	//=24*256 = 6144
        public byte[] includeFilter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FILTER_STRING_COUNT * FILTER_STRING_SIZE)]	//=24*256 = 6144
        public byte[] stopTrigger;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FILTER_STRING_COUNT * FILTER_STRING_SIZE)]	//=24*256 = 6144
        public ushort[] wExcludeFilter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FILTER_STRING_COUNT * FILTER_STRING_SIZE)]	//=24*256 = 6144
        public ushort[] wIncludeFilter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FILTER_STRING_COUNT * FILTER_STRING_SIZE)]	//=24*256 = 6144
        public ushort[] wStopTrigger;

        public uint excludeFilterActive;
        public uint includeFilterActive;
        public uint stopTriggerActive;
    };

    // so that the TraceTool can read any modules properties from the registry database
    public struct ModuleInfo
    {
        /// <summary>
        /// Holds plain managed values, strings and booleans included, and has no layout attribute.
        /// In this document, TabPageVersions uses moduleName for the name column and for skipping
        /// its own entry, and uses modulePathName for the file lookups and the path column.
        /// </summary>
        public String moduleName;
        public String moduleVerboseName;
        public String modulePath;
        public String modulePathName;
        public String registryPath;
        public Boolean bModuleRunning;
        public Boolean bWow64Module;
        public int iModuleType;
        public int iTraceLevelDim1;
        public Boolean bIsTraceLevelOnDimN;
        public Boolean bIsTraceLevelDifferentToStartupTraceLevelDimN;
        public int iTraceToFile;
        public int iTraceToRingFile;
        public int iTraceToCommonFile;
        public int iTraceToDbgPrint;
        public int reserved2;
        public int reserved3;
        public int iTraceToTraceEngine;
        public int iTraceWithFunctionFileLineInformation;
        public int iFastFileTracing;
        public int iFastFileTracingDefault;
        public int iStartupTraceLevel;
        public int reserved4;
        public int iStartupTraceToFile;
        public int iStartupTraceToRingFile;
        public int iStartupTraceToTraceEngine;
        public Boolean bTraceOn;
    
        public Boolean bTraceKeyHidden;
        public uint iTraceKeyHidden;
        public Boolean bTraceKeyProtected;
        public uint iTraceKeyProtected;
    }

    // structure definition (must be same as in TraceConceptCommon.h and tool.h and TRACECONCEPT.c !!!)
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_TraceBuffer
    {
        /// <summary>
        /// A 4-byte counter comes before the line area. With ByValArray the whole 21,920,000-byte
        /// array is copied each time the struct is marshalled.
        /// </summary>
        public uint actualTraceLineNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES * MAX_TRACE_LINE_LENGTH)]	// this is quite big: 21.92 MBytes !!!
        public byte[] traceLine;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_FastFileTraceBuffer
    {
        /// <summary>
        /// Layout is a 4-byte counter, then 100 × 1096 = 109,600 bytes of line data, then 100 uint
        /// lengths taking 400 bytes, for 110,004 bytes in all.
        /// </summary>
        public uint actualTraceLineNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FAST_FILE_TRACE_BUFFER_LINES * MAX_TRACE_LINE_LENGTH)]
        public byte[] traceLine;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FAST_FILE_TRACE_BUFFER_LINES)]
        public uint[] traceLineLength;
    };

    // structure definition (must be same as in TraceConceptCommon.h and tools.h !!!)
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_TraceLevelN_SM
    {
        /// <summary>
        /// A 24-byte name followed by three uints gives 36 bytes per entry with Pack = 1.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] traceLevelName;
        public uint traceLevel;
        public uint actualTraceLevel;
        public uint indexToNextTraceLevel;
    };

    // structure definition (must be same as in TRACECONCEPT.c !!!)
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_ModuleEntryN
    {
        /// <summary>
        /// SizeConst = 1 marshals exactly one TC_TraceLevelN_SM right after the module entry.
        /// </summary>
        public TC_ModuleEntry tc_ModuleEntry;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public TC_TraceLevelN_SM[] tc_TraceLevelN_SM;
    };

    /// <summary>
    /// With Pack = 1 the 8-byte FileTime sits at offset 4 with no alignment gap. The header is
    /// 4+8+4+4+4+4 = 28 bytes, and the whole record is 28 + 512 = 540 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DBG_MESSAGE
    {
        public uint ObjectBusy;
        public long FileTime;
        public uint MessageNumber;
        public uint Free;
        public uint CurrentIrql;
        public uint Length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = TraceConceptDefines.MAX_MESSAGE_LENGTH)]
        public byte[] Message;
    };

    /// <summary>
    /// A 4-byte process id plus 4092 message bytes makes 4096 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DBG_MESSAGE_WIN32
    {
        public uint ProcessId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = TraceConceptDefines.MAX_MESSAGE_LENGTH_WIN32)]
        public byte[] Message;
    };

    // This structure definition is used to set/get additional settings
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_AdditionalSettings
    {
        /// <summary>
        /// The key blob is 8 + 4 + 256 = 268 bytes, so the whole record packs to 268 + 512 + 4 +
        /// 4092 = 4876 bytes.
        /// </summary>
        public MYPLAINTEXTKEYBLOB plainSymKeyAsBlob;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] cryptedSymKeyAsBase64String;                              // 512 Bytes
        public uint bKeyAvailable;                                              // 4 Bytes
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4092)]
        public byte[] reserved;
    };

    // This structure definition is used to set/get additional settings
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TC_AdditionalSettingsV2
    {
        /// <summary>
        /// Same shape as TC_AdditionalSettings but with a 32-byte key area and a 16-byte iv. The
        /// blob is 8 + 4 + 32 = 44 bytes, and the record is 44 + 16 + 512 + 4 + 4092 = 4668 bytes.
        /// </summary>
        public MYPLAINTEXTKEYBLOBV2 plainSymKeyAsBlob;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] iv;                                                       // 16 Bytes
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] cryptedSymKeyAsBase64String;                              // 512 Bytes
        public uint bKeyAvailable;                                              // 4 Bytes
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4092)]
        public byte[] reserved;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MYPLAINTEXTKEYBLOB                                            // like PLAINTEXTKEYBLOB but with own key len
    {
        public BLOBHEADER hdr;
        public uint dwKeySize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] rgbKeyData;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MYPLAINTEXTKEYBLOBV2                                          // like PLAINTEXTKEYBLOB but with own key len
    {
        public BLOBHEADER hdr;
        public uint dwKeySize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbKeyData;
    };

    /// <summary>
    /// Packs to 1 + 1 + 2 + 4 = 8 bytes, following the field order of the CryptoAPI BLOBHEADER that
    /// both key blob structs begin with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BLOBHEADER {
        public byte bType;
        public byte bVersion;
        public short reserved;
        public int aiKeyAlg;
    };

    // for reading only
    public struct CommonTraceFilter
    {
        /// <summary>
        /// The TraceFilters constructor allocates the three arrays with FILTER_STRING_COUNT slots,
        /// and reloads fill them in place. Each reload sets commonTraceFilterChanged to true, and
        /// construction clears it at the end.
        /// </summary>
        public Boolean commonTraceFilterChanged;
        public String[] excludeFilterArray;
        public String[] includeFilterArray;
        public String[] stopTriggerFilterArray;
        public Boolean excludeFilterActive;
        public Boolean includeFilterActive;
        public Boolean stopTriggerActive;
    }

    public struct Executable
    {
        public String menuName;
        public String executablePath;
        public String arguments;
        public String workingDirectory;
    }
}

/// <summary>
/// Owns the common filter set and the registry accessor it is loaded from; each instance serves as
/// its own lock object.
/// </summary>
public class TraceFilters
{
    private FormMain formMain;

    // common trace filter
    public TraceConceptDefines.CommonTraceFilter commonTraceFilter;
    /// <summary>
    /// Field initializers run before the constructor body, so this accessor already exists when the
    /// constructor calls FillCommonTraceFilter. It is built from Res.TraceToolGui and the trace
    /// concept path joined with Res.TraceFilter.
    /// </summary>
    public RegistryTraceConcept registryTraceConcept = new RegistryTraceConcept(Res.TraceToolGui, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Res.TraceFilter);


    // constructor
    public TraceFilters(FormMain _formMain)
    {
        formMain = _formMain;
        commonTraceFilter = new TraceConceptDefines.CommonTraceFilter();
        // Each array is allocated here with 24 slots, and reloads write into these same arrays.
        // Because of that, a copy of the struct shares the arrays rather than holding its own.
        commonTraceFilter.excludeFilterArray = new String[TraceConceptDefines.FILTER_STRING_COUNT];
        commonTraceFilter.includeFilterArray = new String[TraceConceptDefines.FILTER_STRING_COUNT];
        commonTraceFilter.stopTriggerFilterArray = new String[TraceConceptDefines.FILTER_STRING_COUNT];
        FillCommonTraceFilter();
        // FillCommonTraceFilter sets the changed flag; clearing it afterwards keeps the initial
        // load from counting as a change.
        commonTraceFilter.commonTraceFilterChanged = false;
    }

    /// <summary>
    /// Reloads the three lists and their activation switches from the registry while holding the
    /// lock on this instance. ApplyCommonTraceFilter takes the same lock, so it does not scan an
    /// array while it is being rewritten. Each switch is a numeric registry value passed to
    /// Convert.ToBoolean, so any nonzero value turns that filter on.
    /// </summary>
    public void FillCommonTraceFilter()
    {
        Monitor.Enter(this);
        // Get string arrays for all filters in the registry
        FillCommonTraceFilterSub(registryTraceConcept.GetMultiStringValuesFromRegistryWithModulePath(Res.val_hide_stop_trigger), commonTraceFilter.excludeFilterArray);
        FillCommonTraceFilterSub(registryTraceConcept.GetMultiStringValuesFromRegistryWithModulePath(Res.val_show_stop_trigger), commonTraceFilter.includeFilterArray);
        FillCommonTraceFilterSub(registryTraceConcept.GetMultiStringValuesFromRegistryWithModulePath(Res.val_stop_tracing), commonTraceFilter.stopTriggerFilterArray);
        
        // Get filter activation status of all filters from the registry
        commonTraceFilter.excludeFilterActive = Convert.ToBoolean(registryTraceConcept.GetDWORDfromRegistry(Res.val_hide_stop_trigger_active));
        commonTraceFilter.includeFilterActive = Convert.ToBoolean(registryTraceConcept.GetDWORDfromRegistry(Res.val_show_stop_trigger_active));
        commonTraceFilter.stopTriggerActive = Convert.ToBoolean(registryTraceConcept.GetDWORDfromRegistry(Res.val_stop_tracing_active));

        commonTraceFilter.commonTraceFilterChanged = true;
        Monitor.Exit(this);
    }

    /// <summary>
    /// Pads every result slot with Res.empty, then copies registry strings in order. A null source
    /// leaves only padding. A source of 3 strings fills slots 0 to 2 and leaves 3 to 23 padded. A
    /// source of 30 keeps the first 24 and drops the rest, because the loop breaks when counter
    /// reaches 24.
    /// </summary>
    private void FillCommonTraceFilterSub (String[] filterArray, String[] filterArrayResult)
    {
        int counter = 0;
        for(counter = 0; counter < TraceConceptDefines.FILTER_STRING_COUNT; counter++)
            filterArrayResult[counter] = Res.empty;

        if(filterArray == null) return;

        counter = 0;
        foreach(String filterEntry in filterArray)
        {
            filterArrayResult[counter] = filterEntry;
            counter++;
            if(counter == TraceConceptDefines.FILTER_STRING_COUNT) break;
        }
    }

    /// <summary>
    /// Filters one trace line in place, and an emptied builder means the line is dropped. The
    /// stages run in order: a matching stop trigger notifies the main form but keeps the line; a
    /// line with no include match is dropped; a kept line with any exclude match is dropped, so
    /// exclude wins over include. Matching is String.Contains, an ordinal, case-sensitive substring
    /// test.
    /// </summary>
    public void ApplyCommonTraceFilter(ref StringBuilder stringBuilder)
    {
        // The three switches are read before the lock is taken, so when all are off a line costs
        // no locking.
        if(!(commonTraceFilter.excludeFilterActive || commonTraceFilter.includeFilterActive || commonTraceFilter.stopTriggerActive)) return;
        Monitor.Enter(this);

        int counter = 0;
        // The builder's text is converted once, and every substring test runs against this copy.
        String messageBufferLine = stringBuilder.ToString();

        // 1) check the stop triggers
        if(commonTraceFilter.stopTriggerActive && commonTraceFilter.stopTriggerFilterArray[0].Length != 0)
        {
            // Scanning stops at the first zero-length entry. For example, triggers "A", "", "B"
            // check only "A".
            for(counter = 0; counter < TraceConceptDefines.FILTER_STRING_COUNT; counter++)
            {
                if(commonTraceFilter.stopTriggerFilterArray[counter].Length == 0)
                    break;
                if(messageBufferLine.Contains(commonTraceFilter.stopTriggerFilterArray[counter]))
                {
                    Object[] args = new Object[1];
                    args[0] = TraceConceptDefines.TRACE_OFF_ALL_MODULES_STOP_TRIGGER_REACHED;
                    try
                    {
                        // Invoke runs the form's delegate on its UI thread and blocks until it
                        // returns, with this lock still held. The only argument is
                        // TRACE_OFF_ALL_MODULES_STOP_TRIGGER_REACHED.
                        formMain.Invoke(formMain.updateControlsFromOutsideDelegate, args);
                    }
                    catch(Exception)
                    {
                        // the window is closing or gone: the monitor is released before the error goes on
                        Monitor.Exit(this);
                        throw;
                    }
                    // Only the first matching trigger notifies the form. This stage does not clear
                    // the line, so it still goes through the include and exclude stages.
                    break;
                }
            }
        }
        
        // 2) Set the include condition
        if(commonTraceFilter.includeFilterActive && commonTraceFilter.includeFilterArray[0].Length != 0)
        {
            // For example, with includes "ERR" and "WARN", the line "3 WARN disk" is kept and "3
            // info" is dropped.
            bool includeFound = false;
            for(counter = 0; counter < TraceConceptDefines.FILTER_STRING_COUNT; counter++)
            {
                if(commonTraceFilter.includeFilterArray[counter].Length == 0)
                    break;
                if(messageBufferLine.Contains(commonTraceFilter.includeFilterArray[counter]))
                {
                    includeFound = true;
                    break;
                }
            }
            if(!includeFound)  // all trace lines except the given include strings should be filtered out
            {
                // Setting Length to 0 empties the caller's builder itself; the ref parameter is
                // never pointed at a new builder.
                stringBuilder.Length = 0;
                Monitor.Exit(this);
                return;
            }
        }
        
        // 3) set the exclude condition
        if(commonTraceFilter.excludeFilterActive)
        {
            // This loop needs no separate first-entry check: a zero-length first entry ends it at
            // once and nothing is excluded.
            for(counter = 0; counter < TraceConceptDefines.FILTER_STRING_COUNT; counter++)
            {
                if(commonTraceFilter.excludeFilterArray[counter].Length == 0)
                    break;
                if(messageBufferLine.Contains(commonTraceFilter.excludeFilterArray[counter]))
                {
                    stringBuilder.Length = 0;
                    Monitor.Exit(this);
                    return;
                }
            }
        }

        // The normal exit releases the lock here; each early return above releases it before
        // returning.
        Monitor.Exit(this);
    }
}
