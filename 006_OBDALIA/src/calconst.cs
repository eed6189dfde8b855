/// <summary>
/// Prefix of the shared memory names (prefix + COMPANY_AND_DEPARTMENT_ID + module name) and
/// postfix of the mutex that guards each of them.
/// </summary>
public static class calconst
{
    public const string CALIBRATION_OBJECT_PREFIX = "TC_SharedMemory_";
    public const string CALIBRATION_OBJECT_POSTFIX = "_Lock";
}
