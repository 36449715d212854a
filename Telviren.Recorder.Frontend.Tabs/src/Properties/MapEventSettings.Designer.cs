namespace Telviren.Recorder.Frontend.Tabs.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class MapEventSettings : global::System.Configuration.ApplicationSettingsBase, global::Telviren.Recorder.Frontend.Tabs.Configuration.IMapEventSettingsPage, global::Telviren.Recorder.Frontend.Interfaces.ISettingsPage {
        
        private static MapEventSettings defaultInstance = ((MapEventSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MapEventSettings())));
        
        public MapEventSettings() {
        }
        
        protected override void OnSettingChanging(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
            if (object.Equals(this[e.SettingName], e.NewValue))
            {
                e.Cancel = true;
                return;
            }
            base.OnSettingChanging(sender, e);
        }
        
        public static MapEventSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::Telviren.Recorder.Frontend.Tabs.Configuration.MapEventEntryCollection Entries {
            get {
                return ((global::Telviren.Recorder.Frontend.Tabs.Configuration.MapEventEntryCollection)(this["Entries"]));
            }
            set {
                this["Entries"] = value;
            }
        }
        
        event global::System.Configuration.SettingsSavingEventHandler global::Telviren.Recorder.Frontend.Interfaces.ISettingsPage.SettingsSaving
        {
            add
            {
                SettingsSaving += value;
            }
            remove
            {
                SettingsSaving -= value;
            }
        }
    }
}
