/*
 * Holds a coordinate reference system code as text. It also offers lookups that run a search
 * through the shared CRSManager and return the Auth strings of the matches, with projected systems
 * listed before geographic ones.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Projections.CRSManager;
using Telviren.SDK.Projections.Data;
using System.ComponentModel;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [TypeConverter(typeof(PropertyEpsgTypeConverter))]
    public class PropertyEpsg
    {
        public string Value { get; set; }
        public override string ToString()
        {
            Search(Value);
            return Value;
        }

        public static List<string> Search(string needle)
        {
            var search = new Search(needle);

            Search(search);

            List<string> ret = new List<string>();

            foreach (ProjectedCoordinateSystem proj in search.Projected)
            {
                ret.Add(proj.Auth);
            }

            foreach (GeographicCoordinateSystem proj in search.Geographic)
            {
                ret.Add(proj.Auth);
            }

            return ret;
        }

        public static void Search(Search search)
        {
            // Exceptions from the manager are written to the console and not rethrown, so the
            // string overload still builds its list from whatever the search object holds.
            try
            {
                var manager = CRSManager.Instance;
                manager.Search(search);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
