using System;

/// <summary>
/// The names and texts of TraceConceptDefines that the other files use. Registry value names of a
/// module key are defined once each; the other names for the same value refer to that one, so the
/// module settings page, the import and the registry reader always touch the same value.
/// </summary>
public static partial class TraceConceptDefines
{
    // registry: keys and path pieces below REGISTRY_PATH_TRACE_CONCEPT
    // (key names are lower case: Mono returns subkey names in lower case)
    public const string REGISTRY_KEY_TRACE_LEVELS = "tracelevels";
    public const string REGISTRY_PATH_TRACE_MODULES = REGISTRY_KEY_TRACE_LEVELS;
    public const string REGISTRY_PATH_TRACE_CONCEPT__LEVELS = @"\" + REGISTRY_KEY_TRACE_LEVELS;
    public const string REGISTRY_PATH_TRACE_CONCEPT___ = "___";
    public const string COMMON_TRACING = Res.TraceFilter;
    public const string REGISTRY_PATH_TRACE_CONCEPT_TEMP = "offlinefilter";

    // module names of the common entry (registry lock, shared memory and its lock)
    public const string TRACE_CONCEPT_MODULE_NAME = Res.TraceToolGui;
    public const string SHAREDMEMORY_TCFREE = Res.TraceToolGui;
    public const string TC_COMMON = Res.TraceToolGui;

    // registry: values of a module key
    public const string REGISTRY_VALUE_TRACE_LEVEL = "TraceLevel";
    public const string REGISTRY_VALUE_TRACE_TO_FILE = "TraceToFile";
    public const string REGISTRY_VALUE_TRACE_TO_RING_FILE = "TraceToRingFile";
    public const string REGISTRY_VALUE_TRACE_TO_COMMON_FILE = "TraceToCommonFile";
    public const string REGISTRY_VALUE_TRACE_TO_DBGPRINT = "TraceToDbgPrint";
    public const string REGISTRY_VALUE_TRACE_TO_TRACE_ENGINE = "TraceToTraceEngine";
    public const string REGISTRY_VALUE_TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION = "TraceWithFunctionFileLineInformation";
    public const string REGISTRY_VALUE_FAST_FILE_TRACING = "FastFileTracing";
    public const string REGISTRY_VALUE_FAST_FILE_TRACING_DEFAULT = "FastFileTracingDefault";
    public const string REGISTRY_VALUE_STARTUP_TRACE_LEVEL = "StartupTraceLevel";
    public const string REGISTRY_VALUE_STARTUP_TRACE_TO_FILE = "StartupTraceToFile";
    public const string REGISTRY_VALUE_STARTUP_TRACE_TO_RING_FILE = "StartupTraceToRingFile";
    public const string REGISTRY_VALUE_STARTUP_TRACE_TO_TRACE_ENGINE = "StartupTraceToTraceEngine";
    public const string REGISTRY_VALUE_TRACE_KEY_HIDDEN_UI = "TraceKeyHidden";
    public const string REGISTRY_VALUE_TRACE_KEY_PROTECTED_UI = "TraceKeyProtected";
    public const string REGISTRY_VALUE_MODULE_PATH = "ModulePath";
    public const string REGISTRY_VALUE_MODULE_TYPE = "ModuleType";
    public const string REGISTRY_VALUE_VERBOSE_NAME = "VerboseName";
    public const string SOLUTION_REGISTRY_VALUE_NAME = "Solution";
    public const string USE_CONCEPTS = "UseConcepts";

    // the same values under the names the import uses
    public const string TRACE_LEVEL = REGISTRY_VALUE_TRACE_LEVEL;
    public const string TRACE_TO_FILE = REGISTRY_VALUE_TRACE_TO_FILE;
    public const string TC_TRACE_TO_RING_FILE = REGISTRY_VALUE_TRACE_TO_RING_FILE;
    public const string TRACE_TO_COMMON_FILE = REGISTRY_VALUE_TRACE_TO_COMMON_FILE;
    public const string TRACE_TO_DBG_PRINT = REGISTRY_VALUE_TRACE_TO_DBGPRINT;
    public const string TRACE_TO_TRACE_ENGINE = REGISTRY_VALUE_TRACE_TO_TRACE_ENGINE;
    public const string TRACE_WITH_FUNCTION_LINE_INFORMATION = REGISTRY_VALUE_TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION;
    public const string FAST_FILE_TRACING = REGISTRY_VALUE_FAST_FILE_TRACING;
    public const string TRACE_KEY_HIDDEN = REGISTRY_VALUE_TRACE_KEY_HIDDEN_UI;

