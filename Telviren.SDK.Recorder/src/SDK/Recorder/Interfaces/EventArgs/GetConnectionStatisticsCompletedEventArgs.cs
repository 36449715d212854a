using System; 
using System.Collections.Generic; 
using System.Collections.ObjectModel; 
using System.Linq; 
 
namespace Telviren.SDK.Recorder.Interfaces.EventArgs 
{ 
	/// <summary>
	/// Completion args for a connection statistics request, always reported with no error and not
	/// cancelled.
	/// </summary>
	public class GetConnectionStatisticsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs 
	{ 
		#region Public properties 
		public ReadOnlyCollection<ConnectionStatistics> Statistics 
		{ 
			get; 
			private set; 
		} 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Creates a new <see cref="GetConnectionStatisticsCompletedEventArgs"/> instance 
		/// </summary> 
		/// <param name="statistics">The connection statistics</param> 
		/// <param name="userState">The request to cancel, i.e. user state</param> 
		public GetConnectionStatisticsCompletedEventArgs(IEnumerable<ConnectionStatistics> statistics, object userState) 
			: base(null, false, userState) 
		{ 
			// The statistics are copied into a read-only snapshot, so later changes to the source
			// do not show. A null argument throws.
			Statistics = statistics.ToList().AsReadOnly(); 
		} 
		#endregion 
	} 
} 
