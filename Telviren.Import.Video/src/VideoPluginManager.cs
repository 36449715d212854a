using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Telviren.Interfaces;

namespace Telviren.Import.Video
{
    /// <summary>
    /// Finds the video importers ([Export(typeof(IVideoImporter))]) in the Telviren.Import.Video.*
    /// assemblies beside this one; each manager composes its own importers.
    /// </summary>
    public class VideoPluginManager : IDisposable
    {
        private readonly CompositionContainer _container;

        [ImportMany(typeof(IVideoImporter))]
        public IEnumerable<IVideoImporter> ImportPlugins { get; set; }

        public VideoPluginManager()
        {
            var folder = Path.GetDirectoryName(typeof(VideoPluginManager).Assembly.Location);
            _container = new CompositionContainer(new DirectoryCatalog(folder, "Telviren.Import.Video.*.dll"));
            _container.ComposeParts(this);
        }

        public void Dispose()
        {
            _container.Dispose();
        }
    }

    public class ImportMethodSelectedEventArgs : EventArgs
    {
        public IVideoImporter Importer { get; set; }
    }
}
