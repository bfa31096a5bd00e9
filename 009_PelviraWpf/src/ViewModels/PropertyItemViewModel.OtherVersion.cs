/*
 * Describes one editable property as a list item: name, display name, category, value, value type,
 * standard values, precision and units, each with change notification. InitFrom fills these from a
 * key/value pair with a string key, another IPropertyItemViewModel, a McDynamicProperty or an
 * ExValue. The value type and the standard values each have an explicit field with an automatic
 * fallback. The type falls back to the runtime type of the last non-null value; the standard
 * values fall back to the members of an enum type. Changing Value reports to the owning
 * IPropertyItemsSourceViewModel unless PreventParentNotify is set, and items compare equal by
 * Name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using Pelvira.Geometry;
using System.ComponentModel;
using Pelvira.Units;

namespace Pelvira.Wpf.ViewModels
{
  /// <summary>
  /// Модель представления свойства редактируемого объекта.
  /// </summary>
  public partial class PropertyItemViewModel : ListItemViewModelBase, IPropertyItemViewModel
  {
    string _category;
    string _displayName;
    string _name;

    object _value;
    Type _valueType;

    /// <summary>
    /// Starts as object, so ValueType reports a type even before any value or explicit type is set.
    /// </summary>
    Type _valueTypeAuto = typeof(object);

    bool _readonly;
    bool _browsable = true;

    IEnumerable _standardValues;
    IEnumerable _standardValuesAuto;

    int _precision = -1;

    MeasureCategory _unitsCategory = MeasureCategory.noCategory;

    Name _units;

    bool _preventParentNotify = false;

    /// <summary>
    /// Инициализация нового экземпляра класса PropertyItemViewModel с параметрами по умолчанию.
    /// </summary>
    public PropertyItemViewModel()
      : base()
    {
    }

    /// <summary>
    /// Категория свойства.
    /// </summary>
    public virtual string Category
    {
      get
      {
        return _category;
      }
      set
      {
        if (_category != value)
        {
          _category = value;
          NotifyPropertyChanged("Category");
        }
      }
    }

    /// <summary>
    /// Имя свойства.
    /// </summary>
    public virtual string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name != value)
        {
          _name = value;
          NotifyPropertyChanged("Name");

          // DisplayName falls back to Name, so without an explicit display name its visible value
          // changes too and needs its own notification.
          if (string.IsNullOrEmpty(_displayName))
            NotifyPropertyChanged("DisplayName");
        }
      }
    }

    /// <summary>
    /// Отображаемое имя свойства.
    /// </summary>
    public virtual string DisplayName
    {
      get
      {
        return string.IsNullOrEmpty(_displayName) ? Name : _displayName;
      }
      set
      {
        if (_displayName != value)
        {
          _displayName = value;
          NotifyPropertyChanged("DisplayName");
        }
      }
    }

    /// <summary>
    /// Значение свойства.
    /// </summary>
    public virtual object Value
    {
      get
      {
        return _value;
      }
      set
      {
        // This compares object references, so a newly boxed number equal to the current one still
        // counts as a change and notifies again.
        if (_value != value)
        {
          _value = value;
          NotifyPropertyChanged("Value");

          // The runtime type is recorded only when no explicit type is set. For example, setting
          // 2.5 on an item without ValueType makes ValueType report double.
          if (_valueType == null && _value != null)
            ValueTypeAuto = _value.GetType();

          // InitFrom sets this flag around its Value assignment, so loading an item does not
          // report an edit to the owning source.
          if (!PreventParentNotify)
          {
            IPropertyItemsSourceViewModel propertyItemsSource = ItemsSource as IPropertyItemsSourceViewModel;

            if (propertyItemsSource != null)
              propertyItemsSource.PropertyValueChanged(this);
          }
        }
      }
    }
    /// <summary>
    /// Тип значения свойства.
    /// </summary>
    public virtual Type ValueType
    {
      get
      {
        return _valueType ?? ValueTypeAuto;
      }
      set
      {
        if (_valueType != value)
        {
          _valueType = value;
          NotifyPropertyChanged("ValueType");

          // An explicit StandardValues list takes precedence, so the automatic values are
          // recomputed only when none is set.
          if (_standardValues == null)
            UpdateStandardValuesAuto();
        }
      }
    }
    protected virtual Type ValueTypeAuto
    {
      get
      {
        return _valueTypeAuto;
      }
      set
      {
        if (_valueTypeAuto != value)
        {
          _valueTypeAuto = value;

          // The automatic type is visible only while no explicit type is set, so only then do
          // ValueType listeners and the automatic standard values need updating.
          if (_valueType == null)
          {
            NotifyPropertyChanged("ValueType");

            if (_standardValues == null)
              UpdateStandardValuesAuto();
          }
        }
      }
    }

    /// <summary>
    /// Отображается ли свойство в браузере.
    /// </summary>
    public virtual bool IsBrowsable
    {
      get
      {
        return _browsable;
      }
      set
      {
        if (_browsable != value)
        {
          _browsable = value;
          NotifyPropertyChanged("IsBrowsable");
        }
      }
    }
    /// <summary>
    /// Можно ли изменить значение свойства.
    /// </summary>
    public virtual bool IsReadOnly
    {
      get
      {
        return _readonly;
      }
      set
      {
        if (_readonly != value)
        {
          _readonly = value;
          NotifyPropertyChanged("IsReadOnly");
        }
      }
    }

    /// <summary>
    /// Стандартные значения свойства.
    /// </summary>
    public virtual IEnumerable StandardValues
    {
      get
      {
        return _standardValues ?? StandardValuesAuto;
      }
      set
      {
        if (_standardValues != value)
        {
          _standardValues = value;
          NotifyPropertyChanged("StandardValues");
        }
      }
    }
    protected virtual IEnumerable StandardValuesAuto
    {
      get
      {
        return _standardValuesAuto;
      }
      set
      {
        if (_standardValuesAuto != value)
        {
          _standardValuesAuto = value;

          // StandardValues shows the automatic list only while no explicit one is set, hence the
          // conditional notification.
          if (_standardValues == null)
            NotifyPropertyChanged("StandardValues");
        }
      }
    }

    /// <summary>
    /// Возвращает true в случае, если возможность изменения значения родительского объекта в данном объекте блокирована.
    /// </summary>
    public bool PreventParentNotify
    {
      get
      {
        return _preventParentNotify;
      }
      // Set without notification, since it only steers whether the Value setter reports to the
      // parent.
      set
      {
        _preventParentNotify = value;
      }
    }

    /// <summary>
    /// Возвращает или задает количество знаков после запятой.
    /// </summary>
    public int Precision
    {
      get
      {
        return _precision;
      }
      set
      {
        if (_precision != value)
        {
          _precision = value;
          NotifyPropertyChanged("Precision");
        }
      }
    }

    /// <summary>
    /// Возвращает или задает значение линейной единицы измерения.
    /// </summary>
    public Name Units
    {
      get
      {
        return _units;
      }
      set
      {
        if (_units != value)
        {
          _units = value;
          NotifyPropertyChanged("Units");
        }
      }
    }

    /// <summary>
    /// Возвращает или задает значение категории, которой соответствует линейная единицы измерения.
    /// </summary>
    public MeasureCategory UnitsCategory
    {
      get
      {
        return _unitsCategory;
      }
      set
      {
        if (_unitsCategory != value)
        {
          _unitsCategory = value;
          NotifyPropertyChanged("UnitsCategory");
        }
      }
    }

    /// <summary>
    /// Инициализирует параметры модели представления текущего экземпляра за исключением флагов.
    /// </summary>
    /// <param name="source">Источник, с параметрами которого будут интегированы параметры модели представления текущего экземпляра.</param>
    public virtual bool InitFrom(object source)
    {
      // Returns false for a null or unsupported source, for a key/value pair without a string key
      // or a readable Value, or when reflection throws. It returns true once the fields are
      // copied.
      if (source == null)
        return false;

      Type type = source.GetType();

      // The match is by type name, so any generic type named KeyValuePair with two type arguments
      // takes this path and is read through reflection via its Key and Value properties. A key
      // that is not a string gives false.
      if (type.Name == "KeyValuePair`2")
      {
        // KeyValuePair<TKey,TValue> - пара ключ значение является основным источником свойства

        try
        {
          PropertyInfo propInfoKey = type.GetProperty("Key");

          if (propInfoKey == null)
            return false;

          string name = propInfoKey.GetValue(source, null) as string;

          if (name == null)
            return false;

          Name = name;

          PropertyInfo propInfoValue = type.GetProperty("Value");

          if (propInfoValue == null)
            return false;

          object value = propInfoValue.GetValue(source, null);

          PreventParentNotify = true;
          Value = value;
          PreventParentNotify = false;
          // The value's runtime type is used when there is one; a null value falls back to the
          // declared type of the pair's Value property.
          ValueType = value != null ? value.GetType() : propInfoValue.PropertyType;
        }
        catch
        {
          return false;
        }
      }
      else if (source is IPropertyItemViewModel)
      {
        // Свойство является наследником IPropertyItemViewModel

        IPropertyItemViewModel srcModel = (IPropertyItemViewModel)source;

        // Metadata is copied first. Then Value is loaded without notifying the parent, followed by
        // the explicit type, precision and units.
        Category = srcModel.Category;
        StandardValues = srcModel.StandardValues;
        IsBrowsable = srcModel.IsBrowsable;
        IsReadOnly = srcModel.IsReadOnly;

        Name = srcModel.Name;
        DisplayName = srcModel.DisplayName;

        PreventParentNotify = true;
        Value = srcModel.Value;
        PreventParentNotify = false;
        ValueType = srcModel.ValueType;
        Precision = srcModel.Precision;
        Units = srcModel.Units;
        UnitsCategory = srcModel.UnitsCategory;
      }
      else if (source is McDynamicProperty)
      {
        // Свойство является динамическим свойством

        McDynamicProperty srcProp = (McDynamicProperty)source;

        // Same sequence as above, with standard values from GetStandardValues and units from
        // UnitName and UnitCategory; Precision is not taken from this kind of source.
        Category = srcProp.Category;
        StandardValues = srcProp.GetStandardValues();
        IsBrowsable = srcProp.IsBrowsable;
        IsReadOnly = srcProp.IsReadOnly;

        Name = srcProp.Name;
        DisplayName = srcProp.DisplayName;

        PreventParentNotify = true;
        Value = srcProp.GetValue();
        PreventParentNotify = false;
        ValueType = srcProp.PropertyType;
        Units = srcProp.UnitName;
        UnitsCategory = srcProp.UnitCategory;
      }
      else if (source is ExValue)
      {
        // Свойство является динамическим свойством чертежа (dwg)

        ExValue srcProp = (ExValue)source;

        Name = srcProp.Name;

        PreventParentNotify = true;
        // An undefined value is loaded as null.
        Value = srcProp.IsUndefined == true ? null : (object)srcProp.Value;
        PreventParentNotify = false;

        // Only the point, vector, double, string and plane kinds set an explicit type; any other
        // kind leaves ValueType as it was.
        switch(srcProp.ValueType)
        {
          case ExValueType.exvPoint:
            ValueType = typeof(Point3d);
            break;
          case ExValueType.exvVector:
            ValueType = typeof(Vector3d);
            break;
          case ExValueType.exvDouble:
            ValueType = typeof(double);
            break;
          case ExValueType.exvString:
            ValueType = typeof(string);
            break;
          case ExValueType.exvPlane:
            ValueType = typeof(Plane3d);
            break;
        }
      }
      else
        return false;

      return true;
    }

    /// <summary>
    /// Equality depends on Name alone, and names that are both null or empty count as equal; for
    /// example, null and "" match.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is IPropertyItemViewModel))
        return false;

      string thisName = Name;
      string otherName = ((IPropertyItemViewModel)obj).Name;

      if (string.IsNullOrEmpty(thisName) && string.IsNullOrEmpty(otherName))
        return true;

      return thisName == otherName;
    }
    public override int GetHashCode()
    {
      string name = Name;

      // Null and empty names share the hash of string.Empty, which agrees with Equals treating
      // them as equal.
      if (string.IsNullOrEmpty(name))
        return string.Empty.GetHashCode();

      return name.GetHashCode();
    }

    protected virtual void UpdateStandardValuesAuto()
    {
      Type valueType = ValueType;
      
      // For an enum type, the automatic standard values are its members; for example, an enum with
      // three members gives a three-element array. For other types they are cleared.
      if (valueType.IsEnum)
        StandardValuesAuto = valueType.GetEnumValues();
      else
        StandardValuesAuto = null;
    }
  }
}
