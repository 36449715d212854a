using System.Collections.Generic;
using System.IO;

namespace MovieMaker
{
    /// <summary>
    /// Remembers the user's last folders (key = value lines in one file) from one run to the next.
    /// </summary>
    public class SettingsMemory
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public SettingsMemory(string path)
        {
            _path = path;
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        _values[line.Substring(0, separator)] = line.Substring(separator + 1);
                    }
                }
            }
        }

        /// <summary>
        /// The value kept under the key, or an empty string.
        /// </summary>
        public string get(string key)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : "";
        }

        public void add(string key, string value)
        {
            _values[key] = value;
        }

        public void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var lines = new List<string>();
            foreach (var entry in _values)
            {
                lines.Add(entry.Key + "=" + entry.Value);
            }
            File.WriteAllLines(_path, lines);
        }
    }
}
