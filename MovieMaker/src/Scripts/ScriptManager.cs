using System.Collections.Generic;
using System.ComponentModel.Composition;
using MovieMaker;
using Telviren.Interfaces.Scripts;

namespace Telviren.MovieMaker.Scripts
{
    /// <summary>
    /// The scripts (IScript exports) found by MEF in MovieMaker's folder, as the plug-ins are.
    /// </summary>
    public class ScriptManager : IScriptManager
    {
        [ImportMany(typeof(IScript))]
        public IEnumerable<IScript> Scripts { get; private set; }

        public ScriptManager()
        {
            CompositionManager.Instance.ComposeParts(this);
        }
    }
}
