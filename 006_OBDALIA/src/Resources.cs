/// <summary>
/// Texts and names of the module trace settings page (TraceSettingsControl), including where it
/// finds the license monitor: its install key and value, its library for either bitness, the
/// restart export, and the configuration file with the element that holds the license path.
/// </summary>
public static class Resources
{
    public const string TraceSettingsControl_00001 = "Trace level";
    public const string TraceSettingsControl_00002 = "Description";
    public const string TraceSettingsControl_00003 = "Trace file path:";
    // joins DIRECTORY_TRACE_PATH and the module's trace folder; "/" as the links are handed to
    // explorer.exe, whose arguments Mono splits as a shell does, dropping each "\"
    public const string TraceSettingsControl_00004 = "/";
    public const string TraceSettingsControl_00005 = "Common trace file path:";
    public const string TraceSettingsControl_00006 = "DbgPrint log path:";
    public const string TraceSettingsControl_00007 = "License path:";
    public const string TraceSettingsControl_00008 = "Restart the license monitor?";
    public const string TraceSettingsControl_00009 = "License monitor";
    public const string TraceSettingsControl_00010 = "The license monitor could not be restarted.";
    public const string TraceSettingsControl_00011 = "License monitor";
    public const string TraceSettingsControl_00012 = "The trace files are written to the trace folder. Tracing to a file can slow the module down.";
    public const string TraceSettingsControl_00013 = "Trace to file";
    // registry value that keeps the "do not show again" answer of the information window
    public const string TraceSettingsControl_00014 = "TraceConceptTraceToFileInformation";
    public const string TraceSettingsControl_00015 = TraceSettingsControl_00004 + TraceConceptDefines.MODULENAME_DEBUG_PRINTF;

    // license monitor
    public const string TraceSettingsControl_000087 = "DbgMonReStart";
    public const string TraceSettingsControl_000088 = Res.REGISTRY_PATH_SIEMENS + @"\LicenseMonitor";
    public const string TraceSettingsControl_000089 = "InstallPath";
    public const string TraceSettingsControl_000090 = @"\LicenseMonitor64.dll";
    public const string TraceSettingsControl_000091 = @"\LicenseMonitor32.dll";
    public const string TraceSettingsControl_000092 = Res.REGISTRY_PATH_PRODUCT_DIR;
    public const string TraceSettingsControl_000093 = Res.REGISTRY_VALUE_PRODUCT_DIR;
    public const string TraceSettingsControl_000094 = @"\LicenseClient.dll";
    public const string TraceSettingsControl_000095 = @"\LicenseMonitor.xml";
    public const string TraceSettingsControl_000096 = "Setting";
    public const string TraceSettingsControl_000097 = "Name";
    public const string TraceSettingsControl_000098 = "LicensePath";
    public const string TraceSettingsControl_000099 = "Path";
    public const string TraceSettingsControl_000100 = @"C:\ProgramData\LicenseMonitor";
    public const string TraceSettingsControl_000101 = "The license path is not configured; the default path is used.";
    public const string TraceSettingsControl_000102 = "License monitor";
}
