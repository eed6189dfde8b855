/// <summary>
/// Names and texts of the versions tab and of the common trace filter, and the registry paths that
/// TraceConceptDefines takes over when it is first used. The common filter key is
/// REGISTRY_PATH_TRACE_CONCEPT + TraceFilter. The common trace filter page, the
/// import and the export write the same key and value names (Resource, LanguageConsts,
/// TextResources and TraceConceptDefines refer to these).
/// </summary>
public static class Res
{
    // the tool's own module name, used for the locks and the shared memory of the common entry
    // (lower case: Mono returns subkey names in lower case)
    public const string TraceToolGui = "tracecommon";
    // appended to REGISTRY_PATH_TRACE_CONCEPT without a separator: the common filter key lies
    // beside the trace concept key, so it is not taken for a module
    public const string TraceFilter = "Common";
    public const string val_hide_stop_trigger = "ExcludeFilter";
    public const string val_hide_stop_trigger_active = "ExcludeFilterActive";
    public const string val_show_stop_trigger = "IncludeFilter";
    public const string val_show_stop_trigger_active = "IncludeFilterActive";
    public const string val_stop_tracing = "StopTrigger";
    public const string val_stop_tracing_active = "StopTriggerActive";

    // registry paths below HKEY_LOCAL_MACHINE
    public const string REGISTRY_PATH_SIEMENS = @"SOFTWARE\Company";
    public const string REGISTRY_PATH_SIEMENS_WOW6432NODE = @"SOFTWARE\Wow6432Node\Company";
    public const string REGISTRY_PATH_WELRATOR_NET = REGISTRY_PATH_SIEMENS + @"\Product";
    public const string REGISTRY_PATH_WELRATOR_NET_WOW6432NODE = REGISTRY_PATH_SIEMENS_WOW6432NODE + @"\Product";
    public const string REGISTRY_PATH_TRACE_CONCEPT = REGISTRY_PATH_SIEMENS + @"\TraceConcept";
    public const string REGISTRY_PATH_TRACE_CONCEPT_WOW6432NODE = REGISTRY_PATH_SIEMENS_WOW6432NODE + @"\TraceConcept";
    public const string REGISTRY_PATH_PRODUCT_DIR = REGISTRY_PATH_WELRATOR_NET;
    public const string REGISTRY_VALUE_PRODUCT_DIR = "ProductDir";

    public const string TraceToolGuiOcx_Control_ = "Trace Concept";
    public const string COMPANY_TREEVIEW_MAINNODE_NAME = "Modules";
    // part of every shared memory, mutex and registry lock name
    public const string COMPANY_AND_DEPARTMENT_ID = "TCD_";

    public const string empty = "";
    public const string TAB = "\t";
    public const string niceBlockFormat = "{0:N0}";
    public const string WINDOWS_EXPLORER = "explorer.exe";
    public const string REMOVE_FILENAME = "/select,";

    public const string listViewVersions = "listViewVersions";
    public const string itemName = "Name";
    public const string itemVersion = "Version";
    public const string itemDate = "Date";
    public const string itemSize = "Size";
    public const string itemPath = "Path";
    public const string itemUnknown = "unknown";
    public const string itemExternal = "external";

    public const string msgEXE = "EXE";
    public const string msgDLL = "DLL";
    public const string msgService = "Service";
    public const string msgOther = "Other";
    public const string msgWDM_DRIVER = "WDM driver";
    public const string msgLEGACY_DRIVER = "Legacy driver";
    public const string msgNIC_DRIVER = "NIC driver";
}
