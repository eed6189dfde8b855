using mb;
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// A result tab that searches files on a worker thread and lists every line with a match; each
/// listed line can be double-clicked to open that file at that line.
/// </summary>
public class TabPageFindInFiles : TabPage
{
  private FormMain          formMain;
  private FormFind          formFind;
  private RichTextBox       textBox;
  private List<FileInfo>    fileInfo;

  /// <summary>
  /// Only one search runs at a time; a new search stops the old thread first.
  /// </summary>
  System.Threading.Thread   findFilesThread;
  DelegateFillTextBox       delegateFillTextBox;

  /// <summary>
  /// These fields are written by the worker thread and read on the UI thread only after the search
  /// ends.
  /// </summary>
  int                       matchCount;
  StringBuilder             fileLine;
  int[]                     findWhatChar;

  /// <summary>
  /// Counts the result lines appended to the box: a search starts it at -1 for its header line and
  /// takes its final count line off, so it equals the number of the last result line.
  /// </summary>
  int                       resultLineCount;
  int                       selectedLine;

  public TabPageFindInFiles(FormMain _formMain)
  {
    formMain   = _formMain;
    formFind   = formMain.formFind;
    textBox    = new RichTextBox();
    textBox.Dock = DockStyle.Fill;
    textBox.Name = Mod_VersionInfo.richTextBox_Find;
    textBox.Font = new Font(Mod_VersionInfo.dockingWindowFont, 8, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
    textBox.WordWrap= false;
    textBox.ReadOnly = true;
    textBox.Multiline = true;
    textBox.ScrollBars = RichTextBoxScrollBars.Both;
    textBox.HideSelection = false;
    textBox.MouseDoubleClick += TextBox_DoubleClick;
    Text = Mod_VersionInfo.findResults;
    Controls.Add(textBox);

    delegateFillTextBox = new DelegateFillTextBox(FillFindInFilesInTextbox);
  }

  public bool Close()
  {
    StopFindInFilesThread();
    formMain.toolStripProgressBar.Visible = false;
    return true;
  }

  public void StopFindInFilesThread()
  {
    if (findFilesThread != null)
    {
      // Thread.Abort can end the search anywhere; the worker then still closes its open file.
      findFilesThread.Abort();
      findFilesThread.Join();
      findFilesThread = null;
    }
  }

  public void StartFindInFiles()
  {
    if (!ShowFormFind())
      return;
    StopFindInFilesThread();
    textBox.Clear();
    // The result lines of a new search are counted from the start; the header line appended first
    // is not one of them, so lines 1 to resultLineCount are the results listed so far.
    resultLineCount = -1;
    selectedLine  = 0;
    formMain.splitContainerMain.Panel2Collapsed = false;
    fileInfo = GetFileInfo();
    // No matching files means no thread starts and the progress bar stays hidden.
    if (fileInfo.Count == 0)
    {
      MessageBox.Show(Mod_VersionInfo.noValidFileType, Mod_VersionInfo.LocationMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      return;
    }
    formMain.toolStripProgressBar.Value   = 0;
    formMain.toolStripProgressBar.Step    = 1;
    // The bar takes one step per file, so its maximum is the file count.
    formMain.toolStripProgressBar.Maximum = fileInfo.Count;
    formMain.toolStripProgressBar.Visible = true;

    findFilesThread = new System.Threading.Thread(TraceCalThreadFindInFiles);
    findFilesThread.Priority = System.Threading.ThreadPriority.BelowNormal;
    findFilesThread.Start();
  }

  private void TraceCalThreadFindInFiles()
  {
    string                      line;
    object[]                    fillArgs = new object[2];
    int                         step;
    StringBuilder               findWhatString     = new StringBuilder();

    // Short pauses give the UI thread time to handle the dialog and box clearing before results
    // arrive.
    System.Threading.Thread.Sleep(100);

    // Make an array of integers
    if (formFind.bMatchCase)
    {
      findWhatString.Append(formFind.findWhat[formFind.findWhatIndex]);
    }
    else
    {
      findWhatString.Append(formFind.findWhat[formFind.findWhatIndex].ToLower());
    }

    // The search text is held as int codes so each byte read can be compared to it directly.
    findWhatChar = new int[findWhatString.Length];
    for (int i=0; i<findWhatString.Length; ++i)
      findWhatChar[i] = findWhatString[i];

    line           = Mod_VersionInfo.searchString + formFind.findWhat[formFind.findWhatIndex] + Mod_VersionInfo.searchInFiles;
    step = 1;
    fillArgs[0] = line;
    fillArgs[1] = step;

    // Step 1 here counts the header as a progress step as well.
    textBox.Invoke(delegateFillTextBox, fillArgs);
    System.Threading.Thread.Sleep(100);

    fileLine    = new StringBuilder(1024);
    matchCount  = 0;

    for (int i=0; i<fileInfo.Count; ++i)
    {
      TraceCalThreadFindInFilesParseFile(fileInfo[i].FullName);
      System.Threading.Thread.Sleep(0);
    }

    // Update line at end of file
    line = String.Format(Mod_VersionInfo.numberOfMatches, matchCount);
    step = 2;
    fillArgs[0] = line;
    fillArgs[1] = step;
    // The final count line is no result: it is taken off the line total before it is appended, so
    // once it shows, lines 1 to resultLineCount are the results.
    resultLineCount -= 1;
    textBox.Invoke(delegateFillTextBox, fillArgs);

  }

  /// <summary>
  /// Scans the file byte by byte, treating each byte as one char; multibyte UTF-8 text is therefore
  /// matched and shown as separate bytes.
  /// </summary>
  private void TraceCalThreadFindInFilesParseFile(String fullName)
  {
    int   currentCharacter,
          previousCharacter;
    FileStream file;

    bool  bStartAppend;
    bool  bReadNext;
    int   findWhatCharIndex;
    int   byteCount;
    int   lineNumber;
    object[] fillArgs = new object[2];
    int    step;
    String sLine;

    // Increment the progress bar
    step = 1;
    fillArgs[0] = null;
    fillArgs[1] = step;
    // A null line only advances the progress bar.
    textBox.Invoke(delegateFillTextBox, fillArgs);

    // Open the file read/write so even if the file is open by other applications, e.g. VECTOR CANape, the file can be opened
    try
    {
      file = File.Open(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }
    catch (Exception)
    {
      sLine = Mod_VersionInfo.errorOccurredAtOpen + fullName + Mod_VersionInfo.notOpened;
      step = 0;
      fillArgs[0] = sLine;
      fillArgs[1] = step;
      textBox.Invoke(delegateFillTextBox, fillArgs);
      return;
    }

    fileLine.Length          = 0;
    lineNumber               = 1;
    bStartAppend             = false;
    findWhatCharIndex        = 0;
    currentCharacter         = -1;
    byteCount                = 0;
    previousCharacter        = -1;
    bReadNext                = true;

    try
    {
      while(true)
      {
        if (bReadNext)
        {
          // Holds the byte before the current one, used to test a whole-word start.
          previousCharacter = currentCharacter;
          currentCharacter = file.ReadByte();
          byteCount++;
        }
        bReadNext = true;

        // Skip the UTF-8 byte order mark
        if (byteCount == 1 && currentCharacter == 239
            || byteCount == 2 && currentCharacter == 187
            || byteCount == 3 && currentCharacter == 191)
        {
          continue;
        }

        // end of File; a match on a last line without a line break is first listed as at a line end
        if (currentCharacter == -1 && !bStartAppend)
        {
          break;
        }
        else if (currentCharacter == 13) // '\r'
        {
          // CR is dropped so CRLF files number lines like LF files.
          continue;
        }
        else if (currentCharacter == 10 || currentCharacter == -1) // '\n', or the end of a last line with a match
        {
          // Only lines with a match are listed; the format must keep the path, line number and
          // marker that AnalyseFindInFilesResult parses on double-click.
          if (bStartAppend)
          {
            step = 0;

            sLine = String.Format(Mod_VersionInfo.findInFiles, fullName, lineNumber, fileLine.ToString());
            fillArgs[0] = sLine;
            fillArgs[1] = step;
            textBox.Invoke(delegateFillTextBox, fillArgs);
          }
          bStartAppend = false;
          fileLine.Length = 0;
          lineNumber++;
          findWhatCharIndex = 0;
          continue;
        }

        // Store the actual character for printing/appending into a string
        fileLine.Append((char)currentCharacter);

        // After a match the rest of the line is only stored
        if (bStartAppend)
        {
          continue;
        }

        // MATCH CASE CHECK // the :findWhatChar array ist always converted to lowercase, so the readed char has to be converted only if bMatchCase is disabled.
        if (!formFind.bMatchCase)
        {
          // Only ASCII A to Z are lowered, matching the ToLower search text for plain ASCII.
          if ((currentCharacter >= 65) && (currentCharacter <= 90))
          {
            currentCharacter = currentCharacter + 32;
          }
        }

        // compare the readed char with the char of the string to search for
        if (findWhatChar[findWhatCharIndex] != currentCharacter)
        {
          // A broken partial match is searched again from its second byte, so a match that begins
          // inside it is found; the byte before that start is the partial match's first one.
          if (findWhatCharIndex != 0)
          {
            file.Seek(-findWhatCharIndex, SeekOrigin.Current);
            fileLine.Length -= findWhatCharIndex;
            currentCharacter = findWhatChar[0];
          }
          findWhatCharIndex = 0;
          continue;
        }

        if (formFind.bMatchWholeWordOnly)
        {
          // At the first character of the searched string the previous character must not belong to a name
          if ((findWhatCharIndex == 0)                                   // first character occurrence
              && (   ((previousCharacter >= 48) && (previousCharacter <= 57))              // '0'-'9'
                  || ((previousCharacter >= 65) && (previousCharacter <= 90))              // 'A'-'Z'
                  || ((previousCharacter >= 97) && (previousCharacter <= 122))))           // 'a'-'z' // With readed char a valid object or function name character
          {
            continue;
          }
        }

        findWhatCharIndex ++;
        if (findWhatChar.GetLength(0) != findWhatCharIndex)
        {
          continue;
        }

        findWhatCharIndex     = 0;
        previousCharacter     = currentCharacter;
        // Looks ahead one byte to test the word end; bReadNext keeps that byte for the next pass so
        // it is still handled.
        currentCharacter      = file.ReadByte();
        // The character after the match is processed in the next pass
        bReadNext             = false;
        if (formFind.bMatchWholeWordOnly)
        {
          if (    ((currentCharacter >= 48) && (currentCharacter <= 57))              // '0'-'9'
               || ((currentCharacter >= 65) && (currentCharacter <= 90))              // 'A'-'Z'
               || ((currentCharacter >= 97) && (currentCharacter <= 122)))            // 'a'-'z' // With readed char a valid object or function name character
          {
            continue;
          }
        }
        bStartAppend = true;
        matchCount ++;


      } // End: read file
    }
    finally
    {
      // Closed also when the search is aborted or a read fails.
      file.Close();
    }
  }

  /// <summary>
  /// Runs on the UI thread. Step 1 advances the bar, step 2 hides it, step 0 only appends text.
  /// </summary>
  private void FillFindInFilesInTextbox(String line, int step)
  {
    // Increment progressBar
    if (step == 1)
      formMain.toolStripProgressBar.PerformStep();
    if (step == 2)
      formMain.toolStripProgressBar.Visible = false;

    if (line == null)
      return;

    textBox.AppendText(line);
    // Counts every appended line, including the error and header lines.
    resultLineCount ++;
}

  private bool ShowFormFind()
  {
    formFind.SetDialogToFindInFiles(true);
    // The dialog is shown again until an existing folder is given or it is cancelled.
    while (true)
    {
      if (formFind.ShowDialog() != DialogResult.OK)
        return false;
      if (Directory.Exists(formFind.folder[formFind.folderIndex]))
        break;
      MessageBox.Show(Mod_VersionInfo.folderNotFoundBegin + formFind.folder[formFind.folderIndex] + Mod_VersionInfo.folderNotFoundEnd, Mod_VersionInfo.FindMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
    return true;
  }

  private List<FileInfo> GetFileInfo()
  {
    // Split extensions into string for Getfiles(string) method
    String[] extensions      = formFind.fileTypes.Split(';');
    SearchOption searchOptions = formFind.bLookInSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
    DirectoryInfo di = new DirectoryInfo(formFind.folder[formFind.folderIndex]);
    List<FileInfo> foundFiles = new List<FileInfo>();

    // Find the files of the folder which match the different file extensions
    foreach (String extension in extensions)
    {
      try
      {
        // Each part of fileTypes is a file pattern; a file matching two patterns is listed twice.
        foreach (FileInfo foundFile in di.GetFiles(extension, searchOptions))
        {
          foundFiles.Add(foundFile);
        }
      }
      catch (Exception exp)
      {
        // A bad pattern shows a message and the other patterns still run.
        MessageBox.Show(Mod_VersionInfo.regularExpression+exp.Message, Mod_VersionInfo.LocationMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    return foundFiles;
  }


  void TextBox_DoubleClick(object sender, MouseEventArgs e)
  {
// Find out the line and collum selected by ClickCoordinate.
    int     lineNumber;
    string  selText;

    if (!SelectNewResultLine(-1))
      return;

    selText = AnalyseFindInFilesResult(textBox.SelectedText, out lineNumber);
    if (selText == null)
      return;

    TabPageTraceFile tabPageTraceFile = formMain.MakeNewTabPageTraceFile(selText, null, null);
    tabPageTraceFile.ScrollToLineNumber(lineNumber);
  }

  private bool SelectNewResultLine(int lineNumber)
  {
    int   firstCharOfLine,
          nextFirstCharOfLine;

    if (lineNumber == -1)
    {
      firstCharOfLine     = textBox.GetFirstCharIndexOfCurrentLine();
      lineNumber          = textBox.GetLineFromCharIndex(firstCharOfLine);
      // Line 0 is the header and lines past resultLineCount are not results, so such a click
      // restores the earlier selection.
      if ((lineNumber == 0) || (lineNumber > resultLineCount))
      {
        textBox.DeselectAll();
        if (selectedLine != 0)
        {
          SelectNewResultLine(selectedLine);
        }
        return false;
      }

      nextFirstCharOfLine = textBox.GetFirstCharIndexFromLine(lineNumber + 1);
      // The last text line has no next line to measure its end, so it cannot be selected.
      if (nextFirstCharOfLine == -1)
        return false;

      selectedLine = lineNumber;
      // The length minus 1 leaves out the line break.
      textBox.Select(firstCharOfLine, nextFirstCharOfLine - firstCharOfLine - 1);
      return true;
    }
    else
    {
      firstCharOfLine     = textBox.GetFirstCharIndexFromLine(lineNumber);
      nextFirstCharOfLine = textBox.GetFirstCharIndexFromLine(lineNumber + 1);
      textBox.Select(firstCharOfLine, nextFirstCharOfLine - firstCharOfLine - 1);
      textBox.ScrollToCaret();
      return true;
    }
  }


  private String AnalyseFindInFilesResult(String selText, out int lineNumber)
  {
    int index = 0;


    for (; index < selText.Length-1; index++)
    {
      // Searches for the two-char marker that ends the line number; without it the line is not a
      // result.
      if (selText.Substring(index, 2) == Mod_VersionInfo.searchInFilesAfterPath)
        break;
    }
    if (index == selText.Length-1)
    {
      lineNumber = 0;
      return null;
    }

    selText = selText.Remove(index);
    index   = selText.Length-1;

    // The path and line number are split at the last semicolon before the marker, so paths may
    // contain semicolons.
    for (; index >= 0; index--)
    {
      if (selText.Substring(index, 1) == Mod_VersionInfo.semiColon)
        break;
    }
    if (index == -1)
    {
      lineNumber = 0;
      return null;
    }
    // Throws if the text between the separators is not a number.
    lineNumber = Convert.ToInt32(selText.Substring(index + 1));
    selText = selText.Remove(index);

    return selText;
  }

  public void ShowNextFindInFiles(bool bNext)
  {
    string selText;
    int    lineNumber = 0;
    // With no results there is nothing to step through.
    if (resultLineCount <= 0)
      return;
    if (bNext)
    {
      // Stepping wraps around from the last result to the first and back.
      selectedLine++;
      if (selectedLine > resultLineCount)
      {
        selectedLine = 1;
      }
    }
    else
    {
      // From no selection (0) the first step back goes to the last result as well.
      selectedLine--;
      if (selectedLine <= 0)
      {
        selectedLine = resultLineCount;
      }
    }
    SelectNewResultLine(selectedLine);

    selText = AnalyseFindInFilesResult(textBox.SelectedText, out lineNumber);
    if (selText == null)
      return;
    TabPageTraceFile tabPageTraceFile = formMain.MakeNewTabPageTraceFile(selText, null, null);
    tabPageTraceFile.ScrollToLineNumber(lineNumber);
  }



}
