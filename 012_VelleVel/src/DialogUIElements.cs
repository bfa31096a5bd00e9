/*
 * Binds a named property of an owner object to a UI element. BindingElement reads and writes the
 * property by reflection, raises PropertyChanged, reports errors through IDataErrorInfo, and
 * mirrors command id, name, abbreviation, category and visibility from a UIElementInfo. Elements
 * come from a fluent builder, which resolves the property by name and gathers settings in a
 * UIElementInfoBuilder. Its Build makes a UIElementInfo from those settings before the element
 * copies the builder's fields as options. BoolElement is the concrete element here and accepts
 * only bool properties.
 */
using Pelvira;
using State = Pelvira.DatabaseServices.McObjectManager.CommandMode;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using BoolConditions = System.Collections.Generic.IEnumerable<System.Func<bool>>;

namespace VelleVel
{
    public abstract class BindingElement : INotifyPropertyChanged, IDataErrorInfo, IUiElementInfo, IUpdatedState
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int IdCommand => m_uIElementInfo.IdCommand;

        public string LocalName => m_uIElementInfo.LocalName;

        public string ConsoleAbbreviation => m_uIElementInfo.ConsoleAbbreviation;

        public string Category => m_uIElementInfo.Category;

        public virtual bool IsVisible
        {
            get => m_isVisible;
            set
            {
                if (m_isVisible != value)
                {
                    m_isVisible = value;

                    NotifyPropertyChanged(Util.GetNameOf(() => IsVisible));
                    // Value is notified too, so bound views read the value again when visibility
                    // changes.
                    NotifyPropertyChanged(Util.GetNameOf(() => Value));
                }
            }
        }

        protected IDictionary<string, string> Errors => m_errors;

        protected Type PropertyType => m_propertyInfo.PropertyType;

        public abstract object Value { get; set; }

        public virtual string Error
        {
            get
            {
                if(IsVisible)
                {
                    // Errors are reported only while the element is visible, with all messages
                    // joined by CRLF.
                    return string.Join("\r\n", m_errors.Values);
                }

                return string.Empty;
            }
        }

        public virtual string this[string columnName]
        {
            get
            {
                if (IsVisible)
                {
                    var propertyName = Util.GetNameOf(() => Value);

                    // Only the column named Value can carry an error; any other column name gets
                    // an empty string.
                    if (columnName == propertyName && m_errors.ContainsKey(propertyName))
                    {
                        return m_errors[propertyName];
                    }
                }

                return string.Empty;
            }
        }

        protected BindingElement(BindingElementOptions options)
        {
            m_owner = options.Owner;
            m_propertyInfo = options.PropertyInfo;
            m_uIElementInfo = options.UIElementInfo;
            // Visibility is a snapshot taken here; UpdateState must be called to re-read the
            // visibility condition.
            m_isVisible = options.UIElementInfo.IsVisible;
        }

        /// <summary>
        /// This constructor leaves the property info and UI info unset, so they must be assigned
        /// before Value or the info properties are used.
        /// </summary>
        protected BindingElement(object owner)
        {
            m_owner = owner;
        }

        public virtual void UpdateState()
        {
            IsVisible = m_uIElementInfo.IsVisible;
        }

        protected object GetValueFromProperty()
        {
            try
            {
                // Any exception from the reflected getter is logged and turned into null rather
                // than passed to the caller.
                return m_propertyInfo.GetValue(m_owner, null);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return null;
            }
        }

