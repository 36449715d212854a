using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Telviren.SDK.Utils.InstalledPrograms
{
    /// <summary>
    /// Looks up installed programs by their display name in the registry's uninstall entries: the
    /// machine's (64-bit and 32-bit views) and the current user's. Every look-up reads the
    /// registry afresh, so installs made after Instance() are found.
    /// </summary>
    public class InstalledPrograms
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private static readonly InstalledPrograms _instance = new InstalledPrograms();

        private InstalledPrograms()
        {
        }

        public static InstalledPrograms Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Display names that contain name, ignoring case, each once, in registry order.
        /// </summary>
        public List<string> Search(string name)
        {
            return Entries()
                .Select(entry => entry.Key)
                .Where(displayName => displayName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The install location of the first entry with exactly this display name; an empty
        /// string when there is none or it names no location.
        /// </summary>
        public string InstallDir(string name)
        {
            return Entries()
                .Where(entry => entry.Key == name)
                .Select(entry => entry.Value)
                .FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// (display name, install location) of each uninstall entry that has a display name.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Entries()
        {
            var roots = new[]
            {
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64),
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32),
                RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default)
            };
            foreach (var root in roots)
            {
                using (root)
                using (var uninstall = root.OpenSubKey(UninstallKey))
                {
                    if (uninstall == null)
                    {
                        continue;
                    }
                    foreach (var subKeyName in uninstall.GetSubKeyNames())
                    {
                        using (var program = uninstall.OpenSubKey(subKeyName))
                        {
                            var displayName = program == null ? null : program.GetValue("DisplayName") as string;
                            if (!string.IsNullOrEmpty(displayName))
                            {
                                yield return new KeyValuePair<string, string>(displayName, program.GetValue("InstallLocation") as string);
                            }
                        }
                    }
                }
            }
        }
    }
}
