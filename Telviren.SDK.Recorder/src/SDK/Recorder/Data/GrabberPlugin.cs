using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Messages = Telviren.Recorder.ControlMessages;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// A grabber plug-in of the recorder, as ListGrabberPlugins reports it.
	/// </summary>
	public class GrabberPlugin : IGrabberPlugin
	{
		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		public bool CanReceive { get; private set; }

		public List<IProperty> Properties { get; private set; }

		public byte[] Image { get; private set; }

		public IGrabberStreamIndexConfiguration GrabberStreamIndexConfiguration { get; private set; }

		/// <param name="message">The plug-in as the recorder sent it.</param>
		/// <param name="suggestedValues">Asks the recorder for suggested values of one of this
		/// plug-in's properties; given to the properties that the recorder has suggestions for.</param>
		public GrabberPlugin(Messages.GrabberPlugin message, Func<IGrabberPlugin, string, IEnumerable<SuggestedValue>> suggestedValues)
		{
			Name = message.Name;
			DisplayName = message.DisplayName;
			CanReceive = message.CanReceive;
			Image = message.Image;
			Properties = message.SupportedProperties
				.Select(x => (IProperty)new Property(x, x.HasSuggestionsProvider ? (name => suggestedValues(this, name)) : null))
				.ToList();
			if (message.GrabberStreamIndexConfiguration != null)
			{
				GrabberStreamIndexConfiguration = new GrabberStreamIndexConfiguration(
					message.GrabberStreamIndexConfiguration.MinimumStreamIndexCount,
					message.GrabberStreamIndexConfiguration.MaximumStreamIndexCount);
			}
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}

	public class GrabberStreamIndexConfiguration : IGrabberStreamIndexConfiguration
	{
		public int MinimumStreamIndexCount { get; private set; }

		public int MaximumStreamIndexCount { get; private set; }

		public GrabberStreamIndexConfiguration(int minimumStreamIndexCount, int maximumStreamIndexCount)
		{
			MinimumStreamIndexCount = minimumStreamIndexCount;
			MaximumStreamIndexCount = maximumStreamIndexCount;
		}
	}
}
