namespace Pelvira.Architecture
{
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RoomsExplicationResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RoomsExplicationResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelvira.Architecture.Controls.Rooms_Explication.RoomsExplicationResources", typeof(RoomsExplicationResources).Assembly);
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
        
        /// <summary>
        ///   Ищет локализованную строку, подобную Вставленный шаблон таблицы должен содержать ведомость помещений: в каждой строке таблицы нажмите правую кнопку мыши и выберите пункт &apos;Описать строку&apos;. Продолжить?.
        /// </summary>
        internal static string BadTableTemplate_Message {
            get {
                return ResourceManager.GetString("BadTableTemplate_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, подобную Редактировать настройки таблицы....
        /// </summary>
        internal static string EditTableConfiguration {
            get {
                return ResourceManager.GetString("EditTableConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, подобную Укажите помещения для записи их в таблицу..
        /// </summary>
        internal static string SelectRooms_Prompt {
            get {
                return ResourceManager.GetString("SelectRooms_Prompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, подобную Укажите таблицу ведомости помещений..
        /// </summary>
        internal static string SelectTable_Prompt {
            get {
                return ResourceManager.GetString("SelectTable_Prompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, подобную Задать помещения.
        /// </summary>
        internal static string SpecifyRoomsToolButton_ToolTip {
            get {
                return ResourceManager.GetString("SpecifyRoomsToolButton_ToolTip", resourceCulture);
            }
        }
    }
}
