namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase, Configuration.IDirectShowVirtualCamSettingsPage {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Spherical")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Telviren.SDK.Interfaces.RenderMode RenderMode {
            get {
                return ((global::Telviren.SDK.Interfaces.RenderMode)(this["RenderMode"]));
            }
            set {
                this["RenderMode"] = value;
            }
        }
        event System.Configuration.SettingsSavingEventHandler Interfaces.ISettingsPage.SettingsSaving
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

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("twentyfive")]
        public Configuration.VirtualCamFps Framerate {
            get {
                return ((global::Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration.VirtualCamFps)(this["Framerate"]));
            }
            set {
                this["Framerate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("w1280xh720")]
        public Configuration.VirtualCamSize Size {
            get {
                return ((global::Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration.VirtualCamSize)(this["Size"]));
            }
            set {
                this["Size"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Enable {
            get {
                return ((bool)(this["Enable"]));
            }
            set {
                this["Enable"] = value;
            }
        }
    }
}
