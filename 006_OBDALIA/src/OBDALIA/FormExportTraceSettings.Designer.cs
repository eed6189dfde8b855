using System;

namespace OBDALIA
{
    public partial class FormExportTraceSettings : global::System.Windows.Forms.Form
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.buttonOk = new global::System.Windows.Forms.Button();
			this.buttonCancel = new global::System.Windows.Forms.Button();
			this.checkBoxExportExecutables = new global::System.Windows.Forms.CheckBox();
			this.checkBoxExportModules = new global::System.Windows.Forms.CheckBox();
			this.checkBoxExportModuleTraceKeys = new global::System.Windows.Forms.CheckBox();
			this.labelTitle = new global::System.Windows.Forms.Label();
			base.SuspendLayout();
			this.buttonOk.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new global::System.Drawing.Point(110, 119);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new global::System.Drawing.Size(75, 24);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = "&OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new global::System.EventHandler(this.buttonOk_Click);
			this.buttonCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new global::System.Drawing.Point(206, 119);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new global::System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new global::System.EventHandler(this.buttonCancel_Click);
			this.checkBoxExportExecutables.AutoSize = true;
			this.checkBoxExportExecutables.Location = new global::System.Drawing.Point(12, 86);
			this.checkBoxExportExecutables.Name = "checkBoxExportExecutables";
			this.checkBoxExportExecutables.Size = new global::System.Drawing.Size(119, 17);
			this.checkBoxExportExecutables.TabIndex = 3;
			this.checkBoxExportExecutables.Text = "Export Executables";
			this.checkBoxExportExecutables.UseVisualStyleBackColor = true;
			this.checkBoxExportExecutables.CheckedChanged += new global::System.EventHandler(this.checkBoxCheckedChanged);
			this.checkBoxExportModules.AutoSize = true;
			this.checkBoxExportModules.Checked = true;
			this.checkBoxExportModules.CheckState = global::System.Windows.Forms.CheckState.Checked;
			this.checkBoxExportModules.Location = new global::System.Drawing.Point(12, 63);
			this.checkBoxExportModules.Name = "checkBoxExportModules";
			this.checkBoxExportModules.Size = new global::System.Drawing.Size(105, 17);
			this.checkBoxExportModules.TabIndex = 2;
			this.checkBoxExportModules.Text = "Export Modules";
			this.checkBoxExportModules.UseVisualStyleBackColor = true;
			this.checkBoxExportModules.CheckedChanged += new global::System.EventHandler(this.checkBoxCheckedChanged);
			this.checkBoxExportModuleTraceKeys.AutoSize = true;
			this.checkBoxExportModuleTraceKeys.Checked = true;
			this.checkBoxExportModuleTraceKeys.CheckState = global::System.Windows.Forms.CheckState.Checked;
			this.checkBoxExportModuleTraceKeys.Location = new global::System.Drawing.Point(12, 40);
			this.checkBoxExportModuleTraceKeys.Name = "checkBoxExportModuleTraceKeys";
			this.checkBoxExportModuleTraceKeys.Size = new global::System.Drawing.Size(127, 17);
			this.checkBoxExportModuleTraceKeys.TabIndex = 1;
			this.checkBoxExportModuleTraceKeys.Text = "Export Trace Keys";
			this.checkBoxExportModuleTraceKeys.UseVisualStyleBackColor = true;
			this.checkBoxExportModuleTraceKeys.CheckedChanged += new global::System.EventHandler(this.checkBoxCheckedChanged);
			this.labelTitle.AutoSize = true;
			this.labelTitle.Location = new global::System.Drawing.Point(9, 17);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new global::System.Drawing.Size(135, 13);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Please select what to export:";
			base.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.buttonCancel;
			base.ClientSize = new global::System.Drawing.Size(299, 157);
			base.Controls.Add(this.labelTitle);
			base.Controls.Add(this.checkBoxExportModuleTraceKeys);
			base.Controls.Add(this.checkBoxExportModules);
			base.Controls.Add(this.checkBoxExportExecutables);
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.buttonOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "FormExportTraceSettings";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = global::System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Export Trace Settings";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private global::System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.Button buttonOk;

		private global::System.Windows.Forms.Button buttonCancel;

		private global::System.Windows.Forms.CheckBox checkBoxExportExecutables;

		private global::System.Windows.Forms.CheckBox checkBoxExportModules;

		private global::System.Windows.Forms.CheckBox checkBoxExportModuleTraceKeys;

		private global::System.Windows.Forms.Label labelTitle;
	}
}
