/*
 * Holds one process-wide container for the export and import plugins supplied through
 * CompositionManager. The static constructor creates the single instance and has
 * CompositionManager fill its ImportMany properties, so both lists are populated before Instance
 * is first read.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Telviren.Import.Cyclomedia;
using Telviren.Import.Ladybug;
using Telviren.Interfaces;

namespace MovieMaker
{
    public class PluginsManager: CompositionContainer
    {
        private static readonly PluginsManager _instance;
        public static PluginsManager Instance { get { return _instance; } }
        
        [ImportMany(typeof(IExportPlugin))]
        public IEnumerable<IExportPlugin> ExportPlugins { get; private set; }

        [ImportMany(typeof(IImportPlugin))]
        public IEnumerable<IImportPlugin> ImportPlugins { get; private set; }        

        static PluginsManager()
        {
            _instance = new PluginsManager();

            CompositionManager.Instance.ComposeParts(_instance);
        }

        /// <summary>
        /// Private, so Instance stays the only object.
        /// </summary>
        private PluginsManager()
        {
        }
    }
}
