namespace DWGConverterCP.Properties {
    using HostMgd.Native;
    
    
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
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new WldResourceManager("DWGConverterCP.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезатирает свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на Все.
        /// </summary>
        internal static string STR_ALL {
            get {
                return ResourceManager.GetString("STR_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить.
        /// </summary>
        internal static string STR_APLLY {
            get {
                return ResourceManager.GetString("STR_APLLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите текст для исправления.
        /// </summary>
        internal static string STR_APPLY_TO_SELECT {
            get {
                return ResourceManager.GetString("STR_APPLY_TO_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоопределение.
        /// </summary>
        internal static string STR_AUTODETECT {
            get {
                return ResourceManager.GetString("STR_AUTODETECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Block.
        /// </summary>
        internal static string STR_BLOCKS {
            get {
                return ResourceManager.GetString("STR_BLOCKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По имени.
        /// </summary>
        internal static string STR_BY_NAME {
            get {
                return ResourceManager.GetString("STR_BY_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не получается переименовать {0}.
        /// </summary>
        internal static string STR_CAN_NOT_RENAME {
            get {
                return ResourceManager.GetString("STR_CAN_NOT_RENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на до.
        /// </summary>
        internal static string STR_BEFORE {
            get {
                return ResourceManager.GetString("STR_BEFORE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на после.
        /// </summary>
        internal static string STR_AFTER {
            get {
                return ResourceManager.GetString("STR_AFTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отменить.
        /// </summary>
        internal static string STR_CANCEL {
            get {
                return ResourceManager.GetString("STR_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вами была нажата кнопка End.
        /// </summary>
        internal static string STR_CLOSE {
            get {
                return ResourceManager.GetString("STR_CLOSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кодовая страница.
        /// </summary>
        internal static string STR_CODE_PAGE {
            get {
                return ResourceManager.GetString("STR_CODE_PAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Декодирование.
        /// </summary>
        internal static string STR_DECODE {
            get {
                return ResourceManager.GetString("STR_DECODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Декодируется....
        /// </summary>
        internal static string STR_DECODING {
            get {
                return ResourceManager.GetString("STR_DECODING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Dimstyle.
        /// </summary>
        internal static string STR_DIMSTYLE {
            get {
                return ResourceManager.GetString("STR_DIMSTYLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать как.
        /// </summary>
        internal static string STR_DISPLAYED_AS {
            get {
                return ResourceManager.GetString("STR_DISPLAYED_AS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ввод.
        /// </summary>
        internal static string STR_ENTER {
            get {
                return ResourceManager.GetString("STR_ENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помощь.
        /// </summary>
        internal static string STR_HELP {
            get {
                return ResourceManager.GetString("STR_HELP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В выбранном чертеже доступны следующие режимы:.
        /// </summary>
        internal static string STR_HELP_AVAILABLE_MODE {
            get {
                return ResourceManager.GetString("STR_HELP_AVAILABLE_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступные опции декодирования:.
        /// </summary>
        internal static string STR_HELP_DECODING_OPTIONS {
            get {
                return ResourceManager.GetString("STR_HELP_DECODING_OPTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на После нажатия Выбрать, укажите объекты, строки которых нужно декодировать в выбранной кодовой странице..
        /// </summary>
        internal static string STR_HELP_SEL_STRING_FOR_DECODING {
            get {
                return ResourceManager.GetString("STR_HELP_SEL_STRING_FOR_DECODING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Можно выбрать только одну строку для декодирования в конкретной кодовой странице..
        /// </summary>
        internal static string STR_HELP_SELECT_ONE_STRING {
            get {
                return ResourceManager.GetString("STR_HELP_SELECT_ONE_STRING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Слои.
        /// </summary>
        internal static string STR_LAYER {
            get {
                return ResourceManager.GetString("STR_LAYER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вкладки листов.
        /// </summary>
        internal static string STR_LAYOUT {
            get {
                return ResourceManager.GetString("STR_LAYOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Linetype.
        /// </summary>
        internal static string STR_LINE_TYPE {
            get {
                return ResourceManager.GetString("STR_LINE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вручную.
        /// </summary>
        internal static string STR_MANUALLY {
            get {
                return ResourceManager.GetString("STR_MANUALLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим декодирования.
        /// </summary>
        internal static string STR_MODE_DECODING {
            get {
                return ResourceManager.GetString("STR_MODE_DECODING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данная кодовая страница не поддерживается..
        /// </summary>
        internal static string STR_MSG_CODE_PAGE_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("STR_MSG_CODE_PAGE_NOT_SUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string STR_MSG_TITLE_ERROR {
            get {
                return ResourceManager.GetString("STR_MSG_TITLE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MText.
        /// </summary>
        internal static string STR_MTEXT {
            get {
                return ResourceManager.GetString("STR_MTEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строки для декодирования не найдены!.
        /// </summary>
        internal static string STR_NULL_FOUND {
            get {
                return ResourceManager.GetString("STR_NULL_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод.
        /// </summary>
        internal static string STR_OUTPUT {
            get {
                return ResourceManager.GetString("STR_OUTPUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать.
        /// </summary>
        internal static string STR_SELECT {
            get {
                return ResourceManager.GetString("STR_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать все.
        /// </summary>
        internal static string STR_SELECT_ALL {
            get {
                return ResourceManager.GetString("STR_SELECT_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите вариант.
        /// </summary>
        internal static string STR_SELECT_OPTION {
            get {
                return ResourceManager.GetString("STR_SELECT_OPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выгрука_текста.
        /// </summary>
        internal static string STR_SELECT_TEXT {
            get {
                return ResourceManager.GetString("STR_SELECT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исходная кодовая страница.
        /// </summary>
        internal static string STR_SOURCE_ENCODING {
            get {
                return ResourceManager.GetString("STR_SOURCE_ENCODING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Text.
        /// </summary>
        internal static string STR_TEXT {
            get {
                return ResourceManager.GetString("STR_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стиль текста.
        /// </summary>
        internal static string STR_TEXT_STYLE {
            get {
                return ResourceManager.GetString("STR_TEXT_STYLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DECODER.
        /// </summary>
        internal static string STR_TITLE {
            get {
                return ResourceManager.GetString("STR_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введенное значение должно быть в промежутке от 0 до 65000.
        /// </summary>
        internal static string STR_VALUE_MUST_BE_0_65000 {
            get {
                return ResourceManager.GetString("STR_VALUE_MUST_BE_0_65000", resourceCulture);
            }
        }
    }
}
