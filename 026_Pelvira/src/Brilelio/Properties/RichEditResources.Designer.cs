namespace Brilelio.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RichEditResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RichEditResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brilelio.Properties.RichEditResources", typeof(RichEditResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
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
        
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        internal static string CreateHyperlink {
            get {
                return ResourceManager.GetString("CreateHyperlink", resourceCulture);
            }
        }
        
        internal static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        internal static string EmbedObject {
            get {
                return ResourceManager.GetString("EmbedObject", resourceCulture);
            }
        }
        
        internal static string FieldInsert {
            get {
                return ResourceManager.GetString("FieldInsert", resourceCulture);
            }
        }
        
        internal static string GetFromDraw {
            get {
                return ResourceManager.GetString("GetFromDraw", resourceCulture);
            }
        }
        
        internal static string NormaCSSearch {
            get {
                return ResourceManager.GetString("NormaCSSearch", resourceCulture);
            }
        }
        
        internal static string NormaCSSymbolSearchProcess {
            get {
                return ResourceManager.GetString("NormaCSSymbolSearchProcess", resourceCulture);
            }
        }
        
        internal static string NormaCSSymbolsSearch {
            get {
                return ResourceManager.GetString("NormaCSSymbolsSearch", resourceCulture);
            }
        }
        
        internal static string NormaCSTextSeacrch {
            get {
                return ResourceManager.GetString("NormaCSTextSeacrch", resourceCulture);
            }
        }
        
        internal static string NormaCSTextSearchProcess {
            get {
                return ResourceManager.GetString("NormaCSTextSearchProcess", resourceCulture);
            }
        }
        
        internal static string NormaCSTitlesSearch {
            get {
                return ResourceManager.GetString("NormaCSTitlesSearch", resourceCulture);
            }
        }
        
        internal static string NormaCSTitlesSearchProcess {
            get {
                return ResourceManager.GetString("NormaCSTitlesSearchProcess", resourceCulture);
            }
        }
        
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        internal static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
    }
}
