namespace MovieMaker.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MovieMaker.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap TELVIREN_LOGO_DIAP_LB {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TELVIREN_LOGO_DIAP_LB", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap media_play_green {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("media_play_green", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap media_pause_red {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("media_pause_red", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap loudspeaker {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("loudspeaker", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap loudspeaker_delete {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("loudspeaker_delete", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap switch2_on {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("switch2_on", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap switch2_off {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("switch2_off", resourceCulture))); }
        }
    }
}
