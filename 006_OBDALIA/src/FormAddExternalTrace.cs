/*
 * A dialog that asks for an external trace module name; the text box starts empty, and only OK
 * copies its text into formMain.addExternalTraceModuleName, while Cancel closes without touching
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The trace control form to add an external trace module.
/// </summary>
public class FormAddExternalTrace : Form {

	private FormMain formMain;
	private IContainer components;
	private Button buttonOk;
	private Button buttonCancel;
	private Label labelModuleName;
	private Label labelHint;
	public TextBox textBoxAddExternalTraceModuleName;
	private Label labelHeader;
	
	public FormAddExternalTrace( FormMain _formMain ) {
		formMain = _formMain;
		InitializeComponent();
	}

	/// <summary>
	/// The OK button also carries DialogResult.OK, so this copy is the only effect besides closing
	/// the dialog.
	/// </summary>
	private void OnClick_Ok( object sender, EventArgs e ) {
		formMain.addExternalTraceModuleName = textBoxAddExternalTraceModuleName.Text;
	}  

	protected override void Dispose( bool disposing ) {
		if ( disposing && components != null ) {
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent() {
		buttonOk = new Button();
		buttonCancel = new Button();
		labelModuleName = new Label();
		textBoxAddExternalTraceModuleName = new TextBox();
		labelHint = new Label();
		labelHeader = new Label();
		SuspendLayout();
		buttonOk.DialogResult = DialogResult.OK;
		buttonOk.Location = new Point( 299, 24 );
		buttonOk.Name = "buttonOk";
		buttonOk.Size = new Size( 75, 24 );
		buttonOk.TabIndex = 3;
		buttonOk.Text = "OK";
		buttonOk.UseVisualStyleBackColor = true;
		buttonOk.Click += new EventHandler( OnClick_Ok );
		buttonCancel.DialogResult = DialogResult.Cancel;
		buttonCancel.Location = new Point( 299, 57 );
		buttonCancel.Name = "buttonCancel";
		buttonCancel.Size = new Size( 75, 24 );
		buttonCancel.TabIndex = 4;
		buttonCancel.Text = "Cancel";
		buttonCancel.UseVisualStyleBackColor = true;
		labelModuleName.AutoSize = true;
		labelModuleName.Location = new Point( 9, 28 );
		labelModuleName.Name = "labelModuleName";
		labelModuleName.Size = new Size( 167, 13 );
		labelModuleName.TabIndex = 0;
		labelModuleName.Text = "Name of the external trace module:";
		textBoxAddExternalTraceModuleName.Location = new Point( 11, 50 );
		textBoxAddExternalTraceModuleName.Name = "textBoxAddExternalTraceModuleName";
		textBoxAddExternalTraceModuleName.Size = new Size( 164, 20 );
		textBoxAddExternalTraceModuleName.TabIndex = 1;
		labelHint.AutoSize = true;
		labelHint.Location = new Point( 9, 81 );
		labelHint.Name = "labelHint";
		labelHint.Size = new Size( 253, 13 );
		labelHint.TabIndex = 2;
		labelHint.Text = "Enter the name of the external trace module.";
		labelHeader.AutoSize = true;
		labelHeader.Location = new Point( 9, 10 );
		labelHeader.Name = "labelHeader";
		labelHeader.Size = new Size( 41, 13 );
		labelHeader.TabIndex = 5;
		labelHeader.Text = "Module";
		AcceptButton = buttonOk;
		AutoScaleDimensions = new SizeF( 6F, 13F );
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = buttonCancel;
		ClientSize = new Size( 389, 109 );
		Controls.Add( labelHeader );
		Controls.Add( labelHint );
		Controls.Add( textBoxAddExternalTraceModuleName );
		Controls.Add( labelModuleName );
		Controls.Add( buttonCancel );
		Controls.Add( buttonOk );
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FormAddExternalTrace";
		ShowIcon = false;
		ShowInTaskbar = false;
		SizeGripStyle = SizeGripStyle.Hide;
		Text = "Add External Trace";
		ResumeLayout( false );
		PerformLayout();
	}
} 
