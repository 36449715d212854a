using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Configuration
{
    /// <summary>
    /// The icons that the map shows for the events of the streams.
    /// </summary>
    public interface IMapEventSettingsPage : ISettingsPage
    {
        MapEventEntryCollection Entries { get; set; }
    }
}
