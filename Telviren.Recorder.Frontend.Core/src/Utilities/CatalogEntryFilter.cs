/*
 * Combines filters so that an entry passes only if every added filter accepts it. Checking stops
 * at the first rejection, and with no filters every entry passes. Adds and checks share one lock,
 * so filters can be added while other threads check entries; child filters run with the lock held.
 */
using Telviren.SDK.Recorder.Interfaces;
using System.Collections.Generic;


namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public class CatalogEntryFilter : ICatalogEntryFilter
    {
        private List<ICatalogEntryFilter> _filters = new List<ICatalogEntryFilter>();
        private object _lock = new object();

        public bool Accept(ICatalogEntry entry)
        {
            lock (_lock)
            {
                foreach (var filter in _filters)
                {
                    if (!filter.Accept(entry))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void AddFilter(ICatalogEntryFilter filter)
        {
            lock (_lock)
            {
                _filters.Add(filter);
            }
        }

        public void AddFilter(IEnumerable<ICatalogEntryFilter> filters)
        {
            lock (_lock)
            {
                _filters.AddRange(filters);
            }
        }
    }
}