    // the same values under the names the module trace settings page uses
    public const string TRACE_LEVEL_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_LEVEL;
    public const string TRACE_TO_FILE_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_TO_FILE;
    public const string TRACE_TO_RING_FILE_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_TO_RING_FILE;
    public const string TRACE_TO_COMMON_FILE_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_TO_COMMON_FILE;
    public const string TRACE_TO_DBG_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_TO_DBGPRINT;
    public const string TRACE_TO_TRACE_ENGINE_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_TO_TRACE_ENGINE;
    public const string TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION_REGISTRY_VALUE_NAME = REGISTRY_VALUE_TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION;
    public const string FAST_FILE_TRACING_REGISTRY_VALUE_NAME = REGISTRY_VALUE_FAST_FILE_TRACING;

    // registry: values of the common filter key (REGISTRY_PATH_TRACE_CONCEPT + Res.TraceFilter)
    public const string TC_INCLUDE_FILTER = Res.val_show_stop_trigger;
    public const string TC_INCLUDE_FILTER_ACTIVE = Res.val_show_stop_trigger_active;
    public const string TC_EXCLUDE_FILTER = Res.val_hide_stop_trigger;
    public const string TC_EXCLUDE_FILTER_ACTIVE = Res.val_hide_stop_trigger_active;
    public const string TC_STOP_TRIGGER = Res.val_stop_tracing;
    public const string TC_STOP_TRIGGER_ACTIVE = Res.val_stop_tracing_active;

    // registry: values of a stored executable of the Run menu (written by the import as well)
    public const string TRACE_CONCEPT_NAME = Resources.EXECUTABLE_PATH;
    public const string TRACE_CONCEPT_TYPE = Resources.ARGUMENTS;
    public const string TRACE_CONCEPT_COMMENT = Resources.WORKING_DIRECTORY;

    // registry: values of the offline filter below REGISTRY_PATH_TRACE_CONCEPT
    public const string REGISTRY_STRING_INCLUDE_ARRAY = "OfflineFilterInclude";
    public const string REGISTRY_STRING_EXCLUDE_ARRAY = "OfflineFilterExclude";
    public const string REGISTRY_STRING_REPLACE_ARRAY = "OfflineFilterReplace";
    public const string REGISTRY_STRING_COLOR_RED_ARRAY = "OfflineFilterColorRed";
    public const string REGISTRY_STRING_COLOR_GREEN_ARRAY = "OfflineFilterColorGreen";
    public const string REGISTRY_STRING_INCLUDE_MATCH_CASE = "OfflineFilterIncludeMatchCase";
    public const string REGISTRY_STRING_INCLUDE_USE_WILD_CARDS = "OfflineFilterIncludeUseWildCards";
    public const string REGISTRY_STRING_EXCLUDE_USE_HARD_WILD_CARDS = "OfflineFilterExcludeUseHardWildCards";
    public const string REGISTRY_STRING_EXCLUDE_USE_REGULAR_EXPRESSIONS = "OfflineFilterExcludeUseRegularExpressions";

