/*
 * Loads the common trace settings into a WinForms control and writes changes back: three
 * multi-line filter lists (include, exclude, stop trigger), each with an active flag, plus a
 * trace-to-ring-file switch. Values come from the registry through registryTraceConcept. Editing
 * the filters follows a fixed order: Edit unlocks the boxes, then Save strips empty lines, writes
 * the registry, copies the same data into the shared-memory common module entry if it can be
 * opened, relocks the controls and refreshes the main form's filter list. Reset clears the fields
 * and reuses Save, while the enable checkbox writes its value as soon as it changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

public class TraceSettingsControlCommon : System.Windows.Forms.UserControl
{
    string moduleName;
    FormMain myFormMain;

    /// <summary>
    /// Reads and writes every trace setting this control shows, using registry value names taken
    /// from Resource.
    /// </summary>
    public RegistryTraceConcept registryTraceConcept;
    /// <summary>
    /// Opened, read, written and closed around each update so that the running trace modules see
    /// new settings without reading the registry.
    /// </summary>
    public SharedMemory sharedMemory;

    private System.ComponentModel.IContainer components = null;
    private GroupBox enableGroupBox;
    private CheckBox enableCheckBox;
    private GroupBox filterGroupBox;
    private TextBox excludeFilterTextBox;
    private TextBox includeFilterTextBox;
    private Label includeLabel;
    private TextBox stopTriggerTextBox;
    private Button saveButton;
    private Button editButton;
    private Label stopTriggerLabel;
    private Label excludeLabel;
    private CheckBox excludeCheckBox;
    private CheckBox includeCheckBox;
    private CheckBox stopTriggerCheckBox;
    private Label hintLabel1;
    private Label hintLabel2;
    private Button resetButton;

    public TraceSettingsControlCommon(string _moduleName, FormMain _formMain)
    {
        myFormMain = _formMain;
        moduleName = _moduleName;
        InitializeComponent();
       
        registryTraceConcept = new RegistryTraceConcept(Resource.mainRegistryFolderName, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Resource.TC_TRACE_LOG_BASE_NAME);
        
        sharedMemory = new SharedMemory(Resource.mainRegistryFolderName);

        //Read all Filter-values from registry

        //IncludeFilter
        var registryStrings = registryTraceConcept.GetMultiStringValuesFromRegistryWithModulePath(Resource.TC_REG_TRC_CONFIG_INCLUDE_FILTER);
        // A null result leaves the box empty. Otherwise each string gets a trailing newline, so
        // the text ends with an empty line that removeEmptyLines drops again on Save.
        if (registryStrings != null)
        {
            foreach (string filterStr in registryStrings)
            {
                includeFilterTextBox.Text += filterStr;
                includeFilterTextBox.Text += Resource.newLine;
            }
        }
        else
        {
            includeFilterTextBox.Text = Resource.emptyString;
        }

        //ExcludeFilter
        registryStrings = registryTraceConcept.GetMultiStringValuesFromRegistryWithModulePath(Resource.TC_REG_TRC_CONFIG_EXCLUDE_FILTER);
        if (registryStrings != null)
        {
            foreach (string filterStr in registryStrings)
            {
                excludeFilterTextBox.Text += filterStr;
                excludeFilterTextBox.Text += Resource.newLine;
            }
        }
        else
        {
            excludeFilterTextBox.Text = Resource.emptyString;
        }

        //StopTriggerFilter
        registryStrings = registryTraceConcept.GetMultiStringValuesFromRegistryWithModulePath(Resource.TC_REG_TRC_CONFIG_STOP_TRIGGER);
        if (registryStrings != null)
        {
            foreach (string filterStr in registryStrings)
            {
                stopTriggerTextBox.Text += filterStr;
                stopTriggerTextBox.Text += Resource.newLine;
            }
        }
        else
        {
            stopTriggerTextBox.Text = Resource.emptyString;
        }


        //Active
        this.includeCheckBox.Checked = Convert.ToBoolean(this.registryTraceConcept.GetDWORDfromRegistry(Resource.TC_REG_TRC_CONFIG_INCLUDE_FILTER_ACTIVE));
        // Like the include flag above, any nonzero DWORD shows as checked and zero as unchecked.
        this.excludeCheckBox.Checked = Convert.ToBoolean(this.registryTraceConcept.GetDWORDfromRegistry(Resource.TC_REG_TRC_CONFIG_EXCLUDE_FILTER_ACTIVE));
        this.stopTriggerCheckBox.Checked = Convert.ToBoolean(this.registryTraceConcept.GetDWORDfromRegistry(Resource.TC_REG_TRC_CONFIG_STOP_TRIGGER_ACTIVE));
        
        
        InitializeControls();
        
        // The handler is attached only after InitializeControls has set the checkbox from the
        // registry, so loading does not write the same value back to the registry and shared
        // memory.
        enableCheckBox.CheckedChanged += new System.EventHandler(EnableCheckBox_CheckedChanged);
    }
    
    /// <summary>
    /// Sets the ring-file checkbox from its registry DWORD. When called after the constructor, a
    /// changed value fires EnableCheckBox_CheckedChanged, which writes the value just read back
    /// out.
    /// </summary>
    public void InitializeControls()
    {
        this.enableCheckBox.Checked = Convert.ToBoolean(registryTraceConcept.GetDWORDfromRegistry(Resource.TC_REG_TRC_CONFIG_TRACE_TO_RING_FILE));
    }

    void EnableCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Checked maps to 1 and unchecked to 0. The same number goes to both the registry and
        // shared memory.
        UInt32 registryValueCommonModuleSettings = Convert.ToUInt32(enableCheckBox.Checked);

        registryTraceConcept.SetDWORDinRegistry(Resource.TC_REG_TRC_CONFIG_TRACE_TO_RING_FILE, registryValueCommonModuleSettings);               //enable/disable Tracing to Ringfile

        //if we have a valid "SharedMemory entry access", we notify the realtime threads directly
        if (sharedMemory.OpenCommonModuleEntry())
        {
            //access shared memory
            TraceConceptDefines.TC_CommonModuleEntry commonModuleEntry = sharedMemory.GetCommonModuleEntry(true);

            commonModuleEntry.traceToRingFile = registryValueCommonModuleSettings;                                       //notify tracemodules that tracing of ringfile has been changed
            commonModuleEntry.actualTraceFile[0] = 0;                                                           //force to reopen tracefile name
            // The line counter restarts along with the cleared file name.
            commonModuleEntry.actualTraceLineNumber = 0;

            // The edited entry is written back while the entry is still open.
            // CloseCommonModuleEntry follows only after this.
            sharedMemory.SetCommonModuleEntry(commonModuleEntry, true);

            //close shared memory
            sharedMemory.CloseCommonModuleEntry();
        }
    }

    /// <summary>
    /// Unlocks the filter boxes and active checkboxes, which InitializeComponent creates locked.
    /// They stay editable until Save_Click locks them again.
    /// </summary>
    private void Edit_Click(object sender, EventArgs e)
    {
        this.includeFilterTextBox.ReadOnly = false;
        this.excludeFilterTextBox.ReadOnly = false;
        this.stopTriggerTextBox.ReadOnly = false;


        this.includeCheckBox.Enabled = true;
        this.excludeCheckBox.Enabled = true;
        this.stopTriggerCheckBox.Enabled = true;

    }

    /// <summary>
    /// The registry is written first, so the settings persist even when shared memory cannot be
    /// opened. The shared-memory copy, the relock and the main-form refresh follow in that order.
    /// </summary>
    void Save_Click(object sender, EventArgs e)
    {
        //1. IncludeFilter
        string[] RefreshedIncludeFilter = null;
        
        // TextBox.Lines turns the trailing newline added at load time into an empty last element,
        // which is dropped here.
        RefreshedIncludeFilter = removeEmptyLines(includeFilterTextBox.Lines);

        registryTraceConcept.SetMultiStringValuesInRegistryWithModulePath(Resource.TC_REG_TRC_CONFIG_INCLUDE_FILTER, RefreshedIncludeFilter, 99);

        //2. ExcludeFilter
        string[] RefreshedExcludeFilter = null;

        RefreshedExcludeFilter = removeEmptyLines(excludeFilterTextBox.Lines);

        registryTraceConcept.SetMultiStringValuesInRegistryWithModulePath(Resource.TC_REG_TRC_CONFIG_EXCLUDE_FILTER, RefreshedExcludeFilter, 99);

        //3. StopTriggerFilter
        string[] RefreshedStopTrigger = null;

        RefreshedStopTrigger = removeEmptyLines(stopTriggerTextBox.Lines);

        registryTraceConcept.SetMultiStringValuesInRegistryWithModulePath(Resource.TC_REG_TRC_CONFIG_STOP_TRIGGER, RefreshedStopTrigger, 99);

        registryTraceConcept.SetDWORDinRegistry(Resource.TC_REG_TRC_CONFIG_INCLUDE_FILTER_ACTIVE, Convert.ToUInt32(includeCheckBox.Checked));
        registryTraceConcept.SetDWORDinRegistry(Resource.TC_REG_TRC_CONFIG_EXCLUDE_FILTER_ACTIVE, Convert.ToUInt32(excludeCheckBox.Checked));
        registryTraceConcept.SetDWORDinRegistry(Resource.TC_REG_TRC_CONFIG_STOP_TRIGGER_ACTIVE, Convert.ToUInt32(stopTriggerCheckBox.Checked));

        //if we have a valid "SharedMemory entry access", we notify the realtime threads directly
        if (sharedMemory.OpenCommonModuleEntry())
        {
            //access shared memory
            TraceConceptDefines.TC_CommonModuleEntry commonModuleEntry = sharedMemory.GetCommonModuleEntry(true);

            // A false result from any copy brings up one warning. The save is not stopped, and the
            // entry is still written below.
            bool retInclude = SharedMemory.CopyStringArrayToByteArray(RefreshedIncludeFilter, commonModuleEntry.includeFilter);
            bool retExclude = SharedMemory.CopyStringArrayToByteArray(RefreshedExcludeFilter, commonModuleEntry.excludeFilter);
            bool retStopTrigger = SharedMemory.CopyStringArrayToByteArray(RefreshedStopTrigger, commonModuleEntry.stopTrigger);

            if (!retInclude || !retExclude || !retStopTrigger)
            {
                MessageBox.Show(Resource.filterStringTooLong, Resource.systemMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The same lists are copied a second time into the ushort arrays. retExclude and
            // retStopTrigger are reused for this second set of results.
            bool wRetInclude = SharedMemory.CopyStringArrayToUShortArray(RefreshedIncludeFilter, commonModuleEntry.wIncludeFilter);
            retExclude = SharedMemory.CopyStringArrayToUShortArray(RefreshedExcludeFilter, commonModuleEntry.wExcludeFilter);
            retStopTrigger = SharedMemory.CopyStringArrayToUShortArray(RefreshedStopTrigger, commonModuleEntry.wStopTrigger);

            if (!wRetInclude || !retExclude || !retStopTrigger)
            {
                MessageBox.Show(Resource.wFilterStringTooLong, Resource.systemMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            commonModuleEntry.excludeFilterActive = Convert.ToUInt32(excludeCheckBox.Checked);
            commonModuleEntry.includeFilterActive = Convert.ToUInt32(includeCheckBox.Checked);
            commonModuleEntry.stopTriggerActive = Convert.ToUInt32(stopTriggerCheckBox.Checked);

            sharedMemory.SetCommonModuleEntry(commonModuleEntry, true);

            //close shared memory
            sharedMemory.CloseCommonModuleEntry();
        }

        // Relocks what Edit_Click unlocked, whether or not shared memory was updated.
        includeFilterTextBox.ReadOnly = true;    //should be readonly after saving the filter
        excludeFilterTextBox.ReadOnly = true;
        stopTriggerTextBox.ReadOnly = true;

        includeCheckBox.Enabled = false;
        excludeCheckBox.Enabled = false;
        stopTriggerCheckBox.Enabled = false;

        // Lets the main form refresh its filter list from the newly saved settings.
        myFormMain.traceFilters.FillCommonTraceFilter();

    }

    /// <summary>
    /// Any result other than Cancel goes on to clear and save. With OKCancel, closing the dialog
    /// also returns Cancel.
    /// </summary>
    private void Reset_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult = MessageBox.Show(Resource.resetCommonTraceSettings, Resource.reset, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        if (dialogResult == DialogResult.Cancel)
        {
            return;
        }

        this.includeFilterTextBox.Text = Resource.emptyString;
        this.excludeFilterTextBox.Text = Resource.emptyString;
        this.stopTriggerTextBox.Text = Resource.emptyString;

        this.includeCheckBox.Checked = false;
        this.excludeCheckBox.Checked = false;
        this.stopTriggerCheckBox.Checked = false;

        // Save_Click ignores its arguments, so nulls are passed. It writes empty lists and
        // inactive flags to the registry and shared memory, then relocks the controls.
        Save_Click(null, null);
    }

    //removes empty strings in array and returns copy of array without the empty entries
    private string[] removeEmptyLines(string[] filterArray)
    {
        // Two passes over the array: the first counts entries with nonzero length to size the
        // result, and the second copies them in order. For example, {"a", "", "b", ""} counts 2
        // and returns {"a", "b"}. A line holding only spaces has nonzero length and is kept.
        int i;
        int filterCount = 0;

        //loop to find max filter count
        for (i = 0; i < (filterArray.GetLength(0)); i++)
        {
            if (filterArray[i].Length != 0)
            {
                filterCount = filterCount + 1;
            }
        }

        //build returnArray
        string[] returnArray = new string[filterCount];

        filterCount = 0;    //reset filter count to be used as counter/index

        //repeat same loop and this time fill returnArray
        for (i = 0; i < filterArray.GetLength(0); i++)
        {
            if (filterArray[i].Length != 0)
            {
                returnArray[filterCount] = filterArray[i];
                filterCount = filterCount + 1;
            }
        }

        return returnArray;
    }

    /// <summary>
    /// Disposes the designer component container when there is one, then the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. The three active checkboxes start disabled and the three filter boxes
    /// start read-only, so filters can change only after Edit. Click handlers for Edit, Save and
    /// Reset are wired here, while the enable checkbox handler is attached in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this.enableGroupBox = new System.Windows.Forms.GroupBox();
        this.enableCheckBox = new System.Windows.Forms.CheckBox();
        this.filterGroupBox = new System.Windows.Forms.GroupBox();
        this.resetButton = new System.Windows.Forms.Button();
        this.hintLabel2 = new System.Windows.Forms.Label();
        this.hintLabel1 = new System.Windows.Forms.Label();
        this.stopTriggerCheckBox = new System.Windows.Forms.CheckBox();
        this.excludeCheckBox = new System.Windows.Forms.CheckBox();
        this.includeCheckBox = new System.Windows.Forms.CheckBox();
        this.saveButton = new System.Windows.Forms.Button();
        this.editButton = new System.Windows.Forms.Button();
        this.stopTriggerLabel = new System.Windows.Forms.Label();
        this.excludeLabel = new System.Windows.Forms.Label();
        this.includeLabel = new System.Windows.Forms.Label();
        this.stopTriggerTextBox = new System.Windows.Forms.TextBox();
        this.excludeFilterTextBox = new System.Windows.Forms.TextBox();
        this.includeFilterTextBox = new System.Windows.Forms.TextBox();
        this.enableGroupBox.SuspendLayout();
        this.filterGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // enableGroupBox
        // 
        this.enableGroupBox.Controls.Add(this.enableCheckBox);
        this.enableGroupBox.Location = new System.Drawing.Point(20, 19);
        this.enableGroupBox.Name = "enableGroupBox";
        this.enableGroupBox.Size = new System.Drawing.Size(322, 57);
        this.enableGroupBox.TabIndex = 0;
        this.enableGroupBox.TabStop = false;
        this.enableGroupBox.Text = Resource.traceToRingFileGroup;
        // 
        // enableCheckBox
        // 
        this.enableCheckBox.AutoSize = true;
        this.enableCheckBox.Location = new System.Drawing.Point(20, 24);
        this.enableCheckBox.Name = "enableCheckBox";
        this.enableCheckBox.Size = new System.Drawing.Size(283, 17);
        this.enableCheckBox.TabIndex = 0;
        this.enableCheckBox.Text = Resource.traceToRingFile;
        this.enableCheckBox.UseVisualStyleBackColor = true;
        // 
        // filterGroupBox
        // 
        this.filterGroupBox.Controls.Add(this.resetButton);
        this.filterGroupBox.Controls.Add(this.hintLabel2);
        this.filterGroupBox.Controls.Add(this.hintLabel1);
        this.filterGroupBox.Controls.Add(this.stopTriggerCheckBox);
        this.filterGroupBox.Controls.Add(this.excludeCheckBox);
        this.filterGroupBox.Controls.Add(this.includeCheckBox);
        this.filterGroupBox.Controls.Add(this.saveButton);
        this.filterGroupBox.Controls.Add(this.editButton);
        this.filterGroupBox.Controls.Add(this.stopTriggerLabel);
        this.filterGroupBox.Controls.Add(this.excludeLabel);
        this.filterGroupBox.Controls.Add(this.includeLabel);
        this.filterGroupBox.Controls.Add(this.stopTriggerTextBox);
        this.filterGroupBox.Controls.Add(this.excludeFilterTextBox);
        this.filterGroupBox.Controls.Add(this.includeFilterTextBox);
        this.filterGroupBox.Location = new System.Drawing.Point(20, 90);
        this.filterGroupBox.Name = "filterGroupBox";
        this.filterGroupBox.Size = new System.Drawing.Size(494, 569);
        this.filterGroupBox.TabIndex = 1;
        this.filterGroupBox.TabStop = false;
        this.filterGroupBox.Text = Resource.commonTraceFilters;
        // 
        // resetButton
        // 
        this.resetButton.Location = new System.Drawing.Point(345, 528);
        this.resetButton.Name = "resetButton";
        this.resetButton.Size = new System.Drawing.Size(89, 26);
        this.resetButton.TabIndex = 13;
        this.resetButton.Text = Resource.resetButtonText;
        this.resetButton.UseVisualStyleBackColor = true;
        this.resetButton.Click += new System.EventHandler(this.Reset_Click);
        // 
        // hintLabel2
        // 
        this.hintLabel2.AutoSize = true;
        this.hintLabel2.Location = new System.Drawing.Point(24, 492);
        this.hintLabel2.Name = "hintLabel2";
        this.hintLabel2.Size = new System.Drawing.Size(414, 13);
        this.hintLabel2.TabIndex = 10;
        this.hintLabel2.Text = Resource.filterHint2;
        // 
        // hintLabel1
        // 
        this.hintLabel1.AutoSize = true;
        this.hintLabel1.Location = new System.Drawing.Point(24, 475);
        this.hintLabel1.Name = "hintLabel1";
        this.hintLabel1.Size = new System.Drawing.Size(424, 13);
        this.hintLabel1.TabIndex = 9;
        this.hintLabel1.Text = Resource.filterHint1;
        // 
        // stopTriggerCheckBox
        // 
        this.stopTriggerCheckBox.AutoSize = true;
        this.stopTriggerCheckBox.Enabled = false;
        this.stopTriggerCheckBox.Location = new System.Drawing.Point(376, 334);
        this.stopTriggerCheckBox.Name = "stopTriggerCheckBox";
        this.stopTriggerCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.stopTriggerCheckBox.Size = new System.Drawing.Size(91, 17);
        this.stopTriggerCheckBox.TabIndex = 8;
        this.stopTriggerCheckBox.Text = Resource.stopTriggerActive;
        this.stopTriggerCheckBox.UseVisualStyleBackColor = true;
        // 
        // excludeCheckBox
        // 
        this.excludeCheckBox.AutoSize = true;
        this.excludeCheckBox.Enabled = false;
        this.excludeCheckBox.Location = new System.Drawing.Point(388, 178);
        this.excludeCheckBox.Name = "excludeCheckBox";
        this.excludeCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.excludeCheckBox.Size = new System.Drawing.Size(80, 17);
        this.excludeCheckBox.TabIndex = 5;
        this.excludeCheckBox.Text = Resource.excludeFilterActive;
        this.excludeCheckBox.UseVisualStyleBackColor = true;
        // 
        // includeCheckBox
        // 
        this.includeCheckBox.AutoSize = true;
        this.includeCheckBox.Enabled = false;
        this.includeCheckBox.Location = new System.Drawing.Point(388, 24);
        this.includeCheckBox.Name = "includeCheckBox";
        this.includeCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.includeCheckBox.Size = new System.Drawing.Size(80, 17);
        this.includeCheckBox.TabIndex = 2;
        this.includeCheckBox.Text = Resource.includeFilterActive;
        this.includeCheckBox.UseVisualStyleBackColor = true;
        // 
        // saveButton
        // 
        this.saveButton.Location = new System.Drawing.Point(175, 528);
        this.saveButton.Name = "saveButton";
        this.saveButton.Size = new System.Drawing.Size(89, 26);
        this.saveButton.TabIndex = 12;
        this.saveButton.Text = Resource.save;
        this.saveButton.UseVisualStyleBackColor = true;
        this.saveButton.Click += new System.EventHandler(this.Save_Click);
        // 
        // editButton
        // 
        this.editButton.Location = new System.Drawing.Point(55, 528);
        this.editButton.Name = "editButton";
        this.editButton.Size = new System.Drawing.Size(89, 26);
        this.editButton.TabIndex = 11;
        this.editButton.Text = Resource.edit;
        this.editButton.UseVisualStyleBackColor = true;
        this.editButton.Click += new System.EventHandler(this.Edit_Click);
        // 
        // stopTriggerLabel
        // 
        this.stopTriggerLabel.AutoSize = true;
        this.stopTriggerLabel.Location = new System.Drawing.Point(24, 334);
        this.stopTriggerLabel.Name = "stopTriggerLabel";
        this.stopTriggerLabel.Size = new System.Drawing.Size(268, 13);
        this.stopTriggerLabel.TabIndex = 6;
        this.stopTriggerLabel.Text = Resource.stopTriggerLabel;
        // 
        // excludeLabel
        // 
        this.excludeLabel.AutoSize = true;
        this.excludeLabel.Location = new System.Drawing.Point(24, 178);
        this.excludeLabel.Name = "excludeLabel";
        this.excludeLabel.Size = new System.Drawing.Size(276, 13);
        this.excludeLabel.TabIndex = 3;
        this.excludeLabel.Text = Resource.excludeFilterLabel;
        // 
        // includeLabel
        // 
        this.includeLabel.AutoSize = true;
        this.includeLabel.Location = new System.Drawing.Point(24, 24);
        this.includeLabel.Name = "includeLabel";
        this.includeLabel.Size = new System.Drawing.Size(270, 13);
        this.includeLabel.TabIndex = 0;
        this.includeLabel.Text = Resource.includeFilterLabel;
        // 
        // stopTriggerTextBox
        // 
        this.stopTriggerTextBox.Font = new System.Drawing.Font(Resource.filterFontName, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.stopTriggerTextBox.Location = new System.Drawing.Point(20, 352);
        this.stopTriggerTextBox.Multiline = true;
        this.stopTriggerTextBox.Name = "stopTriggerTextBox";
        this.stopTriggerTextBox.ReadOnly = true;
        this.stopTriggerTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.stopTriggerTextBox.Size = new System.Drawing.Size(449, 120);
        this.stopTriggerTextBox.TabIndex = 7;
        this.stopTriggerTextBox.WordWrap = false;
        // 
        // excludeFilterTextBox
        // 
        this.excludeFilterTextBox.Font = new System.Drawing.Font(Resource.filterFontName, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.excludeFilterTextBox.Location = new System.Drawing.Point(20, 196);
        this.excludeFilterTextBox.Multiline = true;
        this.excludeFilterTextBox.Name = "excludeFilterTextBox";
        this.excludeFilterTextBox.ReadOnly = true;
        this.excludeFilterTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.excludeFilterTextBox.Size = new System.Drawing.Size(449, 120);
        this.excludeFilterTextBox.TabIndex = 4;
        this.excludeFilterTextBox.WordWrap = false;
        // 
        // includeFilterTextBox
        // 
        this.includeFilterTextBox.Font = new System.Drawing.Font(Resource.filterFontName, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.includeFilterTextBox.Location = new System.Drawing.Point(20, 42);
        this.includeFilterTextBox.Multiline = true;
        this.includeFilterTextBox.Name = "includeFilterTextBox";
        this.includeFilterTextBox.ReadOnly = true;
        this.includeFilterTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.includeFilterTextBox.Size = new System.Drawing.Size(449, 120);
        this.includeFilterTextBox.TabIndex = 1;
        this.includeFilterTextBox.WordWrap = false;
        // 
        // TraceSettingsControlCommon
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.filterGroupBox);
        this.Controls.Add(this.enableGroupBox);
        this.Name = "TraceSettingsControlCommon";
        this.Size = new System.Drawing.Size(603, 676);
        this.enableGroupBox.ResumeLayout(false);
        this.enableGroupBox.PerformLayout();
        this.filterGroupBox.ResumeLayout(false);
        this.filterGroupBox.PerformLayout();
        this.ResumeLayout(false);
    }
}
