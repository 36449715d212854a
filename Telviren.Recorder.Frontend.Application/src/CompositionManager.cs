using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Application
{
	/// <summary>
	/// The program's MEF container: the parts of this program, of the assemblies in its folder
	/// and of the assemblies named with -p/--plugin, plus the instances injected into it.
	/// </summary>
	internal class CompositionManager : ICompositionManager
	{
		private readonly CompositionContainer _container;

		public CompositionManager(Options options)
		{
			// The folder's frontend assemblies only: the libraries beside them (the SDK, native
			// wrappers) export nothing, and some of their types cannot be loaded here.
			string folder = Path.GetDirectoryName(typeof(CompositionManager).Assembly.Location);
			var catalog = new AggregateCatalog(
				new AssemblyCatalog(typeof(CompositionManager).Assembly),
				new DirectoryCatalog(folder, "Telviren.Recorder.Frontend.*.dll"));
			foreach (string plugin in options.PluginAssemblies ?? new string[0])
			{
				catalog.Catalogs.Add(new AssemblyCatalog(Path.GetFullPath(plugin)));
			}

			_container = new CompositionContainer(catalog, true);
			InjectInstance<ICompositionManager>(this);
			InjectInstance(options);
		}

		public void ComposeParts(params object[] parts)
		{
			try
			{
				_container.ComposeParts(parts);
			}
			catch (ChangeRejectedException)
			{
				// A part that is composed again (e.g. a view shared by two presenters) keeps its imports.
			}
		}

		public T GetInstanceOf<T>() where T : class
		{
			return _container.GetExportedValue<T>();
		}

		public void InjectInstance<T>(T instance) where T : class
		{
			_container.ComposeExportedValue(instance);
		}
	}
}
