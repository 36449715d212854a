/*
 * Loads, once for the singleton, a map from numeric code to geographic system name out of the gcs
 * resource text. Each line is split on commas, and a line whose first field parses as an int adds
 * its second field with double quotes removed. TryGetValue is the only lookup.
 */
using Telviren.SDK.Projections.Data;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telviren.SDK.Projections.CRSManager
{
    public class GeographicManager
    {
        public static readonly GeographicManager Instance = new GeographicManager();

        Dictionary<int, string> _geo = new Dictionary<int, string>();
        private GeographicManager()
        {
            ReadResources();
        }

        #region Methods
        public bool TryGetValue(int code, out string name)
        {
            return _geo.TryGetValue(code, out name);
        }
        #endregion
        private void ReadResources()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            // A line with no second field throws on splits[1] and a repeated code throws on Add.
            // Both are swallowed, so the line is skipped and the first name for a code wins. Only
            // the second field is kept, so any text after another comma is dropped.
            foreach (string s in (Resource1.gcs.Split('\n')))
            {
                String[] splits = s.Split(',');
                int key = 0;
                try
                {
                    if (int.TryParse(splits[0], out key))
                        _geo.Add(key, splits[1].Replace("\"", ""));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
