/*
 * A small dialog that edits one comment string held by the main form: the constructor fills the
 * text box from formMain.addCommentText, and only OK copies the edited text back, so Cancel or
 * closing leaves the stored comment as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The trace control form to add a comment.
/// </summary>
public class FormAddComment : Form {

	private FormMain formMain;
	private IContainer components;
	private TextBox textBoxAddComment;
	private Label labelAddComment;
	private Button buttonOk;
	private Button buttonCancel;

	public FormAddComment( FormMain _formMain ) {
		formMain = _formMain;
		InitializeComponent();
		textBoxAddComment.Text = formMain.addCommentText;
	}

	private void OnClick_Ok( object sender, EventArgs e ) {
		formMain.addCommentText = textBoxAddComment.Text;
	}
	
	private void OnClick_Cancel( object sender, EventArgs e ) { }   

	protected override void Dispose( bool disposing ) {
		if ( disposing && components != null ) {
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent() {
		textBoxAddComment = new TextBox();
		labelAddComment = new Label();
		buttonOk = new Button();
		buttonCancel = new Button();
		SuspendLayout();
		textBoxAddComment.Location = new Point( 12, 27 );
		textBoxAddComment.Name = "textBoxAddComment";
		textBoxAddComment.Size = new Size( 475, 20 );
		textBoxAddComment.TabIndex = 1;
		labelAddComment.AutoSize = true;
		labelAddComment.Location = new Point( 12, 7 );
		labelAddComment.Name = "labelAddComment";
		labelAddComment.Size = new Size( 81, 13 );
		labelAddComment.TabIndex = 0;
		labelAddComment.Text = "Enter comment:";
		buttonOk.DialogResult = DialogResult.OK;
		buttonOk.Location = new Point( 326, 57 );
		buttonOk.Name = "buttonOk";
		buttonOk.Size = new Size( 75, 23 );
		buttonOk.TabIndex = 2;
		buttonOk.Text = "OK";
		buttonOk.UseVisualStyleBackColor = true;
		buttonOk.Click += new EventHandler( OnClick_Ok );
		buttonCancel.DialogResult = DialogResult.Cancel;
		buttonCancel.Location = new Point( 412, 57 );
		buttonCancel.Name = "buttonCancel";
		buttonCancel.Size = new Size( 75, 23 );
		buttonCancel.TabIndex = 3;
		buttonCancel.Text = "Cancel";
		buttonCancel.UseVisualStyleBackColor = true;
		buttonCancel.Click += new EventHandler( OnClick_Cancel );
		AcceptButton = buttonOk;
		AutoScaleDimensions = new SizeF( 6F, 13F );
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = buttonCancel;
		ClientSize = new Size( 499, 89 );
		Controls.Add( buttonCancel );
		Controls.Add( buttonOk );
		Controls.Add( labelAddComment );
		Controls.Add( textBoxAddComment );
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FormAddComment";
		ShowIcon = false;
		SizeGripStyle = SizeGripStyle.Hide;
		Text = "Add Comment";
		ResumeLayout( false );
		PerformLayout();
	}
} 
