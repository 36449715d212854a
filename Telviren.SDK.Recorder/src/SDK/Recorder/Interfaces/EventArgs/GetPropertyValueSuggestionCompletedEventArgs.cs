using System; 
using System.Collections.Generic; 
using System.Collections.ObjectModel; 
using System.Linq; 
 
namespace Telviren.SDK.Recorder.Interfaces.EventArgs 
{ 
	/// <summary> 
	/// Holds a suggested value for a property 
	/// </summary> 
	public class SuggestedValue 
	{ 
		/// <summary> 
		/// Gets the suggested value 
		/// </summary> 
		public object Value { get; private set; } 
 
		/// <summary> 
		/// Gets the description of the value 
		/// </summary> 
		public string Description { get; private set; } 
 
		/// <summary> 
		/// Constructor 
		/// </summary> 
		/// <param name="value">The suggested value</param> 
		/// <param name="description">The description of the value</param> 
		public SuggestedValue(object value, string description) 
		{ 
			// Value is kept as an untyped object, so callers must cast it to the property's type.
			Value = value; 
			Description = description; 
		} 
	} 
 
	/// <summary> 
	/// Event args for a async request of suggested values 
	/// </summary> 
	public class GetPropertyValueSuggestionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs 
	{ 
		/// <summary> 
		/// Gets the suggested values 
		/// </summary> 
		public ReadOnlyCollection<SuggestedValue> Suggestions { get; private set; } 
 
		/// <summary> 
		/// Constructor 
		/// </summary> 
		/// <param name="suggestions">The suggested values</param> 
		/// <param name="userState">The request to cancel, i.e. user state</param> 
		public GetPropertyValueSuggestionsCompletedEventArgs(IEnumerable<SuggestedValue> suggestions, object userState) 
			: base(null, false, userState) 
		{ 
			// The suggestions are snapshotted into a read-only list. Passing a null sequence
			// throws.
			Suggestions = suggestions.ToList().AsReadOnly(); 
		} 
	} 
} 
