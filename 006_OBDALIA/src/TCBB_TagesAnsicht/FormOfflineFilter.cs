/*
 * Edits a trace file's displayed text through five line filters that are stored in the registry:
 * include, exclude, replace, red and green. The constructor fills the text boxes from the registry
 * and splits the replace lines into source and destination arrays. OK saves and checks the boxes,
 * splits the replace lines again and runs applyAllFilters over the rich text box of the given
 * trace tab page. Each row passes the stages in order, a removed row skips the later stages, and a
 * colored row carries a marker prefix until the rebuilt text is colored span by span. The text as
 * it was when the dialog opened is kept so Undo and Cancel can put it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Resources;

namespace TCBB_TagesAnsicht
{
    /// <summary>
    /// Non-modal filter dialog that works on the rich text box of one TabPageTraceFile. Its pattern
    /// arrays are filled from the registry or the text boxes and are read by applyAllFilters.
    /// </summary>
    public class FormOfflineFilter : Form
    {
        /// <summary>
        /// The owner form; Save &amp; Close and Cancel set its formOfflineFilter reference to null
        /// before closing.
        /// </summary>
        public FormMain formMain;
        public TabPageTraceFile tabPageTraceFile;
        public RegistryTraceConcept registryTraceConcept;

        /// <summary>
        /// Raw replace lines read from the registry; only the constructor fills it, and the filter
        /// pass uses the split source and destination arrays instead.
        /// </summary>
        public string[] replaceStringArray;
        /// <summary>
        /// Parallel to replaceStringDestinationArray by index: entry i is the pattern and entry i
        /// of the other array is its replacement.
        /// </summary>
        public string[] replaceStringSourceArray;
        public string[] replaceStringDestinationArray;
        public string[] includeStringArray;
        public string[] excludeStringArray;
        public string[] colorRedStringArray;
        public string[] colorGreenStringArray;
        /// <summary>
        /// Set by every filter stage that alters a row; it gates both the rebuild of the text and
        /// Undo.
        /// </summary>
        private bool changesDoneInRichTextBox;
        /// <summary>
        /// Captured once in the constructor, so Undo returns to the text before the first OK, not
        /// the text before the latest one.
        /// </summary>
        private string oldRichTextBoxTextForUndo;
        /// <summary>
        /// Last regex built by FilterString_Check; the replace stage reuses it right after a
        /// successful check.
        /// </summary>
        private Regex regEx;
        private Match regExMatch;

        private IContainer components;
        private Button button_SaveAndClose;
        private Button button_OK;
        private Button button_Cancel;
        private TextBox textBox_Include;
        private TextBox textBox_Exclude;
        private TextBox textBox_Replace;
        private Label label_Include;
        private Label label_Exclude;
        private Label label_Replace;
        private Button button_Undo;
        private CheckBox checkBox_Include_MatchCase;
        private CheckBox checkBox_Include_UseWildCards;
        private CheckBox checkBox_Exclude_UseHardWildCards;
        private CheckBox checkBox_Exclude_UseRegularExpressions;
        private Label label_ColorRed;
        private Label label_ColorGreen;
        private TextBox textBox_ColorRed;
        private TextBox textBox_ColorGreen;

        /// <summary>
        /// Loads every filter list and option from the registry, shows the lists one entry per
        /// line, splits the replace lines and snapshots the trace text for Undo.
        /// </summary>
        public FormOfflineFilter(FormMain _formMain, TabPageTraceFile _tabPageTraceFile)
        {
            // The same variable goes to all four boolean reads by ref, so each read starts with
            // whatever the previous read left in it.
            bool boolResult = false;

            this.formMain = _formMain;
            this.tabPageTraceFile = _tabPageTraceFile;

            this.InitializeComponent();

            registryTraceConcept = new RegistryTraceConcept(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT_TEMP, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT);

            // A list that comes back null becomes an empty array, so the Length checks in
            // applyAllFilters need no null test.
            includeStringArray = RegistryTraceConcept.GetMultiStringValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_INCLUDE_ARRAY);
            if (includeStringArray != null)
            {
                foreach (string s in includeStringArray)
                {
                    textBox_Include.Text += s;
                    textBox_Include.Text += TraceConceptDefines.NewLine;
                }
            }
            else
            {
                includeStringArray = new string[0];
            }

            excludeStringArray = RegistryTraceConcept.GetMultiStringValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_EXCLUDE_ARRAY);
            if (excludeStringArray != null)
            {
                foreach (string s in excludeStringArray)
                {
                    textBox_Exclude.Text += s;
                    textBox_Exclude.Text += TraceConceptDefines.NewLine;
                }
            }
            else
            {
                excludeStringArray = new string[0];
            }

            replaceStringArray = RegistryTraceConcept.GetMultiStringValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_REPLACE_ARRAY);
            if (replaceStringArray != null)
            {
                foreach (string s in replaceStringArray)
                {
                    textBox_Replace.Text += s;
                    textBox_Replace.Text += TraceConceptDefines.NewLine;
                }
            }

            colorRedStringArray = RegistryTraceConcept.GetMultiStringValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_COLOR_RED_ARRAY);
            if (colorRedStringArray != null)
            {
                foreach (string s in colorRedStringArray)
                {
                    textBox_ColorRed.Text += s;
                    textBox_ColorRed.Text += TraceConceptDefines.NewLine;
                }
            }
            else
            {
                colorRedStringArray = new string[0];
            }
            colorGreenStringArray = RegistryTraceConcept.GetMultiStringValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_COLOR_GREEN_ARRAY);
            if (colorGreenStringArray != null)
            {
                foreach (string s in colorGreenStringArray)
                {
                    textBox_ColorGreen.Text += s;
                    textBox_ColorGreen.Text += TraceConceptDefines.NewLine;
                }
            }
            else
            {
                colorGreenStringArray = new string[0];
            }

            RegistryTraceConcept.GetSetBooleanValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_INCLUDE_MATCH_CASE, ref boolResult);
            checkBox_Include_MatchCase.Checked = boolResult;
            RegistryTraceConcept.GetSetBooleanValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_INCLUDE_USE_WILD_CARDS, ref boolResult);
            checkBox_Include_UseWildCards.Checked = boolResult;
            RegistryTraceConcept.GetSetBooleanValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_EXCLUDE_USE_HARD_WILD_CARDS, ref boolResult);
            checkBox_Exclude_UseHardWildCards.Checked = boolResult;
            RegistryTraceConcept.GetSetBooleanValuesFromRegistry(TraceConceptDefines.REGISTRY_STRING_EXCLUDE_USE_REGULAR_EXPRESSIONS, ref boolResult);
            checkBox_Exclude_UseRegularExpressions.Checked = boolResult;

            // Builds the source and destination arrays from the replace box just filled, so a
            // later OK has arrays even before the box is edited.
            this.ApplyFilterStringsFromTextBox();

            // Taken after the registry load and before any filtering, so this is the untouched
            // trace text.
            this.oldRichTextBoxTextForUndo = this.tabPageTraceFile.richTextBox.Text;
        }

        /// <summary>
        /// Saves the filters and closes without applying them to the trace text.
        /// </summary>
        private void Button_SaveAndClose_Click(object sender, EventArgs e)
        {
            // An invalid replace line keeps the dialog open, so the line can be mended and saved.
            if (!this.WriteFilterStringsToRegistry())
                return;
            // Cleared before Close so the owner form no longer points at a dialog that is closing.
            formMain.formOfflineFilter = null;
            Close();
        }

        /// <summary>
        /// Saves and checks the boxes, then applies all filters to the current trace text; each OK
        /// filters the result of the previous one.
        /// </summary>
        private void Button_OK_Click(object sender, EventArgs e)
        {
            if (!this.WriteFilterStringsToRegistry())
                return;

            // Runs only after the save succeeded, so every replace line it splits has passed
            // CheckReplaceString.
            this.ApplyFilterStringsFromTextBox();
            try
            {
                this.applyAllFilters();
            }
            catch (ArgumentException exp)
            {
                // An incomplete regular expression stops the filtering before the text is changed.
                MessageBox.Show(Mod_VersionInfo.regularExpression + exp.Message, TraceConceptDefines.TEXT_OfflineFilter_Error_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Bugfix #2321090 TCBB Complete Restart of Checking Types
            tabPageTraceFile.richTextBox.SelectionLength = 0;
            // Leaves the caret after the last character with nothing selected, instead of keeping
            // the last colored span selected.
            tabPageTraceFile.richTextBox.SelectionStart = tabPageTraceFile.richTextBox.Text.Length;
        }

        /// <summary>
        /// Restores the snapshot from the constructor; it does nothing when no stage has changed a
        /// row yet.
        /// </summary>
        private void Button_Undo_Click(object sender, EventArgs e)
        {
            if(this.changesDoneInRichTextBox)
            {
                Cursor.Current = Cursors.WaitCursor;
                // Assigning Text drops all coloring, and the lines below also paint the whole text
                // black.
                this.tabPageTraceFile.richTextBox.Text = this.oldRichTextBoxTextForUndo;
                this.tabPageTraceFile.richTextBox.SelectionStart = 0;
                this.tabPageTraceFile.richTextBox.SelectionLength = this.tabPageTraceFile.richTextBox.Text.Length;
                this.tabPageTraceFile.richTextBox.SelectionColor = Color.Black;

                // Bugfix #2321090 TCBB Complete Restart of Checking Types
                tabPageTraceFile.richTextBox.SelectionLength = 0;
                // Collapses the selection to the end, as after filtering.
                tabPageTraceFile.richTextBox.SelectionStart = this.tabPageTraceFile.richTextBox.Text.Length;
                Cursor.Current = Cursors.Default;

            }
        }

        /// <summary>
        /// Puts the original text back through Undo, then closes without saving; Escape reaches
        /// this too, because the form's CancelButton is button_Cancel.
        /// </summary>
        private void Button_Cancel_Click(object sender, EventArgs e)
        {
            Button_Undo_Click(null, null);
            formMain.formOfflineFilter = null;
            Close();
        }

        /// <summary>
        /// Stores each list with its empty lines removed and the four check boxes as 0 or 1 values.
        /// The include, exclude, red and green lists are written before the replace lines are
        /// checked, so a failed check has already stored those four lists but not the replace list
        /// or the options.
        /// </summary>
        private bool WriteFilterStringsToRegistry()
        {
            includeStringArray = RemoveEmptyRows(textBox_Include.Lines);
            RegistryTraceConcept.SetMultiStringValuesInRegistry(TraceConceptDefines.REGISTRY_STRING_INCLUDE_ARRAY, includeStringArray, 99);

            excludeStringArray = RemoveEmptyRows(textBox_Exclude.Lines);
            RegistryTraceConcept.SetMultiStringValuesInRegistry(TraceConceptDefines.REGISTRY_STRING_EXCLUDE_ARRAY, excludeStringArray, 99);

            colorRedStringArray = RemoveEmptyRows(textBox_ColorRed.Lines);
            RegistryTraceConcept.SetMultiStringValuesInRegistry(TraceConceptDefines.REGISTRY_STRING_COLOR_RED_ARRAY, colorRedStringArray, 99);

            colorGreenStringArray = RemoveEmptyRows(textBox_ColorGreen.Lines);
            RegistryTraceConcept.SetMultiStringValuesInRegistry(TraceConceptDefines.REGISTRY_STRING_COLOR_GREEN_ARRAY, colorGreenStringArray, 99);

            // Every replace line has to pass before any of them is written; the first bad line
            // shows a warning and stops the save.
            string[] replaceLines = RemoveEmptyRows(textBox_Replace.Lines);
            for (int i = 0; i < replaceLines.GetLength(0); i++)
            {
                if (!CheckReplaceString(replaceLines[i]))
                {
                    // Bugfix #2749090 TCBB: Fehler beim Ersetzen, Meldung überarbeiten
                    MessageBox.Show(TraceConceptDefines.TEXT_OfflineFilter_Error_Replace, TraceConceptDefines.TEXT_OfflineFilter_Error_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            RegistryTraceConcept.SetMultiStringValuesInRegistry(TraceConceptDefines.REGISTRY_STRING_REPLACE_ARRAY, replaceLines, 99);

            // Convert.ToUInt32 turns a checked box into 1 and an unchecked one into 0.
            RegistryTraceConcept.SetDWORDValuesFromRegistryStatic(TraceConceptDefines.REGISTRY_STRING_INCLUDE_MATCH_CASE, Convert.ToUInt32(checkBox_Include_MatchCase.Checked));
            RegistryTraceConcept.SetDWORDValuesFromRegistryStatic(TraceConceptDefines.REGISTRY_STRING_INCLUDE_USE_WILD_CARDS, Convert.ToUInt32(checkBox_Include_UseWildCards.Checked));
            RegistryTraceConcept.SetDWORDValuesFromRegistryStatic(TraceConceptDefines.REGISTRY_STRING_EXCLUDE_USE_REGULAR_EXPRESSIONS, Convert.ToUInt32(checkBox_Exclude_UseRegularExpressions.Checked));
            RegistryTraceConcept.SetDWORDValuesFromRegistryStatic(TraceConceptDefines.REGISTRY_STRING_EXCLUDE_USE_HARD_WILD_CARDS, Convert.ToUInt32(checkBox_Exclude_UseHardWildCards.Checked));

            return true;
        }

        /// <summary>
        /// Accepts a replace line only when it contains SPLIT_CHARACTER, does not start with it,
        /// splits on '@' into one or two parts, and has a non-empty first part. For example "a@b@c"
        /// splits into three parts and is rejected.
        /// </summary>
        private bool CheckReplaceString(string singleString)
        {
            if(!singleString.Contains(TraceConceptDefines.SPLIT_CHARACTER))
                return false;

            if (singleString.StartsWith(TraceConceptDefines.SPLIT_CHARACTER))
                return false;

            string[] tempStringArray = singleString.Split('@');
            if (tempStringArray.GetLength(0) != 1 && tempStringArray.GetLength(0) != 2)
                return false;

            if (tempStringArray[0].Length == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Splits each non-empty replace line on '@' into a pattern (part 0) and a replacement
        /// (part 1) at the same index of the two arrays. It reads the text box, not
        /// replaceStringArray.
        /// </summary>
        private void ApplyFilterStringsFromTextBox()
        {
            int index;
            string[] replaceLines = RemoveEmptyRows(textBox_Replace.Lines);
            replaceStringSourceArray = new string[replaceLines.GetLength(0)];
            replaceStringDestinationArray = new string[replaceLines.GetLength(0)];
            for (index = 0; index < replaceLines.GetLength(0); index++)
            {
                string[] tempStringArray = replaceLines[index].Split('@');
                replaceStringSourceArray[index] = tempStringArray[0];
                replaceStringDestinationArray[index] = tempStringArray[1];
            }
        }

        /// <summary>
        /// Copies the non-empty entries in order, counting in a first pass so the result array has
        /// the exact size. For example {"a", "", "b"} gives {"a", "b"}; a line of spaces has length
        /// above zero and is kept.
        /// </summary>
        private string[] RemoveEmptyRows(string[] _stringArray)
        {
            int counter = 0;

            for (int index = 0; index < _stringArray.GetLength(0); index++)
            {
                if (_stringArray[index].Length != 0)
                    counter++;
            }
            string[] tempStringArray = new string[counter];
            counter = 0;
            for (int index = 0; index < _stringArray.GetLength(0); index++)
            {
                if (_stringArray[index].Length != 0)
                {
                    tempStringArray[counter] = _stringArray[index];
                    counter++;
                }
            }
            return tempStringArray;
        }

        /// <summary>
        /// Builds a fresh regex for each check, so the check boxes as they are now apply, and
        /// stores it in regEx for the replace stage.
        /// </summary>
        private bool FilterString_Check(string textString, string filterString)
        {
            regEx = this.CreateRegEx(filterString);
            regExMatch = regEx.Match(textString);
            return regExMatch.Success;
        }

        /// <summary>
        /// Turns one filter line into a regex using the dialog's four check boxes, which apply to
        /// every list, not only to the list their names mention.
        /// </summary>
        private Regex CreateRegEx(string filterString)
        {
            Regex tempRegEx;
            string tempFilterString = filterString;

            // With regular expressions checked, the line is used as written and the wildcard
            // wrapping below is skipped.
            if (!checkBox_Exclude_UseRegularExpressions.Checked)
            {
                if (checkBox_Exclude_UseHardWildCards.Checked)
                {
                    // Only the two wildcard markers are rewritten; the rest of the line is not
                    // escaped, so other regex characters in it keep their regex meaning.
                    tempFilterString = tempFilterString.Replace(TraceConceptDefines.OFFLINE_FILTER_HARD_WILD_CARDS_STAR, TraceConceptDefines.REGEX_WILD_CARDS_STAR);
                    tempFilterString = tempFilterString.Replace(TraceConceptDefines.OFFLINE_FILTER_HARD_WILD_CARDS_QUESTION_MARK, TraceConceptDefines.REGEX_WILD_CARDS_QUESTION_MARK);
                }
                else
                {
                    // Without hard wildcards, every character is matched literally.
                    tempFilterString = Regex.Escape(tempFilterString);
                }

                // The wildcard box wraps the pattern in the line start and end format, so the
                // wildcards have to match the whole line.
                if (checkBox_Include_UseWildCards.Checked)
                {
                    // Inserts REGEX_WILD_CARDS_LINE_START and the pattern into the format string
                    // REGEX_WILD_CARDS_ENCLOSE_WITH_LINE_START_AND_END.
                    tempFilterString = string.Format(TraceConceptDefines.REGEX_WILD_CARDS_ENCLOSE_WITH_LINE_START_AND_END, TraceConceptDefines.REGEX_WILD_CARDS_LINE_START, tempFilterString);
                }
            }

            // The match-case box decides case: checked means a case-sensitive match,
            // unchecked means IgnoreCase.
            if (checkBox_Include_MatchCase.Checked)
            {
                // An invalid pattern throws ArgumentException here; Button_OK_Click catches it.
                tempRegEx = new Regex(tempFilterString);
            }
            else
            {
                tempRegEx = new Regex(tempFilterString, RegexOptions.IgnoreCase);
            }

            return tempRegEx;
        }

        /// <summary>
        /// Runs each row of the trace text through include, exclude, replace, red and green, then
        /// rebuilds the text from the kept rows and colors the marked rows. A stage runs only when
        /// its list has entries and its first entry is not STRING_EMPTY.
        /// </summary>
        private void applyAllFilters()
        {
            int patternIndex, rowIndex;
            string[] rowStringArray;
            StringBuilder outputString = new StringBuilder();
            ColorizationNumbers colorizationNumbers;
            List<ColorizationNumbers> colorizationNumbersArray = new List<ColorizationNumbers>();
            int currentIndex = 0;
            bool colorRedFound;

            Cursor.Current = Cursors.WaitCursor;
            // Lines gives an array of the rows; the stages change this array, and the text box is
            // set only once, from the rebuilt string.
            rowStringArray = tabPageTraceFile.richTextBox.Lines;
            for (rowIndex = 0; rowIndex < rowStringArray.Length; rowIndex++)
            {
                // Include keeps a row only when at least one pattern matches; if the loop ends
                // with patternIndex equal to the count, nothing matched and the row is marked for
                // removal.
                if ((includeStringArray.Length != 0) && (includeStringArray[0] != TraceConceptDefines.STRING_EMPTY))
                {
                    for (patternIndex = 0; patternIndex < includeStringArray.Length; patternIndex++)
                    {
                        if (this.FilterString_Check(rowStringArray[rowIndex], includeStringArray[patternIndex]))
                            break;
                    }
                    if (patternIndex == includeStringArray.Length)
                    {
                        rowStringArray[rowIndex] = TraceConceptDefines.REMOVE_LINE;
                        changesDoneInRichTextBox = true;
                        continue;
                    }
                }

                // Exclude marks a row for removal at the first pattern that matches it.
                if ((excludeStringArray.Length != 0) && (excludeStringArray[0] != TraceConceptDefines.STRING_EMPTY))
                {
                    for (patternIndex = 0; patternIndex < excludeStringArray.Length; patternIndex++)
                    {
                        if (this.FilterString_Check(rowStringArray[rowIndex], excludeStringArray[patternIndex]))
                        {
                            rowStringArray[rowIndex] = TraceConceptDefines.REMOVE_LINE;
                            changesDoneInRichTextBox = true;
                            break;
                        }
                    }
                    // A row marked for removal skips the later stages, as in the include stage.
                    if (patternIndex != excludeStringArray.Length)
                        continue;
                }

                // Every matching replace pattern is applied in list order, each to the row as the
                // previous ones left it. The replacement goes through Regex.Replace, so
                // substitutions such as $1 in it are expanded.
                if ((replaceStringSourceArray.Length != 0) && (replaceStringSourceArray[0] != TraceConceptDefines.STRING_EMPTY))
                {
                    for (patternIndex = 0; patternIndex < replaceStringSourceArray.Length; patternIndex++)
                    {
                        if (this.FilterString_Check(rowStringArray[rowIndex], replaceStringSourceArray[patternIndex]))
                        {
                            changesDoneInRichTextBox = true;
                            // regEx is the regex that FilterString_Check built for this same
                            // pattern on the line above, so the replace uses the same options as
                            // the match.
                            rowStringArray[rowIndex] = regEx.Replace(rowStringArray[rowIndex], replaceStringDestinationArray[patternIndex]);
                        }
                    }
                }

                colorRedFound = false;
                // Red wins: green is tried only when no red pattern matched, so a row gets at most
                // one color marker.
                if ((colorRedStringArray.Length != 0) && (colorRedStringArray[0] != TraceConceptDefines.STRING_EMPTY))
                {
                    for (patternIndex = 0; patternIndex < colorRedStringArray.Length; patternIndex++)
                    {
                        if (this.FilterString_Check(rowStringArray[rowIndex], colorRedStringArray[patternIndex]))
                        {
                            changesDoneInRichTextBox = true;
                            rowStringArray[rowIndex] = TraceConceptDefines.OFFLINE_FILTER_COLOR_RED + rowStringArray[rowIndex];
                            colorRedFound = true;
                            break;
                        }
                    }
                }

                if (!colorRedFound && (colorGreenStringArray.Length != 0) && (colorGreenStringArray[0] != TraceConceptDefines.STRING_EMPTY))
                {
                    for (patternIndex = 0; patternIndex < colorGreenStringArray.Length; patternIndex++)
                    {
                        if (this.FilterString_Check(rowStringArray[rowIndex], colorGreenStringArray[patternIndex]))
                        {
                            changesDoneInRichTextBox = true;
                            rowStringArray[rowIndex] = TraceConceptDefines.OFFLINE_FILTER_COLOR_GREEN + rowStringArray[rowIndex];
                            break;
                        }
                    }
                }
            }

            // Without any change the text box is left alone, keeping any coloring it has.
            if (changesDoneInRichTextBox)
            {
                for (rowIndex = 0; rowIndex < rowStringArray.Length; rowIndex++)
                {
                    if (rowStringArray[rowIndex] != TraceConceptDefines.REMOVE_LINE)
                    {
                        // The line break is added before the marker test, so each length below
                        // includes it.
                        rowStringArray[rowIndex] += TraceConceptDefines.NewLine;
                        // extrahandling for starting color colorGreenStringArray
                        if (!rowStringArray[rowIndex].StartsWith(TraceConceptDefines.OFFLINE_FILTER_COLOR_TAG_LENGTH_FIX))
                        {
                            outputString.Append(rowStringArray[rowIndex]);
                            currentIndex += rowStringArray[rowIndex].Length; // the row and its line break
                        }
                        else
                        {
                            // A marked row loses its marker and is recorded as a span: start at
                            // the current output offset, length without the line break.
                            colorizationNumbers = new ColorizationNumbers();
                            if (rowStringArray[rowIndex].StartsWith(TraceConceptDefines.OFFLINE_FILTER_COLOR_RED))
                            {
                                rowStringArray[rowIndex] = rowStringArray[rowIndex].Replace(TraceConceptDefines.OFFLINE_FILTER_COLOR_RED, TraceConceptDefines.STRING_EMPTY);
                                colorizationNumbers.color = Color.Red;
                                // With "\n" breaks, a plain row "abc" adds 4 to currentIndex, so a
                                // following red row "xy" starts at 4 with length 2.
                                colorizationNumbers.selectionStart = currentIndex;
                                colorizationNumbers.selectionLength = rowStringArray[rowIndex].Length - 1; // because rowStringArray was the rowStringArray[rowIndex] + "\n"
                                colorizationNumbersArray.Add(colorizationNumbers);

                                outputString.Append(rowStringArray[rowIndex]);
                                currentIndex += rowStringArray[rowIndex].Length; // the row and its line break
                            }
                            else
                            {
                                rowStringArray[rowIndex] = rowStringArray[rowIndex].Replace(TraceConceptDefines.OFFLINE_FILTER_COLOR_GREEN, TraceConceptDefines.STRING_EMPTY);

                                colorizationNumbers.color = Color.Green;
                                colorizationNumbers.selectionStart = currentIndex;
                                colorizationNumbers.selectionLength = rowStringArray[rowIndex].Length - 1; // because rowStringArray was the rowStringArray[rowIndex] + "\n"
                                colorizationNumbersArray.Add(colorizationNumbers);

                                outputString.Append(rowStringArray[rowIndex]);
                                currentIndex += rowStringArray[rowIndex].Length; // the row and its line break
                            }
                        }
                    }
                }
                // The text is set before any coloring, because assigning Text discards colors; the
                // spans then index into this new text.
                tabPageTraceFile.richTextBox.Text = outputString.ToString();

                // Bugfix #2827748 TCBB: StackOverflowException (Reason is OutOfMemoryException)
                if (colorizationNumbersArray.Count > 5000)
                {
                    // Divides by 300, rounds down to a multiple of 10, then adds 10. For example
                    // 9000 spans give 30, then 30, then 40 seconds; 25000 give 83, then 80, then
                    // 90, plus 20 for being over 20000, so 110.
                    int estimatedSeconds = ((colorizationNumbersArray.Count / 300) / 10 * 10) + 10;
                    if(colorizationNumbersArray.Count > 20000)
                        estimatedSeconds += 20;

                    if (MessageBox.Show(TranslationDefines.TEXT_ColorFilter_Warning1 + colorizationNumbersArray.Count.ToString() + TranslationDefines.TEXT_ColorFilter_Warning2 + estimatedSeconds.ToString() + TranslationDefines.TEXT_ColorFilter_Warning3, TranslationDefines.TEXT_Filters_ColorBasedFiltering, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        Cursor.Current = Cursors.Default;
                        return;
                    }
                }

                // Each span is colored by selecting it and setting SelectionColor, one selection
                // per span.
                foreach (ColorizationNumbers colorizationStep in colorizationNumbersArray)
                {
                    tabPageTraceFile.richTextBox.SelectionStart = colorizationStep.selectionStart;
                    tabPageTraceFile.richTextBox.SelectionLength = colorizationStep.selectionLength;
                    tabPageTraceFile.richTextBox.SelectionColor = colorizationStep.color;
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Searches the trace text from _selectionStart. On a hit it moves the two refs to the
        /// start of the hit's line and the start of the next line; when there is no hit it returns
        /// false and leaves them unchanged.
        /// </summary>
        private bool FindString(string inputString, ref int _selectionStart, ref int _selectionEnd, RichTextBoxFinds arguments)
        {
            int currentPosition;
            int rowIndex;

            currentPosition = tabPageTraceFile.richTextBox.Find(inputString, _selectionStart, arguments);
            if (currentPosition == -1)
                return false;

            rowIndex = tabPageTraceFile.richTextBox.GetLineFromCharIndex(currentPosition);
            _selectionStart = tabPageTraceFile.richTextBox.GetFirstCharIndexFromLine(rowIndex);
            _selectionEnd = tabPageTraceFile.richTextBox.GetFirstCharIndexFromLine(rowIndex + 1);

            return true;
        }

        // Bugfix #2889242 TCBB: Keys-Mapping hinsichtlich Alt- und Strg-Keys überarbeiten
        private void KeyDownControlHandling(object sender, KeyEventArgs e)
        {
            // Plain F1 opens the filters help topic; the form gets the key before its controls
            // because KeyPreview is set in InitializeComponent.
            if ((e.KeyCode.ToString() == TraceConceptDefines.WIN_KEY_F1) && !e.Control && !e.Shift && !e.Alt)
            {
                Help.ShowHelp(this, formMain.helpProvider.HelpNamespace, HelpNavigator.Topic, TraceConceptDefines.TRACE_CONCEPT_DESKTOP_MANUAL_LINK_FILTERS);
                return;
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

        /// <summary>
        /// Creates and places the controls and wires the button clicks and the key handler. The
        /// form has no control box, so it closes only through Save &amp; Close, Cancel or Escape.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormOfflineFilter));
            this.button_SaveAndClose = new Button();
            this.button_OK = new Button();
            this.button_Cancel = new Button();
            this.textBox_Include = new TextBox();
            this.textBox_Exclude = new TextBox();
            this.textBox_Replace = new TextBox();
            this.label_Include = new Label();
            this.label_Exclude = new Label();
            this.label_Replace = new Label();
            this.button_Undo = new Button();
            this.checkBox_Include_MatchCase = new CheckBox();
            this.checkBox_Include_UseWildCards = new CheckBox();
            this.checkBox_Exclude_UseHardWildCards = new CheckBox();
            this.checkBox_Exclude_UseRegularExpressions = new CheckBox();
            this.label_ColorRed = new Label();
            this.label_ColorGreen = new Label();
            this.textBox_ColorRed = new TextBox();
            this.textBox_ColorGreen = new TextBox();
            this.SuspendLayout();
            // 
            // button_SaveAndClose
            // 
            this.button_SaveAndClose.Location = new Point(37, 613);
            this.button_SaveAndClose.Name = "button_SaveAndClose";
            this.button_SaveAndClose.Size = new Size(89, 26);
            this.button_SaveAndClose.TabIndex = 14;
            this.button_SaveAndClose.Text = "";
            this.button_SaveAndClose.UseVisualStyleBackColor = true;
            this.button_SaveAndClose.Click += new EventHandler(this.Button_SaveAndClose_Click);
            // 
            // button_OK
            // 
            this.button_OK.Location = new Point(166, 613);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new Size(89, 26);
            this.button_OK.TabIndex = 15;
            this.button_OK.Text = "";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new EventHandler(this.Button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = DialogResult.Cancel;
            this.button_Cancel.Location = new Point(406, 614);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new Size(89, 26);
            this.button_Cancel.TabIndex = 17;
            this.button_Cancel.Text = "";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new EventHandler(this.Button_Cancel_Click);
            // 
            // textBox_Include
            // 
            this.textBox_Include.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox_Include.Location = new Point(14, 30);
            this.textBox_Include.Multiline = true;
            this.textBox_Include.Name = "textBox_Include";
            this.textBox_Include.ScrollBars = ScrollBars.Both;
            this.textBox_Include.Size = new Size(493, 100);
            this.textBox_Include.TabIndex = 1;
            this.textBox_Include.WordWrap = false;
            // 
            // textBox_Exclude
            // 
            this.textBox_Exclude.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox_Exclude.Location = new Point(14, 164);
            this.textBox_Exclude.Multiline = true;
            this.textBox_Exclude.Name = "textBox_Exclude";
            this.textBox_Exclude.ScrollBars = ScrollBars.Both;
            this.textBox_Exclude.Size = new Size(493, 100);
            this.textBox_Exclude.TabIndex = 3;
            this.textBox_Exclude.WordWrap = false;
            // 
            // textBox_Replace
            // 
            this.textBox_Replace.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox_Replace.Location = new Point(14, 298);
            this.textBox_Replace.Multiline = true;
            this.textBox_Replace.Name = "textBox_Replace";
            this.textBox_Replace.ScrollBars = ScrollBars.Both;
            this.textBox_Replace.Size = new Size(493, 100);
            this.textBox_Replace.TabIndex = 5;
            this.textBox_Replace.WordWrap = false;
            // 
            // label_Include
            // 
            this.label_Include.AutoSize = true;
            this.label_Include.Location = new Point(14, 10);
            this.label_Include.Name = "label_Include";
            this.label_Include.Size = new Size(203, 13);
            this.label_Include.TabIndex = 0;
            this.label_Include.Text = "";
            // 
            // label_Exclude
            // 
            this.label_Exclude.AutoSize = true;
            this.label_Exclude.Location = new Point(14, 144);
            this.label_Exclude.Name = "label_Exclude";
            this.label_Exclude.Size = new Size(209, 13);
            this.label_Exclude.TabIndex = 2;
            this.label_Exclude.Text = "";
            // 
            // label_Replace
            // 
            this.label_Replace.AutoSize = true;
            this.label_Replace.Location = new Point(14, 278);
            this.label_Replace.Name = "label_Replace";
            this.label_Replace.Size = new Size(375, 13);
            this.label_Replace.TabIndex = 4;
            this.label_Replace.Text = "";
            // 
            // button_Undo
            // 
            this.button_Undo.Location = new Point(276, 613);
            this.button_Undo.Name = "button_Undo";
            this.button_Undo.Size = new Size(89, 26);
            this.button_Undo.TabIndex = 16;
            this.button_Undo.Text = "";
            this.button_Undo.UseVisualStyleBackColor = true;
            this.button_Undo.Click += new EventHandler(this.Button_Undo_Click);
            // 
            // checkBox_Include_MatchCase
            // 
            this.checkBox_Include_MatchCase.AutoSize = true;
            this.checkBox_Include_MatchCase.Location = new Point(138, 575);
            this.checkBox_Include_MatchCase.Name = "checkBox_Include_MatchCase";
            this.checkBox_Include_MatchCase.Size = new Size(113, 17);
            this.checkBox_Include_MatchCase.TabIndex = 11;
            this.checkBox_Include_MatchCase.Text = "";
            this.checkBox_Include_MatchCase.UseVisualStyleBackColor = true;
            // 
            // checkBox_Include_UseWildCards
            // 
            this.checkBox_Include_UseWildCards.AutoSize = true;
            this.checkBox_Include_UseWildCards.Location = new Point(138, 555);
            this.checkBox_Include_UseWildCards.Name = "checkBox_Include_UseWildCards";
            this.checkBox_Include_UseWildCards.Size = new Size(82, 17);
            this.checkBox_Include_UseWildCards.TabIndex = 10;
            this.checkBox_Include_UseWildCards.Text = "";
            this.checkBox_Include_UseWildCards.UseVisualStyleBackColor = true;
            // 
            // checkBox_Exclude_UseHardWildCards
            // 
            this.checkBox_Exclude_UseHardWildCards.AutoSize = true;
            this.checkBox_Exclude_UseHardWildCards.Location = new Point(265, 555);
            this.checkBox_Exclude_UseHardWildCards.Name = "checkBox_Exclude_UseHardWildCards";
            this.checkBox_Exclude_UseHardWildCards.Size = new Size(114, 17);
            this.checkBox_Exclude_UseHardWildCards.TabIndex = 12;
            this.checkBox_Exclude_UseHardWildCards.Text = "";
            this.checkBox_Exclude_UseHardWildCards.UseVisualStyleBackColor = true;
            // 
            // checkBox_Exclude_UseRegularExpressions
            // 
            this.checkBox_Exclude_UseRegularExpressions.AutoSize = true;
            this.checkBox_Exclude_UseRegularExpressions.Location = new Point(265, 575);
            this.checkBox_Exclude_UseRegularExpressions.Name = "checkBox_Exclude_UseRegularExpressions";
            this.checkBox_Exclude_UseRegularExpressions.Size = new Size(138, 17);
            this.checkBox_Exclude_UseRegularExpressions.TabIndex = 13;
            this.checkBox_Exclude_UseRegularExpressions.Text = "";
            this.checkBox_Exclude_UseRegularExpressions.UseVisualStyleBackColor = true;
            // 
            // label_ColorRed
            // 
            this.label_ColorRed.AutoSize = true;
            this.label_ColorRed.Location = new Point(14, 412);
            this.label_ColorRed.Name = "label_ColorRed";
            this.label_ColorRed.Size = new Size(216, 13);
            this.label_ColorRed.TabIndex = 6;
            this.label_ColorRed.Text = "";
            // 
            // label_ColorGreen
            // 
            this.label_ColorGreen.AutoSize = true;
            this.label_ColorGreen.Location = new Point(269, 412);
            this.label_ColorGreen.Name = "label_ColorGreen";
            this.label_ColorGreen.Size = new Size(228, 13);
            this.label_ColorGreen.TabIndex = 8;
            this.label_ColorGreen.Text = "";
            // 
            // textBox_ColorRed
            // 
            this.textBox_ColorRed.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox_ColorRed.ForeColor = Color.Red;
            this.textBox_ColorRed.Location = new Point(14, 432);
            this.textBox_ColorRed.Multiline = true;
            this.textBox_ColorRed.Name = "textBox_ColorRed";
            this.textBox_ColorRed.ScrollBars = ScrollBars.Both;
            this.textBox_ColorRed.Size = new Size(239, 100);
            this.textBox_ColorRed.TabIndex = 7;
            this.textBox_ColorRed.WordWrap = false;
            // 
            // textBox_ColorGreen
            // 
            this.textBox_ColorGreen.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox_ColorGreen.ForeColor = Color.Green;
            this.textBox_ColorGreen.Location = new Point(268, 432);
            this.textBox_ColorGreen.Multiline = true;
            this.textBox_ColorGreen.Name = "textBox_ColorGreen";
            this.textBox_ColorGreen.ScrollBars = ScrollBars.Both;
            this.textBox_ColorGreen.Size = new Size(239, 100);
            this.textBox_ColorGreen.TabIndex = 9;
            this.textBox_ColorGreen.WordWrap = false;
            // 
            // FormOfflineFilter
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new Size(524, 655);
            this.ControlBox = false;
            this.Controls.Add(this.textBox_ColorGreen);
            this.Controls.Add(this.textBox_ColorRed);
            this.Controls.Add(this.label_ColorGreen);
            this.Controls.Add(this.label_ColorRed);
            this.Controls.Add(this.checkBox_Exclude_UseRegularExpressions);
            this.Controls.Add(this.checkBox_Exclude_UseHardWildCards);
            this.Controls.Add(this.checkBox_Include_UseWildCards);
            this.Controls.Add(this.checkBox_Include_MatchCase);
            this.Controls.Add(this.button_Undo);
            this.Controls.Add(this.label_Replace);
            this.Controls.Add(this.label_Exclude);
            this.Controls.Add(this.label_Include);
            this.Controls.Add(this.textBox_Replace);
            this.Controls.Add(this.textBox_Exclude);
            this.Controls.Add(this.textBox_Include);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_SaveAndClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOfflineFilter";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "";
            this.KeyDown += new KeyEventHandler(this.KeyDownControlHandling);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// One colored span in the rebuilt trace text, collected in the output pass and applied
        /// after the text is set.
        /// </summary>
        public struct ColorizationNumbers
        {
            public Color color;
            /// <summary>
            /// Offset into the rebuilt text where the row begins.
            /// </summary>
            public int selectionStart;
            /// <summary>
            /// Row length without its line break, so the break stays uncolored.
            /// </summary>
            public int selectionLength;
        }
    }
}
