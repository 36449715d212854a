/*
 * Holds a name, key and value triple that the type converter displays by its key and stores as one
 * comma-joined string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [TypeConverter(typeof(KVPListTypeConverter))]
    public class KVPList
    {
        public virtual string Name { get; set; }
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }

        public override string ToString()
        {
            if (String.IsNullOrEmpty(Key))
                return "undefined";
            return Key;
        }

        public static KVPList DeserializeFromString(string serialized)
        {
            var ret = new KVPList();
            string[] split = serialized.Split(',');

            // Only exactly three comma-separated parts are accepted, so a part that itself
            // contains a comma makes the result null.
            if (split.Length != 3)
                return null;

            ret.Name = split[0];
            ret.Key = split[1];
            ret.Value = split[2];

            return ret;
        }

        public static string SerializeToString(KVPList deserialized)
        {
            // Name "a", key "b" and value "c" join to "a,b,c", the form DeserializeFromString
            // splits.
            return string.Join(",", new List<object> { deserialized.Name, deserialized.Key, deserialized.Value });
        }
    }
}
