/// <summary>
/// Markers and texts of the crash dump analysis and the registry value prefix of the find dialog.
/// An entry in a dump starts with crashDumpBeginFunctionMarker + COMPANY_AND_DEPARTMENT_ID +
/// beginFunctionNameMarker, followed by the entry name up to '#', and ends with
/// crashDumpBeginFunctionMarker + COMPANY_AND_DEPARTMENT_ID + endFunctionNameMarker.
/// </summary>
public static class StaticTraceConcept
{
    public const string crashDumpBeginFunctionMarker = "#CRASHDUMP#";
    public const string beginFunctionNameMarker = "#BEGIN#";
    public const string endFunctionNameMarker = "#END#";
    public const string newLineCommentMarker = "\n// ";
    public const string newline = "\n";
    public const string crashDumpTimeDateFormat = "yyyy-MM-dd HH:mm:ss.fff ";
    public const string crashDumpOpenFileFailed = "The crash dump file cannot be opened.\n";
    public const string crashDumpEditingFailed = "The crash dump file cannot be read to the end.\n";
    // prefix of the find dialog's value names below REGISTRY_PATH_TRACE_CONCEPT
    public const string registryKeyRoot = "Find";
}
