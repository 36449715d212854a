using System; 
 
namespace Telviren.SDK.Recorder.Interfaces.EventArgs 
{ 
	/// <summary>
	/// Completion args for a pipeline request, reported with no error and not cancelled.
	/// </summary>
	public class GetPipelineCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs 
	{ 
		#region Public properties 
		/// <summary> 
		/// Gets the serialized pipeline 
		/// </summary> 
		public byte[] SerializedPipeline { get; private set; } 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Creates a new <see cref="GetPipelineCompletedEventArgs"/> instance 
		/// </summary> 
		/// <param name="serializedPipeline">The pipeline, as a byte array</param> 
		/// <param name="userState">The request to cancel, i.e. user state</param> 
		public GetPipelineCompletedEventArgs(byte[] serializedPipeline, object userState) 
			: base(null, false, userState) 
		{ 
			// The array is kept by reference, not copied.
			SerializedPipeline = serializedPipeline; 
		} 
		#endregion 
	} 
} 
