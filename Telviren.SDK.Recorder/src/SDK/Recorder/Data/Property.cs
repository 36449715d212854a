using System; 
using System.Collections.Generic; 
using System.Collections.ObjectModel; 
using System.Linq; 
using System.ServiceModel; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
using Telviren.SDK.Recorder.Networking.Commands; 
using Telviren.SDK.Recorder.Networking.EventArgs; 
using PropertyAvailability = Telviren.SDK.Recorder.Interfaces.PropertyAvailability;
 
namespace Telviren.SDK.Recorder.Data 
{ 
	/// <summary> 
	/// Describes a property 
	/// </summary> 
	[Serializable] 
	public class Property : IProperty, IEquatable<IProperty> 
	{ 
		#region Public Properties 
		/// <summary>
		/// Name is the key for equality and hashing, together with ValueType, and it is also what
		/// ToString returns.
		/// </summary>
		public string Name { get; set; } 
 
		/// <summary> 
		/// Is the property required 
		/// </summary> 
		public bool Required { get; set; } 
 
		/// <summary> 
		/// Gets the type as string 
		/// </summary> 
		public string ValueType { get; set; } 
 
		/// <summary>
		/// When true, a value is serialized as one PropertyValue per element rather than as a
		/// single value.
		/// </summary>
		public bool IsCollectionProperty { get; set; } 
 
		/// <summary> 
		/// Should be a list of all possible values. 
		/// Null if not applicable. 
		/// </summary> 
		public List<string> ValidValues { get; set; } 
 
		/// <summary> 
		/// Gets / sets a description of the property 
		/// </summary> 
		public string Description { get; set; } 
 
		/// <summary> 
		/// Gets the default value. 
		/// </summary> 
		/// <value>The default value.</value> 
		public string DefaultValue { get; set; } 
 
		/// <summary> 
		/// Possible aliases for this property 
		/// </summary> 
		public ReadOnlyCollection<string> Aliases { get; private set; } 
 
		/// <summary> 
		/// Delegate which gets called to get suggested values for the property 
		/// </summary> 
		public Func<string, IEnumerable<SuggestedValue>> SuggestedValueCallback { get; set; } 
 
		/// <summary> 
		/// Gets/sets the propertys range. 
		/// </summary> 
		public PropertyRange Range { get; set; } 
 
		/// <summary> 
		/// Gets the availability of this property 
		/// </summary> 
		public PropertyAvailability Availability { get; private set; } 
 
		/// <summary> 
		/// Gets/sets the category of the property 
		/// </summary> 
		public string Category { get; set; } 
		#endregion 
 
		#region Initialisation 
		/// <summary> 
		/// Initializes a new instance of the <see cref="Property"/> class. 
		/// </summary> 
		/// <param name="message">Message</param> 
		/// <param name="suggestedValueCallback">Callback to get suggested values for the poperty</param> 
		public Property(GrabberPropertyDefinition message, Func<string, IEnumerable<SuggestedValue>> suggestedValueCallback) 
		{ 
			// Optional fields are copied only when the message marks them as specified, so unset
			// fields stay null rather than taking wire defaults.
			Name = message.Name; 
			// A missing alias list becomes an empty read-only list, so callers never see a null
			// Aliases.
			Aliases = (message.Aliases ?? new List<string>()).AsReadOnly(); 
			Required = message.Required; 
			ValueType = message.ValueType.ToString(); 
			IsCollectionProperty = message.IsCollectionProperty; 
			Category = message.Category; 
			SuggestedValueCallback = suggestedValueCallback; 
			// Without the specified flag the raw enum would be its default, so Normal is chosen
			// explicitly instead.
			Availability = message.AvailabilitySpecified 
							   ? (PropertyAvailability)message.Availability 
							   : PropertyAvailability.Normal; 
			Description = message.Description; 
			// An empty list is treated like an absent one, leaving ValidValues null to mean "no
			// restriction".
			if (message.ValidValues != null && message.ValidValues.Any()) 
			{ 
				ValidValues = new List<string>(message.ValidValues); 
			} 
			if (message.DefaultValueSpecified) 
			{ 
				DefaultValue = message.DefaultValue; 
			} 
			// A range is created only when the message has one, and each bound stays null unless
			// specified; for example, a minimum alone gives Minimum set and Maximum null.
			if (message.Range != null) 
			{ 
				Range = new PropertyRange(); 
				if (message.Range.MinimumSpecified) 
				{ 
					Range.Minimum = message.Range.Minimum; 
				} 
				if (message.Range.MaximumSpecified) 
				{ 
					Range.Maximum = message.Range.Maximum; 
				} 
			} 
		} 
 
		/// <summary> 
		/// Initializes a new instance of the <see cref="Property"/> class. 
		/// </summary> 
		/// <param name="message">Message</param> 
		public Property(PipelineComponentPropertyDefinition message) 
		{ 
			Name = message.Name; 
			// Pipeline component definitions carry no aliases, category, availability or range, so
			// those keep their defaults here.
			Aliases = (new List<string>()).AsReadOnly(); 
			Required = message.Required; 
			ValueType = message.ValueType.ToString(); 
			Description = message.Description; 
			IsCollectionProperty = message.IsCollectionProperty; 
			if (message.ValidValues != null && message.ValidValues.Any()) 
			{ 
				ValidValues = new List<string>(message.ValidValues); 
			} 
			if (message.DefaultValueSpecified) 
			{ 
				DefaultValue = message.DefaultValue; 
			} 
		} 
		#endregion 
 
		#region Logic 
		/// <summary> 
		/// Check if this object equals another object. Name and Value Type must be equal. 
		/// </summary> 
		/// <param name="other">The object to compare with</param> 
		/// <returns>Returns true if the objects are equal</returns> 
		public bool Equals(IProperty other) 
		{ 
			if (other == null) 
			{ 
				return false; 
			} 
 
			// Only Name and ValueType take part, so two properties differing in description or
			// valid values still compare equal.
			return object.Equals(other.Name, Name) && object.Equals(other.ValueType, ValueType); 
		} 
 
		public override bool Equals(object obj) 
		{ 
			var property = obj as IProperty; 
			return property != null && Equals(property); 
		} 
 
		/// <summary>
		/// The hash uses the same fields as Equals, and null fields are skipped, so the invariant
		/// that equal objects share a hash holds.
		/// </summary>
		public override int GetHashCode() 
		{ 
			int hash = 17; 
 
			if (Name != null) 
			{ 
				// Unchecked int arithmetic wraps on overflow, which is harmless for a hash.
				hash = hash * 486187739 + Name.GetHashCode(); 
			} 
 
			if (ValueType != null) 
			{ 
				hash = hash * 486187739 + ValueType.GetHashCode(); 
			} 
			return hash; 
		} 
		#endregion 
 
		#region String conversion 
		/// <summary> 
		/// Returns a <see cref="String"/> that represents the current <see cref="T:Object"/>. 
		/// </summary> 
		/// <returns> 
		/// A <see cref="String"/> that represents the current <see cref="T:Object"/>. 
		/// </returns> 
		/// <filterpriority>2</filterpriority> 
		public override string ToString() 
		{ 
			return Name; 
		} 
		#endregion 
	} 
} 
