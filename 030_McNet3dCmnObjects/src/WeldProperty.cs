/*
 * Holds weld property values for display and editing. CondWeldProperty keeps one double, int or
 * bool value in typed nullable slots and returns it by the requested type. WeldPropertyImpl
 * exposes one named property of a KmWeldInst to the McDynamicProperty system. Reads come from the
 * cached value, while writes go through the owning weld, which can update that cache by reference.
 * Visibility and read-only state are tri-state integers, where zero defers to the owner or to an
 * external property.
 */
using Pelvira;
using System;
using System.Collections;


namespace McNet3dCmnObjects
{
	//Класс, в котором хранится свойство (double, int, bool)
	public struct CondWeldProperty
	{
		/// <summary>
		/// Only the slot matching the last stored type carries real data; after SetValue the other
		/// two hold -1, false or -1.0.
		/// </summary>
		string m_name;
		int? m_intValue;
		bool? m_boolValue;
		double? m_doubleValue;

		public string PropName
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public CondWeldProperty(string name, object value)
		{
			// Every slot gets a default here, so the struct is fully assigned before the instance
			// method SetValue is called.
			m_intValue = -1;
			m_boolValue = false;
			m_doubleValue = -1.0;
			PropName = name;
			SetValue(value);
		}

		/// <summary>
		/// Установить свойство по типу
		/// </summary>
		/// <param name="value"></param>
		public void SetValue(object value)
		{
			// The slots are reset first, so a value of any other type, such as float, long or
			// string, leaves only the defaults. For example, SetValue(5) followed by
			// GetValue<double>() yields -1.0, not 5.
			m_intValue = -1;
			m_boolValue = false;
			m_doubleValue = -1.0;
			if (value is double)
			{
				m_doubleValue = (double)value;
			}
			else if (value is int)
			{
				m_intValue = (int)value;
			}
			else if (value is bool)
			{
				m_boolValue = (bool)value;
			}
			return;
		}

		/// <summary>
		/// Получить свойство по типу
		/// </summary>
		public T GetValue<T>() 
        {
			// A slot is null only in a default-initialised struct, so the requested type's slot is
			// returned even if a different type was stored. Any other T, or a null slot, reaches
			// throw null, which raises NullReferenceException.
			if (typeof(T) == typeof(double) && m_doubleValue != null)
			{
				return (T)(object)m_doubleValue.Value;
			}
			else if (typeof(T) == typeof(int) && m_intValue != null)
			{
				return (T)(object)m_intValue.Value;
			}
			else if (typeof(T) == typeof(bool) && m_boolValue != null)
			{
				return (T)(object)m_boolValue.Value;
			}
			else throw null;
		}
	}


    /// <summary>
    /// Each instance wraps one property of a KmWeldInst, identified by its system name.
    /// </summary>
    public class WeldPropertyImpl : McDynamicProperty
    {
        protected string m_SystemName;
        protected string m_DisplayName;
        protected string m_CategoryName;
        protected object m_Value;
        protected KmWeldInst m_weld = null;

        // Список всех возможных значений для каждого параметра
        ICollection m_SValuesList = null;
        StandardValueTypeEnum m_ValType = StandardValueTypeEnum.None;
        ExAttributesProperties m_exAttr;
        /// <summary>
        /// These are tri-state flags: positive forces true, negative forces false, and zero defers
        /// to the owner or m_ExtProp.
        /// </summary>
        int m_iBrowsable = 0;
        int m_iRO = 0;
        int m_IdSubObj = -1;
        McProperty m_ExtProp = null;

        public WeldPropertyImpl(KmWeldInst owner, 
            string CategoryName,
            string SystemName, 
            string DisplayName, 
            object Value)
        {
            m_SystemName = SystemName;
            m_DisplayName = DisplayName; 
            m_Value = Value;
            m_CategoryName = CategoryName;
            m_weld = owner;
        }

        public override object GetValue()
        {
            return m_Value;
        }

        // Возвращение списка допустимых значений
        public override ICollection GetStandardValues()
        {
            if (m_SValuesList != null)
                return m_SValuesList;
            return null;
        }

        // Установка списка стандартных значений
        public void SetValues(ICollection vals)
        {
            m_SValuesList = vals;
        }

        public override bool SetValue(object val)
        {
            if (m_weld == null)
                return false;
            // The owning weld applies the change and may rewrite m_Value through the ref argument.
            // Without an owner the write is refused.
            return m_weld.SetPropertyValue(m_SystemName, val, ref m_Value);
        }

        private object Object
        {
            get
            {
                if (m_weld != null)
                    return m_weld;
                return null;
            }
        }

        public void SetStdValType(StandardValueTypeEnum stdValType)
        {
            m_ValType = stdValType;
        }

        public override StandardValueTypeEnum GetStandardValueType()
        {
            // An explicitly set type wins. Otherwise, a supplied value list makes the choice
            // exclusive, limited to those values.
            if (m_ValType != StandardValueTypeEnum.None)
                return m_ValType;

            if (m_SValuesList != null)
                return StandardValueTypeEnum.Exclusive;

            return StandardValueTypeEnum.None;
        }

        public override bool IsBrowsable
        {
            get
            {
                if (m_iBrowsable < 0)
                    return false;

                if (m_iBrowsable > 0)
                    return true;

                // m_IdSubObj starts at -1 and nothing in this class changes it, so an owned
                // property with a zero flag is shown.
                if (Object != null)
                    return (m_IdSubObj < 0);

                return (m_ExtProp != null && m_ExtProp.IsBrowsable);
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                if (m_iRO > 0)
                    return true;
                if (m_iRO < 0)
                    return false;
                // With a zero flag and no external property, the property is read-only; m_iRO = 0
                // with a null m_ExtProp gives true.
                if (m_ExtProp == null)
                    return true;
                return m_ExtProp.IsReadOnly;
            }
        }

        public void SetBrowsable(int iBrowsable)
        {
            m_iBrowsable = iBrowsable;
        }

        public void SetReadOnly(int iRO)
        {
            m_iRO = iRO;
        }

        public void SetExAttributes(ExAttributesProperties exAttr)
        {
            m_exAttr = exAttr;
        }

        public override ExAttributesProperties ExtendedAtributes
        {
            get
            {
                // Browsable properties get DisplayInData added to whatever attributes were set
                // through SetExAttributes.
                if (this.IsBrowsable)
                    return m_exAttr | ExAttributesProperties.DisplayInData;
                return m_exAttr;
            }
        }

        public override string Name
        {
            get
            {
                return m_SystemName;
            }
        }

        public override Units.MeasureCategory UnitCategory
        {
            get
            {
                return Units.MeasureCategory.Undefined;
            }
        }

        public override Units.Name UnitName
        {
            get
            {
                return Units.Name.Undefined;
            }
        }

        public override string Description
        {
            get
            {
                return String.Empty;
            }
        }

        public override string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }

        public override string Category
        {
            get
            {
                return m_CategoryName;
            }
        }

        //! конвертер для значения свойства
        public override System.ComponentModel.TypeConverter Converter
        {
            get
            {
                return null;
            }
        }

        //! редактор для значения свойства
        public override Pelvira.IMcDynamicPropertyEditor GetEditor()
        {
            return null;
        }

        //! тип значения свойства
        public override Type PropertyType
        {
            get
            {
                // The type is derived from the current value, so it can change after SetValue, and
                // it throws NullReferenceException when the value is null.
                return m_Value.GetType();
            }
        }
    }
}
