/*
 * Singleton that loads two lookups from embedded resource text: code to projected system name from
 * pcs, and short projection name to display name from MapProjectionNames. Both are exposed as live
 * dictionaries and through two TryGetValue overloads; CRSManager uses the string one to turn a
 * Proj4 name into a readable projection name. Bad lines and duplicate keys are caught and skipped,
 * so the first line for a key wins.
 */
using Telviren.SDK.Projections.Data;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telviren.SDK.Projections.CRSManager
{
    public class ProjectedManager
    {
        public static readonly ProjectedManager Instance = new ProjectedManager();
        Dictionary<int, string> _projections = new Dictionary<int, string>();
        Dictionary<string, string> _mapProjNames = new Dictionary<string, string>();

        private ProjectedManager()
        {
            ReadResources();
        }

        /// <summary>
        /// Both properties hand out the live dictionaries, so caller changes also change what
        /// TryGetValue returns.
        /// </summary>
        public Dictionary<int, string> Projected { get { return _projections; } }
        public Dictionary<string, string> MapProjectionNames { get { return _mapProjNames; } }

        #region Methods
        public bool TryGetValue(int code, out string name)
        {
            return _projections.TryGetValue(code, out name);
        }

        public bool TryGetValue(string shortname, out string mapProjectionName)
        {
            return _mapProjNames.TryGetValue(shortname, out mapProjectionName);
        }
        #endregion
        private void ReadResources()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            foreach (string s in (Resource1.pcs.Split('\n')))
            {
                String[] splits = s.Split(',');
                int key = 0;
                try
                {
                    // Same rules as the geographic loader: an int first field, quotes stripped
                    // from the second, short or duplicate lines skipped.
                    if (int.TryParse(splits[0], out key))
                        _projections.Add(key, splits[1].Replace("\"", ""));
                }
                catch (Exception)
                {
                }
            }

            foreach (string s in Resource1.MapProjectionNames.Split('\n'))
            {
                String[] splits = s.Split(',');
                // Lines with fewer than two fields are skipped. Key and value are kept as they
                // are, with no quote removal, unlike pcs lines.
                if (splits.Length < 2) continue;
                try
                {
                    _mapProjNames.Add(splits[0], splits[1]);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
