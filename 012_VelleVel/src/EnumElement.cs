using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace VelleVel
{
    /// <summary>
    /// Перечисление (bool - true)
    /// </summary>
    class EnumElement : BindingElement
    {
        /// <summary>
        /// Filled once in the constructor with one entry per DataInfo, and each entry holds this
        /// element as its owner.
        /// </summary>
        private IList<EnumElementInfo> m_enumElemnetInfos;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="builder">Строитель</param>
        private EnumElement(EnumElementBuilder builder)
            : base(builder)
        {
            IsButton = builder.IsButton;
            IsRadioButton = builder.IsRadioButton;
            m_enumElemnetInfos = new List<EnumElementInfo>();
            // When built through Build, DataInfos is never null here, because Build fills it from
            // the enum if UseData(DataInfo[]) was not called.
            foreach (var element in builder.DataInfos)
            {
                m_enumElemnetInfos.Add(
                    new EnumElementInfo(element.CommandId, element.LocalName, element.Value, this, element.ImageSource));
            }
        }

        /// <summary>
        /// Создать строителя
        /// </summary>
        /// <typeparam name="T">Тип создателя</typeparam>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="expression">Лямбда-выражение для получения имени свойства</param>
        /// <returns>Строитель</returns>
        static public EnumElementBuilder Create<T>(object owner, Expression<Func<T>> expression)
        {
            string nameProperty = Pelvira.Util.GetNameOf(expression);
            return new EnumElementBuilder(owner, nameProperty);
        }

        /// <summary>
        /// Значение
        /// </summary>
        public override object Value
        {
            get
            {
                return GetValueFromProperty();
            }
            set
            {
                // The static Equals handles null on either side. Setting the value that is already
                // current writes nothing and raises no notifications.
                if(false == Equals(GetValueFromProperty(), value))
                {
                    SetValueToProperty(value);
                    // The property is written before anyone is notified. Each entry then re-raises
                    // IsChecked, so the item that was selected before also updates its check mark.
                    NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => Value));
                    if(m_enumElemnetInfos != null)
                    {
                        foreach(var enumElementInfo in m_enumElemnetInfos)
                        {
                            enumElementInfo?.UpdateBoundUserInterface();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Имена перечислений (значение - имя)
        /// </summary>
        public IDictionary<object, string> EnumNames
        {
            get
            {
                // ToDictionary throws ArgumentException when two entries share a value, and throws
                // when a value is null.
                return EnumElementInfos.ToDictionary(info => info.Value, info => info.LocalName);
            }
        }

        /// <summary>
        /// Данные о перечислениях
        /// </summary>
        public IEnumerable<EnumElementInfo> EnumElementInfos
        {
            get
            {
                return m_enumElemnetInfos;
            }
        }

        /// <summary>
        /// Идентификатор команды для выбранного значения перечисления
        /// </summary>
        public int CommandIdOfSelectedEnumValue
        {
            get
            {
                // First throws InvalidOperationException when the current value is not among the
                // entries, for example when UseData limited the list.
                return EnumElementInfos.First(x => object.Equals(x.Value, Value)).CommandID;
            }
        }

        /// <summary>
        /// Элемент будут генерировать кнопку
        /// </summary>
        public bool IsButton { get; private set; }

        /// <summary>
        /// Элементы будут сгенерированны как набор Radio кнопок
        /// </summary>
        public bool IsRadioButton { get; private set; }

        /// <summary>
        /// Информация о элементарном перечислении
        /// </summary>
        public class EnumElementInfo : INotifyPropertyChanged
        {
            /// <summary>
            /// Идентификатор команды для установки перечисления
            /// </summary>
            private readonly int m_CommandID;

            /// <summary>
            /// Перечисление
            /// </summary>
            private readonly object m_Value;

            /// <summary>
            /// Владелец перечисления
            /// </summary>
            private readonly EnumElement m_Owner;

            /// <summary>
            /// Имя отображаемое на пользовательском интефейсе
            /// </summary>
            private readonly string m_LocalName;

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="iD">Идентификатор команды</param>
            /// <param name="localName">Имя для отображения в интерфейсе пользователя</param>
            /// <param name="value">Значение перечисления</param>
            /// <param name="owner">Владелец</param>
            /// <param name="imageSource">Иконка</param>
            public EnumElementInfo(int iD, string localName, object value, EnumElement owner, System.Windows.Media.ImageSource imageSource = null)
            {
                m_CommandID = iD;
                m_LocalName = localName;
                m_Value = value;
                m_Owner = owner;
                Image = imageSource;
            }

            /// <summary>
            /// Идентификатор команды для отображения в интерфейсе пользователя
            /// </summary>
            public int CommandID
            {
                get
                {
                    return m_CommandID;
                }
            }

            /// <summary>
            /// Значение
            /// </summary>
            public object Value
            {
                get
                {
                    return m_Value;
                }
            }

            /// <summary>
            /// Локальное имя перечисления
            /// </summary>
            public string LocalName
            {
                get
                {
                    return m_LocalName;
                }
            }

            /// <summary>
            /// Проверка выбранного перечисления на равенство владельцу
            /// </summary>
            public bool IsChecked
            {
                // An entry whose value is null counts as checked only when the owner's value is
                // also null. An entry with no owner is never checked.
                get
                {
                    if(m_Owner != null)
                    {
                        if(m_Value != null)
                        {
                            return m_Value.Equals(m_Owner.Value);
                        }
                        else
                        {
                            if(m_Owner.Value == null)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
                set
                {
                    if(m_Owner != null)
                    {
                        // Any assignment, true or false, makes this entry's value the owner's
                        // value.
                        m_Owner.Value = m_Value;
                    }

                    // Raised even when the owner's value did not change, so a control that was
                    // unchecked locally refreshes from the owner.
                    NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => IsChecked));
                }
            }

            /// <summary>
            /// Иконка
            /// </summary>
            public System.Windows.Media.ImageSource Image { get; private set; }

            /// <summary>
            /// Обновить отображение в пользовательском интерфейсе
            /// </summary>
            public void UpdateBoundUserInterface()
            {
                NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => IsChecked));
            }

            /// <inheritdoc/>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Уведомить об изменении свойства
            /// </summary>
            /// <param name="propertyName">Имя свойства</param>
            protected void NotifyPropertyChanged(string propertyName)
            {
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Строитель для класса <see cref="EnumElement"/>
        /// </summary>
        public class EnumElementBuilder : BindingElementBuilder<EnumElementBuilder>
        {
            private IEnumerable<object> m_data;

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="owner">Владелец свойства</param>
            /// <param name="propertyName">Имя привязываемого свойства (bool или Enum)</param>
            public EnumElementBuilder(object owner, string propertyName) : base(owner, propertyName)
            {
                // Only enum and bool properties are accepted. For bool, Build passes the type to
                // CreateFromEnum, which throws unless UseData(DataInfo[]) supplied the entries.
                if(!PropertyInfo.PropertyType.IsEnum && PropertyInfo.PropertyType != typeof(bool))
                {
                    throw new ArgumentException(
                        string.Format("Свойство с именем {0} имеет тип {1}, ожидаемый тип Enum или bool", propertyName, PropertyInfo.PropertyType));
                }

                m_data = Enumerable.Empty<object>();
                // Resource keys become this prefix followed by the member name, for example
                // "enum_" + "Foo" gives "enum_Foo".
                PrefixEnumName = "enum_";
            }

            /// <summary>
            /// Префикс ключа ресурса строки
            /// </summary>
            public string PrefixEnumName { get; private set; }

            /// <summary>
            /// Информация об элементах перечисления
            /// </summary>
            public IEnumerable<DataInfo> DataInfos { get; private set; }

            /// <summary>
            /// Элемент будут генерировать кнопку
            /// </summary>
            public bool IsButton { get; private set; }

            /// <summary>
            /// Элементы будут сгенерированны как Radio кнопки
            /// </summary>
            public bool IsRadioButton { get; private set; }

            /// <summary>
            /// Установить префикс ключа строки локализации
            /// </summary>
            /// <param name="prefix">Префикс ключа строки локализации по умолчанию "enum_"</param>
            /// <returns>Текущий строитель</returns>
            public EnumElementBuilder SetPrefix(string prefix)
            {
                PrefixEnumName = prefix;
                return this;
            }

            /// <summary>
            /// Использовать кнопки вместо элементов списка
            /// </summary>
            /// <returns>Текущий строитель</returns>
            public EnumElementBuilder UseButton()
            {
                // Button and radio modes exclude each other, and the last call wins.
                IsButton = true;
                IsRadioButton = false;
                return this;
            }

            /// <summary>
            /// Использовать радио кнопки
            /// </summary>
            /// <returns>Текущий строитель</returns>
            public EnumElementBuilder UseRadioButton()
            {
                IsButton = false;
                IsRadioButton = true;
                return this;
            }

            /// <summary>
            /// Использовать определённые элементы
            /// </summary>
            /// <param name="values">Перечисляемые значения, соответствующие типу свойства</param>
            /// <returns>Текущий строитель</returns>
            public EnumElementBuilder UseData(params object[] values)
            {
                // The type must match exactly, so a boxed int is refused for an enum property. A
                // null element throws NullReferenceException from GetType.
                if(values.Any(x => x.GetType() != PropertyInfo.PropertyType))
                {
                    throw new ArgumentException(string.Format("Аргументы {0} должны иметь тип {1}", Pelvira.Util.GetNameOf(() => values), PropertyInfo.PropertyType));
                }

                // These values only filter which enum members are listed. They are ignored when
                // DataInfos has also been set.
                m_data = values;
                return this;
            }

            /// <summary>
            /// Использовать определённые элементы
            /// </summary>
            /// <param name="elements">Элементы доступные для отображения</param>
            /// <returns>Текущий строитель</returns>
            public EnumElementBuilder UseData(params DataInfo[] elements)
            {
                // Entries given here take precedence over the enum members and over
                // UseData(object[]).
                DataInfos = elements;
                return this;
            }

            /// <summary>
            /// Создать элемент привязки к свойству
            /// </summary>
            /// <returns>Элемент привязки к свойству</returns>
            public EnumElement Build()
            {
                if (DataInfos == null)
                {
                    // An empty m_data lists every member of the enum.
                    DataInfos = DataInfo.CreateFromEnum(PropertyInfo.PropertyType, PrefixEnumName, m_data);
                }

                // The UI element info is created before the constructor copies its data from this
                // builder.
                CreateUIElementInfo();
                return new EnumElement(this);
            }
        }
    }
}
