/*
 * Implements IArduinoModel with no behaviour: the Process, both Update and OutgoingStreams calls
 * return without doing anything. Only Name and Presenter hold state, and whoever creates the model
 * sets them.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Arduino.Models
{
    public class DummyModel : IArduinoModel
    {
        public string Name { get; set; }

        public void Process(IMessage message)
        {
        }

        public void Update(Dictionary<string, List<object>> dictionary)
        {
        }

        public void Update(ArduinoSetPropertyRequest aspr)
        {
        }

        public void OutgoingStreams(List<ICatalogEntry> entries)
        {
        }

        public ArduinoPresenter Presenter { get; set; }
    }
}
