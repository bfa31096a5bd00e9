using System;

using Pelvira;
using VelleVel.Resources;

namespace VelleVel
{
    /// <summary>
    /// Описание элемента пользовательского интерфейса
    /// диалогов и колоночного меню
    /// </summary>
    public class UIElementInfo : IUiElementInfo
    {
        /// <summary>
        /// An immutable description of one interface element. It can be created only through
        /// UIElementInfoBuilder, so every field has passed the builder's defaults and checks.
        /// </summary>
        private readonly string m_localName;
        private readonly int m_idCommand;
        private readonly string m_consoleAbbreviation;
        private readonly string m_category;

        // скрыть/показать элементы
        private readonly Func<bool> m_visiblityCondition;

        private UIElementInfo(UIElementInfoBuilder builder)
        {
            m_localName = builder.LocalName;
            m_idCommand = builder.IdCommand;
            m_consoleAbbreviation = builder.ConsoleAbbreviation;
            m_category = builder.Category;
            m_visiblityCondition = builder.VisibilityCondition;
        }

        /// <summary>
        /// Создание билдера 
        /// </summary>
        /// <returns>Билдер для создания объекта описания UI-элемента</returns>
        public static UIElementInfoBuilder CreteBuilder()
        {
            return new UIElementInfoBuilder();
        }

        /// <summary>
        /// Описание объекта
        /// </summary>
        public class UIElementInfoBuilder
        {
            public string LocalName { get; private set; }
            public int IdCommand { get; private set; }
            public string ConsoleAbbreviation { get; private set; }
            public string Category { get; private set; }
            public Func<bool> VisibilityCondition { get; private set; }

            /// <summary>
            /// Defaults: the common category, and an element that is always visible.
            /// </summary>
            public UIElementInfoBuilder()
            {
                Category = Strings.category_common;
                VisibilityCondition = () => true;
            }

            /// <summary>
            /// Уставнить локализованное имя параметра
            /// </summary>
            /// <param name="localName">Локализованное имя</param>
            /// <returns>Информация об элементе интерфейса</returns>
            public UIElementInfoBuilder SetLocalName(string localName)
            {
                // An empty or null name becomes "no name", so LocalName is never empty after this
                // call.
                LocalName = string.IsNullOrEmpty(localName) ? "no name" : localName;
                return this;
            }

            /// <summary>
            /// Установить команду
            /// </summary>
            /// <param name="id">Уникальный идентификатор команды</param>
            /// <returns>Информация об элементе интерфейса</returns>
            public UIElementInfoBuilder SetIdCommand(int id)
            {
                // Zero and negative ids are rejected; 1 is the smallest valid id.
                if (id < 1)
                {
                    throw new ArgumentOutOfRangeException("ID команды должно быть больше 1", Util.GetNameOf(() => id));
                }

                IdCommand = id;
                return this;
            }

            /// <summary>
            /// Установить сокращение, которое используется в командной строке
            /// </summary>
            /// <param name="abbreviation">Сокращение</param>
            /// <returns>Информация об элементе интерфейса</returns>
            public UIElementInfoBuilder SetConsoleAbbreviation(string abbreviation)
            {
                // An empty abbreviation falls back to LocalName as it is at call time. If the name
                // is set afterwards, the abbreviation does not follow it.
                ConsoleAbbreviation = string.IsNullOrEmpty(abbreviation) ? LocalName : abbreviation;
                return this;
            }

            /// <summary>
            /// Установить категорию элемента.
            /// Категория может быть основана на локализованном значении заголовка команды
            /// </summary>
            /// <param name="category">Категория элемента</param>
            /// <returns>Информация об элементе интерфейса</returns>
            public UIElementInfoBuilder SetCategory(string category)
            {
                // An empty category falls back to the common category instead of leaving the
                // element without one.
                Category = string.IsNullOrEmpty(category) ? Strings.category_common : category;
                return this;
            }

            /// <summary>
            /// Задать условие скрытия/показа в колоночном меню. 
            /// Когда задан булевский предикат, то он играет роль условия для показа. 
            /// Если этот предикат возвращает false, то соответствующий элемент в командной строке
            /// показан не будет.  
            /// </summary>
            /// <param name="condition">Условие видимости</param>
            /// <returns>Билдер для создания объекта описания UI-элемента</returns>
            public UIElementInfoBuilder SetVisibilityCondition(Func<bool> condition)
            {
                // A null condition is rejected, because IsVisible calls the predicate without
                // checking it.
                if (condition == null)
                {
                    throw new ArgumentNullException(Util.GetNameOf(() => condition));
                }

                VisibilityCondition = condition;
                return this;
            }

            /// <summary>
            /// Создание объекта UIElementInfo
            /// </summary>
            /// <returns>Описание элемента интерфейса</returns>
            public UIElementInfo Build()
            {
                // Each call makes a new snapshot. Later setter calls do not affect instances that
                // were already built.
                return new UIElementInfo(this);
            }
        }

        public string LocalName => m_localName;

        public string ConsoleAbbreviation => m_consoleAbbreviation;

        public int IdCommand => m_idCommand;

        public string Category => m_category;

        /// <summary>
        /// Evaluated on every read, so visibility follows the current state of the feature.
        /// </summary>
        public bool IsVisible => m_visiblityCondition();
        
    }
}
