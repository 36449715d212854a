/*
 * Holds the map tab's user-scoped settings: the provider, position icon and rotation, zoom limits,
 * offline mode, and the GPS, shape and tile file locations that MapService and the map read. Each
 * property reads or writes the base indexer under its own name string, casts the result to its
 * type, and takes its default from the attribute above it. Default returns one shared synchronized
 * instance. OnSettingChanging cancels any write equal to the stored value before it is stored. The
 * SettingsSaving event of the settings page interface is forwarded to the base class event.
 */
namespace Telviren.Recorder.Frontend.Tabs.Properties {
    
    
    /// <summary>
    /// Implements IMapSettingsPage, the interface MapService goes through for
    /// ServicesMapsGpsDirectory and ServicesMapsShapeDirectory.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class MapSettings : global::System.Configuration.ApplicationSettingsBase, global::Telviren.Recorder.Frontend.Tabs.Configuration.IMapSettingsPage {
        
        /// <summary>
        /// A single shared instance, wrapped by Synchronized, is what Default returns.
        /// </summary>
        private static MapSettings defaultInstance = ((MapSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MapSettings())));
        
        /// <summary>
        /// Calling this directly gives a separate instance that is not wrapped by Synchronized;
        /// only Default returns the shared one.
        /// </summary>
        public MapSettings() {
        }
        
        /// <summary>
        /// The current value is read through the indexer and compared with object.Equals, which
        /// compares boxed numbers, bools and strings by value. For example, writing 15 over a
        /// stored TabsMapInitialZoom of 15 is cancelled, while writing 16 goes through.
        /// </summary>
        protected override void OnSettingChanging(object sender, global::System.Configuration.SettingChangingEventArgs e) {
            // Assigning the same value is cancelled, so an unchanged map setting raises no change
            // event.
            if (object.Equals(this[e.SettingName], e.NewValue))
            {
                // With Cancel set, the indexer does not store the new value, and returning here
                // skips the base call, so SettingChanging handlers are not told of the write.
                e.Cancel = true;
                return;
            }

            // Only a real change reaches the base method, which raises SettingChanging; its
            // handlers can still cancel the write.
            base.OnSettingChanging(sender, e);
        }

        /// <summary>
        /// Every caller of Default gets the same instance, so a value set through it is seen by
        /// every other user of Default.
        /// </summary>
        public static MapSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GoogleMap")]
        public string TabsMapProvider {
            get {
                // The cast works because the stored value already has the property's type; default
                // text such as "-25" or "False" is converted to a double or a bool before it is
                // stored.
                return ((string)(this["TabsMapProvider"]));
            }
            set {
                // Setters go through the indexer, so OnSettingChanging sees each write first; the
                // new value stays in memory until the settings are saved.
                this["TabsMapProvider"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Resources/sort_up.png")]
        public string TabsMapIcon {
            get {
                return ((string)(this["TabsMapIcon"]));
            }
            set {
                this["TabsMapIcon"] = value;
            }
        }
        
        /// <summary>
        /// Rotation for the position icon; the default is -25.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-25")]
        public double TabsMapIconRotation {
            get {
                return ((double)(this["TabsMapIconRotation"]));
            }
            set {
                this["TabsMapIconRotation"] = value;
            }
        }
        
        /// <summary>
        /// The default starting zoom of 15 lies between the default minimum of 1 and maximum of 20;
        /// the values are not checked against each other here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public int TabsMapInitialZoom {
            get {
                return ((int)(this["TabsMapInitialZoom"]));
            }
            set {
                this["TabsMapInitialZoom"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int TabsMapMinZoom {
            get {
                return ((int)(this["TabsMapMinZoom"]));
            }
            set {
                this["TabsMapMinZoom"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int TabsMapMaxZoom {
            // No check here keeps the maximum zoom at or above TabsMapMinZoom.
            get {
                return ((int)(this["TabsMapMaxZoom"]));
            }
            set {
                this["TabsMapMaxZoom"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TabsMapOfflineMode {
            get {
                return ((bool)(this["TabsMapOfflineMode"]));
            }
            set {
                this["TabsMapOfflineMode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServicesMapsGpsDirectory {
            // An empty value, which is the default, means MapService starts no track-reading
            // thread.
            get {
                // MapService tests this value with String.IsNullOrEmpty, so a null value is
                // treated like the empty default.
                return ((string)(this["ServicesMapsGpsDirectory"]));
            }
            set {
                this["ServicesMapsGpsDirectory"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServicesMapsShapeDirectory {
            // An empty value, which is the default, means MapService lists no shape files.
            get {
                // If a directory is set but does not exist, MapService skips it and lists no shape
                // files.
                return ((string)(this["ServicesMapsShapeDirectory"]));
            }
            set {
                this["ServicesMapsShapeDirectory"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServicesMapsMbTilesFile {
            get {
                return ((string)(this["ServicesMapsMbTilesFile"]));
            }
            set {
                this["ServicesMapsMbTilesFile"] = value;
            }
        }

        /// <summary>
        /// Forwards subscriptions through the settings page interface to the base class event.
        /// </summary>
        event global::System.Configuration.SettingsSavingEventHandler global::Telviren.Recorder.Frontend.Interfaces.ISettingsPage.SettingsSaving
        {
            add
            {
                // A handler added through the interface joins the base SettingsSaving event, so it
                // runs on a save just as a direct subscriber would.
                this.SettingsSaving += value;
            }
            remove
            {
                // Removal goes through the same base event, so the delegate passed must be the one
                // that was added.
                this.SettingsSaving -= value;
            }
        }
    }
}