        protected void SetValueToProperty(object value)
        {
            try
            {
                // A failed write is only logged, so the caller is not told the value was rejected.
                m_propertyInfo.SetValue(m_owner, value, null);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public virtual void UpdateUI()
        {
            NotifyPropertyChanged("Value");
        }

        public abstract class BindingElementOptions
        {
            public object Owner { get; protected set; }
            public PropertyInfo PropertyInfo { get; protected set; }
            public UIElementInfo UIElementInfo { get; protected set; }

            protected BindingElementOptions() { }
        }

        /// <summary>
        /// T is the concrete builder type itself, so every fluent setter returns the derived
        /// builder and a chain can end in its Build.
        /// </summary>
        public abstract class BindingElementBuilder<T> : BindingElementOptions where T : BindingElementBuilder<T>
        {
            private T m_currentBuilder;
            private UIElementInfo.UIElementInfoBuilder m_uiElementInfoBuilder;

            public BindingElementBuilder(object owner, string propertyName)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException(Util.GetNameOf(() => owner));
                }

                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentException("Имя свойства не может быть null или пустым.");
                }

                PropertyInfo = owner.GetType().GetProperty(propertyName);

                if (PropertyInfo == null)
                {
                    throw new Exception(string.Format("Не удалось получить свойство {0} объекта {1}",
                        propertyName, owner.GetType().Name));
                }

                m_uiElementInfoBuilder = new UIElementInfo.UIElementInfoBuilder();
                // The cast holds only when T is the runtime type of this builder, as in
                // BoolElementBuilder.
                m_currentBuilder = (T)this;
                Owner = owner;
                // Building once here means UIElementInfo is set even if CreateUIElementInfo is
                // never called; Build calls it again to pick up later setter calls.
                UIElementInfo = m_uiElementInfoBuilder.Build();
            }

            public T SetIdCommand(int id)
            {
                m_uiElementInfoBuilder.SetIdCommand(id);
                return m_currentBuilder;
            }

            public T SetLocalName(string name)
            {
                m_uiElementInfoBuilder.SetLocalName(name);
                return m_currentBuilder;
            }

            public T SetAbbreviation(string abbreviation)
            {
                m_uiElementInfoBuilder.SetConsoleAbbreviation(abbreviation);
                return m_currentBuilder;
            }

            public T SetCategory(string category)
            {
                m_uiElementInfoBuilder.SetCategory(category);
                return m_currentBuilder;
            }

            public T SetVisibility(Func<bool> condition)
            {
                m_uiElementInfoBuilder.SetVisibilityCondition(condition);
                return m_currentBuilder;
            }
            
            protected void CreateUIElementInfo()
            {
                UIElementInfo = m_uiElementInfoBuilder.Build();
            }
        }

        private Dictionary<string, string> m_errors = new Dictionary<string, string>();
        private readonly object m_owner;
        protected PropertyInfo m_propertyInfo;
        protected UIElementInfo m_uIElementInfo;
        private bool m_isVisible;
    }

    internal class BoolElement : BindingElement
    {
        private BoolElement(BoolElementBuilder builder)
            : base(builder)
        {
        }

        public static BoolElementBuilder Create<T>(object owner, Expression<Func<T>> expression)
        {
            // Only the property name is taken from the expression; the type check is done by the
            // builder's constructor.
            return new BoolElementBuilder(owner, Util.GetNameOf(expression));
        }

        public override object Value
        {
            get
            {
                return GetValueFromProperty();
            }
            set
            {
                var currentValue = GetValueFromProperty();

                // Equals(object, object) compares boxed bools by value, so writing the current
                // value sets nothing and raises nothing.
                if (Equals(currentValue, value) == false)
                {
                    SetValueToProperty(value);
                    NotifyPropertyChanged(Util.GetNameOf(() => Value));
                }
            }
        }

        public class BoolElementBuilder : BindingElementBuilder<BoolElementBuilder>
        {
            public BoolElementBuilder(object owner, string propertyName)
                : base(owner, propertyName)
            {
                // Runs after the base constructor has resolved PropertyInfo, so an unknown name
                // throws there before this check.
                if (PropertyInfo.PropertyType != typeof(bool))
                {
                    throw new ArgumentException(string.Format("Свойство с именем {0} имеет тип {1}, ожидаемый тип bool", 
                        propertyName, PropertyInfo.PropertyType));
                }
            }

            public BoolElement Build()
            {
                // Rebuilds the UI info so settings made after construction are included.
                CreateUIElementInfo();
                return new BoolElement(this);
            }
        }
    }
}
