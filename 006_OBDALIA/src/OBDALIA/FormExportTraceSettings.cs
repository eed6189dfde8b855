using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace OBDALIA
{
	/// <summary>
	/// Dialog that enables the user to export the currently configured trace settings (trace keys, modules, executables) to a text file.
	/// </summary>
	public partial class FormExportTraceSettings : Form
	{
		private FormMain formMain;

		/// <summary>
		/// Public field; other code may read or replace it.
		/// </summary>
		public RegistryTraceConcept registryTraceConceptCommon; // Attention: public !

		private StringBuilder stringBuilder;

		private string strSeparator = TextResources.Separator();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_formMain">The calling MainForm which contains GUI elements</param>
		public FormExportTraceSettings(FormMain _formMain)
		{
			this.formMain = _formMain;

			this.InitializeComponent();

			// Common trace-concept key; all global DWORD and multi-string values below are read
			// through it.
			this.registryTraceConceptCommon = new RegistryTraceConcept(TextResources.TraceConceptRoot(), TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TextResources.TraceConceptSubKey());

			// disable executables
			if (this.formMain.bIsCustomerVersion) {
				// Hidden, but it keeps its designer state (unchecked), so customers can never
				// export executables.
				this.checkBoxExportExecutables.Visible = false;
			}
		}

		/// <summary>
		/// Keeps every character up to and including the first line break and increments every following character by one
		/// </summary>
		/// <param name="strInput">Input string</param>
		/// <returns>Encoded string</returns>
		private string EncodeFile(string strInput)
		{
			StringBuilder builder;
			int i;
			char c;
			bool bFound;

			bFound = false;
			builder = new StringBuilder();

			// search for the first line break
			for (i = 0; i < strInput.Length; i++) {
				if (bFound == false) {
					if (strInput[i] == '\n') {
						// The '\n' itself is copied unchanged; only characters after it are
						// incremented.
						bFound = true; // next character will be incremented
					}

					builder.Append(strInput[i]);
				} else {
					c = strInput[i];
					c++;
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Lets the user choose a file, writes the string into it and opens it
		/// </summary>
		/// <param name="strContent">String that will be written to the new file</param>
		private void SaveFile(string strContent)
		{
			SaveFileDialog saveFileDialog;

			saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = TextResources.ExportFileFilter();
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.DefaultExt = TextResources.ExportFileExtension();
			saveFileDialog.AddExtension = true;
			saveFileDialog.OverwritePrompt = true;
			// Cancel writes nothing and shows no message.
			if (saveFileDialog.ShowDialog() != DialogResult.OK) // user pressed Cancel?
				return; // Cancel

			try {
				// WriteAllText uses UTF-8 without BOM and overwrites an existing file; the dialog
				// already asked before overwriting.
				System.IO.File.WriteAllText(saveFileDialog.FileName, strContent);
			} catch (Exception) {
				// Save failures of any kind get one generic message, and the viewer is not
				// started.
				MessageBox.Show(TextResources.SaveErrorText(), TextResources.SaveErrorCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// open it
			try {
				// Arguments are prefix plus file name with nothing added around it, so a path with
				// spaces relies on the resource text to quote it.
				System.Diagnostics.Process.Start(TextResources.ViewerProgram(), TextResources.ViewerArguments() + saveFileDialog.FileName);
			} catch (Exception) {} // do not report error
		}

		/// <summary>
		/// Button Ok clicked, now create report
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			StringBuilder builderContent;
			string strEncodedContent;

			string[] astrPathMPFromRegistry, astrPathUMDFromRegistry, astrPathKMDFromRegistry;
			UInt32 uiTraceOnMPFromRegistry, uiTraceOnUMDFromRegistry, uiTraceOnKMDFromRegistry;
			List<TraceConceptDefines.ModuleInfo> moduleInfoList;

			List<TraceConceptDefines.Executable> executableList;

			astrPathMPFromRegistry = astrPathKMDFromRegistry = astrPathUMDFromRegistry = null;
			uiTraceOnMPFromRegistry = uiTraceOnUMDFromRegistry = uiTraceOnKMDFromRegistry = 0;

			builderContent = new StringBuilder();

			int iMajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
			int iMinorVersion = Assembly.GetExecutingAssembly().GetName().Version.Minor;
			int iBuildNumber = Assembly.GetExecutingAssembly().GetName().Version.Build;
			int iRevision = Assembly.GetExecutingAssembly().GetName().Version.Revision;
			builderContent.AppendLine(iMajorVersion.ToString() + TextResources.VersionSeparator() + iMinorVersion.ToString() + TextResources.VersionSeparator() + iBuildNumber.ToString() + TextResources.VersionSeparator() + iRevision.ToString());

			// if module trace keys shall be written to the file
			if (this.checkBoxExportModuleTraceKeys.Checked == true) {
				builderContent.AppendLine(TextResources.TraceKeysSectionHeader());

				// Loaded into the MP variable, but the global section re-reads MP before using it,
				// so the two sections do not interfere.
				uiTraceOnMPFromRegistry = this.registryTraceConceptCommon.GetDWORDfromRegistry(TextResources.TraceKeysValueName());
				builderContent.AppendLine(TextResources.TraceKeysValueName() + this.strSeparator + uiTraceOnMPFromRegistry.ToString());

				// Modules
				moduleInfoList = RegistryTraceConcept.GetModuleInfosFromRegistry(this.formMain);
				// The header appears only when modules exist, but modules with bTraceOn false are
				// skipped, so it can be followed by no lines.
				if (moduleInfoList.Count != 0) {
					builderContent.AppendLine(TextResources.ModulesSectionHeader());
				}

				foreach (TraceConceptDefines.ModuleInfo moduleInfo in moduleInfoList) {
					if (moduleInfo.bTraceOn == true) {
						// The last field comes from GetPendingTraceKeys, which returns the pending
						// trace-key list and does not scramble it; the whole line is shifted later
						// with the rest of the content.
						builderContent.AppendLine(moduleInfo.moduleName + this.strSeparator + moduleInfo.registryPath + this.strSeparator + moduleInfo.iModuleType + this.strSeparator + moduleInfo.iTraceLevelDim1 + this.strSeparator + moduleInfo.iTraceToFile + this.strSeparator + moduleInfo.iTraceToRingFile + this.strSeparator + moduleInfo.iTraceToCommonFile + this.strSeparator + moduleInfo.iTraceToDbgPrint + this.strSeparator + moduleInfo.reserved2 + this.strSeparator + moduleInfo.reserved3 + this.strSeparator + moduleInfo.iTraceToTraceEngine + this.strSeparator + moduleInfo.iTraceWithFunctionFileLineInformation + this.strSeparator + moduleInfo.iFastFileTracing + this.strSeparator + moduleInfo.iStartupTraceLevel + this.strSeparator + moduleInfo.reserved4 + this.strSeparator + moduleInfo.iStartupTraceToFile + this.strSeparator + moduleInfo.iStartupTraceToRingFile + this.strSeparator + moduleInfo.iStartupTraceToTraceEngine + this.strSeparator + (moduleInfo.bTraceKeyHidden ? TextResources.TraceKeyHiddenText() : TextResources.TraceKeyVisibleText()) + this.strSeparator + moduleInfo.iTraceKeyHidden + this.strSeparator + this.GetPendingTraceKeys(moduleInfo));
					}
				}
			}

			// global traces
			if (this.checkBoxExportModules.Checked == true) {
				// Driver traces MP
				uiTraceOnMPFromRegistry = this.registryTraceConceptCommon.GetDWORDfromRegistry(TextResources.TraceOnMPValueName());

				// UMD traces (user mode)
				uiTraceOnUMDFromRegistry = this.registryTraceConceptCommon.GetDWORDfromRegistry(TextResources.TraceOnUMDValueName());

				// KMD traces (kernel mode)
				uiTraceOnKMDFromRegistry = this.registryTraceConceptCommon.GetDWORDfromRegistry(TextResources.TraceOnKMDValueName());

				astrPathMPFromRegistry = this.registryTraceConceptCommon.GetMultiStringValuesFromRegistryWithModulePath(TextResources.PathMPValueName());
				astrPathUMDFromRegistry = this.registryTraceConceptCommon.GetMultiStringValuesFromRegistryWithModulePath(TextResources.PathUMDValueName());
				astrPathKMDFromRegistry = this.registryTraceConceptCommon.GetMultiStringValuesFromRegistryWithModulePath(TextResources.PathKMDValueName());

				// anything to export?
				if ((uiTraceOnMPFromRegistry != 0) && (astrPathMPFromRegistry != null) && (astrPathMPFromRegistry.Length != 0) || (uiTraceOnUMDFromRegistry != 0) && (astrPathUMDFromRegistry != null) && (astrPathUMDFromRegistry.Length != 0) || (uiTraceOnKMDFromRegistry != 0) && (astrPathKMDFromRegistry != null) && (astrPathKMDFromRegistry.Length != 0)) {
					builderContent.AppendLine(TextResources.GlobalTracesSectionHeader());
					// Each group is checked again, so a group with tracing on but no paths writes
					// no line.
					if (uiTraceOnMPFromRegistry > 0) {
						if ((astrPathMPFromRegistry != null) && (astrPathMPFromRegistry.Length != 0)) {
							// Line format: value name, path value name, then every path, each
							// followed by the separator, then the terminator.
							builderContent.Append(TextResources.TraceOnMPValueName() + this.strSeparator + TextResources.PathMPValueName() + this.strSeparator);
							foreach (string strPath in astrPathMPFromRegistry) {
								builderContent.Append(strPath + this.strSeparator);
							}

							builderContent.AppendLine(TextResources.LineTerminator());
						}
					}

					if (uiTraceOnUMDFromRegistry > 0) {
						if ((astrPathUMDFromRegistry != null) && (astrPathUMDFromRegistry.Length != 0)) {
							builderContent.Append(TextResources.TraceOnUMDValueName() + this.strSeparator + TextResources.PathUMDValueName() + this.strSeparator);
							foreach (string strPath in astrPathUMDFromRegistry) {
								builderContent.Append(strPath + this.strSeparator);
							}

							builderContent.AppendLine(TextResources.LineTerminator());
						}
					}

					if (uiTraceOnKMDFromRegistry > 0) {
						if ((astrPathKMDFromRegistry != null) && (astrPathKMDFromRegistry.Length != 0)) {
							builderContent.Append(TextResources.TraceOnKMDValueName() + this.strSeparator + TextResources.PathKMDValueName() + this.strSeparator);
							foreach (string strPath in astrPathKMDFromRegistry) {
								builderContent.Append(strPath + this.strSeparator);
							}

							builderContent.AppendLine(TextResources.LineTerminator());
						}
					}
				}
			}

			// Executables
			if (this.checkBoxExportExecutables.Checked == true) {
				executableList = FormMain.GetExecutablesFromRegistry();
				if (executableList.Count != 0) {
					builderContent.AppendLine(TextResources.ExecutablesSectionHeader());
				}

				foreach (TraceConceptDefines.Executable executable in executableList) {
					builderContent.Append(executable.menuName + this.strSeparator);
					builderContent.Append(executable.executablePath + this.strSeparator);
					builderContent.Append(executable.arguments + this.strSeparator);
					builderContent.Append(executable.workingDirectory + this.strSeparator);
					builderContent.AppendLine(TextResources.LineTerminator());
				}
			}

			// now encode the content of the file
			strEncodedContent = this.EncodeFile(builderContent.ToString());

			this.SaveFile(strEncodedContent);
		}

		/// <summary>
		/// Build a list of registry pending trace keys and create only one line per trace key to speed-up the settings restore process
		/// </summary>
		/// <param name="moduleInfo">Information about module</param>
		private string GetPendingTraceKeys(TraceConceptDefines.ModuleInfo moduleInfo)
		{
			// Shared field reset per module so one module's pending keys never leak into the next
			// module's line.
			this.stringBuilder = new StringBuilder();
			this.stringBuilder.Length = 0;
			this.BuildTraceKeyList(moduleInfo.registryPath + TextResources.TraceKeysSubKey());

			return this.stringBuilder.ToString();
		}

		/// <summary>
		/// Build registry pending trace key list
		/// </summary>
		/// <param name="strRegistryPath">Registry path below which we search for subkeys, recursive</param>
		private void BuildTraceKeyList(string strRegistryPath)
		{
			RegistryKey registryKey;
			string[] astrSubKeys;
			int iValue;

			// Opened for reading only; if it cannot be opened it returns null and the branch is
			// silently skipped.
			registryKey = Registry.LocalMachine.OpenSubKey(strRegistryPath);
			if (registryKey == null) {
				return;
			}

			astrSubKeys = registryKey.GetSubKeyNames();
			// Only leaf keys (no subkeys) are checked for the pending value; an inner key's own
			// value is ignored.
			if (astrSubKeys.GetLength(0) == 0) {
				// get value 'Pending'
				iValue = (int)registryKey.GetValue(TextResources.PendingValueName(), -1);
				// Closed before recursing or returning so open handles do not pile up on deep
				// trees.
				registryKey.Close();
				if (iValue != -1) {
					// Has pending trace keys!
					this.stringBuilder.Append(strRegistryPath + this.strSeparator + iValue.ToString() + this.strSeparator);
				}

				return;
			}

			registryKey.Close();

			foreach (string strSubKey in astrSubKeys) {
				// recursive call
				this.BuildTraceKeyList(strRegistryPath + TextResources.RegistryPathSeparator() + strSubKey);
			}
		}

		/// <summary>
		/// Not used
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{}

		/// <summary>
		/// Enables Ok button only if there is a check in at least one checkbox
		/// </summary>
		private void checkBoxCheckedChanged(object sender, EventArgs e)
		{
			// Keeps OK usable only while something is selected; the designer starts with two boxes
			// checked, so OK starts enabled.
			if ((this.checkBoxExportModules.Checked == false) && (this.checkBoxExportModuleTraceKeys.Checked == false) && (this.checkBoxExportExecutables.Checked == false)) {
				this.buttonOk.Enabled = false;
			} else {
				this.buttonOk.Enabled = true;
			}
		}
	}
}
