/*
 * The bar under the live streams. Three radio buttons choose the render mode, and checking one
 * raises RenderModeButtonPressed with its mode. Any change to a sensitivity bar or check box
 * raises SensitivitySettingsChanged, and the save button raises SaveSensitivitySettingsClick. The
 * Sensitivity properties convert bar positions of 0 to 100 into 0 to 1. Built with an application,
 * the live streams page decides whether the sensitivity panel shows and the layout page sizes the
 * mode buttons, and both are applied again whenever that page raises SettingsSaving.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core.Controls;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.SDK.Interfaces;
using Telviren.Recorder.Frontend.Tabs.Properties;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// The live streams' bottom bar: the render mode buttons and, when the live streams settings
    /// allow editing, the viewer's sensitivity, inversion and flip, with a button that saves them.
    /// Sensitivities run from 0 to 1.
    /// </summary>
    public class CameraStreamsButtonBar : UserControl
    {
        private readonly IApplication _application;
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
        /// <summary>
        /// A static factory, so the buttons can be built in field initializers before any
        /// constructor runs.
        /// </summary>
        private readonly RadioButton _selectionModeButton = ModeButton(Resources.selection, "Cameras");
        private readonly RadioButton _panoramicModeButton = ModeButton(Resources.panorama, "Panorama");
        private readonly RadioButton _sphereModeButton = ModeButton(Resources.sphere, "Sphere");
        private readonly FlowLayoutPanel _sensitivityPanel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        /// <summary>
        /// Each bar runs from 0 to 100 (set by TrackBarExtra), and the Sensitivity properties
        /// divide its position by 100.
        /// </summary>
        private readonly TrackBarExtra _sensitivityX = new TrackBarExtra { Size = new Size(120, 70) };
        private readonly TrackBarExtra _sensitivityY = new TrackBarExtra { Size = new Size(120, 70) };
        private readonly TrackBarExtra _sensitivityZoom = new TrackBarExtra { Size = new Size(120, 70) };
        private readonly CheckBox _invertX = new CheckBox { Text = "Invert X", AutoSize = true };
        private readonly CheckBox _invertY = new CheckBox { Text = "Invert Y", AutoSize = true };
        private readonly CheckBox _flip = new CheckBox { Text = "Flip", AutoSize = true };
        private readonly Button _saveButton = new Button { BackgroundImage = Resources.floppy_disk, BackgroundImageLayout = ImageLayout.Zoom, Size = new Size(70, 70) };

        public event EventHandler<RenderModeButtonPressedEventArgs> RenderModeButtonPressed;
        public event EventHandler SensitivitySettingsChanged;
        public event EventHandler SaveSensitivitySettingsClick;

        public CameraStreamsButtonBar()
        {
            _sensitivityX.DisplayName("Sensitivity X");
            _sensitivityY.DisplayName("Sensitivity Y");
            _sensitivityZoom.DisplayName("Zoom sensitivity");
            var checkBoxes = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true };
            checkBoxes.Controls.AddRange(new Control[] { _invertX, _invertY, _flip });
            _sensitivityPanel.Controls.AddRange(new Control[] { _sensitivityX, _sensitivityY, _sensitivityZoom, checkBoxes, _saveButton });
            // The three radio buttons share one container, so checking one unchecks the other two.
            _panel.Controls.AddRange(new Control[] { _selectionModeButton, _panoramicModeButton, _sphereModeButton, _sensitivityPanel });
            Controls.Add(_panel);
            Size = new Size(900, 95);

            foreach (var button in new[] { _selectionModeButton, _panoramicModeButton, _sphereModeButton })
            {
                // CheckedChanged fires for the button turning off as well as the one turning on;
                // OnRenderModeButtonChecked ignores the first.
                button.CheckedChanged += OnRenderModeButtonChecked;
            }
            foreach (var trackBar in new[] { _sensitivityX, _sensitivityY, _sensitivityZoom })
            {
                // ValueChanged also fires when a Sensitivity property is set in code, so setting
                // them raises SensitivitySettingsChanged too.
                trackBar.Observe.ValueChanged += OnSensitivityChanged;
            }
            foreach (var checkBox in new[] { _invertX, _invertY, _flip })
            {
                // The same holds for check boxes: setting InvertX, InvertY or Flip in code raises
                // SensitivitySettingsChanged.
                checkBox.CheckedChanged += OnSensitivityChanged;
            }
            _saveButton.Click += (s, e) => SaveSensitivitySettingsClick?.Invoke(this, EventArgs.Empty);
        }

        public CameraStreamsButtonBar(IApplication application) : this()
        {
            _application = application;
            var liveStreamsSettings = application.Settings.GetPage<ILiveStreamsSettingsPage>();
            // Re-reading on each save lets the editing option take effect without rebuilding the
            // bar.
            liveStreamsSettings.SettingsSaving += (s, e) => ApplySettings();
            application.Settings.GetPage<ILayoutSettingsPage>().SettingsSaving += (s, e) => ResizeButtons();
            // Both run here because, during the parameterless constructor, _application was still
            // null, so ResizeButtons returned early.
            ResizeButtons();
            ApplySettings();
        }

        public double SensitivityX
        {
            // For example, position 35 reads as 0.35.
            get { return _sensitivityX.Observe.Value / 100.0; }
            // 0.356 becomes 35.6, rounds to 36 and reads back as 0.36; 1.5 is clamped to 100 and
            // reads as 1.0. From another thread, the move is posted, so a read straight after may
            // still see the old position.
            set { _sensitivityX.value(value * 100); }
        }

        public double SensitivityY
        {
            get { return _sensitivityY.Observe.Value / 100.0; }
            set { _sensitivityY.value(value * 100); }
        }

        public double SensitivityZoom
        {
            get { return _sensitivityZoom.Observe.Value / 100.0; }
            set { _sensitivityZoom.value(value * 100); }
        }

        public bool InvertX
        {
            get { return _invertX.Checked; }
            set { _invertX.Checked = value; }
        }

        public bool InvertY
        {
            get { return _invertY.Checked; }
            set { _invertY.Checked = value; }
        }

        public bool Flip
        {
            get { return _flip.Checked; }
            set { _flip.Checked = value; }
        }

        internal void UpdateRenderMode(RenderMode renderMode)
        {
            if (InvokeRequired)
            {
                // Posted without waiting, so the caller returns before the buttons change.
                BeginInvoke(() => UpdateRenderMode(renderMode));
                return;
            }

            // Checking the matching button in code raises CheckedChanged, so this update also
            // raises RenderModeButtonPressed for the same mode. A mode outside the three leaves
            // all buttons unchecked.
            _sphereModeButton.Checked = renderMode == RenderMode.Spherical;
            _panoramicModeButton.Checked = renderMode == RenderMode.Panoramic;
            _selectionModeButton.Checked = renderMode == RenderMode.Selection;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Every resize sets the mode buttons back to the layout page's size.
            ResizeButtons();
        }

        private static RadioButton ModeButton(Image image, string toolTip)
        {
            return new RadioButton
            {
                Appearance = Appearance.Button,
                BackgroundImage = image,
                BackgroundImageLayout = ImageLayout.Zoom,
                Size = new Size(95, 95),
                Margin = new Padding(3, 0, 3, 0),
                Text = toolTip,
                TextAlign = ContentAlignment.BottomCenter
            };
        }

        private void ApplySettings()
        {
            // When editing is off, the whole panel is hidden, the save button included.
            _sensitivityPanel.Visible = _application.Settings.GetPage<ILiveStreamsSettingsPage>().TabsLiveStreamsEnableSensitivityEditing;
        }

        private void ResizeButtons()
        {
            // _application is null during the parameterless constructor, including the OnResize
            // caused by setting Size, so the buttons keep the 95 by 95 pixels set in ModeButton.
            if (_application == null)
            {
                return;
            }

            var layout = _application.Settings.GetPage<ILayoutSettingsPage>();
            foreach (var button in new[] { _selectionModeButton, _panoramicModeButton, _sphereModeButton })
            {
                button.Size = new Size(layout.LayoutButtonWidth, layout.LayoutButtonHeight);
            }
        }

        private void OnRenderModeButtonChecked(object sender, EventArgs e)
        {
            var button = (RadioButton)sender;
            // Unchecks are ignored, and so is a check with no subscriber.
            if (!button.Checked || RenderModeButtonPressed == null)
            {
                return;
            }

            // Any button other than the panorama or sphere button maps to Selection.
            var renderMode = button == _panoramicModeButton ? RenderMode.Panoramic
                : button == _sphereModeButton ? RenderMode.Spherical
                : RenderMode.Selection;
            RenderModeButtonPressed(this, new RenderModeButtonPressedEventArgs { RenderMode = renderMode });
        }

        private void OnSensitivityChanged(object sender, EventArgs e)
        {
            SensitivitySettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        public class RenderModeButtonPressedEventArgs : EventArgs
        {
            public RenderMode RenderMode { get; set; }
        }
    }
}
