/*
 * Starts the Windows Forms application only once a license granting the core module is found. Main
 * checks the license, shows LicenseForm once if that fails, checks again, and exits if the second
 * check also fails. CheckLicense reads the license file and turns read errors into a LicenseForm
 * prompt. ShowLicenseForm re-runs CheckLicense on Retry, so the two recurse until a file reads
 * cleanly or the user stops retrying.
 */
using Telviren.MovieMaker.Utils;
using System;
using System.IO;
using System.Windows.Forms;

namespace MovieMaker
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // A null license counts as invalid, as does one lacking the core module.
            if (!CheckValid(CheckLicense()))
            {
                // The license returned by this dialog is discarded, and the check below reads the
                // license again from scratch.
                ShowLicenseForm("Could not find license.");

                if (!CheckValid(CheckLicense()))
                {
                    return;
                }
            }
                
            Application.Run(new MainForm());
        }

        public static bool CheckValid(License license)
        {
            if (license == null)
            {
                return false;
            }

            return license.HasModule("Telviren.MovieMaker.Core");
        }

        public static Telviren.MovieMaker.Utils.License CheckLicense()
        {
            if (!LicenseReader.HasLicenseTool)
            {
                MessageBox.Show(string.Format("The license tool \"{0}\" hash does not match the expected value.", Path.GetFileNameWithoutExtension(LicenseReader.LicenseTool)), "License tool error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return null;
            }
            string licenseFilePath = Telviren.MovieMaker.Utils.License.FindLicenseFile();
            // A null path or a missing file returns null without a dialog, which leaves the prompt
            // to Main.
            if (licenseFilePath == null || !File.Exists(licenseFilePath))
            {
                return null;
            }

            try
            {
                var lic = LicenseReader.ReadLicenseFromFile(licenseFilePath);
                return lic;
            }
            catch (Telviren.MovieMaker.Utils.CorruptLicenseException exception)
            {
                // A hash is shown in Base64 for the licenser; otherwise the exception message is
                // appended. No path is passed, so a corrupt file is never deleted.
                return ShowLicenseForm("Your license file is corrupt. If you believe this to be erroneous, please contact the licenser using the information provided below." +
                         (exception.Hash != null ? Environment.NewLine + Environment.NewLine + "Please supply the licenser with the following error: " + Convert.ToBase64String(exception.Hash) + "." :
                         exception.Message + "."));
            }
            catch (Telviren.MovieMaker.Utils.ExpiredLicenseException exception)
            {
                return ShowLicenseForm(string.Format("Your license expired on {0:d}. Please renew your license with the licenser using the contact information provided below.", exception.ExpirationDate), licenseFilePath);
            }
            catch (InvalidMachineKeyException)
            {
                return ShowLicenseForm(string.Format("The license found is intended for use on another computer. Please contact the licenser using the information provided below in order to obtain a valid license for this computer. Be sure to provide the licenser with your current machine key. This key is displayed in the text box at the bottom of this window."), licenseFilePath);
            }
        }

        private static Telviren.MovieMaker.Utils.License ShowLicenseForm(string message)
        {
            return ShowLicenseForm(message, null);
        }

        private static Telviren.MovieMaker.Utils.License ShowLicenseForm(string message, string licenseFilePath)
        {
            var form = new LicenseForm(message);
            var result = form.ShowDialog();
            if (result == DialogResult.Retry && !string.IsNullOrEmpty(form.NewLicenseFilePath))
            {
                // The old file is deleted only when a path was given, the chosen file resolves to
                // a different full path (compared case-insensitively), and the old file still
                // exists, so reselecting the same file keeps it.
                if (!string.IsNullOrEmpty(licenseFilePath) && !Path.GetFullPath(form.NewLicenseFilePath).Equals(Path.GetFullPath(licenseFilePath), StringComparison.OrdinalIgnoreCase) && File.Exists(licenseFilePath))
                {
                    File.Delete(licenseFilePath);
                }
                return CheckLicense();
            }
            return null;
        }
    }

}
