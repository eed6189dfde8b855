using System.Collections.Generic;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using Siemens.Welrator.Hmi.RDA.RDACore;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Controls;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Forms;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Helper;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Properties;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    /// <summary>
    /// The main window: the remote device grid with its details panel, the local device list, the
    /// About entry and the popup. The grid's rows come from the cloud client.
    /// </summary>
    public partial class MainForm
    {
        /// <summary>
        /// The devices created in this session; they live as long as the window.
        /// </summary>
        private readonly List<LocalDevice> localDevices = new List<LocalDevice>();

        public MainForm() : base()
        {
            InitializeComponent();
            this.popupControl.CloseAction = PopupControlHide;
            Application.AddMessageFilter(new ClickMessageFilter(this, this.detailsPanel));
        }

        #region buttons

        private void AboutButton_Click(object sender, EventArgs e)
        {
            using (var aboutForm = new AboutForm())
            {
                aboutForm.ShowDialog(this);
            }
        }

        private void RepositoryItemDetails_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            this.detailsPanel.Visible = true;
            this.detailsPanel.BringToFront();
        }

        private void AddDeviceButton_Click(object sender, EventArgs e)
        {
            var device = new LocalDevice();
            using (var deviceForm = new DeviceOperateForm(DeviceOperateType.Create, device))
            {
                if (deviceForm.ShowDialog(this) == DialogResult.OK)
                {
                    localDevices.Add(device);
                    ShowLocalDevices();
                    this.popupControl.ShowPopup(PopupType.Success, TextResource.ADD_DEVICE_SUCCESS, false, 5);
                }
            }
        }

        private void EditDeviceButton_Click(object sender, EventArgs e)
        {
            // Without a selected device there is nothing to edit.
            if (this.localDeviceList.SelectedItems.Count == 0)
            {
                return;
            }
            var device = (LocalDevice)this.localDeviceList.SelectedItems[0].Tag;
            using (var deviceForm = new DeviceOperateForm(DeviceOperateType.Update, device))
            {
                if (deviceForm.ShowDialog(this) == DialogResult.OK)
                {
                    ShowLocalDevices();
                    this.popupControl.ShowPopup(PopupType.Success, TextResource.UPDATE_DEVICE_SUCCESS, false, 5);
                }
            }
        }

        private void ShowLocalDevices()
        {
            this.localDeviceList.Items.Clear();
            foreach (var device in localDevices)
            {
                var item = new ListViewItem(new[] { device.IPAddress, device.StationName, device.DeviceType, device.FWVersion, device.SubnetMask, device.Gateway });
                item.Tag = device;
                this.localDeviceList.Items.Add(item);
            }
        }

        #endregion buttons

        #region Designer

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.headerPanel = new PanelControl();
            this.aboutButton = new SimpleButton();
            this.tabControl = new TabControl();
            this.remotePage = new TabPage();
            this.localPage = new TabPage();
            this.gridControl = new GridControl();
            this.mainView = new GridView();
            this.colAction = new GridColumn();
            this.colDetails = new GridColumn();
            this.colDeviceCode = new GridColumn();
            this.colDeviceName = new GridColumn();
            this.colCustomer = new GridColumn();
            this.colProject = new GridColumn();
            this.colVpnState = new GridColumn();
            this.colDeviceState = new GridColumn();
            this.colVNC = new GridColumn();
            this.colPassthrough = new GridColumn();
            this.repositoryItemAction = new RepositoryItemButtonEdit();
            this.ActionDisconnect = new RepositoryItemButtonEdit();
            this.ActionDisabled = new RepositoryItemButtonEdit();
            this.repositoryItemDetails = new RepositoryItemButtonEdit();
            this.repositoryItemVNC = new RepositoryItemButtonEdit();
            this.repositoryItemVNCDisable = new RepositoryItemButtonEdit();
            this.repositoryItemPassthrough = new RepositoryItemButtonEdit();
            this.repositoryItemPassthroughDisable = new RepositoryItemButtonEdit();
            this.localButtonPanel = new PanelControl();
            this.addDeviceButton = new SimpleButton();
            this.editDeviceButton = new SimpleButton();
            this.localDeviceList = new ListView();
            this.detailsPanel = new PanelControl();
            this.lblDetails = new LabelControl();
            this.lblVpnState = new LabelControl();
            this.txtVpnState = new TextEdit();
            this.lblProject = new LabelControl();
            this.txtProject = new TextEdit();
            this.lblDeviceCode = new LabelControl();
            this.txtDeviceCode = new TextEdit();
            this.lblDeviceState = new LabelControl();
            this.txtDeviceState = new TextEdit();
            this.lblCustomer = new LabelControl();
            this.txtCustomer = new TextEdit();
            this.lblDeviceName = new LabelControl();
            this.txtDeviceName = new TextEdit();
            this.popupControl = new PopupControl();
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localButtonPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.Appearance.BackColor = ThemeHelper.ButtonForeColor;
            this.headerPanel.Appearance.Options.UseBackColor = true;
            this.headerPanel.BorderStyle = BorderStyles.NoBorder;
            this.headerPanel.Controls.Add(this.aboutButton);
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new Size(1200, 48);
            // 
            // aboutButton
            // 
            this.aboutButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.aboutButton.Appearance.BackColor = ThemeHelper.ButtonForeColor;
            this.aboutButton.Appearance.Font = ThemeHelper.DefaultFont;
            this.aboutButton.Appearance.ForeColor = ThemeHelper.EditForeColor;
            this.aboutButton.Appearance.Options.UseBackColor = true;
            this.aboutButton.Appearance.Options.UseFont = true;
            this.aboutButton.Appearance.Options.UseForeColor = true;
            this.aboutButton.ImageOptions.Image = ImageResources.About;
            this.aboutButton.Location = new Point(1088, 8);
            this.aboutButton.Name = "aboutButton";
            this.aboutButton.Size = new Size(100, 32);
            this.aboutButton.Text = TextResource.ABOUT;
            this.aboutButton.Click += new EventHandler(this.AboutButton_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.remotePage);
            this.tabControl.Controls.Add(this.localPage);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Font = ThemeHelper.DefaultFont;
            this.tabControl.Name = "tabControl";
            // 
            // remotePage
            // 
            this.remotePage.Controls.Add(this.gridControl);
            this.remotePage.Name = "remotePage";
            this.remotePage.Text = TextResource.REMOTE_ACCESS;
            // 
            // localPage
            // 
            this.localPage.Controls.Add(this.localDeviceList);
            this.localPage.Controls.Add(this.localButtonPanel);
            this.localPage.Name = "localPage";
            this.localPage.Text = TextResource.LOCAL_ACCESS;
            // 
            // gridControl
            // 
            this.gridControl.Dock = DockStyle.Fill;
            this.gridControl.MainView = this.mainView;
            this.gridControl.Name = "gridControl";
            // 
            // mainView
            // 
            this.mainView.Columns.AddRange(new GridColumn[] {
                this.colDeviceCode,
                this.colDeviceName,
                this.colCustomer,
                this.colProject,
                this.colDeviceState,
                this.colVpnState,
                this.colAction,
                this.colVNC,
                this.colPassthrough,
                this.colDetails});
            this.mainView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.MainView_FocusedRowChanged);
            this.mainView.CustomRowCellEdit += new CustomRowCellEditEventHandler(this.MainView_CustomRowCellEdit);
            this.mainView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.MainView_CellValueChanged);
            // 
            // columns
            // 
            SetColumn(this.colDeviceCode, "DeviceCode", TextResource.COL_DEVICE_CODE, 0);
            SetColumn(this.colDeviceName, "DeviceName", TextResource.COL_DEIVCE_NAME, 1);
            SetColumn(this.colCustomer, "CustomerName", TextResource.COL_CUSTOM_NAME, 2);
            SetColumn(this.colProject, "ProjectName", TextResource.COL_PROJECT_NAME, 3);
            SetColumn(this.colDeviceState, "DeviceStateString", TextResource.DEVICE_STATE, 4);
            SetColumn(this.colVpnState, "VPNStateString", TextResource.COL_VPN_STATE, 5);
            SetColumn(this.colAction, "Action", TextResource.COL_ACTION, 6);
            SetColumn(this.colVNC, "VNCState", TextResource.TITLE_VNC_CONNECTION, 7);
            SetColumn(this.colPassthrough, "PassthroughState", TextResource.TITLE_PASSTHROUGH, 8);
            SetColumn(this.colDetails, "Details", TextResource.DETAILS, 9);
            // 
            // repository items: the buttons of the action, VNC, passthrough and details cells
            // 
            SetButton(this.repositoryItemAction, TextResource.CONNECT, null, true);
            SetButton(this.ActionDisconnect, TextResource.DISCONNECT, null, true);
            SetButton(this.ActionDisabled, TextResource.CONNECT, null, false);
            SetButton(this.repositoryItemDetails, TextResource.DETAILS, ImageResources.MoreDetail, true);
            SetButton(this.repositoryItemVNC, TextResource.TITLE_VNC_CONNECTION, ImageResources.VNC, true);
            SetButton(this.repositoryItemVNCDisable, TextResource.TITLE_VNC_CONNECTION, ImageResources.VNC, false);
            SetButton(this.repositoryItemPassthrough, TextResource.TITLE_PASSTHROUGH, ImageResources.Passthrough, true);
            SetButton(this.repositoryItemPassthroughDisable, TextResource.TITLE_PASSTHROUGH, ImageResources.Passthrough, false);
            this.repositoryItemDetails.ButtonClick += new ButtonPressedEventHandler(this.RepositoryItemDetails_ButtonClick);
            // 
            // localButtonPanel
            // 
            this.localButtonPanel.Appearance.BackColor = ThemeHelper.PanelBackColor;
            this.localButtonPanel.Appearance.Options.UseBackColor = true;
            this.localButtonPanel.BorderStyle = BorderStyles.NoBorder;
            this.localButtonPanel.Controls.Add(this.addDeviceButton);
            this.localButtonPanel.Controls.Add(this.editDeviceButton);
            this.localButtonPanel.Dock = DockStyle.Top;
            this.localButtonPanel.Name = "localButtonPanel";
            this.localButtonPanel.Size = new Size(1200, 48);
            // 
            // addDeviceButton
            // 
            this.addDeviceButton.Appearance.BackColor = ThemeHelper.ButtonBackColor;
            this.addDeviceButton.Appearance.Font = ThemeHelper.DefaultFont;
            this.addDeviceButton.Appearance.ForeColor = ThemeHelper.ButtonForeColor;
            this.addDeviceButton.Appearance.Options.UseBackColor = true;
            this.addDeviceButton.Appearance.Options.UseFont = true;
            this.addDeviceButton.Appearance.Options.UseForeColor = true;
            this.addDeviceButton.ImageOptions.Image = ImageResources.DeviceCreate;
            this.addDeviceButton.Location = new Point(8, 8);
            this.addDeviceButton.Name = "addDeviceButton";
            this.addDeviceButton.Size = new Size(150, 32);
            this.addDeviceButton.Text = TextResource.ADD_DEVICE;
            this.addDeviceButton.Click += new EventHandler(this.AddDeviceButton_Click);
            // 
            // editDeviceButton
            // 
            this.editDeviceButton.Appearance.BackColor = ThemeHelper.ButtonBackColor;
            this.editDeviceButton.Appearance.Font = ThemeHelper.DefaultFont;
            this.editDeviceButton.Appearance.ForeColor = ThemeHelper.ButtonForeColor;
            this.editDeviceButton.Appearance.Options.UseBackColor = true;
            this.editDeviceButton.Appearance.Options.UseFont = true;
            this.editDeviceButton.Appearance.Options.UseForeColor = true;
            this.editDeviceButton.ImageOptions.Image = ImageResources.DeviceEdit;
            this.editDeviceButton.Location = new Point(166, 8);
            this.editDeviceButton.Name = "editDeviceButton";
            this.editDeviceButton.Size = new Size(150, 32);
            this.editDeviceButton.Text = TextResource.TITLE_DEVICE_UPDATE;
            this.editDeviceButton.Click += new EventHandler(this.EditDeviceButton_Click);
            // 
            // localDeviceList
            // 
            this.localDeviceList.Columns.Add(TextResource.COL_IP_ADDRESS, 160);
            this.localDeviceList.Columns.Add(TextResource.COL_STATION_NAME, 200);
            this.localDeviceList.Columns.Add(TextResource.COL_DEVICE_TYPE, 200);
            this.localDeviceList.Columns.Add(TextResource.COL_FW_VERSION, 160);
            this.localDeviceList.Columns.Add(TextResource.COL_SUBNET_MASK, 160);
            this.localDeviceList.Columns.Add(TextResource.COL_GATEWAY, 160);
            this.localDeviceList.Dock = DockStyle.Fill;
            this.localDeviceList.FullRowSelect = true;
            this.localDeviceList.HideSelection = false;
            this.localDeviceList.MultiSelect = false;
            this.localDeviceList.Name = "localDeviceList";
            this.localDeviceList.View = View.Details;
            // 
            // detailsPanel: hidden until a row's details button is pressed; ClickMessageFilter
            // hides it again on a click outside it.
            // 
            this.detailsPanel.Appearance.BackColor = ThemeHelper.PanelBackColor;
            this.detailsPanel.Appearance.Options.UseBackColor = true;
            this.detailsPanel.BorderStyle = BorderStyles.NoBorder;
            this.detailsPanel.Controls.Add(this.lblDetails);
            this.detailsPanel.Dock = DockStyle.Right;
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new Size(320, 672);
            this.detailsPanel.Visible = false;
            this.lblDetails.Appearance.Font = ThemeHelper.DetailBoldFont;
            this.lblDetails.Appearance.ForeColor = ThemeHelper.EditForeColor;
            this.lblDetails.Appearance.Options.UseFont = true;
            this.lblDetails.Appearance.Options.UseForeColor = true;
            this.lblDetails.Location = new Point(16, 16);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Size = new Size(288, 24);
            this.lblDetails.Text = TextResource.DETAILS;
            SetDetail(this.lblDeviceName, this.txtDeviceName, TextResource.COL_DEIVCE_NAME, 0);
            SetDetail(this.lblDeviceCode, this.txtDeviceCode, TextResource.COL_DEVICE_CODE, 1);
            SetDetail(this.lblCustomer, this.txtCustomer, TextResource.COL_CUSTOM_NAME, 2);
            SetDetail(this.lblProject, this.txtProject, TextResource.COL_PROJECT_NAME, 3);
            SetDetail(this.lblDeviceState, this.txtDeviceState, TextResource.DEVICE_STATE, 4);
            SetDetail(this.lblVpnState, this.txtVpnState, TextResource.COL_VPN_STATE, 5);
            // 
            // popupControl
            // 
            this.popupControl.Location = new Point(0, 48);
            this.popupControl.Name = "popupControl";
            this.popupControl.Visible = false;
            // 
            // MainForm
            // 
            this.Appearance.BackColor = ThemeHelper.PanelBackColor;
            this.Appearance.Options.UseBackColor = true;
            this.ClientSize = new Size(1200, 720);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.popupControl);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localButtonPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsPanel)).EndInit();
            this.ResumeLayout(false);
        }

        private static void SetColumn(GridColumn column, string fieldName, string caption, int index)
        {
            column.FieldName = fieldName;
            column.Caption = caption;
            column.Visible = true;
            column.VisibleIndex = index;
        }

        private static void SetButton(RepositoryItemButtonEdit item, string caption, Image image, bool enabled)
        {
            // The editor comes with one button.
            EditorButton button = item.Buttons[0];
            button.Caption = caption;
            button.Enabled = enabled;
            button.ImageOptions.Image = image;
        }

        private void SetDetail(LabelControl label, TextEdit text, string caption, int row)
        {
            label.Appearance.Font = ThemeHelper.DefaultFont;
            label.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            label.Location = new Point(16, 56 + row * 64);
            label.Size = new Size(288, 24);
            label.Text = caption;
            text.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            text.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            text.Properties.Appearance.Options.UseBackColor = true;
            text.Properties.Appearance.Options.UseForeColor = true;
            text.Properties.AutoHeight = false;
            text.Location = new Point(16, 80 + row * 64);
            text.Size = new Size(288, 32);
            this.detailsPanel.Controls.Add(label);
            this.detailsPanel.Controls.Add(text);
        }

        #endregion

        private PanelControl headerPanel;
        private SimpleButton aboutButton;
        private TabControl tabControl;
        private TabPage remotePage;
        private TabPage localPage;
        private GridControl gridControl;
        private GridView mainView;
        private GridColumn colAction;
        private GridColumn colDetails;
        private GridColumn colDeviceCode;
        private GridColumn colDeviceName;
        private GridColumn colCustomer;
        private GridColumn colProject;
        private GridColumn colVpnState;
        private GridColumn colDeviceState;
        private GridColumn colVNC;
        private GridColumn colPassthrough;
        private RepositoryItemButtonEdit repositoryItemAction;
        private RepositoryItemButtonEdit ActionDisconnect;
        private RepositoryItemButtonEdit ActionDisabled;
        private RepositoryItemButtonEdit repositoryItemDetails;
        private RepositoryItemButtonEdit repositoryItemVNC;
        private RepositoryItemButtonEdit repositoryItemVNCDisable;
        private RepositoryItemButtonEdit repositoryItemPassthrough;
        private RepositoryItemButtonEdit repositoryItemPassthroughDisable;
        private PanelControl localButtonPanel;
        private SimpleButton addDeviceButton;
        private SimpleButton editDeviceButton;
        private ListView localDeviceList;
        private PanelControl detailsPanel;
        private LabelControl lblDetails;
        private LabelControl lblVpnState;
        private TextEdit txtVpnState;
        private LabelControl lblProject;
        private TextEdit txtProject;
        private LabelControl lblDeviceCode;
        private TextEdit txtDeviceCode;
        private LabelControl lblDeviceState;
        private TextEdit txtDeviceState;
        private LabelControl lblCustomer;
        private TextEdit txtCustomer;
        private LabelControl lblDeviceName;
        private TextEdit txtDeviceName;
        private PopupControl popupControl;
    }
}
