using System; 
 
namespace Telviren.SDK.Recorder.Interfaces.EventArgs 
{ 
	/// <summary> 
	/// Holds information about statistics for a pipeline connection 
	/// </summary> 
	public class ConnectionStatistics 
	{ 
		#region Public properties 
		/// <summary> 
		/// Gets the number of packets that runs through the connection a second 
		/// </summary> 
		public double PacketsPerSecond { get; private set; } 
 
		/// <summary> 
		/// Gets the number of bytes that goes through the connection per second 
		/// </summary> 
		public UInt64 BytesPerSecond { get; private set; } 
 
		/// <summary> 
		/// Gets the name of the source component 
		/// </summary> 
		public string SourceComponentName { get; private set; } 
 
		/// <summary> 
		/// Gets the name of the sink component 
		/// </summary> 
		public string SinkComponentName { get; private set; } 
 
		/// <summary> 
		/// Gets the id of the source component 
		/// </summary> 
		public int SourceComponentId { get; private set; } 
 
		/// <summary> 
		/// Gets the id of the sink component 
		/// </summary> 
		public int SinkComponentId { get; private set; } 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Creates a new <see cref="ConnectionStatistics"/> instance 
		/// </summary> 
		/// <param name="sourceComponentName">The name of the source component</param> 
		/// <param name="sinkComponentName">The name of the sink component</param> 
		/// <param name="sourceComponentId">The id of the source component</param> 
		/// <param name="sinkComponentId">The id of the sink component</param> 
		/// <param name="packetsPerSecond">The statistics value</param> 
		/// <param name="bytesPerSecond">The statistics value</param> 
		public ConnectionStatistics( 
			string sourceComponentName, 
			string sinkComponentName, 
			int sourceComponentId, 
			int sinkComponentId, 
			double packetsPerSecond, 
			UInt64 bytesPerSecond) 
		{ 
			// All values are fixed at construction and exposed read-only.
			BytesPerSecond = bytesPerSecond; 
			SourceComponentName = sourceComponentName; 
			SinkComponentName = sinkComponentName; 
			PacketsPerSecond = packetsPerSecond; 
			SourceComponentId = sourceComponentId; 
			SinkComponentId = sinkComponentId; 
		} 
		#endregion 
	} 
} 
