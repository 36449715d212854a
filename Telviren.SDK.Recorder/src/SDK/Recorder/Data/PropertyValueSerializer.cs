/*
 * Turns a property value into a flat list of PropertyValue messages, each holding one string or
 * one blob, in the shapes PropertyValueDeserializer reads back element by element. A single value
 * yields one element, and a non-string collection yields one element per leaf item.
 */
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Globalization; 
using System.Linq; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Data; 
using System.ComponentModel; 
 
namespace Telviren.SDK.Recorder.Data 
{ 
	public static class PropertyValueSerializer 
	{ 
		public static IEnumerable<PropertyValue> Serialize(object value) 
		{ 
			// A null value still yields one element, holding an empty string.
			if (value == null) 
			{ 
				return MakePropertyValueList(string.Empty); 
			} 
 
			// Strings are enumerable too, so they are excluded here to stay a single value.
			if (!(value is string) && value is IEnumerable) 
			{ 
				return SerializeCollectionPropertyValue(value as IEnumerable); 
			} 
 
			if (value is TimeSpan) 
			{ 
				// Written as whole milliseconds in the invariant culture; for example, 1.5 seconds
				// gives "1500", which the deserializer turns back into a TimeSpan.
				return MakePropertyValueList(Math.Round(((TimeSpan)value).TotalMilliseconds).ToString(CultureInfo.InvariantCulture)); 
			} 
 
			if (value is Blob) 
			{ 
				return MakePropertyValueList(value as Blob); 
			} 
 
			var valueConverter = TypeDescriptor.GetConverter(value.GetType()); 
			if (valueConverter != null && valueConverter.CanConvertTo(typeof(string))) 
			{ 
				// Invariant culture matches the deserializer's ConvertFromInvariantString.
				return MakePropertyValueList(valueConverter.ConvertToInvariantString(value)); 
			} 
 
			var stringConverter = TypeDescriptor.GetConverter(typeof(string)); 
			if (stringConverter != null && stringConverter.CanConvertFrom(value.GetType())) 
			{ 
				return MakePropertyValueList((string)stringConverter.ConvertFrom(value.GetType())); 
			} 
 
			throw new InvalidOperationException("Cannot serialize " + value.GetType() + " to string"); 
		} 
 
		private static IEnumerable<PropertyValue> MakePropertyValueList(Blob blob) 
		{ 
			var blobValue = new PropertyBlobValue 
			{ 
				Bytes = blob.Contents, 
				Name = blob.Name 
			}; 
 
			return new List<PropertyValue> 
			{ 
				new PropertyValue{BlobValue = blobValue} 
			}; 
		} 
 
		private static IEnumerable<PropertyValue> MakePropertyValueList(string value) 
		{ 
			return new List<PropertyValue> 
			       { 
			       	new PropertyValue{StringValue = value} 
			       }; 
		} 
 
		private static IEnumerable<PropertyValue> SerializeCollectionPropertyValue(IEnumerable collection) 
		{ 
			// Recurses per item, so nested collections flatten and null items become empty
			// strings. SelectMany is deferred, so the collection is only read when the result is
			// enumerated.
			return collection.Cast<object>().SelectMany(x => Serialize(x)); 
		} 
	} 
} 
