/*
 * Defines what the Arduino presenter needs from a per-grabber model: a name, a presenter
 * reference, message handling, updates from property reads or completed writes, and outgoing
 * stream entries.
 */
using Telviren.SDK.Interfaces.Messages;
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Arduino.Models
{
    public interface IArduinoModel
    {
        string Name { get; set; }

        void Process(IMessage message);
        
        void Update(Dictionary<string, List<object>> dictionary);

        void Update(ArduinoSetPropertyRequest aspr);

        void OutgoingStreams(List<ICatalogEntry> entries);

        ArduinoPresenter Presenter { get; set; }
    }
}
