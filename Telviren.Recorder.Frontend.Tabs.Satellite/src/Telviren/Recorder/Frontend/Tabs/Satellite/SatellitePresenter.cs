/*
 * Links a SatelliteTab view to the application through the TabPresenter base. The docked form
 * first runs the plain constructor, then keeps the docked tab's presenter.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Satellite
{
    public class SatellitePresenter : TabPresenter<SatelliteTab>
    {
        public SatellitePresenter(SatelliteTab view, IApplication application)
            : base(view, application)
        {

        }

        public SatellitePresenter(SatelliteTab view, IApplication application, ITabPresenter dockedPresenter)
            : this(view, application)
        {
            // Assigned only after the base constructor has run with the view and application.
            DockedPresenter = dockedPresenter;
        }
    }
}
