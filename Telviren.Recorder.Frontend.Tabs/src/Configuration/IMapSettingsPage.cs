/*
 * Gets and sets the map's settings: the tile provider, the map icon and its rotation, the initial
 * zoom and the zoom range, offline mode, the GPS and shape directories, and the MBTiles file.
 */
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Configuration
{
    /// <summary>
    /// The map tab's and map service's settings.
    /// </summary>
    public interface IMapSettingsPage : ISettingsPage
    {
        /// <summary>
        /// MBTilesMapProvider.Identifier() gives the value that selects the MBTiles provider.
        /// </summary>
        string TabsMapProvider { get; set; }
        string TabsMapIcon { get; set; }
        double TabsMapIconRotation { get; set; }
        int TabsMapInitialZoom { get; set; }
        int TabsMapMinZoom { get; set; }
        int TabsMapMaxZoom { get; set; }
        bool TabsMapOfflineMode { get; set; }
        string ServicesMapsGpsDirectory { get; set; }
        string ServicesMapsShapeDirectory { get; set; }
        string ServicesMapsMbTilesFile { get; set; }
    }
}
