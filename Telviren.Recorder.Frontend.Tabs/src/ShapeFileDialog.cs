/*
 * Collects how a shapefile is drawn through three fields; the read-only properties return what the
 * fields hold once the dialog closes. The colour lives in the colour button's back colour, which
 * starts red.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Asks how to draw a shapefile on the map: its colour, outline only or hatched, and the
    /// EPSG code (SRID) of its coordinates.
    /// </summary>
    public class ShapeFileDialog : PropertiesDialog
    {
        private readonly Button _colorButton = new Button { BackColor = Color.Red };
        private readonly CheckBox _outlineOnlyCheckBox = new CheckBox { Text = "Outline only" };
        /// <summary>
        /// The SRID starts at 4326 and stays between 0 and 999999, so the cast in SRID always fits
        /// an int.
        /// </summary>
        private readonly NumericUpDown _sridUpDown = new NumericUpDown { Minimum = 0, Maximum = 999999, Value = 4326 };

        public ShapeFileDialog() : base("Shape file")
        {
            _colorButton.Click += (s, e) =>
            {
                // The colour dialog opens at the current colour; cancelling it keeps that colour.
                using (var dialog = new ColorDialog { Color = _colorButton.BackColor })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _colorButton.BackColor = dialog.Color;
                }
            };
            AddField("Colour", _colorButton);
            // The label is empty because the check box carries its own text.
            AddField("", _outlineOnlyCheckBox);
            AddField("SRID", _sridUpDown);
        }

        public Color Color
        {
            get { return _colorButton.BackColor; }
        }

        public bool OutlineOnly
        {
            get { return _outlineOnlyCheckBox.Checked; }
        }

        public int SRID
        {
            get { return (int)_sridUpDown.Value; }
        }
    }
}
