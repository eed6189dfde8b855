using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Dialog asking for the line number to go to.
/// </summary>
public class FormGotoLine : Form
{
  private FormMain      formMain;
  ///<summary>
  ///Required designer variable.
  ///</summary>
  private System.ComponentModel.IContainer components;
  private Label lineLabel;
  private TextBox lineTextBox;
  private Button okButton;
  private Button cancelButton;
  
  public FormGotoLine(FormMain _formMain)
  {
    formMain = _formMain;
    InitializeComponent();
  }
  
  private void OK_Click(object sender, EventArgs e)
  {
    try
    {
      // Convert.ToInt32 throws on non-numeric or out-of-range text. The catch turns that into -1.
      formMain.lineNumber = Convert.ToInt32(lineTextBox.Text);
    }
    catch (Exception)
    {
      formMain.lineNumber = -1;
    }
    
    // Zero, negatives and failed parses all end here. The -1 stops FormGotoLine_Closing from
    // letting the dialog close.
    if (formMain.lineNumber < 1)
    {
      MessageBox.Show(mb.mh.DM(), mb.mh.Dm(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      formMain.lineNumber = -1;
    }
  }
  
  private void Cancel_Click(object sender, EventArgs e)
  {
    // Zero tells the main window the user cancelled. It also differs from -1, so the close goes
    // ahead.
    formMain.lineNumber = 0;
  }

  private void FormGotoLine_Activated(object sender, EventArgs e)
  {
    if (lineTextBox.Text != mb.mh.C())
    {
      lineTextBox.SelectAll();
    }
  }

  /// <summary>
  /// The lineNumber of -1 marks rejected input. Cancelling the close keeps the dialog open, even
  /// though the OK button's DialogResult would otherwise close it; the mark is then cleared, so
  /// the close box or Alt+F4 still closes the dialog as a cancel.
  /// </summary>
  private void FormGotoLine_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
  {
    if (formMain.lineNumber == -1)
    {
      lineTextBox.SelectAll();
      e.Cancel = true;
      formMain.lineNumber = 0;
    }
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
    if( disposing )
    {
      if(components != null)
        components.Dispose();
    }
    base.Dispose( disposing );
  }

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.lineLabel = new Label();
    this.lineTextBox = new TextBox();
    this.okButton = new Button();
    this.cancelButton = new Button();
    SuspendLayout();
    // 
    // lineLabel
    // 
    lineLabel.AutoSize = true;
    this.lineLabel.Location = new Point(18, 19);
    this.lineLabel.Name = mb.mh.DN();
    this.lineLabel.Size = new Size(92, 13);
    this.lineLabel.TabIndex = 0;
    this.lineLabel.Text = mb.mh.Dn();
    // 
    // lineTextBox
    // 
    this.lineTextBox.Location = new Point(17, 39);
    this.lineTextBox.Name = mb.mh.DO();
    this.lineTextBox.Size = new Size(100, 20);
    this.lineTextBox.TabIndex = 1;
    // 
    // okButton
    // 
    this.okButton.DialogResult = DialogResult.OK;
    this.okButton.Location = new Point(146, 9);
    this.okButton.Name = mb.mh.Do();
    this.okButton.Size = new Size(75, 24);
    this.okButton.TabIndex = 2;
    this.okButton.Text = mb.mh.DP();
    this.okButton.UseVisualStyleBackColor = true;
    this.okButton.Click += new EventHandler(this.OK_Click);
    // 
    // cancelButton
    // 
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new Point(146, 38);
    this.cancelButton.Name = mb.mh.Q();
    this.cancelButton.Size = new Size(75, 24);
    this.cancelButton.TabIndex = 3;
    this.cancelButton.Text = mb.mh.q();
    this.cancelButton.UseVisualStyleBackColor = true;
    this.cancelButton.Click += new EventHandler(this.Cancel_Click);
    // 
    // FormGotoLine
    // 
    this.AcceptButton = this.okButton;
    this.AutoScaleDimensions = new SizeF(6F, 13F);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new Size(240, 71);
    this.Controls.Add(this.cancelButton);
    this.Controls.Add(this.okButton);
    this.Controls.Add(this.lineTextBox);
    this.Controls.Add(this.lineLabel);
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = mb.mh.Dp();
    this.ShowIcon = false;
    this.ShowInTaskbar = false;
    this.SizeGripStyle = SizeGripStyle.Hide;
    this.Text = mb.mh.Dm();
    this.Activated += new EventHandler(this.FormGotoLine_Activated);
    this.FormClosing += new FormClosingEventHandler(this.FormGotoLine_Closing);
    ResumeLayout(false);
    PerformLayout();
  }
}