    // named objects: lock of a registry key, kernel device, DbgPrint buffers and events
    public const string LOCK_NAME_PREFIX = "TC_Registry_";
    public const string LOCK_NAME_SUFFIX = "_Lock";
    public const string TRACE_CONCEPT_KERNEL_DEVICE = @"\\.\TraceConceptDbgPrint";
    public const string DD_TRACE_CONCEPT_DBGPRINT_BUFFER_READY_EVENT_W = "TC_DbgPrint_BufferReady";
    public const string DD_TRACE_CONCEPT_DBGPRINT_READ_READY_EVENT_W = "TC_DbgPrint_ReadReady";
    public const string DD_TRACE_CONCEPT_DBGPRINT_BUFFER_SHARED_MEMORY_NAME = "TC_DbgPrint_Buffer";
    public const string DD_TRACE_CONCEPT_DBGPRINT_READ_SHARED_MEMORY_W = "TC_DbgPrint_Read";
    public const string DD_TRACE_CONCEPT_DBGPRINT_EXIT_EVENT_W = "TC_DbgPrint_Exit";
    public const string DD_TRACE_CONCEPT_DBGPRINT_BUFFER_DATA_EVENT_W = "TC_DbgPrint_BufferData";
    public const string DD_TRACE_CONCEPT_DBGPRINT_READ_DATA_EVENT_W = "TC_DbgPrint_ReadData";
    public const string DD_TRACE_CONCEPT_DBGPRINT_BUFFER_ACK_EVENT_W = "TC_DbgPrint_BufferAck";
    public const string DD_TRACE_CONCEPT_DBGPRINT_READ_ACK_EVENT_W = "TC_DbgPrint_ReadAck";

    // trace folders and files (DIRECTORY_TRACE_PATH has no trailing separator)
    public const string MODULENAME_COMMON = "Common";
    public const string MODULENAME_DEBUG_PRINTF = "DbgPrint";
    public const string COMMON_CONFIG_PATH = global::Resources.TraceSettingsControl_00004 + MODULENAME_COMMON;
    public const string TRACE_FILE_SEARCH_PATTERN = "*.log";
    public const string TRACE_FILE_EXTENSION = ".txt";
    public const string FILE_EXTENSION_TXT = "txt";
    public const string FILTER_TEXT_FILES_TXT = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
    public const string NEW_TEXT_FILE = "New";
    public const string UNSAVED_CHANGES_MARK = "*";
    public const string ENVIRONMENT_VARIABLE_INDICATOR = "%";
    public const string FILENAME_SEPARATOR_UNDERSCORE = "_";
    public const string FILENAME_SEPARATOR_DIRECTORY = @"\";

    // encrypted trace files: a header line with the key, data lines with the encrypted text
    // between the markers; {0} and {1} are the start and end markers, group 1 is the text
    public const string ENCRYPTION_HEADER_REGEX_TEMPLATE = "{0}(.*){1}";
    public const string ENCRYPTION_HEADER_PART_1 = "<KEY1>";
    public const string ENCRYPTION_HEADER_PART_2 = "</KEY1>";
    public const string ENCRYPTION_HEADER_PART_3 = "<KEY2>";
    public const string ENCRYPTION_HEADER_PART_4 = "</KEY2>";
    public const string ENCRYPTION_DATA_PART_1 = "<ENC1>";
    public const string ENCRYPTION_DATA_PART_2 = "</ENC1>";
    public const string ENCRYPTION_DATA_PART_3 = "<ENC2>";
    public const string ENCRYPTION_DATA_PART_4 = "</ENC2>";

    // offline filter
    public const string STRING_EMPTY = "";
    public const string NewLine = "\n";
    public const string SPLIT_CHARACTER = "@";
    public const string REMOVE_LINE = "<#REMOVE_LINE#>";
    public const string OFFLINE_FILTER_COLOR_TAG_LENGTH_FIX = "<#COLOR_";
    public const string OFFLINE_FILTER_COLOR_RED = OFFLINE_FILTER_COLOR_TAG_LENGTH_FIX + "RED#>";
    public const string OFFLINE_FILTER_COLOR_GREEN = OFFLINE_FILTER_COLOR_TAG_LENGTH_FIX + "GREEN#>";
    public const string OFFLINE_FILTER_HARD_WILD_CARDS_STAR = "*";
    public const string OFFLINE_FILTER_HARD_WILD_CARDS_QUESTION_MARK = "?";
    public const string REGEX_WILD_CARDS_STAR = ".*";
    public const string REGEX_WILD_CARDS_QUESTION_MARK = ".";
    public const string REGEX_WILD_CARDS_LINE_START = "^";
    public const string REGEX_WILD_CARDS_ENCLOSE_WITH_LINE_START_AND_END = "{0}{1}$";
    public const string WIN_KEY_F1 = "F1";
    public const string TRACE_CONCEPT_DESKTOP_MANUAL_LINK_FILTERS = "filters.htm";
    public const string TEXT_OfflineFilter_Error_Title = "Offline filter";
    public const string TEXT_OfflineFilter_Error_Replace = "Each replace line needs the form text@replacement.";

