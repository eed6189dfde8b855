using DevExpress.XtraEditors;
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    public partial class AboutForm : BaseForm
    {
        /// <summary>
        /// Static, so the assembly attribute is read and parsed only once per process and shared by
        /// all instances.
        /// </summary>
        public static readonly string CopyRight = $"Copyright © {GetCopyrightYears()}, Siemens AG. All rights reserved.";

        public AboutForm() : base()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Returns only the year range, never the whole attribute text, and throws
        /// InvalidProgramException when the attribute is absent or blank.
        /// </summary>
        private static string GetCopyrightYears()
        {
            var copyrightAttributes =
            typeof(AboutForm).Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true) as AssemblyCopyrightAttribute[];
            var copyright = string.Empty;
            if (copyrightAttributes.Length > 0)
            {
                copyright = copyrightAttributes[0].Copyright;
            }
            else
            {
                throw new InvalidProgramException("AssemblyCopyrightAttribute: missing");
            }

            if (string.IsNullOrWhiteSpace(copyright))
            {
                throw new InvalidProgramException("AssemblyCopyrightAttribute: Copyright is empty");
            }

            // Matches four digits, optional spaces, a hyphen, optional spaces and four digits, so
            // text containing "2019 - 2023" yields "2019-2023" with the spaces dropped.
            Match years = Regex.Match(copyright, @"(\d\d\d\d)\s*-\s*(\d\d\d\d)");
            if (years.Groups.Count == 3)
            {
                return years.Groups[1].Value + "-" + years.Groups[2].Value;
            }
            else
            {
                throw new InvalidProgramException("AssemblyCopyrightAttribute: Copyright does not contain a format like (from year - to year)");
            }
        }

        private static string GetApplicationVersion()
        {
            string result;
            // A present registry key takes precedence over the assembly attributes for both
            // version and release.
            using (var key = Registry.LocalMachine.OpenSubKey(ApplicationConfiguration.RegistryKeyPathDebuggingAssistant))
            {
                if (key != null)
                {
                    result = key.GetValue("Version").ToString();
                }
                else
                {
                    var versionAttributes = typeof(AboutForm).Assembly.GetCustomAttributes(
                    typeof(AssemblyInformationalVersionAttribute), true) as AssemblyInformationalVersionAttribute[];
                    string versionNumber = null;
                    if (versionAttributes.Length > 0)
                    {
                        versionNumber = versionAttributes[0].InformationalVersion;
                    }
                    else
                    {
                        throw new InvalidProgramException("AssemblyInformationalVersionAttribute: missing");
                    }
                    result = versionNumber;
                }
            }
            return result;
        }

        private static string GetApplicationRelease()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(ApplicationConfiguration.RegistryKeyPathDebuggingAssistant))
            {
                if (key != null)
                {
                    return key.GetValue("Release").ToString();
                }
                else
                {
                    // Fallback when the registry key is missing, mirroring the
                    // informational-version fallback in GetApplicationVersion.
                    return IOHelper.GetAssemblyVersion();
                }
            }
        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            lblTitle.Text = "SMART LINE Assistant";
            // Centering runs after the text is set because the label's width depends on its text.
            FormHelper.CenterControlHorizontally(this, lblTitle);
            lblVersionText.Text = GetApplicationVersion();
            lblFileVersionText.Text = GetApplicationRelease();
            lblCopyRight.Text = CopyRight;
            FormHelper.CenterControlHorizontally(this, lblCopyRight);
        }
    }
}
