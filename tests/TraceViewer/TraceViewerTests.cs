using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests.TraceViewer
{
    /// <summary>
    /// The viewer's jobs, each through the main window's menus as a user starts them.
    /// </summary>
    [Collection("TraceViewer")]
    public class TraceViewerJobTests
    {
        internal static void WithMainWindow(Action<FormMain> steps)
        {
            Ui.Run(() =>
            {
                FormMain formMain = new FormMain();
                try
                {
                    steps(formMain);
                }
                finally
                {
                    formMain.Dispose();
                }
            });
        }

        /// <summary>
        /// Opens the offline filter with plain text matching (no case, wildcard or regular
        /// expression boxes ticked) and no filter, replace or colour strings.
        /// </summary>
        internal static Form OpenPlainOfflineFilter(FormMain formMain)
        {
            formMain.offlineFilterToolStripMenuItem.PerformClick();
            Form formOfflineFilter = formMain.formOfflineFilter;
            foreach (string name in new[] { "checkBox_Include_MatchCase", "checkBox_Include_UseWildCards", "checkBox_Exclude_UseHardWildCards", "checkBox_Exclude_UseRegularExpressions" })
            {
                Ui.Find<CheckBox>(formOfflineFilter, name).Checked = false;
            }
            foreach (string name in new[] { "textBox_Include", "textBox_Exclude", "textBox_Replace", "textBox_ColorRed", "textBox_ColorGreen" })
            {
                Ui.Find<TextBox>(formOfflineFilter, name).Text = string.Empty;
            }
            return formOfflineFilter;
        }

        internal static TabPageTraceFile NewTextTab(FormMain formMain, string text)
        {
            formMain.newToolStripMenuItem.PerformClick();
            TabPageTraceFile tabPageTraceFile = formMain.GetSelectedTabPageTraceFile();
            tabPageTraceFile.richTextBox.Text = text;
            tabPageTraceFile.richTextBox.Select(0, 0);
            return tabPageTraceFile;
        }

        [Fact]
        public void FileTabOpensEditsAndSaves()
        {
            string folder = Ui.NewFolder("file");
            string file = Path.Combine(folder, "trace.txt");
            string copy = Path.Combine(folder, "copy.txt");
            File.WriteAllText(file, "first line\nsecond line\n");

            WithMainWindow(formMain =>
            {
                Ui.ChooseFile(file);
                formMain.openToolStripMenuItem.PerformClick();
                TabPageTraceFile tabPageTraceFile = formMain.GetSelectedTabPageTraceFile();
                Assert.Equal("trace.txt", tabPageTraceFile.Text);
                Assert.Equal(new[] { "first line", "second line", "" }, tabPageTraceFile.richTextBox.Lines);

                tabPageTraceFile.richTextBox.AppendText("third line");
                Assert.Equal("trace.txt" + TraceConceptDefines.UNSAVED_CHANGES_MARK, tabPageTraceFile.Text);
                formMain.saveToolStripMenuItem.PerformClick();
                Assert.Equal("trace.txt", tabPageTraceFile.Text);
                Assert.Contains("third line", File.ReadAllText(file));

                Ui.ChooseFile(copy);
                formMain.saveAsToolStripMenuItem.PerformClick();
                Assert.Equal("copy.txt", tabPageTraceFile.Text);
                Assert.Contains("third line", File.ReadAllText(copy));

                // the same file again selects its tab
                formMain.FileOpenStringArray(new[] { copy });
                Assert.Equal(1, formMain.tabControlClosable.TabCount);
                // the last tab closes while its text has the focus
                formMain.Show();
                tabPageTraceFile.richTextBox.Focus();
                formMain.closeToolStripMenuItem.PerformClick();
                Assert.Equal(0, formMain.tabControlClosable.TabCount);

                // a file whose text cannot be shown (only a byte order mark) opens as a new text,
                // so Save asks for a name and leaves the file as it was
                string unshown = Path.Combine(folder, "unshown.txt");
                File.WriteAllBytes(unshown, new byte[] { 0xEF, 0xBB, 0xBF });
                Ui.OnMessageBox(text => { });
                formMain.FileOpenStringArray(new[] { unshown });
                formMain.GetSelectedTabPageTraceFile().richTextBox.Text = "typed";
                Ui.ChooseFile(Path.Combine(folder, "typed.txt"));
                formMain.saveToolStripMenuItem.PerformClick();
                Assert.Equal(3, new FileInfo(unshown).Length);
            });
        }

        [Fact]
        public void PasteInsertsWhatWasCopiedAndNothingAfterACopyOfNothing()
        {
            string file = Path.Combine(Ui.NewFolder("paste"), "paste.txt");
            File.WriteAllText(file, "one\ntwo\n");

            WithMainWindow(formMain =>
            {
                formMain.FileOpenStringArray(new[] { file });
                TabPageTraceFile tabPageTraceFile = formMain.GetSelectedTabPageTraceFile();
                AdvRichTextBox richTextBox = tabPageTraceFile.richTextBox;
                // the editor's context menu pastes as Edit > Paste does
                ToolStripMenuItem contextPaste = (ToolStripMenuItem)typeof(TabPageTraceFile).GetField("pasteToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tabPageTraceFile);

                richTextBox.Select(richTextBox.TextLength, 0);
                formMain.copyToolStripMenuItem.PerformClick();
                formMain.pasteToolStripMenuItem.PerformClick();
                contextPaste.PerformClick();
                Assert.Equal("one\ntwo\n", richTextBox.Text);
                Assert.Equal("paste.txt", tabPageTraceFile.Text);

                richTextBox.Select(4, 3);
                formMain.copyToolStripMenuItem.PerformClick();
                richTextBox.Select(richTextBox.TextLength, 0);
                formMain.pasteToolStripMenuItem.PerformClick();
                richTextBox.Select(3, 0);
                contextPaste.PerformClick();
                Assert.Equal("onetwo\ntwo\ntwo", richTextBox.Text);
                Assert.Equal(6, richTextBox.SelectionStart);
            });
        }

        [Fact]
        public void AClickGivesTheFocusToATabOpenedAfterTheLastChangedTabWasClosed()
        {
            WithMainWindow(formMain =>
            {
                formMain.Show();
                NewTextTab(formMain, "changed").richTextBox.Focus();
                Ui.OnDialog(f => f.GetType().Name == "MessageBoxForm", f => f.Controls.OfType<Button>().Single(button => button.Text.Contains("No")).PerformClick());
                formMain.closeToolStripMenuItem.PerformClick();
                Assert.Equal(0, formMain.tabControlClosable.TabCount);

                AdvRichTextBox richTextBox = NewTextTab(formMain, string.Empty).richTextBox;
                // what a click with the left button does in Mono
                typeof(Control).GetMethod("Select", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool), typeof(bool) }, null).Invoke(richTextBox, new object[] { true, true });
                Assert.True(richTextBox.Focused);
            });
        }

        [Fact]
        public void FindAndFindNextSelectTheMatches()
        {
            WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = NewTextTab(formMain, "alpha one\nbeta\nalpha two\n");

                Ui.OnDialog<FormFind>(formFind =>
                {
                    Ui.Type(formFind.comboBoxFindWhat, "alpha");
                    formFind.AcceptButton.PerformClick();
                });
                formMain.findToolStripMenuItem.PerformClick();
                Assert.Equal(0, tabPageTraceFile.richTextBox.SelectionStart);
                Assert.Equal(5, tabPageTraceFile.richTextBox.SelectionLength);

                formMain.findNextToolStripMenuItem.PerformClick();
                Assert.Equal("alpha one\nbeta\n".Length, tabPageTraceFile.richTextBox.SelectionStart);

                formMain.findPreviousToolStripMenuItem.PerformClick();
                Assert.Equal(0, tabPageTraceFile.richTextBox.SelectionStart);
            });
        }

        [Fact]
        public void BookmarksJumpBetweenTheMarkedLines()
        {
            WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = NewTextTab(formMain, "zero\none\ntwo\nthree\n");
                AdvRichTextBox richTextBox = tabPageTraceFile.richTextBox;
                Func<int> caretLine = () => richTextBox.GetLineFromCharIndex(richTextBox.SelectionStart);

                foreach (int line in new[] { 0, 2 })
                {
                    richTextBox.Select(richTextBox.GetFirstCharIndexFromLine(line), 0);
                    formMain.toggleBookmarkToolStripMenuItem.PerformClick();
                }
                richTextBox.Select(richTextBox.GetFirstCharIndexFromLine(1), 0);

                formMain.nextBookmarkToolStripMenuItem.PerformClick();
                Assert.Equal(2, caretLine());
                formMain.nextBookmarkToolStripMenuItem.PerformClick();
                Assert.Equal(0, caretLine());
                formMain.previousBookmarkToolStripMenuItem.PerformClick();
                Assert.Equal(2, caretLine());

                // toggling again removes the mark
                formMain.toggleBookmarkToolStripMenuItem.PerformClick();
                formMain.nextBookmarkToolStripMenuItem.PerformClick();
                Assert.Equal(0, caretLine());
            });
        }

        [Fact]
        public void GoToLinePutsTheCaretOnThatLine()
        {
            WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = NewTextTab(formMain, "one\ntwo\nthree\nfour\n");

                Ui.OnDialog<FormGotoLine>(formGotoLine =>
                {
                    formGotoLine.Controls.OfType<TextBox>().Single().Text = "3";
                    formGotoLine.AcceptButton.PerformClick();
                });
                formMain.gotoLineToolStripMenuItem.PerformClick();

                Assert.Equal("one\ntwo\n".Length, tabPageTraceFile.richTextBox.SelectionStart);
            });
        }

        [Fact]
        public void FindInFilesListsMatchingLinesAndOpensThem()
        {
            string folder = Ui.NewFolder("findinfiles");
            string match = Path.Combine(folder, "match.txt");
            File.WriteAllText(match, "nothing\nthe needle is here\n");
            File.WriteAllText(Path.Combine(folder, "other.txt"), "no hit\n");
            File.WriteAllText(Path.Combine(folder, "skipped.log"), "needle\n");
            string tailFolder = Ui.NewFolder("findinfiles");
            string tail = Path.Combine(tailFolder, "tail.txt");
            File.WriteAllText(tail, "first\nlast nneedle");

            WithMainWindow(formMain =>
            {
                Ui.OnDialog<FormFind>(formFind =>
                {
                    Ui.Type(formFind.comboBoxFindWhat, "needle");
                    Ui.Type(Ui.Find<ComboBox>(formFind, "comboBoxFindIn"), "*.txt");
                    Ui.Type(Ui.Find<ComboBox>(formFind, "comboBoxFolder"), folder);
                    formFind.AcceptButton.PerformClick();
                });
                formMain.findInFilesToolStripMenuItem.PerformClick();
                Control results = formMain.tabPageFindInFiles.Controls[0];
                Ui.WaitFor(() => results.Text.Contains(string.Format(Mod_VersionInfo.numberOfMatches, 1)));
                Assert.False(formMain.splitContainerMain.Panel2Collapsed);
                Assert.Contains(match + Mod_VersionInfo.semiColon + "2" + Mod_VersionInfo.searchInFilesAfterPath + "the needle is here", results.Text);
                Assert.DoesNotContain("skipped.log", results.Text);

                formMain.nextFindInFilesResultToolStripMenuItem.PerformClick();
                TabPageTraceFile tabPageTraceFile = formMain.GetSelectedTabPageTraceFile();
                Assert.Equal(match, tabPageTraceFile.fileName);
                Assert.Equal(1, tabPageTraceFile.richTextBox.GetLineFromCharIndex(tabPageTraceFile.richTextBox.SelectionStart));

                // a second search in the same tab: a match after a repeated first letter, on a
                // last line without a line break, listed and opened
                Ui.OnDialog<FormFind>(formFind =>
                {
                    Ui.Type(formFind.comboBoxFindWhat, "needle");
                    Ui.Type(Ui.Find<ComboBox>(formFind, "comboBoxFolder"), tailFolder);
                    formFind.AcceptButton.PerformClick();
                });
                formMain.findInFilesToolStripMenuItem.PerformClick();
                Ui.WaitFor(() => results.Text.Contains(string.Format(Mod_VersionInfo.numberOfMatches, 1)));
                Assert.Contains(tail + Mod_VersionInfo.semiColon + "2" + Mod_VersionInfo.searchInFilesAfterPath + "last nneedle", results.Text);
                // the first step back after a search goes to the last result
                formMain.previousFindInFilesResultToolStripMenuItem.PerformClick();
                Assert.Equal(tail, formMain.GetSelectedTabPageTraceFile().fileName);
            });
        }

        [Fact]
        public void OfflineFilterKeepsIncludedLinesWithoutExcludedOnes()
        {
            WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = NewTextTab(formMain, "keep alpha\ndrop beta\nalpha and beta\nother\n");

                Form formOfflineFilter = OpenPlainOfflineFilter(formMain);
                Assert.True(formMain.IsOfflineFilterWindowRunning());
                Ui.Find<TextBox>(formOfflineFilter, "textBox_Include").Text = "alpha";
                Ui.Find<TextBox>(formOfflineFilter, "textBox_Exclude").Text = "beta";
                Ui.Find<Button>(formOfflineFilter, "button_OK").PerformClick();

                Assert.Equal(new[] { "keep alpha", "" }, tabPageTraceFile.richTextBox.Lines);

                // an incomplete regular expression is refused with a message and filters nothing
                string message = null;
                Ui.Find<CheckBox>(formOfflineFilter, "checkBox_Exclude_UseRegularExpressions").Checked = true;
                Ui.Find<TextBox>(formOfflineFilter, "textBox_Exclude").Text = "(keep";
                Ui.OnMessageBox(text => message = text);
                Ui.Find<Button>(formOfflineFilter, "button_OK").PerformClick();
                Assert.StartsWith(Mod_VersionInfo.regularExpression, message);
                Assert.Equal(new[] { "keep alpha", "" }, tabPageTraceFile.richTextBox.Lines);

                // an invalid replace line keeps the dialog open on Save and Close
                Ui.Find<TextBox>(formOfflineFilter, "textBox_Replace").Text = "no split character";
                Ui.OnMessageBox(text => message = text);
                Ui.Find<Button>(formOfflineFilter, "button_SaveAndClose").PerformClick();
                Assert.True(formMain.IsOfflineFilterWindowRunning());

                Ui.Find<TextBox>(formOfflineFilter, "textBox_Replace").Text = string.Empty;
                Ui.Find<Button>(formOfflineFilter, "button_SaveAndClose").PerformClick();
                Assert.False(formMain.IsOfflineFilterWindowRunning());
            });
        }

        [Fact]
        public void OfflineFilterColoursEachMatchingLine()
        {
            WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = NewTextTab(formMain, "INFO started\nERROR one\nDEBUG dropped\nINFO next\nERROR two\nINFO last\n");

                Form formOfflineFilter = OpenPlainOfflineFilter(formMain);
                Ui.Find<TextBox>(formOfflineFilter, "textBox_Include").Text = "INFO\nERROR";
                Ui.Find<TextBox>(formOfflineFilter, "textBox_ColorRed").Text = "ERROR";
                Ui.Find<TextBox>(formOfflineFilter, "textBox_ColorGreen").Text = "started";
                Ui.Find<Button>(formOfflineFilter, "button_OK").PerformClick();

                AdvRichTextBox richTextBox = tabPageTraceFile.richTextBox;
                Assert.Equal(new[] { "INFO started", "ERROR one", "INFO next", "ERROR two", "INFO last", "" }, richTextBox.Lines);
                Color plain = richTextBox.ForeColor;
                Color[] colours = { Color.Green, Color.Red, plain, Color.Red, plain };
                for (int line = 0; line < colours.Length; line++)
                {
                    richTextBox.Select(richTextBox.GetFirstCharIndexFromLine(line), richTextBox.Lines[line].Length);
                    Assert.Equal(colours[line].ToArgb(), richTextBox.SelectionColor.ToArgb());
                }
                Ui.Find<Button>(formOfflineFilter, "button_SaveAndClose").PerformClick();
            });
        }

        [Fact]
        public void CommonTraceFiltersPageScrollsToItsButtonsAtTheDefaultSize()
        {
            WithMainWindow(formMain =>
            {
                formMain.Show();
                formMain.commonTraceFiltersToolStripMenuItem.PerformClick();
                TabPage tabPage = formMain.tabControlClosable.SelectedTab;
                // scrolled to the end, as with the scroll bar
                tabPage.AutoScrollPosition = new Point(0, tabPage.DisplayRectangle.Height);
                foreach (string name in new[] { "editButton", "saveButton", "resetButton" })
                {
                    Button button = Ui.Find<Button>(tabPage, name);
                    Assert.True(tabPage.ClientRectangle.Contains(tabPage.RectangleToClient(button.RectangleToScreen(button.ClientRectangle))), name);
                }
            });
        }

        [Fact]
        public void CrashDumpAnalysisShowsTheEntriesOfTheDump()
        {
            string dump = Path.Combine(Ui.NewFolder("crashdump"), "memory.dmp");
            DateTime time = new DateTime(2026, 3, 4, 5, 6, 7, 890);
            using (BinaryWriter writer = new BinaryWriter(File.Create(dump)))
            {
                writer.Write(new byte[] { 0, 1, 2, 0xff });
                writer.Write(Encoding.ASCII.GetBytes(StaticTraceConcept.crashDumpBeginFunctionMarker + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + StaticTraceConcept.beginFunctionNameMarker + "WatchdogEntry#"));
                writer.Write((byte)3);
                writer.Write((uint)1);
                writer.Write(time.ToFileTime());
                writer.Write((byte)4);
                writer.Write(Encoding.ASCII.GetBytes("driver stopped"));
                writer.Write((byte)0);
                writer.Write(Encoding.ASCII.GetBytes(StaticTraceConcept.crashDumpBeginFunctionMarker + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + StaticTraceConcept.endFunctionNameMarker));
                writer.Write(new byte[200]);
            }

            WithMainWindow(formMain =>
            {
                Ui.ChooseFile(dump);
                formMain.crashDumpAnalysisToolStripMenuItem.PerformClick();

                string analysis = formMain.GetSelectedTabPageTraceFile().richTextBox.Text;
                Assert.Contains("WatchdogEntry", analysis);
                Assert.Contains(time.ToString(StaticTraceConcept.crashDumpTimeDateFormat) + "driver stopped", analysis);
            });
        }

        [Fact]
        public void ExportedTraceSettingsImportBack()
        {
            string file = Path.Combine(Ui.NewFolder("settings"), "settings." + OBDALIA.TextResources.ExportFileExtension());
            RegistryTraceConcept filterStore = new RegistryTraceConcept(Res.TraceToolGui, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Res.TraceFilter);
            filterStore.SetDWORDinRegistry(TraceConceptDefines.TC_INCLUDE_FILTER_ACTIVE, 1);
            filterStore.SetMultiStringValuesInRegistryWithModulePath(TraceConceptDefines.TC_INCLUDE_FILTER, new[] { "first filter", "second filter" }, 99);

            WithMainWindow(formMain =>
            {
                Ui.OnDialog<OBDALIA.FormExportTraceSettings>(formExport =>
                {
                    Ui.ChooseFile(file);
                    formExport.AcceptButton.PerformClick();
                });
                formMain.exportTraceSettingsToolStripMenuItem.PerformClick();
                Assert.True(File.Exists(file));

                filterStore.SetDWORDinRegistry(TraceConceptDefines.TC_INCLUDE_FILTER_ACTIVE, 0);
                filterStore.SetMultiStringValuesInRegistryWithModulePath(TraceConceptDefines.TC_INCLUDE_FILTER, new[] { "changed" }, 99);

                Ui.ChooseFile(file);
                Ui.OnDialog<FormImportTraceSettings>(formImport => formImport.AcceptButton.PerformClick());
                formMain.importTraceSettingsToolStripMenuItem.PerformClick();

                Assert.Equal(1u, filterStore.GetDWORDfromRegistry(TraceConceptDefines.TC_INCLUDE_FILTER_ACTIVE));
                Assert.Equal(new[] { "first filter", "second filter" }, filterStore.GetMultiStringValuesFromRegistryWithModulePath(TraceConceptDefines.TC_INCLUDE_FILTER));
                Assert.True(formMain.traceFilters.commonTraceFilter.includeFilterActive);
                Assert.Equal("first filter", formMain.traceFilters.commonTraceFilter.includeFilterArray[0]);
            });
        }

        [Fact]
        public void RunMenuAddsAnExecutableAndStartsIt()
        {
            string folder = Ui.NewFolder("run");
            string marker = Path.Combine(folder, "started");
            string menuName = "Touch " + Path.GetFileName(folder);

            WithMainWindow(formMain =>
            {
                Ui.OnDialog<FormChangeExecutableInRunMenu>(formChange =>
                {
                    Ui.Find<TextBox>(formChange, "textBoxMenuName").Text = menuName;
                    Ui.Find<TextBox>(formChange, "textBoxExecutablePath").Text = "/usr/bin/touch";
                    Ui.Find<TextBox>(formChange, "textBoxWorkingDir").Text = folder;
                    Ui.Find<TextBox>(formChange, "textBoxArguments").Text = "started";
                    formChange.AcceptButton.PerformClick();
                });
                formMain.addExecutableToolStripMenuItem.PerformClick();

                Func<ToolStripMenuItem> runMenuEntry = () => formMain.runToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().Single(item => string.Equals(item.Text, menuName, StringComparison.OrdinalIgnoreCase));
                ToolStripMenuItem executableItem = runMenuEntry();

                // the entry opens for editing in the same run, with what was stored
                string shownPath = null;
                Ui.OnDialog<FormChangeExecutableInRunMenu>(formChange =>
                {
                    shownPath = Ui.Find<TextBox>(formChange, "textBoxExecutablePath").Text;
                    formChange.CancelButton.PerformClick();
                });
                formMain.removeExecutableToolStripMenuItem.ShowDropDown();
                formMain.removeExecutableToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().First(item => item.Tag == executableItem).PerformClick();
                Assert.Equal("/usr/bin/touch", shownPath);

                runMenuEntry().PerformClick();
                Ui.WaitFor(() => File.Exists(marker));
            });

            // a new start builds the entry from the registry
            WithMainWindow(formMain =>
            {
                Assert.Contains(formMain.runToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>(), item => string.Equals(item.Text, menuName, StringComparison.OrdinalIgnoreCase));
            });
            Registry.LocalMachine.DeleteSubKeyTree(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN + menuName, false);
        }

        [Fact]
        public void ComponentFilterMasksStoreAHighMaskAfterAnInvalidValueIsFixed()
        {
            WithMainWindow(formMain =>
            {
                string message = null;
                DialogResult resultOfInvalidValue = DialogResult.None;
                Ui.OnDialog<FormComponentFilterMask>(formMask =>
                {
                    Ui.Find<TextBox>(formMask, "textBoxComp0Mask").Text = "0x80000000";
                    Ui.Find<TextBox>(formMask, "textBoxComp1Mask").Text = "0xzz";
                    Ui.OnMessageBox(text => message = text);
                    Ui.Find<Button>(formMask, "buttonOk").PerformClick();
                    resultOfInvalidValue = formMask.DialogResult;
                    Ui.Find<TextBox>(formMask, "textBoxComp1Mask").Text = "2";
                    Ui.OnMessageBox(text => { });
                    Ui.Find<Button>(formMask, "buttonOk").PerformClick();
                });
                formMain.componentFilterMaskToolStripMenuItem.PerformClick();
                Assert.Equal("The given value is incorrect... please fix it!", message);
                Assert.Equal(DialogResult.None, resultOfInvalidValue);

                // the dialog shows the stored masks again
                string[] shown = null;
                Ui.OnDialog<FormComponentFilterMask>(formMask =>
                {
                    shown = new[] { "textBoxComp0Mask", "textBoxComp1Mask" }.Select(name => Ui.Find<TextBox>(formMask, name).Text).ToArray();
                    formMask.CancelButton.PerformClick();
                });
                formMain.componentFilterMaskToolStripMenuItem.PerformClick();
                Assert.Equal(new[] { "0x80000000", "0x2" }, shown);
            });
            Registry.LocalMachine.DeleteSubKeyTree("Software\\Microsoft\\TestBench", false);
        }

        [Fact]
        public void EncryptedTraceFilesOfBothVersionsOpenDecrypted()
        {
            using (RSACryptoServiceProvider keyPair = new RSACryptoServiceProvider(1024))
            {
                string folder = Ui.NewFolder("decrypt");
                string fileV1 = EncryptedTraceFile.WriteV1(folder, keyPair, "module started", "level 2 reached");
                string fileV2 = EncryptedTraceFile.WriteV2(folder, keyPair, "module started", "level 2 reached");

                WithMainWindow(formMain =>
                {
                    formMain.rsaEncryptor = keyPair;

                    foreach (string file in new[] { fileV1, fileV2 })
                    {
                        formMain.FileOpenStringArray(new[] { file });
                        TabPageTraceFile tabPageTraceFile = formMain.GetSelectedTabPageTraceFile();
                        Assert.Equal(new[] { "12:00:01 module started", "12:00:02 plain line", "12:00:03 level 2 reached", "" }, tabPageTraceFile.richTextBox.Lines);
                        // decrypted text is not saved until the user does so
                        Assert.EndsWith(TraceConceptDefines.UNSAVED_CHANGES_MARK, tabPageTraceFile.Text);
                    }
                });
            }
        }

        [Fact]
        public void AddCommentPutsATimedLineAtTheCaret()
        {
            WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = NewTextTab(formMain, "first\nsecond\n");
                tabPageTraceFile.richTextBox.Select("first\n".Length + 2, 0);

                Ui.OnDialog<FormAddComment>(formAddComment =>
                {
                    Ui.Find<TextBox>(formAddComment, "textBoxAddComment").Text = "checked here";
                    formAddComment.AcceptButton.PerformClick();
                });
                formMain.addCommentToolStripMenuItem.PerformClick();

                string[] lines = tabPageTraceFile.richTextBox.Lines;
                Assert.Equal("first", lines[0]);
                Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d checked here$", lines[1]);
                Assert.Equal("second", lines[2]);
            });
        }

        [Fact]
        public void AddExternalTraceRegistersAModuleWhoseFolderIsFollowed()
        {
            string name = "ExternalTool" + Guid.NewGuid().ToString("N").Substring(0, 6);
            WithMainWindow(formMain =>
            {
                TraceConceptDefines.DIRECTORY_TRACE_PATH = Ui.NewFolder("external");
                Ui.OnDialog<FormAddExternalTrace>(formAddExternalTrace =>
                {
                    formAddExternalTrace.textBoxAddExternalTraceModuleName.Text = name;
                    formAddExternalTrace.AcceptButton.PerformClick();
                });
                formMain.addExternalTraceToolStripMenuItem.PerformClick();
                string folder = Path.Combine(TraceConceptDefines.DIRECTORY_TRACE_PATH, name);
                Assert.True(Directory.Exists(folder));
                File.WriteAllText(Path.Combine(folder, "external_1.log"), "external line\r\n");

                formMain.treeViewModules.SelectedNode = formMain.treeViewModules.Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == name);
                formMain.moduleOnlineTraceToolStripMenuItem.PerformClick();
                Assert.Contains("external line", formMain.GetSelectedTabPageTraceFile().richTextBox.Text);
            });
        }
    }

    /// <summary>
    /// Writes encrypted trace files the way a traced module does: the symmetric key goes RSA
    /// encrypted into the header line (behind a 12 byte blob header, byte order reversed), each
    /// trace text Base64 encoded between the data markers.
    /// </summary>
    internal static class EncryptedTraceFile
    {
        private static string KeyBlob(RSACryptoServiceProvider keyPair, byte[] key)
        {
            byte[] encrypted = keyPair.Encrypt(key, false);
            return Convert.ToBase64String(new byte[12].Concat(Enumerable.Reverse(encrypted)).ToArray());
        }

        private static string Lines(string first, string second, Func<string, string> encrypt)
        {
            return "12:00:01 " + encrypt(first) + "\n12:00:02 plain line\n12:00:03 " + encrypt(second) + "\n";
        }

        public static string WriteV1(string folder, RSACryptoServiceProvider keyPair, string first, string second)
        {
            byte[] key = Encoding.ASCII.GetBytes("0123456789abcdef");
            Func<string, string> encrypt = text =>
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                new Rc4().Crypt(ref bytes, key);
                return TraceConceptDefines.ENCRYPTION_DATA_PART_1 + Convert.ToBase64String(bytes) + TraceConceptDefines.ENCRYPTION_DATA_PART_2;
            };
            string file = Path.Combine(folder, "v1.txt");
            File.WriteAllText(file, TraceConceptDefines.ENCRYPTION_HEADER_PART_1 + KeyBlob(keyPair, key) + TraceConceptDefines.ENCRYPTION_HEADER_PART_2 + "\n" + Lines(first, second, encrypt));
            return file;
        }

        public static string WriteV2(string folder, RSACryptoServiceProvider keyPair, string first, string second, bool withIv = true)
        {
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.GenerateKey();
                aes.GenerateIV();
                Func<string, string> encrypt = text =>
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    byte[] encrypted = aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                    return TraceConceptDefines.ENCRYPTION_DATA_PART_3 + Convert.ToBase64String(encrypted) + TraceConceptDefines.ENCRYPTION_DATA_PART_4;
                };
                string file = Path.Combine(folder, withIv ? "v2.txt" : "v2-no-iv.txt");
                File.WriteAllText(file, TraceConceptDefines.ENCRYPTION_HEADER_PART_3 + KeyBlob(keyPair, aes.Key) + (withIv ? "@" + Convert.ToBase64String(aes.IV) : string.Empty) + TraceConceptDefines.ENCRYPTION_HEADER_PART_4 + "\n" + Lines(first, second, encrypt));
                return file;
            }
        }

        /// <summary>
        /// The module side's RC4 is the same stream cipher the tab decrypts with.
        /// </summary>
        private class Rc4
        {
            public void Crypt(ref byte[] bytes, byte[] key)
            {
                byte[] s = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
                int j = 0;
                for (int i = 0; i < 256; i++)
                {
                    j = (j + s[i] + key[i % key.Length]) % 256;
                    byte swap = s[i]; s[i] = s[j]; s[j] = swap;
                }
                int x = 0;
                j = 0;
                for (int n = 0; n < bytes.Length; n++)
                {
                    x = (x + 1) % 256;
                    j = (j + s[x]) % 256;
                    byte swap = s[x]; s[x] = s[j]; s[j] = swap;
                    bytes[n] ^= s[(s[x] + s[j]) % 256];
                }
            }
        }
    }
}
