using System; 
using System.ComponentModel; 
using System.Linq; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Data; 
 
namespace Telviren.SDK.Recorder.Data 
{ 
	/// <summary>
	/// Converts wire values back into objects and turns strings into typed values.
	/// </summary>
	public class PropertyValueDeserializer 
	{ 
		public static object Deserialize(PropertyValue value) 
		{ 
			// A blob takes precedence over a string, and a value with neither set yields null.
			if (value.BlobValue != null) 
			{ 
				return new Blob(value.BlobValue.Bytes, value.BlobValue.Name); 
			} 
			if (value.StringValueSpecified) 
			{ 
				return value.StringValue; 
			} 
			return null; 
		} 
		  
		/// <summary>
		/// A null or empty string always yields null for any target type, while a null targetType
		/// throws.
		/// </summary>
		public static object DeserializeFromString(string value, Type targetType) 
		{ 
			if (targetType == null) 
			{ 
				throw new ArgumentNullException("targetType"); 
			} 
 
			if (!string.IsNullOrEmpty(value)) 
			{ 
				// When working with nullable types, we need to check 
				// the generic type of the nullable (which will be the enum type 
				// in the event this is handling a nullable enum) to ensure 
				// that we do enum handling properly. 
				if (Nullable.GetUnderlyingType(targetType) != null && targetType.GetGenericArguments() != null && targetType.GetGenericArguments().Length > 0) 
				{ 
					targetType = targetType.GetGenericArguments().First(); 
				} 
 
				int intValue; 
				// Booleans arrive as integers, so any positive number maps to true, zero or a
				// negative number to false. Text such as "true" falls through to the converter.
				if (targetType == typeof(bool) && Int32.TryParse(value, out intValue)) 
				{ 
					return intValue > 0; 
				} 
 
				// TimeSpans travel as whole milliseconds; for example, "1500" gives 1.5 seconds,
				// the reverse of what the serializer writes. A long count keeps spans past 24.8 days.
				long longValue; 
				if (targetType == typeof(TimeSpan) && Int64.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out longValue)) 
				{ 
					return TimeSpan.FromMilliseconds(longValue); 
				} 
 
				var targetConverter = TypeDescriptor.GetConverter(targetType); 
				if ((targetConverter != null) && targetConverter.CanConvertFrom(typeof(string))) 
				{ 
					//Convert directly to an instance of the output type, in the invariant culture that the serializer writes 
					return targetConverter.ConvertFromInvariantString(value); 
				} 
 
				var stringConverter = TypeDescriptor.GetConverter(typeof(string)); 
				if ((stringConverter != null) && stringConverter.CanConvertTo(targetType)) 
				{ 
					// Convert using an object stage (needed for some value types (int for ex) 
					return stringConverter.ConvertTo(value, targetType); 
				} 
			} 
 
			// Reached when no converter accepts strings for the target type.
			return null; 
		} 
	} 
} 
