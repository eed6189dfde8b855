/// <summary>
/// Registry names of the on-demand tracing configuration (one subkey a module below
/// REGISTRY_SUBKEY_CONFIG, each with a REGISTRY_SUBKEY_WITHOUT_PERF subkey) and the program files
/// folder names that module paths are mapped between.
/// </summary>
public static class PCMDefines
{
    public const string REGISTRY_SUBKEY_CONFIG = Res.REGISTRY_PATH_SIEMENS + @"\Config";
    public const string REGISTRY_SUBKEY_WITHOUT_PERF = "WithoutPerf";
    public const string REGISTRY_VALUE_COMPANY_AND_DEPARTMENT_ID = "CompanyAndDepartmentID";
    public const string REGISTRY_VALUE_MODULE_NAME = "ModuleName";
    // part of the value names of a trace levels key that hold "name#hexbits#description"
    public const string REGISTRY_VALUE_TRACE_LEVEL_NAME = "TraceLevelName";
    public const string RegistryValueNA = "n/a";
    public const string WOW64Label = " (32 bit)";
    public const string ProgramFiles = "Program Files";
    public const string ProgramFiles_x86_ = "(x86)";
    public const string ProgramFiles___x86___ = "Program Files (x86)";
    public const string ProgramFilesx86 = "Program Files(x86)";
}
