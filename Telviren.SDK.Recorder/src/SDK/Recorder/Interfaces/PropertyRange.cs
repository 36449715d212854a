 
/*
 * Optional numeric bounds; a null side was not specified.
 */
namespace Telviren.SDK.Recorder.Interfaces 
{ 
	public class PropertyRange 
	{ 
		public double? Minimum { get; set; } 
		public double? Maximum { get; set; } 
 
		public PropertyRange() 
		{ 
 
		} 
	} 
} 
