/*
 * Declares what a recorder client offers: connecting, and requests about the pipeline, plug-ins,
 * property values, recording, the recorder's disks and device discovery. Request methods return
 * nothing. The outcome of each is read from a ...Completed event, whose UserState gives back the
 * userState passed in, so a caller can tell apart several requests of the same kind.
 * NewPipelineState and DiscoveredDevices carry what the recorder publishes, not replies to a
 * request.
 */
using System;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking.EventArgs;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// Client of a recorder server. Requests are asynchronous: each completes through its
	/// ...Completed event, whose UserState is the userState passed with the request.
	/// </summary>
	public interface IRecorderClient
	{
		/// <summary>
		/// These connection events carry no data; IsConnected gives the current state.
		/// </summary>
		event EventHandler Disconnected;
		event EventHandler Connected;
		event EventHandler AutoCalibrateCompleted;
		event GenericEventHandler<ISendPipelineToRecorderCompletedEventArgs> SendPipelineToRecorderCompleted;
		/// <summary>
		/// Gives the pipeline's running state and the recording state in one reply, the same pair
		/// that NewPipelineState publishes.
		/// </summary>
		event GenericEventHandler<IGetPipelineStateCompletedEventArgs> GetPipelineStateCompleted;
		event GenericEventHandler<IListGrabberPluginsCompletedEventArgs> ListGrabberPluginsCompleted;
		event GenericEventHandler<IListPipelineComponentsCompletedEventArgs> ListPipelineComponentPluginsCompleted;
		event GenericEventHandler<IGetCatalogCompletedEventArgs> GetCatalogCompleted;
		event GenericEventHandler<IAsyncCompletedEventArgs> StartCompleted;
		event GenericEventHandler<IAsyncCompletedEventArgs> StopCompleted;
		/// <summary>
		/// Grabber instances come as GrabberInstance objects, while component instances come as
		/// IPipelineComponentInstance.
		/// </summary>
		event GenericEventHandler<IListGrabberInstancesCompletedEventArgs> ListGrabberInstancesCompleted;
		event GenericEventHandler<IListComponentInstancesCompletedEventArgs> ListComponentInstancesCompleted;
		/// <summary>
		/// Values are lists per property name, so single-valued and multi-valued properties share
		/// one shape.
		/// </summary>
		event GenericEventHandler<IGetComponentPropertyValuesCompletedEventArgs> GetComponentPropertyValuesCompleted;
		event GenericEventHandler<IGetGrabberPropertyValuesCompletedEventArgs> GetGrabberPropertyValuesCompleted;
		event GenericEventHandler<ISetComponentPropertyValueCompletedEventArgs> SetComponentPropertyValueCompleted;
		event GenericEventHandler<ISetGrabberPropertyValueCompletedEventArgs> SetGrabberPropertyValueCompleted;
		event GenericEventHandler<IStartRecordingCompletedEventArgs> StartRecordingCompleted;
		event GenericEventHandler<IStopRecordingCompletedEventArgs> StopRecordingCompleted;
		event GenericEventHandler<IPauseRecordingCompletedEventArgs> PauseRecordingCompleted;
		event GenericEventHandler<IListDirectoryContentsCompletedEventArgs> ListDirectoryContentsCompleted;
		event GenericEventHandler<ICreateDirectoryCompletedEventArgs> CreateDirectoryCompleted;
		event GenericEventHandler<IGetRecordingNameCompletedEventArgs> GetRecordingNameCompleted;
		event GenericEventHandler<ISetRecordingNameCompletedEventArgs> SetRecordingNameCompleted;
		event GenericEventHandler<IDeletePathCompletedEventArgs> DeletePathCompleted;
		event GenericEventHandler<IRenamePathCompletedEventArgs> RenamePathCompleted;
		event GenericEventHandler<IDiscoverDevicesCompletedEventArgs> DiscoverDevicesCompleted;
		/// <summary>
		/// These four use the standard EventHandler with concrete argument classes rather than
		/// GenericEventHandler with interfaces.
		/// </summary>
		event EventHandler<GetPropertyValueSuggestionsCompletedEventArgs> GetPropertyValueSuggestionsCompleted;
		event EventHandler<GetPipelineCompletedEventArgs> GetPipelineCompleted;
		event EventHandler<GetConnectionStatisticsCompletedEventArgs> GetConnectionStatisticsCompleted;
		event EventHandler<ToggleDayNightCompletedEventArgs> ToggleDayNightCompleted;
		/// <summary>
		/// Raised when the recorder publishes a state, not in reply to a request; it gives the same
		/// state pair as GetPipelineStateCompleted.
		/// </summary>
		event GenericEventHandler<INewPipelineStateEventArgs> NewPipelineState;
		event GenericEventHandler<IDiscoveredDevicesEventArgs> DiscoveredDevices;
		event EventHandler<BackendLogMessageReceivedEventArgs> BackendLogMessageReceived;

		bool IsConnected { get; }

		/// <summary>The last recording name that the recorder reported.</summary>
		string RecordingName { get; }

		/// <summary>Connects to the recorder's commands at host:port and its events at port + 1.</summary>
		void Connect(string host, int port);

		/// <summary>
		/// Most requests come in two overloads, one of which takes a userState that returns in the
		/// completion's UserState.
		/// </summary>
		void GetCatalogAsync();
		void GetCatalogAsync(object userState);

		void GetPipelineStateAsync();
		void GetPipelineStateAsync(object userState);

		void GetPipelineAsync();
		void GetPipelineAsync(object userState);

		void GetConnectionStatisticsAsync();
		void GetConnectionStatisticsAsync(object userState);

		void ListGrabberPluginsAsync();
		void ListGrabberPluginsAsync(object userState);

		void ListPipelineComponentPluginsAsync();
		void ListPipelineComponentPluginsAsync(object userState);

		void ListGrabberInstancesAsync();
		void ListGrabberInstancesAsync(object userState);

		void ListComponentInstancesAsync();
		void ListComponentInstancesAsync(object userState);

		/// <summary>
		/// componentName names a component of the pipeline, such as an
		/// IPipelineComponentInstance.Name.
		/// </summary>
		void GetComponentPropertyValuesAsync(string componentName);
		void GetComponentPropertyValuesAsync(string componentName, object userState);

		void GetGrabberPropertyValuesAsync(string grabberName);
		void GetGrabberPropertyValuesAsync(string grabberName, object userState);

		/// <summary>
		/// value is passed as object; the completion carries no values, so reading the component's
		/// values afterwards shows what it now holds.
		/// </summary>
		void SetComponentPropertyValueAsync(string componentName, string propertyName, object value);
		void SetComponentPropertyValueAsync(string componentName, string propertyName, object value, object userState);

		void SetGrabberPropertyValueAsync(string grabberName, string propertyName, object value);
		void SetGrabberPropertyValueAsync(string grabberName, string propertyName, object value, object userState);

		void GetRecordingNameAsync();
		void GetRecordingNameAsync(object userState);

		void SetRecordingNameAsync(string recordingName);
		void SetRecordingNameAsync(string recordingName, object userState);

		void StartPipelineAsync();
		void StartPipelineAsync(object userState);

		void StartRecordingAsync();
		void StartRecordingAsync(object userState);

		void StopRecordingAsync();
		void StopRecordingAsync(object userState);

		/// <summary>
		/// path names a place on the recorder's disks; the completion's Path tells which listing a
		/// reply belongs to.
		/// </summary>
		void ListDirectoryContentsAsync(string path);
		void ListDirectoryContentsAsync(string path, object userState);

		void CreateDirectoryAsync(string path);
		void CreateDirectoryAsync(string path, object userState);

		/// <summary>
		/// Takes no userState, unlike most requests; DeletePathCompleted's Path tells which
		/// deletion finished.
		/// </summary>
		void DeletePathAsync(string path);

		/// <summary>
		/// Takes no userState; its outcome arrives through ToggleDayNightCompleted.
		/// </summary>
		void ToggleDayNightAsync(bool nightMode);

		/// <summary>
		/// DiscoverDevicesCompleted carries no devices; found devices are described as
		/// IDiscoveredDevice entries in DiscoveredDevices.
		/// </summary>
		void DiscoverDevicesAsync();
		void DiscoverDevicesAsync(object userState);

		/// <summary>Sends the pipeline stored in an .hrp file.</summary>
		void SendPipelineToRecorder(string pipelinePath, object userState);
	}
}
