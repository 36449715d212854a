using System; 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Helper class used to represent a grabber by name *AND* class name 
	/// </summary> 
	public class GrabberInstance : IEquatable<GrabberInstance> 
	{ 
		#region Public properties 
		/// <summary> 
		/// Gets or sets the grabber instance name 
		/// </summary> 
		public string Name { get; set; } 
 
		/// <summary> 
		/// Gets or sets the grabber plugin name 
		/// </summary> 
		public string GrabberPluginName { get; set; } 
		#endregion 
		 
		#region Construction 
		/// <summary> 
		/// Creates a new <see cref="GrabberInstance"/> instance 
		/// </summary> 
		/// <param name="name">Name of the grabber</param> 
		/// <param name="grabberPluginName">Name of the grabber plugin</param> 
		public GrabberInstance(string name, string grabberPluginName) 
		{ 
			Name = name; 
			GrabberPluginName = grabberPluginName; 
		} 
		#endregion 
 
		#region Logic 
		/// <summary>
		/// Equality needs both the instance name and the plugin name, so two grabbers with the same
		/// name but different plugins differ.
		/// </summary>
		public bool Equals(GrabberInstance other) 
		{ 
			if (other == null) 
			{ 
				return false; 
			} 
 
			return object.Equals(other.Name, Name) && object.Equals(other.GrabberPluginName, GrabberPluginName); 
		} 
		#endregion 
 
		#region Overrides of Object 
		public override bool Equals(object obj) 
		{ 
			if (obj == null || !(obj is GrabberInstance)) 
			{ 
				return false; 
			} 
 
			return Equals((GrabberInstance)obj); 
		} 
 
		/// <summary>
		/// Both properties have public setters, so changing them after the instance is used as a
		/// dictionary key breaks the lookup.
		/// </summary>
		public override int GetHashCode() 
		{ 
			int hash = 17; 
 
			if (Name != null) 
			{ 
				hash = hash * 486187739 + Name.GetHashCode(); 
			} 
 
			if (GrabberPluginName != null) 
			{ 
				hash = hash * 486187739 + GrabberPluginName.GetHashCode(); 
			} 
 
			return hash; 
		} 
		#endregion 
 
		#region Conversion methods 
		public override string ToString() 
		{ 
			return Name; 
		} 
		#endregion 
	} 
} 
