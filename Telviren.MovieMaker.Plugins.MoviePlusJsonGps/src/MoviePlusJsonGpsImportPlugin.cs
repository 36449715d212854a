/*
 * Exports itself through MEF as an import plugin and yields a single new
 * MoviePlusJsonGpsImportMethod on each enumeration.
 */
using Telviren.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Telviren.MovieMaker.Plugins.MoviePlusJsonGps
{
    [Export(typeof(IImportPlugin))]
    public class MoviePlusJsonGpsImportPlugin : IImportPlugin
    {
        public IEnumerable<IImportMethod> GetImportMethods()
        {
            yield return new MoviePlusJsonGpsImportMethod();
        }
    }
}
