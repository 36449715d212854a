/*
 * Lets a subclass's public properties be read and set by name through a fixed-key dictionary that
 * works by reflection. The non-generic base holds the PropertyChanged subscribers and can take
 * them over from another instance. The generic class registers T's own public instance properties
 * once, in its static constructor, and every lookup, enumeration and indexer call then goes
 * through that map. Adding, removing or clearing entries throws NotSupportedException, so only the
 * indexer setter changes anything.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK;
using Telviren.SDK.Recorder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Telviren.Recorder.PipelineBuilder.Data
{
	public abstract class DynamicObject
	{
        public event PropertyChangedEventHandler PropertyChanged {
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}
		PropertyChangedEventHandler _propertyChanged;
		
		protected void RaisePropertyChanged (string property)
		{
			// Copying to a local first means a handler removed on another thread after the null
			// check can't cause a call on null.
			var handler = _propertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs (property));
		}
		
		internal void CopyPropertyChangedHandlerFrom (DynamicObject other)
		{
			// This replaces this object's subscribers with those of other rather than merging
			// them. Delegates are immutable, so later subscriptions on either object don't affect
			// the other.
			_propertyChanged = other._propertyChanged;
		}
	}
}

namespace Telviren.Recorder.PipelineBuilder.Data
{
	public abstract class DynamicObject<T> : DynamicObject, IDictionary<string, object>, IDynamicObject, INotifyPropertyChanged
	{
		/// <summary>
		/// The map is static in a generic class, so each closed T has its own map, shared by every
		/// instance of that T.
		/// </summary>
		static Dictionary<string, System.Reflection.PropertyInfo> _registeredProperties;
		
		static DynamicObject()
		{
			_registeredProperties = new Dictionary<string, System.Reflection.PropertyInfo>();
			// DeclaredOnly skips properties that T inherits, so only properties declared directly
			// on T become keys.
			foreach (var property in typeof(T).GetProperties (System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
				RegisterProperty (property);
		}
		
		protected static void RegisterProperty (System.Reflection.PropertyInfo property)
		{
			// Dictionary.Add throws if the same name is registered twice.
			_registeredProperties.Add (property.Name, property);
		}
		
		#region IDictionary implementation

		public void Add (string key, object value)
		{
			throw new NotSupportedException();
		}

		public bool ContainsKey (string key)
		{
			return _registeredProperties.ContainsKey (key);
		}

		[Browsable (false)]
		public ICollection<string> Keys
		{
			get { return _registeredProperties.Keys; }
		}

		public bool Remove (string key)
		{
			throw new NotSupportedException();
		}

		public bool TryGetValue (string key, out object value)
		{
			System.Reflection.PropertyInfo prop;
			if (_registeredProperties.TryGetValue (key, out prop)) {
				value = prop.GetValue (this, null);
				return true;
			} else {
				value = null;
				return false;
			}
		}

		[Browsable (false)]
		public ICollection<object> Values
		{
			// Builds a new list of the current values on each call.
			get { return _registeredProperties.Select (x => x.Value.GetValue (this, null)).ToList (); }
		}

		public void Add (KeyValuePair<string, object> item)
		{
			throw new NotSupportedException();
		}

		public void Clear ()
		{
			throw new NotSupportedException();
		}

		public bool Contains (KeyValuePair<string, object> item)
		{
			object value;
			if (TryGetValue (item.Key, out value))
				return value == item.Value;
			else
				return false;
		}

		public void CopyTo (KeyValuePair<string, object> [] array, int arrayIndex)
		{
			// Goes through GetEnumerator, so it copies the values as they are at the moment of the
			// call.
			this.ToList ().CopyTo (array, arrayIndex);
		}

		[Browsable (false)]
		public int Count
		{
			get { return _registeredProperties.Count; }
		}

		[Browsable (false)]
		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool Remove (KeyValuePair<string, object> item)
		{
			throw new NotSupportedException();
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator ()
		{
			// Each value is read only when the enumerator reaches it.
			return _registeredProperties.Select (x => new KeyValuePair<string, object> (x.Key, x.Value.GetValue (this, null))).GetEnumerator();
		}
	
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return _registeredProperties.Select (x => new KeyValuePair<string, object> (x.Key, x.Value.GetValue (this, null))).GetEnumerator();
		}
		
		public object this [string key]
		{
			get {
				// An unknown key throws KeyNotFoundException here, unlike TryGetValue, which
				// returns false.
				var prop = _registeredProperties [key];
				return prop.GetValue(this, null);
			}
			set {
				var prop = _registeredProperties[key];
				
				// A null or exact-type value is stored as is; anything else, such as text, goes
				// through the type converter of the property's type, in the invariant culture that
				// the serializer writes.
				if (value == null || prop.PropertyType == value.GetType())
					prop.SetValue (this, value, null);
				else
				{
					// For example, the text "42" set on an int property goes through
					// Int32Converter and is stored as 42. A value of a subtype is not an exact
					// match, so it also goes through the converter.
					var converter = TypeDescriptor.GetConverter (prop.PropertyType);
					var converted = converter.ConvertFrom (null, System.Globalization.CultureInfo.InvariantCulture, value);
					prop.SetValue (this, converted, null);
				}
			}
		}
		#endregion
		
		[Browsable (false)]
		public IEnumerable<DynamicObjectFactory.PropertyDescriptor> PropertyDescriptors { get; set; }
	}
}
