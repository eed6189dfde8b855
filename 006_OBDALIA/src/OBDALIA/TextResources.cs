namespace OBDALIA
{
	/// <summary>
	/// Names and texts of the export of trace settings. The file is read back by
	/// FormImportTraceSettings, so the section headers, the separator, the hidden flag and the
	/// registry names are those of LanguageConsts, Res and TraceConceptDefines.
	/// </summary>
	public static class TextResources
	{
		public static string VersionSeparator() { return "."; }
		public static string Separator() { return ((char)9650).ToString(); }
		public static string LineTerminator() { return ""; }

		public static string TraceKeysSectionHeader() { return LanguageConsts.FILE_MARKER_CommonGlobalConcept; }
		public static string ModulesSectionHeader() { return LanguageConsts.FILE_MARKER_TRACE_MODULE_CONCEPT; }
		public static string GlobalTracesSectionHeader() { return LanguageConsts.FILE_MARKER_REGISTRY_PATH_CONCEPT; }
		public static string ExecutablesSectionHeader() { return LanguageConsts.FILE_MARKER_CommonModulesConcept; }

		// the common filter key
		public static string TraceConceptRoot() { return LanguageConsts.TOOL_MODULE_NAME; }
		public static string TraceConceptSubKey() { return LanguageConsts.TRACE_CONCEPT_NAME; }
		public static string TraceKeysValueName() { return TraceConceptDefines.TC_TRACE_TO_RING_FILE; }
		public static string TraceOnMPValueName() { return TraceConceptDefines.TC_INCLUDE_FILTER_ACTIVE; }
		public static string PathMPValueName() { return TraceConceptDefines.TC_INCLUDE_FILTER; }
		public static string TraceOnUMDValueName() { return TraceConceptDefines.TC_EXCLUDE_FILTER_ACTIVE; }
		public static string PathUMDValueName() { return TraceConceptDefines.TC_EXCLUDE_FILTER; }
		public static string TraceOnKMDValueName() { return TraceConceptDefines.TC_STOP_TRIGGER_ACTIVE; }
		public static string PathKMDValueName() { return TraceConceptDefines.TC_STOP_TRIGGER; }

		// the subject keys of a module, read as the import writes them
		public static string TraceKeysSubKey() { return TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT__LEVELS; }
		public static string RegistryPathSeparator() { return @"\"; }
		public static string PendingValueName() { return TraceConceptDefines.TRACE_LEVEL; }
		public static string TraceKeyHiddenText() { return "1"; }
		public static string TraceKeyVisibleText() { return "0"; }

		public static string ExportFileFilter() { return LanguageConsts.MESSAGE_IMPORT_SETTINGS_FILE_FILTER; }
		public static string ExportFileExtension() { return "tcs"; }
		public static string SaveErrorText() { return "The settings file cannot be written."; }
		public static string SaveErrorCaption() { return "Export trace settings"; }
		public static string ViewerProgram() { return "notepad.exe"; }
		public static string ViewerArguments() { return ""; }
	}
}
