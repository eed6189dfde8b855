namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    partial class AboutForm
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        private DevExpress.XtraEditors.LabelControl lblTitle;
        private DevExpress.XtraEditors.LabelControl lblVersion;
        private DevExpress.XtraEditors.LabelControl lblVersionText;
        private DevExpress.XtraEditors.LabelControl lblFileVersion;
        private DevExpress.XtraEditors.LabelControl lblFileVersionText;
        private DevExpress.XtraEditors.LabelControl lblCopyRight;
        private DevExpress.XtraEditors.SimpleButton btnOK;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Forms

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            lblTitle = new DevExpress.XtraEditors.LabelControl();
            lblVersion = new DevExpress.XtraEditors.LabelControl();
            lblVersionText = new DevExpress.XtraEditors.LabelControl();
            lblFileVersion = new DevExpress.XtraEditors.LabelControl();
            lblFileVersionText = new DevExpress.XtraEditors.LabelControl();
            lblCopyRight = new DevExpress.XtraEditors.LabelControl();
            btnOK = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblTitle.Appearance.Font");
            lblTitle.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblTitle.Appearance.ForeColor");
            lblTitle.Appearance.Options.UseFont = true;
            lblTitle.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.Name = "lblTitle";
            // 
            // lblVersion
            // 
            lblVersion.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblVersion.Appearance.Font");
            lblVersion.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblVersion.Appearance.ForeColor");
            lblVersion.Appearance.Options.UseFont = true;
            lblVersion.Appearance.Options.UseForeColor = true;
            lblVersion.Appearance.Options.UseTextOptions = true;
            lblVersion.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(lblVersion, "lblVersion");
            lblVersion.Name = "lblVersion";
            // 
            // lblVersionText
            // 
            lblVersionText.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblVersionText.Appearance.Font");
            lblVersionText.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblVersionText.Appearance.ForeColor");
            lblVersionText.Appearance.Options.UseFont = true;
            lblVersionText.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblVersionText, "lblVersionText");
            lblVersionText.Name = "lblVersionText";
            // 
            // lblFileVersion
            // 
            lblFileVersion.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblFileVersion.Appearance.Font");
            lblFileVersion.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblFileVersion.Appearance.ForeColor");
            lblFileVersion.Appearance.Options.UseFont = true;
            lblFileVersion.Appearance.Options.UseForeColor = true;
            lblFileVersion.Appearance.Options.UseTextOptions = true;
            lblFileVersion.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(lblFileVersion, "lblFileVersion");
            lblFileVersion.Name = "lblFileVersion";
            // 
            // lblFileVersionText
            // 
            lblFileVersionText.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblFileVersionText.Appearance.Font");
            lblFileVersionText.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblFileVersionText.Appearance.ForeColor");
            lblFileVersionText.Appearance.Options.UseFont = true;
            lblFileVersionText.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblFileVersionText, "lblFileVersionText");
            lblFileVersionText.Name = "lblFileVersionText";
            // 
            // lblCopyRight
            // 
            lblCopyRight.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblCopyRight.Appearance.Font");
            lblCopyRight.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblCopyRight.Appearance.ForeColor");
            lblCopyRight.Appearance.Options.UseFont = true;
            lblCopyRight.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblCopyRight, "lblCopyRight");
            lblCopyRight.Name = "lblCopyRight";
            // 
            // btnOK
            // 
            btnOK.Appearance.BackColor = (System.Drawing.Color)resources.GetObject("btnOK.Appearance.BackColor");
            btnOK.Appearance.Options.UseBackColor = true;
            btnOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Name = "btnOK";
            // 
            // $this
            // 
            Appearance.BackColor = (System.Drawing.Color)resources.GetObject("AboutForm.Appearance.BackColor");
            Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnOK);
            Controls.Add(lblFileVersionText);
            Controls.Add(lblCopyRight);
            Controls.Add(lblVersionText);
            Controls.Add(lblFileVersion);
            Controls.Add(lblVersion);
            Controls.Add(lblTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("AboutForm.IconOptions.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            Load += AboutForm_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
