namespace Telviren.Recorder.Frontend.Application.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Plugins : global::System.Configuration.ApplicationSettingsBase, Telviren.Recorder.Frontend.Interfaces.Configuration.IPluginsSettingsPage
    {
        
        protected override void OnPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
            base.OnPropertyChanged(sender, e);
        }
        
        public static Plugins Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n " +
            " <string>Pipeline</string>\r\n  <string>Settings</string>\r\n  <string>Live streams</" +
            "string>\r\n  <string>Map</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection TabsToLoad {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["TabsToLoad"]));
            }
            set {
                this["TabsToLoad"] = value;
            }
        }


        private static Plugins defaultInstance = ((Plugins)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Plugins())));

        event global::System.Configuration.SettingsSavingEventHandler Telviren.Recorder.Frontend.Interfaces.ISettingsPage.SettingsSaving
        {
            add { SettingsSaving += value; }
            remove { SettingsSaving -= value; }
        }
    }
}
