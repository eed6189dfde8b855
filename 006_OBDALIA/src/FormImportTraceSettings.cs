/*
 * Imports trace settings from a file the user chooses. The file is decoded into lines, and the
 * first line must be a dotted version header. The same lines are read in two passes. The first
 * pass only checks the version and the layout, and ticks one checkbox for each section it finds.
 * The second pass runs when Import is clicked. It writes each line of the selected sections into
 * the registry and into shared-memory entries, then refreshes the main form's filter view or Run
 * menu. Section markers switch the parser state, so every data line belongs to the most recent
 * marker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ServiceProcess;
using System.IO;
using Microsoft.Win32;
using System.Management;
using tcNotification;
using System.Drawing;
using System.Reflection;

/*****************************************************************************/
// Class FormImportTraceSettings
/*****************************************************************************/
public class FormImportTraceSettings : Form
{
   /// <summary>
   /// Owning main form. It supplies the customer-version flag, the filter view refreshed after
   /// filter changes, and the Run menu rebuilt after stored concepts are added.
   /// </summary>
   private FormMain mpFormMain;
   /// <summary>
   /// Registry accessor for the tool's own trace concept key. The global DWORD flags and the filter
   /// multi-strings are written through it.
   /// </summary>
   private RegistryTraceConcept moTraceConcept;
   /// <summary>
   /// When true, the next close attempt is cancelled once and the flag is cleared again by
   /// FormImportTraceSettings_FormClosing.
   /// </summary>
   private bool mbCloseIsProhibited = false;

   /// <summary>
   /// Set only by ButtonImport_Click after a write pass reaches its end, and returned by
   /// ImportTraceConceptSettingsFile.
   /// </summary>
   public bool bImportWasSuccessful = false;

   /// <summary>
   /// Field separator inside each data line. All four section parsers split on it.
   /// </summary>
   private char mcFileDelimiter = (char)9650;

   /// <summary>
   /// Decoded file lines. They are filled once before the check pass and read again by the write
   /// pass, so both passes see identical content.
   /// </summary>
   private string[] mstrFileLines;

   private System.ComponentModel.IContainer components = null;
   private Button buttonImport;
   private Button buttonCancel;
   private CheckBox checkBoxImportGlobalSettings;
   private CheckBox checkBoxImportRegistryPathSettings;
   private CheckBox checkBoxImportModuleSettings;
   private Label labelImportSettings;

   /*****************************************************************************/
   // FormImportTraceSettings
   /*****************************************************************************/
   public FormImportTraceSettings(FormMain _formMain)
   {
      mpFormMain = _formMain;
      InitializeComponent();
      // Built in the constructor so the write pass can clear and set the global filter flags
      // without opening the key again.
      moTraceConcept = new RegistryTraceConcept(LanguageConsts.TOOL_MODULE_NAME, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + LanguageConsts.TRACE_CONCEPT_NAME);
   }

   /*****************************************************************************/
   // ImportTraceConceptSettingsFile
   /*****************************************************************************/
   public bool ImportTraceConceptSettingsFile()
   {
      // Order of steps: pick file, read, decode, run the check-only pass, then show this form
      // modally. The write pass itself runs inside ShowDialog, through ButtonImport_Click.
      OpenFileDialog odlgOpenFile = new OpenFileDialog();
      odlgOpenFile.InitialDirectory = Environment.GetEnvironmentVariable(ResourceConsts.LOCALAPPDATA_ENVIRONMENT_VARNAME);
      odlgOpenFile.Filter = LanguageConsts.MESSAGE_IMPORT_SETTINGS_FILE_FILTER;
      if (odlgOpenFile.ShowDialog() != DialogResult.OK)
         return false;

      string fileText;
      try
      {
         // Any read failure (missing file, no access, locked) shows an error and ends the import
         // with false, before any parsing.
         fileText = File.ReadAllText(odlgOpenFile.FileName);
      }
      catch (Exception)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_IMPORT_SETTINGS_FILE, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return false;
      }
      // A TextBox is used only to split the decoded text into lines at its line breaks, through
      // its Lines property.
      TextBox tBox = new TextBox();
      tBox.Text = DecodeFile(fileText);
      mstrFileLines = tBox.Lines;

      // Check-only pass. If the version is rejected or a data line appears before any section
      // marker, the dialog is never shown.
      if (ConvertFileToTraceConceptInformation(true) == false)
         return false;

      // Hiding the box does not clear it. A common-modules section found in the check pass leaves
      // it checked, so that section is still imported.
      if (mpFormMain.bIsCustomerVersion == true)
         checkBoxImportGlobalSettings.Visible = false;

      // Cancel, Escape or closing the window returns false. Only buttonImport yields OK.
      if (ShowDialog() != DialogResult.OK)
         return false;

