namespace VelleVel.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class DialogStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DialogStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VelleVel.Resources.DialogStrings", typeof(DialogStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string title_bead {
            get {
                return ResourceManager.GetString("title_bead", resourceCulture);
            }
        }
        
        internal static string title_bend {
            get {
                return ResourceManager.GetString("title_bend", resourceCulture);
            }
        }
        
        internal static string title_bendbyedges {
            get {
                return ResourceManager.GetString("title_bendbyedges", resourceCulture);
            }
        }
        
        internal static string title_bendEdge {
            get {
                return ResourceManager.GetString("title_bendEdge", resourceCulture);
            }
        }
        
        internal static string title_closingCorners {
            get {
                return ResourceManager.GetString("title_closingCorners", resourceCulture);
            }
        }
        
        internal static string title_curling {
            get {
                return ResourceManager.GetString("title_curling", resourceCulture);
            }
        }
        
        internal static string title_hole {
            get {
                return ResourceManager.GetString("title_hole", resourceCulture);
            }
        }
        
        internal static string title_jalousie {
            get {
                return ResourceManager.GetString("title_jalousie", resourceCulture);
            }
        }
        
        internal static string title_jog {
            get {
                return ResourceManager.GetString("title_jog", resourceCulture);
            }
        }
        
        internal static string title_jointBend {
            get {
                return ResourceManager.GetString("title_jointBend", resourceCulture);
            }
        }
        
        internal static string title_jumper {
            get {
                return ResourceManager.GetString("title_jumper", resourceCulture);
            }
        }
        
        internal static string title_overSegment {
            get {
                return ResourceManager.GetString("title_overSegment", resourceCulture);
            }
        }
        
        internal static string title_plate {
            get {
                return ResourceManager.GetString("title_plate", resourceCulture);
            }
        }
        
        internal static string title_reamer {
            get {
                return ResourceManager.GetString("title_reamer", resourceCulture);
            }
        }
        
        internal static string title_rib {
            get {
                return ResourceManager.GetString("title_rib", resourceCulture);
            }
        }
        
        internal static string title_ruled {
            get {
                return ResourceManager.GetString("title_ruled", resourceCulture);
            }
        }
        
        internal static string title_ruledLine {
            get {
                return ResourceManager.GetString("title_ruledLine", resourceCulture);
            }
        }
        
        internal static string title_sheetSolid {
            get {
                return ResourceManager.GetString("title_sheetSolid", resourceCulture);
            }
        }
        
        internal static string title_stamp {
            get {
                return ResourceManager.GetString("title_stamp", resourceCulture);
            }
        }
        
        internal static string title_unbend {
            get {
                return ResourceManager.GetString("title_unbend", resourceCulture);
            }
        }
    }
}
