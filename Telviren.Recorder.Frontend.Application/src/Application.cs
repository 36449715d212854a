using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Utils.OpenGL;

namespace Telviren.Recorder.Frontend.Application
{
	/// <summary>
	/// The running frontend: the shared client, managers, settings and services, and the main
	/// screen that shows them.
	/// </summary>
	[Export]
	[Export(typeof(IApplication))]
	public class Application : IApplication
	{
		private readonly List<IService> _services;
		private IUploaderImage _imageUploader;

		public event EventHandler AfterMainViewLoad;

		[ImportingConstructor]
		public Application(ICompositionManager compositionManager, IRecorderClient recorderClient, ISettings settings,
			IStreamsManager streamsManager, [ImportMany] IEnumerable<IService> services)
		{
			CompositionManager = compositionManager;
			RecorderClient = recorderClient;
			Settings = settings;
			StreamsManager = streamsManager;
			PersistentStorage = new PersistentStorage(Path.Combine(settings.DataDirectory.FullName, "PersistentStorage.xml"));
			_services = services.ToList();
			foreach (var service in _services)
			{
				service.Initialize();
			}
		}

		public MainScreen MainScreen { get; set; }

		public IRecorderClient RecorderClient { get; private set; }
		public IStreamsManager StreamsManager { get; private set; }
		public ISettings Settings { get; private set; }
		public ICompositionManager CompositionManager { get; private set; }
		public IPersistentStorage PersistentStorage { get; private set; }
		public IEnumerable<IService> Services { get { return _services; } }

		/// <summary>
		/// One uploader shared by the camera views; it creates its GL context when a view first uses it.
		/// </summary>
		public IUploaderImage ImageUploader
		{
			get { return _imageUploader ?? (_imageUploader = new UploaderImageThreaded()); }
		}

		internal void OnAfterMainViewLoad()
		{
			if (AfterMainViewLoad != null)
			{
				AfterMainViewLoad(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the main screen has closed: the services and the streams stop their threads.
		/// </summary>
		internal void OnMainViewClosed()
		{
			foreach (var service in _services)
			{
				service.Dispose();
			}
			StreamsManager.Dispose();
		}

		public void Exit()
		{
			MainScreen.Close();
		}

		public void SaveLayout(string path)
		{
			MainScreen.SaveLayout(path);
		}

		public void LoadLayout(string path)
		{
			MainScreen.LoadLayout(path);
		}
	}
}
