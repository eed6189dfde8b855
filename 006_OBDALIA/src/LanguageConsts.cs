/// <summary>
/// Names and texts of the import of trace settings (FormImportTraceSettings). The file markers and
/// the registry names agree with what the export (OBDALIA.FormExportTraceSettings, TextResources)
/// writes: the export's sections map to the import's sections as follows.
/// trace keys (common ring file switch) = CommonGlobal, modules = TraceModule, global traces
/// (common filters) = RegistryPath, executables = CommonModules (stored Run menu entries).
/// </summary>
public static class LanguageConsts
{
    public const string TOOL_NAME = "Trace Concept";
    public const string TOOL_MODULE_NAME = Res.TraceToolGui;
    public const string TRACE_CONCEPT_NAME = Res.TraceFilter;
    public const string LANGUAGE_SUBKEY_STORED_TRACE_CONCEPT = TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN;
    // every subject path of a module lies below this part of HKEY_LOCAL_MACHINE
    public const string LOCALMACHINE_REGISTRY_PATH = "SOFTWARE";

    // lines equal to it are skipped; the export ends the file with a line break, which leaves an
    // empty last line
    public const string FILE_COMMENT_STRING = "";
    public const string FILE_MARKER_CommonGlobalConcept = "[CommonGlobal]";
    public const string FILE_MARKER_CommonModulesConcept = "[Executables]";
    public const string FILE_MARKER_TRACE_MODULE_CONCEPT = "[Modules]";
    public const string FILE_MARKER_REGISTRY_PATH_CONCEPT = "[CommonFilters]";

    public const string FORM_TITLE_IMPORT_TRACE_SETTINGS = "Import trace settings";
    public const string LABEL_TEXT_IMPORT_SETTINGS = "Choose the settings to import:";
    public const string CHECKBOX_TEXT_IMPORT_MODULE_SETTINGS = "Module settings";
    public const string CHECKBOX_TEXT_IMPORT_REGISTRY_PATH_SETTINGS = "Registry path settings";
    public const string CHECKBOX_TEXT_IMPORT_GLOBAL_SETTINGS = "Global settings";
    public const string BUTTON_TEXT_IMPORT = "Import";
    public const string BUTTON_TEXT_CANCEL = "Cancel";
    public const string MESSAGE_IMPORT_SETTINGS_FILE_FILTER = "Trace settings (*.tcs)|*.tcs|All files (*.*)|*.*";

    public const string MESSAGE_ERROR_IMPORT_SETTINGS_FILE = "The settings file cannot be read.";
    public const string MESSAGE_ERROR_FILE_FORMAT = "The settings file has a wrong format.";
    public const string MESSAGE_ERROR_FILE_VERSION = "The settings file has no valid version.";
    public const string MESSAGE_ERROR_FILE_VERSION1 = "The version of the settings file does not fit.\n";
    public const string MESSAGE_ERROR_FILE_VERSION2 = "Program version: ";
    public const string MESSAGE_ERROR_FILE_VERSION3 = "\n";
    public const string MESSAGE_ERROR_FILE_VERSION4 = "File version: ";
    public const string MESSAGE_ERROR_FILE_VERSION5 = "Import it anyway?";
    public const string MESSAGE_ERROR_FILE_VERSION6 = "\n";
    public const string MESSAGE_ERROR_FILE_VERSION7 = "The file version ";
    public const string MESSAGE_ERROR_FILE_VERSION8 = " is newer than the program.\n";
    public const string MESSAGE_ERROR_IMPORT_GLOBAL_COMMON_SETTINGS = "A common setting cannot be imported.";
    public const string MESSAGE_ERROR_CONVERT_GLOBAL_COMMON_SETTINGS = "A common setting has a wrong value.";
    public const string MESSAGE_CAPTION_CONVERT_GLOBAL_COMMON_SETTINGS = "Import of common settings";
    public const string MESSAGE_ERROR_IMPORT_MODULE_TRACE_CONCEPT = "A module setting cannot be imported.";
    public const string MESSAGE_ERROR_CONVERT_MODULE_TRACE_CONCEPT = "A module setting has a wrong value.";
    public const string MESSAGE_ERROR_IMPORT_REGISTRY_PATH_CONCEPT = "A common filter cannot be imported.";
    public const string MESSAGE_ERROR_IMPORT_COMMON_MODULE_CONCEPT = "An executable cannot be imported.";
    public const string MESSAGE_ERROR_CREATE_COMMON_MODULE_CONCEPT = "The registry key of an executable cannot be created.";
    public const string MESSAGE_STORED_CONCEPT_ALREADYEXISTS1 = "The entry ";
    public const string MESSAGE_STORED_CONCEPT_ALREADYEXISTS2 = " exists already. Overwrite it?";
}
