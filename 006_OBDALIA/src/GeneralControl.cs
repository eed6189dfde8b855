/*
 * Shows one registered module's file details and a live list of its processes, service state or
 * devices, and lets the user start or stop a service, enable or disable devices, or copy a
 * development build over the module file. The constructor reads the module type from the registry
 * through RegistryTraceConcept, fills the labels, builds the list view and picks one of four
 * list-fill methods as fillListViewDelegate. A background thread then wakes every 3 seconds,
 * rebuilds the WMI device array for NIC and WDM types, and uses Invoke to run the list and label
 * refreshes on the UI thread. Device-state changes run on a worker thread, while a second thread
 * steps the progress bar through the same delegate using task codes 2 to 4. Close must be called
 * to stop these threads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// mode is one of the LIST_VIEW_DELEGATE_TASK_* codes, and returnValue is a bit set of the
/// LIST_VIEW_DELEGATE_CHANGING_DEVICE_STATE_FAILED and LIST_VIEW_DELEGATE_REBOOT_REQUIRED flags.
/// </summary>
public delegate void FillListViewDelegate(int mode, int returnValue);
public delegate void FillLabelsDelegate();

public class GeneralControl : UserControl
{
	public RegistryTraceConcept registryTraceConcept;

	public SharedMemory sharedMemory;

	/// <summary>
	/// Task codes go in the first delegate argument. FIRST_TIME creates the buttons, progress bar
	/// and columns, and the three progress codes are routed to ChangingDeviceStateProgressBar. Any
	/// other value, such as the 0 the updater sends, means a plain refresh.
	/// </summary>
	public const int LIST_VIEW_DELEGATE_TASK_FIRST_TIME = 1;

	public const int LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR = 2;

	public const int LIST_VIEW_DELEGATE_TASK_STEP_PROGRESS_BAR = 3;

	public const int LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR = 4;

	/// <summary>
	/// Result flags go in the second argument and are OR'd together, so 3 means both failed and
	/// reboot required. They share values with the task codes but are read from a separate
	/// argument.
	/// </summary>
	public const int LIST_VIEW_DELEGATE_CHANGING_DEVICE_STATE_FAILED = 1;

	public const int LIST_VIEW_DELEGATE_REBOOT_REQUIRED = 2;

	public string moduleName;

	private string modulePath;

	private string modulePathAndName;

	public string moduleFileLengthString;

	public string moduleDevelopmentFileLengthString;

	private string modulePathRegistry;

	private string driverServiceName;

	private Thread StaticVariablesUpdateThread;

	private uint moduleType;

	private FillListViewDelegate fillListViewDelegate;

	private FillLabelsDelegate fillLabelsDelegate;

	private const uint SYNCHRONIZE = 1048576u;

	private const uint PROCESS_QUERY_INFORMATION = 1024u;

	/// <summary>
	/// UpdateListViewModuleStandardDevice asks for this limited right first and falls back to
	/// PROCESS_QUERY_INFORMATION when OpenProcess returns 0.
	/// </summary>
	private const uint PROCESS_QUERY_LIMITED_INFORMATION = 4096u;

	/// <summary>
	/// GetExitCodeProcess reports this exit code while a process is still running.
	/// </summary>
	private const uint STILL_ACTIVE = 259u;

	private ServiceController serviceController;

	private Thread changingDeviceState;

	private Thread changingDeviceStateProgressBar;

	/// <summary>
	/// True from START_PROGRESS_BAR until STOP_PROGRESS_BAR. While it is set, the selection handler
	/// keeps the enable and disable buttons off.
	/// </summary>
	private bool inProgress;

	/// <summary>
	/// deviceLocation and enable are set by buttonMoveDevice_Click just before the worker thread
	/// starts, and that thread reads them.
	/// </summary>
	private string deviceLocation;

	private bool enable;

	/// <summary>
	/// Sized to the full WMI result count, so only the first driverDevicesListCount slots hold
	/// matching devices and the rest stay null.
	/// </summary>
	private ManagementObject[] driverDevicesList;

	private int driverDevicesListCount;

	/// <summary>
	/// Class GUID string that ChangingDeviceStateThread parses with new Guid. It must be set by a
	/// device-list update before any state change starts.
	/// </summary>
	private string driverGuid;

	private Button buttonEnable;

	private Button buttonDisable;

	private Button buttonStart;

	private Button buttonStop;

	private Button buttonRestart;

	private ProgressBar progressBar1;

	private IContainer components;

	private GroupBox groupBoxModule;

	private Label labelModuleTypeCaption;

	private Label labelFileVersion;

	public Label labelFileDate;

	private Label labelModuleType;

	private Label labelFileVersionCaption;

	private Label labelFileDateCaption;

	private LinkLabel linkLabelModulePath;

	private Label labelDescription;

	private Label labelDescriptionCaption;

	private ListView listViewDevices;

	public LinkLabel linkLabelDevelopmentModulePath;

	private Label labelDevelopmentFileVersion;

	public Label labelDevelopmentFileDate;

	private Label labelDevelopmentFileVersionCaption;

	private Label labelDevelopmentFileDateCaption;

	private Label labelDevelopmentModuleCaption;

	private Label labelModulePathCaption;

	private Button buttonLoadDevelopmentFile;

	public Label labelServiceName;

	private Label labelServiceNameCaption;

	/// <summary>
	/// Status texts indexed by the WMI config manager error code, with 32 entries for codes 0 to
	/// 31. The selection handler treats a row showing entry 0 as enable off and disable on, and
	/// entry 22 as the reverse.
	/// </summary>
	public static string[] ConfigManagerErrorCode = new string[]
	{
		mb.mh.iC(), mb.mh.Jt(), mb.mh.JU(), mb.mh.Ju(), mb.mh.JV(), mb.mh.Jv(), mb.mh.JW(), mb.mh.Jw(), mb.mh.JX(), mb.mh.Jx(),
		mb.mh.JY(), mb.mh.Jy(), mb.mh.JZ(), mb.mh.Jz(), mb.mh.jA(), mb.mh.ja(), mb.mh.jB(), mb.mh.jb(), mb.mh.jC(), mb.mh.jc(),
		mb.mh.jD(), mb.mh.jd(), mb.mh.ic(), mb.mh.jE(), mb.mh.je(), mb.mh.jF(), mb.mh.jF(), mb.mh.jf(), mb.mh.jG(), mb.mh.jg(),
		mb.mh.jH(), mb.mh.jh()
	};

	/// <summary>
	/// Returns the process handle as an int, or 0 when the process cannot be opened with the
	/// requested rights.
	/// </summary>
	[DllImport("kernel32", EntryPoint = "OpenProcess")]
	private static extern int OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

	[DllImport("kernel32.dll", EntryPoint = "GetExitCodeProcess", SetLastError = true)]
	private static extern int GetExitCodeProcess(int hProcess, ref uint lpExitCode);

	[DllImport("kernel32", EntryPoint = "GetLastError", CharSet = CharSet.Unicode, SetLastError = true)]
	internal static extern uint GetLastError();

	[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
	private static extern int CloseHandle(int hObject);

	/// <summary>
	/// The order matters. InitializeComponent must create the labels before LoadControl writes to
	/// them, and registryTraceConcept must exist before LoadControl reads the module type. The
	/// updater thread starts last because it exits at once if fillListViewDelegate is still null.
	/// </summary>
	public GeneralControl(string _moduleName, string _registryPathModule)
	{
		InitializeComponent();
		moduleName = _moduleName;
		modulePathRegistry = _registryPathModule;
		registryTraceConcept = new RegistryTraceConcept(moduleName, modulePathRegistry);
		sharedMemory = new SharedMemory(moduleName);
		LoadControl();
		// This is a foreground thread by default, so it keeps the process alive until Close aborts
		// it.
		StaticVariablesUpdateThread = new Thread(StaticVariablesUpdater);
		StaticVariablesUpdateThread.Start();
	}

	/// <summary>
	/// Aborts and joins the progress, worker and updater threads. The device-state worker gets at
	/// most 5 seconds to end, and the other two are joined without a limit. Always returns true.
	/// </summary>
	public bool Close()
	{
		if (changingDeviceStateProgressBar != null)
		{
			changingDeviceStateProgressBar.Abort();
			changingDeviceStateProgressBar.Join();
		}
		if (changingDeviceState != null)
		{
			changingDeviceState.Abort();
			changingDeviceState.Join(5000);
		}
		if (StaticVariablesUpdateThread != null)
		{
			StaticVariablesUpdateThread.Abort();
			StaticVariablesUpdateThread.Join();
		}
		return true;
	}

	private void LoadControl()
	{
		// moduleType indexes TraceConceptDefines.moduleTypes directly, so a registry value outside
		// that array throws here.
		moduleType = registryTraceConcept.GetDWORDfromRegistry(mb.mh.dS());
		labelModuleType.Text = TraceConceptDefines.moduleTypes[moduleType];
		driverServiceName = registryTraceConcept.GetStringFromRegistry(mb.mh.Iw());
		linkLabelDevelopmentModulePath.Text = registryTraceConcept.GetStringFromRegistry(mb.mh.IX());
		// A value equal to mb.mh.C() is replaced by the mb.mh.Ix() value. UpdateAllStaticVariables
		// and the link click handler treat that value as "no development file chosen".
		if (linkLabelDevelopmentModulePath.Text == mb.mh.C())
		{
			linkLabelDevelopmentModulePath.Text = mb.mh.Ix();
		}
		// Runs before the list view is set up because UpdateListViewModuleDevice shows
		// modulePathAndName, which this call fills in.
		UpdateAllStaticVariables();
		fillLabelsDelegate = UpdateAllStaticVariables;
		// The list view is built here rather than in InitializeComponent and is added only for the
		// five known module types. For any other type the default branch returns without adding
		// it, fillListViewDelegate stays null, and the updater thread ends at once.
		listViewDevices = new ListView();
		listViewDevices.Location = new Point(20, 288);
		listViewDevices.Name = mb.mh.IY();
		listViewDevices.Size = new Size(630, 148);
		listViewDevices.TabIndex = 1;
		listViewDevices.UseCompatibleStateImageBehavior = false;
		listViewDevices.View = View.Details;
		listViewDevices.ItemSelectionChanged += listViewDevices_ItemSelectionChanged;
		switch (moduleType)
		{
		default:
			return;
		case TraceConceptDefines.MODULE_TYPE_EXE:
		case TraceConceptDefines.MODULE_TYPE_DLL:
			fillListViewDelegate = UpdateListViewModuleStandardDevice;
			Controls.Add(listViewDevices);
			UpdateListViewModuleStandardDevice(LIST_VIEW_DELEGATE_TASK_FIRST_TIME, 0);
			return;
		case TraceConceptDefines.MODULE_TYPE_SERVICE:
		case TraceConceptDefines.MODULE_TYPE_LEGACY_DRIVER:
			serviceController = new ServiceController(driverServiceName);
			fillListViewDelegate = UpdateListViewModuleDevice;
			Controls.Add(listViewDevices);
			UpdateListViewModuleDevice(LIST_VIEW_DELEGATE_TASK_FIRST_TIME, 0);
			return;
		case TraceConceptDefines.MODULE_TYPE_NIC_DRIVER:
			fillListViewDelegate = UpdateListViewModulePlugPlayDevice;
			Controls.Add(listViewDevices);
			// The device array is filled before the first list fill so that rows appear
			// immediately instead of after the first 3-second tick.
			UpdatePlugPlayDevicesList();
			UpdateListViewModulePlugPlayDevice(LIST_VIEW_DELEGATE_TASK_FIRST_TIME, 0);
			return;
		case TraceConceptDefines.MODULE_TYPE_WDM_DRIVER:
			fillListViewDelegate = UpdateListViewModuleFilterDevice;
			Controls.Add(listViewDevices);
			UpdateDevicesList();
			UpdateListViewModuleFilterDevice(LIST_VIEW_DELEGATE_TASK_FIRST_TIME, 0);
			return;
		}
	}

	/// <summary>
	/// Runs on the UI thread at load, on every updater tick through Invoke, and after a development
	/// file is copied over the module. It resolves the module path from the registry through
	/// GetFullPathAndName and then fills every file label for the module file and the development
	/// file.
	/// </summary>
	private void UpdateAllStaticVariables()
	{
		TraceConceptDefines.ModuleInfo moduleInfo = default(TraceConceptDefines.ModuleInfo);
		moduleInfo.moduleName = moduleName;
		moduleInfo.modulePath = registryTraceConcept.GetStringFromRegistry(mb.mh.Iy());
		RegistryTraceConcept.GetFullPathAndName(ref moduleInfo);
		modulePath = moduleInfo.modulePath;
		modulePathAndName = moduleInfo.modulePathName;
		moduleInfo.moduleVerboseName = registryTraceConcept.GetStringFromRegistry(mb.mh.IZ());
		// The group box title changes only when a verbose name other than mb.mh.C() is stored;
		// otherwise the designer title stays.
		if (moduleInfo.moduleVerboseName != mb.mh.C())
		{
			groupBoxModule.Text = mb.mh.Iz() + moduleInfo.moduleVerboseName + mb.mh.bB();
		}
		linkLabelModulePath.Text = moduleInfo.modulePathName;
		// The single link is rebuilt to span the whole new text, because the path length can
		// change between refreshes.
		linkLabelModulePath.Links.Clear();
		linkLabelModulePath.Links.Add(0, linkLabelModulePath.Text.Length);
		// The service name is shown only for MODULE_TYPE_SERVICE. Every other type, legacy drivers
		// included, blanks both the caption and the value.
		if (moduleType == TraceConceptDefines.MODULE_TYPE_SERVICE)
		{
			labelServiceName.Text = driverServiceName;
			labelServiceName.Text = labelServiceName.Text.Replace(mb.mh.Bl(), mb.mh.iA());
		}
		else
		{
			labelServiceNameCaption.Text = mb.mh.C();
			labelServiceName.Text = mb.mh.C();
		}
		// Any failure to read version data or file info, such as a missing file, lands in the
		// catch. The catch shows the mb.mh.ib() text as the description and blanks the version and
		// date.
		try
		{
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(modulePathAndName);
			if (versionInfo.FileVersion != null)
			{
				labelFileVersion.Text = versionInfo.FileVersion;
			}
			else
			{
				labelFileVersion.Text = mb.mh.ia();
			}
			if (versionInfo.FileDescription != null)
			{
				labelDescription.Text = versionInfo.FileDescription;
			}
			else
			{
				labelDescription.Text = mb.mh.ia();
			}
			FileInfo fileInfo = new FileInfo(modulePathAndName);
			labelFileDate.Text = fileInfo.LastWriteTime.ToShortDateString() + mb.mh.bQ() + fileInfo.LastWriteTime.ToLongTimeString();
			moduleFileLengthString = string.Format(mb.mh.iB(), fileInfo.Length);
		}
		catch (Exception)
		{
			labelDescription.Text = mb.mh.ib();
			labelFileVersion.Text = mb.mh.C();
			labelFileDate.Text = mb.mh.C();
			moduleFileLengthString = mb.mh.ia();
		}
		// When no development file has been chosen, the load button is turned off and the
		// development labels are blanked before returning.
		if (linkLabelDevelopmentModulePath.Text == mb.mh.Ix())
		{
			labelDevelopmentFileVersion.Text = mb.mh.C();
			labelDevelopmentFileDate.Text = mb.mh.C();
			buttonLoadDevelopmentFile.Enabled = false;
			return;
		}
		try
		{
			FileVersionInfo developmentVersionInfo = FileVersionInfo.GetVersionInfo(linkLabelDevelopmentModulePath.Text);
			if (developmentVersionInfo.FileVersion != null)
			{
				labelDevelopmentFileVersion.Text = developmentVersionInfo.FileVersion;
			}
			else
			{
				labelDevelopmentFileVersion.Text = mb.mh.ia();
			}
			FileInfo developmentFileInfo = new FileInfo(linkLabelDevelopmentModulePath.Text);
			labelDevelopmentFileDate.Text = developmentFileInfo.LastWriteTime.ToShortDateString() + mb.mh.bQ() + developmentFileInfo.LastWriteTime.ToLongTimeString();
			moduleDevelopmentFileLengthString = string.Format(mb.mh.iB(), developmentFileInfo.Length);
			buttonLoadDevelopmentFile.Enabled = true;
		}
		catch (Exception)
		{
			buttonLoadDevelopmentFile.Enabled = false;
			labelDevelopmentFileVersion.Text = mb.mh.ib();
			labelDevelopmentFileDate.Text = mb.mh.ia();
			moduleDevelopmentFileLengthString = mb.mh.ia();
		}
	}

	/// <summary>
	/// Also called with null arguments by every list method after a refresh; it reads only the
	/// current list and service state. For service types, the buttons follow the service Status,
	/// not the selection.
	/// </summary>
	private void listViewDevices_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
	{
		ListView.SelectedListViewItemCollection selectedItems = listViewDevices.SelectedItems;
		ListViewItem listViewItem = null;
		if (selectedItems.Count > 0)
		{
			listViewItem = selectedItems[0];
		}
		switch (moduleType)
		{
		case TraceConceptDefines.MODULE_TYPE_SERVICE:
		case TraceConceptDefines.MODULE_TYPE_LEGACY_DRIVER:
			if (buttonStart != null && buttonStop != null)
			{
				try
				{
					// A status of Stopped or StopPending allows only Start, and Running or Paused
					// allows only Stop. Any other pending state, or an exception such as a missing
					// service, enables both buttons.
					if (serviceController.Status.Equals(ServiceControllerStatus.Stopped) || serviceController.Status.Equals(ServiceControllerStatus.StopPending))
					{
						buttonStart.Enabled = true;
						buttonStop.Enabled = false;
					}
					else if (serviceController.Status.Equals(ServiceControllerStatus.Running) || serviceController.Status.Equals(ServiceControllerStatus.Paused))
					{
						buttonStart.Enabled = false;
						buttonStop.Enabled = true;
					}
					else
					{
						buttonStart.Enabled = true;
						buttonStop.Enabled = true;
					}
				}
				catch (Exception)
				{
					buttonStart.Enabled = true;
					buttonStop.Enabled = true;
				}
			}
			break;
		// NIC rows show the status text in column 2 and WDM rows show it in column 1, matching the
		// column layouts built in their fill methods.
		case TraceConceptDefines.MODULE_TYPE_NIC_DRIVER:
			if (listViewItem == null || inProgress)
			{
				buttonEnable.Enabled = false;
				buttonDisable.Enabled = false;
			}
			else if (listViewItem.SubItems[2].Text == ConfigManagerErrorCode[0])
			{
				buttonEnable.Enabled = false;
				buttonDisable.Enabled = true;
			}
			else if (listViewItem.SubItems[2].Text == ConfigManagerErrorCode[22])
			{
				buttonEnable.Enabled = true;
				buttonDisable.Enabled = false;
			}
			else
			{
				buttonEnable.Enabled = true;
				buttonDisable.Enabled = true;
			}
			break;
		case TraceConceptDefines.MODULE_TYPE_WDM_DRIVER:
			if (listViewItem == null || inProgress)
			{
				buttonEnable.Enabled = false;
				buttonDisable.Enabled = false;
			}
			else if (listViewItem.SubItems[1].Text == ConfigManagerErrorCode[0])
			{
				buttonEnable.Enabled = false;
				buttonDisable.Enabled = true;
			}
			else if (listViewItem.SubItems[1].Text == ConfigManagerErrorCode[22])
			{
				buttonEnable.Enabled = true;
				buttonDisable.Enabled = false;
			}
			else
			{
				buttonEnable.Enabled = true;
				buttonDisable.Enabled = true;
			}
			break;
		}
	}

	/// <summary>
	/// parameters {0, 0} make each list method do a plain refresh with no message boxes. Invoke
	/// blocks this thread until the UI thread has run the call. The loop ends only when Close
	/// aborts the thread.
	/// </summary>
	private void StaticVariablesUpdater()
	{
		object[] parameters = new object[2] { 0, 0 };
		if (fillListViewDelegate == null)
		{
			return;
		}
		while (true)
		{
			// The thread sleeps before refreshing, so the first periodic refresh comes about 3
			// seconds after construction.
			Thread.Sleep(3000);
			if (moduleType == TraceConceptDefines.MODULE_TYPE_NIC_DRIVER)
			{
				UpdatePlugPlayDevicesList();
			}
			if (moduleType == TraceConceptDefines.MODULE_TYPE_WDM_DRIVER)
			{
				UpdateDevicesList();
			}
			listViewDevices.Invoke(fillListViewDelegate, parameters);
			labelModulePathCaption.Invoke(fillLabelsDelegate);
		}
	}

	/// <summary>
	/// Rebuilds driverDevicesList from the WMI query, keeping devices whose service name matches
	/// the module's service name ignoring case and that have a name, instance id and class GUID.
	/// The array is rebuilt under a lock on this. A null service name returns early and leaves the
	/// previous array in place.
	/// </summary>
	private void UpdateDevicesList()
	{
		string serviceName = registryTraceConcept.GetStringFromRegistry(mb.mh.Iw());
		if (serviceName == null)
		{
			return;
		}
		Monitor.Enter(this);
		try
		{
			ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher(mb.mh.iD()).Get();
			driverDevicesList = new ManagementObject[managementObjectCollection.Count];
			driverDevicesListCount = 0;
			foreach (ManagementObject managementObject in managementObjectCollection)
			{
				string deviceName = (string)managementObject[mb.mh.id()];
				string deviceServiceName = (string)managementObject[mb.mh.iE()];
				string deviceInstanceId = (string)managementObject[mb.mh.ie()];
				string classGuid = (string)managementObject[mb.mh.iF()];
				if (deviceServiceName != null && deviceServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase) && deviceName != null && deviceInstanceId != null && classGuid != null)
				{
					driverDevicesList[driverDevicesListCount++] = managementObject;
					// Each match overwrites driverGuid, so it ends up holding the class GUID of
					// the last matching device.
					driverGuid = classGuid;
				}
			}
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	/// <summary>
	/// NIC variant. A device is kept when its name contains the registry substring, matched
	/// case-sensitively by Contains, and its instance id is present. driverGuid is set to the fixed
	/// mb.mh.ig() value instead of being read from the device.
	/// </summary>
	private void UpdatePlugPlayDevicesList()
	{
		string deviceNamePart = registryTraceConcept.GetStringFromRegistry(mb.mh.@if());
		if (deviceNamePart == null)
		{
			return;
		}
		Monitor.Enter(this);
		try
		{
			ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher(mb.mh.iG()).Get();
			driverDevicesList = new ManagementObject[managementObjectCollection.Count];
			driverDevicesListCount = 0;
			foreach (ManagementObject managementObject in managementObjectCollection)
			{
				// A device whose property is null is not kept.
				string deviceName = (string)managementObject[mb.mh.id()];
				if (deviceName != null && deviceName.Contains(deviceNamePart) && (string)managementObject[mb.mh.ie()] != null)
				{
					driverGuid = mb.mh.ig();
					driverDevicesList[driverDevicesListCount++] = managementObject;
				}
			}
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	/// <summary>
	/// The flag messages are shown first, then the progress task codes are handled and return
	/// without touching the list. So after a device change, the bar stays visible until the user
	/// dismisses the message boxes.
	/// </summary>
	private void UpdateListViewModuleFilterDevice(int taskType, int returnValue)
	{
		bool refill = false;
		if ((returnValue & LIST_VIEW_DELEGATE_CHANGING_DEVICE_STATE_FAILED) > 0)
		{
			MessageBox.Show(mb.mh.iH(), mb.mh.ih(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		if ((returnValue & LIST_VIEW_DELEGATE_REBOOT_REQUIRED) > 0)
		{
			MessageBox.Show(mb.mh.iI(), mb.mh.ih(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		if (taskType == LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR || taskType == LIST_VIEW_DELEGATE_TASK_STEP_PROGRESS_BAR || taskType == LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR)
		{
			ChangingDeviceStateProgressBar(taskType);
			return;
		}
		SuspendLayout();
		if (taskType == LIST_VIEW_DELEGATE_TASK_FIRST_TIME)
		{
			buttonEnable = new Button();
			buttonEnable.Enabled = false;
			buttonEnable.Location = new Point(45, 460);
			buttonEnable.Name = mb.mh.ii();
			buttonEnable.Size = new Size(92, 27);
			buttonEnable.TabIndex = 1;
			buttonEnable.Text = mb.mh.iJ();
			buttonEnable.UseVisualStyleBackColor = true;
			buttonEnable.Click += new EventHandler(buttonMoveDevice_Click);
			Controls.Add(buttonEnable);
			buttonDisable = new Button();
			buttonDisable.Enabled = false;
			buttonDisable.Location = new Point(220, 460);
			buttonDisable.Name = mb.mh.ij();
			buttonDisable.Size = new Size(92, 27);
			buttonDisable.TabIndex = 2;
			buttonDisable.Text = mb.mh.iK();
			buttonDisable.UseVisualStyleBackColor = true;
			buttonDisable.Click += new EventHandler(buttonMoveDevice_Click);
			Controls.Add(buttonDisable);
			progressBar1 = new ProgressBar();
			progressBar1.Location = new Point(395, 468);
			progressBar1.Name = mb.mh.ik();
			progressBar1.Size = new Size(60, 12);
			progressBar1.TabIndex = 1;
			progressBar1.Visible = false;
			Controls.Add(progressBar1);
			ColumnHeader columnHeader = new ColumnHeader();
			columnHeader.Text = mb.mh.iL();
			columnHeader.Width = 300;
			ColumnHeader columnHeader2 = new ColumnHeader();
			columnHeader2.Text = mb.mh.il();
			columnHeader2.Width = 175;
			listViewDevices.Columns.AddRange(new ColumnHeader[2] { columnHeader, columnHeader2 });
		}
		string location;
		string[] columnTexts = new string[2];
		int lastColumn;
		int column;
		bool rebuild = true;
		while (rebuild)
		{
			rebuild = false;
			lastColumn = 1;
			// The list is cleared and refilled when this is the first call, when it is empty, or
			// when the device count differs. Example: 3 rows shown and 2 devices now found, so the
			// counts differ and the list is refilled. With equal counts, the rows are compared
			// instead.
			if (taskType == LIST_VIEW_DELEGATE_TASK_FIRST_TIME || refill || listViewDevices.Items.Count == 0 || driverDevicesListCount != listViewDevices.Items.Count)
			{
				refill = true;
				listViewDevices.Items.Clear();
			}
			int row = 0;
			for (int i = 0; i < driverDevicesListCount; i++)
			{
				columnTexts[0] = (string)driverDevicesList[i][mb.mh.id()];
				if (driverDevicesList[i][mb.mh.iM()] != null)
				{
					uint errorCode = (uint)driverDevicesList[i][mb.mh.iM()];
					// errorCode is unsigned, so only codes 0 to 31 index the table. A code such as
					// 40 shows the mb.mh.im() text, and a missing value shows mb.mh.iN().
					if (errorCode <= ConfigManagerErrorCode.Length - 1)
					{
						columnTexts[1] = ConfigManagerErrorCode[errorCode];
					}
					else
					{
						columnTexts[1] = mb.mh.im();
					}
				}
				else
				{
					columnTexts[1] = mb.mh.iN();
				}
				// Null texts are replaced so that ListViewItem and the row comparison below always
				// work with non-null strings.
				for (column = 0; column <= lastColumn; column++)
				{
					if (columnTexts[column] == null)
					{
						columnTexts[column] = mb.mh.C();
					}
				}
				if (refill)
				{
					ListViewItem listViewItem = new ListViewItem(columnTexts);
					// Each row's Tag holds the device's location value from its registry key.
					// buttonMoveDevice_Click later passes this value to ChangeState. Values
					// containing the mb.mh.DT() text are rewritten by ReformatDeviceLocationString
					// first.
					location = GetDeviceLocationString((string)driverDevicesList[i][mb.mh.ie()], mb.mh.@in());
					if (location == null)
					{
						location = mb.mh.iN();
					}
					if (location.Contains(mb.mh.DT()))
					{
						location = ReformatDeviceLocationString(location);
					}
					listViewItem.Tag = location;
					listViewDevices.Items.Add(listViewItem);
					continue;
				}
				// A difference in any shown column sets refill and restarts the outer loop, so the
				// list is cleared and filled again from scratch. This keeps the selection
				// untouched when nothing has changed.
				if (listViewDevices.Items[row].SubItems[0].Text != columnTexts[0] || listViewDevices.Items[row].SubItems[1].Text != columnTexts[1])
				{
					refill = true;
					rebuild = true;
					break;
				}
				row++;
			}
		}
		// Refreshes the button states because the rows or their status texts may have changed.
		listViewDevices_ItemSelectionChanged(null, null);
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Same flow as UpdateListViewModuleFilterDevice but with three columns. Column 0 comes from
	/// the device's registry value named by mb.mh.io() and falls back to the WMI device name,
	/// column 1 is the WMI property from mb.mh.iP(), and column 2 is the status.
	/// </summary>
	private void UpdateListViewModulePlugPlayDevice(int taskType, int returnValue)
	{
		bool refill = false;
		if ((returnValue & LIST_VIEW_DELEGATE_CHANGING_DEVICE_STATE_FAILED) > 0)
		{
			MessageBox.Show(mb.mh.iH(), mb.mh.ih(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		if ((returnValue & LIST_VIEW_DELEGATE_REBOOT_REQUIRED) > 0)
		{
			MessageBox.Show(mb.mh.iI(), mb.mh.ih(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		if (taskType == LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR || taskType == LIST_VIEW_DELEGATE_TASK_STEP_PROGRESS_BAR || taskType == LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR)
		{
			ChangingDeviceStateProgressBar(taskType);
			return;
		}
		SuspendLayout();
		if (taskType == LIST_VIEW_DELEGATE_TASK_FIRST_TIME)
		{
			buttonEnable = new Button();
			buttonEnable.Enabled = false;
			buttonEnable.Location = new Point(45, 460);
			buttonEnable.Name = mb.mh.ii();
			buttonEnable.Size = new Size(92, 27);
			buttonEnable.TabIndex = 1;
			buttonEnable.Text = mb.mh.iJ();
			buttonEnable.UseVisualStyleBackColor = true;
			buttonEnable.Click += new EventHandler(buttonMoveDevice_Click);
			Controls.Add(buttonEnable);
			buttonDisable = new Button();
			buttonDisable.Enabled = false;
			buttonDisable.Location = new Point(220, 460);
			buttonDisable.Name = mb.mh.ij();
			buttonDisable.Size = new Size(92, 27);
			buttonDisable.TabIndex = 2;
			buttonDisable.Text = mb.mh.iK();
			buttonDisable.UseVisualStyleBackColor = true;
			buttonDisable.Click += new EventHandler(buttonMoveDevice_Click);
			Controls.Add(buttonDisable);
			progressBar1 = new ProgressBar();
			progressBar1.Location = new Point(395, 468);
			progressBar1.Name = mb.mh.ik();
			progressBar1.Size = new Size(60, 12);
			progressBar1.TabIndex = 1;
			progressBar1.Visible = false;
			Controls.Add(progressBar1);
			ColumnHeader columnHeader = new ColumnHeader();
			columnHeader.Text = mb.mh.iL();
			columnHeader.Width = 300;
			ColumnHeader columnHeader2 = new ColumnHeader();
			columnHeader2.Text = mb.mh.iO();
			columnHeader2.Width = 150;
			ColumnHeader columnHeader3 = new ColumnHeader();
			columnHeader3.Text = mb.mh.il();
			columnHeader3.Width = 175;
			listViewDevices.Columns.AddRange(new ColumnHeader[3] { columnHeader, columnHeader2, columnHeader3 });
		}
		string location;
		string[] columnTexts = new string[3];
		int lastColumn;
		int column;
		bool rebuild = true;
		while (rebuild)
		{
			rebuild = false;
			lastColumn = 2;
			if (taskType == LIST_VIEW_DELEGATE_TASK_FIRST_TIME || refill || listViewDevices.Items.Count == 0 || driverDevicesListCount != listViewDevices.Items.Count)
			{
				refill = true;
				listViewDevices.Items.Clear();
			}
			int row = 0;
			for (int i = 0; i < driverDevicesListCount; i++)
			{
				// The registry is read for every device on every tick, not only when refilling,
				// because column 0 takes part in the change comparison.
				columnTexts[0] = GetDeviceLocationString((string)driverDevicesList[i][mb.mh.ie()], mb.mh.io());
				if (columnTexts[0] == null)
				{
					columnTexts[0] = (string)driverDevicesList[i][mb.mh.id()];
				}
				columnTexts[1] = (string)driverDevicesList[i][mb.mh.iP()];
				if (driverDevicesList[i][mb.mh.iM()] != null)
				{
					uint errorCode = (uint)driverDevicesList[i][mb.mh.iM()];
					if (errorCode <= ConfigManagerErrorCode.Length - 1)
					{
						columnTexts[2] = ConfigManagerErrorCode[errorCode];
					}
					else
					{
						columnTexts[2] = mb.mh.im();
					}
				}
				else
				{
					columnTexts[2] = mb.mh.iN();
				}
				for (column = 0; column <= lastColumn; column++)
				{
					if (columnTexts[column] == null)
					{
						columnTexts[column] = mb.mh.C();
					}
				}
				if (refill)
				{
					ListViewItem listViewItem = new ListViewItem(columnTexts);
					location = GetDeviceLocationString((string)driverDevicesList[i][mb.mh.ie()], mb.mh.@in());
					if (location == null)
					{
						location = mb.mh.iN();
					}
					if (location.Contains(mb.mh.DT()))
					{
						location = ReformatDeviceLocationString(location);
					}
					listViewItem.Tag = location;
					listViewDevices.Items.Add(listViewItem);
					continue;
				}
				if (listViewDevices.Items[row].SubItems[0].Text != columnTexts[0] || listViewDevices.Items[row].SubItems[1].Text != columnTexts[1] || listViewDevices.Items[row].SubItems[2].Text != columnTexts[2])
				{
					refill = true;
					rebuild = true;
					break;
				}
				row++;
			}
		}
		listViewDevices_ItemSelectionChanged(null, null);
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Service and legacy driver view. Each call clears the list and adds one row holding the
	/// service status and the module path. Task codes other than FIRST_TIME, including the STEP
	/// calls from the progress thread, all lead to this same refresh, and returnValue is not read.
	/// </summary>
	private void UpdateListViewModuleDevice(int taskType, int returnValue)
	{
		SuspendLayout();
		if (taskType == LIST_VIEW_DELEGATE_TASK_FIRST_TIME)
		{
			buttonStart = new Button();
			buttonStart.Location = new Point(45, 460);
			buttonStart.Name = mb.mh.ip();
			buttonStart.Size = new Size(92, 27);
			buttonStart.TabIndex = 1;
			if (moduleType == TraceConceptDefines.MODULE_TYPE_LEGACY_DRIVER)
			{
				buttonStart.Text = mb.mh.iQ();
			}
			else
			{
				buttonStart.Text = mb.mh.iq();
			}
			buttonStart.UseVisualStyleBackColor = true;
			buttonStart.Click += new EventHandler(buttonStart_Click);
			Controls.Add(buttonStart);
			buttonStop = new Button();
			buttonStop.Location = new Point(220, 460);
			buttonStop.Name = mb.mh.iR();
			buttonStop.Size = new Size(92, 27);
			buttonStop.TabIndex = 2;
			if (moduleType == TraceConceptDefines.MODULE_TYPE_LEGACY_DRIVER)
			{
				buttonStop.Text = mb.mh.ir();
			}
			else
			{
				buttonStop.Text = mb.mh.iS();
			}
			buttonStop.UseVisualStyleBackColor = true;
			buttonStop.Click += new EventHandler(buttonStop_Click);
			Controls.Add(buttonStop);
			progressBar1 = new ProgressBar();
			progressBar1.Location = new Point(395, 468);
			progressBar1.Name = mb.mh.ik();
			progressBar1.Size = new Size(60, 12);
			progressBar1.TabIndex = 1;
			progressBar1.Visible = false;
			Controls.Add(progressBar1);
			ColumnHeader columnHeader = new ColumnHeader();
			columnHeader.Text = mb.mh.il();
			columnHeader.Width = 175;
			ColumnHeader columnHeader2 = new ColumnHeader();
			columnHeader2.Text = mb.mh.@is();
			columnHeader2.Width = 450;
			listViewDevices.Columns.AddRange(new ColumnHeader[2] { columnHeader, columnHeader2 });
		}
		listViewDevices.Items.Clear();
		string[] columnTexts = new string[2];
		try
		{
			// Refresh makes Status query the service again instead of returning the value cached
			// by the ServiceController. If the service cannot be queried, the row shows the
			// mb.mh.iT() text.
			serviceController.Refresh();
			columnTexts[0] = serviceController.Status.ToString();
		}
		catch (Exception)
		{
			columnTexts[0] = mb.mh.iT();
		}
		columnTexts[1] = modulePathAndName;
		ListViewItem listViewItem = new ListViewItem(columnTexts);
		listViewDevices.Items.Add(listViewItem);
		listViewDevices_ItemSelectionChanged(null, null);
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Lists one row per non-zero process id slot of the module entry read from shared memory. If
	/// OpenModuleEntry fails, the list stays empty, and layout is resumed before the early return.
	/// </summary>
	private void UpdateListViewModuleStandardDevice(int taskType, int returnValue)
	{
		uint exitCode = 0u;
		SuspendLayout();
		if (taskType == LIST_VIEW_DELEGATE_TASK_FIRST_TIME)
		{
			if (moduleType == TraceConceptDefines.MODULE_TYPE_EXE)
			{
				buttonRestart = new Button();
				buttonRestart.Location = new Point(45, 460);
				buttonRestart.Name = mb.mh.ip();
				buttonRestart.Size = new Size(92, 27);
				buttonRestart.TabIndex = 1;
				buttonRestart.Text = mb.mh.it();
				buttonRestart.UseVisualStyleBackColor = true;
				buttonRestart.Click += new EventHandler(buttonView_Click);
				Controls.Add(buttonRestart);
			}
			ColumnHeader columnHeader = new ColumnHeader();
			columnHeader.Text = mb.mh.iU();
			columnHeader.Width = 150;
			ColumnHeader columnHeader2 = new ColumnHeader();
			columnHeader2.Text = mb.mh.iu();
			columnHeader2.Width = 50;
			ColumnHeader columnHeader3 = new ColumnHeader();
			columnHeader3.Text = mb.mh.@is();
			columnHeader3.Width = 425;
			listViewDevices.View = View.Details;
			listViewDevices.CheckBoxes = false;
			listViewDevices.Columns.AddRange(new ColumnHeader[3] { columnHeader, columnHeader2, columnHeader3 });
		}
		listViewDevices.Items.Clear();
		TraceConceptDefines.TC_ModuleEntry moduleEntry;
		if (sharedMemory.OpenModuleEntry())
		{
			moduleEntry = sharedMemory.GetModuleEntry(true);
			sharedMemory.CloseModuleEntry();
		}
		else
		{
			ResumeLayout(false);
			PerformLayout();
			return;
		}
		for (int i = 0; i < TraceConceptDefines.MAX_PROCESS_COUNT; i++)
		{
			if (moduleEntry.processId[i] == 0)
			{
				continue;
			}
			string[] columnTexts = new string[3];
			// Falls back to PROCESS_QUERY_INFORMATION when the limited right fails. If both calls
			// return 0, the process is shown as not running.
			int processHandle = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, moduleEntry.processId[i]);
			if (processHandle == 0)
			{
				processHandle = OpenProcess(PROCESS_QUERY_INFORMATION, false, moduleEntry.processId[i]);
			}
			if (processHandle != 0)
			{
				exitCode = 0u;
				// The handle is closed right after the query, and processHandle is used only as a
				// running/not-running flag from here on. A process counts as ended only when
				// GetExitCodeProcess succeeds (non-zero) and the exit code is not STILL_ACTIVE; if
				// the query fails, the row is still shown as running.
				int exitCodeProcess = GetExitCodeProcess(processHandle, ref exitCode);
				CloseHandle(processHandle);
				if (exitCodeProcess != 0 && exitCode != STILL_ACTIVE)
				{
					processHandle = 0;
				}
			}
			if (processHandle != 0)
			{
				// processName is one flat byte array, and slot i starts at i *
				// PROCESS_NAME_STRING_SIZE. Example: with a size of 260, slot 2 starts at byte
				// 520. Rows for ended processes get the mb.mh.iV() prefix.
				columnTexts[0] = Path.GetFileName(SharedMemory.GetStringFromByteArray(moduleEntry.processName, i * TraceConceptDefines.PROCESS_NAME_STRING_SIZE));
			}
			else
			{
				columnTexts[0] = mb.mh.iV() + Path.GetFileName(SharedMemory.GetStringFromByteArray(moduleEntry.processName, i * TraceConceptDefines.PROCESS_NAME_STRING_SIZE));
			}
			columnTexts[1] = Convert.ToString(moduleEntry.processId[i]);
			columnTexts[2] = SharedMemory.GetStringFromByteArray(moduleEntry.processName, i * TraceConceptDefines.PROCESS_NAME_STRING_SIZE);
			ListViewItem listViewItem = new ListViewItem(columnTexts);
			listViewItem.StateImageIndex = 0;
			listViewDevices.Items.Add(listViewItem);
		}
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Opens the device's key under HKLM at mb.mh.iv() plus the instance id and returns the named
	/// value. Returns null when the key does not exist, and the callers substitute their own
	/// fallback texts.
	/// </summary>
	private string GetDeviceLocationString(string deviceInstanceID, string fieldString)
	{
		RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(mb.mh.iv() + deviceInstanceID);
		if (registryKey == null)
		{
			return null;
		}
		string result = (string)registryKey.GetValue(fieldString);
		registryKey.Close();
		return result;
	}

	/// <summary>
	/// Starts the program named by mb.mh.w() with mb.mh.X() followed by the full module path as its
	/// argument.
	/// </summary>
	private void linkLabelModulePath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		Process.Start(mb.mh.w(), mb.mh.X() + modulePathAndName);
	}

	/// <summary>
	/// The chosen file must have the same file name as the module file, compared ignoring case;
	/// otherwise a message is shown and nothing changes. On a match, the path is shown and stored
	/// in the registry, and the registry write happens even if reading its version or date fails.
	/// </summary>
	private void linkLabelDevelopmentModulePath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		if (linkLabelDevelopmentModulePath.Text == mb.mh.Ix())
		{
			// With no development file chosen yet, the dialog opens in the folder named by the
			// environment variable from mb.mh.aM().
			openFileDialog.InitialDirectory = Environment.GetEnvironmentVariable(mb.mh.aM());
		}
		else
		{
			openFileDialog.InitialDirectory = Path.GetDirectoryName(linkLabelDevelopmentModulePath.Text);
		}
		openFileDialog.Filter = mb.mh.iW();
		openFileDialog.FilterIndex = 1;
		if (openFileDialog.ShowDialog() != DialogResult.OK)
		{
			return;
		}
		if (string.Compare(Path.GetFileName(openFileDialog.FileName), Path.GetFileName(modulePathAndName), ignoreCase: true) != 0)
		{
			MessageBox.Show(mb.mh.iw(), mb.mh.iX(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		linkLabelDevelopmentModulePath.Text = openFileDialog.FileName;
		try
		{
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(openFileDialog.FileName);
			if (versionInfo.FileVersion != null)
			{
				labelDevelopmentFileVersion.Text = versionInfo.FileVersion;
			}
			else
			{
				labelDevelopmentFileVersion.Text = mb.mh.ia();
			}
			FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
			labelDevelopmentFileDate.Text = fileInfo.LastWriteTime.ToShortDateString() + mb.mh.bQ() + fileInfo.LastWriteTime.ToLongTimeString();
			moduleDevelopmentFileLengthString = string.Format(mb.mh.ix(), fileInfo.Length);
			buttonLoadDevelopmentFile.Enabled = true;
		}
		catch (Exception)
		{
			labelDevelopmentFileVersion.Text = mb.mh.ia();
			labelDevelopmentFileDate.Text = mb.mh.ia();
			moduleDevelopmentFileLengthString = mb.mh.ia();
			buttonLoadDevelopmentFile.Enabled = false;
		}
		registryTraceConcept.SetStringInRegistry(mb.mh.IX(), openFileDialog.FileName);
	}

	/// <summary>
	/// Asks for confirmation through FormFileReplacement only when the module file already exists;
	/// a missing target is copied without asking. The copy overwrites the module file, and a
	/// failure shows the exception text and leaves the labels unchanged.
	/// </summary>
	private void buttonLoadDevelopmentFile_Click(object sender, EventArgs e)
	{
		FormFileReplacement formFileReplacement = new FormFileReplacement(this);
		if (File.Exists(linkLabelModulePath.Text) && formFileReplacement.ShowDialog() != DialogResult.OK)
		{
			return;
		}
		Cursor.Current = Cursors.WaitCursor;
		try
		{
			File.Copy(linkLabelDevelopmentModulePath.Text, linkLabelModulePath.Text, overwrite: true);
		}
		catch (Exception ex)
		{
			MessageBox.Show(mb.mh.iY() + ex.ToString(), mb.mh.iy(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			Cursor.Current = Cursors.Default;
			return;
		}
		// Re-reads version, date and size so the labels reflect the newly copied file.
		UpdateAllStaticVariables();
		Cursor.Current = Cursors.Default;
	}

	/// <summary>
	/// Handler for buttonRestart, which exists only for EXE modules. It starts the module file, and
	/// any failure to start it is reported in a message box.
	/// </summary>
	private void buttonView_Click(object sender, EventArgs e)
	{
		try
		{
			Process.Start(modulePathAndName);
		}
		catch (Exception)
		{
			MessageBox.Show(mb.mh.iZ() + modulePathAndName + mb.mh.iz(), mb.mh.JA(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}

	private void buttonStart_Click(object sender, EventArgs e)
	{
		// Start and stop block the UI thread in WaitForStatus, for at most 30 seconds; a service that
		// does not get there by then counts as failed. The progress thread's Invoke calls queue up
		// until that wait ends.
		ChangingDeviceStateProgressBar(LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR);
		changingDeviceStateProgressBar = new Thread(ChangingDeviceStateProgressBarThread);
		changingDeviceStateProgressBar.Start();
		try
		{
			// The service is started only from Stopped or StopPending, matching the state in which
			// the selection handler enables this button.
			if (serviceController.Status.Equals(ServiceControllerStatus.Stopped) || serviceController.Status.Equals(ServiceControllerStatus.StopPending))
			{
				serviceController.Start();
				serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
			}
		}
		catch (Exception)
		{
			MessageBox.Show(mb.mh.iZ() + driverServiceName + mb.mh.iz(), mb.mh.Ja(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		// The progress thread is aborted and joined before the bar is hidden, so no STEP call can
		// arrive after STOP has reset the bar.
		changingDeviceStateProgressBar.Abort();
		changingDeviceStateProgressBar.Join();
		changingDeviceStateProgressBar = null;
		ChangingDeviceStateProgressBar(LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR);
	}

	private void buttonStop_Click(object sender, EventArgs e)
	{
		ChangingDeviceStateProgressBar(LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR);
		changingDeviceStateProgressBar = new Thread(ChangingDeviceStateProgressBarThread);
		changingDeviceStateProgressBar.Start();
		try
		{
			// The service is stopped only from Running or Paused; in any other state this click
			// just shows and hides the bar.
			if (serviceController.Status.Equals(ServiceControllerStatus.Running) || serviceController.Status.Equals(ServiceControllerStatus.Paused))
			{
				serviceController.Stop();
				serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
			}
		}
		catch (Exception)
		{
			MessageBox.Show(mb.mh.JB() + driverServiceName + mb.mh.iz(), mb.mh.Jb(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		changingDeviceStateProgressBar.Abort();
		changingDeviceStateProgressBar.Join();
		changingDeviceStateProgressBar = null;
		ChangingDeviceStateProgressBar(LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR);
	}

	/// <summary>
	/// Splits the location on ';' and takes the second-to-last part as a template. The last part,
	/// with the mb.mh.JC() and mb.mh.Jc() texts removed, is split on ','. When it yields at least
	/// three pieces, they replace the mb.mh.JD(), mb.mh.Jd() and mb.mh.JE() markers in the
	/// template. Example: "a;b;c" gives template "b" and one piece, so the result is "b". Fewer
	/// than two ';' parts return the mb.mh.C() value.
	/// </summary>
	private string ReformatDeviceLocationString(string deviceLocationString)
	{
		string result = mb.mh.C();
		string[] parts = deviceLocationString.Split(';');
		if (parts.GetLength(0) >= 2)
		{
			result = parts[parts.GetLength(0) - 2];
			parts = parts[parts.GetLength(0) - 1].Replace(mb.mh.JC(), mb.mh.C()).Replace(mb.mh.Jc(), mb.mh.C()).Split(',');
			if (parts.GetLength(0) >= 3)
			{
				result = result.Replace(mb.mh.JD(), parts[0]);
				result = result.Replace(mb.mh.Jd(), parts[1]);
				result = result.Replace(mb.mh.JE(), parts[2]);
			}
		}
		return result;
	}

	/// <summary>
	/// Acts on the focused row, not the selected one, and does nothing when no row has focus or its
	/// Tag is null. The button's Name decides the direction, since buttonEnable is named with
	/// mb.mh.ii().
	/// </summary>
	private void buttonMoveDevice_Click(object sender, EventArgs e)
	{
		ListViewItem listViewItem = listViewDevices.FocusedItem;
		if (listViewItem == null)
		{
			return;
		}
		deviceLocation = (string)listViewItem.Tag;
		if (deviceLocation == null)
		{
			return;
		}
		if (((Button)sender).Name == mb.mh.ii())
		{
			enable = true;
		}
		else
		{
			enable = false;
		}
		// Waits up to 3 seconds for a previous worker to finish. If it is still running, the click
		// is dropped silently. Join returns true at once for a worker that has already ended.
		if (changingDeviceState != null && !changingDeviceState.Join(3000))
		{
			return;
		}
		changingDeviceState = new Thread(ChangingDeviceStateThread);
		changingDeviceState.Start();
	}

	/// <summary>
	/// Runs off the UI thread and reaches the controls only through Invoke with
	/// fillListViewDelegate. It shows the bar, starts a stepping thread, calls ChangeState with
	/// DICS_ENABLE or DICS_DISABLE, and then stops the stepping thread. Finally it sends STOP
	/// together with the result flags. Example: a failed change that also needs a reboot sends 1|2
	/// = 3, so both messages appear.
	/// </summary>
	private void ChangingDeviceStateThread()
	{
		bool changed = false;
		bool rebootRequired = false;
		DeviceSetup.DeviceStateChanger deviceStateChanger = new DeviceSetup.DeviceStateChanger();
		Guid classGuid = new Guid(driverGuid);
		object[] parameters = new object[2] { LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR, 0 };
		listViewDevices.Invoke(fillListViewDelegate, parameters);
		// The same field is used by the service button handlers, and Close aborts whichever thread
		// it holds at that moment.
		changingDeviceStateProgressBar = new Thread(ChangingDeviceStateProgressBarThread);
		changingDeviceStateProgressBar.Start();
		changed = ((!enable) ? deviceStateChanger.ChangeState(classGuid, deviceLocation, driverServiceName, DeviceSetup.SetupApi.DICS_DISABLE, ref rebootRequired) : deviceStateChanger.ChangeState(classGuid, deviceLocation, driverServiceName, DeviceSetup.SetupApi.DICS_ENABLE, ref rebootRequired));
		changingDeviceStateProgressBar.Abort();
		changingDeviceStateProgressBar.Join();
		changingDeviceStateProgressBar = null;
		int result = 0;
		if (!changed)
		{
			result |= LIST_VIEW_DELEGATE_CHANGING_DEVICE_STATE_FAILED;
		}
		if (rebootRequired)
		{
			result |= LIST_VIEW_DELEGATE_REBOOT_REQUIRED;
		}
		parameters[0] = LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR;
		parameters[1] = result;
		listViewDevices.Invoke(fillListViewDelegate, parameters);
	}

	/// <summary>
	/// Sends a STEP task every 200 ms until the thread is aborted. Each Invoke waits for the UI
	/// thread to handle it.
	/// </summary>
	private void ChangingDeviceStateProgressBarThread()
	{
		object[] parameters = new object[2] { LIST_VIEW_DELEGATE_TASK_STEP_PROGRESS_BAR, 0 };
		if (fillListViewDelegate == null)
		{
			return;
		}
		while (true)
		{
			Thread.Sleep(200);
			listViewDevices.Invoke(fillListViewDelegate, parameters);
		}
	}

	/// <summary>
	/// Runs on the UI thread. START and STOP also set inProgress, which the selection handler
	/// reads. STEP wraps the bar: at its Maximum the value resets to 0 and then steps. With the
	/// ProgressBar defaults of 100 and 10, that is ten steps per cycle, or about 2 seconds at 200
	/// ms per step.
	/// </summary>
	private void ChangingDeviceStateProgressBar(int taskType)
	{
		if (taskType == LIST_VIEW_DELEGATE_TASK_START_PROGRESS_BAR)
		{
			inProgress = true;
			progressBar1.Value = 0;
			progressBar1.Visible = true;
			return;
		}
		if (taskType == LIST_VIEW_DELEGATE_TASK_STEP_PROGRESS_BAR)
		{
			if (progressBar1.Value >= progressBar1.Maximum)
			{
				progressBar1.Value = 0;
			}
			progressBar1.PerformStep();
			return;
		}
		if (taskType == LIST_VIEW_DELEGATE_TASK_STOP_PROGRESS_BAR)
		{
			inProgress = false;
			progressBar1.Value = 0;
			progressBar1.Visible = false;
		}
	}

	/// <summary>
	/// Disposes components only; the worker and updater threads are stopped through Close, not
	/// here.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer-style layout of the module group box and its captions. The list view, action
	/// buttons and progress bar are added later by LoadControl and the list-fill methods.
	/// </summary>
	private void InitializeComponent()
	{
		groupBoxModule = new GroupBox();
		labelModulePathCaption = new Label();
		buttonLoadDevelopmentFile = new Button();
		linkLabelDevelopmentModulePath = new LinkLabel();
		labelDevelopmentFileVersion = new Label();
		labelDevelopmentFileDate = new Label();
		labelDevelopmentFileVersionCaption = new Label();
		labelDevelopmentFileDateCaption = new Label();
		labelDevelopmentModuleCaption = new Label();
		labelDescription = new Label();
		labelDescriptionCaption = new Label();
		linkLabelModulePath = new LinkLabel();
		labelFileVersion = new Label();
		labelFileDate = new Label();
		labelModuleType = new Label();
		labelFileVersionCaption = new Label();
		labelFileDateCaption = new Label();
		labelModuleTypeCaption = new Label();
		labelServiceName = new Label();
		labelServiceNameCaption = new Label();
		groupBoxModule.SuspendLayout();
		SuspendLayout();
		groupBoxModule.Controls.Add(labelServiceName);
		groupBoxModule.Controls.Add(labelServiceNameCaption);
		groupBoxModule.Controls.Add(labelModulePathCaption);
		groupBoxModule.Controls.Add(buttonLoadDevelopmentFile);
		groupBoxModule.Controls.Add(linkLabelDevelopmentModulePath);
		groupBoxModule.Controls.Add(labelDevelopmentFileVersion);
		groupBoxModule.Controls.Add(labelDevelopmentFileDate);
		groupBoxModule.Controls.Add(labelDevelopmentFileVersionCaption);
		groupBoxModule.Controls.Add(labelDevelopmentFileDateCaption);
		groupBoxModule.Controls.Add(labelDevelopmentModuleCaption);
		groupBoxModule.Controls.Add(labelDescription);
		groupBoxModule.Controls.Add(labelDescriptionCaption);
		groupBoxModule.Controls.Add(linkLabelModulePath);
		groupBoxModule.Controls.Add(labelFileVersion);
		groupBoxModule.Controls.Add(labelFileDate);
		groupBoxModule.Controls.Add(labelModuleType);
		groupBoxModule.Controls.Add(labelFileVersionCaption);
		groupBoxModule.Controls.Add(labelFileDateCaption);
		groupBoxModule.Controls.Add(labelModuleTypeCaption);
		groupBoxModule.Location = new Point(20, 19);
		groupBoxModule.Name = mb.mh.Je();
		groupBoxModule.Size = new Size(630, 247);
		groupBoxModule.TabIndex = 0;
		groupBoxModule.TabStop = false;
		groupBoxModule.Text = mb.mh.JF();
		labelModulePathCaption.AutoSize = true;
		labelModulePathCaption.Location = new Point(12, 18);
		labelModulePathCaption.Name = mb.mh.Jf();
		labelModulePathCaption.Size = new Size(47, 13);
		labelModulePathCaption.TabIndex = 19;
		labelModulePathCaption.Text = mb.mh.JG();
		buttonLoadDevelopmentFile.Enabled = false;
		buttonLoadDevelopmentFile.Location = new Point(521, 211);
		buttonLoadDevelopmentFile.Name = mb.mh.Jg();
		buttonLoadDevelopmentFile.Size = new Size(97, 26);
		buttonLoadDevelopmentFile.TabIndex = 18;
		buttonLoadDevelopmentFile.Text = mb.mh.JH();
		buttonLoadDevelopmentFile.UseVisualStyleBackColor = true;
		buttonLoadDevelopmentFile.Click += new EventHandler(buttonLoadDevelopmentFile_Click);
		linkLabelDevelopmentModulePath.AutoSize = true;
		linkLabelDevelopmentModulePath.Location = new Point(12, 182);
		linkLabelDevelopmentModulePath.Name = mb.mh.Jh();
		linkLabelDevelopmentModulePath.Size = new Size(35, 13);
		linkLabelDevelopmentModulePath.TabIndex = 17;
		linkLabelDevelopmentModulePath.TabStop = true;
		linkLabelDevelopmentModulePath.Text = mb.mh.Ix();
		linkLabelDevelopmentModulePath.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelDevelopmentModulePath_LinkClicked);
		labelDevelopmentFileVersion.AutoSize = true;
		labelDevelopmentFileVersion.Location = new Point(114, 200);
		labelDevelopmentFileVersion.Name = mb.mh.JI();
		labelDevelopmentFileVersion.Size = new Size(35, 13);
		labelDevelopmentFileVersion.TabIndex = 16;
		labelDevelopmentFileVersion.Text = mb.mh.Ix();
		labelDevelopmentFileDate.AutoSize = true;
		labelDevelopmentFileDate.Location = new Point(114, 218);
		labelDevelopmentFileDate.Name = mb.mh.Ji();
		labelDevelopmentFileDate.Size = new Size(35, 13);
		labelDevelopmentFileDate.TabIndex = 15;
		labelDevelopmentFileDate.Text = mb.mh.Ix();
		labelDevelopmentFileVersionCaption.AutoSize = true;
		labelDevelopmentFileVersionCaption.Location = new Point(12, 200);
		labelDevelopmentFileVersionCaption.Name = mb.mh.JJ();
		labelDevelopmentFileVersionCaption.Size = new Size(64, 13);
		labelDevelopmentFileVersionCaption.TabIndex = 14;
		labelDevelopmentFileVersionCaption.Text = mb.mh.Jj();
		labelDevelopmentFileDateCaption.AutoSize = true;
		labelDevelopmentFileDateCaption.Location = new Point(12, 218);
		labelDevelopmentFileDateCaption.Name = mb.mh.JK();
		labelDevelopmentFileDateCaption.Size = new Size(52, 13);
		labelDevelopmentFileDateCaption.TabIndex = 13;
		labelDevelopmentFileDateCaption.Text = mb.mh.Jk();
		labelDevelopmentModuleCaption.AutoSize = true;
		labelDevelopmentModuleCaption.Location = new Point(12, 164);
		labelDevelopmentModuleCaption.Name = mb.mh.JL();
		labelDevelopmentModuleCaption.Size = new Size(73, 13);
		labelDevelopmentModuleCaption.TabIndex = 11;
		labelDevelopmentModuleCaption.Text = mb.mh.Jl();
		labelDescription.AutoSize = true;
		labelDescription.Location = new Point(114, 90);
		labelDescription.Name = mb.mh.JM();
		labelDescription.Size = new Size(35, 13);
		labelDescription.TabIndex = 10;
		labelDescription.Text = mb.mh.Ix();
		labelDescriptionCaption.AutoSize = true;
		labelDescriptionCaption.Location = new Point(12, 90);
		labelDescriptionCaption.Name = mb.mh.Jm();
		labelDescriptionCaption.Size = new Size(82, 13);
		labelDescriptionCaption.TabIndex = 9;
		labelDescriptionCaption.Text = mb.mh.JN();
		linkLabelModulePath.AutoSize = true;
		linkLabelModulePath.Location = new Point(12, 36);
		linkLabelModulePath.Name = mb.mh.Jn();
		linkLabelModulePath.Size = new Size(35, 13);
		linkLabelModulePath.TabIndex = 8;
		linkLabelModulePath.TabStop = true;
		linkLabelModulePath.Text = mb.mh.Ix();
		linkLabelModulePath.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelModulePath_LinkClicked);
		labelFileVersion.AutoSize = true;
		labelFileVersion.Location = new Point(114, 108);
		labelFileVersion.Name = mb.mh.JO();
		labelFileVersion.Size = new Size(35, 13);
		labelFileVersion.TabIndex = 7;
		labelFileVersion.Text = mb.mh.Ix();
		labelFileDate.AutoSize = true;
		labelFileDate.Location = new Point(114, 126);
		labelFileDate.Name = mb.mh.Jo();
		labelFileDate.Size = new Size(35, 13);
		labelFileDate.TabIndex = 6;
		labelFileDate.Text = mb.mh.Ix();
		labelModuleType.AutoSize = true;
		labelModuleType.Location = new Point(114, 54);
		labelModuleType.Name = mb.mh.JP();
		labelModuleType.Size = new Size(35, 13);
		labelModuleType.TabIndex = 4;
		labelModuleType.Text = mb.mh.Ix();
		labelFileVersionCaption.AutoSize = true;
		labelFileVersionCaption.Location = new Point(12, 108);
		labelFileVersionCaption.Name = mb.mh.Jp();
		labelFileVersionCaption.Size = new Size(64, 13);
		labelFileVersionCaption.TabIndex = 3;
		labelFileVersionCaption.Text = mb.mh.Jj();
		labelFileDateCaption.AutoSize = true;
		labelFileDateCaption.Location = new Point(12, 126);
		labelFileDateCaption.Name = mb.mh.JQ();
		labelFileDateCaption.Size = new Size(52, 13);
		labelFileDateCaption.TabIndex = 2;
		labelFileDateCaption.Text = mb.mh.Jk();
		labelModuleTypeCaption.AutoSize = true;
		labelModuleTypeCaption.Location = new Point(12, 54);
		labelModuleTypeCaption.Name = mb.mh.Jq();
		labelModuleTypeCaption.Size = new Size(72, 13);
		labelModuleTypeCaption.TabIndex = 0;
		labelModuleTypeCaption.Text = mb.mh.JR();
		labelServiceName.AutoSize = true;
		labelServiceName.Location = new Point(114, 72);
		labelServiceName.Name = mb.mh.Jr();
		labelServiceName.Size = new Size(35, 13);
		labelServiceName.TabIndex = 21;
		labelServiceName.Text = mb.mh.Ix();
		labelServiceNameCaption.AutoSize = true;
		labelServiceNameCaption.Location = new Point(12, 72);
		labelServiceNameCaption.Name = mb.mh.JS();
		labelServiceNameCaption.Size = new Size(77, 13);
		labelServiceNameCaption.TabIndex = 20;
		labelServiceNameCaption.Text = mb.mh.Js();
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(groupBoxModule);
		Name = mb.mh.JT();
		Size = new Size(788, 499);
		groupBoxModule.ResumeLayout(false);
		groupBoxModule.PerformLayout();
		ResumeLayout(false);
	}
}
