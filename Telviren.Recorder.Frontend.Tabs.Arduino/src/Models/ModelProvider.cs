/*
 * Maps a type string to a new model, either given directly or taken from the first value under a
 * dictionary's "Type" key. "Trigger_1" yields a Trigger1 and anything else yields null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telviren.Recorder.Frontend.Tabs.Arduino.Models
{
    public static class ModelProvider
    {
        public static IArduinoModel Get(string type)
        {
            switch (type)
            {
                case "Trigger_1":
                    return new Trigger1();
            }

            return null;
        }

        internal static IArduinoModel Get(Dictionary<string, List<object>> dictionary)
        {
            if (dictionary.ContainsKey("Type"))
            {
                var t = dictionary["Type"].FirstOrDefault();

                // An empty list gives null from FirstOrDefault, which fails this check, so it ends
                // in null just like a missing key or a non-string value.
                if (t is string)
                {
                    var type = t as string;

                    return Get(type);
                }
            }
            return null;
        }
    }
}
