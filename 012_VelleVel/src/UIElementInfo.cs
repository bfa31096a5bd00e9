/*
 * Describes a UI command element and cannot be changed once built; instances come only from a
 * nested fluent builder. The builder starts with the common category and an always-true visibility
 * condition. It turns empty strings into defaults and rejects invalid IDs and null conditions.
 * Build copies the builder's current values, so later builder changes affect only later builds.
 */
using System;

namespace VelleVel
{
    public class UIElementInfo : IUiElementInfo
    {
        public class UIElementInfoBuilder
        {
            public string LocalName { get; private set; }
            public int IdCommand { get; private set; }
            public string ConsoleAbbreviation { get; private set; }
            public string Category { get; private set; }
            public Func<bool> VisibilityCondition { get; private set; }

            public UIElementInfoBuilder()
            {
                Category = Resources.Strings.category_common;
                VisibilityCondition = () => true;
            }

            public UIElementInfoBuilder SetLocalName(string localName)
            {
                // Null or empty becomes "no name".
                LocalName = string.IsNullOrEmpty(localName) ? "no name" : localName;
                return this;
            }

            public UIElementInfoBuilder SetIdCommand(int id)
            {
                // Only IDs of 1 or more pass, so 0 or -5 throw.
                if (id < 1)
                {
                    throw new ArgumentOutOfRangeException("ID команды должно быть больше 1" , Pelvira.Util.GetNameOf(() => id ));
                }

                IdCommand = id;
                return this;
            }

            public UIElementInfoBuilder SetConsoleAbbreviation(string abbreviation)
            {
                // Falls back to LocalName as it is at this moment, so SetLocalName should be
                // called first. Without it, the abbreviation stays null.
                ConsoleAbbreviation = string.IsNullOrEmpty(abbreviation) ? LocalName : abbreviation;
                return this;
            }

            public UIElementInfoBuilder SetCategory(string category)
            {
                // Null or empty resets the category to the common one.
                Category = string.IsNullOrEmpty(category) ? Resources.Strings.category_common : category;
                return this;
            }

            public UIElementInfoBuilder SetVisibilityCondition(Func<bool> condition)
            {
                if (condition == null)
                {
                    throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => condition));
                }

                VisibilityCondition = condition;
                return this;
            }

            public UIElementInfo Build()
            {
                // The new instance takes a snapshot of the builder's current properties.
                return new UIElementInfo(this);
            }
        }


        public static UIElementInfoBuilder CreteBuilder()
        {
            return new UIElementInfoBuilder();
        }

        private readonly string m_localName;
        private readonly int m_idCommand;
        private readonly string m_consoleAbbreviation;
        private readonly string m_category;
        private readonly System.Func<bool> m_visiblityCondition;

        /// <summary>
        /// Private, so the builder is the only way to create an instance.
        /// </summary>
        private UIElementInfo(UIElementInfoBuilder builder)
        {
            m_localName = builder.LocalName;
            m_idCommand = builder.IdCommand;
            m_consoleAbbreviation = builder.ConsoleAbbreviation;
            m_category = builder.Category;
            m_visiblityCondition = builder.VisibilityCondition;
        }

        public string LocalName => m_localName;

        public string ConsoleAbbreviation => m_consoleAbbreviation;

        public int IdCommand => m_idCommand;

        public string Category => m_category;

        /// <summary>
        /// The condition runs on every read, so visibility can change after Build.
        /// </summary>
        public bool IsVisible => m_visiblityCondition();
    }
}
