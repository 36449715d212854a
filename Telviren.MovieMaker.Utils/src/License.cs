using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// A license read and checked by <see cref="LicenseReader"/>: the modules it unlocks, for one
    /// computer, until its expiration date.
    /// </summary>
    public class License
    {
        public License(DateTime? expirationDate, string machineKey, IEnumerable<string> modules)
        {
            ExpirationDate = expirationDate;
            MachineKey = machineKey;
            Modules = modules.ToList();
        }

        public DateTime? ExpirationDate { get; private set; }

        public string MachineKey { get; private set; }

        public IEnumerable<string> Modules { get; private set; }

        /// <summary>
        /// Folder that holds the license file (*.lic), beside MovieMaker's settings.
        /// </summary>
        public static string LicenseDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Telviren View and Explore", "MovieMaker"); }
        }

        public bool HasModule(string module)
        {
            return Modules.Contains(module);
        }

        /// <summary>
        /// Returns the license file in <see cref="LicenseDirectory"/>, or null when there is none.
        /// </summary>
        public static string FindLicenseFile()
        {
            if (!Directory.Exists(LicenseDirectory))
            {
                return null;
            }
            return Directory.GetFiles(LicenseDirectory, "*.lic").OrderBy(x => x).FirstOrDefault();
        }
    }
}
