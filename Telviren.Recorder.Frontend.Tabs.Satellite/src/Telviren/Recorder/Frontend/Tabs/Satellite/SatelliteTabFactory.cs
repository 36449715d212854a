/*
 * Exported as a tab factory with an Order value. It builds Satellites tabs either for docking or
 * for full screen tied to a docked presenter.
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;

namespace Telviren.Recorder.Frontend.Tabs.Satellite
{
  [Export(typeof(ITabFactory))]
  [Order(2)]
  public class SatelliteTabFactory : IFullScreenTabFactory
  {
    public string Header
    {
      get
      {
        return "Satellites";
      }
    }

    /// <summary>
    /// This is an explicit implementation, so it is reachable only through ITabFactory. It creates
    /// the tab without a docked presenter.
    /// </summary>
    ITab ITabFactory.CreateTab(IApplication application)
    {
      return new Tab<SatelliteTab>("Satellites", new SatelliteTab(application));
    }

    public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
    {
      return new Tab<SatelliteTab>("Satellites", new SatelliteTab(application, dockedPresenter));
    }
  }
}
