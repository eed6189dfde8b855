/*
 * Shows one text or trace file in a tab as an editable rich text box, or follows the newest trace
 * file of a module folder live. In online mode a FileSystemWatcher reports changes on a worker
 * thread. OnChanged pauses the watcher, marshals ReloadFile to the UI thread and arms a one-shot
 * timer that reloads once more a second later. ReloadFile appends only the bytes past
 * lastReadPosition, decodes UTF-8 itself and turns the watcher back on. Offline files are read
 * whole; if the first line carries an encryption header and the embedded key can be RSA-decrypted,
 * each line's marked payload is decrypted with RC4 (V1) or AES (V2). Edits set bTextChanged,
 * detach the tab from its module folder and mark the title, and the save methods write the lines
 * back as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using System.Linq;

/// <summary>
/// One tab per open file; the tab's Text and ToolTipText carry the file name, plus the
/// unsaved-changes mark while edits are pending.
/// </summary>
public class TabPageTraceFile : TabPage
{
    /// <summary>
    /// Handed to the rich text box in the constructor so the box can print through it.
    /// </summary>
    public PrintDocument printDocument;

    /// <summary>
    /// Path of the file shown offline; null for an untitled new file and for a module tab that
    /// follows its folder's newest file.
    /// </summary>
    public string fileName;
    /// <summary>
    /// Trace folder of a module; non-null means the tab can go online. The first edit and
    /// FileSaveAs set it to null, after which SetOnline does nothing.
    /// </summary>
    public string modulePath;
    public string moduleName;

    /// <summary>
    /// True while the tab follows the trace folder; it makes the box read-only and stops
    /// RichTextBoxTextChanged and the context menu from acting.
    /// </summary>
    public bool bOnline;
    /// <summary>
    /// Set by DisableOnlineModeTemporary; while true ReloadFile leaves the watcher off and the
    /// status bar line number is not updated.
    /// </summary>
    public bool bOnlineTemporaryDisabled;
    /// <summary>
    /// True once the user has edited the text and not saved; Close asks to save only when it is
    /// set.
    /// </summary>
    public bool bTextChanged;

    /// <summary>
    /// Start index of the last match found by FindNext, or -1 when nothing was found.
    /// </summary>
    public int iFindIndex;
    /// <summary>
    /// Holds RichTextBoxFinds flags as an int, built in Find and reused by every later FindNext.
    /// </summary>
    int regExPatternOptions;
    /// <summary>
    /// Collects the bytes above 127 that ReloadFile reads until they can be decoded as UTF-8; 9
    /// bytes, and the index wraps to 0 when it reaches 9.
    /// </summary>
    byte[] utf8Buf;
    int utf8BufIndex;

    public AdvRichTextBox richTextBox;
    FileSystemWatcher fileSystemWatcher;

    /// <summary>
    /// Points to ReloadFile so worker threads can run it on the UI thread through
    /// richTextBox.Invoke.
    /// </summary>
    ReloadFileDelegate reloadFileDelegate;
    System.Threading.TimerCallback timerDelegate;
    /// <summary>
    /// One-shot timer that OnChanged starts for a second, delayed reload; disposed before each new
    /// one and on Close or going offline.
    /// </summary>
    System.Threading.Timer timer;
    /// <summary>
    /// Reused buffer for the text read by one ReloadFile pass; its Length is reset to 0 at the
    /// start of each pass.
    /// </summary>
    StringBuilder sb;

    /// <summary>
    /// Byte offset in lastFileName up to which the file has been shown; ReloadFile reads on from
    /// here so each change appends only the new bytes.
    /// </summary>
    int lastReadPosition;
    /// <summary>
    /// File whose bytes are counted by lastReadPosition; a different path, or null, makes
    /// ReloadFile clear the box and read from offset 0.
    /// </summary>
    string lastFileName;

    FormMain formMain;
    ContextMenuStrip editorContextMenuStrip;
    ToolStripMenuItem cutToolStripMenuItem;
    ToolStripMenuItem copyToolStripMenuItem;
    ToolStripMenuItem pasteToolStripMenuItem;
    ToolStripSeparator toolStripSeparator3;
    ToolStripMenuItem bookmarkToolStripMenuItem;
    ToolStripMenuItem jumpToBookmarkToolStripMenuItem;
    ToolStripSeparator toolStripSeparator4;
    ToolStripMenuItem blackToolStripMenuItem;
    ToolStripMenuItem redToolStripMenuItem;
    ToolStripMenuItem greenToolStripMenuItem;

    /// <summary>
    /// How an encrypted trace file is read: V1 decrypts each marked line with RC4, V2 with AES;
    /// CheckIfFileIsEncrypted picks the version from the header.
    /// </summary>
    public enum EncryptionVersion
    {
        V1 = 1,
        V2 = 2
    }

    /// <summary>
    /// Key decrypted with RSA by DecryptRC4Key: the RC4 key for V1 files and the AES key for V2
    /// files.
    /// </summary>
    byte[] decryptRC4Key;
    /// <summary>
    /// Filled from the base64 value after '@' in a V2 header, and used as the AES IV by
    /// DecryptStringFromBytesAes.
    /// </summary>
    byte[] decryptAesKey;

    /// <summary>
    /// An online module tab loads its folder's newest trace file and starts the watcher, then
    /// returns early. An offline tab with a file name opens it, decrypting if needed. When neither
    /// a file name nor a module path is left, the tab becomes an untitled new file, numbered from
    /// formMain.iNewTextFileNumber. Setting the box's text raises TextChanged, so bTextChanged is
    /// cleared for the new file.
    /// </summary>
    public TabPageTraceFile(string _fileName, string _modulePath, string _moduleName, bool _bOnline, FormMain _formMain)
    {
        fileName = _fileName;
        modulePath = _modulePath;
        moduleName = _moduleName;
        bOnline = _bOnline;
        formMain = _formMain;

        utf8Buf = new byte[9];

        richTextBox = new AdvRichTextBox();
        richTextBox.DetectUrls = false;
        richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        richTextBox.Name = "richTextBox";
        richTextBox.Multiline = true;
        richTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        richTextBox.WordWrap = false;
        richTextBox.BackColor = System.Drawing.SystemColors.Window;
        // The rich text box has the trace file's text set below, and its online look is applied
        // after that.
        richTextBox.SetLineSpacing(250);
        richTextBox.SetLeftMargin(17);
        richTextBox.SelectionChanged += new System.EventHandler(SelectionChanged);
        richTextBox.TextChanged += new System.EventHandler(RichTextBoxTextChanged);
        richTextBox.AcceptsTab = true;
        richTextBox.AllowDrop = true;
        richTextBox.DragDrop += new DragEventHandler(RichTextBoxDragDrop);
        richTextBox.DragEnter += new DragEventHandler(RichTextBoxDragEnter);
        richTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(RichTextBoxPreviewKeyDown);
        this.printDocument = new PrintDocument();
        richTextBox.PrintDocument = printDocument;
        this.Controls.Add(richTextBox);

        InitializeComponentContextMenuStrip();

        sb = new StringBuilder();
        reloadFileDelegate = new ReloadFileDelegate(ReloadFile);
        timerDelegate = new System.Threading.TimerCallback(DelayTimer);
        Cursor.Current = Cursors.WaitCursor;

        // Module tabs must be opened with bOnline set to follow the folder; a module tab opened
        // offline with no file name falls through and ends up untitled.
        if (modulePath != null && bOnline)
        {
            // The folder may not exist yet; creating it lets GetLastFile and the FileSystemWatcher
            // start on it.
            Directory.CreateDirectory(modulePath);

            string lastLoadedFile = GetLastFile();
            if (lastLoadedFile != null)
            {
                ReloadFile(lastLoadedFile);
                this.Text = Path.GetFileName(lastLoadedFile);
                ToolTipText = lastLoadedFile;
            }
            else
            {
                this.Text = TraceConceptDefines.MODULE_ONLINE_NO_TRACING_FILES;
            }

            // Read-only is set after ReloadFile has filled the box; RichTextBoxTextChanged already
            // ignores that fill because bOnline is true.
            richTextBox.ReadOnly = bOnline;
            richTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
            EnableFileSystemWatcher(true);
            Cursor.Current = Cursors.Default;
            return;
        }
        else if (fileName != null && !bOnline)
        {
            // When opening fails, OpenAndIfCryptedUncryptFile sets fileName to null; if modulePath
            // is also null, the check below turns the tab into an untitled new file.
            OpenAndIfCryptedUncryptFile(fileName);
        }

        if (fileName == null && modulePath == null)
        {
            this.Text = TraceConceptDefines.NEW_TEXT_FILE + formMain.iNewTextFileNumber + TraceConceptDefines.TRACE_FILE_EXTENSION;
            bTextChanged = false;
        }
        Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Looks only at the file's first line. The V1 header gives the encrypted key string as regex
    /// group 1. The V2 header's group 1 must split on '@' into exactly two parts: the encrypted key
    /// and the base64 AES IV, which is stored in decryptAesKey as a side effect. Returns false for
    /// other files, a malformed V2 header or any read or decode exception, and then leaves
    /// encryptionVersion unchanged.
    /// </summary>
    bool CheckIfFileIsEncrypted(string path, ref string encryptedFilename, ref EncryptionVersion encryptionVersion)
    {
        encryptedFilename = string.Empty;

        try
        {
            string line;
            using (StreamReader streamReader = new StreamReader(path))
            {
                // An empty file gives null from ReadLine; the empty string makes both header
                // checks fail so the method returns false.
                line = streamReader.ReadLine() ?? string.Empty;
                if (line.Contains(TraceConceptDefines.ENCRYPTION_HEADER_PART_1))
                {
                    encryptedFilename = Regex.Match(line, string.Format(TraceConceptDefines.ENCRYPTION_HEADER_REGEX_TEMPLATE, TraceConceptDefines.ENCRYPTION_HEADER_PART_1, TraceConceptDefines.ENCRYPTION_HEADER_PART_2)).Groups[1].Value;
                    encryptionVersion = EncryptionVersion.V1;
                    return true;
                }

                if (line.Contains(TraceConceptDefines.ENCRYPTION_HEADER_PART_3))
                {
                    var header = Regex.Match(line, string.Format(TraceConceptDefines.ENCRYPTION_HEADER_REGEX_TEMPLATE, TraceConceptDefines.ENCRYPTION_HEADER_PART_3, TraceConceptDefines.ENCRYPTION_HEADER_PART_4)).Groups[1].Value;
                    var headerParts = header.Split('@');
                    // A header with no '@' or with more than one '@' is treated as not encrypted,
                    // and the file is then shown as plain text.
                    if (headerParts.GetLength(0) != 2)
                    {
                        return false;
                    }

                    encryptedFilename = headerParts[0];
                    decryptAesKey = Convert.FromBase64String(headerParts[1]);
                    encryptionVersion = EncryptionVersion.V2;
                    return true;
                }
            }
        }
        catch (Exception)
        {
            return false;
        }


        return false;
    }

    /// <summary>
    /// Decryption is tried only when formMain is not the customer version and has an RSA decryptor.
    /// If the header is missing or its key cannot be RSA-decrypted, the file is read as plain text.
    /// Decrypted text is marked unsaved, so closing the tab asks to save the plain version. A read
    /// failure or an empty result from a non-empty file shows a warning and sets fileName to null.
    /// </summary>
    public void OpenAndIfCryptedUncryptFile(string fileName)
    {
        bool bEncrypted = false;
        bool bDataDecryptedButNotValid = false;
        string encryptedFilename = string.Empty;
        string line;
        var encryptionVersion = EncryptionVersion.V1;
        if (!formMain.bIsCustomerVersion && formMain.rsaEncryptor != null)
        {
            bEncrypted = CheckIfFileIsEncrypted(fileName, ref encryptedFilename, ref encryptionVersion);

            if (bEncrypted)
            {
                // A failed key decryption has already shown its own error box; the file then falls
                // back to the plain read below and shows its encrypted lines as they are.
                if (!DecryptRC4Key(encryptedFilename))
                {
                    bEncrypted = false;
                }
                else
                {
                    using (StreamReader streamReader = new StreamReader(fileName, Encoding.UTF8))
                    {
                        var sbEncrypted = new StringBuilder();
                        // Peek returns -1 at end of stream, so every line is read, including a
                        // last line without a newline.
                        while (streamReader.Peek() > -1)
                        {
                            if (encryptionVersion == EncryptionVersion.V1)
                            {
                                line = UncryptRC4Line(streamReader.ReadLine());
                            }
                            else
                            {
                                line = DecryptAesLine(streamReader.ReadLine());
                            }
                            // Header lines, lines whose marked payload is empty, and lines that
                            // were already empty in the file are all dropped, so the decrypted
                            // text has no blank lines.
                            if (line != string.Empty)
                            {
                                sbEncrypted.Append(line);
                                sbEncrypted.Append(Environment.NewLine);
                            }
                        }
                        richTextBox.Text = sbEncrypted.ToString();
                        // Setting richTextBox.Text above raised TextChanged, which set
                        // bTextChanged; it is left set here so the decrypted text counts as an
                        // unsaved change.
                        bDataDecryptedButNotValid = true;
                    }
                }
            }
        }

        if (!bEncrypted)
        {
            try
            {
                richTextBox.Text = File.ReadAllText(fileName);
            }
            catch (Exception)
            {
                MessageBox.Show(TraceConceptDefines.FILE + Path.GetFileName(fileName) + TraceConceptDefines.CAN_NOT_BE_READ, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Cursor.Current = Cursors.Default;
                this.fileName = null;
                return;
            }
        }

        // ReadAllText returned nothing although the file has bytes, so its content is reported as
        // unreadable instead of being shown as an empty document.
        if ((richTextBox.Text.Length == 0) && (new FileInfo(fileName).Length != 0) && !bEncrypted)
        {
            MessageBox.Show(TraceConceptDefines.FILE + Path.GetFileName(fileName) + TraceConceptDefines.FILE_CONTENT_HAS_ILLEGAL_CHARACTERS, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Cursor.Current = Cursors.Default;
            this.fileName = null;
            return;
        }

        // This overwrites any mark RichTextBoxTextChanged appended when the text was loaded; the
        // mark is added back below only for decrypted content.
        Text = Path.GetFileName(fileName);
        ToolTipText = fileName;

        if (bDataDecryptedButNotValid)
        {
            Text = Text + TraceConceptDefines.UNSAVED_CHANGES_MARK;
            ToolTipText = ToolTipText + TraceConceptDefines.UNSAVED_CHANGES_MARK;
        }
        else
        {
            // The plain load raised TextChanged and set bTextChanged; clearing it means a file
            // that was only opened is not offered for saving.
            bTextChanged = false;
        }
        Cursor.Current = Cursors.Default;
    }


    /// <summary>
    /// Returns the full path of the newest trace file under modulePath, searching subfolders too,
    /// by last write time in UTC. Returns null when the folder cannot be listed or holds no
    /// matching file. With equal times the first file listed wins, because a later file must be
    /// strictly newer.
    /// </summary>
    private string GetLastFile()
    {
        string actualFile = null;
        System.IO.FileInfo[] fileInfos;

        try
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(modulePath);
            fileInfos = directoryInfo.GetFiles(TraceConceptDefines.TRACE_FILE_SEARCH_PATTERN, SearchOption.AllDirectories);
        }
        catch (Exception)
        {
            return null;
        }

        if (fileInfos.GetLength(0) == 0)
        {
            return null;
        }

        // Starts at the smallest DateTime so that any real file time is newer and the first file
        // is picked up.
        DateTime lastTime = new DateTime(1, 1, 1);
        foreach (var fileInfo in fileInfos)
        {
            DateTime dateTime = fileInfo.LastWriteTime.ToUniversalTime();
            if (dateTime > lastTime)
            {
                lastTime = dateTime;
                actualFile = fileInfo.FullName;
            }
        }

        return actualFile;
    }


    /// <summary>
    /// Takes the tab offline and stops the watcher and pending timer before asking anything, so no
    /// reload can run while the dialog is open. Returns false only for Cancel; Yes returns the
    /// result of FileSave, and No or an unchanged text return true without writing.
    /// </summary>
    public bool Close()
    {
        bOnline = false;
        EnableFileSystemWatcher(false);
        if (timer != null)
        {
            timer.Dispose();
        }

        if (!bTextChanged)
        {
            return true;
        }

        DialogResult dialogResult;
        string name;

        if (fileName == null)
        {
            // An untitled file has no path, so the tab text is used with its trailing asterisks
            // trimmed.
            name = this.Text.TrimEnd('*');
        }
        else
        {
            name = Path.GetFileName(fileName);
        }
        dialogResult = MessageBox.Show(TraceConceptDefines.SAVE_FILE_QUESTION_PREFIX + name + TraceConceptDefines.SAVE_FILE_QUESTION, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
        if (dialogResult == DialogResult.Cancel)
        {
            return false;
        }
        if (dialogResult == DialogResult.No)
        {
            return true;
        }

        return FileSave();
    }

    /// <summary>
    /// Untitled text goes through FileSaveAs. An unchanged text returns true without writing.
    /// Otherwise the file is overwritten and the unsaved mark is removed from the tab.
    /// </summary>
    public bool FileSave()
    {
        if (fileName == null)
        {
            return FileSaveAs();
        }

        if (!bTextChanged) // no need to save file
        {
            return true;
        }

        WriteRichTextBoxTextToFile();
        bTextChanged = false;
        this.Text = Path.GetFileName(fileName);
        ToolTipText = fileName;

        return true;
    }

    /// <summary>
    /// Returns false when the dialog is cancelled, leaving the tab unchanged. Saving a module tab
    /// ends its live following: a debug-printf module also closes formMain.dbgPrint, the box
    /// becomes editable with the normal background, and modulePath is cleared so SetOnline no
    /// longer applies.
    /// </summary>
    public bool FileSaveAs()
    {
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        if (fileName == null)
        {
            saveFileDialog.InitialDirectory = TraceConceptDefines.DIRECTORY_TRACE_PATH;
        }
        else
        {
            saveFileDialog.InitialDirectory = Path.GetFullPath(fileName);
        }
        saveFileDialog.Filter = TraceConceptDefines.FILTER_TEXT_FILES_TXT;
        saveFileDialog.FilterIndex = 1;
        saveFileDialog.DefaultExt = TraceConceptDefines.FILE_EXTENSION_TXT;
        saveFileDialog.AddExtension = true;
        saveFileDialog.OverwritePrompt = true;
        if (saveFileDialog.ShowDialog() != DialogResult.OK)
        {
            return false;
        }

        if (modulePath != null)
        {
            if (modulePath.Contains(TraceConceptDefines.MODULENAME_DEBUG_PRINTF) && (formMain.dbgPrint != null))
            {
                formMain.dbgPrint.Close();
                formMain.dbgPrint = null;
            }
            richTextBox.ReadOnly = false;
            richTextBox.BackColor = System.Drawing.SystemColors.Window;
        }

        fileName = saveFileDialog.FileName;
        ToolTipText = fileName;
        // With modulePath null the tab counts as a plain file from here on; a later edit cannot
        // re-enable the online buttons through this tab.
        modulePath = null;

        WriteRichTextBoxTextToFile();
        this.Text = Path.GetFileName(fileName);
        ToolTipText = fileName;
        bTextChanged = false;
        return true;
    }

    /// <summary>
    /// Overwrites fileName as UTF-8 with a byte order mark. Each line of the box is written with
    /// WriteLine, so the file ends with a newline even if the text did not.
    /// </summary>
    public void WriteRichTextBoxTextToFile()
    {
        StreamWriter writer = new StreamWriter(fileName, false, new System.Text.UTF8Encoding(true));
        string[] lines = richTextBox.Lines;
        for (int i = 0; i < lines.Length; i++)
        {
            writer.WriteLine(lines[i]);
        }
        writer.Flush();
        writer.Close();
    }

    /// <summary>
    /// Does nothing for tabs without a module folder. Going online reloads the newest trace file
    /// and starts the watcher; going offline stops the watcher and any pending delayed reload but
    /// keeps the shown text.
    /// </summary>
    public void SetOnline(bool _bOnline)
    {
        if (modulePath == null)
        {
            return;
        }

        bOnline = _bOnline;

        if (bOnline)
        {
            Directory.CreateDirectory(modulePath);

            string lastLoadedFile;

            lastLoadedFile = GetLastFile();
            if (lastLoadedFile != null)
            {
                ReloadFile(lastLoadedFile);
                this.Text = Path.GetFileName(lastLoadedFile);
                ToolTipText = lastLoadedFile;
            }
            else
            {
                this.Text = TraceConceptDefines.MODULE_ONLINE_NO_TRACING_FILES;
            }
            EnableFileSystemWatcher(true);
        }
        else
        {
            EnableFileSystemWatcher(false);
            if (timer != null)
            {
                timer.Dispose();
            }
        }
    }


    /// <summary>
    /// Pauses or resumes watcher events without leaving online mode; ignored when the tab is
    /// offline. On resume the newest file is reloaded, so lines written during the pause are
    /// appended then.
    /// </summary>
    public void DisableOnlineModeTemporary(bool _bOnlineTemporaryDisabled)
    {
        if (!bOnline)
        {
            return;
        }

        bOnlineTemporaryDisabled = _bOnlineTemporaryDisabled;

        if (fileSystemWatcher != null)
        {
            fileSystemWatcher.EnableRaisingEvents = !_bOnlineTemporaryDisabled;

            if (!bOnlineTemporaryDisabled)
            {
                string lastLoadedFile = GetLastFile();
                if (lastLoadedFile != null)
                {
                    ReloadFile(lastLoadedFile);
                }
            }
        }
    }

    /// <summary>
    /// Creates the watcher on first use and is used later only to switch its events on and off; the
    /// tab's background shows the state. With a file name it watches that file's folder for writes,
    /// not subfolders. Otherwise it watches modulePath with subfolders, for created and written
    /// trace files, so a new file becomes the shown one.
    /// </summary>
    public void EnableFileSystemWatcher(bool bEnable)
    {
        if (bEnable)
        {
            BackColor = System.Drawing.SystemColors.GradientActiveCaption;

            if (fileSystemWatcher == null)
            {
                if (fileName != null)
                {
                    fileSystemWatcher = new FileSystemWatcher(Path.GetDirectoryName(fileName), TraceConceptDefines.TRACE_FILE_SEARCH_PATTERN);
                    fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    fileSystemWatcher.IncludeSubdirectories = false;
                    fileSystemWatcher.Changed += new FileSystemEventHandler(OnChanged);
                }
                else
                {
                    fileSystemWatcher = new FileSystemWatcher(modulePath, TraceConceptDefines.TRACE_FILE_SEARCH_PATTERN);
                    fileSystemWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite);
                    fileSystemWatcher.IncludeSubdirectories = true;
                    fileSystemWatcher.Created += new FileSystemEventHandler(OnChanged);
                    fileSystemWatcher.Changed += new FileSystemEventHandler(OnChanged);
                }
            }
            fileSystemWatcher.EnableRaisingEvents = true;
        }
        else
        {
            if (fileSystemWatcher != null)
            {
                fileSystemWatcher.EnableRaisingEvents = false;
            }
            BackColor = System.Drawing.SystemColors.Control;
        }
    }

    /// <summary>
    /// Runs on a worker thread of the FileSystemWatcher. With a fixed file name, events for other
    /// files are ignored. The watcher is turned off before the reload so a burst of writes does not
    /// queue many reloads; ReloadFile turns it back on. The one-shot timer reloads the same path
    /// 1000 ms later to pick up writes made while events were off.
    /// </summary>
    void OnChanged(object sender, FileSystemEventArgs fsea)
    {
        object[] objs = { "" };

        if (timer != null)
        {
            timer.Dispose();
        }

        // A late event after Close or SetOnline(false) must not reload or restart the timer.
        if (!bOnline)
        {
            return;
        }

        if (fileName != null)
        {
            if (fsea.FullPath != fileName)
            {
                return;
            }
            objs[0] = fileName;
        }
        else
        {
            objs[0] = fsea.FullPath;
        }

        fileSystemWatcher.EnableRaisingEvents = false;
        // Invoke blocks this worker thread until ReloadFile has run on the UI thread that owns the
        // box.
        richTextBox.Invoke(reloadFileDelegate, objs);
        timer = new System.Threading.Timer(timerDelegate, objs[0], 1000, System.Threading.Timeout.Infinite);
    }

    /// <summary>
    /// Timer callback on a worker thread: disposes the fired one-shot timer and reloads the path it
    /// was given, on the UI thread.
    /// </summary>
    void DelayTimer(object state)
    {
        object[] objs = { "" };

        if (timer != null)
        {
            timer.Dispose();
        }

        objs[0] = state;
        richTextBox.Invoke(reloadFileDelegate, objs);
    }

    /// <summary>
    /// Appends to the box the bytes of fullPath added since the last call, or the whole file when
    /// the path changed, and moves the caret to the end. A missing file only re-enables the
    /// watcher. Any read or display error resets lastFileName, so the next call clears the box and
    /// reads the file from the start.
    /// </summary>
    private void ReloadFile(string fullPath)
    {
        if (!System.IO.File.Exists(fullPath))
        {
            if (fileSystemWatcher != null && bOnline && !bOnlineTemporaryDisabled) // the change event turned it off
            {
                fileSystemWatcher.EnableRaisingEvents = true;
            }
            return;
        }

        // Runs at most twice: once more only after a shrunken file was detected, with lastFileName
        // cleared so the second pass starts again from offset 0.
        while (true)
        {
            if (lastFileName == null || fullPath != lastFileName)
            {
                lastReadPosition = 0;
                lastFileName = fullPath;
                richTextBox.Text = string.Empty;
            }
            sb.Length = 0;

            FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fileStream.Seek(lastReadPosition, SeekOrigin.Begin);
                // A byte at lastReadPosition means there is new data; -1 means nothing new or that
                // the file got shorter.
                int read = fileStream.ReadByte();
                if (read == -1)
                {
                    // Reading the byte before lastReadPosition tells the cases apart: a byte means
                    // the file is unchanged, so nothing is appended. -1 means the file shrank, and
                    // the loop restarts from 0. At offset 0, for example with an empty file, the
                    // seek to -1 throws and the catch below resets lastFileName.
                    fileStream.Seek(lastReadPosition - 1, SeekOrigin.Begin);
                    read = fileStream.ReadByte();
                    fileStream.Close();
                    if (read == -1)
                        lastFileName = null;
                    else
                        break;
                    continue;
                }

                while (read != -1)
                {
                    lastReadPosition++;

                    // A buffered multi-byte sequence is complete when an ASCII byte or a new lead
                    // byte follows. For example, C3 A9 followed by 0x61 decodes as one character
                    // and then 'a'; C3 A9 C3 A9 flushes the first pair when the second C3 arrives.
                    // A single buffered byte is kept rather than flushed.
                    if (utf8BufIndex > 1)
                    {
                        if (read <= 127 || IsUtf8HighBit(read))
                        {
                            // we got a normal ascii char, so can write out our buffer first
                            // or we got a valid 2, 3 or 4 byte utf8 lead byte, so can write out our buffer first
                            if (utf8BufIndex == 3 && utf8Buf[0] == 0xEF && utf8Buf[1] == 0xBB && utf8Buf[2] == 0xBF)
                            {
                                // We assume we discovered the BOM, and should ignore the last 3 chars in this case
                                utf8BufIndex = 0;
                            }
                            else
                            {
                                var utf8Str = Encoding.UTF8.GetString(utf8Buf, 0, utf8BufIndex);     // forces out the buffer
                                sb.Append(utf8Str);
                                utf8BufIndex = 0;
                            }
                        }
                    }

                    if (read <= 127)
                    {
                        // we are ascii
                        sb.Append(Convert.ToChar(read));
                        read = fileStream.ReadByte();
                    }
                    else
                    {
                        // we've got multi-byte utf8, so we need to buffer it up and test it as we go
                        // technically we should assume it's multi-byte, but let's be sure
                        utf8Buf[utf8BufIndex++] = (byte)read;
                        // Wrapping to 0 keeps the write inside the 9-byte buffer when more than 9
                        // bytes above 127 come without a flush.
                        if (utf8BufIndex == 9)
                            utf8BufIndex = 0;
                        read = fileStream.ReadByte();
                    }
                }

                // Decodes a sequence still buffered when the file ends, so a multi-byte character
                // at end of file is shown in this pass.
                if (utf8BufIndex > 1)
                {
                    // read the lot in so should write out the utf8-encoded string
                    var utf8Str = Encoding.UTF8.GetString(utf8Buf, 0, utf8BufIndex);
                    sb.Append(utf8Str);
                }

                fileStream.Close();
                richTextBox.AppendText(sb.ToString()); // might throw exception
                richTextBox.SelectionStart = richTextBox.Text.Length;
                richTextBox.ScrollToCaret();

                this.Text = Path.GetFileName(fullPath);
                ToolTipText = fullPath;
            }
            catch (Exception)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                lastFileName = null;
            }
            break;
        }

        // The buffer is cleared after every pass, so no bytes from this pass are carried into the
        // next one.
        utf8BufIndex = 0;

        // OnChanged turned the watcher off before calling this; it is turned back on unless the
        // tab went offline or was paused in the meantime.
        if (fileSystemWatcher != null && bOnline && !bOnlineTemporaryDisabled) // maybe timer disposed us
        {
            fileSystemWatcher.EnableRaisingEvents = true;
        }
    }

    /// <summary>
    /// Offers a link drop for files, unless formMain reports its offline filter window as running.
    /// </summary>
    void RichTextBoxDragEnter(object sender, DragEventArgs e)
    {
        if (!e.Data.GetDataPresent(DataFormats.FileDrop) || formMain.IsOfflineFilterWindowRunning())
        {
            e.Effect = DragDropEffects.None;
            return;
        }
        e.Effect = DragDropEffects.Link;
    }

    /// <summary>
    /// All dropped paths go to formMain to be opened; this tab itself is unchanged.
    /// </summary>
    void RichTextBoxDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
        string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
        formMain.FileOpenStringArray(files);
    }

    private void SelectionChanged(object sender, EventArgs e)
    {
        UpdateStatusBarMessage();
    }

    /// <summary>
    /// Acts only on the first user edit of an editable tab: it detaches the tab from its module
    /// folder, disables formMain's set-online controls, sets bTextChanged and appends the mark to
    /// the tab text and tooltip. Later edits return early because bTextChanged is already set, so
    /// the mark is added once.
    /// </summary>
    private void RichTextBoxTextChanged(object sender, EventArgs e)
    {
        if (bOnline || richTextBox.ReadOnly)
        {
            return;
        }

        if (bTextChanged)
        {
            return;
        }

        modulePath = null;

        formMain.toolStripButtonFileSetOnline.Enabled = false;
        formMain.toolStripMenuItemFileSetOnline.Enabled = false;

        bTextChanged = true;
        this.Text = this.Text + TraceConceptDefines.UNSAVED_CHANGES_MARK;
        ToolTipText = ToolTipText + TraceConceptDefines.UNSAVED_CHANGES_MARK;
    }

    /// <summary>
    /// Shows the caret's line number counting from 1; skipped while online mode is paused.
    /// </summary>
    private void UpdateStatusBarMessage()
    {
        if (bOnlineTemporaryDisabled)
            return;

        int lineNumber = 1 + richTextBox.GetLineFromCharIndex(richTextBox.GetFirstCharIndexOfCurrentLine());
        formMain.toolStripStatusLabel.Text = TraceConceptDefines.LINE_SPACE + lineNumber.ToString();
    }

    /// <summary>
    /// Pre-fills the find dialog with the selection or the word at the caret and returns if the
    /// dialog is not confirmed. Otherwise it turns the match-case and whole-word choices into
    /// RichTextBoxFinds flags for FindNext. The reverse choice applies to this one search and is
    /// then reset.
    /// </summary>
    public void Find()
    {
        // show dialog
        formMain.formFind.SetDialogToFindInFiles(false);

        var selectedStringFromEditor = GetSelectedOrActLineStringFromEditor();
        formMain.formFind.comboBoxFindWhat.Text = selectedStringFromEditor;

        if (formMain.formFind.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        // set find values
        regExPatternOptions = (int)RichTextBoxFinds.None;

        if (formMain.formFind.bMatchCase)
        {
            regExPatternOptions |= (int)RichTextBoxFinds.MatchCase;
        }

        if (formMain.formFind.bMatchWholeWordOnly)
        {
            regExPatternOptions |= (int)RichTextBoxFinds.WholeWord;
        }

        FindNext(formMain.formFind.bFindReverse);
        formMain.formFind.bFindReverse = false;
    }

    /// <summary>
    /// Searches for the current entry of formMain.formFind.findWhat. Going forward starts after the
    /// current selection, so a match that RichTextBox.Find selects is skipped by the next call.
    /// Going backward searches from 0 up to the selection start with the Reverse flag. Empty text
    /// or an empty pattern returns without searching; no match shows a warning.
    /// </summary>
    public void FindNext(bool bReverse)
    {
        if (formMain.formFind.findWhat == null)
            return;

        string findWhatPattern = formMain.formFind.findWhat[formMain.formFind.findWhatIndex];

        if (richTextBox.Text.Length == 0 || string.IsNullOrEmpty(findWhatPattern))
            return;

        // set focus to control, needed for SelectionStart and ScrollToCaret() to work
        richTextBox.Focus();


        if (bReverse == false)
        {
            iFindIndex = richTextBox.Find(findWhatPattern, richTextBox.SelectionStart + richTextBox.SelectionLength, (RichTextBoxFinds)regExPatternOptions);
        }
        else
        {
            iFindIndex = richTextBox.Find(findWhatPattern, 0, richTextBox.SelectionStart, (RichTextBoxFinds)(regExPatternOptions | (int)RichTextBoxFinds.Reverse));
        }

        if (iFindIndex == -1)
        {
            MessageBox.Show(TraceConceptDefines.CAN_NOT_FIND + findWhatPattern + TraceConceptDefines.EDITOR_FIND_STRING_IN_EDITOR, TraceConceptDefines.TRACE_CONCEPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Takes a line number counting from 1; a line past the end puts the caret at the end of the
    /// text.
    /// </summary>
    public void ScrollToLineNumber(int lineNumber)
    {
        int characterIndex = richTextBox.GetFirstCharIndexFromLine(lineNumber - 1);
        if (characterIndex == -1)
        {
            characterIndex = richTextBox.TextLength;
        }
        richTextBox.SelectionStart = characterIndex;
        richTextBox.ScrollToCaret();

        // set focus to control, needed for richTextBox.SelectionStart and richTextBox.ScrollToCaret() to work
        richTextBox.Focus();
    }

    /// <summary>
    /// Deletes the trace files of modulePath after an optional confirmation, with the watcher
    /// paused meanwhile. The folder's last path part picks the case. The common module and other
    /// modules first clear the trace file name and line number in their shared-memory entry and
    /// delete while holding moduleLock, or delete without it when the entry cannot be opened. The
    /// debug-printf module is cleared inside a Monitor lock on formMain.dbgPrint.
    /// </summary>
    public void ClearTraceFiles(bool bShowMessageBox)
    {
        SharedMemory sharedMemory = null;
        bool bDeleteSuccess = false;

        if (bShowMessageBox)
        {
            if (MessageBox.Show(TraceConceptDefines.DEL_TRACE_FILES_IN_DIR + modulePath, TraceConceptDefines.DELETE + " " + TraceConceptDefines.TRACE_FILES, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
        }

        Cursor.Current = Cursors.WaitCursor;
        if (fileSystemWatcher != null)
        {
            fileSystemWatcher.EnableRaisingEvents = false;
        }

        // Forces the next ReloadFile to treat any file as new, clear the box and read from offset
        // 0.
        lastFileName = null;

        // For a modulePath ending in "ModA" (after the last directory separator), lastStr is
        // "ModA"; with no separator, LastIndexOf gives -1 and lastStr is the whole path.
        int last = modulePath.LastIndexOf(Path.DirectorySeparatorChar);
        string lastStr = modulePath.Substring(last + 1);

        if (lastStr == TraceConceptDefines.MODULENAME_COMMON)
        {
            sharedMemory = new SharedMemory(TraceConceptDefines.SHAREDMEMORY_TCFREE);
            if (sharedMemory.OpenCommonModuleEntry() == true)
            {
                // The entry is reset and the files are deleted while moduleLock is held, so other
                // users of this lock see them change together.
                sharedMemory.moduleLock.Acquire();

                var commonModuleEntry = sharedMemory.GetCommonModuleEntry(false);
                commonModuleEntry.actualTraceFile[0] = 0;
                commonModuleEntry.actualTraceLineNumber = 0;
                sharedMemory.SetCommonModuleEntry(commonModuleEntry, false);
                sharedMemory.CloseCommonModuleEntry();

                bDeleteSuccess = DeleteAllFilesInDirectory(modulePath);
                richTextBox.Clear();

                sharedMemory.moduleLock.Release();
            }
            else
            {
                bDeleteSuccess = DeleteAllFilesInDirectory(modulePath);
                richTextBox.Clear();
            }
        }

        if ((lastStr != TraceConceptDefines.MODULENAME_DEBUG_PRINTF) && (lastStr != TraceConceptDefines.MODULENAME_COMMON))
        {
            if (moduleName != null)
            {
                // The shared-memory name is moduleName when set, otherwise the folder name.
                sharedMemory = new SharedMemory(moduleName);
            }
            else
            {
                sharedMemory = new SharedMemory(lastStr);
            }

            if (sharedMemory.OpenModuleEntry() == true)
            {
                sharedMemory.moduleLock.Acquire();

                var moduleEntry = sharedMemory.GetModuleEntry(false);
                moduleEntry.actualTraceFile[0] = 0;
                moduleEntry.actualTraceLineNumber = 0;
                sharedMemory.SetModuleEntry(moduleEntry, false);
                sharedMemory.CloseModuleEntry();

                bDeleteSuccess = DeleteAllFilesInDirectory(modulePath);
                richTextBox.Clear();

                sharedMemory.moduleLock.Release();
            }
            else
            {
                bDeleteSuccess = DeleteAllFilesInDirectory(modulePath);
                richTextBox.Clear();
            }
        }

        if (lastStr == TraceConceptDefines.MODULENAME_DEBUG_PRINTF)
        {
            // The debug-printf writer's current file names are cleared while the Monitor lock on
            // formMain.dbgPrint is held, so that no file is written by name while its files are
            // deleted.
            System.Threading.Monitor.Enter(formMain.dbgPrint);
            formMain.dbgPrint.traceFileName = null;
            formMain.dbgPrint.actualRingFileName = null;
            bDeleteSuccess = DeleteAllFilesInDirectory(modulePath);
            richTextBox.Clear();
            System.Threading.Monitor.Exit(formMain.dbgPrint);
        }

        if (bShowMessageBox && (!bDeleteSuccess))
        {
            MessageBox.Show(TraceConceptDefines.DEL_TRACE_FILES_NOT_SUCCESSFULL, TraceConceptDefines.DELETE + " " + TraceConceptDefines.TRACE_FILES, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        if (fileSystemWatcher != null)
        {
            fileSystemWatcher.EnableRaisingEvents = true;
        }
        Cursor.Current = Cursors.Default;
    }


    /// <summary>
    /// Deletes every trace file under path, searching subfolders too, then deletes every subfolder
    /// with all of its contents. It keeps going after a failed delete and returns false if any
    /// delete failed. A folder that cannot be listed returns true.
    /// </summary>
    public static bool DeleteAllFilesInDirectory(string path)
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        FileInfo[] fileInfos;
        bool bSuccess = true;

        try
        {
            fileInfos = directoryInfo.GetFiles(TraceConceptDefines.TRACE_FILE_SEARCH_PATTERN, SearchOption.AllDirectories);
        }
        catch (Exception)
        {
            return true;
        }

        foreach (var fileInfo in fileInfos)
        {
            try
            {
                fileInfo.Delete();
            }
            catch (Exception)
            {
                bSuccess = false;
            }
        }

        var dirInfos = directoryInfo.GetDirectories();
        foreach (var dirInfo in dirInfos)
        {
            try
            {
                dirInfo.Delete(true);
            }
            catch (Exception)
            {
                bSuccess = false;
            }
        }

        return bSuccess;
    }

    /// <summary>
    /// Works on the caret's line, counting from 0, and toggles a bookmark there or jumps from there
    /// in the chosen direction.
    /// </summary>
    public void BookmarkOrJumpEditorLine(bool bToggleBookmark, bool bJumpBackward)
    {
        int lineNumber = richTextBox.GetLineFromCharIndex(richTextBox.GetFirstCharIndexOfCurrentLine());

        if (bToggleBookmark)
        {
            richTextBox.ToggleBookmark(lineNumber);
        }
        else
        {
            richTextBox.JumpToBookmark(lineNumber, bJumpBackward);
        }
    }



    /// <summary>
    /// Opens the editor menu at the end of the current selection; online tabs show no menu.
    /// </summary>
    public void OpenContextMenu()
    {
        if (!bOnline)
        {
            editorContextMenuStrip.Show(richTextBox, richTextBox.GetPositionFromCharIndex(richTextBox.SelectionStart + richTextBox.SelectionLength));
        }
    }

    /// <summary>
    /// Shows the editor menu at the mouse on a right-click, unless the tab is online.
    /// </summary>
    void RichTextBoxMouseDown(object sender, MouseEventArgs mouseEventArgs)
    {
        if (mouseEventArgs.Button != MouseButtons.Right)    // only bring popup on right click
        {
            return;   
        }

        if (!bOnline)
        {
            editorContextMenuStrip.Show(richTextBox, new Point(mouseEventArgs.X, mouseEventArgs.Y));
        }
    }

    /// <summary>
    /// Builds the editor's right-click menu. Cut, copy and paste share one click handler, and so do
    /// the two bookmark items; each handler tells its items apart by their text. The three color
    /// items keep their color in Tag for BlackRedGreenToolStripMenuItemClick.
    /// </summary>
    private void InitializeComponentContextMenuStrip()
    {
        richTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(RichTextBoxMouseDown);

        this.editorContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
        this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();

        this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
        this.cutToolStripMenuItem.Image = global::Properties.Resources.Cut;
        this.cutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.cutToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_CUT;
        this.cutToolStripMenuItem.Click += new System.EventHandler(CutCopyPasteToolStripMenuItemClick);

        this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
        this.copyToolStripMenuItem.Image = global::Properties.Resources.Copy;
        this.copyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.copyToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_COPY;
        this.copyToolStripMenuItem.Click += new System.EventHandler(CutCopyPasteToolStripMenuItemClick);

        this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
        this.pasteToolStripMenuItem.Image = global::Properties.Resources.Paste;
        this.pasteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.pasteToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_PASTE;
        this.pasteToolStripMenuItem.Click += new System.EventHandler(CutCopyPasteToolStripMenuItemClick);

        this.bookmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.bookmarkToolStripMenuItem.Name = "bookmarkToolStripMenuItem";
        this.bookmarkToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.bookmarkToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_TOGGLE_BOOKMARK;
        this.bookmarkToolStripMenuItem.Click += new System.EventHandler(JumpBackwardForwardToolStripMenuItemClick);
        this.jumpToBookmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.jumpToBookmarkToolStripMenuItem.Name = "jumpToBookmarkToolStripMenuItem";
        this.jumpToBookmarkToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.jumpToBookmarkToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_JUMP_TO_NEXT_BOOKMARK;
        this.jumpToBookmarkToolStripMenuItem.Click += new System.EventHandler(JumpBackwardForwardToolStripMenuItemClick);

        this.blackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.blackToolStripMenuItem.Name = "blackToolStripMenuItem";
        this.blackToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.blackToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_NORMAL;
        this.blackToolStripMenuItem.Click += new System.EventHandler(BlackRedGreenToolStripMenuItemClick);
        this.blackToolStripMenuItem.Tag = System.Drawing.Color.Black;

        this.redToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.redToolStripMenuItem.Name = "redToolStripMenuItem";
        this.redToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.redToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_ERROR;
        this.redToolStripMenuItem.Click += new System.EventHandler(BlackRedGreenToolStripMenuItemClick);
        this.redToolStripMenuItem.Tag = System.Drawing.Color.Red;
        this.redToolStripMenuItem.ForeColor = System.Drawing.Color.Red;

        this.greenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.greenToolStripMenuItem.Name = "greenToolStripMenuItem";
        this.greenToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.greenToolStripMenuItem.Text = TraceConceptDefines.CONTEXT_NOTE;
        this.greenToolStripMenuItem.Click += new System.EventHandler(BlackRedGreenToolStripMenuItemClick);
        this.greenToolStripMenuItem.Tag = System.Drawing.Color.Green;
        this.greenToolStripMenuItem.ForeColor = System.Drawing.Color.Green;

        this.editorContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripSeparator3,
            this.bookmarkToolStripMenuItem,
            this.jumpToBookmarkToolStripMenuItem,
            this.toolStripSeparator4,
            this.blackToolStripMenuItem,
            this.redToolStripMenuItem,
            this.greenToolStripMenuItem});
        this.editorContextMenuStrip.Name = "editorContextMenuStrip";
        this.editorContextMenuStrip.Size = new System.Drawing.Size(138, 70);
    }

    /// <summary>
    /// A ToolStripItem's ToString returns its Text, so the item is identified by comparing its
    /// caption with the menu texts.
    /// </summary>
    private void CutCopyPasteToolStripMenuItemClick(object sender, EventArgs e)
    {
        if (sender.ToString() == TraceConceptDefines.CONTEXT_CUT)
        {
            richTextBox.Cut();
        }
        else if (sender.ToString() == TraceConceptDefines.CONTEXT_COPY)
        {
            richTextBox.Copy();
        }
        else if (sender.ToString() == TraceConceptDefines.CONTEXT_PASTE)
        {
            PasteText();
        }
    }

    /// <summary>
    /// Pastes the text the clipboard holds (Edit > Paste and this menu): Mono pastes its rich text
    /// with a line break added, and a line break alone where a copy of nothing left empty rich
    /// text. Drawn anew, as Mono leaves the lines it moved below a closing menu drawn as they were.
    /// </summary>
    public void PasteText()
    {
        richTextBox.Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
        richTextBox.Invalidate();
    }

    /// <summary>
    /// Any item other than the toggle item jumps forward from the caret line.
    /// </summary>
    private void JumpBackwardForwardToolStripMenuItemClick(object sender, EventArgs e)
    {
        if (sender.ToString() == TraceConceptDefines.CONTEXT_TOGGLE_BOOKMARK)
        {
            BookmarkOrJumpEditorLine(true, false);
        }
        else
        {
            BookmarkOrJumpEditorLine(false, false);
        }
    }

    /// <summary>
    /// Colors the selected text with the color in the item's Tag, then collapses the selection to
    /// its end.
    /// </summary>
    private void BlackRedGreenToolStripMenuItemClick(object sender, EventArgs e)
    {
        ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;

        richTextBox.SelectionColor = (Color)(toolStripMenuItem.Tag);

        // do not make text selected
        richTextBox.SelectionStart = richTextBox.SelectionStart + richTextBox.SelectionLength;
        richTextBox.SelectionLength = 0;
    }

    /// <summary>
    /// Ctrl+R opens formMain's registry editor, but only while the box is read-only, which is the
    /// online state.
    /// </summary>
    void RichTextBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs keyDownEventArgs)
    {
        if (keyDownEventArgs.KeyData == (Keys.Control | Keys.R))
        {
            if (richTextBox.ReadOnly == true)
            {
                formMain.toolStripButtonRegistryEditor_Click(null, null);
            }
        }
    }


    /// <summary>
    /// True for bytes 0xC0 to 0xFF, whose two top bits are set. For example, 0xC3 &amp; 0xC0 gives
    /// 0xC0, so true; the continuation byte 0xA9 &amp; 0xC0 gives 0x80, so false.
    /// </summary>
    bool IsUtf8HighBit(int inputValue)
    {
        if ((inputValue & 0xC0) == 0xC0) // 2, 3 or 4 byte utf8 lead byte
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the selected text with the filename separator strings removed. With no selection it
    /// returns the word around the caret, made of the characters IsSelectionCharAlphaNumGerman
    /// accepts. For "foo_bar baz" with the caret at index 2, the left scan stops at -1 and the
    /// right scan at 7, giving "foo_bar". A caret at the end or on another character gives an empty
    /// string.
    /// </summary>
    string GetSelectedOrActLineStringFromEditor()
    {
        string text = string.Empty;

        // get selected text
        text = richTextBox.SelectedText;
        if (text != string.Empty)
        {
            // for call trace files (e.g. PPP Array1[0x00000000].CalledFuncFile_CalledLineNumber.CallerFuncFile_CallerLineNumber.txt)
            text = text.Replace(TraceConceptDefines.FILENAME_SEPARATOR_UNDERSCORE, string.Empty);
            text = text.Replace(TraceConceptDefines.FILENAME_SEPARATOR_DIRECTORY, string.Empty);
        }
        else
        {
            // try to find word
            var stringRichTextBox = new StringBuilder(richTextBox.Text); // richTextBox.Text is very slow
            int index = richTextBox.SelectionStart;
            int length = stringRichTextBox.Length;
            // Checking index against length first keeps the indexer in range when the caret sits
            // after the last character.
            if (index != length && IsSelectionCharAlphaNumGerman(stringRichTextBox[index]))
            {
                // get word left
                int startIndex = index - 1;
                for (; startIndex >= 0 && IsSelectionCharAlphaNumGerman(stringRichTextBox[startIndex]); startIndex--) { }
                startIndex++;

                // get word right
                var endIndex = index + 1;
                for (; endIndex < length && IsSelectionCharAlphaNumGerman(stringRichTextBox[endIndex]); endIndex++) { }
                endIndex--;

                text = stringRichTextBox.ToString(startIndex, endIndex - startIndex + 1);
            }
        }
        return text;
    }

    /// <summary>
    /// Accepts only ASCII letters, digits and the underscore; all other characters end a word.
    /// </summary>
    bool IsSelectionCharAlphaNumGerman(char character)
    {
        if ((character >= 'a' && character <= 'z') || (character >= 'A' && character <= 'Z') || (character >= '0' && character <= '9') || character == '_')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decodes the base64 key string and RSA-decrypts it into decryptRC4Key. It first tries the
    /// bytes after the first 12, in reverse order. If that throws a CryptographicException, it
    /// tries the complete bytes, and a second failure shows the error and returns false.
    /// </summary>
    private bool DecryptRC4Key(string encryptedFilename)
    {
        byte[] encryptedFilenameBytes;
        try
        {
            encryptedFilenameBytes = Convert.FromBase64String(encryptedFilename);
            const int skipCount = 12;
            decryptRC4Key = formMain.rsaEncryptor.Decrypt(encryptedFilenameBytes.Skip(skipCount).Reverse().ToArray(), false);
            return true;
        }
        catch (CryptographicException)
        {
            // try again with the complete key data
        }

        try
        {
            encryptedFilenameBytes = Convert.FromBase64String(encryptedFilename);
            decryptRC4Key = formMain.rsaEncryptor.Decrypt(encryptedFilenameBytes, false);
        }
        catch (CryptographicException ex)
        {
            MessageBox.Show(TraceConceptDefines.CRYPTO_DECRYPTRSA + Environment.NewLine + ex.Message, TraceConceptDefines.CRYPTO_ERROR_DECRYPT, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        return true;
    }

    /// <summary>
    /// RC4 on bytes in place: the first two loops build the 256-byte state from the key, and the
    /// last loop XORs each byte with the next keystream byte. The same call encrypts and decrypts.
    /// Only the first 256 key bytes are used, and an empty key throws DivideByZeroException.
    /// </summary>
    public void CryptUncryptRC4 (ref byte[] bytes, byte[] key)
    {
        byte[] S = new byte[256];
        byte[] K = new byte[256];
        byte temp;
        int i, j;

        for (i = 0; i < 256; i++) {
            S[i] = (byte)i;
            K[i] = key[i % key.GetLength(0)];
        }

        j = 0;
        for (i = 0; i < 256; i++) {
            j = (j + S[i] + K[i]) % 256;
            temp = S[i];
            S[i] = S[j];
            S[j] = temp;
        }

        i = j = 0;
        for (int x = 0; x < bytes.GetLength(0); x++) {
            i = (i + 1) % 256;
            j = (j + S[i]) % 256;
            temp = S[i];
            S[i] = S[j];
            S[j] = temp;
            int t = (S[i] + S[j]) % 256;
            bytes[x] ^= S[t];
        }
    }

    /// <summary>
    /// Decrypts with AES in CBC mode with PKCS7 padding, using decryptRC4Key as key and
    /// decryptAesKey as IV, and reads the result as text. A key or IV of the wrong length, or bad
    /// padding, throws a CryptographicException, which DecryptAesLine catches.
    /// </summary>
    public string DecryptStringFromBytesAes(byte[] cipherText)
    {
        string plaintext = null;

        using (Aes aes = Aes.Create()) {
            aes.Key = decryptRC4Key;
            aes.IV = decryptAesKey;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText)) {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }

    /// <summary>
    /// Returns an empty string for the V1 header line and for an empty payload, so the caller drops
    /// those lines. Lines without the data marker, with a payload that is not base64, or that fail
    /// to decrypt are returned unchanged. Otherwise the text before the first start marker and
    /// after the last end marker is kept around the decrypted UTF-8 payload.
    /// </summary>
    private string UncryptRC4Line(string line)
    {
        if (line.Contains(TraceConceptDefines.ENCRYPTION_HEADER_PART_1)) // header line, no trace data
        {
            return string.Empty;
        }
        if (!line.Contains(TraceConceptDefines.ENCRYPTION_DATA_PART_1))
        {
            return line;
        }

        byte[] encryptedMessageBytes;
        string encryptedMessage;
        string encryptedMessagePrefix;
        string encryptedMessageSuffix;
        // Regex group 1 is the payload between ENCRYPTION_DATA_PART_1 and ENCRYPTION_DATA_PART_2.
        encryptedMessage = Regex.Match(line, string.Format(TraceConceptDefines.ENCRYPTION_HEADER_REGEX_TEMPLATE, TraceConceptDefines.ENCRYPTION_DATA_PART_1, TraceConceptDefines.ENCRYPTION_DATA_PART_2)).Groups[1].Value;
        if (encryptedMessage == string.Empty)
        {
            return string.Empty;
        }
        
        try
        {
            encryptedMessageBytes = Convert.FromBase64String(encryptedMessage);
        }
        catch (Exception)
        {
            return line;
        }

        string uncryptedMessage;
        try
        {
            CryptUncryptRC4(ref encryptedMessageBytes, decryptRC4Key);
            uncryptedMessage = Encoding.UTF8.GetString(encryptedMessageBytes);
            var encryptedMessageStart = line.IndexOf(TraceConceptDefines.ENCRYPTION_DATA_PART_1);
            var encryptedMessageEnd = line.LastIndexOf(TraceConceptDefines.ENCRYPTION_DATA_PART_2) + TraceConceptDefines.ENCRYPTION_DATA_PART_2.Length;
            encryptedMessagePrefix = line.Substring(0, encryptedMessageStart);
            encryptedMessageSuffix = line.Substring(encryptedMessageEnd, line.Length - encryptedMessageEnd);
        }
        catch (Exception)
        {
            return line;
        }

        return encryptedMessagePrefix + uncryptedMessage + encryptedMessageSuffix;
    }

    /// <summary>
    /// Same as UncryptRC4Line for V2 files, with the AES header and data markers and AES
    /// decryption. If decryption throws, for example because of a wrong key, the line is shown
    /// still encrypted.
    /// </summary>
    private string DecryptAesLine(string line)
    {
        if (line.Contains(TraceConceptDefines.ENCRYPTION_HEADER_PART_3))
        {
            return string.Empty;
        }
        if (!line.Contains(TraceConceptDefines.ENCRYPTION_DATA_PART_3))
        {
            return line;
        }

        byte[] encryptedMessageBytes;
        string encryptedMessage;
        string encryptedMessagePrefix;
        string encryptedMessageSuffix;
        encryptedMessage = Regex.Match(line, string.Format(TraceConceptDefines.ENCRYPTION_HEADER_REGEX_TEMPLATE, TraceConceptDefines.ENCRYPTION_DATA_PART_3, TraceConceptDefines.ENCRYPTION_DATA_PART_4)).Groups[1].Value;
        if (encryptedMessage == string.Empty)
        {
            return string.Empty;
        }

        try
        {
            encryptedMessageBytes = Convert.FromBase64String(encryptedMessage);
        }
        catch (Exception)
        {
            return line;
        }

        string uncryptedMessage;
        try
        {
            uncryptedMessage = DecryptStringFromBytesAes(encryptedMessageBytes);
            var encryptedMessageStart = line.IndexOf(TraceConceptDefines.ENCRYPTION_DATA_PART_3);
            var encryptedMessageEnd = line.LastIndexOf(TraceConceptDefines.ENCRYPTION_DATA_PART_4) + TraceConceptDefines.ENCRYPTION_DATA_PART_4.Length;
            encryptedMessagePrefix = line.Substring(0, encryptedMessageStart);
            encryptedMessageSuffix = line.Substring(encryptedMessageEnd, line.Length - encryptedMessageEnd);
        }
        catch (Exception)
        {
            return line;
        }

        return encryptedMessagePrefix + uncryptedMessage + encryptedMessageSuffix;
    }

}
