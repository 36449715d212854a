/*
 * Gathers stream info objects from plug-in factories that MEF discovers in the executing
 * assembly's folder when the builder is constructed. All and Directory first replace the shared
 * list of directories to search, then ask each factory in turn to build stream infos, passing this
 * builder so that SearchPath exposes those directories. New asks each factory for stream infos of
 * a given type at a file location. CreateToolStripItemGroups returns each factory's menu items as
 * a separate group.
 */
using Telviren;
using Telviren.Interfaces;
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Streams
{
    public class StreamInfoBuilder : IStreamInfoBuilder
    {
        /// <summary>
        /// Filled by ComposeParts in ImportFactories; if composition fails on a type load error, it
        /// stays empty.
        /// </summary>
        [ImportMany(typeof(Telviren.Interfaces.IStreamInfoFactory))]
        private List<IStreamInfoFactory> _streamInfoFactories = new List<IStreamInfoFactory>();
        /// <summary>
        /// Guards the reset and build in All.
        /// </summary>
        private object _lock = new object();
        private List<DirectoryInfo> _directoriesToSearch = new List<DirectoryInfo>();
        private IApplication _iapplication;


        public StreamInfoBuilder(IApplication app)
        {
            _iapplication = app;
            ImportFactories();
        }

        /// <summary>
        /// Lazy: factories are queried only as the caller enumerates, one group per factory in
        /// import order.
        /// </summary>
        public IEnumerable<List<ToolStripItem>> CreateToolStripItemGroups()
        {
            foreach (var factory in _streamInfoFactories)
            {
                var items = factory.CreateToolStripItems();
                foreach (var p in items)
                {
                    // The Tag lets the click handler find the factory that owns the item.
                    p.Tag = factory;
                }
                
                yield return items.ToList();
            }
            
        }
        /// <summary>
        /// Each recording path of the application becomes one search directory, replacing any
        /// earlier set.
        /// </summary>
        public IEnumerable<IStreamInfo> All()
        {
            lock (_lock)
            {
                _directoriesToSearch.Clear();
                _directoriesToSearch.AddRange(_iapplication.RecordingInfo.Select(x => new DirectoryInfo(x.Path)));
                return Builds();
            }
        }

        /// <summary>
        /// Searches only the given directory, which replaces the current search set.
        /// </summary>
        public IEnumerable<IStreamInfo> Directory(DirectoryInfo directory)
        {
            _directoriesToSearch.Clear();
            _directoriesToSearch.Add(directory);
            return Builds();
        }

        private IEnumerable<IStreamInfo> Builds()
        {
            List<IStreamInfo> list = new List<IStreamInfo>();
            // Results are copied into a list so factories run once, while the search directories
            // are still set.
            list.AddRange(_streamInfoFactories.SelectMany(x => x.Create(_iapplication, this)));
            return list;
        }



        /// <summary>
        /// Returns the live list, so it changes on the next All or Directory call.
        /// </summary>
        public IEnumerable<DirectoryInfo> SearchPath
        {
            get { return _directoriesToSearch; }
        }

        private void ImportFactories()
        {
            try
            {
                // Any assembly in the same folder as this one may supply factories.
                var directoryCatalog = new DirectoryCatalog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                var catalog = new AggregateCatalog();
                catalog.Catalogs.Add(directoryCatalog);
                var _compositionContainer = new CompositionContainer(catalog);
                _compositionContainer.ComposeParts(this);
            }
            catch (ReflectionTypeLoadException ex)
            {
                StringBuilder sb = new StringBuilder();
                // Writes each loader message, plus the fusion log of missing files, to the
                // console; other exceptions propagate to the constructor.
                foreach (Exception subException in ex.LoaderExceptions)
                {
                    sb.AppendLine(subException.Message);
                    if (subException is FileNotFoundException)
                    {
                        FileNotFoundException exFileNotFound = subException as FileNotFoundException;
                        if (!string.IsNullOrEmpty(exFileNotFound.FusionLog))
                        {
                            sb.AppendLine("Fusion Log:");
                            sb.AppendLine(exFileNotFound.FusionLog);
                        }
                    }
                    sb.AppendLine();
                }
                string errorMessage = sb.ToString();
                Console.WriteLine(errorMessage);
            }
               
        }

        public IEnumerable<IStreamInfo> New(Type type, FileInfo location)
        {
            List<IStreamInfo> list = new List<IStreamInfo>();
            list.AddRange(_streamInfoFactories.SelectMany(x => x.New(type, location, _iapplication, this)));
            return list;
        }

    }
}
