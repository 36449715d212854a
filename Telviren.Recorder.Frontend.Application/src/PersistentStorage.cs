/*
 * Keeps a string-keyed store of objects in memory, loaded from an XML file on construction and
 * rewritten in full after every assignment through the indexer. Reads through TryGet and the
 * indexer only touch the in-memory dictionary; _cacheLock guards the dictionary and _fileLock
 * guards the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Application
{
	internal class PersistentStorage : IPersistentStorage
	{
		#region Fields
		private string _path;
		private SerializableDictionary<string, object> _cache = new SerializableDictionary<string, object>();
		private Object _cacheLock = new object();
		private Object _fileLock = new object();
		#endregion

		#region Constructor
		internal PersistentStorage(string path)
		{
			_path = path;

			// Creates the file's folder up front so the first write can create the file itself.
			if (!Directory.Exists(Path.GetDirectoryName(path)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
			}

			LoadFromFile();
		}
		#endregion

		#region Methods
		private void LoadFromFile()
		{
			if (File.Exists(_path))
			{
				lock (_fileLock)
				{
					var serializer = new XmlSerializer(typeof(SerializableDictionary<string, object>));
					using (var fileStream = File.OpenRead(_path))
					{
						lock (_cacheLock)
						{
							_cache = (SerializableDictionary<string, object>)serializer.Deserialize(fileStream);
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Returns true only when the key exists and its value is a T; a stored int read as string
		/// gives false and null.
		/// </summary>
		public Boolean TryGet<T>(string key, out T value)
		{
			lock (_cacheLock)
			{
				object cacheValue;
				if (_cache.TryGetValue(key, out cacheValue))
				{
					if (cacheValue is T)
					{
						value = (T)cacheValue;
						return true;
					}
				}
				value = default(T);
				return false;
			}
		}

		#region Property Indexers
		public object this[string key]
		{
			get 
			{
				lock (_cacheLock)
				{
					if (_cache.ContainsKey(key))
					{
						return _cache[key];
					}

					// A missing key yields null rather than throwing, the same result as a key
					// that holds null.
					return default(object);
				}
			}
			set
			{
				lock (_cacheLock)
				{
					_cache[key] = value;
					WriteToFile();
				}
			}
		}
		#endregion
		#endregion

		#region Event Handlers
		private void WriteToFile()
		{
			lock (_fileLock)
			{
				var serializer = new XmlSerializer(typeof (SerializableDictionary<string, object>));
				// Serializing into a buffer first means the file is opened with FileMode.Create,
				// which truncates it, only after serialization has succeeded.
				using (var buffer = new MemoryStream())
				{
					serializer.Serialize(buffer, _cache);
					using (var fileStream = File.Open(_path, System.IO.FileMode.Create))
					{
						buffer.WriteTo(fileStream);
					}
				}
			}
		}
		#endregion
	} // Class
} // Namespace
