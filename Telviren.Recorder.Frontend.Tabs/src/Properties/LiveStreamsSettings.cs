/*
 * Holds the user-scoped settings of the live streams tab and exposes them through
 * ILiveStreamsSettingsPage, stored by ApplicationSettingsBase. A single shared Default instance is
 * kept, and each property reads or writes its value by name through the base indexer. Writes that
 * would not change a value are cancelled before they reach the base class. The screen for
 * full-screen display is not stored but derived from a stored position.
 */
namespace Telviren.Recorder.Frontend.Tabs.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class LiveStreamsSettings : global::System.Configuration.ApplicationSettingsBase, global::Telviren.Recorder.Frontend.Interfaces.Configuration.ILiveStreamsSettingsPage {
        
        /// <summary>
        /// Synchronized wraps the instance so the shared Default can be used from several threads.
        /// </summary>
        private static LiveStreamsSettings defaultInstance = ((LiveStreamsSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new LiveStreamsSettings())));
        
        public LiveStreamsSettings() {
        }

        public System.Windows.Forms.Screen TabsLiveStreamsFullScreenScreen
        {
            // Worked out on each read from TabsLiveStreamsFullScreenScreenPosition; there is no
            // setter, so choosing a screen means storing a position on it.
            get { return Core.Utilities.ScreenUtilities.NearPoint(TabsLiveStreamsFullScreenScreenPosition); }
        
        }

        protected override void OnSettingChanging(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
            // Example: setting TabsLiveStreamsDisplayStatistics to false while it is already false
            // is cancelled, so the value is not stored again and no PropertyChanged is raised.
            if (object.Equals(this[e.SettingName], e.NewValue))
            {
                e.Cancel = true;
                return;
            }

            // Only real changes reach the base class, which raises SettingChanging for
            // subscribers.
            base.OnSettingChanging(sender, e);
        }

        public static LiveStreamsSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Spherical")]
        public global::Telviren.SDK.Interfaces.RenderMode TabsLiveStreamsRenderMode {
            get {
                return ((global::Telviren.SDK.Interfaces.RenderMode)(this["TabsLiveStreamsRenderMode"]));
            }
            set {
                this["TabsLiveStreamsRenderMode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TabsLiveStreamsDisplayStatistics {
            get {
                return ((bool)(this["TabsLiveStreamsDisplayStatistics"]));
            }
            set {
                this["TabsLiveStreamsDisplayStatistics"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TabsLiveStreamsHsfPath {
            get {
                return ((string)(this["TabsLiveStreamsHsfPath"]));
            }
            set {
                this["TabsLiveStreamsHsfPath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TabsLiveStreamsFullScreenStartup {
            get {
                return ((bool)(this["TabsLiveStreamsFullScreenStartup"]));
            }
            set {
                this["TabsLiveStreamsFullScreenStartup"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point TabsLiveStreamsFullScreenScreenPosition {
            get {
                return ((global::System.Drawing.Point)(this["TabsLiveStreamsFullScreenScreenPosition"]));
            }
            set {
                this["TabsLiveStreamsFullScreenScreenPosition"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TabsLiveStreamsEnableSensitivityEditing {
            get {
                return ((bool)(this["TabsLiveStreamsEnableSensitivityEditing"]));
            }
            set {
                this["TabsLiveStreamsEnableSensitivityEditing"] = value;
            }
        }

        /// <summary>
        /// Forwards subscriptions made through ISettingsPage to the base class's SettingsSaving
        /// event, which ApplicationSettingsBase raises before Save writes the values.
        /// </summary>
        event global::System.Configuration.SettingsSavingEventHandler global::Telviren.Recorder.Frontend.Interfaces.ISettingsPage.SettingsSaving
        {
            add
            {
                this.SettingsSaving += value;
            }
            remove
            {
                this.SettingsSaving -= value;
            }
        }
    }
}
