/*
 * Builds the "Map" tab by creating one button bar, sharing it between the map view and the tab
 * wrapper, and exports itself through MEF as an ITabFactory.
 */
#region Using directives

using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

#endregion

namespace Telviren.Recorder.Frontend.Tabs
{
	[Order(10)]
	[Export(typeof(ITabFactory))]
	public class MapTabFactory : ITabFactory
	{
		ITab ITabFactory.CreateTab(IApplication application)
		{
			var buttonBar = new MapTabButtonBar(application);
			// The button bar is built first because the map tab's constructor takes it; the same
			// instance then goes to the Tab wrapper.
			var mapTab = new MapTab(application, buttonBar);

			var tab = new Tab<MapTab>("Map", mapTab, buttonBar);

			return tab;
		}

		public string Header
		{
			get
			{
				return "Map";
			}
		}
	}
}
