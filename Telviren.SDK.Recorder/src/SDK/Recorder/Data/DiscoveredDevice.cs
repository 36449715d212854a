using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Recorder.Interfaces;
using Messages = Telviren.Recorder.ControlMessages;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// A device that the recorder found, with the property values of a grabber that reads it.
	/// </summary>
	public class DiscoveredDevice : IDiscoveredDevice
	{
		public string Name { get; private set; }

		public string GrabberType { get; private set; }

		public IDictionary<string, List<object>> Properties { get; private set; }

		public DiscoveredDevice(string grabberType, string grabberName, IEnumerable<Messages.Property> properties)
		{
			GrabberType = grabberType;
			Name = grabberName;
			Properties = new Dictionary<string, List<object>>();
			foreach (var property in properties)
			{
				Properties[property.Key] = property.Values.Select(x => PropertyValueDeserializer.Deserialize(x)).ToList();
			}
		}
	}
}
