/*
 * Edits seven unsigned masks kept as DWORD values under HKLM\Software\Microsoft\TestBench. The
 * constructor loads each stored value into its text box as 0x-prefixed hex, and OK validates and
 * writes each non-empty box back in a fixed order. The OK button has no DialogResult of its own,
 * so only a fully successful pass closes the dialog. The check boxes only compute a value shown in
 * a label, and Defaults only refills the processor box; neither writes anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// The trace control form to edit the component filter masks.
/// </summary>
public class FormComponentFilterMask : Form {

	/// <summary>
	/// Used here only for its help namespace when F1 is pressed.
	/// </summary>
	private FormMain formMain;
	private IContainer components;
	private Button buttonOk;
	private Button buttonCancel;
	private Button buttonDefaults;
	private Label labelComp0Mask;
	private Label labelComp3Mask;
	private Label labelComp2Mask;
	private Label labelComp1Mask;
	private Label labelComp4Mask;
	private Label labelComp5Mask;
	private Label labelValueName;
	private TextBox textBoxComp0Mask;
	private TextBox textBoxComp1Mask;
	private TextBox textBoxComp2Mask;
	private TextBox textBoxComp3Mask;
	private TextBox textBoxComp4Mask;
	private TextBox textBoxComp5Mask;
	private Label labelProcessorFilterMask;
	private TextBox textBoxProcessorFilterMask;
	private Label labelDefaults1;
	private Label labelDefaults2;
	private GroupBox groupBoxDefaults;
	private Label labelValue;
	private CheckBox checkBoxAlways;
	private CheckBox checkBoxNone;
	private CheckBox checkBoxLow;
	private CheckBox checkBoxBoth;
	private GroupBox groupBoxProcFilterMask;
	private Label labelProcFilterMask;
	
	public FormComponentFilterMask( FormMain _formMain ) {
		
		formMain = _formMain;
		InitializeComponent();
		// Runs after InitializeComponent, since it fills the text boxes that method creates; a
		// missing key or value leaves a box empty.
		ReadFromRegistry();
	}
	
	private void ReadFromRegistry() {
		ReadFromRegistry( textBoxProcessorFilterMask, "buildtime.ProcessorFilterMask" );
		ReadFromRegistry( textBoxComp0Mask, "buildtime.ComponentMask0"	);
		ReadFromRegistry( textBoxComp1Mask, "buildtime.ComponentMask1"	);
		ReadFromRegistry( textBoxComp2Mask, "buildtime.ComponentMask2"	);
		ReadFromRegistry( textBoxComp3Mask, "buildtime.ComponentMask3"	);
		ReadFromRegistry( textBoxComp4Mask, "buildtime.ComponentMask4"	);
		ReadFromRegistry( textBoxComp5Mask, "buildtime.ComponentMask5"	);
	}
	
	private void OnClick_Defaults( object sender, EventArgs e ) {
		// Only the processor box changes, and nothing is saved until OK.
		textBoxProcessorFilterMask.Text = "1";
	}
	
	private void onCheckedChanged( object sender, EventArgs e ) {
		// Starts at 1 for the Always box, which is checked and disabled; each other checked box
		// adds its bit, so NONE plus LOW gives 1 + 2 + 4 = 7, shown as 0x7.
		uint value = 1;
		if ( checkBoxNone.Checked ) { value += 2; }
		if ( checkBoxLow.Checked  ) { value += 4; }
		if ( checkBoxBoth.Checked ) { value += 8; }
		labelProcFilterMask.Text = string.Format( "Process Mask Value = 0x{0:x} (1=NONE (default); 2=NONE + LOW; 4=NONE + LOW + BOTH)", value );
	}
	
	/// <summary>
	/// Values are written in order and the first failure stops the rest, so earlier masks may
	/// already be saved; the dialog stays open then, and closes with DialogResult.OK once all are
	/// written.
	/// </summary>
	private void OnClick_Ok( object sender, EventArgs e ) {
		if ( !WriteToRegistry( textBoxProcessorFilterMask, "buildtime.ProcessorFilterMask" ) ) {
			return;
		}
		if ( !WriteToRegistry( textBoxComp0Mask, "buildtime.ComponentMask0" ) ) {
			return;
		}
		if ( !WriteToRegistry( textBoxComp1Mask, "buildtime.ComponentMask1" ) ) {
			return;
		}
		if ( !WriteToRegistry( textBoxComp2Mask, "buildtime.ComponentMask2" ) ) {
			return;
		}
		if ( !WriteToRegistry( textBoxComp3Mask, "buildtime.ComponentMask3" ) ) {
			return;
		}
		if ( !WriteToRegistry( textBoxComp4Mask, "buildtime.ComponentMask4" ) ) {
			return;
		}
		if ( !WriteToRegistry( textBoxComp5Mask, "buildtime.ComponentMask5" ) ) {
			return;
		}
		
		MessageBox.Show( "Please load the setting (using \"Settings -> Load Settings from Registry\" from the main window) to apply the changes of the component mask.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Information );
		DialogResult = DialogResult.OK;
	}
	
	private bool WriteToRegistry( TextBox textBox, string regValueName ) {
		RegistryKey regKey = null;
		uint value = 0;
		bool isValid;
		
		// An empty box is skipped and counts as success, so its stored registry value stays as it
		// was.
		if ( textBox.Text.Length == 0 ) {
			return true;
		}

		string valueAsString = textBox.Text;
		// Without 0x the text is read as decimal, so hex digits such as 1F alone are rejected;
		// with it, every 0x is removed and the rest parsed as hex, so 0x1F gives 31. Values above
		// 4294967295 fail on both paths.
		if ( !valueAsString.Contains( "0x" ) ) {
			isValid = uint.TryParse( valueAsString, NumberStyles.Integer, null, out value );
		} else {
			try {
				valueAsString = valueAsString.Replace( "0x", "" );
				value = uint.Parse( valueAsString, NumberStyles.HexNumber );
				isValid = true;
			} catch ( Exception ) {
				isValid = false;
			}
		}

		if ( !isValid ) {
			MessageBox.Show( "The given value is incorrect... please fix it!", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			// Focus goes to the bad box so it can be corrected, and OnClick_Ok stops before
			// writing any later value.
			textBox.Focus();
			return false;
		}
		
		// CreateSubKey needs write access to HKLM and opens the key if it already exists; without
		// that access it throws, and the key stays null.
		try {
			regKey = Registry.LocalMachine.CreateSubKey( "Software\\Microsoft\\TestBench" );
		} catch ( Exception ) {
		}
		if ( regKey == null ) {
			MessageBox.Show( "Write access to reg key \"HKLM\\Software\\Microsoft\\TestBench\" failed... please choose manual setting!", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			return false;
		}
		try {
			// A DWord is stored through int; the cast keeps the bits, as ReadFromRegistry reads them.
			regKey.SetValue( regValueName, unchecked( (int)value ), RegistryValueKind.DWord );
		} catch ( Exception ) {
			MessageBox.Show( "Write access to reg key \"HKLM\\Software\\Microsoft\\TestBench\" failed... please choose manual setting!", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			regKey.Close();
			return false;
		}
		regKey.Close();
		
		return true;
	}

	private void ReadFromRegistry( TextBox textBox, string regValueName ) {
		RegistryKey regKey = null;
		uint value = 0;
	
		// Opens read-only, so loading works without the write access that WriteToRegistry needs.
		regKey = Registry.LocalMachine.OpenSubKey( "Software\\Microsoft\\TestBench" );
		if ( regKey == null ) {
			return;
		}
		
		try {
			// Unboxes the DWORD as int and converts it to uint; a missing value gives null and a
			// non-DWORD value the wrong type, and both throw here and leave the box unchanged.
			value = (uint)(int)regKey.GetValue( regValueName );
			regKey.Close();
		} catch ( Exception ) {
			regKey.Close();
			return;
		}
		
		// Written as lowercase hex with 0x, so saving an untouched box goes through the hex path
		// of WriteToRegistry and stores the same value.
		textBox.Text = string.Format( "0x{0:x}", value );
	}
	
	private void OnKeyDown( object sender, KeyEventArgs ev ) {
		// KeyPreview is set on the form, so F1 reaches here even when a text box has focus; any
		// modifier key skips the help.
		if ( ev.KeyCode.ToString() == "F1" && !ev.Control && !ev.Shift && !ev.Alt ) {
		   // show content page for this dialog
		   Help.ShowHelp( this, formMain.helpProvider.HelpNamespace, HelpNavigator.Topic, "filtermask/componentfiltermask.htm" );
		   return;
		}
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
		buttonDefaults = new Button();
		labelComp0Mask = new Label();
		labelComp3Mask = new Label();
		labelComp2Mask = new Label();
		labelComp1Mask = new Label();
		labelComp4Mask = new Label();
		labelComp5Mask = new Label();
		labelValueName = new Label();
		textBoxComp0Mask = new TextBox();
		textBoxComp1Mask = new TextBox();
		textBoxComp2Mask = new TextBox();
		textBoxComp3Mask = new TextBox();
		textBoxComp4Mask = new TextBox();
		textBoxComp5Mask = new TextBox();
		labelProcessorFilterMask = new Label();
		textBoxProcessorFilterMask = new TextBox();
		labelDefaults1 = new Label();
		labelDefaults2 = new Label();
		groupBoxDefaults = new GroupBox();
		labelValue = new Label();
		checkBoxAlways = new CheckBox();
		checkBoxNone = new CheckBox();
		checkBoxLow = new CheckBox();
		checkBoxBoth = new CheckBox();
		groupBoxProcFilterMask = new GroupBox();
		labelProcFilterMask = new Label();
		groupBoxDefaults.SuspendLayout();
		groupBoxProcFilterMask.SuspendLayout();
		SuspendLayout();
		buttonOk.DialogResult = DialogResult.None;
		buttonOk.Location = new Point( 340, 359 );
		buttonOk.Name = "buttonOk";
		buttonOk.Size = new Size( 76, 24 );
		buttonOk.TabIndex = 18;
		buttonOk.Text = "OK";
		buttonOk.UseVisualStyleBackColor = true;
		buttonOk.Click += new EventHandler( OnClick_Ok );
		buttonCancel.DialogResult = DialogResult.Cancel;
		buttonCancel.Location = new Point( 430, 359 );
		buttonCancel.Name = "buttonCancel";
		buttonCancel.Size = new Size( 76, 24 );
		buttonCancel.TabIndex = 19;
		buttonCancel.Text = "Cancel";
		buttonCancel.UseVisualStyleBackColor = true;
		buttonDefaults.Location = new Point( 74, 79 );
		buttonDefaults.Name = "buttonDefaults";
		buttonDefaults.Size = new Size( 76, 24 );
		buttonDefaults.TabIndex = 2;
		buttonDefaults.Text = "Defaults";
		buttonDefaults.UseVisualStyleBackColor = true;
		buttonDefaults.Click += new EventHandler( OnClick_Defaults );
		labelComp0Mask.AutoSize = true;
		labelComp0Mask.Location = new Point( 22, 79 );
		labelComp0Mask.Name = "labelComp0Mask";
		labelComp0Mask.Size = new Size( 58, 13 );
		labelComp0Mask.TabIndex = 4;
		labelComp0Mask.Text = "buildtime.ComponentMask0";
		labelComp3Mask.AutoSize = true;
		labelComp3Mask.Location = new Point( 22, 151 );
		labelComp3Mask.Name = "labelComp3Mask";
		labelComp3Mask.Size = new Size( 89, 13 );
		labelComp3Mask.TabIndex = 10;
		labelComp3Mask.Text = "buildtime.ComponentMask3";
		labelComp2Mask.AutoSize = true;
		labelComp2Mask.Location = new Point( 22, 127 );
		labelComp2Mask.Name = "labelComp2Mask";
		labelComp2Mask.Size = new Size( 81, 13 );
		labelComp2Mask.TabIndex = 8;
		labelComp2Mask.Text = "buildtime.ComponentMask2";
		labelComp1Mask.AutoSize = true;
		labelComp1Mask.Location = new Point( 22, 103 );
		labelComp1Mask.Name = "labelComp1Mask";
		labelComp1Mask.Size = new Size( 59, 13 );
		labelComp1Mask.TabIndex = 6;
		labelComp1Mask.Text = "buildtime.ComponentMask1";
		labelComp4Mask.AutoSize = true;
		labelComp4Mask.Location = new Point( 22, 175 );
		labelComp4Mask.Name = "labelComp4Mask";
		labelComp4Mask.Size = new Size( 47, 13 );
		labelComp4Mask.TabIndex = 12;
		labelComp4Mask.Text = "buildtime.ComponentMask4";
		labelComp5Mask.AutoSize = true;
		labelComp5Mask.Location = new Point( 22, 200 );
		labelComp5Mask.Name = "labelComp5Mask";
		labelComp5Mask.Size = new Size( 66, 13 );
		labelComp5Mask.TabIndex = 14;
		labelComp5Mask.Text = "buildtime.ComponentMask5";
		labelValueName.AutoSize = true;
		labelValueName.Location = new Point( 22, 22 );
		labelValueName.Name = "labelValueName";
		labelValueName.Size = new Size( 64, 13 );
		labelValueName.TabIndex = 0;
		labelValueName.Text = "Value name";
		textBoxComp0Mask.Location = new Point( 121, 76 );
		textBoxComp0Mask.Name = "textBoxComp0Mask";
		textBoxComp0Mask.Size = new Size( 100, 20 );
		textBoxComp0Mask.TabIndex = 5;
		textBoxComp1Mask.Location = new Point( 121, 100 );
		textBoxComp1Mask.Name = "textBoxComp1Mask";
		textBoxComp1Mask.Size = new Size( 100, 20 );
		textBoxComp1Mask.TabIndex = 7;
		textBoxComp2Mask.Location = new Point( 121, 124 );
		textBoxComp2Mask.Name = "textBoxComp2Mask";
		textBoxComp2Mask.Size = new Size( 100, 20 );
		textBoxComp2Mask.TabIndex = 9;
		textBoxComp3Mask.Location = new Point( 121, 149 );
		textBoxComp3Mask.Name = "textBoxComp3Mask";
		textBoxComp3Mask.Size = new Size( 100, 20 );
		textBoxComp3Mask.TabIndex = 11;
		textBoxComp4Mask.Location = new Point( 121, 173 );
		textBoxComp4Mask.Name = "textBoxComp4Mask";
		textBoxComp4Mask.Size = new Size( 100, 20 );
		textBoxComp4Mask.TabIndex = 13;
		textBoxComp5Mask.Location = new Point( 121, 197 );
		textBoxComp5Mask.Name = "textBoxComp5Mask";
		textBoxComp5Mask.Size = new Size( 100, 20 );
		textBoxComp5Mask.TabIndex = 15;
		labelProcessorFilterMask.AutoSize = true;
		labelProcessorFilterMask.Location = new Point( 22, 55 );
		labelProcessorFilterMask.Name = "labelProcessorFilterMask";
		labelProcessorFilterMask.Size = new Size( 56, 13 );
		labelProcessorFilterMask.TabIndex = 2;
		labelProcessorFilterMask.Text = "buildtime.ProcessorFilterMask";
		textBoxProcessorFilterMask.Location = new Point( 121, 52 );
		textBoxProcessorFilterMask.Name = "textBoxProcessorFilterMask";
		textBoxProcessorFilterMask.Size = new Size( 100, 20 );
		textBoxProcessorFilterMask.TabIndex = 3;
		labelDefaults1.AutoSize = true;
		labelDefaults1.Location = new Point( 10, 32 );
		labelDefaults1.Name = "labelDefaults1";
		labelDefaults1.Size = new Size( 195, 13 );
		labelDefaults1.TabIndex = 0;
		labelDefaults1.Text = "Sets the processor filter mask";
		labelDefaults2.AutoSize = true;
		labelDefaults2.Location = new Point( 10, 45 );
		labelDefaults2.Name = "labelDefaults2";
		labelDefaults2.Size = new Size( 205, 13 );
		labelDefaults2.TabIndex = 1;
		labelDefaults2.Text = "to its default value.";
		groupBoxDefaults.Controls.Add( labelDefaults2 );
		groupBoxDefaults.Controls.Add( labelDefaults1 );
		groupBoxDefaults.Controls.Add( buttonDefaults );
		groupBoxDefaults.Location = new Point( 277, 22 );
		groupBoxDefaults.Name = "groupBoxDefaults";
		groupBoxDefaults.Size = new Size( 229, 122 );
		groupBoxDefaults.TabIndex = 17;
		groupBoxDefaults.TabStop = false;
		groupBoxDefaults.Text = "Defaults";
		labelValue.AutoSize = true;
		labelValue.Location = new Point( 121, 22 );
		labelValue.Name = "labelValue";
		labelValue.Size = new Size( 116, 13 );
		labelValue.TabIndex = 1;
		labelValue.Text = "Value (hex or decimal)";
		checkBoxAlways.AutoSize = true;
		checkBoxAlways.Checked = true;
		checkBoxAlways.CheckState = CheckState.Checked;
		checkBoxAlways.Enabled = false;
		checkBoxAlways.Location = new Point( 10, 24 );
		checkBoxAlways.Name = "checkBoxAlways";
		checkBoxAlways.Size = new Size( 104, 17 );
		checkBoxAlways.TabIndex = 0;
		checkBoxAlways.Text = "Always (default)";
		checkBoxAlways.UseVisualStyleBackColor = true;
		checkBoxNone.AutoSize = true;
		checkBoxNone.Location = new Point( 10, 48 );
		checkBoxNone.Name = "checkBoxNone";
		checkBoxNone.Size = new Size( 118, 17 );
		checkBoxNone.TabIndex = 1;
		checkBoxNone.Text = "NONE";
		checkBoxNone.UseVisualStyleBackColor = true;
		checkBoxNone.CheckedChanged += new EventHandler( onCheckedChanged );
		checkBoxLow.AutoSize = true;
		checkBoxLow.Location = new Point( 10, 72 );
		checkBoxLow.Name = "checkBoxLow";
		checkBoxLow.Size = new Size( 101, 17 );
		checkBoxLow.TabIndex = 2;
		checkBoxLow.Text = "LOW";
		checkBoxLow.UseVisualStyleBackColor = true;
		checkBoxLow.CheckedChanged += new EventHandler( onCheckedChanged );
		checkBoxBoth.AutoSize = true;
		checkBoxBoth.Location = new Point( 10, 97 );
		checkBoxBoth.Name = "checkBoxBoth";
		checkBoxBoth.Size = new Size( 90, 17 );
		checkBoxBoth.TabIndex = 3;
		checkBoxBoth.Text = "BOTH";
		checkBoxBoth.UseVisualStyleBackColor = true;
		checkBoxBoth.CheckedChanged += new EventHandler( onCheckedChanged );
		groupBoxProcFilterMask.Controls.Add( labelProcFilterMask );
		groupBoxProcFilterMask.Controls.Add( checkBoxBoth );
		groupBoxProcFilterMask.Controls.Add( checkBoxLow );
		groupBoxProcFilterMask.Controls.Add( checkBoxNone );
		groupBoxProcFilterMask.Controls.Add( checkBoxAlways );
		groupBoxProcFilterMask.Location = new Point( 25, 237 );
		groupBoxProcFilterMask.Name = "groupBoxProcFilterMask";
		groupBoxProcFilterMask.Size = new Size( 196, 146 );
		groupBoxProcFilterMask.TabIndex = 16;
		groupBoxProcFilterMask.TabStop = false;
		groupBoxProcFilterMask.Text = "Process filter mask";
		labelProcFilterMask.AutoSize = true;
		labelProcFilterMask.Location = new Point( 7, 121 );
		labelProcFilterMask.Name = "labelProcFilterMask";
		labelProcFilterMask.Size = new Size( 119, 13 );
		labelProcFilterMask.TabIndex = 4;
		labelProcFilterMask.Text = "Process Mask Value = 0x1";
		AutoScaleDimensions = new SizeF( 6F, 13F );
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = buttonCancel;
		ClientSize = new Size( 540, 409 );
		Controls.Add( groupBoxProcFilterMask );
		Controls.Add( labelValue );
		Controls.Add( groupBoxDefaults );
		Controls.Add( textBoxProcessorFilterMask );
		Controls.Add( labelProcessorFilterMask );
		Controls.Add( textBoxComp5Mask );
		Controls.Add( textBoxComp4Mask );
		Controls.Add( textBoxComp3Mask );
		Controls.Add( textBoxComp2Mask );
		Controls.Add( textBoxComp1Mask );
		Controls.Add( textBoxComp0Mask );
		Controls.Add( labelValueName );
		Controls.Add( labelComp5Mask );
		Controls.Add( labelComp4Mask );
		Controls.Add( labelComp1Mask );
		Controls.Add( labelComp2Mask );
		Controls.Add( labelComp3Mask );
		Controls.Add( labelComp0Mask );
		Controls.Add( buttonCancel );
		Controls.Add( buttonOk );
		KeyPreview = true;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FormComponentFilterMask";
		ShowIcon = false;
		SizeGripStyle = SizeGripStyle.Hide;
		Text = "Component Filter Mask";
		KeyDown += new KeyEventHandler( OnKeyDown );
		groupBoxDefaults.ResumeLayout( false );
		groupBoxDefaults.PerformLayout();
		groupBoxProcFilterMask.ResumeLayout( false );
		groupBoxProcFilterMask.PerformLayout();
		ResumeLayout( false );
		PerformLayout();
	}
} 
