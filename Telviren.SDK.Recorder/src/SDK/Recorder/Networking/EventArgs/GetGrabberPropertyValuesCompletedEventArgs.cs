/*
 * Holds a grabber's name and its property values, decoded from a response to a get-values request.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Data; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for a async get grabber property value method 
	/// </summary> 
	internal class GetGrabberPropertyValuesCompletedEventArgs : AsyncCompletedEventArgs, IGetGrabberPropertyValuesCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		public Dictionary<string, List<Object>> _values = new Dictionary<string, List<object>>(); 
	 	public Dictionary<string, List<Object>> PropertyValues 
	 	{ 
	 		// Returns the same dictionary as _values, so changes made through either are shared.
	 		get { return _values; } 
	 	} 
		public string GrabberName { get; private set; } 
		 
	 	/// <summary>
	 	/// Error is always null and Cancelled false, whatever the response holds.
	 	/// </summary>
	 	public GetGrabberPropertyValuesCompletedEventArgs(ResponseBase response, object userState) : base(null, false, userState) 
		{ 
			// A null response or a missing sub-response leaves GrabberName null and the dictionary
			// empty.
			if (response != null && response.GetGrabberPropertyValuesResponse != null) 
			{ 
				GrabberName = response.GetGrabberPropertyValuesResponse.GrabberName; 
				foreach (var property in response.GetGrabberPropertyValuesResponse.Properties) 
				{ 
					// Indexer assignment, so a repeated key keeps the last entry's values. Each
					// value becomes a Blob, a string or null; for example, two string values give
					// a list of two strings.
					_values[property.Key] = property.Values.Select(x => PropertyValueDeserializer.Deserialize(x)).ToList(); 
				} 
			} 
		} 
 
		#region Implementation of IAsyncCompletedEventArgs 
		bool IAsyncCompletedEventArgs.Cancelled 
		{ 
			get { return Cancelled; } 
		} 
 
		Exception IAsyncCompletedEventArgs.Error 
		{ 
			get { return Error; } 
		} 
 
		object IAsyncCompletedEventArgs.UserState 
		{ 
			get { return UserState; } 
		} 
		#endregion 
	} 
} 
