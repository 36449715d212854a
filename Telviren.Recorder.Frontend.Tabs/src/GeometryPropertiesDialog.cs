/*
 * Edits a recording area's data in two fields: a text box for the name and a drop-down list filled
 * from the RecordingBehaviour values. The passed data fills the fields when the form loads. Result
 * builds new data from the fields and leaves the passed object unchanged.
 */
using System;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Edits a recording area: the recording name set on entering it and whether recording runs
    /// only inside it or only outside it.
    /// </summary>
    public class GeometryPropertiesDialog : PropertiesDialog
    {
        private readonly TextBox _recordingNameTextBox = new TextBox();
        private readonly ComboBox _behaviourComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public GeometryPropertiesDialog(MapPolygon.PolygonData data) : base("Recording area")
        {
            _behaviourComboBox.DataSource = Enum.GetValues(typeof(RecordingBehaviour));
            AddField("Recording name", _recordingNameTextBox);
            AddField("Behaviour", _behaviourComboBox);
            // The fields are filled on Load, once the combo's items from its data source are in
            // place, so that SelectedItem can match the behaviour.
            Load += (s, e) =>
            {
                _recordingNameTextBox.Text = data.RecordingName;
                _behaviourComboBox.SelectedItem = data.Behaviour;
            };
        }

        public MapPolygon.PolygonData Result
        {
            get
            {
                return new MapPolygon.PolygonData
                {
                    RecordingName = _recordingNameTextBox.Text,
                    Behaviour = (RecordingBehaviour)_behaviourComboBox.SelectedItem
                };
            }
        }
    }
}
