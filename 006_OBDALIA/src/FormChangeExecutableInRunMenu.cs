/*
 * Lets the user add, edit or delete an entry in the main window's run menu. Each entry is a
 * registry key under the machine hive that holds an executable path, a working directory and
 * arguments. The constructor reads the existing entries. When it is given a menu item whose text
 * matches one of them, it fills the fields and enables Delete, and that enabled Delete button is
 * the form's only marker of edit mode. Saving checks the name, removes the old entry first when
 * editing, writes the new key and then appends a fresh menu item wired to the owner form's
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;

public class FormChangeExecutableInRunMenu : Form
{
    /// <summary>
    /// Owner form: new items are added to its run menu and get its click and mouse-down handlers.
    /// </summary>
    private FormMain formMain;
    /// <summary>
    /// The menu item being edited, or null when adding; its own text, not the text box, names the
    /// registry key that Delete removes.
    /// </summary>
    private ToolStripMenuItem toolStripMenuItem;
    /// <summary>
    /// Used only inside the save handler, from creation of the key until it is closed.
    /// </summary>
    private RegistryKey rk;
    /// <summary>
    /// Entries read once when the form opens; neither save nor delete updates this list afterwards.
    /// </summary>
    private List<TraceConceptDefines.Executable> executables;

    public FormChangeExecutableInRunMenu(FormMain _formMain, ToolStripMenuItem _toolStripMenuItem)
    {
        formMain = _formMain;
        toolStripMenuItem = _toolStripMenuItem;

        InitializeComponent();

        executables = FormMain.GetExecutablesFromRegistry();

        // With no menu item the form stays in add mode, with empty fields, the default title and
        // Delete disabled.
        if(toolStripMenuItem == null) return;

        // Matching is by exact, case-sensitive text. If nothing matches, the form stays in add
        // mode even though a menu item was passed; if several match, the last one fills the
        // fields.
        foreach(TraceConceptDefines.Executable process in executables)
        {
            if(toolStripMenuItem.Text == process.menuName)
            {
                textBoxMenuName.Text = process.menuName;
                textBoxExecutablePath.Text = process.executablePath;
                textBoxWorkingDir.Text = process.workingDirectory;
                textBoxArguments.Text = process.arguments;

                this.Text = TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_EditExecutable;

                // Enabling Delete switches the form to edit mode, and the save handler tests this
                // flag.
                buttonDeleteExecutable.Enabled = true;
            }
        }
    }

    /// <summary>
    /// Picking a file always overwrites the path and working directory, e.g. C:\Tools\grep.exe
    /// gives working directory C:\Tools. It fills the menu name with grep only when the name box is
    /// empty.
    /// </summary>
    private void buttonSelectExecutablePath_Click(object sender, EventArgs e)
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Multiselect = false;
        ofd.Title = TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_ChooseFile;
        ofd.Filter = TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_ExecutableFilesFilter;
        if(ofd.ShowDialog() != DialogResult.OK) return;

        textBoxExecutablePath.Text = ofd.FileName;
        textBoxWorkingDir.Text = Path.GetDirectoryName(ofd.FileName);
        if(textBoxMenuName.Text == TraceConceptDefines.Resources.EMPTY_STRING)
            textBoxMenuName.Text = Path.GetFileNameWithoutExtension(ofd.FileName);
    }

    private void buttonSave_Click(object sender, EventArgs e)
    {
        // Both required fields are checked before anything changes, so a warning here leaves the
        // registry and the menu untouched.
        if(textBoxMenuName.Text == TraceConceptDefines.Resources.EMPTY_STRING)
        {
            MessageBox.Show(TraceConceptDefines.Resources.NO_MENU_NAME, TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_EditExecutable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        if(textBoxExecutablePath.Text == TraceConceptDefines.Resources.EMPTY_STRING)
        {
            MessageBox.Show(TraceConceptDefines.Resources.NO_EXECUTABLE_PATH, TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_EditExecutable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // The duplicate check runs when adding and when editing. When editing (the Delete button is
        // enabled only in edit mode), the old entry is removed before the new one is written, so its
        // own name must not count as a clash.
        if(executables.Count > 0)
        {
            foreach(TraceConceptDefines.Executable process in executables)
            {
                if(buttonDeleteExecutable.Enabled && (toolStripMenuItem.Text == process.menuName)) continue;
                // Both names are lowercased with a fixed culture and have the AMPERSAND resource
                // string stripped before comparing, so names that differ only in case, such as
                // Notepad and notepad, count as a clash.
                string processNameLower = textBoxMenuName.Text.ToLower(new System.Globalization.CultureInfo(TraceConceptDefines.Resources.CULTURE_INFO_NAME_EN_EN, false)) ;
                string formerNameLower  =  process.menuName.ToLower(new System.Globalization.CultureInfo(TraceConceptDefines.Resources.CULTURE_INFO_NAME_EN_EN, false)) ;
                string processNameLowerNoAmpersands = processNameLower.Replace(TraceConceptDefines.Resources.AMPERSAND, TraceConceptDefines.Resources.EMPTY_STRING);
                formerNameLower = formerNameLower.Replace(TraceConceptDefines.Resources.AMPERSAND, TraceConceptDefines.Resources.EMPTY_STRING);

                if(processNameLowerNoAmpersands == formerNameLower)
                {
                    MessageBox.Show(TraceConceptDefines.Resources.MENU_NAME + textBoxMenuName.Text + TraceConceptDefines.Resources.ALREADY_IN_USE , TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_EditExecutable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        // A null sender skips the lookup and confirmation and keeps the form open. The old menu
        // item and registry key are removed here, and then the save goes on to write the new ones.
        if(buttonDeleteExecutable.Enabled)
            buttonDeleteExecutable_Click(null, null);

        string regPath    = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN + textBoxMenuName.Text;

        // The key path ends with the menu name, so the name must be a valid registry key name.
        // Writing to the machine hive can need elevated rights. A key that cannot be created (null
        // or refused) is reported and the save is abandoned.
        try
        {
            rk = Registry.LocalMachine.CreateSubKey(regPath);
        }
        catch(Exception)
        {
            rk = null;
        }
        if(rk == null)
        {
            MessageBox.Show(TraceConceptDefines.Resources.CANNOT_WRITE_TO_REGISTRY + regPath + TraceConceptDefines.Resources.EXPLAIN_WRITE_TO_REGISTRY, TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_EditExecutable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // All three values are stored as strings, including an empty working directory or empty
        // arguments.
        rk.SetValue(TraceConceptDefines.Resources.EXECUTABLE_PATH,     textBoxExecutablePath.Text, RegistryValueKind.String);
        rk.SetValue(TraceConceptDefines.Resources.WORKING_DIRECTORY,   textBoxWorkingDir.Text,     RegistryValueKind.String);
        rk.SetValue(TraceConceptDefines.Resources.ARGUMENTS,           textBoxArguments.Text,      RegistryValueKind.String);

        rk.Close();

        // add new entry in "run" menu
        TraceConceptDefines.Executable exe = new TraceConceptDefines.Executable();
        exe.menuName = textBoxMenuName.Text;
        exe.executablePath = textBoxExecutablePath.Text;
        exe.arguments = textBoxArguments.Text;
        exe.workingDirectory = textBoxWorkingDir.Text;

        // The new item carries the saved entry in Tag and gets the same click and mouse-down
        // handlers as the other items. It is appended at the end of the run menu, not at the old
        // item's position.
        ToolStripMenuItem tsmi = new ToolStripMenuItem();
        tsmi.Name = textBoxMenuName.Text;
        tsmi.Text = textBoxMenuName.Text;
        tsmi.Click += new System.EventHandler(formMain.executableToolStripMenuItem_Click);
        tsmi.MouseDown +=  new System.Windows.Forms.MouseEventHandler(formMain.deleteOrEditExecutableToolStripMenuItem_MouseDown);
        tsmi.Tag = exe;
        formMain.runToolStripMenuItem.DropDownItems.Add(tsmi);

        Close();
    }

    /// <summary>
    /// A non-null sender means the user clicked Delete; a null sender means the save handler is
    /// replacing the entry and wants no dialogs and no close.
    /// </summary>
    private void buttonDeleteExecutable_Click(object sender, EventArgs e)
    {
        bool nameFoundInList = false;

        if(sender != null)
        {
            // loop through list to see if menu name is already used
            foreach(TraceConceptDefines.Executable process in executables)
            {
                // This lookup uses the name currently typed in the text box, with exact case,
                // while the removal below uses the menu item's own text.
                if(textBoxMenuName.Text == process.menuName)
                {
                    nameFoundInList = true;
                    break;
                }
            }

            // If the typed name matches no entry read at startup, the user is told the entry was
            // removed and nothing is deleted.
            if(!nameFoundInList)
            {
                MessageBox.Show(TraceConceptDefines.Resources.MENU_ENTRY + textBoxMenuName.Text + TraceConceptDefines.Resources.HAS_BEEN_REMOVED, TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_DeleteExecutable, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DialogResult result = MessageBox.Show(TraceConceptDefines.Resources.REALLY_WANT_TO_DELETE + textBoxMenuName.Text + TraceConceptDefines.Resources.DELETE, TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_DeleteExecutable, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if(result == DialogResult.Cancel) return ;
        }

        // Delete is enabled only when the constructor matched a menu item, so toolStripMenuItem is
        // non-null here. The item is removed before the registry delete, so it leaves the menu
        // even when the key deletion fails and only a warning is shown.
        formMain.runToolStripMenuItem.DropDownItems.Remove(toolStripMenuItem);
        string delPath    = TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN + toolStripMenuItem.Text;
        try
        {
            Registry.LocalMachine.DeleteSubKeyTree(delPath);
        }
        catch(Exception)
        {
            MessageBox.Show(TraceConceptDefines.Resources.CANNOT_DELETE_FROM_REGISTRY + delPath + TraceConceptDefines.Resources.EXPLAIN_DELETE_FROM_REGISTRY, TraceConceptDefines.Resources.FormChangeExecutableInRunMenu_DeleteExecutable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // Only a delete the user started closes the form; when called from save, control returns
        // there to write the new entry.
        if(sender != null) Close();
    }

    /// <summary>
    /// Closes without writing anything. With the control box hidden, this button, which is also the
    /// form's Escape cancel button, is the way to leave without saving.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Disposes the designer container when there is one, then lets the base form dispose its
        // controls.
        if(disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

     
     
    #region Code created by Windows Forms Designer
 
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormChangeExecutableInRunMenu));
        this.labelExecutablePath = new System.Windows.Forms.Label();
        this.textBoxExecutablePath = new System.Windows.Forms.TextBox();
        this.buttonSelectExecutablePath = new System.Windows.Forms.Button();
        this.buttonSave = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.labelMenuName = new System.Windows.Forms.Label();
        this.labelArgumments = new System.Windows.Forms.Label();
        this.textBoxArguments = new System.Windows.Forms.TextBox();
        this.textBoxMenuName = new System.Windows.Forms.TextBox();
        this.textBoxWorkingDir = new System.Windows.Forms.TextBox();
        this.labelWorkingDir = new System.Windows.Forms.Label();
        this.buttonDeleteExecutable = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // labelExecutablePath
        // 
        this.labelExecutablePath.AutoSize = true;
        this.labelExecutablePath.Location = new System.Drawing.Point(8, 68);
        this.labelExecutablePath.Name = "labelExecutablePath";
        this.labelExecutablePath.Size = new System.Drawing.Size(63, 13);
        this.labelExecutablePath.TabIndex = 2;
        this.labelExecutablePath.Text = "Executable Path :";
        // 
        // textBoxExecutablePath
        // 
        this.textBoxExecutablePath.Location = new System.Drawing.Point(107, 64);
        this.textBoxExecutablePath.Name = "textBoxExecutablePath";
        this.textBoxExecutablePath.Size = new System.Drawing.Size(511, 20);
        this.textBoxExecutablePath.TabIndex = 3;
        // 
        // buttonSelectExecutablePath
        // 
        this.buttonSelectExecutablePath.Location = new System.Drawing.Point(637, 62);
        this.buttonSelectExecutablePath.Name = "buttonSelectExecutablePath";
        this.buttonSelectExecutablePath.Size = new System.Drawing.Size(75, 24);
        this.buttonSelectExecutablePath.TabIndex = 4;
        this.buttonSelectExecutablePath.Text = "...";
        this.buttonSelectExecutablePath.UseVisualStyleBackColor = true;
        this.buttonSelectExecutablePath.Click += new System.EventHandler(this.buttonSelectExecutablePath_Click);
        // 
        // buttonSave
        // 
        this.buttonSave.Location = new System.Drawing.Point(442, 180);
        this.buttonSave.Name = "buttonSave";
        this.buttonSave.Size = new System.Drawing.Size(75, 24);
        this.buttonSave.TabIndex = 9;
        this.buttonSave.Text = "Ok";
        this.buttonSave.UseVisualStyleBackColor = true;
        this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(637, 180);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(75, 24);
        this.buttonCancel.TabIndex = 10;
        this.buttonCancel.Text = "Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        // 
        // labelMenuName
        // 
        this.labelMenuName.AutoSize = true;
        this.labelMenuName.Location = new System.Drawing.Point(8, 22);
        this.labelMenuName.Name = "labelMenuName";
        this.labelMenuName.Size = new System.Drawing.Size(68, 13);
        this.labelMenuName.TabIndex = 0;
        this.labelMenuName.Text = "Menu name :";
        // 
        // labelArgumments
        // 
        this.labelArgumments.AutoSize = true;
        this.labelArgumments.Location = new System.Drawing.Point(8, 138);
        this.labelArgumments.Name = "labelArgumments";
        this.labelArgumments.Size = new System.Drawing.Size(66, 13);
        this.labelArgumments.TabIndex = 7;
        this.labelArgumments.Text = "Arguments :";
        // 
        // textBoxArguments
        // 
        this.textBoxArguments.Location = new System.Drawing.Point(107, 134);
        this.textBoxArguments.Name = "textBoxArguments";
        this.textBoxArguments.Size = new System.Drawing.Size(511, 20);
        this.textBoxArguments.TabIndex = 8;
        // 
        // textBoxMenuName
        // 
        this.textBoxMenuName.Location = new System.Drawing.Point(107, 19);
        this.textBoxMenuName.Name = "textBoxMenuName";
        this.textBoxMenuName.Size = new System.Drawing.Size(228, 20);
        this.textBoxMenuName.TabIndex = 1;
        // 
        // textBoxWorkingDir
        // 
        this.textBoxWorkingDir.Location = new System.Drawing.Point(107, 94);
        this.textBoxWorkingDir.Name = "textBoxWorkingDir";
        this.textBoxWorkingDir.Size = new System.Drawing.Size(511, 20);
        this.textBoxWorkingDir.TabIndex = 6;
        // 
        // labelWorkingDir
        // 
        this.labelWorkingDir.AutoSize = true;
        this.labelWorkingDir.Location = new System.Drawing.Point(8, 98);
        this.labelWorkingDir.Name = "labelWorkingDir";
        this.labelWorkingDir.Size = new System.Drawing.Size(93, 13);
        this.labelWorkingDir.TabIndex = 5;
        this.labelWorkingDir.Text = "Working Directory :";
        // 
        // buttonDeleteExecutable
        // 
        this.buttonDeleteExecutable.Enabled = false;
        this.buttonDeleteExecutable.Location = new System.Drawing.Point(542, 180);
        this.buttonDeleteExecutable.Name = "buttonDeleteExecutable";
        this.buttonDeleteExecutable.Size = new System.Drawing.Size(75, 24);
        this.buttonDeleteExecutable.TabIndex = 11;
        this.buttonDeleteExecutable.Text = "Delete";
        this.buttonDeleteExecutable.UseVisualStyleBackColor = true;
        this.buttonDeleteExecutable.Click += new System.EventHandler(this.buttonDeleteExecutable_Click);
        // 
        // FormChangeExecutable
        // 
        this.AcceptButton = this.buttonSave;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(728, 216);
        this.ControlBox = false;
        this.Controls.Add(this.buttonDeleteExecutable);
        this.Controls.Add(this.textBoxWorkingDir);
        this.Controls.Add(this.labelWorkingDir);
        this.Controls.Add(this.textBoxMenuName);
        this.Controls.Add(this.labelMenuName);
        this.Controls.Add(this.buttonCancel);
        this.Controls.Add(this.buttonSave);
        this.Controls.Add(this.buttonSelectExecutablePath);
        this.Controls.Add(this.textBoxArguments);
        this.Controls.Add(this.textBoxExecutablePath);
        this.Controls.Add(this.labelArgumments);
        this.Controls.Add(this.labelExecutablePath);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "FormChangeExecutable";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.Text = "Edit menu item";
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// Controls created by the designer; the save handler reads the four text boxes directly as the
    /// entry's values.
    /// </summary>
    private System.Windows.Forms.Label labelExecutablePath;
    private System.Windows.Forms.TextBox textBoxExecutablePath;
    private System.Windows.Forms.Button buttonSelectExecutablePath;
    private System.Windows.Forms.Button buttonSave;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Label labelMenuName;
    private System.Windows.Forms.Label labelArgumments;
    private System.Windows.Forms.TextBox textBoxArguments;
    private System.Windows.Forms.TextBox textBoxMenuName;
    private System.Windows.Forms.TextBox textBoxWorkingDir;
    private System.Windows.Forms.Label labelWorkingDir;
    private System.Windows.Forms.Button buttonDeleteExecutable;
}
