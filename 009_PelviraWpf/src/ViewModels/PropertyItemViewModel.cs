/*
 * Models one editable property: its name, display name, category, value, value type, standard
 * values, precision and units. The value type and the standard values each have an explicit
 * setting and an automatically derived fallback. Assigning a value while no explicit type is set
 * records the value's runtime type, and any change of the effective type rebuilds the automatic
 * standard values, which are the enum members when the type is an enum. Changes to Value are
 * reported to an owning IPropertyItemsSourceViewModel unless PreventParentNotify is set. InitFrom
 * fills the item from a string-keyed KeyValuePair, another property item, an McDynamicProperty or
 * an ExValue. Equality and hashing depend on Name alone, so items can be matched up across
 * rebuilds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using Pelvira.Parser;
using Pelvira.Units;

namespace Pelvira.Wpf.ViewModels {
    /// <summary>
    /// Базовый класс для одного свойства.
    /// </summary>
    public partial class PropertyItemViewModel : ListItemViewModelBase, IPropertyItemViewModel {
        #region Fields

        private string _category;
        /// <summary>
        /// When this is null or empty, DisplayName falls back to Name.
        /// </summary>
        private string _displayName;
        private bool _browsable = true;
        private string _name;
        private object _value;
        /// <summary>
        /// The explicit value type. Null means ValueTypeAuto is used instead.
        /// </summary>
        private Type _valueType;
        /// <summary>
        /// The fallback type. It starts as object and is replaced by the runtime type of each
        /// non-null value while no explicit type is set.
        /// </summary>
        private Type _valueTypeAuto = typeof(object);
        private bool _readonly;
        /// <summary>
        /// The explicit standard values. While this is null, StandardValues returns the
        /// enum-derived list kept in _standardValuesAuto.
        /// </summary>
        private IEnumerable _standardValues;
        private IEnumerable _standardValuesAuto;
        private Name _units;
        private int _precision = -1;
        private MeasureCategory _unitsCategory = MeasureCategory.Undefined;

        /// <summary>
        /// While true, Value changes are not passed on to the owning list. InitFrom sets it around
        /// its Value assignments.
        /// </summary>
        private bool _preventParentNotify;
        #endregion

        #region Properties
        /// <summary>
        /// Устанавливает или возвращает категорию свойства.
        /// </summary>
        public virtual string Category {
            get { return _category; }
            set {
                if(_category != value) {
                    _category = value;
                    NotifyPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает имя свойства.
        /// </summary>
        public virtual string Name {
            get { return _name; }
            set {
                if(_name != value) {
                    _name = value;
                    NotifyPropertyChanged("Name");

                    // DisplayName is computed from Name while no display name is set, so it needs
                    // its own notification. For example, with no display name, renaming Width to
                    // Height changes DisplayName as well.
                    if(string.IsNullOrEmpty(_displayName))
                        NotifyPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает отображаемое имя свойства.
        /// </summary>
        public virtual string DisplayName {
            get { return string.IsNullOrEmpty(_displayName) ? Name : _displayName; }
            set {
                if(_displayName != value) {
                    _displayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает значение свойства.
        /// </summary>
        public virtual object Value {
            get { return _value; }
            set {
                // The comparison is by reference, so a freshly boxed equal number, such as 5.0 set
                // twice, counts as a change and notifies again.
                if(_value != value) {
                    _value = value;
                    NotifyPropertyChanged("Value");
                    // Only a non-null value updates the automatic type, so assigning null keeps
                    // the type of the last value.
                    if(_valueType == null && _value != null)
                        ValueTypeAuto = _value.GetType();

                    // The owner is told about the change after the item's own Value notification
                    // has been raised.
                    if(!PreventParentNotify && ItemsSource is IPropertyItemsSourceViewModel parent)
                        parent.PropertyValueChanged(this);
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает тип значения свойства
        /// </summary>
        public virtual Type ValueType {
            // The explicit type takes priority. With neither type set, the getter returns object,
            // the initial automatic type.
            get { return _valueType != null ? _valueType : ValueTypeAuto; }
            set {
                if(_valueType != value) {
                    _valueType = value;
                    NotifyPropertyChanged("ValueType");
                    // The automatic standard values depend on the effective type, so they are
                    // rebuilt here unless explicit ones are set, in which case the automatic list
                    // is not used.
                    if(_standardValues == null)
                        UpdateStandardValuesAuto();
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает автоматически определяемый
        /// тип значения свойства.
        /// </summary>
        protected virtual Type ValueTypeAuto {
            get { return _valueTypeAuto; }
            set {
                if(_valueTypeAuto != value) {
                    _valueTypeAuto = value;
                    // A change of the automatic type has no visible effect while an explicit type
                    // is set, so both the notification and the rebuild are skipped in that case.
                    if(_valueType == null) {
                        NotifyPropertyChanged("ValueType");
                        if(_standardValues == null)
                            UpdateStandardValuesAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает признак показываемого в диалогах свойства.
        /// </summary>
        public virtual bool IsBrowsable {
            get { return _browsable; }
            set {
                if(_browsable != value) {
                    _browsable = value;
                    NotifyPropertyChanged("IsBrowsable");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает признак свойства только для чтения.
        /// </summary>
        public virtual bool IsReadOnly {
            get { return _readonly; }
            set {
                if(_readonly != value) {
                    _readonly = value;
                    NotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает список стандартных значений.
        /// </summary>
        public virtual IEnumerable StandardValues {
            get { return _standardValues != null ? _standardValues : StandardValuesAuto; }
            set {
                if(_standardValues != value) {
                    _standardValues = value;
                    NotifyPropertyChanged("StandardValues");
                }
            }
        }

        /// <summary>
        /// Устанавливает или возвращает список стандартных значений автоматически опспределяемых.
        /// </summary>
        protected virtual IEnumerable StandardValuesAuto {
            get { return _standardValuesAuto; }
            set {
                if(_standardValuesAuto != value) {
                    _standardValuesAuto = value;
                    // StandardValues is notified only when the automatic list is what its getter
                    // returns.
                    if(_standardValues == null)
                        NotifyPropertyChanged("StandardValues");
                }
            }
        }

        /// <summary>
        /// Такое нужно потому, что сообщение об изменениии значений свойств до уведомлений о завершении изменений.
        /// </summary>
        public bool PreventParentNotify { get { return _preventParentNotify; } set { _preventParentNotify = value; } }

        /// <summary>
        /// Точность вывода значений вещественного типа
        /// </summary>
        public int Precision {
            get { return _precision; }
            set {
                if(_precision != value) {
                    _precision = value;
                    NotifyPropertyChanged("Precision");
                }
            }
        }

        /// <summary>
        /// Размерность значения числового типа.
        /// </summary>
        public Name Units { get { return _units; } set { if(_units != value) { _units = value; NotifyPropertyChanged("Units"); } } }

        /// <summary>
        /// Категория размерности значения числового типа.
        /// </summary>
        public MeasureCategory UnitsCategory { get { return _unitsCategory; } set { if(_unitsCategory != value) { _unitsCategory = value; NotifyPropertyChanged("UnitsCategory"); } } }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Создает объект.
        /// </summary>
        public PropertyItemViewModel() {
            // Создает объект.
        }

        /// <summary>
        /// Инициализирует свойства по указанному источнику.
        /// </summary>
        /// <param name="source">Источник с параметрами</param>
        /// <returns>Возвращает false, если некорректный источник</returns>
        public virtual bool InitFrom(object source) {
            // Returns false for null and for any kind of source not handled below.
            if(source == null)
                return false;

            #region KeyValuePair
            Type sourceType = source.GetType();
            // The type is matched by its generic type name, so any KeyValuePair of two type
            // arguments is read through reflection. The key must be a string, otherwise the source
            // is rejected.
            if(sourceType.Name == "KeyValuePair`2") {
                try {
                    // Анализ типа "KeyValuePair<string, ...>"

                    // Получаем имя
                    PropertyInfo pairProperty = sourceType.GetProperty("Key");
                    if(pairProperty == null)
                        return false;

                    string name = pairProperty.GetValue(source, null) as string;
                    if(name == null)
                        return false;

                    // Name is assigned before the value is read, so a later false return still
                    // leaves the new Name in place.
                    Name = name;

                    // Получаем значение
                    pairProperty = sourceType.GetProperty("Value");
                    if(pairProperty == null)
                        return false;

                    object value = pairProperty.GetValue(source, null);

                    // Suppresses the owner callback for this one assignment; the flag is cleared
                    // straight after it.
                    PreventParentNotify = true;

                    Value = value;

                    PreventParentNotify = false;

                    // The runtime type is used first, and the declared type when the value is
                    // null. For example, a pair whose value is a null int? yields Nullable<int>.
                    ValueType = value != null ? value.GetType() : pairProperty.PropertyType;
                }
                catch {
                    // Any reflection failure becomes a false result instead of an exception.
                    return false;
                }
            }
            #endregion
            else if(source is IPropertyItemViewModel) {
                IPropertyItemViewModel prop = (IPropertyItemViewModel)source;

                Category = prop.Category;
                // The source's StandardValues may be its automatic list. Copying it makes the list
                // explicit here, so later ValueType changes no longer rebuild it.
                StandardValues = prop.StandardValues;
                IsBrowsable = prop.IsBrowsable;
                IsReadOnly = prop.IsReadOnly;
                Name = prop.Name;
                // The source's DisplayName already falls back to its Name, so if the source has no
                // display name of its own, this item ends up with a display name equal to that
                // name.
                DisplayName = prop.DisplayName;

                PreventParentNotify = true;

                Value = prop.Value;

                PreventParentNotify = false;

                // Set after Value, so the source's effective type becomes this item's explicit
                // type, whatever type the value assignment derived.
                ValueType = prop.ValueType;
                Precision = prop.Precision;
                Units = prop.Units;
                UnitsCategory = prop.UnitsCategory;
            }
            else if(source is McDynamicProperty) {
                // Precision is not read from this kind of source and keeps its current value.
                McDynamicProperty prop = (McDynamicProperty)source;
                Category = prop.Category;

                StandardValues = prop.GetStandardValues();
                IsBrowsable = prop.IsBrowsable;
                IsReadOnly = prop.IsReadOnly;
                Name = prop.Name;
                DisplayName = prop.DisplayName;

                PreventParentNotify = true;

                Value = prop.GetValue();

                PreventParentNotify = false;

                ValueType = prop.PropertyType;
                Units = prop.UnitName;
                UnitsCategory = prop.UnitCategory;
            }
            else if(source is ExValue) {
                ExValue prop = (ExValue)source;

                Name = prop.Name;

                PreventParentNotify = true;

                // An undefined value is stored as null, so the automatic type keeps the type of
                // the previous value.
                Value = prop.IsUndefined ? null : prop.Value;

                PreventParentNotify = false;

                // Bool, and any kind not listed here, leaves ValueType untouched; with no explicit
                // type it then follows the runtime type of Value. Each listed kind sets a fixed
                // explicit type.
                switch(prop.ValueType) {
                    case ExValueType.Bool:
                        break;
                    case ExValueType.Point:
                        ValueType = typeof(Pelvira.Geometry.Point3d);
                        break;
                    case ExValueType.Vector:
                        ValueType = typeof(Pelvira.Geometry.Vector3d);
                        break;
                    case ExValueType.Number:
                        ValueType = typeof(double);
                        break;
                    case ExValueType.String:
                        ValueType = typeof(string);
                        break;
                    case ExValueType.Plane:
                        ValueType = typeof(Pelvira.Geometry.Plane3d);
                        break;
                }
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Возвращает хеш-код объекта.
        /// </summary>
        /// <returns>Возвращает хеш-код</returns>
        public override int GetHashCode() {
            // Hashes by Name only, with null hashing like the empty string, so any two items that
            // Equals treats as equal share a hash code.
            string name = Name;
            return name != null
                ? name.GetHashCode()
                : string.Empty.GetHashCode();
        }

        /// <summary>
        /// Проверяет, равен ли объект указанному.
        /// </summary>
        /// <param name="obj">Указанный объект</param>
        /// <returns>Возвращает значение true при совпадении</returns>
        public override bool Equals(object obj) {
            // Any IPropertyItemViewModel can compare equal to this item, not only this class.
            // Values, types and categories are ignored.
            if(!(obj is IPropertyItemViewModel))
                return false;

            string name1 = Name;
            string name2 = ((IPropertyItemViewModel)obj).Name;

            // Null and empty names count as the same: a null name equals an empty one, but an
            // empty name never equals Width.
            if(string.IsNullOrEmpty(name1) || string.IsNullOrEmpty(name2))
                return string.IsNullOrEmpty(name1) == string.IsNullOrEmpty(name2);

            // Otherwise the comparison is ordinal and case-sensitive, so width and Width differ.
            return name1 == name2;
        }

        /// <summary>
        /// Обновляет список стандартных значений типа перечисления.
        /// </summary>
        protected virtual void UpdateStandardValuesAuto() {
            // Reads the effective type, so an explicit enum type yields its members even while the
            // value is null. For a type that is not an enum, the automatic list becomes null.
            Type type = ValueType;
            StandardValuesAuto = type.IsEnum ? type.GetEnumValues() : null;
        }
        #endregion
    }
}
