/*
 * Provides a WinForms editor for the virtual camera settings page: three drop-down lists filled
 * with enum values, plus a toggle button for enabling. The constructor fills the lists first.
 * UpdateGUI then copies the page's values into the controls, and PersistControlValues casts the
 * selections back onto the page. The nested exported component supplies the page and builds a
 * fresh editor for each request.
 */
using Telviren.Recorder.Frontend.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Telviren.SDK.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration
{
    public partial class DirectShowVirtualCamConfigurationControl : UserControl, ISettingsEditor<IDirectShowVirtualCamSettingsPage>
    {
        /// <summary>
        /// Captions for the toggle button: CheckStateChanged shows ENABLED when it is checked and
        /// DISABLED otherwise.
        /// </summary>
        public const string ENABLED = "Enabled";
        public const string DISABLED = "Disabled";

        public Control EditorControl { get { return this; } }

        public void UpdateGUI(ISettingsPage settings)
        {
            IDirectShowVirtualCamSettingsPage settingsPage = (IDirectShowVirtualCamSettingsPage)settings;

            comboRendermode.SelectedItem = settingsPage.RenderMode;
            comboFps.SelectedItem = settingsPage.Framerate;
            comboSize.SelectedItem = settingsPage.Size;
            checkBoxEnableDisable.Checked = settingsPage.Enable;
            
            // Called directly because assigning Checked its current value raises no event, which
            // would otherwise leave the designer's "Enable" caption on an unchecked box.
            CheckStateChanged(this, null);
        }

        public void PersistControlValues(ISettingsPage settings)
        {
            IDirectShowVirtualCamSettingsPage settingsPage = (IDirectShowVirtualCamSettingsPage)settings;

            // The unboxing casts need each list to have a selection, since casting a null
            // SelectedItem to an enum throws.
            settingsPage.RenderMode = (RenderMode)comboRendermode.SelectedItem;
            settingsPage.Framerate = (VirtualCamFps)comboFps.SelectedItem;
            settingsPage.Size = (VirtualCamSize)comboSize.SelectedItem;
            settingsPage.Enable = checkBoxEnableDisable.Checked;
        }

        public DirectShowVirtualCamConfigurationControl()
        {
            InitializeComponent();

            // Enum.GetValues yields boxed values, so assigning page values to SelectedItem matches
            // list entries by value.
            comboRendermode.DataSource = Enum.GetValues(typeof(RenderMode));
            comboFps.DataSource = Enum.GetValues(typeof(VirtualCamFps));
            comboSize.DataSource = Enum.GetValues(typeof(VirtualCamSize));

            checkBoxEnableDisable.CheckStateChanged += CheckStateChanged;
        }

        private void CheckStateChanged(object sender, System.EventArgs e)
        {
            checkBoxEnableDisable.Text = checkBoxEnableDisable.Checked ? ENABLED : DISABLED;
        }

        [Export(typeof(ISettingsComponent))]
        public class VirtualCamSettingsComponent : ISettingsComponent<IDirectShowVirtualCamSettingsPage>
        {
            public int Order { get { return 0; } }
            public string Namespace { get { return "Tabs.DirectShowVirtualCam"; } }
            public ISettingsPage Page { get { return Properties.Settings.Default; } }

            /// <summary>
            /// The application argument is unused; every call returns a new, independent control.
            /// </summary>
            public ISettingsEditor CreateEditor(IApplication application)
            {
                return new DirectShowVirtualCamConfigurationControl();
            }
        }
    }
}
