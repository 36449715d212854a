/*
 * Edits a rotation component as three rows, one per axis, each with an angle and an invert box,
 * plus an Apply and Refresh row. X, Y and Z map to Roll, Pitch and Yaw, with index 0, 1 and 2 of
 * both arrays. Apply packs the fields into a SetRotationRequest and sends it through the
 * presenter's application's recorder client. Refresh only raises RefreshClicked, and whoever
 * handles it answers through UpdateValues, which parses the values into a request and copies it
 * back into the fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation.Views
{
    /// <summary>
    /// Editor of a rotation transform: the rotation about X, Y and Z in degrees and the inversion of
    /// each axis, applied to the component through a SetRotationRequest.
    /// </summary>
    public class RotationControl : UserControl, ITransformView
    {
        private readonly string _componentName;
        private readonly TransformsPresenter _presenter;
        private readonly NumericUpDown[] _rotations = new NumericUpDown[3];
        private readonly CheckBox[] _inversions = new CheckBox[3];

        public event EventHandler RefreshClicked;

        public RotationControl(string componentName, TransformsPresenter presenter)
        {
            _componentName = componentName;
            _presenter = presenter;

            // Four rows: three axis rows and a last row for the buttons.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4 };
            string[] axes = { "X", "Y", "Z" };
            for (int i = 0; i < 3; i++)
            {
                // Each angle runs from -360 to 360 with two decimals; values coming from
                // UpdateValues are clamped into this range.
                _rotations[i] = new NumericUpDown { Minimum = -360, Maximum = 360, DecimalPlaces = 2, Width = 100 };
                _inversions[i] = new CheckBox { Text = "Invert " + axes[i], AutoSize = true };
                table.Controls.Add(new Label { Text = "Rotate " + axes[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(_rotations[i], 1, i);
                table.Controls.Add(_inversions[i], 2, i);
            }

            var apply = new Button { Text = "Apply", AutoSize = true };
            apply.Click += (s, e) => Apply();
            var refresh = new Button { Text = "Refresh", AutoSize = true };
            refresh.Click += (s, e) => RefreshClicked?.Invoke(this, EventArgs.Empty);
            table.Controls.Add(apply, 1, 3);
            table.Controls.Add(refresh, 2, 3);
            Controls.Add(table);
        }

        private void Apply()
        {
            // The decimal field values become doubles, and each invert flag is taken straight from
            // its box.
            var request = new SetRotationRequest
            {
                ComponentName = _componentName,
                Roll = (double)_rotations[0].Value,
                Pitch = (double)_rotations[1].Value,
                Yaw = (double)_rotations[2].Value,
                RollInvert = _inversions[0].Checked,
                PitchInvert = _inversions[1].Checked,
                YawInvert = _inversions[2].Checked,
            };
            // The request is sent on the UI thread, within the click.
            request.Apply(_presenter.Application.RecorderClient);
        }

        public void UpdateValues(Dictionary<string, List<object>> values)
        {
            if (InvokeRequired)
            {
                // When called from another thread, the same dictionary is posted to the UI thread,
                // and the caller returns without waiting.
                BeginInvoke(new Action(() => UpdateValues(values)));
                return;
            }

            SetRotationRequest request;
            // Values that do not parse leave every field as it was.
            if (!SetRotationRequest.TryParse(values, out request))
                return;

            _rotations[0].Value = Clamp(request.Roll);
            _rotations[1].Value = Clamp(request.Pitch);
            _rotations[2].Value = Clamp(request.Yaw);
            _inversions[0].Checked = request.RollInvert;
            _inversions[1].Checked = request.PitchInvert;
            _inversions[2].Checked = request.YawInvert;
        }

        private decimal Clamp(double value)
        {
            // The X field's limits serve all three axes, since all share -360 to 360; for example,
            // 400 becomes 360 and -720 becomes -360.
            return Math.Max(_rotations[0].Minimum, Math.Min(_rotations[0].Maximum, (decimal)value));
        }
    }
}