    // texts of the file tab
    public const string TRACE_CONCEPT = "Trace Concept";
    public const string FILE = "File ";
    public const string CAN_NOT_BE_READ = " cannot be read.";
    public const string FILE_CONTENT_HAS_ILLEGAL_CHARACTERS = " has illegal characters.";
    public const string CAN_NOT_FIND = "Cannot find \"";
    public const string EDITOR_FIND_STRING_IN_EDITOR = "\" in the editor.";
    public const string SAVE_FILE_QUESTION_PREFIX = "Save changes to ";
    public const string SAVE_FILE_QUESTION = "?";
    public const string MODULE_ONLINE_NO_TRACING_FILES = "Online: no trace files";
    public const string LINE_SPACE = "Line ";
    public const string DELETE = "Delete";
    public const string TRACE_FILES = "trace files";
    public const string DEL_TRACE_FILES_IN_DIR = "Delete all trace files in ";
    public const string DEL_TRACE_FILES_NOT_SUCCESSFULL = "Not all trace files could be deleted.";
    public const string CRYPTO_DECRYPTRSA = "The key of the encrypted file could not be decrypted.";
    public const string CRYPTO_ERROR_DECRYPT = "Decryption error";
    public const string CONTEXT_CUT = "Cut";
    public const string CONTEXT_COPY = "Copy";
    public const string CONTEXT_PASTE = "Paste";
    public const string CONTEXT_TOGGLE_BOOKMARK = "Toggle bookmark";
    public const string CONTEXT_JUMP_TO_NEXT_BOOKMARK = "Jump to next bookmark";
    public const string CONTEXT_NORMAL = "Normal";
    public const string CONTEXT_ERROR = "Error";
    public const string CONTEXT_NOTE = "Note";

    /// <summary>
    /// Texts and registry names of the dialog that edits the Run menu. Each entry is a key
    /// REGISTRY_PATH_TRACE_CONCEPT + REGISTRY_PATH_TRACE_CONCEPT_RUN + menu name; the Run key lies
    /// beside the trace concept key, so it is not taken for a module.
    /// </summary>
    public static class Resources
    {
        public const string REGISTRY_PATH_TRACE_CONCEPT_RUN = @"Run\";
        public const string EXECUTABLE_PATH = "ExecutablePath";
        public const string WORKING_DIRECTORY = "WorkingDirectory";
        public const string ARGUMENTS = "Arguments";
        public const string EMPTY_STRING = "";
        public const string AMPERSAND = "&";
        public const string CULTURE_INFO_NAME_EN_EN = "en-US";
        public const string FormChangeExecutableInRunMenu_EditExecutable = "Edit executable";
        public const string FormChangeExecutableInRunMenu_DeleteExecutable = "Delete executable";
        public const string FormChangeExecutableInRunMenu_ChooseFile = "Choose file";
        public const string FormChangeExecutableInRunMenu_ExecutableFilesFilter = "Executable files (*.exe)|*.exe|All files (*.*)|*.*";
        public const string NO_MENU_NAME = "Please enter a menu name.";
        public const string NO_EXECUTABLE_PATH = "Please enter the path of the executable.";
        public const string MENU_NAME = "The menu name ";
        public const string ALREADY_IN_USE = " is already in use.";
        public const string MENU_ENTRY = "The menu entry ";
        public const string HAS_BEEN_REMOVED = " has been removed already.";
        public const string REALLY_WANT_TO_DELETE = "Do you really want to delete ";
        public const string DELETE = "?";
        public const string CANNOT_WRITE_TO_REGISTRY = "Cannot write to the registry key ";
        public const string EXPLAIN_WRITE_TO_REGISTRY = ". Administrator rights may be needed.";
        public const string CANNOT_DELETE_FROM_REGISTRY = "Cannot delete the registry key ";
        public const string EXPLAIN_DELETE_FROM_REGISTRY = ". Administrator rights may be needed.";
    }
}
