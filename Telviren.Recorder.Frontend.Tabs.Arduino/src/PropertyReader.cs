/*
 * Reads the first value stored under a property name and converts it to int, string or bool,
 * returning false when the name is missing or its list is empty or starts with null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telviren.Recorder.Frontend.Tabs.Arduino
{
    public class PropertyReader
    {
        public static bool TryGetProperty(string name, Dictionary<string, List<object>> dictionary, out int prop)
        {
            prop = 0;
            if (dictionary.ContainsKey(name))
            {
                var ob = dictionary[name].FirstOrDefault();
                if (ob == null)
                {
                    return false;
                }
                // Parses the value's text, so "42" gives 42, while "4.2" fails and leaves 0.
                return int.TryParse(ob.ToString(), out prop);
            }
            return false;
        }

        public static bool TryGetProperty(string name, Dictionary<string, List<object>> dictionary, out string prop)
        {
            prop = "";
            if (dictionary.ContainsKey(name))
            {
                var ob = dictionary[name].FirstOrDefault();
                if (ob == null)
                {
                    return false;
                }
                // This is a direct cast, so a non-string value throws instead of returning false.
                prop = (string)ob;
                return true;
            }
            return false;
        }

        public static bool TryGetProperty(string name, Dictionary<string, List<object>> dictionary, out bool prop)
        {
            prop = false;
            if (dictionary.ContainsKey(name))
            {
                var ob = dictionary[name].FirstOrDefault();
                if (ob == null)
                {
                    return false;
                }
                // Only the text "1" counts as true; "0", "true" or anything else sets false, yet
                // the method still returns true.
                prop = ob.ToString().Equals("1");
                return true;
            }
            return false;
        }
    }
}
