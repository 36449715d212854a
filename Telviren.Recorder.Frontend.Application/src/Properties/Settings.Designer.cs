namespace Telviren.Recorder.Frontend.Application.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase, Telviren.Recorder.Frontend.Interfaces.Configuration.ILayoutSettingsPage, Telviren.Recorder.Frontend.Interfaces.Configuration.IBrandingSettingsPage, Telviren.Recorder.Frontend.Interfaces.Configuration.IGeneralSettingsPage
    {
        public global::System.Windows.Forms.Screen InitialScreen {
            get {
                System.Drawing.Point p = LayoutInitialScreenPosition;
                return Telviren.Recorder.Frontend.Core.Utilities.ScreenUtilities.NearPoint(p);
            }
        }

        protected override void OnPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
            base.OnPropertyChanged(sender, e);
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("95")]
        public int LayoutButtonWidth {
            get {
                return ((int)(this["LayoutButtonWidth"]));
            }
            set {
                this["LayoutButtonWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("95")]
        public int LayoutButtonHeight {
            get {
                return ((int)(this["LayoutButtonHeight"]));
            }
            set {
                this["LayoutButtonHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::Telviren.Recorder.Frontend.Interfaces.WindowState LayoutInitialWindowState {
            get {
                return ((global::Telviren.Recorder.Frontend.Interfaces.WindowState)(this["LayoutInitialWindowState"]));
            }
            set {
                this["LayoutInitialWindowState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point LayoutInitialScreenPosition {
            get {
                return ((global::System.Drawing.Point)(this["LayoutInitialScreenPosition"]));
            }
            set {
                this["LayoutInitialScreenPosition"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Resources/Icon1.ico")]
        public string BrandingApplicationIconPath {
            get {
                return ((string)(this["BrandingApplicationIconPath"]));
            }
            set {
                this["BrandingApplicationIconPath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Telviren Movie Recorder")]
        public string BrandingApplicationTitle {
            get {
                return ((string)(this["BrandingApplicationTitle"]));
            }
            set {
                this["BrandingApplicationTitle"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Resources/logo_groot.png")]
        public string BrandingBackgroundImage {
            get {
                return ((string)(this["BrandingBackgroundImage"]));
            }
            set {
                this["BrandingBackgroundImage"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string RecorderHost {
            get {
                return ((string)(this["RecorderHost"]));
            }
            set {
                this["RecorderHost"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12345")]
        public ushort RecorderPort {
            get {
                return ((ushort)(this["RecorderPort"]));
            }
            set {
                this["RecorderPort"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowButtonBar {
            get {
                return ((bool)(this["ShowButtonBar"]));
            }
            set {
                this["ShowButtonBar"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InitialLayoutConfigurationPath {
            get {
                return ((string)(this["InitialLayoutConfigurationPath"]));
            }
            set {
                this["InitialLayoutConfigurationPath"] = value;
            }
        }

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		event global::System.Configuration.SettingsSavingEventHandler Telviren.Recorder.Frontend.Interfaces.ISettingsPage.SettingsSaving
		{
			add { SettingsSaving += value; }
			remove { SettingsSaving -= value; }
		}
	}
}
