/*
 * Provides a borderless dialog that serves both for creating a device entry and for editing one,
 * with the mode chosen by the operate type passed to the constructor. On Load the text boxes are
 * filled from the given device. Apply validates the IP address, subnet mask and gateway as
 * four-part IPv4 addresses, then writes every field back into that same device object and sets an
 * OK dialog result. Cancel closes the dialog without touching the device.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Helper;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Properties;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using Siemens.Welrator.Hmi.RDA.RDACore;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Forms
{
    public class DeviceOperateForm : NoTitleForm
    {
        /// <summary>
        /// Fixed at construction; it picks the title and button text, and it decides whether Apply
        /// assigns a new ID.
        /// </summary>
        private readonly DeviceOperateType operateType;
        /// <summary>
        /// Edited in place: Apply writes the typed values straight into this object, so the
        /// caller's own reference sees the changes.
        /// </summary>
        private readonly LocalDevice operateDevice;

        private IContainer components;
        private DevExpress.XtraEditors.PanelControl mainPanel;
        private DevExpress.XtraEditors.LabelControl lbl_IP;
        private DevExpress.XtraEditors.TextEdit txt_IP;
        private DevExpress.XtraEditors.LabelControl lbl_StationName;
        private DevExpress.XtraEditors.TextEdit txt_StationName;
        private DevExpress.XtraEditors.LabelControl lbl_DeviceType;
        private DevExpress.XtraEditors.TextEdit txt_DeviceType;
        private DevExpress.XtraEditors.LabelControl lbl_FWVersion;
        private DevExpress.XtraEditors.TextEdit txt_FWVersion;
        private DevExpress.XtraEditors.LabelControl lbl_SubnetMask;
        private DevExpress.XtraEditors.TextEdit txt_SubnetMask;
        private DevExpress.XtraEditors.LabelControl lbl_Gateway;
        private DevExpress.XtraEditors.TextEdit txt_Gateway;
        private DXErrorProvider dxErrorProvider;

        public DeviceOperateForm(DeviceOperateType operateType, LocalDevice operateDevice)
        {
            InitializeComponent();

            cancelButton.Click += CancelButton_Click;
            applyButton.Click += ApplyButton_Click;
            // titlePanel, buttonPanel and both buttons are not declared here, so they come from
            // NoTitleForm.
            cancelButton.BringToFront();

            Load += DeviceOperateForm_Load;

            this.operateType = operateType;
            this.operateDevice = operateDevice;

            if (operateType == DeviceOperateType.Create)
            {
                titleLabel.Text = TextResource.TITLE_DEVICE_CREATE;
                applyButton.Text = TextResource.BUTTON_CREATE;
            }
            else
            {
                titleLabel.Text = TextResource.TITLE_DEVICE_UPDATE;
                applyButton.Text = TextResource.BUTTON_APPLY;
            }

            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        }

        private void DeviceOperateForm_Load(object sender, EventArgs e)
        {
            txt_IP.Text = operateDevice.IPAddress;
            txt_DeviceType.Text = operateDevice.DeviceType;
            txt_StationName.Text = operateDevice.StationName;
            txt_FWVersion.Text = operateDevice.FWVersion;
            // Blank mask and gateway get defaults here, so either one reaches Apply empty only if
            // the user clears its box.
            txt_SubnetMask.Text = string.IsNullOrEmpty(operateDevice.SubnetMask) ? "255.255.255.0" : operateDevice.SubnetMask;
            txt_Gateway.Text = string.IsNullOrEmpty(operateDevice.Gateway) ? "0.0.0.0" : operateDevice.Gateway;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ApplyButton_Click(object sender, EventArgs e)
        {
            // Clears the error marks left by an earlier failed attempt, because each check below
            // returns at its first failure and so marks only one field.
            dxErrorProvider.ClearErrors();
            var ipString = txt_IP.Text;
            var stationName = txt_StationName.Text;
            var deviceType = txt_DeviceType.Text;
            var fwVersion = txt_FWVersion.Text;
            var subnetMask = txt_SubnetMask.Text;
            var gateway = txt_Gateway.Text;

            if (string.IsNullOrEmpty(ipString))
            {
                MessageHelper.ShowErrorTips(dxErrorProvider, txt_IP, TextResource.ERROR_IP_EMPTY);
                return;
            }

            // IPAddress.TryParse also accepts shortened forms, so the dot count closes that gap:
            // "192.168.1" parses but splits into 3 parts and is rejected.
            if (!IPAddress.TryParse(ipString, out var ip) || ip.AddressFamily != AddressFamily.InterNetwork || ipString.Split('.').Length != 4)
            {
                MessageHelper.ShowErrorTips(dxErrorProvider, txt_IP, TextResource.ERROR_IP_INVALID);
                return;
            }
            
            // Stores the parsed address's own dotted-quad text in place of the raw input.
            ipString = ip.ToString();

            //子网掩码可以为空
            if (!string.IsNullOrEmpty(subnetMask))
            {
                if (!IPAddress.TryParse(subnetMask, out var mask) || mask.AddressFamily != AddressFamily.InterNetwork || subnetMask.Split('.').Length != 4)
                {
                    MessageHelper.ShowErrorTips(dxErrorProvider, txt_SubnetMask, TextResource.ERROR_SUBNETMASK_INVALID);
                    return;
                }
                subnetMask = mask.ToString();
            }

            //网关可以为空
            if (!string.IsNullOrEmpty(gateway))
            {
                if (!IPAddress.TryParse(gateway, out var gw) || gw.AddressFamily != AddressFamily.InterNetwork || gateway.Split('.').Length != 4)
                {
                    MessageHelper.ShowErrorTips(dxErrorProvider, txt_Gateway, TextResource.ERROR_GATEWAY_INVALID);
                    return;
                }
                gateway = gw.ToString();
            }

            // Stored only after all three checks pass, so a rejected input leaves the device
            // unchanged.
            operateDevice.IPAddress = ipString;
            operateDevice.StationName = stationName;
            operateDevice.DeviceType = deviceType;
            operateDevice.FWVersion = fwVersion;
            operateDevice.SubnetMask = subnetMask;
            operateDevice.Gateway = gateway;
            operateDevice.VNCState = true;

            // Only Create gets a fresh GUID; Update keeps the device's existing ID.
            if (operateType == DeviceOperateType.Create)
            {
                operateDevice.DeviceID = Guid.NewGuid().ToString();
            }

            // Setting DialogResult on a modal form closes it, so no explicit Close is needed here.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns dxErrorProvider, so this disposes it too.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Fields are stacked in 68-pixel steps: each label sits at y = 0, 68, 136 and so on inside
        /// mainPanel, and its text box sits 24 pixels below it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DeviceOperateForm));
            components = new Container();
            mainPanel = new DevExpress.XtraEditors.PanelControl();
            lbl_IP = new DevExpress.XtraEditors.LabelControl();
            txt_IP = new DevExpress.XtraEditors.TextEdit();
            lbl_StationName = new DevExpress.XtraEditors.LabelControl();
            txt_StationName = new DevExpress.XtraEditors.TextEdit();
            lbl_DeviceType = new DevExpress.XtraEditors.LabelControl();
            txt_DeviceType = new DevExpress.XtraEditors.TextEdit();
            lbl_FWVersion = new DevExpress.XtraEditors.LabelControl();
            txt_FWVersion = new DevExpress.XtraEditors.TextEdit();
            lbl_SubnetMask = new DevExpress.XtraEditors.LabelControl();
            txt_SubnetMask = new DevExpress.XtraEditors.TextEdit();
            lbl_Gateway = new DevExpress.XtraEditors.LabelControl();
            txt_Gateway = new DevExpress.XtraEditors.TextEdit();
            dxErrorProvider = new DXErrorProvider(components);
            ((System.ComponentModel.ISupportInitialize)mainPanel).BeginInit();
            mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txt_IP.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txt_StationName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txt_DeviceType.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txt_FWVersion.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txt_SubnetMask.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txt_Gateway.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dxErrorProvider).BeginInit();
            SuspendLayout();
            // 
            // titlePanel
            // 
            titlePanel.Location = new Point(16, 16);
            titlePanel.Size = new Size(328, 48);
            // 
            // formCloseButton
            // 
            formCloseButton.Location = new Point(296, 8);
            // 
            // titleLabel
            // 
            titleLabel.Location = new Point(8, 8);
            titleLabel.Size = new Size(272, 32);
            // 
            // mainPanel
            // 
            mainPanel.Controls.Add(lbl_IP);
            mainPanel.Controls.Add(txt_IP);
            mainPanel.Controls.Add(lbl_StationName);
            mainPanel.Controls.Add(txt_StationName);
            mainPanel.Controls.Add(lbl_DeviceType);
            mainPanel.Controls.Add(txt_DeviceType);
            mainPanel.Controls.Add(lbl_FWVersion);
            mainPanel.Controls.Add(txt_FWVersion);
            mainPanel.Controls.Add(lbl_SubnetMask);
            mainPanel.Controls.Add(txt_SubnetMask);
            mainPanel.Controls.Add(lbl_Gateway);
            mainPanel.Controls.Add(txt_Gateway);
            mainPanel.Location = new Point(16, 64);
            mainPanel.Name = "panelControl1";
            mainPanel.Size = new Size(328, 418);
            mainPanel.TabIndex = 1;
            mainPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            mainPanel.Appearance.BackColor = ThemeHelper.PanelBackColor;
            mainPanel.Appearance.Options.UseBackColor = true;
            // 
            // lbl_IP
            // 
            lbl_IP.Appearance.Font = ThemeHelper.DefaultFont;
            lbl_IP.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            lbl_IP.Appearance.Options.UseFont = true;
            lbl_IP.Appearance.Options.UseForeColor = true;
            lbl_IP.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbl_IP.Location = new Point(8, 0);
            lbl_IP.Name = "lbl_IP";
            lbl_IP.Size = new Size(312, 24);
            lbl_IP.TabIndex = 0;
            lbl_IP.Text = TextResource.LABEL_IP_ADDRESS;
            // 
            // txt_IP
            // 
            txt_IP.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            txt_IP.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            txt_IP.Properties.Appearance.Options.UseBackColor = true;
            txt_IP.Properties.Appearance.Options.UseForeColor = true;
            txt_IP.Location = new Point(8, 24);
            txt_IP.Name = "txt_IP";
            txt_IP.Properties.AutoHeight = false;
            txt_IP.Size = new Size(312, 32);
            txt_IP.TabIndex = 1;
            // 
            // lbl_StationName
            // 
            lbl_StationName.Appearance.Font = ThemeHelper.DefaultFont;
            lbl_StationName.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            lbl_StationName.Appearance.Options.UseFont = true;
            lbl_StationName.Appearance.Options.UseForeColor = true;
            lbl_StationName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbl_StationName.Location = new Point(8, 68);
            lbl_StationName.Name = "lbl_StationName";
            lbl_StationName.Size = new Size(312, 24);
            lbl_StationName.TabIndex = 2;
            lbl_StationName.Text = TextResource.COL_STATION_NAME;
            // 
            // txt_StationName
            // 
            txt_StationName.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            txt_StationName.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            txt_StationName.Properties.Appearance.Options.UseBackColor = true;
            txt_StationName.Properties.Appearance.Options.UseForeColor = true;
            txt_StationName.Location = new Point(8, 92);
            txt_StationName.Name = "txt_StationName";
            txt_StationName.Properties.AutoHeight = false;
            txt_StationName.Size = new Size(312, 32);
            txt_StationName.TabIndex = 3;
            // 
            // lbl_DeviceType
            // 
            lbl_DeviceType.Appearance.Font = ThemeHelper.DefaultFont;
            lbl_DeviceType.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            lbl_DeviceType.Appearance.Options.UseFont = true;
            lbl_DeviceType.Appearance.Options.UseForeColor = true;
            lbl_DeviceType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbl_DeviceType.Location = new Point(8, 136);
            lbl_DeviceType.Name = "lbl_DeviceType";
            lbl_DeviceType.Size = new Size(312, 24);
            lbl_DeviceType.TabIndex = 4;
            lbl_DeviceType.Text = TextResource.COL_DEVICE_TYPE;
            // 
            // txt_DeviceType
            // 
            txt_DeviceType.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            txt_DeviceType.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            txt_DeviceType.Properties.Appearance.Options.UseBackColor = true;
            txt_DeviceType.Properties.Appearance.Options.UseForeColor = true;
            txt_DeviceType.Location = new Point(8, 160);
            txt_DeviceType.Name = "txt_DeviceType";
            txt_DeviceType.Properties.AutoHeight = false;
            txt_DeviceType.Size = new Size(312, 32);
            txt_DeviceType.TabIndex = 5;
            // 
            // lbl_FWVersion
            // 
            lbl_FWVersion.Appearance.Font = ThemeHelper.DefaultFont;
            lbl_FWVersion.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            lbl_FWVersion.Appearance.Options.UseFont = true;
            lbl_FWVersion.Appearance.Options.UseForeColor = true;
            lbl_FWVersion.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbl_FWVersion.Location = new Point(8, 204);
            lbl_FWVersion.Name = "lbl_FWVersion";
            lbl_FWVersion.Size = new Size(312, 24);
            lbl_FWVersion.TabIndex = 6;
            lbl_FWVersion.Text = TextResource.COL_FW_VERSION;
            // 
            // txt_FWVersion
            // 
            txt_FWVersion.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            txt_FWVersion.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            txt_FWVersion.Properties.Appearance.Options.UseBackColor = true;
            txt_FWVersion.Properties.Appearance.Options.UseForeColor = true;
            txt_FWVersion.Location = new Point(8, 228);
            txt_FWVersion.Name = "txt_FWVersion";
            txt_FWVersion.Properties.AutoHeight = false;
            txt_FWVersion.Size = new Size(312, 32);
            txt_FWVersion.TabIndex = 7;
            // 
            // lbl_SubnetMask
            // 
            lbl_SubnetMask.Appearance.Font = ThemeHelper.DefaultFont;
            lbl_SubnetMask.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            lbl_SubnetMask.Appearance.Options.UseFont = true;
            lbl_SubnetMask.Appearance.Options.UseForeColor = true;
            lbl_SubnetMask.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbl_SubnetMask.Location = new Point(8, 272);
            lbl_SubnetMask.Name = "lbl_SubnetMask";
            lbl_SubnetMask.Size = new Size(312, 24);
            lbl_SubnetMask.TabIndex = 8;
            lbl_SubnetMask.Text = TextResource.COL_SUBNET_MASK;
            // 
            // txt_SubnetMask
            // 
            txt_SubnetMask.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            txt_SubnetMask.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            txt_SubnetMask.Properties.Appearance.Options.UseBackColor = true;
            txt_SubnetMask.Properties.Appearance.Options.UseForeColor = true;
            txt_SubnetMask.Location = new Point(8, 296);
            txt_SubnetMask.Name = "txt_SubnetMask";
            txt_SubnetMask.Properties.AutoHeight = false;
            txt_SubnetMask.Size = new Size(312, 32);
            txt_SubnetMask.TabIndex = 9;
            txt_SubnetMask.Properties.ShowNullValuePrompt = DevExpress.XtraEditors.ShowNullValuePromptOptions.NullValuePrompt;
            // 
            // lbl_Gateway
            // 
            lbl_Gateway.Appearance.Font = ThemeHelper.DefaultFont;
            lbl_Gateway.Appearance.ForeColor = ThemeHelper.LabelForeColor;
            lbl_Gateway.Appearance.Options.UseFont = true;
            lbl_Gateway.Appearance.Options.UseForeColor = true;
            lbl_Gateway.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            lbl_Gateway.Location = new Point(8, 340);
            lbl_Gateway.Name = "lbl_Gateway";
            lbl_Gateway.Size = new Size(312, 24);
            lbl_Gateway.TabIndex = 10;
            lbl_Gateway.Text = TextResource.COL_GATEWAY;
            // 
            // txt_Gateway
            // 
            txt_Gateway.Properties.Appearance.BackColor = ThemeHelper.EditBackColor;
            txt_Gateway.Properties.Appearance.ForeColor = ThemeHelper.EditForeColor;
            txt_Gateway.Properties.Appearance.Options.UseBackColor = true;
            txt_Gateway.Properties.Appearance.Options.UseForeColor = true;
            txt_Gateway.Location = new Point(8, 364);
            txt_Gateway.Name = "txt_Gateway";
            txt_Gateway.Properties.AutoHeight = false;
            txt_Gateway.Size = new Size(312, 32);
            txt_Gateway.TabIndex = 11;
            // 
            // buttonPanel
            // 
            buttonPanel.Size = new Size(328, 48);
            buttonPanel.Location = new Point(16, 482);
            // 
            // cancelButton
            // 
            cancelButton.Location = new Point(152, 8);
            cancelButton.Size = new Size(80, 32);
            // 
            // applyButton
            // 
            applyButton.Location = new Point(240, 8);
            applyButton.Size = new Size(85, 32);
            // 
            // dxErrorProvider
            // 
            dxErrorProvider.ContainerControl = this;
            // 
            // DeviceOperateForm
            // 
            Controls.Add(mainPanel);
            Appearance.BackColor = ThemeHelper.PanelBackColor;
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new Size(360, 546);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "DeviceOperateForm";
            ((System.ComponentModel.ISupportInitialize)txt_IP.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txt_StationName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txt_DeviceType.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txt_FWVersion.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txt_SubnetMask.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txt_Gateway.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)dxErrorProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)mainPanel).EndInit();
            mainPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
