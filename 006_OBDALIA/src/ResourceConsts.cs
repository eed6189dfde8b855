/// <summary>
/// Environment names used by the import of trace settings.
/// </summary>
public static class ResourceConsts
{
    public const string LOCALAPPDATA_ENVIRONMENT_VARNAME = "LOCALAPPDATA";
}
