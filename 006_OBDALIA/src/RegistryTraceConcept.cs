/*
 * Reads and writes trace settings kept under HKEY_LOCAL_MACHINE for a set of traced modules. The
 * static discovery path builds one ModuleInfo per module key found: GetModuleInfoRegistryValues
 * fills it, recursing through CheckTraceLevelOnDimN when there is no single trace level, and
 * GetFullPathAndName then resolves its file path; the list is sorted at the end. Instance methods
 * work on the one module key given to the constructor and bracket each access with Acquire and
 * Release on a named Lock built from the module name. The remaining static helpers read, create
 * defaults for, or set values on the shared trace concept key.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Management;
using System.Drawing;
using System.Linq;
using System.Diagnostics.SymbolStore;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics.CodeAnalysis;

public class RegistryTraceConcept
{
    /// <summary>
    /// Used only to build the lock name, so every instance for the same module name builds the same
    /// lock name.
    /// </summary>
    private string moduleName;
    /// <summary>
    /// Key path relative to HKEY_LOCAL_MACHINE that every instance method opens.
    /// </summary>
    private string registryPathModule;
    public TRACE_LEVEL[] TRACE_LEVELs;
    /// <summary>
    /// Named lock taken around the module-key reads and writes of GetTraceLevelsFromRegistry,
    /// GetDWORDfromRegistry, SetDWORDinRegistry, GetStringFromRegistry and SetStringInRegistry.
    /// </summary>
    private Lock lockRegistryKeyTrace;
    /// <summary>
    /// One entry parsed by GetTraceLevelsFromRegistry from a single registry value.
    /// </summary>
    public struct TRACE_LEVEL
    {
        public string traceLevelName;          // identifier of the trace level
        public UInt32 traceLevel;              // value of bit for this identifier
        public string traceLevelDescription;   // description of trace level
    };
    
    public RegistryTraceConcept(string _moduleName, string _registryPathModule)
    {
        moduleName = _moduleName;
        registryPathModule = _registryPathModule;

        // CreateSubKey opens the key or creates it if absent, so the instance methods that only
        // open it (OpenSubKey) find it afterwards; the handle itself is not needed and is closed
        // at once.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(registryPathModule);

        if (myKey != null)
        {
            myKey.Close();
        }
       
        // Registrykey is required
        lockRegistryKeyTrace = new Lock(TraceConceptDefines.LOCK_NAME_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName + TraceConceptDefines.LOCK_NAME_SUFFIX);
    }

  	/// <summary>
  	/// Collects modules from three places in order: subkeys of the trace concept key, the same key
  	/// under Wow6432Node (64-bit processes only), and on-demand entries below the config key. For
  	/// each one the registry values are read first, because GetFullPathAndName needs the modulePath
  	/// they set; the running state comes from SharedMemory.
  	/// </summary>
  	public static List<TraceConceptDefines.ModuleInfo> GetModuleInfosFromRegistry(FormMain formMain)
  	{
		 List <TraceConceptDefines.ModuleInfo> moduleInfos = new List<TraceConceptDefines.ModuleInfo>();
		 // A missing key skips this section and the list may end up empty, never null.
		 RegistryKey myKey = Registry.LocalMachine.OpenSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);
        string[] keyNames;
		 
		 if (myKey != null)
		 {
    		 keyNames = myKey.GetSubKeyNames();
    		 myKey.Close();

    		 if (keyNames.GetLength(0) != 0)
    		 {
    			 foreach (string keyName in keyNames)
    			 {
    				 // The trace-levels subkey holds level definitions rather than a module, so it
    				 // is not listed.
    				 if (keyName != TraceConceptDefines.REGISTRY_KEY_TRACE_LEVELS)
    				 {
    					 TraceConceptDefines.ModuleInfo moduleInfo = new TraceConceptDefines.ModuleInfo();

    					 moduleInfo.moduleName = keyName;
                        moduleInfo.bWow64Module = false;
                        // The directory separator doubles as the registry path separator, giving a
                        // path relative to HKEY_LOCAL_MACHINE that GetModuleInfoRegistryValues
                        // opens again.
                        moduleInfo.registryPath = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Path.DirectorySeparatorChar + keyName;

    					 GetModuleInfoRegistryValues(ref moduleInfo, formMain);

    					 moduleInfo.bModuleRunning = SharedMemory.CheckModuleRunning(keyName);

    					 // returns full path AND NAME of the module
                        GetFullPathAndName(ref moduleInfo);

    					 moduleInfos.Add(moduleInfo);
    				}
    			}
            }
        }

        // on 64 bit system the 32 bit modules are located under the Wow6432Node
        if (IntPtr.Size != 4)
        {
            myKey = Registry.LocalMachine.OpenSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT_WOW6432NODE);

            if (myKey != null)
            {
                keyNames = myKey.GetSubKeyNames();
                myKey.Close();

                if (keyNames.GetLength(0) != 0)
                {
                    foreach (string keyName in keyNames)
                    {
                        if (keyName != TraceConceptDefines.REGISTRY_KEY_TRACE_LEVELS)
                        {
                            TraceConceptDefines.ModuleInfo moduleInfo = new TraceConceptDefines.ModuleInfo();

                            moduleInfo.moduleName = keyName;
                            // Marks the entry so GetModuleInfoRegistryValues appends the WOW64
                            // label to its verbose name.
                            moduleInfo.bWow64Module = true;
                            moduleInfo.registryPath = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT_WOW6432NODE + Path.DirectorySeparatorChar + keyName;

                            GetModuleInfoRegistryValues(ref moduleInfo, formMain);

                            moduleInfo.bModuleRunning = SharedMemory.CheckModuleRunning(keyName);

                            // returns full path AND NAME of the module
                            GetFullPathAndName(ref moduleInfo);

                            moduleInfos.Add(moduleInfo);
                        }
                    }
                }
            }
        }

        // Ondemand Tracing
        myKey = Registry.LocalMachine.OpenSubKey(PCMDefines.REGISTRY_SUBKEY_CONFIG);

        // Each config subkey counts only if its WITHOUT_PERF child exists, holds both a
        // company/department id and a module name, and the id equals this program's one.
        if (myKey != null)
        {
            keyNames = myKey.GetSubKeyNames();
            myKey.Close();

            if (keyNames.GetLength(0) != 0)
            {
                RegistryKey myKeyWithoutPerf;
                foreach (string keyName in keyNames)
                {
                    myKeyWithoutPerf = Registry.LocalMachine.OpenSubKey(PCMDefines.REGISTRY_SUBKEY_CONFIG + Path.DirectorySeparatorChar + keyName + Path.DirectorySeparatorChar + PCMDefines.REGISTRY_SUBKEY_WITHOUT_PERF);
                    
                    if (myKeyWithoutPerf != null)
                    {
                        string companyAndDepartmentID = (string)myKeyWithoutPerf.GetValue(PCMDefines.REGISTRY_VALUE_COMPANY_AND_DEPARTMENT_ID);
                        // Here the module name comes from a value, not from the subkey name, and
                        // it is also the name passed to the running check.
                        string moduleName = (string)myKeyWithoutPerf.GetValue(PCMDefines.REGISTRY_VALUE_MODULE_NAME);
                        myKeyWithoutPerf.Close();

                        if (companyAndDepartmentID != null && moduleName != null && companyAndDepartmentID == TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID)
                        {
                            TraceConceptDefines.ModuleInfo moduleInfo = new TraceConceptDefines.ModuleInfo();

                            moduleInfo.moduleName = moduleName;
                            moduleInfo.bWow64Module = false;
                            // The settings for on-demand entries live in the WITHOUT_PERF child,
                            // so that becomes the module's registry path.
                            moduleInfo.registryPath = PCMDefines.REGISTRY_SUBKEY_CONFIG + Path.DirectorySeparatorChar + keyName + Path.DirectorySeparatorChar + PCMDefines.REGISTRY_SUBKEY_WITHOUT_PERF;

                            GetModuleInfoRegistryValues(ref moduleInfo, formMain);

                            moduleInfo.bModuleRunning = SharedMemory.CheckModuleRunning(moduleName);
                                
                            // returns full path AND NAME of the module
                            GetFullPathAndName(ref moduleInfo);

                            moduleInfos.Add(moduleInfo);
                        }
                    }
                }
            }
        }
        
		  // SorterModuleInfo decides the final order; with zero or one entry there is nothing to
		  // sort.
		  if (moduleInfos.Count > 1)
		  {
			  SorterModuleInfo sorter = new SorterModuleInfo();
			  moduleInfos.Sort(sorter);
          }

        return moduleInfos;
    }

    /// <summary>
    /// Turns modulePath into a full file name in modulePathName: expands a leading
    /// environment-variable reference, prefixes the product directory when the path starts with a
    /// separator, appends the module name, then rewrites the Program Files markers. Errors in the
    /// expansion step are swallowed and the path is kept as it was.
    /// </summary>
    public static void GetFullPathAndName(ref TraceConceptDefines.ModuleInfo moduleInfo)
    {
        RegistryKey myKey = null;

        try
        {
            if (moduleInfo.modulePath.StartsWith(TraceConceptDefines.ENVIRONMENT_VARIABLE_INDICATOR))
            {
                // full path within environment variable ?
                string part = moduleInfo.modulePath;

                // The text up to and including the last indicator is taken as the variable
                // reference: for a path of the form indicator, VAR, indicator, then \bin, part
                // becomes that first reference, the lookup name is VAR, and it is replaced by the
                // variable's value.
                int index = part.LastIndexOf(TraceConceptDefines.ENVIRONMENT_VARIABLE_INDICATOR);
                part = part.Remove(index + 1);

                string env = Environment.GetEnvironmentVariable(part.Replace(TraceConceptDefines.ENVIRONMENT_VARIABLE_INDICATOR, ""));
                // An undefined variable yields null, and string.Replace with a null replacement
                // removes the reference instead of failing.
                moduleInfo.modulePath = moduleInfo.modulePath.Replace(part, env);
            }
        }
        catch (Exception)
        {
            // ignore
        }

        // A path that begins with a separator is treated as relative to the product directory read
        // from the registry; if that key is missing the path stays as it is.
        if (moduleInfo.modulePath.StartsWith(Path.DirectorySeparatorChar.ToString()))
        {
            // this is a relative path - need to obtain the product directory
            myKey = Registry.LocalMachine.OpenSubKey(TraceConceptDefines.REGISTRY_PATH_PRODUCT_DIR);

            if (myKey != null)
            {
                string ProductDir = Convert.ToString(myKey.GetValue(TraceConceptDefines.REGISTRY_VALUE_PRODUCT_DIR, 0));
                moduleInfo.modulePath = ProductDir + moduleInfo.modulePath;
                myKey.Close();
            }
        }

        moduleInfo.modulePathName = moduleInfo.modulePath + Path.DirectorySeparatorChar + moduleInfo.moduleName;

        // In a 64-bit process a path carrying the ProgramFiles_x86_ marker has both spelled-out
        // x86 forms mapped to ProgramFiles; after that, on any bitness, the bare marker is
        // removed, so the two replacements must run first.
        if (IntPtr.Size == 8 && moduleInfo.modulePathName.Contains(PCMDefines.ProgramFiles_x86_))
        {
            moduleInfo.modulePathName = moduleInfo.modulePathName.Replace(PCMDefines.ProgramFiles___x86___, PCMDefines.ProgramFiles);
            moduleInfo.modulePathName = moduleInfo.modulePathName.Replace(PCMDefines.ProgramFilesx86, PCMDefines.ProgramFiles);
        }

        moduleInfo.modulePathName = moduleInfo.modulePathName.Replace(PCMDefines.ProgramFiles_x86_, "");
    }
 
		/// <summary>
		/// Fills moduleInfo from the module's key, which is opened writable because the hidden and
		/// protected values may be rewritten or deleted. If the key cannot be opened, moduleInfo
		/// keeps whatever it had.
		/// </summary>
		public static void GetModuleInfoRegistryValues(ref TraceConceptDefines.ModuleInfo moduleInfo, FormMain formMain)
		{
        RegistryKey myKeyModulePathName;

        if ((myKeyModulePathName = Registry.LocalMachine.OpenSubKey(moduleInfo.registryPath, true)) != null)
        {
            // A missing trace level gives -1, which marks the module as using multi-dimension
            // levels below its TraceLevels subkey.
            moduleInfo.iTraceLevelDim1 = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL, -1);
            if (moduleInfo.iTraceLevelDim1 == -1)
            {
                // check for Tracelevel in dim N  
                CheckTraceLevelOnDimN(ref moduleInfo, moduleInfo.registryPath + Path.DirectorySeparatorChar + TraceConceptDefines.REGISTRY_KEY_TRACE_LEVELS);
            }
            // Missing switches default to 0 (off); FastFileTracingDefault instead defaults to
            // 65535, which means no default is stored.
            moduleInfo.iTraceToDbgPrint = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_DBGPRINT, 0);
            moduleInfo.iTraceToFile = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_FILE, 0);
            moduleInfo.iTraceToRingFile = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_RING_FILE, 0);
            moduleInfo.iTraceToCommonFile = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_COMMON_FILE, 0);
            moduleInfo.iTraceToTraceEngine = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_TO_TRACE_ENGINE, 0);
            moduleInfo.iTraceWithFunctionFileLineInformation = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION, 0);
            moduleInfo.iFastFileTracing = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_FAST_FILE_TRACING, 0);
            moduleInfo.iFastFileTracingDefault = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_FAST_FILE_TRACING_DEFAULT, 65535);
            moduleInfo.iStartupTraceLevel = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_LEVEL, 0);
            moduleInfo.iStartupTraceToFile = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_TO_FILE, 0);
            moduleInfo.iStartupTraceToRingFile = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_TO_RING_FILE, 0);
            moduleInfo.iStartupTraceToTraceEngine = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_TO_TRACE_ENGINE, 0);

            // Only DbgPrint, file, common file and trace engine count as a variant being on; the
            // ring file alone does not.
            bool bOneTraceVariantOn = ((moduleInfo.iTraceToDbgPrint != 0) || (moduleInfo.iTraceToFile != 0) || (moduleInfo.iTraceToCommonFile != 0) || (moduleInfo.iTraceToTraceEngine != 0));
            bool bStartupTraceDifferentToTraceLevel;

            // Example: default 1 and current 0 gives true; with the 65535 default this is always
            // false.
            bool bFastFileTracingSwitchedOff = ((moduleInfo.iFastFileTracingDefault != 65535) && (moduleInfo.iFastFileTracingDefault != moduleInfo.iFastFileTracing));

            if (moduleInfo.iTraceLevelDim1 != -1)
            {
                // no Dim N
                bStartupTraceDifferentToTraceLevel = ((((moduleInfo.iTraceLevelDim1 == 0) || (moduleInfo.iTraceLevelDim1 == moduleInfo.iStartupTraceLevel)) && ((moduleInfo.iTraceToFile == 0) || (moduleInfo.iTraceToFile == moduleInfo.iStartupTraceToFile)) &&
                                                     ((moduleInfo.iTraceToFile == 0) || (moduleInfo.iTraceToRingFile == moduleInfo.iStartupTraceToRingFile)) && ((moduleInfo.iTraceToCommonFile == 0) && (moduleInfo.iTraceToDbgPrint == 0)) &&
                                                     ((moduleInfo.iTraceToTraceEngine == 0) || (moduleInfo.iTraceToTraceEngine == moduleInfo.iStartupTraceToTraceEngine))) == false);
                // Tracing is reported as on only if the level is nonzero, some variant is on, and
                // the settings differ from startup or fast file tracing was switched off;
                // continuing the trace above with fast tracing unchanged gives false.
                moduleInfo.bTraceOn = (((moduleInfo.iTraceLevelDim1 != 0) && bOneTraceVariantOn && (bStartupTraceDifferentToTraceLevel || bFastFileTracingSwitchedOff)) == true);
            }
            else
            {
                // Same test as above, but the level comparison uses the two flags that
                // CheckTraceLevelOnDimN set from the leaf keys.
                bStartupTraceDifferentToTraceLevel = ((((moduleInfo.bIsTraceLevelOnDimN == false) || (moduleInfo.bIsTraceLevelDifferentToStartupTraceLevelDimN == false)) && ((moduleInfo.iTraceToFile == 0) || (moduleInfo.iTraceToFile == moduleInfo.iStartupTraceToFile)) &&
                                                     ((moduleInfo.iTraceToFile == 0) || (moduleInfo.iTraceToRingFile == moduleInfo.iStartupTraceToRingFile)) && ((moduleInfo.iTraceToCommonFile == 0) && (moduleInfo.iTraceToDbgPrint == 0)) &&
                                                     ((moduleInfo.iTraceToTraceEngine == 0) || (moduleInfo.iTraceToTraceEngine == moduleInfo.iStartupTraceToTraceEngine))) == false);
                moduleInfo.bTraceOn = (((moduleInfo.bIsTraceLevelOnDimN == true) && bOneTraceVariantOn && (bStartupTraceDifferentToTraceLevel || bFastFileTracingSwitchedOff)) == true);
            }
            moduleInfo.iModuleType = (int)myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_MODULE_TYPE, 0);
            // RegistryValueNA is the marker for a missing value; GetFullPathAndName works on
            // whatever text ends up here.
            moduleInfo.modulePath = Convert.ToString(myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_MODULE_PATH, PCMDefines.RegistryValueNA));
            moduleInfo.moduleVerboseName = Convert.ToString(myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_VERBOSE_NAME, PCMDefines.RegistryValueNA));
            
            if (moduleInfo.moduleVerboseName == PCMDefines.RegistryValueNA)
            {
                // Without a verbose name the module name is used, and in that case no WOW64 label
                // is appended.
                moduleInfo.moduleVerboseName = moduleInfo.moduleName; 
            }
            else 
            {
                // 32 bit modules on a 64 bit system get the WOW64 label appended
                if (moduleInfo.bWow64Module == true)
                    moduleInfo.moduleVerboseName = moduleInfo.moduleVerboseName + PCMDefines.WOW64Label;
            }

            // Only the presence of the value matters; its stored content is not read here.
            if (myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_KEY_HIDDEN_UI) != null)
            {
                moduleInfo.bTraceKeyHidden = true;
                if (formMain.bIsCustomerVersion == false)
                {
                    // if hidden key found, we set the entry - only from the officially signed version
                    moduleInfo.iTraceKeyHidden = GetCheckSumForTraceKeyHidden(moduleInfo.moduleName);
                    myKeyModulePathName.SetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_KEY_HIDDEN_UI, moduleInfo.iTraceKeyHidden, RegistryValueKind.DWord);
                }
            }
            else
            {
                moduleInfo.bTraceKeyHidden = false;
            }

            if (myKeyModulePathName.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_KEY_PROTECTED_UI) != null)
            {
                moduleInfo.bTraceKeyProtected = true;
                // Only module types 10 and above have the protected value rewritten or removed;
                // for lower types it is left as found.
                if (moduleInfo.iModuleType >= 10)
                {
                    if (formMain.validSecurityKeyFound)
                    {
                        moduleInfo.iTraceKeyProtected = GetCheckSumForTraceKeyProtected(moduleInfo.moduleName);
                        myKeyModulePathName.SetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_KEY_PROTECTED_UI, moduleInfo.iTraceKeyProtected, RegistryValueKind.DWord);
                    }
                    else
                    {
                        // Passing false means no exception if the value is already gone;
                        // bTraceKeyProtected still stays true for this call.
                        myKeyModulePathName.DeleteValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_KEY_PROTECTED_UI, false);
                    }
                }
            }
            else
            {
                moduleInfo.bTraceKeyProtected = false;
            }

            myKeyModulePathName.Close();
        }
    }

   	/// <summary>
   	/// Walks the tree below registryPathTraceLevels recursively and reads only leaf keys, those
   	/// without subkeys. The flags are only ever set to true, so one positive leaf level is enough
   	/// for bIsTraceLevelOnDimN, and one leaf whose level differs from its startup level is enough
   	/// for the other flag. Example: leaves (0, 0) and (3, 1) set both. A missing key does nothing.
   	/// </summary>
   	public static void CheckTraceLevelOnDimN(ref TraceConceptDefines.ModuleInfo moduleInfo, string registryPathTraceLevels)
		{
        RegistryKey myKeyModulePathTraceLevels;

        // open registry key for trace levels
        if ((myKeyModulePathTraceLevels = Registry.LocalMachine.OpenSubKey(registryPathTraceLevels)) != null)
        {
            string[] subkeyNames;
            subkeyNames = myKeyModulePathTraceLevels.GetSubKeyNames();

            if (subkeyNames.GetLength(0) == 0)
            {
                // no more subkeys

                int traceLevelDimN;
                int startupTraceLevel;
                traceLevelDimN = (int)myKeyModulePathTraceLevels.GetValue(TraceConceptDefines.REGISTRY_VALUE_TRACE_LEVEL, -1);
                startupTraceLevel = (int)myKeyModulePathTraceLevels.GetValue(TraceConceptDefines.REGISTRY_VALUE_STARTUP_TRACE_LEVEL, -1);
                myKeyModulePathTraceLevels.Close();

                // A leaf missing either value is ignored entirely.
                if ((traceLevelDimN != -1) && (startupTraceLevel != -1))
                {
                    // Only positive levels count; a DWORD with the top bit set is read as a
                    // negative int and does not set the flag.
                    if (traceLevelDimN > 0)
                    {
                        moduleInfo.bIsTraceLevelOnDimN = true;
                    }

                    if (traceLevelDimN != startupTraceLevel)
                    {
                        moduleInfo.bIsTraceLevelDifferentToStartupTraceLevelDimN = true;
                    }
                }
            }
            else
            {
                // Closed before recursing, so open handles do not pile up along deep paths.
                myKeyModulePathTraceLevels.Close();

                foreach (string keyName in subkeyNames)
                {
                    CheckTraceLevelOnDimN(ref moduleInfo, registryPathTraceLevels + Path.DirectorySeparatorChar + keyName);
                }
            }
        }
    }

    // values below the TraceConcept key in HKEY_LOCAL_MACHINE
    public static void GetSetBooleanValuesFromRegistry(string name, ref bool boolValue)
    {
        // If the value is missing, the caller's default is stored as DWORD 0 or 1; otherwise the
        // stored value replaces the caller's, with any nonzero number giving true.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);

        object valueObject = myKey.GetValue(name);
        if (valueObject == null)
        {
            myKey.SetValue(name, Convert.ToUInt32(boolValue), RegistryValueKind.DWord);
        }
        else
        {
            boolValue = Convert.ToBoolean(valueObject);
        }

        myKey.Close();
    }

    public static void GetSetStringValuesFromRegistry(string name, ref string stringValue)
    {
        // Same get-or-store-default pattern as the boolean variant, stored as a plain string.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);

        object valueObject = myKey.GetValue(name);
        if (valueObject == null)
        {
            myKey.SetValue(name, stringValue, RegistryValueKind.String);
        }
        else
        {
            stringValue = Convert.ToString(valueObject);
        }

        myKey.Close();
    }

    // value below the TraceConcept key
    public static void SetBooleanValuesInRegistry(string name, bool boolValue)
    {
        // Unlike the get-or-set helpers this only opens the key and does not create it.
        RegistryKey myKey = Registry.LocalMachine.OpenSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT, true);

        myKey.SetValue(name, Convert.ToUInt32(boolValue), RegistryValueKind.DWord);

        myKey.Close();
    }

    // value below the TraceConcept key in the Wow6432Node
    public static void SetBooleanValuesInRegistryWow6432(string name, bool boolValue)
    {
        // Writes to the Wow6432Node copy of the trace concept key by its explicit path.
        RegistryKey myKey = Registry.LocalMachine.OpenSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT_WOW6432NODE, true);

        myKey.SetValue(name, Convert.ToUInt32(boolValue), RegistryValueKind.DWord);

        myKey.Close();
    }

    /// <summary>
    /// Returns null when the value is absent; the key itself is created if needed.
    /// </summary>
    public static string[] GetMultiStringValuesFromRegistry(string name)
    {
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);

        string[] multiString = (string[])myKey.GetValue(name);

        myKey.Close();

        return multiString;
    }

    /// <summary>
    /// Stores at most maxCount entries: five items with maxCount 3 keep the first three. An empty
    /// array is stored as an empty multi-string, and SetValue infers the multi-string kind from the
    /// string array.
    /// </summary>
    public static void SetMultiStringValuesInRegistry(string name, string[] data, int maxCount)
    {
        string[] multiString;
        if (data.Length == 0)
        {
            multiString = data;
        }
        else
        {
            if (data.Length > maxCount)
            {
                // only maxcount allowed - too many gui extensions registered for that module !!!! This cannot happen since GUI must use SetMultiStringValuesInRegistryWithModulePath method !!
                multiString = new string[maxCount];
                for (int index = 0; index < maxCount; index++)
                {
                    multiString[index] = data[index];
                }
            }
            else
            {
                multiString = data;
            }
        }
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);
        myKey.SetValue(name, multiString);
        myKey.Close();
    }

    // value below the module key
    public string[] GetMultiStringValuesFromRegistryWithModulePath(string name)
    {
        // Same read as the static variant, but on this instance's module key.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(registryPathModule);

        string[] multiString = (string[])myKey.GetValue(name);

        myKey.Close();

        return multiString;
    }

    /// <summary>
    /// Same truncation as SetMultiStringValuesInRegistry, written to this instance's module key.
    /// </summary>
    public void SetMultiStringValuesInRegistryWithModulePath(string name, string[] data, int maxCount)
    {
		  string[] multiString;
		  if (data.Length == 0)
		  {
			  multiString = data;
		  }
		  else
		  {
			  if (data.Length > maxCount)
			  {
				  // only maxcount allowed - too many gui extensions registered for that module !!!!
				  multiString = new string[maxCount];
				  for (int index = 0; index < maxCount; index++)
				  {
					  multiString[index] = data[index];
				  }
			  }
			  else
			  {
				  multiString = data;
			  }
		  }
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(registryPathModule);
        myKey.SetValue(name, multiString);
        myKey.Close();
    }

   	/// <summary>
   	/// Returns null if the module key is missing, if it has no values, or if any matching value is
   	/// malformed; returns an empty array if no value name matches. Entries follow the order of
   	/// GetValueNames.
   	/// </summary>
   	public TRACE_LEVEL[] GetTraceLevelsFromRegistry()
		{
        RegistryKey myKeyModuleTraceLevels = null;
        string[] valueNames;
        TRACE_LEVEL[] traceLevels = null;

        // Held from before the key is opened until after it is closed, so each exit path reaches
        // the Release below.
        lockRegistryKeyTrace.Acquire();
        // open the module subkey
        myKeyModuleTraceLevels = Registry.LocalMachine.OpenSubKey(registryPathModule);

        if (myKeyModuleTraceLevels != null)
        {
            valueNames = myKeyModuleTraceLevels.GetValueNames();
            if (valueNames.GetLength(0) != 0)
            {
					int itemCount = 0;
					foreach (string valueName in valueNames)
					{
						// Contains is a substring test, so any value name that includes the marker
						// counts; the two loops must use the same test so the array is filled
						// exactly.
						if (valueName.Contains(PCMDefines.REGISTRY_VALUE_TRACE_LEVEL_NAME))
						{
							itemCount++;
						}
					}
					traceLevels = new TRACE_LEVEL[itemCount];
				
					// Reused as the write index for the second pass.
					itemCount = 0;
					foreach (string valueName in valueNames)
					{
						if (valueName.Contains(PCMDefines.REGISTRY_VALUE_TRACE_LEVEL_NAME))
						{
							// Each value has the form "name#hexbits#description", for example
							// "Init#0010#Start up" gives level 0x10. Any value not splitting into
							// exactly three parts, or whose bits are not hex, makes the whole result
							// null; a value that is not text never has three parts.
							string[] traceLevelInfo = Convert.ToString(myKeyModuleTraceLevels.GetValue(valueName))
							.Split(new char[] { '#' });

							if (traceLevelInfo.GetLength(0) != 3)
							{
								traceLevels = null;
								break;
							}

							traceLevels[itemCount].traceLevelName = traceLevelInfo[0];
							try
							{
								traceLevels[itemCount].traceLevel = Convert.ToUInt32(traceLevelInfo[1], 16);
							}
							catch (Exception)
							{
								traceLevels = null;
								break;
							}
							traceLevels[itemCount].traceLevelDescription = traceLevelInfo[2];

							itemCount++;
						}
					}
				}
			}

			if (myKeyModuleTraceLevels != null)
			{
				myKeyModuleTraceLevels.Close();
			}

			lockRegistryKeyTrace.Release();

			return traceLevels;
		}

    /// <summary>
    /// Returns 0 when the key or the value is missing. The DWORD comes back as an int and is
    /// reinterpreted: a stored -1 becomes 4294967295.
    /// </summary>
    public UInt32 GetDWORDfromRegistry(string valueName)
    {
        RegistryKey myKeyModule = null;

        lockRegistryKeyTrace.Acquire();
        myKeyModule = Registry.LocalMachine.OpenSubKey(registryPathModule);
        if (myKeyModule == null)
        {
            lockRegistryKeyTrace.Release();
            return 0;
        }
        int dwData = (int)myKeyModule.GetValue(valueName, 0);
        myKeyModule.Close();

        lockRegistryKeyTrace.Release();

        return (uint)dwData;
    }

    /// <summary>
    /// Returns without writing when the key is missing; it is not created here.
    /// </summary>
    public void SetDWORDinRegistry(string valueName, UInt32 data)
    {
        RegistryKey myKeyModule = null;

        lockRegistryKeyTrace.Acquire();
        myKeyModule = Registry.LocalMachine.OpenSubKey(registryPathModule, true);

        if (myKeyModule == null)
        {
            lockRegistryKeyTrace.Release();
            return;
        }

        // The unsigned-to-signed cast keeps the bit pattern, so 0x80000000 is stored as the same
        // 32 bits.
        int intData = (int)data;

        myKeyModule.SetValue(valueName, intData, RegistryValueKind.DWord);

        myKeyModule.Close();

        lockRegistryKeyTrace.Release();
    }

    // values below the TraceConcept key in HKEY_LOCAL_MACHINE
    public static void GetSetDWORDValuesFromRegistry(string name, ref UInt32 dwValue)
    {
        // Get-or-store-default for a DWORD on the shared trace concept key, same pattern as the
        // boolean variant.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);

        object valueObject = myKey.GetValue(name);
        if (valueObject == null)
        {
            myKey.SetValue(name, dwValue, RegistryValueKind.DWord);
        }
        else
        {
            dwValue = Convert.ToUInt32(valueObject);
        }

        myKey.Close();
    }

    public static void SetDWORDValuesFromRegistryStatic(string name, UInt32 dwValue)
    {
        // Writes the value unconditionally, creating the key if needed.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);
        if (myKey == null)
        {
            return;
        }

        myKey.SetValue(name, dwValue, RegistryValueKind.DWord);
        
        myKey.Close();
    }

    public static void SetStringValueInRegistryStatic(string name, string stringValue)
    {
        // Same as the DWORD setter, storing a string value.
        RegistryKey myKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);
        if (myKey == null)
        {
            return;
        }

        myKey.SetValue(name, stringValue, RegistryValueKind.String);

        myKey.Close();
    }

    /// <summary>
    /// Returns the RegistryValueNA marker when the key or the value is missing, so callers compare
    /// against that marker rather than null.
    /// </summary>
    public string GetStringFromRegistry(string valueName)
    {
        RegistryKey myKeyModule = null;

        lockRegistryKeyTrace.Acquire();
        myKeyModule = Registry.LocalMachine.OpenSubKey(registryPathModule);
        if (myKeyModule == null)
        {
            lockRegistryKeyTrace.Release();
            return PCMDefines.RegistryValueNA;
        }

        string stringValue = Convert.ToString(myKeyModule.GetValue(valueName, PCMDefines.RegistryValueNA));

        myKeyModule.Close();

        lockRegistryKeyTrace.Release();

        return stringValue;
    }

    public void SetStringInRegistry(string valueName, string stringData)
    {
        RegistryKey myKeyModule = null;

        lockRegistryKeyTrace.Acquire();
        // Returns without writing when the module key is missing.
        myKeyModule = Registry.LocalMachine.OpenSubKey(registryPathModule, true);

        if (myKeyModule == null)
        {
            lockRegistryKeyTrace.Release();
            return;
        }

        myKeyModule.SetValue(valueName, stringData, RegistryValueKind.String);

        myKeyModule.Close();

        lockRegistryKeyTrace.Release();
    }
   
    /// <summary>
    /// Adds the UTF-16 code units of the name and then 10: "AB" gives 65 + 66 + 10 = 141, and an
    /// empty name gives 10.
    /// </summary>
    public static UInt32 GetCheckSumForTraceKeyHidden(string moduleName)
    {
        UInt32 checkSum = 0;

        for (int idx = 0; idx < moduleName.Length; idx++)
        {
            checkSum += (UInt32)moduleName[idx];
        }

        checkSum += 10u;

        return checkSum;
    }

    /// <summary>
    /// Same character sum with a larger fixed offset: "AB" gives 131 + 240366 = 240497.
    /// </summary>
    public static UInt32 GetCheckSumForTraceKeyProtected(string moduleName)
    {
        UInt32 checkSum = 0;

        for (int idx = 0; idx < moduleName.Length; idx++)
        {
            checkSum += (UInt32)moduleName[idx];
        }

        checkSum += 240366u;

        return checkSum;
    }        
}
