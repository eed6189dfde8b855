/*
 * Shows which module is about to be replaced and by what, as an OK/Cancel dialog whose buttons set
 * the matching DialogResult for the caller. Every value it displays is copied once from the
 * GeneralControl passed to the constructor, so later changes there do not appear here.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class FormFileReplacement : Form
{
	public FormFileReplacement(GeneralControl generalControl)
	{
		//
		// constructor
		//
		InitializeComponent();

		// The texts come from GeneralControl's fields and from the text of its own labels; nothing
		// here reads the files themselves.
		labelModule.Text = "Module \"" + generalControl.moduleName + "\" replacing this module";
		labelModuleSize.Text = generalControl.moduleFileLengthString;
		labelDevelopmentDateTime.Text = generalControl.moduleDevelopmentFileLengthString;
		labelModuleDateTime.Text = generalControl.labelFileDate.Text;
		labelDevelopmentDateTimeCaption.Text = generalControl.labelDevelopmentFileDate.Text;
	}

	#region Dialog Windows Design
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelModule = new System.Windows.Forms.Label();
			this.labelWillBeReplacedBy = new System.Windows.Forms.Label();
			this.labelModuleSize = new System.Windows.Forms.Label();
			this.labelModuleDateTime = new System.Windows.Forms.Label();
			this.labelDevelopmentSize = new System.Windows.Forms.Label();
			this.labelDevelopmentDateTime = new System.Windows.Forms.Label();
			this.labelDevelopmentDateTimeCaption = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(203, 194);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 26);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(305, 194);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 26);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelModule
			// 
			this.labelModule.AutoSize = true;
			this.labelModule.Location = new System.Drawing.Point(30, 16);
			this.labelModule.Name = "labelModule";
			this.labelModule.Size = new System.Drawing.Size(51, 13);
			this.labelModule.TabIndex = 2;
			this.labelModule.Text = "Module \"\"";
			// 
			// labelWillBeReplacedBy
			// 
			this.labelWillBeReplacedBy.AutoSize = true;
			this.labelWillBeReplacedBy.Location = new System.Drawing.Point(30, 44);
			this.labelWillBeReplacedBy.Name = "labelWillBeReplacedBy";
			this.labelWillBeReplacedBy.Size = new System.Drawing.Size(189, 13);
			this.labelWillBeReplacedBy.TabIndex = 3;
			this.labelWillBeReplacedBy.Text = "will be replaced by (current application file):";
			// 
			// labelModuleSize
			// 
			this.labelModuleSize.AutoSize = true;
			this.labelModuleSize.Location = new System.Drawing.Point(95, 71);
			this.labelModuleSize.Name = "labelModuleSize";
			this.labelModuleSize.Size = new System.Drawing.Size(78, 13);
			this.labelModuleSize.TabIndex = 4;
			this.labelModuleSize.Text = "File always ... ";
			// 
			// labelModuleDateTime
			// 
			this.labelModuleDateTime.AutoSize = true;
			this.labelModuleDateTime.Location = new System.Drawing.Point(95, 88);
			this.labelModuleDateTime.Name = "labelModuleDateTime";
			this.labelModuleDateTime.Size = new System.Drawing.Size(81, 13);
			this.labelModuleDateTime.TabIndex = 5;
			this.labelModuleDateTime.Text = "File times ...";
			// 
			// labelDevelopmentSize
			// 
			this.labelDevelopmentSize.AutoSize = true;
			this.labelDevelopmentSize.Location = new System.Drawing.Point(30, 114);
			this.labelDevelopmentSize.Name = "labelDevelopmentSize";
			this.labelDevelopmentSize.Size = new System.Drawing.Size(67, 13);
			this.labelDevelopmentSize.TabIndex = 6;
			this.labelDevelopmentSize.Text = "File always ... ";
			// 
			// labelDevelopmentDateTime
			// 
			this.labelDevelopmentDateTime.AutoSize = true;
			this.labelDevelopmentDateTime.Location = new System.Drawing.Point(95, 142);
			this.labelDevelopmentDateTime.Name = "labelDevelopmentDateTime";
			this.labelDevelopmentDateTime.Size = new System.Drawing.Size(78, 13);
			this.labelDevelopmentDateTime.TabIndex = 7;
			this.labelDevelopmentDateTime.Text = "File always ... ";
			// 
			// labelDevelopmentDateTimeCaption
			// 
			this.labelDevelopmentDateTimeCaption.AutoSize = true;
			this.labelDevelopmentDateTimeCaption.Location = new System.Drawing.Point(95, 159);
			this.labelDevelopmentDateTimeCaption.Name = "labelDevelopmentDateTimeCaption";
			this.labelDevelopmentDateTimeCaption.Size = new System.Drawing.Size(81, 13);
			this.labelDevelopmentDateTimeCaption.TabIndex = 8;
			this.labelDevelopmentDateTimeCaption.Text = "File times ...";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::OBDALIA.Properties.Resources.NoAppToolbar;
			this.pictureBox2.Location = new System.Drawing.Point(60, 72);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(20, 29);
			this.pictureBox2.TabIndex = 9;
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = global::OBDALIA.Properties.Resources.NoAppToolbar;
			this.pictureBox3.Location = new System.Drawing.Point(60, 142);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(20, 30);
			this.pictureBox3.TabIndex = 10;
			this.pictureBox3.TabStop = false;
			// 
			// FormFileReplacement
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(401, 228);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.labelDevelopmentDateTimeCaption);
			this.Controls.Add(this.labelDevelopmentDateTime);
			this.Controls.Add(this.labelDevelopmentSize);
			this.Controls.Add(this.labelModuleDateTime);
			this.Controls.Add(this.labelModuleSize);
			this.Controls.Add(this.labelWillBeReplacedBy);
			this.Controls.Add(this.labelModule);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFileReplacement";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "File Replacement";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

	}
	#endregion
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Label labelModule;
	private System.Windows.Forms.Label labelWillBeReplacedBy;
	private System.Windows.Forms.Label labelModuleSize;
	private System.Windows.Forms.Label labelModuleDateTime;
	private System.Windows.Forms.Label labelDevelopmentSize;
	private System.Windows.Forms.Label labelDevelopmentDateTime;
	private System.Windows.Forms.Label labelDevelopmentDateTimeCaption;
	private System.Windows.Forms.PictureBox pictureBox2;
	private System.Windows.Forms.PictureBox pictureBox3;
}
