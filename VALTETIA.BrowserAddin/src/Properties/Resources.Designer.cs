//------------------------------------------------------------------------------
// Strongly typed access to the add-in's images (Resources.resx): the toolbar's, the dialogs' and
// the call menu's images, and one flag per lower-case ISO country code (through ResourceManager).
//------------------------------------------------------------------------------

namespace VALTETIA.BrowserAddin.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("VALTETIA.BrowserAddin.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap avayared {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("avayared", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap call {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("call", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap color24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("color24", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap css {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("css", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Help {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Help", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap info {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("info", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap locale22 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("locale22", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Off {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Off", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap On {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("On", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap PageAllowed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PageAllowed", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap PageBlocked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PageBlocked", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap unknown {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("unknown", resourceCulture)));
            }
        }
    }
}
