/*
 * Application object handed to tab, bottom-bar and settings-editor factories, giving them the
 * recorder client, stream manager, settings, composition, storage and services, plus exiting and
 * saving or loading layouts by file path.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Utils.OpenGL;

// ReSharper disable once CheckNamespace
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IApplication
	{
		event EventHandler AfterMainViewLoad;

		IRecorderClient RecorderClient { get; }
		IStreamsManager StreamsManager { get; }
		ISettings Settings { get; }
		ICompositionManager CompositionManager { get; }
		IPersistentStorage PersistentStorage { get; }
		IEnumerable<IService> Services { get; }
        IUploaderImage ImageUploader { get; }

        void Exit();
		void SaveLayout(string path);
		void LoadLayout(string path);
	}
}
