using Telviren.Recorder.Frontend.Core.Controls;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs.Configuration
{
    /// <summary>
    /// Asks for a new map event entry: the event's type and the icon that marks it on the map.
    /// </summary>
    public class NewMapEventEntryForm : PropertiesDialog
    {
        private readonly TextBox _eventTypeTextBox = new TextBox();
        private readonly PathTextBox _iconPathTextBox = new PathTextBox { Mode = PathTextBox.DialogMode.OpenFile, Filter = "Images|*.png;*.bmp;*.jpg;*.gif|All files|*.*", SelectedPath = new MapEventEntry().IconPath };

        public NewMapEventEntryForm() : base("New map event")
        {
            AddField("Event type", _eventTypeTextBox);
            AddField("Icon", _iconPathTextBox);
        }

        public string EventType
        {
            get { return _eventTypeTextBox.Text; }
        }

        public string IconPath
        {
            get { return _iconPathTextBox.SelectedPath; }
        }
    }
}
