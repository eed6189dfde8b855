/*
 * Builds a WinForms panel for one module's trace configuration and keeps three stores in step: the
 * registry, the module's shared-memory entry and the on-screen controls. The constructor derives
 * the registry paths from the given path and loads the stored values into the controls. It then
 * wires the checkbox handlers and starts a background thread that reloads the controls from the
 * registry every three seconds. Each handler writes its value to the registry first, then
 * read-modify-writes the open shared-memory entry, refreshes the path labels and logs the change
 * through FormMain. When the concept flag is set but FormMain found no valid key, the targets are
 * disabled and their registry values are zeroed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Xml;
using System.Threading;

/// <summary>
/// One instance serves one module. Close must be called to end the refresh thread, because Dispose
/// only releases designer components.
/// </summary>
public class TraceSettingsControl : UserControl
{
   /// <summary>
   /// Used only by ReStartLicenseMonitor, which loads the library at run time, looks up an export
   /// by name and frees the library after the call.
   /// </summary>
   [DllImport("kernel32.dll")]
   public static extern IntPtr LoadLibrary(string dllToLoad);

   [DllImport("kernel32.dll")]
   public static extern IntPtr GetProcAddress (IntPtr hModule,string procedureName);

   [DllImport("kernel32.dll")]
   public static extern bool FreeLibrary(IntPtr hModule);

   /// <summary>
   /// Shell export imported by ordinal 185 (SHMessageBoxCheck). It shows a message box with a
   /// "don't show again" option and stores the answer under pszRegVal. With PreserveSig false, a
   /// failing result surfaces as an exception, which OpenInformationWindow catches.
   /// </summary>
   [DllImport ("shlwapi.dll", EntryPoint = "#185", ExactSpelling = true, PreserveSig = false)]
   public static extern Int32 SHMessageBoxCheck(
      [In] IntPtr hwnd,
      [In] String pszText,
      [In] String pszTitle,
      [In] MessageBoxCheckFlags uType,
      [In] Int32 iDefault,
      [In] String pszRegVal);

       /// <summary>
       /// Win32 MessageBox style bits passed as uType to SHMessageBoxCheck; the enum names give
       /// their meanings.
       /// </summary>
       public enum MessageBoxCheckFlags : uint
   {
       MB_OK                   = 0x0,
       MB_OKCANCEL             = 0x1,
       MB_YESNO                = 0x4,
       MB_ICONHAND             = 0x10,
       MB_ICONQUESTION         = 0x20,
       MB_ICONEXCLAMATION      = 0x30,
       MB_ICONINFORMATION      = 0x40,
   }

   /// <summary>
   /// Stdcall signature of the export called by ReStartLicenseMonitor, which counts a return of 0
   /// as success.
   /// </summary>
   [UnmanagedFunctionPointer(CallingConvention.StdCall)]
   private delegate int s_DbgMonReStart(string clientPath, UInt32 param1, UInt32 param2);

   public const int TRC_CMD_FTW_RESET = 1;
   public const int TRC_RESULT_SUCCESS = 0;

   /// <summary>
   /// Four registry accessors. Module holds the target flags, TraceLevel holds the level bit mask,
   /// TraceLevels is the key the level list is read from, and Common is the shared common-tracing
   /// key used for the common ring-file flag.
   /// </summary>
   public RegistryTraceConcept registryTraceConceptToModule;
   public RegistryTraceConcept registryTraceConceptToTraceLevel;
   public RegistryTraceConcept registryTraceConceptToTraceLevels;
   public RegistryTraceConcept registryTraceConceptCommon;
   /// <summary>
   /// sharedMemory holds this module's live entry; sharedMemoryCommon holds the entry written only
   /// by the common ring-file handler.
   /// </summary>
   public SharedMemory         sharedMemory;
   public SharedMemory         sharedMemoryCommon;

   private FormMain            formMain                = null;
   private string              moduleName              = "";
   private string              moduleVerboseName       = "";
   private string              registryPathToModule    = "";
   private string              registryPathToTraceLevel= "";
   private string              registryPathToTraceLevels="";

   /// <summary>
   /// Level definitions read by FillListViewTraceLevels; null when the registry supplied none, and
   /// listViewTraceLevels_ItemChecked iterates it.
   /// </summary>
   public RegistryTraceConcept.TRACE_LEVEL[] TRACE_LEVELs = null;
   /// <summary>
   /// Raw solution value from the module key. InitializeControls handles 0–2 fully and 10–12 for
   /// debug output only, and leaves the controls unchanged for any other value.
   /// </summary>
   private UInt32      registrySolutionValue = 0;
   /// <summary>
   /// Both are filled by FormMain.GetModuleValueAndSubjectValueFromRegistryPath, only when the path
   /// contains the level marker; they stay 0 otherwise.
   /// </summary>
   private UInt32      registryModuleValue = 0;
   private UInt32      subjectValue = 0;
   private bool        bIsCustomerVersion = false;
   private bool        bIsConcept = false;
   /// <summary>
   /// Refresh thread and the delegate it marshals onto the UI thread; Close aborts the thread and
   /// clears the field.
   /// </summary>
   private Thread      updateWindow = null;
   public  UpdateWindow  updateWindowDelegate;
   /// <summary>
   /// Set to 1, 2 or 3 in the constructor from the shape of the registry path.
   /// SetTraceLevelInSharedMemoryAndModuleEntry writes levels into the entry only for 1.
   /// </summary>
   UInt32 solutionValue = 1;
   /// <summary>
   /// GetTraceConceptLicensePath fills these from HKLM and leaves them empty when a key or value is
   /// absent. cshpddbgmonnt is also the prefix for the XML file read by GetMonitorPath.
   /// </summary>
   private string cshpddbgmonnt = "";
   private string cshpddbgmonntdll = "";
   private string cshpddbgmondll = "";
   /// <summary>
   /// Starts at the resource default; GetMonitorPath overwrites it from XML and restores this
   /// default when no match is found. InfoPaths shows it as the blocked-windows link text.
   /// </summary>
   private string cshpddbgmonlicpath = Resources.TraceSettingsControl_000100;

   private System.ComponentModel.IContainer components = null;
   private System.Windows.Forms.GroupBox groupBoxTraceTargets;
   private System.Windows.Forms.CheckBox checkBoxToDbgPrint;
   private System.Windows.Forms.CheckBox checkBoxToCommonFile;
   private System.Windows.Forms.CheckBox checkBoxToFile;
   private System.Windows.Forms.CheckBox checkBoxToRingFile;
   private System.Windows.Forms.CheckBox checkBoxToCommonRingFile;
   public  System.Windows.Forms.ListView listViewTraceLevels;
   private System.Windows.Forms.Button buttonSelectAllTRC;
   private System.Windows.Forms.Button buttonDeselectAllTRC;
   private System.Windows.Forms.Label labelToFilePath;
   private System.Windows.Forms.LinkLabel linkLabelToFilePath;
   private System.Windows.Forms.GroupBox groupBoxTraceOptions;
   private System.Windows.Forms.CheckBox checkBoxTraceWithFunctionFileLineInformation;
   private System.Windows.Forms.Label labelToCommonFile;
   private System.Windows.Forms.LinkLabel linkLabelToDbgPrint;
   private System.Windows.Forms.Label labelToDbgPrint;
   private System.Windows.Forms.GroupBox groupBoxTracePaths;
   private System.Windows.Forms.GroupBox groupBoxTraceLevels;
   private System.Windows.Forms.CheckBox checkBoxShowIncopatibleWindows;
   private System.Windows.Forms.LinkLabel linkLabelBlockedWindows;
   private System.Windows.Forms.Label labelBlockedWindows;
   private System.Windows.Forms.CheckBox checkBoxFastFileWriter;

   /// <summary>
   /// Order matters. The controls are loaded before the CheckedChanged handlers are attached, so
   /// the initial load writes nothing back. GetTraceConceptLicensePath runs before GetMonitorPath
   /// because it supplies the folder prefix that GetMonitorPath reads from.
   /// </summary>
   public TraceSettingsControl(
      string _moduleName, 
      string _moduleVerboseName, 
      string _registryPath, 
      bool _bIsCustomerVersion, 
      FormMain _formMain)
   {
      InitializeComponent();

      this.moduleName = _moduleName;
      this.moduleVerboseName = _moduleVerboseName;
      this.bIsCustomerVersion = _bIsCustomerVersion;
      this.formMain = _formMain;

      // Without the marker, module and level share one key, and levels come from its LEVELS subkey
      // (solutionValue 1).
      if (!_registryPath.Contains(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT___)) // path does not containt ___ - we work with MODULE directly
      {
         this.registryPathToModule     = _registryPath;
         this.registryPathToTraceLevel = _registryPath;
         this.registryPathToTraceLevels= _registryPath + TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT__LEVELS;
         this.solutionValue = 1;
      }
      else
      {
         // With the marker, the module key is the text before the first occurrence of the marker,
         // and both level accessors use the full path. For example, a path "X" + marker + "Y"
         // gives the module path "X".
         this.registryPathToModule     = _registryPath.Remove(_registryPath.IndexOf(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT___));
         this.registryPathToTraceLevel = _registryPath;
         this.registryPathToTraceLevels= _registryPath;
         // A subject value of 0 selects solution 2; any other subject value selects solution 3.
         FormMain.GetModuleValueAndSubjectValueFromRegistryPath(this.registryPathToTraceLevels, ref this.registryModuleValue, ref this.subjectValue);
         if (this.subjectValue == 0)
         {
            this.solutionValue = 2;
         }
         else
         {
            this.solutionValue = 3;
         }
      }

      this.registryTraceConceptToModule       = new RegistryTraceConcept(this.moduleName, this.registryPathToModule);
      this.registryTraceConceptToTraceLevel   = new RegistryTraceConcept(this.moduleName, this.registryPathToTraceLevel);
      this.registryTraceConceptToTraceLevels  = new RegistryTraceConcept(this.moduleName, this.registryPathToTraceLevels);
      this.registryTraceConceptCommon         = new RegistryTraceConcept(TraceConceptDefines.TRACE_CONCEPT_MODULE_NAME, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.COMMON_TRACING);
      // Both values come from the module key. Convert.ToBoolean treats any non-zero DWORD as true.
      this.registrySolutionValue              = this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.SOLUTION_REGISTRY_VALUE_NAME);
      this.bIsConcept                         = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.USE_CONCEPTS));
      this.sharedMemory                       = new SharedMemory(this.moduleName);
      this.sharedMemoryCommon                 = new SharedMemory(TraceConceptDefines.TRACE_CONCEPT_MODULE_NAME);

      FillListViewTraceLevels();

      InitializeControls();
      GetTraceConceptLicensePath();

      // Fetches the monitor path only when the trace-engine box was loaded as checked;
      // GetMonitorPath may show a warning box here.
      if (this.checkBoxShowIncopatibleWindows.Checked == true)
      {
          this.linkLabelBlockedWindows.Text = GetMonitorPath();
      }

      InfoPaths();
      this.checkBoxToRingFile.CheckedChanged              += new EventHandler(checkBoxToRingFile_CheckedChanged);
      this.checkBoxToCommonRingFile.CheckedChanged        += new EventHandler(checkBoxToCommonRingFile_CheckedChanged);
      this.checkBoxToFile.CheckedChanged                  += new EventHandler(checkBoxToFile_CheckedChanged);
      this.checkBoxToDbgPrint.CheckedChanged              += new EventHandler(checkBoxToDbgPrint_CheckedChanged);
      this.checkBoxToCommonFile.CheckedChanged            += new EventHandler(checkBoxToCommonFile_CheckedChanged);
      this.checkBoxShowIncopatibleWindows.CheckedChanged  += new EventHandler(checkBoxShowIncopatibleWindows_CheckedChanged);
      this.checkBoxTraceWithFunctionFileLineInformation.CheckedChanged += new EventHandler(checkBoxTraceWithFunctionFileLineInformation_CheckedChanged);
      this.checkBoxFastFileWriter.CheckedChanged          += new EventHandler(checkBoxFastFileWriter_CheckedChanged);
      this.updateWindowDelegate                           = new UpdateWindow(RefreshControls);

      // Starts the refresh loop after every handler is attached. A later registry change that
      // flips a checkbox therefore fires its handler, which writes the value back and logs an
      // event.
      this.updateWindow = new Thread(new ThreadStart(this.UpdateWindowThread));
      this.updateWindow.Start();

      // Runs after InitializeControls has already applied the no-key lockout. This block also sets
      // whether the trace-engine box is usable: disabled for stored solution values of 10 (0x0A)
      // and above, enabled below that.
      if (this.bIsConcept == true && this.formMain.validSecurityKeyFound == false)
      {
         StopWorking();
         if (this.registrySolutionValue >= 0x0000000A)
         {
             this.checkBoxShowIncopatibleWindows.Enabled = false;
         }
         else 
         {
             this.checkBoxShowIncopatibleWindows.Enabled = true;
         }
      }
   }

   /// <summary>
   /// Aborts the refresh thread and waits for it to end; calling it again is harmless because the
   /// field is cleared. It always returns true.
   /// </summary>
   public bool Close()
   {
      if (this.updateWindow != null)
      {
          this.updateWindow.Abort();
          this.updateWindow.Join();
          this.updateWindow = null;
      }
      return true;
   }

   /// <summary>
   /// ThreadState.Running is zero, so the mask test is always zero and the loop ends only when
   /// Close aborts the thread. Invoke on a control blocks until InitializeControls has run on the
   /// UI thread.
   /// </summary>
   private void UpdateWindowThread()
   {
       while ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.Running) == 0)
       {
           System.Threading.Thread.Sleep(3000);

           checkBoxToCommonFile.Invoke(updateWindowDelegate);
       }
   }

   private void RefreshControls()
   {
      InitializeControls();
   }
 
   /// <summary>
   /// Rereads every shown option from the registry. Assigning Checked raises CheckedChanged only
   /// when the value actually changes.
   /// </summary>
   public   void InitializeControls()
   {
      if (this.registrySolutionValue <= 2)
      {
         // Concept mode without a key: StopWorking zeroes the values first, so the reads below
         // load them as unchecked.
         if (this.bIsConcept == true && this.formMain.validSecurityKeyFound == false)
         {
            StopWorking();
            this.checkBoxShowIncopatibleWindows.Enabled = true;
         }
         else
         {
            this.checkBoxToFile.Enabled                     = true;
            this.checkBoxToDbgPrint.Enabled                 = true;
            this.checkBoxToCommonFile.Enabled               = true;
            this.checkBoxTraceWithFunctionFileLineInformation.Enabled = true;
            this.checkBoxFastFileWriter.Enabled             = true;
            this.checkBoxShowIncopatibleWindows.Enabled     = true;
            this.labelToCommonFile.Visible                  = true;
         }
         this.checkBoxToDbgPrint.Checked                    = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_DBG_REGISTRY_VALUE_NAME));
         this.checkBoxToFile.Checked                        = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_FILE_REGISTRY_VALUE_NAME));
         // Ring-file options are usable only while their base file target is checked. Fast file
         // writing needs at least one of File or Common file.
         if (this.checkBoxToFile.Checked == true)
         {
            this.checkBoxToRingFile.Enabled = true;
         }
         else
         {
            this.checkBoxToRingFile.Enabled = false;
         }
         this.checkBoxToCommonFile.Checked                  = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_COMMON_FILE_REGISTRY_VALUE_NAME));
         if (this.checkBoxToCommonFile.Checked == true)
         {
            this.checkBoxToCommonRingFile.Enabled = true;
         }
         else
         {
            this.checkBoxToCommonRingFile.Enabled = false;
         }
         if ((this.checkBoxToFile.Checked == false) && (this.checkBoxToCommonFile.Checked == false))
         {
             this.checkBoxFastFileWriter.Enabled = false;
         }
         this.checkBoxToRingFile.Checked                    = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_RING_FILE_REGISTRY_VALUE_NAME));
         // The common ring flag is read from the common key, not from the module key like the
         // rest.
         this.checkBoxToCommonRingFile.Checked              = System.Convert.ToBoolean(this.registryTraceConceptCommon.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_RING_FILE_REGISTRY_VALUE_NAME));
         this.checkBoxShowIncopatibleWindows.Checked        = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_TRACE_ENGINE_REGISTRY_VALUE_NAME));
         this.checkBoxTraceWithFunctionFileLineInformation.Checked = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION_REGISTRY_VALUE_NAME));
         this.checkBoxFastFileWriter.Checked                = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.FAST_FILE_TRACING_REGISTRY_VALUE_NAME));
      }
      else if ((this.registrySolutionValue >= 10) && (this.registrySolutionValue <= 12))
      {
         if (this.bIsConcept == true && this.formMain.validSecurityKeyFound == false)
         {
            this.checkBoxToDbgPrint.Enabled     = false;
            this.registryTraceConceptToModule.SetDWORDinRegistry           (TraceConceptDefines.TRACE_TO_DBG_REGISTRY_VALUE_NAME, 0x00000000);
         }
         else
         {
            this.checkBoxToDbgPrint.Enabled     = true;
         }
         this.checkBoxToDbgPrint.Checked        = System.Convert.ToBoolean(this.registryTraceConceptToModule.GetDWORDfromRegistry(TraceConceptDefines.TRACE_TO_DBG_REGISTRY_VALUE_NAME));
      }
   }

   /// <summary>
   /// Pattern shared by the handlers below: write the registry, then, only if the shared entry
   /// opens, read it, change one field, write it back and close it. If the entry cannot be opened,
   /// only the registry changes.
   /// </summary>
   void checkBoxToDbgPrint_CheckedChanged(object sender, EventArgs e)
   {
      UInt32 u32Value = System.Convert.ToUInt32(this.checkBoxToDbgPrint.Checked);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_DBG_REGISTRY_VALUE_NAME, u32Value);
      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         moduleEntry.traceToDbgPrint = u32Value;
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
      InfoPaths();
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// File and Common file exclude each other. Checking File unchecks Common file, which runs that
   /// handler and writes 0 for it. Checking File also turns on fast writing, whose own handler
   /// persists it. The shared entry then takes File and fast-writing state together.
   /// </summary>
   void checkBoxToFile_CheckedChanged(object sender, EventArgs e)
   {
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_FILE_REGISTRY_VALUE_NAME, System.Convert.ToUInt32(this.checkBoxToFile.Checked));
      this.checkBoxToRingFile.Enabled  = this.checkBoxToFile.Checked ? true : false;
      if (this.checkBoxToFile.Checked == true)
      {
          OpenInformationWindow();
          this.checkBoxFastFileWriter.Enabled = true;
          this.checkBoxFastFileWriter.Checked = true;
          this.checkBoxToCommonRingFile.Enabled = false;
          this.checkBoxToCommonFile.Checked = false;
      }
      // Clearing the last file target also turns fast writing off, so the registry never keeps it
      // on without a file target.
      if ((this.checkBoxToFile.Checked == false) && (this.checkBoxToCommonFile.Checked == false))
      {
         this.checkBoxFastFileWriter.Enabled = false;
         this.checkBoxFastFileWriter.Checked = false;
      }

      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         moduleEntry.traceToFile          = System.Convert.ToUInt32(this.checkBoxToFile.Checked);
         // The first element of actualTraceFile and the stored line number are zeroed together
         // with the target change.
         moduleEntry.actualTraceFile[0]   = 0;
         moduleEntry.actualTraceLineNumber = 0;
         moduleEntry.fastFileTracing      = System.Convert.ToUInt32(this.checkBoxFastFileWriter.Checked);
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
      InfoPaths();
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   void checkBoxToRingFile_CheckedChanged(object sender, EventArgs e)
   {
      this.registryTraceConceptToModule.SetDWORDinRegistry         (TraceConceptDefines.TRACE_TO_RING_FILE_REGISTRY_VALUE_NAME, System.Convert.ToUInt32(this.checkBoxToRingFile.Checked));
      if (this.sharedMemory.OpenModuleEntry() == true)
      {
          TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
          moduleEntry.traceToRingFile      = System.Convert.ToUInt32(this.checkBoxToRingFile.Checked);
         moduleEntry.actualTraceFile[0]   = 0;
         moduleEntry.actualTraceLineNumber = 0;
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// Mirror of checkBoxToFile_CheckedChanged: checking Common file unchecks File and locks its
   /// ring option.
   /// </summary>
   void checkBoxToCommonFile_CheckedChanged(object sender, EventArgs e)
   {
       this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_COMMON_FILE_REGISTRY_VALUE_NAME, System.Convert.ToUInt32(this.checkBoxToCommonFile.Checked));
      this.checkBoxToCommonRingFile.Enabled  = this.checkBoxToCommonFile.Checked ? true : false;
      if (this.checkBoxToCommonFile.Checked == true)
      {
          OpenInformationWindow();
          this.checkBoxFastFileWriter.Enabled   = true;
          this.checkBoxFastFileWriter.Checked   = true;
          this.checkBoxToFile.Checked           = false;
          this.checkBoxToRingFile.Enabled       = false;
      }
      if ((this.checkBoxToFile.Checked == false) && (this.checkBoxToCommonFile.Checked == false))
      {
         this.checkBoxFastFileWriter.Enabled = false;
         this.checkBoxFastFileWriter.Checked = false;
      }

      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         moduleEntry.traceToCommonFile    = System.Convert.ToUInt32(this.checkBoxToCommonFile.Checked);
         moduleEntry.actualTraceFile[0]   = 0;
         moduleEntry.actualTraceLineNumber = 0;
         moduleEntry.fastFileTracing      = System.Convert.ToUInt32(this.checkBoxFastFileWriter.Checked);
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
      InfoPaths();
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// Writes to the common key and the common shared entry rather than the module's, yet it logs
   /// the change under this module's name.
   /// </summary>
   void checkBoxToCommonRingFile_CheckedChanged(object sender, EventArgs e)
   {
       this.registryTraceConceptCommon.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_RING_FILE_REGISTRY_VALUE_NAME, System.Convert.ToUInt32(this.checkBoxToCommonRingFile.Checked));
      if (this.sharedMemoryCommon.OpenCommonModuleEntry() == true)
      {
          TraceConceptDefines.TC_CommonModuleEntry moduleEntry = this.sharedMemoryCommon.GetCommonModuleEntry(true);
          moduleEntry.traceToRingFile      = System.Convert.ToUInt32(this.checkBoxToCommonRingFile.Checked);
         moduleEntry.actualTraceFile[0]   = 0;
         moduleEntry.actualTraceLineNumber = 0;
         this.sharedMemoryCommon.SetCommonModuleEntry(moduleEntry, true);
         this.sharedMemoryCommon.CloseCommonModuleEntry();
      }
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// Enabling the trace engine rereads the monitor path from XML before InfoPaths shows it. The
   /// return value is not used because the field already holds the result.
   /// </summary>
   void checkBoxShowIncopatibleWindows_CheckedChanged(object sender, EventArgs e)
   {
      UInt32 u32Value = System.Convert.ToUInt32(this.checkBoxShowIncopatibleWindows.Checked);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_TRACE_ENGINE_REGISTRY_VALUE_NAME, u32Value);
      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         moduleEntry.traceToTraceEngine   = u32Value;
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }

      if (u32Value > 0)
      {
         GetMonitorPath();
      }
      InfoPaths();
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   void checkBoxTraceWithFunctionFileLineInformation_CheckedChanged(object sender, EventArgs e)
   {
      UInt32 u32Value = System.Convert.ToUInt32(this.checkBoxTraceWithFunctionFileLineInformation.Checked);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION_REGISTRY_VALUE_NAME, u32Value);
      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         moduleEntry.traceWithFunctionFileLineInformation   = u32Value;
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// Unlike the other handlers, this one neither refreshes the paths nor logs; the file handlers
   /// that toggle it do both.
   /// </summary>
   void checkBoxFastFileWriter_CheckedChanged(object sender, EventArgs e)
   {
      UInt32 u32Value = System.Convert.ToUInt32(this.checkBoxFastFileWriter.Checked);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.FAST_FILE_TRACING_REGISTRY_VALUE_NAME, u32Value);
      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         moduleEntry.fastFileTracing   = u32Value;
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
   }

   /// <summary>
   /// Rebuilds the columns and items on each call. An item is checked when its bit appears in the
   /// stored mask. For example, a mask of 0x06 checks a level of 0x02 and leaves 0x08 unchecked.
   /// Tag holds the UInt32 bit that the check handler and Select all read back.
   /// </summary>
   public void FillListViewTraceLevels()
   {
      this.listViewTraceLevels.Clear();
      this.SuspendLayout();

      ColumnHeader col1 = new ColumnHeader();
      col1.Text = Resources.TraceSettingsControl_00001;
      col1.Width = 180;
      ColumnHeader col2 = new ColumnHeader();
      col2.Text = Resources.TraceSettingsControl_00002;
      col2.Width = 405;

      this.listViewTraceLevels.View = View.Details;
      this.listViewTraceLevels.CheckBoxes = true;
      this.listViewTraceLevels.Columns.AddRange(new ColumnHeader[] { col1, col2 });

      this.TRACE_LEVELs = this.registryTraceConceptToTraceLevels.GetTraceLevelsFromRegistry();
      // No level definitions: the list keeps only its columns and layout resumes without items.
      if (this.TRACE_LEVELs == null)
      {
         this.ResumeLayout(false);
         return;
      }

      UInt32 traceLevelsValue = this.registryTraceConceptToTraceLevel.GetDWORDfromRegistry(TraceConceptDefines.TRACE_LEVEL_REGISTRY_VALUE_NAME);
      foreach (RegistryTraceConcept.TRACE_LEVEL traceLevel in TRACE_LEVELs)
      {
         ListViewItem lvi = new ListViewItem(new string[] {traceLevel.traceLevelName, traceLevel.traceLevelDescription}, -1);
         lvi.Tag = traceLevel.traceLevel;
         lvi.Checked = false;

         if ((traceLevelsValue & traceLevel.traceLevel) > 0)
         {
            lvi.Checked = true;
         }
         else
         {
            lvi.Checked = false;
         }

         this.listViewTraceLevels.Items.Add(lvi);
      }

      this.ResumeLayout(false);
      this.PerformLayout();
   }

   /// <summary>
   /// Rereads the stored mask instead of rebuilding it from the list, then sets or clears only the
   /// toggled bit. For example, 0x05 with 0x02 checked gives 0x07, and 0x05 with 0x04 unchecked
   /// gives 0x01. The handler throws if TRACE_LEVELs is null.
   /// </summary>
   public void listViewTraceLevels_ItemChecked(object sender, ItemCheckedEventArgs e)
   {
      ListViewItem itm = e.Item;

      foreach (RegistryTraceConcept.TRACE_LEVEL traceLevel in this.TRACE_LEVELs)
      {
         if ((UInt32)itm.Tag == traceLevel.traceLevel)
         {
            UInt32 traceLevels = this.registryTraceConceptToTraceLevel.GetDWORDfromRegistry(TraceConceptDefines.TRACE_LEVEL_REGISTRY_VALUE_NAME);
            if (itm.Checked)
            {
               traceLevels = traceLevels | traceLevel.traceLevel; 
            }
            else
            {
               traceLevels = traceLevels & ~traceLevel.traceLevel; 
            }
            this.registryTraceConceptToTraceLevel.SetDWORDinRegistry(TraceConceptDefines.TRACE_LEVEL_REGISTRY_VALUE_NAME, traceLevels);
            this.SetTraceLevelInSharedMemoryAndModuleEntry(traceLevels);
            break;
         }
      }

      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// The mask is the OR of all item tags, so tags 0x1, 0x2 and 0x8 give 0xB; an empty list stores
   /// 0.
   /// </summary>
   private void buttonSelectAllTRC_Click(object sender, EventArgs e)
   {
      UInt32 local_traceLevelAll = 0;

      foreach (ListViewItem itm in listViewTraceLevels.Items)
      {
         itm.Checked = true;
         local_traceLevelAll = local_traceLevelAll | (UInt32)itm.Tag;
      }

      this.registryTraceConceptToTraceLevel.SetDWORDinRegistry(TraceConceptDefines.TRACE_LEVEL_REGISTRY_VALUE_NAME, local_traceLevelAll);
      this.SetTraceLevelInSharedMemoryAndModuleEntry(local_traceLevelAll);
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   private void buttonDeselectAllTRC_Click(object sender, EventArgs e)
   {
      foreach (ListViewItem itm in listViewTraceLevels.Items)
      {
         itm.Checked = false;
      }
      this.registryTraceConceptToTraceLevel.SetDWORDinRegistry(TraceConceptDefines.TRACE_LEVEL_REGISTRY_VALUE_NAME, 0);
      this.SetTraceLevelInSharedMemoryAndModuleEntry(0);
      this.formMain.LogEvent("The state for " + this.moduleName + " has changed.");
   }

   /// <summary>
   /// Hides every path label, then shows one per checked target. The Common file block runs after
   /// the File block, so if both are checked its label and path win.
   /// </summary>
   private void InfoPaths()
   {
      labelToDbgPrint.Visible = false;
      linkLabelToDbgPrint.Visible = false;
      labelToFilePath.Visible = false;
      linkLabelToFilePath.Visible = false;
      labelBlockedWindows.Visible = false;
      linkLabelBlockedWindows.Visible = false;


      if (this.checkBoxToFile.Checked == true)
      {
         labelToFilePath.Text = Resources.TraceSettingsControl_00003;
         labelToFilePath.Visible = true;
         linkLabelToFilePath.Visible = true;
         linkLabelToFilePath.Text = TraceConceptDefines.DIRECTORY_TRACE_PATH + Resources.TraceSettingsControl_00004 + this.moduleVerboseName;
      }
      if (this.checkBoxToCommonFile.Checked == true)
      {
         labelToFilePath.Text = Resources.TraceSettingsControl_00005;
         labelToFilePath.Visible = true;
         linkLabelToFilePath.Visible = true;
         linkLabelToFilePath.Text = TraceConceptDefines.DIRECTORY_TRACE_PATH + TraceConceptDefines.COMMON_CONFIG_PATH;
      }
      if (this.checkBoxToDbgPrint.Checked == true)
      {
          labelToDbgPrint.Text = Resources.TraceSettingsControl_00006;
          labelToDbgPrint.Visible = true;
          linkLabelToDbgPrint.Visible = true;
          linkLabelToDbgPrint.Text = TraceConceptDefines.DIRECTORY_TRACE_PATH + Resources.TraceSettingsControl_00015;
      }
      if (this.checkBoxShowIncopatibleWindows.Checked == true)
      {
         labelBlockedWindows.Text = Resources.TraceSettingsControl_00007;
         labelBlockedWindows.Visible = true;
         linkLabelBlockedWindows.Visible = true;
         linkLabelBlockedWindows.Text = this.cshpddbgmonlicpath;
      }
   }

   private void linkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
   {
      Process.Start("explorer.exe", " " + linkLabelToDbgPrint.Text);
   }

   private void linkLabelCommonLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
   {
      Process.Start("explorer.exe", " " + linkLabelToFilePath.Text);
   }

   /// <summary>
   /// Offers to restart the monitor and warns if that fails. Explorer opens on the path whether the
   /// user answers yes or no.
   /// </summary>
   private void linkLabelBlockedWindowsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
   {
      if (System.Windows.Forms.MessageBox.Show(Resources.TraceSettingsControl_00008, Resources.TraceSettingsControl_00009, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
         if (!ReStartLicenseMonitor())
         {
            System.Windows.Forms.MessageBox.Show(Resources.TraceSettingsControl_00010, Resources.TraceSettingsControl_00011, MessageBoxButtons.OK, MessageBoxIcon.Warning);
         }
      }

      Process.Start("explorer.exe", " " + linkLabelBlockedWindows.Text);
   }

   /// <summary>
   /// For solution 1, the level is stored in the module entry itself. Otherwise it goes through
   /// SetActualTraceLevelInSharedMemoryN with the module and subject values. The entry is written
   /// back in both cases.
   /// </summary>
   private void SetTraceLevelInSharedMemoryAndModuleEntry(UInt32 traceLevel)
   {
      if (this.sharedMemory.OpenModuleEntry() == true)
      {
         TraceConceptDefines.TC_ModuleEntry moduleEntry = this.sharedMemory.GetModuleEntry(true);
         if (this.solutionValue == 1)
         {
            moduleEntry.traceLevel = traceLevel;
         }
         else
         {
            this.sharedMemory.SetActualTraceLevelInSharedMemoryN(traceLevel, this.registryModuleValue, this.subjectValue);
         }
         this.sharedMemory.SetModuleEntry(moduleEntry, true);
         this.sharedMemory.CloseModuleEntry();
      }
   }

   /// <summary>
   /// Disables the debug, File, Common file, function/file/line and fast-writer boxes and zeroes
   /// those six registry values, including the ring flag. The shared-memory entry is not touched.
   /// </summary>
   private void StopWorking()
   {
      this.checkBoxToFile.Enabled = false;
      this.checkBoxToDbgPrint.Enabled = false;
      this.checkBoxToCommonFile.Enabled = false;
      this.checkBoxTraceWithFunctionFileLineInformation.Enabled = false;
      this.checkBoxFastFileWriter.Enabled = false;
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_DBG_REGISTRY_VALUE_NAME, 0);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_COMMON_FILE_REGISTRY_VALUE_NAME, 0);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_FILE_REGISTRY_VALUE_NAME, 0);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_RING_FILE_REGISTRY_VALUE_NAME, 0);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.TRACE_WITH_FUNCTION_FILE_LINE_INFORMATION_REGISTRY_VALUE_NAME, 0);
      this.registryTraceConceptToModule.SetDWORDinRegistry(TraceConceptDefines.FAST_FILE_TRACING_REGISTRY_VALUE_NAME, 0);
   }

   /// <summary>
   /// Returns true only when the library loads, the export is found and it returns 0. The library
   /// is freed after the call whenever it was loaded.
   /// </summary>
   private bool ReStartLicenseMonitor()
   {
      bool bReturnValue       = false;
      IntPtr ptrLibraryHandle = IntPtr.Zero;

      ptrLibraryHandle = LoadLibrary(cshpddbgmonntdll);
      if (ptrLibraryHandle != IntPtr.Zero)
      {
         IntPtr funcHandle = GetProcAddress(ptrLibraryHandle, Resources.TraceSettingsControl_000087);
         if (funcHandle != IntPtr.Zero)
         {
            s_DbgMonReStart del = (s_DbgMonReStart)Marshal.GetDelegateForFunctionPointer(funcHandle, typeof(s_DbgMonReStart));
            if (del(cshpddbgmondll, 1, 1) == 0)
            {
               bReturnValue = true;
            }
         }
      }

      if (ptrLibraryHandle != IntPtr.Zero)
      {
         FreeLibrary(ptrLibraryHandle);
      }

      return bReturnValue;
   }

   /// <summary>
   /// Each missing key or value returns early and leaves the remaining fields as they were. The
   /// library suffix is chosen by pointer size: 8 bytes means a 64-bit process.
   /// </summary>
   private void GetTraceConceptLicensePath()
   {
      Microsoft.Win32.RegistryKey rkey   = null;
      rkey                               = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.TraceSettingsControl_000088);
      if (rkey == null)
      {
         return;
      }
      object value = rkey.GetValue(Resources.TraceSettingsControl_000089);
      rkey.Close();

      if (value == null)
      {
         return;
      }
      this.cshpddbgmonnt = System.Convert.ToString(value);
      if (IntPtr.Size == 8)
      {
         this.cshpddbgmonntdll = this.cshpddbgmonnt + Resources.TraceSettingsControl_000090;
      }
      else
      {
         this.cshpddbgmonntdll = this.cshpddbgmonnt + Resources.TraceSettingsControl_000091;
      }

      rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.TraceSettingsControl_000092);
      if (rkey == null)
      {
         return;
      }
      value = rkey.GetValue(Resources.TraceSettingsControl_000093);
      rkey.Close();
      if (value == null)
      {
         return;
      }
      this.cshpddbgmondll = System.Convert.ToString(value) + Resources.TraceSettingsControl_000094;
   }

   /// <summary>
   /// Stops at the first element with the matching name and attribute value; if that element lacks
   /// the second attribute, the search fails. A null XmlResolver stops external resources from
   /// being fetched. Read errors are swallowed and count as not found, which restores the default
   /// path and shows a warning.
   /// </summary>
   private string GetMonitorPath()
   {
      XmlTextReader textReader = null;
      bool bIsFound = false;

      try
      {
         textReader = new XmlTextReader(this.cshpddbgmonnt + Resources.TraceSettingsControl_000095);
         textReader.XmlResolver = null;
         while (textReader.Read())
         {
            if (textReader.NodeType == XmlNodeType.Element)
            {
               if (textReader.Name == Resources.TraceSettingsControl_000096)
               {
                  String strValue = textReader.GetAttribute(Resources.TraceSettingsControl_000097);
                  if (strValue != null)
                  {
                     if (strValue == Resources.TraceSettingsControl_000098)
                     {
                        strValue = textReader.GetAttribute(Resources.TraceSettingsControl_000099);
                        if (strValue == null)
                        {
                           break;
                        }
                        this.cshpddbgmonlicpath = strValue;
                        bIsFound = true;
                        break;
                     }
                  }
               }
            }
         }
      }
      catch (System.Exception)
      {
      }

      if (bIsFound == false)
      {
         this.cshpddbgmonlicpath = Resources.TraceSettingsControl_000100;
         MessageBox.Show(Resources.TraceSettingsControl_000101, Resources.TraceSettingsControl_000102, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      return this.cshpddbgmonlicpath;
   }

   /// <summary>
   /// Exceptions from the shell call are ignored, so a failure only skips the notice.
   /// </summary>
   private void OpenInformationWindow()
   {
      string strMessageText = Resources.TraceSettingsControl_00012;
      try
      {
         TraceSettingsControl.SHMessageBoxCheck(this.Handle, strMessageText, Resources.TraceSettingsControl_00013, MessageBoxCheckFlags.MB_ICONINFORMATION, 0, Resources.TraceSettingsControl_00014);
      }
      catch (System.Exception)
      {

      }
   }

   /// <summary>
   /// Does not stop the refresh thread; Close does that.
   /// </summary>
   protected override void Dispose(bool disposing)
   {
      if (disposing && (this.components != null))
      {
         this.components.Dispose();
      }
      base.Dispose(disposing);
   }

   /// <summary>
   /// Every target and option checkbox starts disabled and every path label starts hidden.
   /// InitializeControls and InfoPaths change their state after construction.
   /// </summary>
   private void InitializeComponent()
   {
      this.groupBoxTraceTargets = new System.Windows.Forms.GroupBox();
      this.checkBoxShowIncopatibleWindows = new System.Windows.Forms.CheckBox();
      this.checkBoxToCommonRingFile = new System.Windows.Forms.CheckBox();
      this.checkBoxToRingFile = new System.Windows.Forms.CheckBox();
      this.checkBoxToCommonFile = new System.Windows.Forms.CheckBox();
      this.checkBoxToFile = new System.Windows.Forms.CheckBox();
      this.checkBoxToDbgPrint = new System.Windows.Forms.CheckBox();
      this.listViewTraceLevels = new System.Windows.Forms.ListView();
      this.buttonSelectAllTRC = new System.Windows.Forms.Button();
      this.buttonDeselectAllTRC = new System.Windows.Forms.Button();
      this.labelToFilePath = new System.Windows.Forms.Label();
      this.linkLabelToFilePath = new System.Windows.Forms.LinkLabel();
      this.groupBoxTraceOptions = new System.Windows.Forms.GroupBox();
      this.checkBoxFastFileWriter = new System.Windows.Forms.CheckBox();
      this.labelToCommonFile = new System.Windows.Forms.Label();
      this.checkBoxTraceWithFunctionFileLineInformation = new System.Windows.Forms.CheckBox();
      this.linkLabelToDbgPrint = new System.Windows.Forms.LinkLabel();
      this.labelToDbgPrint = new System.Windows.Forms.Label();
      this.groupBoxTracePaths = new System.Windows.Forms.GroupBox();
      this.linkLabelBlockedWindows = new System.Windows.Forms.LinkLabel();
      this.labelBlockedWindows = new System.Windows.Forms.Label();
      this.groupBoxTraceLevels = new System.Windows.Forms.GroupBox();
      this.groupBoxTraceTargets.SuspendLayout();
      this.groupBoxTraceOptions.SuspendLayout();
      this.groupBoxTracePaths.SuspendLayout();
      this.groupBoxTraceLevels.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxTraceTargets
      // 
      this.groupBoxTraceTargets.Controls.Add(this.checkBoxShowIncopatibleWindows);
      this.groupBoxTraceTargets.Controls.Add(this.checkBoxToCommonRingFile);
      this.groupBoxTraceTargets.Controls.Add(this.checkBoxToRingFile);
      this.groupBoxTraceTargets.Controls.Add(this.checkBoxToCommonFile);
      this.groupBoxTraceTargets.Controls.Add(this.checkBoxToFile);
      this.groupBoxTraceTargets.Controls.Add(this.checkBoxToDbgPrint);
      this.groupBoxTraceTargets.Location = new System.Drawing.Point(20, 20);
      this.groupBoxTraceTargets.Name = "groupBoxTraceTargets";
      this.groupBoxTraceTargets.Size = new System.Drawing.Size(310, 98);
      this.groupBoxTraceTargets.TabIndex = 0;
      this.groupBoxTraceTargets.TabStop = false;
      this.groupBoxTraceTargets.Text = "Trace targets";
      // 
      // checkBoxShowIncopatibleWindows
      // 
      this.checkBoxShowIncopatibleWindows.AutoSize = true;
      this.checkBoxShowIncopatibleWindows.Enabled = false;
      this.checkBoxShowIncopatibleWindows.Location = new System.Drawing.Point(148, 26);
      this.checkBoxShowIncopatibleWindows.Name = "checkBoxShowIncopatibleWindows";
      this.checkBoxShowIncopatibleWindows.Size = new System.Drawing.Size(87, 17);
      this.checkBoxShowIncopatibleWindows.TabIndex = 1;
      this.checkBoxShowIncopatibleWindows.Text = "Trace engine";
      this.checkBoxShowIncopatibleWindows.UseVisualStyleBackColor = true;
      // 
      // checkBoxToCommonRingFile
      // 
      this.checkBoxToCommonRingFile.AutoSize = true;
      this.checkBoxToCommonRingFile.Enabled = false;
      this.checkBoxToCommonRingFile.Location = new System.Drawing.Point(148, 71);
      this.checkBoxToCommonRingFile.Name = "checkBoxToCommonRingFile";
      this.checkBoxToCommonRingFile.Size = new System.Drawing.Size(153, 17);
      this.checkBoxToCommonRingFile.TabIndex = 5;
      this.checkBoxToCommonRingFile.Text = "Common file as ring file";
      this.checkBoxToCommonRingFile.UseVisualStyleBackColor = true;
      // 
      // checkBoxToRingFile
      // 
      this.checkBoxToRingFile.AutoSize = true;
      this.checkBoxToRingFile.Enabled = false;
      this.checkBoxToRingFile.Location = new System.Drawing.Point(148, 48);
      this.checkBoxToRingFile.Name = "checkBoxToRingFile";
      this.checkBoxToRingFile.Size = new System.Drawing.Size(110, 17);
      this.checkBoxToRingFile.TabIndex = 3;
      this.checkBoxToRingFile.Text = "File as ring file";
      this.checkBoxToRingFile.UseVisualStyleBackColor = true;
      // 
      // checkBoxToCommonFile
      // 
      this.checkBoxToCommonFile.AutoSize = true;
      this.checkBoxToCommonFile.Enabled = false;
      this.checkBoxToCommonFile.Location = new System.Drawing.Point(13, 71);
      this.checkBoxToCommonFile.Name = "checkBoxToCommonFile";
      this.checkBoxToCommonFile.Size = new System.Drawing.Size(86, 17);
      this.checkBoxToCommonFile.TabIndex = 4;
      this.checkBoxToCommonFile.Text = "Common file";
      this.checkBoxToCommonFile.UseVisualStyleBackColor = true;
      // 
      // checkBoxToFile
      // 
      this.checkBoxToFile.AutoSize = true;
      this.checkBoxToFile.Enabled = false;
      this.checkBoxToFile.Location = new System.Drawing.Point(13, 48);
      this.checkBoxToFile.Name = "checkBoxToFile";
      this.checkBoxToFile.Size = new System.Drawing.Size(42, 17);
      this.checkBoxToFile.TabIndex = 2;
      this.checkBoxToFile.Text = "File";
      this.checkBoxToFile.UseVisualStyleBackColor = true;
      // 
      // checkBoxToDbgPrint
      // 
      this.checkBoxToDbgPrint.AutoSize = true;
      this.checkBoxToDbgPrint.Enabled = false;
      this.checkBoxToDbgPrint.Location = new System.Drawing.Point(13, 26);
      this.checkBoxToDbgPrint.Name = "checkBoxToDbgPrint";
      this.checkBoxToDbgPrint.Size = new System.Drawing.Size(128, 17);
      this.checkBoxToDbgPrint.TabIndex = 0;
      this.checkBoxToDbgPrint.Text = "Debug output";
      this.checkBoxToDbgPrint.UseVisualStyleBackColor = true;
      // 
      // listViewTraceLevels
      // 
      this.listViewTraceLevels.Location = new System.Drawing.Point(27, 52);
      this.listViewTraceLevels.Name = "listViewTraceLevels";
      this.listViewTraceLevels.Size = new System.Drawing.Size(610, 390);
      this.listViewTraceLevels.TabIndex = 2;
      this.listViewTraceLevels.UseCompatibleStateImageBehavior = false;
      // 
      // buttonSelectAllTRC
      // 
      this.buttonSelectAllTRC.Location = new System.Drawing.Point(87, 19);
      this.buttonSelectAllTRC.Name = "buttonSelectAllTRC";
      this.buttonSelectAllTRC.Size = new System.Drawing.Size(75, 24);
      this.buttonSelectAllTRC.TabIndex = 0;
      this.buttonSelectAllTRC.Text = "Select all";
      this.buttonSelectAllTRC.UseVisualStyleBackColor = true;
      this.buttonSelectAllTRC.Click += new System.EventHandler(this.buttonSelectAllTRC_Click);
      // 
      // buttonDeselectAllTRC
      // 
      this.buttonDeselectAllTRC.Location = new System.Drawing.Point(187, 19);
      this.buttonDeselectAllTRC.Name = "buttonDeselectAllTRC";
      this.buttonDeselectAllTRC.Size = new System.Drawing.Size(75, 24);
      this.buttonDeselectAllTRC.TabIndex = 1;
      this.buttonDeselectAllTRC.Text = "Deselect all";
      this.buttonDeselectAllTRC.UseVisualStyleBackColor = true;
      this.buttonDeselectAllTRC.Click += new System.EventHandler(this.buttonDeselectAllTRC_Click);
      // 
      // labelToFilePath
      // 
      this.labelToFilePath.AutoSize = true;
      this.labelToFilePath.Location = new System.Drawing.Point(10, 60);
      this.labelToFilePath.Name = "labelToFilePath";
      this.labelToFilePath.Size = new System.Drawing.Size(101, 13);
      this.labelToFilePath.TabIndex = 2;
      this.labelToFilePath.Text = Resources.TraceSettingsControl_00003;
      this.labelToFilePath.Visible = false;
      // 
      // linkLabelToFilePath
      // 
      this.linkLabelToFilePath.AutoSize = true;
      this.linkLabelToFilePath.Location = new System.Drawing.Point(10, 77);
      this.linkLabelToFilePath.Name = "linkLabelToFilePath";
      this.linkLabelToFilePath.Size = new System.Drawing.Size(35, 13);
      this.linkLabelToFilePath.TabIndex = 3;
      this.linkLabelToFilePath.TabStop = true;
      this.linkLabelToFilePath.Text = "path";
      this.linkLabelToFilePath.Visible = false;
      this.linkLabelToFilePath.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCommonLinkClicked);
      // 
      // groupBoxTraceOptions
      // 
      this.groupBoxTraceOptions.Controls.Add(this.checkBoxFastFileWriter);
      this.groupBoxTraceOptions.Controls.Add(this.labelToCommonFile);
      this.groupBoxTraceOptions.Controls.Add(this.checkBoxTraceWithFunctionFileLineInformation);
      this.groupBoxTraceOptions.Location = new System.Drawing.Point(350, 20);
      this.groupBoxTraceOptions.Name = "groupBoxTraceOptions";
      this.groupBoxTraceOptions.Size = new System.Drawing.Size(331, 98);
      this.groupBoxTraceOptions.TabIndex = 1;
      this.groupBoxTraceOptions.TabStop = false;
      this.groupBoxTraceOptions.Text = "Trace options";
      // 
      // checkBoxFastFileWriter
      // 
      this.checkBoxFastFileWriter.AutoSize = true;
      this.checkBoxFastFileWriter.Enabled = false;
      this.checkBoxFastFileWriter.Location = new System.Drawing.Point(13, 71);
      this.checkBoxFastFileWriter.Name = "checkBoxFastFileWriter";
      this.checkBoxFastFileWriter.Size = new System.Drawing.Size(155, 17);
      this.checkBoxFastFileWriter.TabIndex = 2;
      this.checkBoxFastFileWriter.Text = "Fast file writer";
      this.checkBoxFastFileWriter.UseVisualStyleBackColor = true;
      // 
      // labelToCommonFile
      // 
      this.labelToCommonFile.AutoSize = true;
      this.labelToCommonFile.Location = new System.Drawing.Point(31, 46);
      this.labelToCommonFile.Name = "labelToCommonFile";
      this.labelToCommonFile.Size = new System.Drawing.Size(169, 13);
      this.labelToCommonFile.TabIndex = 1;
      this.labelToCommonFile.Text = "(increases the trace size)";
      this.labelToCommonFile.Visible = false;
      // 
      // checkBoxTraceWithFunctionFileLineInformation
      // 
      this.checkBoxTraceWithFunctionFileLineInformation.AutoSize = true;
      this.checkBoxTraceWithFunctionFileLineInformation.Enabled = false;
      this.checkBoxTraceWithFunctionFileLineInformation.Location = new System.Drawing.Point(13, 26);
      this.checkBoxTraceWithFunctionFileLineInformation.Name = "checkBoxTraceWithFunctionFileLineInformation";
      this.checkBoxTraceWithFunctionFileLineInformation.Size = new System.Drawing.Size(299, 17);
      this.checkBoxTraceWithFunctionFileLineInformation.TabIndex = 0;
      this.checkBoxTraceWithFunctionFileLineInformation.Text = "Trace with function, file and line information";
      this.checkBoxTraceWithFunctionFileLineInformation.UseVisualStyleBackColor = true;
      // 
      // linkLabelToDbgPrint
      // 
      this.linkLabelToDbgPrint.AutoSize = true;
      this.linkLabelToDbgPrint.Location = new System.Drawing.Point(10, 38);
      this.linkLabelToDbgPrint.Name = "linkLabelToDbgPrint";
      this.linkLabelToDbgPrint.Size = new System.Drawing.Size(35, 13);
      this.linkLabelToDbgPrint.TabIndex = 1;
      this.linkLabelToDbgPrint.TabStop = true;
      this.linkLabelToDbgPrint.Text = "path";
      this.linkLabelToDbgPrint.Visible = false;
      this.linkLabelToDbgPrint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLinkClicked);
      // 
      // labelToDbgPrint
      // 
      this.labelToDbgPrint.AutoSize = true;
      this.labelToDbgPrint.Location = new System.Drawing.Point(10, 22);
      this.labelToDbgPrint.Name = "labelToDbgPrint";
      this.labelToDbgPrint.Size = new System.Drawing.Size(187, 13);
      this.labelToDbgPrint.TabIndex = 0;
      this.labelToDbgPrint.Text = Resources.TraceSettingsControl_00006;
      this.labelToDbgPrint.Visible = false;
      // 
      // groupBoxTracePaths
      // 
      this.groupBoxTracePaths.Controls.Add(this.linkLabelBlockedWindows);
      this.groupBoxTracePaths.Controls.Add(this.labelBlockedWindows);
      this.groupBoxTracePaths.Controls.Add(this.linkLabelToDbgPrint);
      this.groupBoxTracePaths.Controls.Add(this.labelToDbgPrint);
      this.groupBoxTracePaths.Controls.Add(this.linkLabelToFilePath);
      this.groupBoxTracePaths.Controls.Add(this.labelToFilePath);
      this.groupBoxTracePaths.Location = new System.Drawing.Point(20, 134);
      this.groupBoxTracePaths.Name = "groupBoxTracePaths";
      this.groupBoxTracePaths.Size = new System.Drawing.Size(661, 141);
      this.groupBoxTracePaths.TabIndex = 2;
      this.groupBoxTracePaths.TabStop = false;
      this.groupBoxTracePaths.Text = "Trace paths";
      // 
      // linkLabelBlockedWindows
      // 
      this.linkLabelBlockedWindows.AutoSize = true;
      this.linkLabelBlockedWindows.Location = new System.Drawing.Point(10, 114);
      this.linkLabelBlockedWindows.Name = "linkLabelBlockedWindows";
      this.linkLabelBlockedWindows.Size = new System.Drawing.Size(35, 13);
      this.linkLabelBlockedWindows.TabIndex = 5;
      this.linkLabelBlockedWindows.TabStop = true;
      this.linkLabelBlockedWindows.Text = "path";
      this.linkLabelBlockedWindows.Visible = false;
      this.linkLabelBlockedWindows.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelBlockedWindowsLinkClicked);
      // 
      // labelBlockedWindows
      // 
      this.labelBlockedWindows.AutoSize = true;
      this.labelBlockedWindows.Location = new System.Drawing.Point(10, 98);
      this.labelBlockedWindows.Name = "labelBlockedWindows";
      this.labelBlockedWindows.Size = new System.Drawing.Size(366, 13);
      this.labelBlockedWindows.TabIndex = 4;
      this.labelBlockedWindows.Text = Resources.TraceSettingsControl_00007;
      this.labelBlockedWindows.Visible = false;
      // 
      // groupBoxTraceLevels
      // 
      this.groupBoxTraceLevels.Controls.Add(this.buttonDeselectAllTRC);
      this.groupBoxTraceLevels.Controls.Add(this.buttonSelectAllTRC);
      this.groupBoxTraceLevels.Controls.Add(this.listViewTraceLevels);
      this.groupBoxTraceLevels.Location = new System.Drawing.Point(20, 295);
      this.groupBoxTraceLevels.Name = "groupBoxTraceLevels";
      this.groupBoxTraceLevels.Size = new System.Drawing.Size(661, 466);
      this.groupBoxTraceLevels.TabIndex = 3;
      this.groupBoxTraceLevels.TabStop = false;
      this.groupBoxTraceLevels.Text = "Trace levels";
      // 
      // TraceSettingsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.Controls.Add(this.groupBoxTraceLevels);
      this.Controls.Add(this.groupBoxTracePaths);
      this.Controls.Add(this.groupBoxTraceOptions);
      this.Controls.Add(this.groupBoxTraceTargets);
      this.Name = "TraceSettingsControl";
      this.Size = new System.Drawing.Size(784, 844);
      this.groupBoxTraceTargets.ResumeLayout(false);
      this.groupBoxTraceTargets.PerformLayout();
      this.groupBoxTraceOptions.ResumeLayout(false);
      this.groupBoxTraceOptions.PerformLayout();
      this.groupBoxTracePaths.ResumeLayout(false);
      this.groupBoxTracePaths.PerformLayout();
      this.groupBoxTraceLevels.ResumeLayout(false);
      this.ResumeLayout(false);
   }
}
