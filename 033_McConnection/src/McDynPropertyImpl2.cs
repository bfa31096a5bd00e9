/*
 * Holds one named, typed value in a dynamic property set owned by a McDynPropObject2 and exposes
 * it through the McDynamicProperty overrides that a property grid reads. A property is built with
 * its owner, names, initial value and an optional list of sub-values. CreateFinalize then adjusts
 * properties whose names start with "SystemComboBox_". SetValue converts, clamps, rounds and
 * records a new value and then notifies the owner, while GetValue defers to the owner for volatile
 * properties. GetStandardValues and GetStandardValueType decide which drop-down choices are
 * offered and whether other values may be typed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

using Renlelia.Gate;

using McMeasureCategory = Pelvira.Units.MeasureCategory;
using McMeasureType = Pelvira.Units.Name;

namespace McConnection
{

    public class McDynPropertyImpl2 : McDynamicProperty
    {
        //--------------------------------------------------------------------
        #region ПЕРЕЧИСЛЕНИЯ, СТРУКТУРЫ, КЛАССЫ, ДЕЛЕГАТЫ

        public enum DependTypes 
        {
            /// <summary>
            /// How a property's value is tied to others; GetImageIndex4Depend and
            /// GetDepend4ImageIndex map these to image indexes and back.
            /// </summary>
            Internal, None, Single, Double, Taker, SyncColumn
        }

        #endregion

        //--------------------------------------------------------------------
        #region ДАННЫЕ ЭКЗЕМПЛЯРА

        protected String m_sSystemName;            // Имя свойства
        protected String m_sDisplayName;           // Имя, видимое пользователю
        /// <summary>
        /// SetValue refuses any change while this is null, converts incoming values to its runtime
        /// type, and PropertyType reports that type.
        /// </summary>
        protected object m_Value;				   // Значение свойства
        protected bool m_bIsReadOnly;
        /// <summary>
        /// When true, the sub-values are the only allowed choices and SetValue does not append new
        /// values to them.
        /// </summary>
        protected bool m_bIsFixedList;
        /// <summary>
        /// Drop-down choices. For a list that is not fixed, it also collects each new value that
        /// SetValue stores.
        /// </summary>
        protected List<object> m_arrSubValues;
        /// <summary>
        /// Null means no lower bound; otherwise it is unboxed as int or double to match the value's
        /// type.
        /// </summary>
        protected Object m_optionalMinValue;
        /// <summary>
        /// Null means no upper bound; otherwise it is unboxed like the minimum.
        /// </summary>
        protected Object m_optionalMaxValue;
		/// <summary>
		/// Number of decimal places for double values; null or a negative number means no rounding.
		/// </summary>
		protected Object m_optionalDecDigitCount;
		/// <summary>
		/// Null means no limit; otherwise the oldest sub-value is dropped once the list grows past
		/// this count.
		/// </summary>
		protected Object m_optionalSubValuesMaxCount;
		protected DependTypes m_Depend;  // Метод зависимости значений

		protected String m_sCategoryName;
		protected McMeasureCategory m_MeasureCategory;
		protected McMeasureType m_MeasureType;
        protected McDynPropObject2 m_Owner;
        protected TypeConverter m_Converter;
        protected IMcDynamicPropertyEditor m_Editor;

        protected Int64 m_Tag;
        /// <summary>
        /// When true, GetValue asks the owner for the value instead of returning m_Value.
        /// </summary>
        protected Boolean m_bVolatile;                          // Значение свойства является динамическим и вычисляется через уточнения
        protected String m_sOptionalTableName;
        protected Int32 m_nOptionalTableSyncIndex;

        #endregion

        //--------------------------------------------------------------------
        #region СВОЙСТВА КЛАССА

        public DependTypes Depend { get { return m_Depend; } set { m_Depend = value; } }
		public bool IsFixedList { get { return m_bIsFixedList; } set { m_bIsFixedList = value; } }
        public List<object> SubValuesList { get { return m_arrSubValues; } set { m_arrSubValues = value; } }
		public Object MinValue { get { return m_optionalMinValue; } set { m_optionalMinValue = value; } }
		public Object MaxValue { get { return m_optionalMaxValue; } set { m_optionalMaxValue = value; } }
		public Object SubValuesMaxCount { get { return m_optionalSubValuesMaxCount; } set { m_optionalSubValuesMaxCount = value; } }
		public Object DecDigitCount { get { return m_optionalDecDigitCount; } set { m_optionalDecDigitCount = value; } }


        internal Object Value { get { return m_Value; } set { m_Value = value; } }
        internal McDynPropObject2 Owner { get { return m_Owner; } set { m_Owner = value; } }
        internal Int64 Tag { get { return m_Tag; } set { m_Tag = value; } }
        internal Boolean Volatile { get { return m_bVolatile; } set { m_bVolatile = value; } }
        internal String TableName { get { return m_sOptionalTableName; } set { m_sOptionalTableName = value; } }
        internal Int32 TableSyncIndex { get { return m_nOptionalTableSyncIndex; } set { m_nOptionalTableSyncIndex = value; } }

        #endregion

        //--------------------------------------------------------------------
        #region ФУНКЦИИ - МОДИФИКАТОРЫ

        public void SetSystemName(String value) { m_sSystemName = value; }
        public void SetDisplayName(String value) { m_sDisplayName = value; }
        public void SetReadOnly(Boolean value) { m_bIsReadOnly = value; }
        public void SetConverter(TypeConverter converter) { m_Converter = converter; }
        public void SetEditor(IMcDynamicPropertyEditor editor) { m_Editor = editor; }
        public void SetUnitCategory(McMeasureCategory value) { m_MeasureCategory = value; }
        public void SetUnitName(McMeasureType value) { m_MeasureType = value; }

        #endregion

        //--------------------------------------------------------------------
        #region КОНСТРУКТОРЫ, ДЕСТРУКТОРЫ, ИНИЦИАЛИЗАТОРЫ

        public McDynPropertyImpl2(McDynPropObject2 owner, String CategoryName, String SystemName, String DisplayName, Object Value) :
            this(owner, CategoryName, SystemName, DisplayName, Value, false) { }
        public McDynPropertyImpl2(McDynPropObject2 owner, String CategoryName, String SystemName, String DisplayName, Object Value, Boolean ReadOnly) :
            this(owner, CategoryName, SystemName, DisplayName, Value, ReadOnly, null) { }       

        /// <summary>
        /// Copies the array into a new list, so later changes to the caller's array do not reach
        /// it. A null array leaves the list null, which means no standard values.
        /// </summary>
        public McDynPropertyImpl2(McDynPropObject2 owner, String CategoryName, String SystemName, String DisplayName, Object Value, Boolean ReadOnly, Object[] arrSubValues)
        {
            m_sSystemName = SystemName;
            m_sDisplayName = DisplayName;
            m_Value = Value;
            m_bIsReadOnly = ReadOnly;
            m_bIsFixedList = false;			
            m_arrSubValues = null;
            if (arrSubValues != null)
            {
                m_arrSubValues = new List<object>();
                for (int i = 0; i < arrSubValues.Length; i++)
                {
                    m_arrSubValues.Add(arrSubValues[i]);
                }
            }
			m_optionalMinValue = null;
			m_optionalMaxValue = null;
			m_optionalDecDigitCount = null;
			m_optionalSubValuesMaxCount = null;

			m_Depend = DependTypes.None;
            m_sCategoryName = CategoryName;
            m_Converter = null;
            m_Editor = null;
			m_MeasureCategory = McMeasureCategory.General;
			m_MeasureType = McMeasureType.General;

            m_Owner = owner;
            m_Tag = 0;
            m_bVolatile = false;
            m_sOptionalTableName = null;
            m_nOptionalTableSyncIndex = -1;
        }

        /// <summary>
        /// Every property whose system name starts with "SystemComboBox_" is forced to Internal
        /// dependency. All such properties except the layer one become fixed lists, and the layer
        /// one is made editable.
        /// </summary>
        public void CreateFinalize()
        {
            if (m_sSystemName.StartsWith("SystemComboBox_"))
			{
				if (m_sSystemName == "SystemComboBox_layer")
				{
					m_bIsFixedList = false;
				}
				else if (!m_bIsFixedList)
				{
					m_bIsFixedList = true;
				}

				if (m_Depend != DependTypes.Internal)
				{
					m_Depend = DependTypes.Internal;
				}
			}
		}

		#endregion

        //--------------------------------------------------------------------
        #region ФУНКЦИИ - РЕАЛИЗАЦИИ ФУНКЦИЙ ДЕЛЕГАТА ИНТЕРФЕЙСА

        public override Object GetValue()
        {
			// Volatile values are computed by the owner; without an owner, the stored value is
			// returned instead.
			if (m_bVolatile && m_Owner != null) return m_Owner.GetVolatileValue(this);
           
            return m_Value;
        }

        public override Boolean SetValue(Object value)
        {
			// Returns false with nothing changed when owner, current value or new value is null,
			// or when the owner refuses modification.
			if (m_Owner == null || m_Value == null || value == null) return false;
			if (!m_Owner.TryModify()) return false;

			// The conversion target is the current value's type. For example, a current Int32 and
			// a new Double 7.6 have different, numeric type codes, so Convert.ChangeType stores 8.
			Type curType = m_Value.GetType();
			Type newType = value.GetType();
			TypeCode curTypeCode = Type.GetTypeCode(curType);
			TypeCode newTypeCode = Type.GetTypeCode(newType);
			if (curTypeCode != newTypeCode)
			{
				if (Main.IsNumeric(curTypeCode) && Main.IsNumeric(newTypeCode))
				{
					m_Value = Convert.ChangeType(value, curType);
				}
				else if (m_sSystemName == "SystemComboBox_color" && Main.IsNumeric(newTypeCode))
				{
					// A numeric color is read as a 64-bit integer and its low 32 bits are used as
					// ARGB; unchecked makes the narrowing cast truncate instead of throw.
					m_Value = Color.FromArgb(unchecked((int)Convert.ToInt64(value, CultureInfo.InvariantCulture)));
				}
				else
				{
					Boolean bConvert = false;

					// The converter is tried first as a "from" conversion. Only a string property
					// given a non-string input gets ConvertTo as a second route. If neither
					// applies, the value stays as it was and false is returned.
					if (m_Converter != null)
					{
						if (m_Converter.CanConvertFrom(newType))
						{
							bConvert = true;
							m_Value = m_Converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
						}
						else
							if (TypeCode.String == curTypeCode && TypeCode.String != newTypeCode)
							{
								if (m_Converter.CanConvertTo(curType))
								{
									bConvert = true;
									m_Value = m_Converter.ConvertTo(null, CultureInfo.InvariantCulture, value, curType);
								}
							}
					}

					if (!bConvert) return false;
				}
			}
			else
			{
				m_Value = value;
			}

			// Clamping runs after conversion. With Min 0, Max 10 and input 15, the stored value is
			// 10. The bounds are unboxed with direct casts, so they must be boxed as the same type
			// as the value.
			if (TypeCode.Int32 == curTypeCode)
			{
				if (m_optionalMinValue != null && (int)m_Value < (int)m_optionalMinValue)
					m_Value = m_optionalMinValue;

				if (m_optionalMaxValue != null && (int)m_Value > (int)m_optionalMaxValue)
					m_Value = m_optionalMaxValue;
			}
			else if (TypeCode.Double == curTypeCode)
			{
				if (this.MinValue != null && Util.FLT((double)m_Value, (double)m_optionalMinValue))
					m_Value = m_optionalMinValue;

				if (m_optionalMaxValue != null && Util.FGT((double)m_Value, (double)m_optionalMaxValue))
					m_Value = m_optionalMaxValue;

				// Rounding follows clamping. With DecDigitCount 2, 3.14159 is stored as 3.14.
				if (m_optionalDecDigitCount != null && (int)m_optionalDecDigitCount > -1)
				{
					m_Value = Math.Round((double)m_Value, (int)m_optionalDecDigitCount);
				}
			}

			// Records the new value as a choice. With max count 3, [a, b, c] plus d becomes [b, c,
			// d]. A value already present is not added again and keeps its position.
			if (m_arrSubValues != null && !m_bIsFixedList && !m_arrSubValues.Contains(m_Value))
			{
				m_arrSubValues.Add(m_Value);
				if (m_optionalSubValuesMaxCount != null && m_arrSubValues.Count > (int)m_optionalSubValuesMaxCount)
					m_arrSubValues.RemoveAt(0);

			}

			// The owner is notified in this order after each successful change, and then bit 64 is
			// set in its ObjNetState.
			m_Owner.OnSetNewPropertyValue(this);
			m_Owner.OnUpdatePropertyTakeSource(this);
			m_Owner.OnUpdatePropertySyncColumn(this);
			m_Owner.ObjNetState |= 64u;
			return true;
        }

        public override String Name { get { return m_sSystemName; } }
        public override Boolean IsBrowsable { get { return true; } }
        public override Boolean IsReadOnly { get { return m_bIsReadOnly; } }

        public override ExAttributesProperties ExtendedAtributes
        {
            get
            {
                // ctrlType and dataType are read-only and unsortable. Template-command,
                // custom-linetype and take-source properties are read-only but sortable.
                // Everything else is sortable and editable.
                if ("ctrlType" == m_sSystemName || "dataType" == m_sSystemName)
                    return ExAttributesProperties.ReadOnly;
                else if ("TemplateCmd" == m_sSystemName || "CustomLT" == m_sSystemName)
					return ExAttributesProperties.CanSort | ExAttributesProperties.ReadOnly;
				else if (m_Owner != null && m_Owner.IsPropertyTakeSource(m_sSystemName))
					return ExAttributesProperties.CanSort | ExAttributesProperties.ReadOnly;
				else
					return ExAttributesProperties.CanSort;
            }
        }

		public override McMeasureCategory UnitCategory { get { return m_MeasureCategory; } }
		public override McMeasureType UnitName { get { return m_MeasureType; } }
        
		public override String Description { get { return String.Empty; } }		
		public override String DisplayName { get { return m_sDisplayName; }}       
		public override String Category { get { return m_sCategoryName; } }

		public override TypeConverter Converter { get { return m_Converter; } }
		public override IMcDynamicPropertyEditor GetEditor()
		{
			return m_Editor;
		}
		
        public override System.Collections.ICollection GetStandardValues()
        {
            if ("CustomLT" == m_sSystemName)
            {
                // Linetypes from IMGate come first, followed by those from McTraceObj2.
                ICollection<String> avail = IMGate.Gate.GetLinetypes();
                List<String> cust = McTraceObj2.GetAllLineTypes();
                cust.InsertRange(0, avail);
                return cust;
            }
            else if ("TemplateCmd" == m_sSystemName)
            {
                DbTypeTemplates dbTemplates = null;
                // If no template set is registered for the owner's default class filter, execution
                // falls through to the sub-value list below.
                if (Main.mapDbTemplates.TryGetValue(Owner.GetDefaultClassFilter(), out dbTemplates))
                    return dbTemplates.ListTemplateNames;
            }
            else if ("TemplateTrace" == m_sSystemName)
            {
                DbTypeTemplates dbTemplates = null;
                if (Main.mapDbTemplates.TryGetValue(DynPropTypes.DYNPROP_TRACE, out dbTemplates))
                    return dbTemplates.ListTemplateNames;

            }
            else if ("ConnectType" == m_sSystemName)
            {
                Object record = Main.XRecords.GetRecord(m_sSystemName);
                if (record is List<String>)
                    return record as List<String>;
            }

            // The choices are converted to the current value's type, so the grid gets a
            // List<String>, List<Int32> or List<Double>; any other value type gets null.
            if (m_arrSubValues != null)
            {
                Type t = m_Value.GetType();
                if (t == typeof(String))
                    return m_arrSubValues.ConvertAll(new Converter<Object, String>(delegate(Object x) { return Util.ObjectToString(x); }));
                else if (t == typeof(Int32))
                    return m_arrSubValues.ConvertAll(new Converter<Object, Int32>(delegate(Object x) { return (Int32)x; })); 
                else if (t == typeof(Double))
                    return m_arrSubValues.ConvertAll(new Converter<Object, Double>(delegate(Object x) { return (Double)x; }));
            }
            return null;
        } 

		public override StandardValueTypeEnum GetStandardValueType()
		{
			// Properties with named sources are checked first; the layer combo also accepts typed
			// values.
			if ("CustomLT" == m_sSystemName)
				return StandardValueTypeEnum.StandardValuesExclusive;
			else if ("TemplateCmd" == m_sSystemName || "TemplateTrace" == m_sSystemName)
				return StandardValueTypeEnum.StandardValuesExclusive;
            else if ("ConnectType" == m_sSystemName)
                return StandardValueTypeEnum.StandardValuesExclusive;
            else
			{
				if ("SystemComboBox_layer" == m_sSystemName)
					return StandardValueTypeEnum.StandardValuesSupported;
			}

			// Otherwise the result depends on the sub-values: none gives None, a fixed list gives
			// Exclusive, and any other list gives Supported.
			if (m_arrSubValues == null)
                return StandardValueTypeEnum.None;
            else if (m_bIsFixedList)
                return StandardValueTypeEnum.StandardValuesExclusive;
            else
                return StandardValueTypeEnum.StandardValuesSupported;
        }

        public override Type PropertyType { get { return m_Value.GetType(); } }

        #endregion

        //--------------------------------------------------------------------
        #region ВСПОМОГАТЕЛЬНЫЕ СЕРВИСНЫЕ ФУНКЦИИ

        public static int GetImageIndex4Depend(DependTypes depend)
        {
            // Single and any unlisted value map to -1.
            switch (depend)
            {
                case DependTypes.Internal: return 17;
                case DependTypes.None: return 18;
                case DependTypes.Double: return 14;
                case DependTypes.Taker: return 112;
                case DependTypes.SyncColumn: return 661;
            }
            return -1;
        }

        public static DependTypes GetDepend4ImageIndex(int index)
        {
            switch (index)
            {
                case 17: return DependTypes.Internal;
                case 18: return DependTypes.None;
                case 14: return DependTypes.Double;
                case 112: return DependTypes.Taker;
                case 661: return DependTypes.SyncColumn;
            }
            // Unknown indexes fall back to Internal, so Single maps to -1 and then back to
            // Internal.
            return DependTypes.Internal;
        }

        #endregion
    }

}
