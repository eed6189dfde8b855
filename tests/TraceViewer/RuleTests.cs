using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests.TraceViewer
{
    /// <summary>
    /// The rules and error paths the viewer's jobs rest on.
    /// </summary>
    [Collection("TraceViewer")]
    public class TraceViewerRuleTests
    {
        [Fact]
        public void EncryptedFilesOpenAsStoredWithoutKeyOrWithIncompleteHeader()
        {
            using (RSACryptoServiceProvider keyPair = new RSACryptoServiceProvider(1024))
            {
                string folder = Ui.NewFolder("stored");
                string fileV1 = EncryptedTraceFile.WriteV1(folder, keyPair, "module started", "level 2 reached");
                string fileNoIv = EncryptedTraceFile.WriteV2(folder, keyPair, "module started", "level 2 reached", false);

                TraceViewerJobTests.WithMainWindow(formMain =>
                {
                    // no security key: the file is shown as it is stored
                    formMain.FileOpenStringArray(new[] { fileV1 });
                    TabPageTraceFile tabPageTraceFile = formMain.GetSelectedTabPageTraceFile();
                    Assert.Equal(File.ReadAllText(fileV1), tabPageTraceFile.richTextBox.Text);
                    Assert.Equal("v1.txt", tabPageTraceFile.Text);

                    // a V2 header without its IV part is no encryption header
                    formMain.rsaEncryptor = keyPair;
                    formMain.FileOpenStringArray(new[] { fileNoIv });
                    Assert.Equal(File.ReadAllText(fileNoIv), formMain.GetSelectedTabPageTraceFile().richTextBox.Text);
                });
            }
        }

        [Fact]
        public void FindHonoursMatchCaseAndWholeWordAndReportsNoFurtherMatch()
        {
            TraceViewerJobTests.WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = TraceViewerJobTests.NewTextTab(formMain, "Alpha alphabet alpha\n");

                Ui.OnDialog<FormFind>(formFind =>
                {
                    Ui.Type(formFind.comboBoxFindWhat, "alpha");
                    Ui.Find<CheckBox>(formFind, "checkBoxMatchCase").Checked = true;
                    Ui.Find<CheckBox>(formFind, "checkBoxMatchWholeWordOnly").Checked = true;
                    formFind.AcceptButton.PerformClick();
                });
                formMain.findToolStripMenuItem.PerformClick();
                Assert.Equal("Alpha alphabet ".Length, tabPageTraceFile.richTextBox.SelectionStart);

                string message = null;
                Ui.OnMessageBox(text => message = text);
                formMain.findNextToolStripMenuItem.PerformClick();
                Assert.Equal(TraceConceptDefines.CAN_NOT_FIND + "alpha" + TraceConceptDefines.EDITOR_FIND_STRING_IN_EDITOR, message);
            });
        }

        [Fact]
        public void GoToLineKeepsAskingOnALineBelowOneAndCancelLeavesTheCaret()
        {
            TraceViewerJobTests.WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = TraceViewerJobTests.NewTextTab(formMain, "one\ntwo\n");
                tabPageTraceFile.richTextBox.Select(2, 0);
                int messages = 0;
                string[] lines = { "0", "x", null };
                int shown = 0;

                // each time the dialog shows, the next line, and Cancel after the refused ones
                Action<FormGotoLine> answer = null;
                answer = formGotoLine =>
                {
                    string line = lines[shown++];
                    if (line == null)
                    {
                        formGotoLine.CancelButton.PerformClick();
                        return;
                    }
                    Ui.OnMessageBox(text => messages++);
                    formGotoLine.Controls.OfType<TextBox>().Single().Text = line;
                    formGotoLine.AcceptButton.PerformClick();
                    Ui.OnDialog(answer);
                };
                Ui.OnDialog(answer);
                formMain.gotoLineToolStripMenuItem.PerformClick();

                Assert.Equal(3, shown);
                Assert.Equal(2, messages);
                Assert.Equal(0, formMain.lineNumber);
                Assert.Equal(2, tabPageTraceFile.richTextBox.SelectionStart);
            });
        }

        [Fact]
        public void OfflineFilterMatchesCaseOnlyWhenAsked()
        {
            TraceViewerJobTests.WithMainWindow(formMain =>
            {
                TabPageTraceFile tabPageTraceFile = TraceViewerJobTests.NewTextTab(formMain, "Alpha up\nalpha down\nother\n");
                Form formOfflineFilter = TraceViewerJobTests.OpenPlainOfflineFilter(formMain);
                Ui.Find<TextBox>(formOfflineFilter, "textBox_Include").Text = "alpha";
                Ui.Find<Button>(formOfflineFilter, "button_OK").PerformClick();
                Assert.Equal(new[] { "Alpha up", "alpha down", "" }, tabPageTraceFile.richTextBox.Lines);

                Ui.Find<CheckBox>(formOfflineFilter, "checkBox_Include_MatchCase").Checked = true;
                Ui.Find<Button>(formOfflineFilter, "button_OK").PerformClick();
                Assert.Equal(new[] { "alpha down", "" }, tabPageTraceFile.richTextBox.Lines);
                Ui.Find<Button>(formOfflineFilter, "button_SaveAndClose").PerformClick();
            });
        }

        [Fact]
        public void FindInFilesWholeWordIgnoresCaseUnlessAsked()
        {
            string folder = Ui.NewFolder("wholeword");
            File.WriteAllText(Path.Combine(folder, "trace.txt"), "Needle up\nneedles\na needle\n");

            TraceViewerJobTests.WithMainWindow(formMain =>
            {
                Ui.OnDialog<FormFind>(formFind =>
                {
                    Ui.Type(formFind.comboBoxFindWhat, "needle");
                    // the default file type searches every file
                    Ui.Find<ComboBox>(formFind, "comboBoxFindIn").SelectedIndex = 0;
                    Ui.Type(Ui.Find<ComboBox>(formFind, "comboBoxFolder"), folder);
                    Ui.Find<CheckBox>(formFind, "checkBoxMatchCase").Checked = false;
                    Ui.Find<CheckBox>(formFind, "checkBoxMatchWholeWordOnly").Checked = true;
                    formFind.AcceptButton.PerformClick();
                });
                formMain.findInFilesToolStripMenuItem.PerformClick();
                Control results = formMain.tabPageFindInFiles.Controls[0];
                Ui.WaitFor(() => results.Text.Contains(string.Format(Mod_VersionInfo.numberOfMatches, 2)));
                Assert.Contains(Mod_VersionInfo.semiColon + "1" + Mod_VersionInfo.searchInFilesAfterPath + "Needle up", results.Text);
                Assert.Contains(Mod_VersionInfo.semiColon + "3" + Mod_VersionInfo.searchInFilesAfterPath + "a needle", results.Text);
                Assert.DoesNotContain("needles", results.Text);
            });
        }

        [Fact]
        public void RunMenuRefusesANameInUseWhenAddingOrEditingEvenInOtherCaseOrWithAmpersand()
        {
            string menuName = "Tool " + Guid.NewGuid().ToString("N").Substring(0, 6);

            TraceViewerJobTests.WithMainWindow(formMain =>
            {
                string message = null;
                foreach (string name in new[] { menuName, "&" + menuName.ToUpperInvariant() })
                {
                    Ui.OnDialog<FormChangeExecutableInRunMenu>(formChange =>
                    {
                        Ui.Find<TextBox>(formChange, "textBoxMenuName").Text = name;
                        Ui.Find<TextBox>(formChange, "textBoxExecutablePath").Text = "/bin/true";
                        Ui.OnMessageBox(text => message = text);
                        formChange.AcceptButton.PerformClick();
                        if (formChange.Visible)
                        {
                            formChange.CancelButton.PerformClick();
                        }
                    });
                    formMain.addExecutableToolStripMenuItem.PerformClick();
                }

                Assert.Equal(TraceConceptDefines.Resources.MENU_NAME + "&" + menuName.ToUpperInvariant() + TraceConceptDefines.Resources.ALREADY_IN_USE, message);
                Assert.Single(formMain.runToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>(), item => item.Text.Replace("&", "").Equals(menuName, StringComparison.OrdinalIgnoreCase));

                // an entry edited to the name of another is refused too, and both stay as they were
                Ui.OnDialog<FormChangeExecutableInRunMenu>(formChange =>
                {
                    Ui.Find<TextBox>(formChange, "textBoxMenuName").Text = menuName + " 2";
                    Ui.Find<TextBox>(formChange, "textBoxExecutablePath").Text = "/bin/false";
                    formChange.AcceptButton.PerformClick();
                });
                formMain.addExecutableToolStripMenuItem.PerformClick();
                Ui.OnDialog<FormChangeExecutableInRunMenu>(formChange =>
                {
                    Ui.Find<TextBox>(formChange, "textBoxMenuName").Text = menuName;
                    Ui.OnMessageBox(text => message = text);
                    formChange.AcceptButton.PerformClick();
                    formChange.CancelButton.PerformClick();
                });
                formMain.removeExecutableToolStripMenuItem.ShowDropDown();
                formMain.removeExecutableToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().First(item => item.Text.Equals(menuName + " 2", StringComparison.OrdinalIgnoreCase)).PerformClick();
                Assert.Equal(TraceConceptDefines.Resources.MENU_NAME + menuName + TraceConceptDefines.Resources.ALREADY_IN_USE, message);
                Assert.Equal(new[] { "/bin/true", "/bin/false" }, new[] { menuName, menuName + " 2" }.Select(name => FormMain.GetExecutablesFromRegistry().Single(exe => exe.menuName.Equals(name, StringComparison.OrdinalIgnoreCase)).executablePath));
            });
            Registry.LocalMachine.DeleteSubKeyTree(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN + menuName, false);
            Registry.LocalMachine.DeleteSubKeyTree(TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + TraceConceptDefines.Resources.REGISTRY_PATH_TRACE_CONCEPT_RUN + menuName + " 2", false);
        }

        [Fact]
        public void ImportRefusesAFileWithDataBeforeAnySection()
        {
            string file = Path.Combine(Ui.NewFolder("import"), "broken.tcs");
            string body = TraceConceptDefines.TC_INCLUDE_FILTER_ACTIVE + (char)9650 + TraceConceptDefines.TC_INCLUDE_FILTER + (char)9650 + "written" + "\n";
            File.WriteAllText(file, "1.0.0.0\n" + new string(body.Select(c => (char)(c + 1)).ToArray()));
            RegistryTraceConcept filterStore = new RegistryTraceConcept(Res.TraceToolGui, TraceConceptDefines.REGISTRY_PATH_TRACE_CONCEPT + Res.TraceFilter);
            filterStore.SetMultiStringValuesInRegistryWithModulePath(TraceConceptDefines.TC_INCLUDE_FILTER, new[] { "kept" }, 99);

            TraceViewerJobTests.WithMainWindow(formMain =>
            {
                string message = null;
                Ui.ChooseFile(file);
                Ui.OnMessageBox(text => message = text);
                formMain.importTraceSettingsToolStripMenuItem.PerformClick();

                Assert.Equal(LanguageConsts.MESSAGE_ERROR_FILE_FORMAT, message);
                Assert.Equal(new[] { "kept" }, filterStore.GetMultiStringValuesFromRegistryWithModulePath(TraceConceptDefines.TC_INCLUDE_FILTER));
            });
        }
    }
}
