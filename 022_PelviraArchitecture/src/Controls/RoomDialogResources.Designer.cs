namespace Pelvira.Architecture.Controls
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RoomDialogResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal RoomDialogResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Pelvira.Architecture.Controls.RoomDialogResources", typeof(RoomDialogResources).Assembly);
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

        internal static string StdMarkerName_NameAndArea {
            get {
                return ResourceManager.GetString("StdMarkerName_NameAndArea", resourceCulture);
            }
        }

        internal static string StdMarkerName_RoomNumber {
            get {
                return ResourceManager.GetString("StdMarkerName_RoomNumber", resourceCulture);
            }
        }

        internal static string StdMarkerName_Area {
            get {
                return ResourceManager.GetString("StdMarkerName_Area", resourceCulture);
            }
        }

        internal static string StdMarkerName_NameAndFinishedArea {
            get {
                return ResourceManager.GetString("StdMarkerName_NameAndFinishedArea", resourceCulture);
            }
        }

        internal static string StdMarkerName_FinishedArea {
            get {
                return ResourceManager.GetString("StdMarkerName_FinishedArea", resourceCulture);
            }
        }

        internal static string NumberOfSelectedRooms_Format {
            get {
                return ResourceManager.GetString("NumberOfSelectedRooms_Format", resourceCulture);
            }
        }

        internal static string SelectFloorCrossSection_Prompt {
            get {
                return ResourceManager.GetString("SelectFloorCrossSection_Prompt", resourceCulture);
            }
        }

        internal static string SpecifyInsertionPoint_Prompt {
            get {
                return ResourceManager.GetString("SpecifyInsertionPoint_Prompt", resourceCulture);
            }
        }

        internal static string Garniture_ElementType_ColumnCaption {
            get {
                return ResourceManager.GetString("Garniture_ElementType_ColumnCaption", resourceCulture);
            }
        }

        internal static string Garniture_Name_ColumnCaption {
            get {
                return ResourceManager.GetString("Garniture_Name_ColumnCaption", resourceCulture);
            }
        }

        internal static string Garniture_TypeCalculateBy_ColumnCaption {
            get {
                return ResourceManager.GetString("Garniture_TypeCalculateBy_ColumnCaption", resourceCulture);
            }
        }

        internal static string Garniture_Floor {
            get {
                return ResourceManager.GetString("Garniture_Floor", resourceCulture);
            }
        }

        internal static string Garniture_Walls {
            get {
                return ResourceManager.GetString("Garniture_Walls", resourceCulture);
            }
        }

        internal static string Garniture_Ceiling {
            get {
                return ResourceManager.GetString("Garniture_Ceiling", resourceCulture);
            }
        }

        internal static string Flooring_LayerName_ColumnCaption {
            get {
                return ResourceManager.GetString("Flooring_LayerName_ColumnCaption", resourceCulture);
            }
        }

        internal static string Flooring_Thickness_ColumnCaption {
            get {
                return ResourceManager.GetString("Flooring_Thickness_ColumnCaption", resourceCulture);
            }
        }
    }
}
