/*
 * Describes one property that a plug-in's grabbers or components take, with what an editor needs
 * to offer and check a value for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telviren.SDK.Recorder.Interfaces.EventArgs;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// Description of a property of a grabber or pipeline component plug-in.
	/// </summary>
	public interface IProperty
	{
		string Name { get; }

		bool Required { get; }

		string ValueType { get; }

		bool IsCollectionProperty { get; }

		List<string> ValidValues { get; }

		string Description { get; }

		string DefaultValue { get; }

		ReadOnlyCollection<string> Aliases { get; }

		/// <summary>
		/// Takes the property name and asks the recorder for suggestions; GrabberPlugin sets it
		/// only where the recorder has suggestions.
		/// </summary>
		Func<string, IEnumerable<SuggestedValue>> SuggestedValueCallback { get; }

		PropertyRange Range { get; }

		PropertyAvailability Availability { get; }

		string Category { get; }
	}
}
