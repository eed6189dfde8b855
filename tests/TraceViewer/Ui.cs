using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.TraceViewer
{
    /// <summary>
    /// Runs the viewer's windows on one thread with a message loop, as the program does, and
    /// answers the modal dialogs they open the way a user would.
    /// </summary>
    internal static class Ui
    {
        private static readonly Control invoker;
        private static readonly List<string> unexpectedDialogs = new List<string>();
        private static readonly List<System.Windows.Forms.Timer> answers = new List<System.Windows.Forms.Timer>();

        static Ui()
        {
            // the registry of the tests' own run, unless the caller gave one
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder("registry"));
            }

            ManualResetEvent ready = new ManualResetEvent(false);
            Control control = null;
            Thread thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            invoker = control;
        }

        public static string NewFolder(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "traceviewer-tests", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs the test's steps on the window thread. A dialog still open after 20 s is closed and
        /// fails the test.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            invoker.Invoke((MethodInvoker)delegate
            {
                unexpectedDialogs.Clear();
                System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer();
                watchdog.Interval = 20000;
                watchdog.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        unexpectedDialogs.Add(form.Text + ": " + MessageBoxText(form) + string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)));
                        form.Close();
                    }
                };
                watchdog.Start();
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    error = exception;
                }
                watchdog.Dispose();
                // answers whose dialog never came must not answer a later test's dialog
                answers.ForEach(timer => timer.Dispose());
                answers.Clear();
            });
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            Assert.Empty(unexpectedDialogs);
        }

        /// <summary>
        /// Answers the next dialog that matches once it is shown.
        /// </summary>
        public static void OnDialog(Func<Form, bool> match, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            answers.Add(timer);
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
                if (dialog == null)
                {
                    return;
                }
                timer.Dispose();
                answers.Remove(timer);
                try
                {
                    answer(dialog);
                }
                catch (Exception exception)
                {
                    unexpectedDialogs.Add(dialog.Text + ": answer failed: " + exception);
                    dialog.Close();
                }
            };
            timer.Start();
        }

        public static void OnDialog<T>(Action<T> answer) where T : Form
        {
            OnDialog(f => f is T, f => answer((T)f));
        }

        /// <summary>
        /// Types the path into the next file dialog and confirms it.
        /// </summary>
        public static void ChooseFile(string path)
        {
            OnDialog(f => f.GetType().FullName.Contains("DialogForm"), f =>
            {
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                f.AcceptButton.PerformClick();
            });
        }

        /// <summary>
        /// Closes the next message box and hands over its text.
        /// </summary>
        public static void OnMessageBox(Action<string> seen)
        {
            OnDialog(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                seen(MessageBoxText(f));
                f.Close();
            });
        }

        private static string MessageBoxText(Form form)
        {
            System.Reflection.FieldInfo field = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return field == null ? string.Empty : (string)field.GetValue(form);
        }

        /// <summary>
        /// Keeps the messages flowing until the condition holds, at most 20 s.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!condition() && stopwatch.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Types the text into the box letter by letter; Mono keeps a list entry selected when only
        /// the text is set, and raises no text change when the text equals a list entry.
        /// </summary>
        public static void Type(ComboBox comboBox, string text)
        {
            comboBox.SelectedIndex = -1;
            for (int length = 1; length <= text.Length; length++)
            {
                comboBox.Text = text.Substring(0, length);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
