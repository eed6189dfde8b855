/// <summary>
/// Names and texts of the common trace filter page (TraceSettingsControlCommon). It edits the
/// common filter key that TraceFilters reads, so the key and value names are those of Res.
/// </summary>
public static class Resource
{
    public const string mainRegistryFolderName = Res.TraceToolGui;
    public const string TC_TRACE_LOG_BASE_NAME = Res.TraceFilter;
    public const string TC_REG_TRC_CONFIG_INCLUDE_FILTER = Res.val_show_stop_trigger;
    public const string TC_REG_TRC_CONFIG_INCLUDE_FILTER_ACTIVE = Res.val_show_stop_trigger_active;
    public const string TC_REG_TRC_CONFIG_EXCLUDE_FILTER = Res.val_hide_stop_trigger;
    public const string TC_REG_TRC_CONFIG_EXCLUDE_FILTER_ACTIVE = Res.val_hide_stop_trigger_active;
    public const string TC_REG_TRC_CONFIG_STOP_TRIGGER = Res.val_stop_tracing;
    public const string TC_REG_TRC_CONFIG_STOP_TRIGGER_ACTIVE = Res.val_stop_tracing_active;
    public const string TC_REG_TRC_CONFIG_TRACE_TO_RING_FILE = TraceConceptDefines.TC_TRACE_TO_RING_FILE;

    public const string emptyString = "";
    public const string newLine = "\r\n";
    public const string filterFontName = "Courier New";

    public const string traceToRingFileGroup = "Common trace file";
    public const string traceToRingFile = "Trace to ring file";
    public const string commonTraceFilters = "Common trace filters";
    public const string includeFilterLabel = "Include filter";
    public const string excludeFilterLabel = "Exclude filter";
    public const string stopTriggerLabel = "Stop trigger";
    public const string includeFilterActive = "Include filter active";
    public const string excludeFilterActive = "Exclude filter active";
    public const string stopTriggerActive = "Stop trigger active";
    public const string filterHint1 = "One filter string a line.";
    public const string filterHint2 = "Press Edit to change the filters and Save to store them.";
    public const string edit = "Edit";
    public const string save = "Save";
    public const string reset = "Reset";
    public const string resetButtonText = "Reset";
    public const string resetCommonTraceSettings = "Reset all common trace filters?";
    public const string systemMessage = "System message";
    public const string filterStringTooLong = "A filter string is too long or there are too many filter strings.";
    public const string wFilterStringTooLong = "A filter string is too long or there are too many filter strings (wide).";
}