      // OK alone is not enough. The flag shows whether the write pass actually ran to its end.
      return bImportWasSuccessful;
   }

   /*****************************************************************************/
   // ButtonImport_Click
   /*****************************************************************************/
   private void ButtonImport_Click(object sender, EventArgs e)
   {
      // buttonImport has DialogResult.OK, so the dialog closes after this handler whatever it
      // returns. bImportWasSuccessful is the only signal of whether the import pass reached its
      // end.
      if (ConvertFileToTraceConceptInformation(false) == true)
         bImportWasSuccessful = true;
   }

   /*****************************************************************************/
   // ConvertFileToTraceConceptInformation
   /*****************************************************************************/
   private bool ConvertFileToTraceConceptInformation(bool _bCheckOnly)
   {
      // Parser state. 0 means no marker seen yet, 1 common global, 2 module concept, 3 registry
      // path, 4 common modules. It carries across lines until the next marker.
      int iStatus = 0;
      int iLine = 0;

      // Before filter lines are written, all three filter flags are cleared in the registry and in
      // shared memory. Each filter line then sets its own flag back to 1, so afterwards only
      // filters present in the file are active.
      if ((_bCheckOnly == false) && checkBoxImportRegistryPathSettings.Checked == true)
      {
         moTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TC_INCLUDE_FILTER_ACTIVE, 0);
         moTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TC_EXCLUDE_FILTER_ACTIVE, 0);
         moTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TC_STOP_TRIGGER_ACTIVE, 0);
         // If the common shared-memory entry cannot be opened, only the registry is cleared and
         // the loop goes on.
         SharedMemory sharedMemory = new SharedMemory(LanguageConsts.TOOL_MODULE_NAME);
         if (sharedMemory.OpenCommonModuleEntry() == true)
         {
            TraceConceptDefines.TC_CommonModuleEntry sharedEntry = sharedMemory.GetCommonModuleEntry(true);
            sharedEntry.includeFilterActive = 0;
            sharedEntry.excludeFilterActive = 0;
            sharedEntry.stopTriggerActive = 0;
            sharedMemory.SetCommonModuleEntry(sharedEntry, true);
            sharedMemory.CloseCommonModuleEntry();
         }
         // Lets the main form reload its filter display from the flags just cleared.
         mpFormMain.traceFilters.FillCommonTraceFilter();
      }

      foreach (string strLine in mstrFileLines)
      {
         iLine++;
         if (iLine == 1)
         {
            // analyze first line
            if (_bCheckOnly == true)
            {
               if (CheckFileVersion(strLine) == false)
                  return false;
            }
            continue;
         }
         // Comment lines are skipped in every state, including before the first marker.
         if (strLine == LanguageConsts.FILE_COMMENT_STRING)
            continue;

         if (strLine == LanguageConsts.FILE_MARKER_CommonGlobalConcept)
         {
            iStatus = 1;   // CommonGlobal
         }
         else if (strLine == LanguageConsts.FILE_MARKER_CommonModulesConcept)
         {
            iStatus = 4;   // CommonModules
         }
         else if (strLine == LanguageConsts.FILE_MARKER_TRACE_MODULE_CONCEPT)
         {
            iStatus = 2;   // TraceModuleConcept
         }
         else if (strLine == LanguageConsts.FILE_MARKER_REGISTRY_PATH_CONCEPT)
         {
            iStatus = 3;
         }
         else
         {
            // A data line with no preceding marker aborts with a format error. Both passes read
            // the same lines, so a file that passed the check pass cannot reach this in the write
            // pass.
            if (iStatus == 0)
            {
               MessageBox.Show(LanguageConsts.MESSAGE_ERROR_FILE_FORMAT, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
               return false;
            }

            // In the check pass, continue here skips to the next file line. Nothing is written;
            // found sections only enable and tick their checkbox.
            switch (iStatus)
            {
               case 1:
                  // Common-global lines have no checkbox of their own. They are imported only when
                  // the module-settings box is checked.
                  if ((_bCheckOnly == true) || (checkBoxImportModuleSettings.Checked == false))
                     continue;
                  TraceCommonGlobalSettings(strLine);
                  break;

               case 2:
                  if (_bCheckOnly == true)
                  {
                     // Setting Checked raises OnCheckedChanged, which enables the Import button as
                     // soon as any section is found.
                     checkBoxImportModuleSettings.Enabled = true;
                     checkBoxImportModuleSettings.Checked = true;
                     continue;
                  }
                  if (checkBoxImportModuleSettings.Checked == false)
                     continue;
                  TraceModuleConcept(strLine);
                  break;

               case 3:
                  if (_bCheckOnly == true)
                  {
                     // The registry-path box also governs the filter-flag reset at the top of the
                     // write pass.
                     checkBoxImportRegistryPathSettings.Enabled = true;
                     checkBoxImportRegistryPathSettings.Checked = true;
                     continue;
                  }
                  if (checkBoxImportRegistryPathSettings.Checked == false)
                     continue;
                  TraceRegistryPathConcept(strLine);
                  break;

               case 4:
                  if (_bCheckOnly == true)
                  {
                     checkBoxImportGlobalSettings.Enabled = true;
                     checkBoxImportGlobalSettings.Checked = true;
                     continue;
                  }
                  if (checkBoxImportGlobalSettings.Checked == false)
                     continue;
                  TraceCommonModules(strLine);
                  break;
            }
         }
      }
      // Errors inside the section parsers show a message but do not stop this loop, so a true
      // result can follow partly rejected lines.
      return true;
   }

   /*****************************************************************************/
   // FormImportTraceSettings_FormClosing
   /*****************************************************************************/
   private void FormImportTraceSettings_FormClosing(object sender, FormClosingEventArgs e)
   {
      // The cancellation applies once. The flag is reset here, so a second close attempt succeeds.
      if (mbCloseIsProhibited == true)
      {
         mbCloseIsProhibited = false;
         e.Cancel = true;
      }
   }

   /*****************************************************************************/
   // CheckFileVersion
   /*****************************************************************************/
   private bool CheckFileVersion(string _strFirstLine)
   {
      string[] strParts = _strFirstLine.Split('.');
      if (strParts.GetLength(0) < 4)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_FILE_VERSION, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return false;
      }

      int iFileMajor;
      int iFileMinor;
      int iFileBuild;
      int iFileRevision;
      try
      {
         // Convert.ToInt32 throws on non-numeric or out-of-range text; the catch below turns that
         // into the version error.
         iFileMajor = Convert.ToInt32(strParts[0]);
         iFileMinor = Convert.ToInt32(strParts[1]);
         iFileBuild = Convert.ToInt32(strParts[2]);
         iFileRevision = Convert.ToInt32(strParts[3]);
      }
      catch(Exception)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_FILE_VERSION, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return false;
      }

      // The file version is compared against the executing assembly's version.
      int iMajor = Assembly.GetExecutingAssembly().GetName().Version.Major;
      int iMinor = Assembly.GetExecutingAssembly().GetName().Version.Minor;
      int iBuild = Assembly.GetExecutingAssembly().GetName().Version.Build;
      int iRevision = Assembly.GetExecutingAssembly().GetName().Version.Revision;

      // Files from before major version 4 or 5 can't be imported into a program of that version or newer
      if ((iFileMajor <= iMajor) && (((iFileMajor < 4) && (iMajor >= 4)) || ((iFileMajor < 5) && (iMajor >= 5))))
      {
         string strMessage = LanguageConsts.MESSAGE_ERROR_FILE_VERSION1;
         strMessage += LanguageConsts.MESSAGE_ERROR_FILE_VERSION2 + iMajor.ToString() + "." + iMinor.ToString() + "." + iBuild.ToString() + "." + iRevision.ToString() + LanguageConsts.MESSAGE_ERROR_FILE_VERSION3;
         strMessage += LanguageConsts.MESSAGE_ERROR_FILE_VERSION4 + _strFirstLine + LanguageConsts.MESSAGE_ERROR_FILE_VERSION3;
         MessageBox.Show(strMessage, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return false;
      }

      // File is newer than the program -> the user decides whether to import it

      if ((iFileMajor > iMajor) || ((iFileMajor == iMajor) && iFileMinor > iMinor) || 
         ((iFileMajor == iMajor) && iFileMinor == iMinor && iFileBuild > iBuild))
      {
         string strMessage = LanguageConsts.MESSAGE_ERROR_FILE_VERSION1;
         strMessage += LanguageConsts.MESSAGE_ERROR_FILE_VERSION2 + iMajor.ToString() + "." + iMinor.ToString() + "." + iBuild.ToString() + "." + iRevision.ToString() + LanguageConsts.MESSAGE_ERROR_FILE_VERSION3;
         strMessage += LanguageConsts.MESSAGE_ERROR_FILE_VERSION4 + _strFirstLine + LanguageConsts.MESSAGE_ERROR_FILE_VERSION6;
         strMessage += LanguageConsts.MESSAGE_ERROR_FILE_VERSION7 + _strFirstLine + LanguageConsts.MESSAGE_ERROR_FILE_VERSION8;
         strMessage += LanguageConsts.MESSAGE_ERROR_FILE_VERSION5;
         if (MessageBox.Show(strMessage, LanguageConsts.TOOL_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
           return true;
         return false;
      }

      // Versions are equal or the file is older

      return true;
   }

   /*****************************************************************************/
   // TraceCommonGlobalSettings
   /*****************************************************************************/
   private void TraceCommonGlobalSettings(string _strLine)
   {
      // Expects a key and a value. Only the ring-file key is acted on; any other key in this
      // section is ignored without a message.
      string[] strParts = _strLine.Split(mcFileDelimiter);
      if (strParts.GetLength(0) < 2)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_IMPORT_GLOBAL_COMMON_SETTINGS, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return;
      }
      try
      {
         if (strParts[0] == TraceConceptDefines.TC_TRACE_TO_RING_FILE)
         {
            // Negative or non-numeric values throw in ToUInt32 and reach the catch, before any
            // registry write for this line.
            uint dwValue = Convert.ToUInt32(strParts[1]);
            moTraceConcept.SetDWORDinRegistry(TraceConceptDefines.TC_TRACE_TO_RING_FILE, dwValue);
            SharedMemory sharedMemory = new SharedMemory(LanguageConsts.TOOL_MODULE_NAME);
            if (sharedMemory.OpenCommonModuleEntry() == true)
            {
               TraceConceptDefines.TC_CommonModuleEntry sharedEntry = sharedMemory.GetCommonModuleEntry(true);
               sharedEntry.traceToRingFile = dwValue;
               // Alongside the new ring-file value, the first element of actualTraceFile and
               // actualTraceLineNumber are both zeroed in the common entry.
               sharedEntry.actualTraceFile[0] = 0;
               sharedEntry.actualTraceLineNumber = 0;
               sharedMemory.SetCommonModuleEntry(sharedEntry, true);
               sharedMemory.CloseCommonModuleEntry();
            }
         }
      }
      catch (Exception)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_CONVERT_GLOBAL_COMMON_SETTINGS, LanguageConsts.MESSAGE_CAPTION_CONVERT_GLOBAL_COMMON_SETTINGS, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
   }

   /*****************************************************************************/
   // TraceModuleConcept
   /*****************************************************************************/
   private void TraceModuleConcept(string _strLine)
   {
      string[] strParts = _strLine.Split(mcFileDelimiter);
      // Lines with fewer than 17 fields get the import error. The fixed part below reads 20 fields
      // by position, so a shorter line ends in the catch instead.
      if (strParts.GetLength(0) < 17)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_IMPORT_MODULE_TRACE_CONCEPT, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return;
      }
      RegistryTraceConcept registry;
      TraceConceptDefines.ModuleInfo moduleInfo = new TraceConceptDefines.ModuleInfo();

      string strSubjectPath;
      int iSubjectValue;
      RegistryKey registryKey;

      try
      {
         // iPos advances once per field. The three reserved fields are skipped and stored as 0
         // whatever the file holds.
         int iPos = 0;

         moduleInfo.moduleName = strParts[iPos++];
         moduleInfo.registryPath = strParts[iPos++];

         moduleInfo.iModuleType = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iTraceLevelDim1 = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iTraceToFile = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iTraceToRingFile = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iTraceToCommonFile = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iTraceToDbgPrint = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.reserved2 = 0;
         iPos++;
         moduleInfo.reserved3 = 0;
         iPos++;
         moduleInfo.iTraceToTraceEngine = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iTraceWithFunctionFileLineInformation = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iFastFileTracing = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iStartupTraceLevel = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.reserved4 = 0;
         iPos++;
         moduleInfo.iStartupTraceToFile = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iStartupTraceToRingFile = Convert.ToInt32(strParts[iPos++]);
         moduleInfo.iStartupTraceToTraceEngine = Convert.ToInt32(strParts[iPos++]);
         // Hidden flag is stored as an integer, and any nonzero value becomes true.
         moduleInfo.bTraceKeyHidden = Convert.ToBoolean(Convert.ToInt32(strParts[iPos++]));
         moduleInfo.iTraceKeyHidden = Convert.ToUInt32(strParts[iPos++]);

         // After the fixed fields come pairs of subject key path and level. The loop stops at the
         // first field that does not contain the local-machine path text. A missing level after
         // the last path throws, but earlier pairs stay written.
         while(iPos < strParts.GetLength(0))
         {
            if (strParts[iPos].Contains(LanguageConsts.LOCALMACHINE_REGISTRY_PATH))
            {
               strSubjectPath = strParts[iPos];
               iSubjectValue = Convert.ToInt32(strParts[iPos + 1]);
               iPos += 2;

               // A subject key that does not exist is skipped silently, without touching shared
               // memory.
               registryKey = Registry.LocalMachine.OpenSubKey(strSubjectPath, true);
               if (registryKey != null)
               {
                  registryKey.SetValue(TraceConceptDefines.TRACE_LEVEL, iSubjectValue, RegistryValueKind.DWord);
                  registryKey.Close();
                  // Propagates the level into shared memory by walking the module's trace-modules
                  // subtree down to the subject key.
                  SetActualTraceLevelInSubMembers(moduleInfo.moduleName, moduleInfo.registryPath + "\\" + TraceConceptDefines.REGISTRY_PATH_TRACE_MODULES, strSubjectPath, iSubjectValue);
               }
            }
            else
               break;
         }
      }
      catch (Exception)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_CONVERT_MODULE_TRACE_CONCEPT, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return;
      }

      // Module-level values are written only after the whole line has parsed. A parse error
      // returns above with none of them written, though subject levels already set remain.
      registry = new RegistryTraceConcept(moduleInfo.moduleName, moduleInfo.registryPath);
      // User-mode types get every flag plus a shared-memory update. Driver types get only level,
      // debug-print and hidden key. Any other type writes nothing. The startup fields are parsed
      // but not written here.
      switch (moduleInfo.iModuleType)
      {
         case TraceConceptDefines.MODULE_TYPE_EXE:
         case TraceConceptDefines.MODULE_TYPE_DLL:
         case TraceConceptDefines.MODULE_TYPE_SERVICE:
            // A level of -1 leaves the stored trace level unchanged, in the registry and in shared
            // memory.
            if (moduleInfo.iTraceLevelDim1 != -1)
               registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_LEVEL, (uint)moduleInfo.iTraceLevelDim1);

            registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_FILE, (uint)moduleInfo.iTraceToFile);
            registry.SetDWORDinRegistry(TraceConceptDefines.TC_TRACE_TO_RING_FILE, (uint)moduleInfo.iTraceToRingFile);
            registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_COMMON_FILE, (uint)moduleInfo.iTraceToCommonFile);
            registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_DBG_PRINT, (uint)moduleInfo.iTraceToDbgPrint);
            registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_TRACE_ENGINE, (uint)moduleInfo.iTraceToTraceEngine);
            registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_WITH_FUNCTION_LINE_INFORMATION, (uint)moduleInfo.iTraceWithFunctionFileLineInformation);
            registry.SetDWORDinRegistry(TraceConceptDefines.FAST_FILE_TRACING, (uint)moduleInfo.iFastFileTracing);

            if (moduleInfo.bTraceKeyHidden == true)
               registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_KEY_HIDDEN, moduleInfo.iTraceKeyHidden);
            {
               // This block is not governed by the hidden-key if above. The module's shared entry
               // is updated for every user-mode module, provided it can be opened.
               SharedMemory sharedMemory = new SharedMemory(moduleInfo.moduleName);
               if (sharedMemory.OpenModuleEntry() == true)
               {
                  TraceConceptDefines.TC_ModuleEntry sharedEntry = sharedMemory.GetModuleEntry(true);
                  if (moduleInfo.iTraceLevelDim1 != -1)
                     sharedEntry.traceLevel = (uint)moduleInfo.iTraceLevelDim1;
                  sharedEntry.traceToFile = (uint)moduleInfo.iTraceToFile;
                  sharedEntry.traceToRingFile = (uint)moduleInfo.iTraceToRingFile;
                  sharedEntry.traceToCommonFile = (uint)moduleInfo.iTraceToCommonFile;
                  sharedEntry.traceToDbgPrint = (uint)moduleInfo.iTraceToDbgPrint;
                  sharedEntry.traceToTraceEngine = (uint)moduleInfo.iTraceToTraceEngine;
                  sharedEntry.traceWithFunctionFileLineInformation = (uint)moduleInfo.iTraceWithFunctionFileLineInformation;
                  sharedEntry.fastFileTracing = (uint)moduleInfo.iFastFileTracing;
                  // Together with the copied flags, the first element of actualTraceFile and
                  // actualTraceLineNumber are zeroed in the module entry.
                  sharedEntry.actualTraceFile[0] = 0;
                  sharedEntry.actualTraceLineNumber = 0;
                  sharedMemory.SetModuleEntry(sharedEntry, true);
                  sharedMemory.CloseModuleEntry();
               }
            }
            break;
         case TraceConceptDefines.MODULE_TYPE_WDM_DRIVER:
         case TraceConceptDefines.MODULE_TYPE_LEGACY_DRIVER:
         case TraceConceptDefines.MODULE_TYPE_NIC_DRIVER:
            if (moduleInfo.iTraceLevelDim1 != -1)
               registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_LEVEL, (uint)moduleInfo.iTraceLevelDim1);
            // For driver types only the debug-print output flag is taken from the file; the other
            // output flags are dropped.
            registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_TO_DBG_PRINT, (uint)moduleInfo.iTraceToDbgPrint);
            if (moduleInfo.bTraceKeyHidden == true)
               registry.SetDWORDinRegistry(TraceConceptDefines.TRACE_KEY_HIDDEN, moduleInfo.iTraceKeyHidden);
            break;
      }
   }

   /*****************************************************************************/
   // SetActualTraceLevelInSubMembers
   /*****************************************************************************/
   private void SetActualTraceLevelInSubMembers(string _strModulName, string _strModuleRegistryPath, string _strSubjectRegistryPath, int _iLevel)
   {
      // Depth-first walk. A missing key ends the branch. A key with no subkeys that equals the
      // subject path exactly (case-sensitive) gets the level. Every other key recurses into its
      // children. Example: walking M\Modules, then A, then X sets the level when the subject is
      // M\Modules\A\X.
      RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(_strModuleRegistryPath, true);
      if (registryKey == null)
         return;
      String[] strRegisterEntries = registryKey.GetSubKeyNames();

      // A subject path with its own subkeys never matches, since only leaf keys are compared.
      if ((strRegisterEntries.GetLength(0) == 0) && (_strModuleRegistryPath == _strSubjectRegistryPath))
      {
         registryKey.Close();
         SharedMemory sharedMemory = new SharedMemory(_strModulName);
         if (sharedMemory.OpenModuleEntry() == true)
         {
            TraceConceptDefines.TC_ModuleEntry sharedEntry = sharedMemory.GetModuleEntry(true);
            uint platformKey = 0;
            uint subjectKey = 0;
            // The platform and subject keys for the shared-memory call are derived from the
            // subject registry path.
            FormMain.GetModuleValueAndSubjectValueFromRegistryPath(_strSubjectRegistryPath, ref platformKey, ref subjectKey);
            sharedMemory.SetActualTraceLevelInSharedMemoryN((uint)_iLevel, platformKey, subjectKey);
            sharedMemory.SetModuleEntry(sharedEntry, true);
            sharedMemory.CloseModuleEntry();
         }
         return;
      }
      registryKey.Close();

      // The key is closed before recursing, so each level holds no open handle during its
      // children's walk.
      foreach (string strSubMemberName in strRegisterEntries)
      {
         string strPath = _strModuleRegistryPath + "\\" + strSubMemberName;
         SetActualTraceLevelInSubMembers(_strModulName, strPath, _strSubjectRegistryPath, _iLevel);
      }
   }

   /*****************************************************************************/
   // TraceRegistryPathConcept
   /*****************************************************************************/
   private void TraceRegistryPathConcept(string _strLine)
   {
      // Layout: field 0 is the name of a flag DWORD, field 1 the filter value name, and fields 2
      // and later its entries. At least three fields are required.
      string[] strParts = _strLine.Split(mcFileDelimiter);
      if (strParts.GetLength(0) < 3)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_IMPORT_REGISTRY_PATH_CONCEPT, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return;
      }

      // The flag named in field 0 is set to 1. This undoes the reset done at the start of the
      // write pass, for this filter only.
      moTraceConcept.SetDWORDinRegistry(strParts[0], 1);

      // Keeps fields 2 and later, minus empty ones. These become both the registry multi-string
      // and the shared-memory arrays.
      string[] strRegKeys = FilterOutEmptyStrings(strParts);

      moTraceConcept.SetMultiStringValuesInRegistryWithModulePath(strParts[1], strRegKeys, 99);

      // update always shared mem. when I write it into the registry
      SharedMemory sharedMemory = new SharedMemory(LanguageConsts.TOOL_MODULE_NAME);
      if (sharedMemory.OpenCommonModuleEntry() == true)
      {
         TraceConceptDefines.TC_CommonModuleEntry sharedEntry = sharedMemory.GetCommonModuleEntry(true);
         // Field 1 is compared against three filter names. Any other name updates only the
         // registry, and the shared entry is written back unchanged.
         if (strParts[1] == TraceConceptDefines.TC_INCLUDE_FILTER)
         {
            SharedMemory.CopyStringArrayToByteArray(strRegKeys, sharedEntry.includeFilter);
            SharedMemory.CopyStringArrayToUShortArray(strRegKeys, sharedEntry.wIncludeFilter);
            sharedEntry.includeFilterActive = 1;
         }
         if (strParts[1] == TraceConceptDefines.TC_EXCLUDE_FILTER)
         {
            SharedMemory.CopyStringArrayToByteArray(strRegKeys, sharedEntry.excludeFilter);
            SharedMemory.CopyStringArrayToUShortArray(strRegKeys, sharedEntry.wExcludeFilter);
            sharedEntry.excludeFilterActive = 1;
         }
         if (strParts[1] == TraceConceptDefines.TC_STOP_TRIGGER)
         {
            SharedMemory.CopyStringArrayToByteArray(strRegKeys, sharedEntry.stopTrigger);
            SharedMemory.CopyStringArrayToUShortArray(strRegKeys, sharedEntry.wStopTrigger);
            sharedEntry.stopTriggerActive = 1;
         }
         sharedMemory.SetCommonModuleEntry(sharedEntry, true);
         sharedMemory.CloseCommonModuleEntry();
      }
      // Refreshes the main form's filter view once per filter line.
      mpFormMain.traceFilters.FillCommonTraceFilter();
   }

   /*****************************************************************************/
   // TraceCommonModules
   /*****************************************************************************/
   private void TraceCommonModules(string _strLine)
   {
      RegistryKey registryKey = null;

      // Layout: stored concept key name, then the name, type and comment values. Extra fields are
      // ignored.
      string[] strParts = _strLine.Split(mcFileDelimiter);
      if (strParts.GetLength(0) < 4)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_IMPORT_COMMON_MODULE_CONCEPT, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return;
      }

      // Opened read-only just to test whether the key exists. An existing concept is overwritten
      // only if the user answers Yes; the default is No.
      registryKey = Registry.LocalMachine.OpenSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + LanguageConsts.LANGUAGE_SUBKEY_STORED_TRACE_CONCEPT + strParts[0]);
      if (registryKey != null)  // does exist
      {
         registryKey.Close();
         if (MessageBox.Show(LanguageConsts.MESSAGE_STORED_CONCEPT_ALREADYEXISTS1 + strParts[0] + LanguageConsts.MESSAGE_STORED_CONCEPT_ALREADYEXISTS2, LanguageConsts.TOOL_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            return;
      }
      // CreateSubKey opens an existing key or creates it, so the three values below overwrite any
      // old ones.
      registryKey = Registry.LocalMachine.CreateSubKey(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + LanguageConsts.LANGUAGE_SUBKEY_STORED_TRACE_CONCEPT + strParts[0]);
      if (registryKey == null)
      {
         MessageBox.Show(LanguageConsts.MESSAGE_ERROR_CREATE_COMMON_MODULE_CONCEPT, LanguageConsts.TOOL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         return;
      }

      registryKey.SetValue(TraceConceptDefines.TRACE_CONCEPT_NAME, strParts[1], RegistryValueKind.String);
      registryKey.SetValue(TraceConceptDefines.TRACE_CONCEPT_TYPE, strParts[2], RegistryValueKind.String);
      registryKey.SetValue(TraceConceptDefines.TRACE_CONCEPT_COMMENT, strParts[3], RegistryValueKind.String);
      registryKey.Close();
      // The Run menu is rebuilt only outside the customer version, so a new stored concept shows
      // up there at once.
      if (mpFormMain.bIsCustomerVersion == false)
      {
         mpFormMain.RebuildMenuRun();
      }
   }

   /*****************************************************************************/
   // OnCheckedChanged
   /*****************************************************************************/
   private void OnCheckedChanged(object sender, EventArgs e)
   {
      // The Import button is enabled exactly when at least one box is checked. This runs only when
      // a box changes, so if the check pass finds no section the button keeps its designer
      // default.
      if ((checkBoxImportRegistryPathSettings.Checked == false) &&
         (checkBoxImportModuleSettings.Checked == false) &&
         (checkBoxImportGlobalSettings.Checked == false))
      {
         buttonImport.Enabled = false;
         return;
      }
      buttonImport.Enabled = true;
   }

   /*****************************************************************************/
   // FilterOutEmptyStrings
   /*****************************************************************************/
   private string[] FilterOutEmptyStrings(string[] _parts)
   {
      // Two passes over the same test: count the kept entries, then copy them. Indices 0 and 1 and
      // empty strings are skipped. Example: ["F","Inc","a","","b"] gives ["a","b"].
      int iEntries;
      int iCounter = 0;
      for (iEntries = 0; iEntries < _parts.GetLength(0); iEntries++)
      {
         if ((iEntries == 0) || (iEntries == 1) || (_parts[iEntries].Length == 0))
            continue;
         iCounter++;
      }

      string[] strRegKeys = new string[iCounter];
      iCounter = 0;
      for (iEntries = 0; iEntries < _parts.GetLength(0); iEntries++)
      {
         if ((iEntries == 0) || (iEntries == 1) || (_parts[iEntries].Length == 0))
            continue;
         strRegKeys[iCounter] = _parts[iEntries];
         iCounter++;
      }
      return strRegKeys;
   }

   /*****************************************************************************/
   // DecodeFile
   /*****************************************************************************/
   private string DecodeFile(string _encodedText)
   {
      // Everything up to and including the first '\n' is copied unchanged, so the version header
      // stays readable. Each later character is decremented by one code unit, for example "Bc"
      // becomes "Ab". Line breaks after the header are therefore stored shifted up by one as well.
      StringBuilder strBuilder = new StringBuilder();
      int iEntry;
      bool bSeenReturn = false;
      for (iEntry = 0; iEntry < _encodedText.Length; iEntry++)
      {
         if (bSeenReturn == false)
         {
            if (_encodedText[iEntry] == '\n')
               bSeenReturn = true;
            strBuilder.Append(_encodedText[iEntry]);
         }
         else
         {
            char cDecodedCharacter = _encodedText[iEntry];
            cDecodedCharacter--;
            strBuilder.Append(cDecodedCharacter);
         }
      }
      return strBuilder.ToString();
   }

   /*****************************************************************************/
   // Dispose
   /*****************************************************************************/
   protected override void Dispose(bool disposing)
   {
      // Designer-managed components are disposed only on explicit disposal, not on finalization.
      if (disposing && (components != null))
      {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   /*****************************************************************************/
   // InitializeComponent
   /*****************************************************************************/
   private void InitializeComponent()
   {
      this.buttonImport = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.checkBoxImportGlobalSettings = new System.Windows.Forms.CheckBox();
      this.checkBoxImportRegistryPathSettings = new System.Windows.Forms.CheckBox();
      this.checkBoxImportModuleSettings = new System.Windows.Forms.CheckBox();
      this.labelImportSettings = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // buttonImport
      // 
      this.buttonImport.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonImport.Location = new System.Drawing.Point(112, 117);
      this.buttonImport.Name = "buttonImport";
      this.buttonImport.Size = new System.Drawing.Size(75, 24);
      this.buttonImport.TabIndex = 4;
      this.buttonImport.Text = LanguageConsts.BUTTON_TEXT_IMPORT;
      this.buttonImport.UseVisualStyleBackColor = true;
      this.buttonImport.Click += new System.EventHandler(this.ButtonImport_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(208, 117);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 24);
      this.buttonCancel.TabIndex = 5;
      this.buttonCancel.Text = LanguageConsts.BUTTON_TEXT_CANCEL;
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // checkBoxImportGlobalSettings
      // 
      this.checkBoxImportGlobalSettings.AutoSize = true;
      this.checkBoxImportGlobalSettings.Enabled = false;
      this.checkBoxImportGlobalSettings.Location = new System.Drawing.Point(12, 86);
      this.checkBoxImportGlobalSettings.Name = "checkBoxImportGlobalSettings";
      this.checkBoxImportGlobalSettings.Size = new System.Drawing.Size(119, 17);
      this.checkBoxImportGlobalSettings.TabIndex = 3;
      this.checkBoxImportGlobalSettings.Text = LanguageConsts.CHECKBOX_TEXT_IMPORT_GLOBAL_SETTINGS;
      this.checkBoxImportGlobalSettings.UseVisualStyleBackColor = true;
      this.checkBoxImportGlobalSettings.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
      // 
      // checkBoxImportRegistryPathSettings
      // 
      this.checkBoxImportRegistryPathSettings.AutoSize = true;
      this.checkBoxImportRegistryPathSettings.Enabled = false;
      this.checkBoxImportRegistryPathSettings.Location = new System.Drawing.Point(12, 63);
      this.checkBoxImportRegistryPathSettings.Name = "checkBoxImportRegistryPathSettings";
      this.checkBoxImportRegistryPathSettings.Size = new System.Drawing.Size(105, 17);
      this.checkBoxImportRegistryPathSettings.TabIndex = 2;
      this.checkBoxImportRegistryPathSettings.Text = LanguageConsts.CHECKBOX_TEXT_IMPORT_REGISTRY_PATH_SETTINGS;
      this.checkBoxImportRegistryPathSettings.UseVisualStyleBackColor = true;
      this.checkBoxImportRegistryPathSettings.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
      // 
      // checkBoxImportModuleSettings
      // 
      this.checkBoxImportModuleSettings.AutoSize = true;
      this.checkBoxImportModuleSettings.Enabled = false;
      this.checkBoxImportModuleSettings.Location = new System.Drawing.Point(12, 40);
      this.checkBoxImportModuleSettings.Name = "checkBoxImportModuleSettings";
      this.checkBoxImportModuleSettings.Size = new System.Drawing.Size(127, 17);
      this.checkBoxImportModuleSettings.TabIndex = 1;
      this.checkBoxImportModuleSettings.Text = LanguageConsts.CHECKBOX_TEXT_IMPORT_MODULE_SETTINGS;
      this.checkBoxImportModuleSettings.UseVisualStyleBackColor = true;
      this.checkBoxImportModuleSettings.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
      // 
      // labelImportSettings
      // 
      this.labelImportSettings.AutoSize = true;
      this.labelImportSettings.Location = new System.Drawing.Point(9, 17);
      this.labelImportSettings.Name = "labelImportSettings";
      this.labelImportSettings.Size = new System.Drawing.Size(134, 13);
      this.labelImportSettings.TabIndex = 0;
      this.labelImportSettings.Text = LanguageConsts.LABEL_TEXT_IMPORT_SETTINGS;
      // 
      // FormImportTraceSettings
      // 
      this.AcceptButton = this.buttonImport;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(299, 156);
      this.Controls.Add(this.labelImportSettings);
      this.Controls.Add(this.checkBoxImportModuleSettings);
      this.Controls.Add(this.checkBoxImportRegistryPathSettings);
      this.Controls.Add(this.checkBoxImportGlobalSettings);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonImport);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormImportTraceSettings";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = LanguageConsts.FORM_TITLE_IMPORT_TRACE_SETTINGS;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormImportTraceSettings_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();
   }
}
