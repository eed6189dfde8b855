/*
 * Collects the options for a text search, either in the current text or across files, and keeps
 * their history in the registry. The constructor loads the saved match options and the find-what
 * and folder histories. SetDialogToFindInFiles switches the controls between the two modes, and
 * ButtonFindOnClick copies the choices into public fields and writes the histories back.
 * buttonFind carries DialogResult.OK, so the caller reads those fields once the dialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public class FormFind : Form
{
	//
	// members
	//
	private FormMain parentForm;
	/// <summary>
	/// Created once per dialog with the new-folder button hidden, and reused on every browse.
	/// </summary>
	private FolderBrowserDialog folderBrowserDialogMain;

	/// <summary>
	/// Public results filled by ButtonFindOnClick; findWhat and folder also hold the histories
	/// loaded in the constructor, which treats them as possibly null.
	/// </summary>
	public bool bFindInFiles;
	public string[] findWhat;
	public int findWhatIndex;
	public string fileTypes;
	public string[] folder;
	public int folderIndex;
	public bool bFindReverse;
	public bool bMatchWholeWordOnly;
	public bool bMatchCase;
	public bool bLookInSubFolders;

	public FormFind(FormMain _formMain)
	{
		//
		// constructor
		//
		parentForm = _formMain;

		InitializeComponent();
		folderBrowserDialogMain = new FolderBrowserDialog();
		folderBrowserDialogMain.ShowNewFolderButton = false;

		//read last settings match whole word only and match case
		RegistryTraceConcept.GetSetBooleanValuesFromRegistry(StaticTraceConcept.registryKeyRoot + "MatchWholeWordOnly", ref bMatchWholeWordOnly);
		RegistryTraceConcept.GetSetBooleanValuesFromRegistry(StaticTraceConcept.registryKeyRoot + "MatchCase", ref bMatchCase);

		//get search history
		findWhat = RegistryTraceConcept.GetMultiStringValuesFromRegistry(StaticTraceConcept.registryKeyRoot + "FindWhat");
		// Either history may be null; the loops below then add nothing and no folder is
		// preselected.
		folder = RegistryTraceConcept.GetMultiStringValuesFromRegistry(StaticTraceConcept.registryKeyRoot + "Folder");

		//fill controls and set defaults
		if (findWhat != null)
		{
			foreach (string _findWhat in findWhat)
			{
				comboBoxFindWhat.Items.Add(_findWhat);
			}
		}

		// Three fixed file patterns, with the first, all files, selected by default.
		comboBoxFindIn.Items.Add(@"*.*");
		comboBoxFindIn.Items.Add(@"*.cs");
		comboBoxFindIn.Items.Add(@"*.cs;*.h;*.cpp;*.cxx;*.cc;*.c");
		comboBoxFindIn.SelectedIndex = 0;

		if (folder != null)
		{
			foreach (string _folder in folder)
			{
				comboBoxFolder.Items.Add(_folder);
			}
			comboBoxFolder.SelectedIndex = 0;
		}

		checkBoxMatchWholeWordOnly.Checked = bMatchWholeWordOnly;
		checkBoxMatchCase.Checked = bMatchCase;
		// Subfolder search starts checked every time and, unlike the two match options, is not
		// read from the registry.
		checkBoxLookInSubFolders.Checked = true;
	}

	/// <summary>
	/// Call this before showing the dialog: besides the title it sets
	/// checkBoxLookInSubFolders.Enabled, which ComboBoxFindInOnTextChanged uses to tell the two
	/// modes apart. Direction applies only to in-text search, so the radio buttons are disabled in
	/// file mode.
	/// </summary>
	public void SetDialogToFindInFiles(bool _bFindInFiles)
	{
		bFindInFiles = _bFindInFiles;

		checkBoxLookInSubFolders.Enabled = this.bFindInFiles;
		comboBoxFindIn.Enabled = this.bFindInFiles;
		comboBoxFolder.Enabled = this.bFindInFiles;
		radioButtonUp.Enabled = !this.bFindInFiles;
		radioButtonDown.Enabled = !this.bFindInFiles;

		if (bFindInFiles)
		{
			comboBoxFindIn.SelectedIndex = 0;
			if (comboBoxFolder.Items.Count >= 1)
			{
				comboBoxFolder.SelectedIndex = 0;
			}
			else
			{
				comboBoxFolder.SelectedIndex = -1;
			}
			this.Text = "Find in Files";
		}
		else
		{
			comboBoxFindIn.SelectedIndex = -1;
			comboBoxFolder.SelectedIndex = -1;
			this.Text = "Find";
		}

	}

	private void ButtonFindOnClick(object obj, EventArgs ea)
	{
		bMatchWholeWordOnly = checkBoxMatchWholeWordOnly.Checked;
		bMatchCase = checkBoxMatchCase.Checked;
		bLookInSubFolders = checkBoxLookInSubFolders.Checked;
		// The direction is read first, then reset to Down so it does not carry over to the next
		// search.
		bFindReverse = radioButtonUp.Checked;
		radioButtonUp.Checked = false;
		radioButtonDown.Checked = true;

		//feed history for find what
		if (comboBoxFindWhat.Text != "")
		{
			//history add
			if (comboBoxFindWhat.SelectedIndex == -1) //if it is a new string 
			{
				// Text that is not a selected list item goes to the top of the history, which is
				// why findWhatIndex becomes 0 for it below.
				comboBoxFindWhat.Items.Insert(0, comboBoxFindWhat.Text);
			}

			// The whole list, new entry included, is copied out and saved; with empty text
			// findWhat and findWhatIndex keep their previous values.
			findWhat = new string[comboBoxFindWhat.Items.Count];
			for (int i = 0; i < comboBoxFindWhat.Items.Count; i++)
			{
				findWhat[i] = (string)comboBoxFindWhat.Items[i];
			}

			RegistryTraceConcept.SetMultiStringValuesInRegistry(StaticTraceConcept.registryKeyRoot + "FindWhat", findWhat, 15);

			if (comboBoxFindWhat.SelectedIndex == -1)
			{
				findWhatIndex = 0;
			}
			else
			{
				findWhatIndex = comboBoxFindWhat.SelectedIndex;
			}
		}

		fileTypes = comboBoxFindIn.Text; //types of files to search in (*.* or *.txt)

		//feed history for find in
		if (comboBoxFolder.Text != "")
		{
			//history add
			if (comboBoxFolder.SelectedIndex == -1) //if it is a new string 
			{
				// Same history scheme as find-what; an empty folder box leaves folder and
				// folderIndex unchanged.
				comboBoxFolder.Items.Insert(0, comboBoxFolder.Text);
			}

			folder = new string[comboBoxFolder.Items.Count];
			for (int i = 0; i < comboBoxFolder.Items.Count; i++)
			{
				folder[i] = (string)comboBoxFolder.Items[i];
			}

			RegistryTraceConcept.SetMultiStringValuesInRegistry(StaticTraceConcept.registryKeyRoot + "Folder", folder, 10);

			if (comboBoxFolder.SelectedIndex == -1)
			{
				folderIndex = 0;
			}
			else
			{
				folderIndex = comboBoxFolder.SelectedIndex;
			}
		}

		//set focus back
		comboBoxFindWhat.Focus();
	}

	/// <summary>
	/// On cancel nothing changes; otherwise the chosen path goes on top and is selected, so
	/// ButtonFindOnClick does not insert it a second time.
	/// </summary>
	private void ButtonBrowseOnClick(object obj, EventArgs ea)
	{
		folderBrowserDialogMain.Description = "Select the directory that you want to use as the default.";

		if (folderBrowserDialogMain.ShowDialog() != DialogResult.OK)
		{
			return;
		}

		comboBoxFolder.Items.Insert(0, folderBrowserDialogMain.SelectedPath);
		comboBoxFolder.SelectedIndex = 0;
	}

	/// <summary>
	/// Sets the first Find button state like the TextChanged handler, except that the file-type box
	/// is not checked here.
	/// </summary>
	private void FormFindOnLoad(object obj, EventArgs ea)
	{
		//
		// on FormFind.Load
		//
		buttonFind.Enabled = true;
		if (comboBoxFindWhat.Text.Length == 0)
		{
			buttonFind.Enabled = false;
		}
		if (bFindInFiles && comboBoxFolder.Text.Length == 0)
		{
			buttonFind.Enabled = false;
		}
		if (comboBoxFindWhat.Text.Length != 0)
		{
			//this is a hack to get the select index back to its rightful place...
			string value = comboBoxFindWhat.Text;
			// Clears the selected index while keeping the displayed text.
			comboBoxFindWhat.SelectedIndex = -1; //remove whatever it is != -1 at Load
			comboBoxFindWhat.Text = value;
		}
		comboBoxFindWhat.Focus();
	}

	/// <summary>
	/// Handles TextChanged of all three combo boxes. In-text search needs only find-what; file
	/// search needs find-what, file types and folder, so an empty folder box keeps Find disabled.
	/// </summary>
	private void ComboBoxFindInOnTextChanged(object obj, EventArgs ea)
	{
		if (checkBoxLookInSubFolders.Enabled == false)
		{
			//
			// Find Not Files
			//
			if (comboBoxFindWhat.Text.Length != 0)
			{
				buttonFind.Enabled = true;
			}
			else
			{
				buttonFind.Enabled = false;
			}
		}
		else
		{
			//
			// Find In Files
			//
			if (comboBoxFindWhat.Text.Length == 0 || comboBoxFindIn.Text.Length == 0 || comboBoxFolder.Text.Length == 0)
			{
				buttonFind.Enabled = false;
			}
			else
			{
				buttonFind.Enabled = true;
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Dialog Windows Design
	private void InitializeComponent()
	{
		this.buttonFind = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.labelFind = new System.Windows.Forms.Label();
		this.labelFindIn = new System.Windows.Forms.Label();
		this.labelLocation = new System.Windows.Forms.Label();
		this.comboBoxFindWhat = new System.Windows.Forms.ComboBox();
		this.comboBoxFindIn = new System.Windows.Forms.ComboBox();
		this.comboBoxFolder = new System.Windows.Forms.ComboBox();
		this.checkBoxMatchWholeWordOnly = new System.Windows.Forms.CheckBox();
		this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
		this.checkBoxLookInSubFolders = new System.Windows.Forms.CheckBox();
		this.buttonBrowse = new System.Windows.Forms.Button();
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.radioButtonDown = new System.Windows.Forms.RadioButton();
		this.radioButtonUp = new System.Windows.Forms.RadioButton();
		this.groupBox1.SuspendLayout();
		this.SuspendLayout();
		// 
		// buttonFind
		// 
		this.buttonFind.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonFind.Location = new System.Drawing.Point(335, 12);
		this.buttonFind.Name = "buttonFind";
		this.buttonFind.Size = new System.Drawing.Size(76, 26);
		this.buttonFind.TabIndex = 10;
		this.buttonFind.Text = "&Find";
		this.buttonFind.UseVisualStyleBackColor = true;
		this.buttonFind.Click += new System.EventHandler(this.ButtonFindOnClick);
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Location = new System.Drawing.Point(335, 44);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(76, 26);
		this.buttonCancel.TabIndex = 11;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		// 
		// labelFind
		// 
		this.labelFind.AutoSize = true;
		this.labelFind.Location = new System.Drawing.Point(8, 13);
		this.labelFind.Name = "labelFind";
		this.labelFind.Size = new System.Drawing.Size(56, 13);
		this.labelFind.TabIndex = 0;
		this.labelFind.Text = "Find what";
		// 
		// labelFindIn
		// 
		this.labelFindIn.AutoSize = true;
		this.labelFindIn.Location = new System.Drawing.Point(8, 41);
		this.labelFindIn.Name = "labelFindIn";
		this.labelFindIn.Size = new System.Drawing.Size(63, 13);
		this.labelFindIn.TabIndex = 2;
		this.labelFindIn.Text = "Find in types";
		// 
		// labelLocation
		// 
		this.labelLocation.AutoSize = true;
		this.labelLocation.Location = new System.Drawing.Point(8, 69);
		this.labelLocation.Name = "labelLocation";
		this.labelLocation.Size = new System.Drawing.Size(48, 13);
		this.labelLocation.TabIndex = 4;
		this.labelLocation.Text = "Location";
		// 
		// comboBoxFindWhat
		// 
		this.comboBoxFindWhat.FormattingEnabled = true;
		this.comboBoxFindWhat.Location = new System.Drawing.Point(83, 10);
		this.comboBoxFindWhat.Name = "comboBoxFindWhat";
		this.comboBoxFindWhat.Size = new System.Drawing.Size(200, 21);
		this.comboBoxFindWhat.TabIndex = 1;
		this.comboBoxFindWhat.TextChanged += new System.EventHandler(this.ComboBoxFindInOnTextChanged);
		// 
		// comboBoxFindIn
		// 
		this.comboBoxFindIn.FormattingEnabled = true;
		this.comboBoxFindIn.Location = new System.Drawing.Point(83, 37);
		this.comboBoxFindIn.Name = "comboBoxFindIn";
		this.comboBoxFindIn.Size = new System.Drawing.Size(200, 21);
		this.comboBoxFindIn.TabIndex = 3;
		this.comboBoxFindIn.TextChanged += new System.EventHandler(this.ComboBoxFindInOnTextChanged);
		// 
		// comboBoxFolder
		// 
		this.comboBoxFolder.FormattingEnabled = true;
		this.comboBoxFolder.Location = new System.Drawing.Point(83, 66);
		this.comboBoxFolder.Name = "comboBoxFolder";
		this.comboBoxFolder.Size = new System.Drawing.Size(200, 21);
		this.comboBoxFolder.TabIndex = 5;
		this.comboBoxFolder.TextChanged += new System.EventHandler(this.ComboBoxFindInOnTextChanged);
		// 
		// checkBoxMatchWholeWordOnly
		// 
		this.checkBoxMatchWholeWordOnly.AutoSize = true;
		this.checkBoxMatchWholeWordOnly.Location = new System.Drawing.Point(11, 98);
		this.checkBoxMatchWholeWordOnly.Name = "checkBoxMatchWholeWordOnly";
		this.checkBoxMatchWholeWordOnly.Size = new System.Drawing.Size(135, 17);
		this.checkBoxMatchWholeWordOnly.TabIndex = 7;
		this.checkBoxMatchWholeWordOnly.Text = "Match whole word only";
		this.checkBoxMatchWholeWordOnly.UseVisualStyleBackColor = true;
		// 
		// checkBoxMatchCase
		// 
		this.checkBoxMatchCase.AutoSize = true;
		this.checkBoxMatchCase.Location = new System.Drawing.Point(11, 121);
		this.checkBoxMatchCase.Name = "checkBoxMatchCase";
		this.checkBoxMatchCase.Size = new System.Drawing.Size(82, 17);
		this.checkBoxMatchCase.TabIndex = 9;
		this.checkBoxMatchCase.Text = "Match case";
		this.checkBoxMatchCase.UseVisualStyleBackColor = true;
		// 
		// checkBoxLookInSubFolders
		// 
		this.checkBoxLookInSubFolders.AutoSize = true;
		this.checkBoxLookInSubFolders.Location = new System.Drawing.Point(11, 143);
		this.checkBoxLookInSubFolders.Name = "checkBoxLookInSubFolders";
		this.checkBoxLookInSubFolders.Size = new System.Drawing.Size(112, 17);
		this.checkBoxLookInSubFolders.TabIndex = 8;
		this.checkBoxLookInSubFolders.Text = "Look in subfolders";
		this.checkBoxLookInSubFolders.UseVisualStyleBackColor = true;
		// 
		// buttonBrowse
		// 
		this.buttonBrowse.Location = new System.Drawing.Point(289, 66);
		this.buttonBrowse.Name = "buttonBrowse";
		this.buttonBrowse.Size = new System.Drawing.Size(26, 20);
		this.buttonBrowse.TabIndex = 6;
		this.buttonBrowse.Text = "...";
		this.buttonBrowse.UseVisualStyleBackColor = true;
		this.buttonBrowse.Click += new System.EventHandler(this.ButtonBrowseOnClick);
		// 
		// groupBox1
		// 
		this.groupBox1.Controls.Add(this.radioButtonDown);
		this.groupBox1.Controls.Add(this.radioButtonUp);
		this.groupBox1.Location = new System.Drawing.Point(165, 98);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.Size = new System.Drawing.Size(89, 60);
		this.groupBox1.TabIndex = 12;
		this.groupBox1.TabStop = false;
		this.groupBox1.Text = "Direction";
		// 
		// radioButtonDown
		// 
		this.radioButtonDown.AutoSize = true;
		this.radioButtonDown.Checked = true;
		this.radioButtonDown.Location = new System.Drawing.Point(10, 35);
		this.radioButtonDown.Name = "radioButtonDown";
		this.radioButtonDown.Size = new System.Drawing.Size(53, 17);
		this.radioButtonDown.TabIndex = 1;
		this.radioButtonDown.TabStop = true;
		this.radioButtonDown.Text = "Down";
		this.radioButtonDown.UseVisualStyleBackColor = true;
		// 
		// radioButtonUp
		// 
		this.radioButtonUp.AutoSize = true;
		this.radioButtonUp.Location = new System.Drawing.Point(10, 16);
		this.radioButtonUp.Name = "radioButtonUp";
		this.radioButtonUp.Size = new System.Drawing.Size(39, 17);
		this.radioButtonUp.TabIndex = 0;
		this.radioButtonUp.Text = "Up";
		this.radioButtonUp.UseVisualStyleBackColor = true;
		// 
		// FormFind
		// 
		this.AcceptButton = this.buttonFind;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.buttonCancel;
		this.ClientSize = new System.Drawing.Size(428, 171);
		this.Controls.Add(this.groupBox1);
		this.Controls.Add(this.buttonBrowse);
		this.Controls.Add(this.checkBoxLookInSubFolders);
		this.Controls.Add(this.checkBoxMatchCase);
		this.Controls.Add(this.checkBoxMatchWholeWordOnly);
		this.Controls.Add(this.comboBoxFolder);
		this.Controls.Add(this.comboBoxFindIn);
		this.Controls.Add(this.comboBoxFindWhat);
		this.Controls.Add(this.labelLocation);
		this.Controls.Add(this.labelFindIn);
		this.Controls.Add(this.labelFind);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.buttonFind);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "FormFind";
		this.ShowIcon = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.Text = "Find";
		this.Load += new System.EventHandler(this.FormFindOnLoad);
		this.groupBox1.ResumeLayout(false);
		this.groupBox1.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button buttonFind;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Label labelFind;
	private System.Windows.Forms.Label labelFindIn;
	private System.Windows.Forms.Label labelLocation;
	public System.Windows.Forms.ComboBox comboBoxFindWhat;
	private System.Windows.Forms.ComboBox comboBoxFindIn;
	private System.Windows.Forms.ComboBox comboBoxFolder;
	private System.Windows.Forms.CheckBox checkBoxMatchWholeWordOnly;
	private System.Windows.Forms.CheckBox checkBoxMatchCase;
	private System.Windows.Forms.CheckBox checkBoxLookInSubFolders;
	private System.Windows.Forms.Button buttonBrowse;
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.RadioButton radioButtonDown;
	private System.Windows.Forms.RadioButton radioButtonUp;
}
