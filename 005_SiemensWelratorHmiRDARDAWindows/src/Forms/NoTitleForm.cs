/*
 * A borderless form that draws its own title strip, with a label and a close button, and a bottom
 * panel with cancel and apply buttons coloured from theme values. A left-button press on the form,
 * the title panel or the title label hands a window drag to Windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Controls;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Helper;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Forms
{
    public class NoTitleForm : BaseForm
    {
        #region Move
        [DllImport("user32.dll")]   //拖动无窗体的控件  
        public static extern int SendMessage(System.IntPtr hWnd, int Msg, int wParam, int LPAR);

        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        #endregion

        public NoTitleForm()
        {
            InitializeComponent();

            // Only these three surfaces start a drag, so presses on the buttons keep their normal
            // click behaviour.
            this.MouseDown += new MouseEventHandler(move_window);
            this.titlePanel.MouseDown += new MouseEventHandler(move_window);
            this.titleLabel.MouseDown += new MouseEventHandler(move_window);
        }

        /// <summary>
        /// Derived forms can override this to change what the close button does.
        /// </summary>
        protected virtual void formCloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void move_window(object sender, MouseEventArgs e)  //移动无窗体控件  
        {
            if (e.Button == MouseButtons.Left)
            {
                // Mouse capture is released first so the system can take over the mouse. Sending a
                // caption hit (HT_CAPTION) then lets Windows move the form as if its title bar
                // were dragged.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #region Designer

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.titlePanel = new DevExpress.XtraEditors.PanelControl();
            this.formCloseButton = new SimpleButton();
            this.titleLabel = new DevExpress.XtraEditors.LabelControl();
            this.buttonPanel = new DevExpress.XtraEditors.PanelControl();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.applyButton = new DevExpress.XtraEditors.SimpleButton();
            this.popupControl = new PopupControl();
            ((System.ComponentModel.ISupportInitialize)(this.titlePanel)).BeginInit();
            this.titlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPanel)).BeginInit();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titlePanel
            // 
            this.titlePanel.Appearance.BackColor = ThemeHelper.PanelBackColor;
            this.titlePanel.Appearance.Options.UseBackColor = true;
            this.titlePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.titlePanel.Controls.Add(this.formCloseButton);
            this.titlePanel.Controls.Add(this.titleLabel);
            this.titlePanel.Name = "titlePanel";
            this.titlePanel.TabIndex = 0;
            // 
            // formCloseButton
            // 
            this.formCloseButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.formCloseButton.ImageOptions.Image = Properties.ImageResources.FormCloseButton;
            this.formCloseButton.Margin = new System.Windows.Forms.Padding(0);
            this.formCloseButton.Name = "formCloseButton";
            this.formCloseButton.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.formCloseButton.Size = new System.Drawing.Size(32, 32);
            this.formCloseButton.TabIndex = 1;
            this.formCloseButton.Click += new System.EventHandler(this.formCloseButton_Click);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.titleLabel.Font = ThemeHelper.DefaultBoldFont;
            this.titleLabel.ForeColor = ThemeHelper.EditForeColor;
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.titleLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            // 
            // popupControl
            // 
            this.popupControl.Visible = false;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Appearance.BackColor = ThemeHelper.PanelBackColor;
            this.buttonPanel.Appearance.Options.UseBackColor = true;
            this.buttonPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.buttonPanel.TabIndex = 2;
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Controls.Add(this.applyButton);
            // 
            // cancelButton
            // 
            this.cancelButton.Appearance.BackColor = ThemeHelper.ButtonForeColor;
            this.cancelButton.Appearance.BorderColor = ThemeHelper.ButtonBackColor;
            this.cancelButton.Appearance.Font = ThemeHelper.DefaultFont;
            this.cancelButton.Appearance.ForeColor = ThemeHelper.ButtonBackColor;
            this.cancelButton.Appearance.Options.UseBackColor = true;
            this.cancelButton.Appearance.Options.UseBorderColor = true;
            this.cancelButton.Appearance.Options.UseFont = true;
            this.cancelButton.Appearance.Options.UseForeColor = true;
            this.cancelButton.AppearanceHovered.BackColor = ThemeHelper.HoverBackColor;
            this.cancelButton.AppearanceHovered.BorderColor = ThemeHelper.ButtonBackColor;
            this.cancelButton.AppearanceHovered.ForeColor = ThemeHelper.ButtonBackColor;
            this.cancelButton.AppearanceHovered.Options.UseBackColor = true;
            this.cancelButton.AppearanceHovered.Options.UseBorderColor = true;
            this.cancelButton.AppearanceHovered.Options.UseForeColor = true;
            this.cancelButton.Text = Properties.TextResource.BUTTON_CANCEL;
            this.cancelButton.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.cancelButton.LookAndFeel.UseDefaultLookAndFeel = false;
            // 
            // applyButton
            // 
            this.applyButton.Appearance.BackColor = ThemeHelper.ButtonBackColor;
            this.applyButton.Appearance.Font = ThemeHelper.DefaultFont;
            this.applyButton.Appearance.ForeColor = ThemeHelper.ButtonForeColor;
            this.applyButton.Appearance.BorderColor = ThemeHelper.ButtonBackColor;
            this.applyButton.Appearance.Options.UseBorderColor = true;
            this.applyButton.Appearance.Options.UseBackColor = true;
            this.applyButton.Appearance.Options.UseFont = true;
            this.applyButton.Appearance.Options.UseForeColor = true;
            this.applyButton.AppearanceHovered.BackColor = ThemeHelper.ButtonHoverColor;
            this.applyButton.AppearanceHovered.Options.UseBackColor = true;
            this.applyButton.AppearanceHovered.BorderColor = ThemeHelper.ButtonHoverColor;
            this.applyButton.AppearanceHovered.Options.UseBorderColor = true;
            this.applyButton.AppearanceHovered.ForeColor = ThemeHelper.ButtonForeColor;
            this.applyButton.AppearanceHovered.Options.UseForeColor = true;
            this.applyButton.AppearanceDisabled.BackColor = ThemeHelper.ButtonDisableColor;
            this.applyButton.AppearanceDisabled.Options.UseBackColor = true;
            this.applyButton.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.applyButton.LookAndFeel.UseDefaultLookAndFeel = false;
            // 
            // NoTitleForm
            // 
            this.Controls.Add(this.titlePanel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            ((System.ComponentModel.ISupportInitialize)(this.titlePanel)).EndInit();
            this.titlePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonPanel)).EndInit();
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public DevExpress.XtraEditors.PanelControl titlePanel;
        public DevExpress.XtraEditors.LabelControl titleLabel;
        public DevExpress.XtraEditors.SimpleButton formCloseButton;
        public DevExpress.XtraEditors.PanelControl buttonPanel;
        public DevExpress.XtraEditors.SimpleButton cancelButton;
        public DevExpress.XtraEditors.SimpleButton applyButton;
        public PopupControl popupControl;
    }
}
