namespace HostCsUtils.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        internal Resources() {
        }

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new HostMgd.Native.WldResourceManager("HostCsUtils.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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

        internal static string OverkillCMDIgnore {
            get {
                return ResourceManager.GetString("OverkillCMDIgnore", resourceCulture);
            }
        }

        internal static string OverkillCMDInputIgnore {
            get {
                return ResourceManager.GetString("OverkillCMDInputIgnore", resourceCulture);
            }
        }

        internal static string OverkillCMDInputTolerance {
            get {
                return ResourceManager.GetString("OverkillCMDInputTolerance", resourceCulture);
            }
        }

        internal static string OverkillCMDSelectOption {
            get {
                return ResourceManager.GetString("OverkillCMDSelectOption", resourceCulture);
            }
        }

        internal static string OverkillCMDTolerance {
            get {
                return ResourceManager.GetString("OverkillCMDTolerance", resourceCulture);
            }
        }

        internal static string OverkillEraseYN {
            get {
                return ResourceManager.GetString("OverkillEraseYN", resourceCulture);
            }
        }

        internal static string OverkillFailToLoad {
            get {
                return ResourceManager.GetString("OverkillFailToLoad", resourceCulture);
            }
        }

        internal static string OverkillFalse {
            get {
                return ResourceManager.GetString("OverkillFalse", resourceCulture);
            }
        }

        internal static string OverkillFormCancelButton {
            get {
                return ResourceManager.GetString("OverkillFormCancelButton", resourceCulture);
            }
        }

        internal static string OverkillFormColor {
            get {
                return ResourceManager.GetString("OverkillFormColor", resourceCulture);
            }
        }

        internal static string OverkillFormHelp {
            get {
                return ResourceManager.GetString("OverkillFormHelp", resourceCulture);
            }
        }

        internal static string OverkillFormIgnoreProperty {
            get {
                return ResourceManager.GetString("OverkillFormIgnoreProperty", resourceCulture);
            }
        }

        internal static string OverkillFormLayer {
            get {
                return ResourceManager.GetString("OverkillFormLayer", resourceCulture);
            }
        }

        internal static string OverkillFormLineType {
            get {
                return ResourceManager.GetString("OverkillFormLineType", resourceCulture);
            }
        }

        internal static string OverkillFormLineTypeScale {
            get {
                return ResourceManager.GetString("OverkillFormLineTypeScale", resourceCulture);
            }
        }

        internal static string OverkillFormLineWeight {
            get {
                return ResourceManager.GetString("OverkillFormLineWeight", resourceCulture);
            }
        }

        internal static string OverkillFormMaterial {
            get {
                return ResourceManager.GetString("OverkillFormMaterial", resourceCulture);
            }
        }

        internal static string OverkillFormOKButton {
            get {
                return ResourceManager.GetString("OverkillFormOKButton", resourceCulture);
            }
        }

        internal static string OverkillFormParameterSettings {
            get {
                return ResourceManager.GetString("OverkillFormParameterSettings", resourceCulture);
            }
        }

        internal static string OverkillFormPlotstyle {
            get {
                return ResourceManager.GetString("OverkillFormPlotstyle", resourceCulture);
            }
        }

        internal static string OverkillFormText {
            get {
                return ResourceManager.GetString("OverkillFormText", resourceCulture);
            }
        }

        internal static string OverkillFormThickness {
            get {
                return ResourceManager.GetString("OverkillFormThickness", resourceCulture);
            }
        }

        internal static string OverkillFormTolerance {
            get {
                return ResourceManager.GetString("OverkillFormTolerance", resourceCulture);
            }
        }

        internal static string OverkillFormTransparency {
            get {
                return ResourceManager.GetString("OverkillFormTransparency", resourceCulture);
            }
        }

        internal static string OverkillObjectsDeleted {
            get {
                return ResourceManager.GetString("OverkillObjectsDeleted", resourceCulture);
            }
        }

        internal static string OverkillObjectsModified {
            get {
                return ResourceManager.GetString("OverkillObjectsModified", resourceCulture);
            }
        }

        internal static string OverkillObjectsSelected0 {
            get {
                return ResourceManager.GetString("OverkillObjectsSelected0", resourceCulture);
            }
        }

        internal static string OverkillObjectsSelected1 {
            get {
                return ResourceManager.GetString("OverkillObjectsSelected1", resourceCulture);
            }
        }

        internal static string OverkillOnLockedLayer {
            get {
                return ResourceManager.GetString("OverkillOnLockedLayer", resourceCulture);
            }
        }

        internal static string OverkillParameterFillNotOK {
            get {
                return ResourceManager.GetString("OverkillParameterFillNotOK", resourceCulture);
            }
        }

        internal static string OverkillParameterLocked {
            get {
                return ResourceManager.GetString("OverkillParameterLocked", resourceCulture);
            }
        }

        internal static string OverkillParameterLockedMessage {
            get {
                return ResourceManager.GetString("OverkillParameterLockedMessage", resourceCulture);
            }
        }

        internal static string OverkillTrue {
            get {
                return ResourceManager.GetString("OverkillTrue", resourceCulture);
            }
        }
    }
}
