/*
 * Exposes native-backed property sets to the .NET component model. A McPropertySource hands out
 * McProperties sets: three are cached per kind and others are built on request. Each set acts as
 * an ICustomTypeDescriptor whose GetProperties returns McProperty descriptors. A descriptor reads
 * and writes its value through the owning set's indexer by name, and picks a converter from its
 * control kind or a TypeConverterAttribute. McPropertyTypeConverter wraps that converter, answers
 * standard-value questions fixed at construction, and rebinds the descriptor to the owner of the
 * instance being edited, including multi-selection arrays. McPDProperty adapts an ordinary
 * PropertyDescriptor plus a component to the abstract McDynamicProperty model.
 */
using Pelvira.DatabaseServices;
using Pelvira.ComponentModel;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using Pelvira.Units;
using Brilelio.Interfaces;

namespace Pelvira
{
    // Описатель свойства
    public partial class McProperty : System.ComponentModel.PropertyDescriptor, IMcProperty
    {
        /// <summary>
        /// Shared zero-length attribute array handed to the base constructor, so a new descriptor
        /// carries no attributes until AddAttribute extends it.
        /// </summary>
        internal new static readonly System.Attribute[] Empty = new System.Attribute[] { };

        /// <summary>
        /// Owning property set: GetValue and SetValue fall back to it, and getFromContext
        /// overwrites it with the owner of the instance being edited, or with null when that owner
        /// is not a McProperties.
        /// </summary>
        internal McProperties m_src = null;

        /// <summary>
        /// Control kind stored as int and cast to MCS_CTRL by Converter and by
        /// McPropertyTypeConverter; mcsCheckedList forces exclusive standard values.
        /// </summary>
        internal int m_ctrlType;
        /// <summary>
        /// Value cache used only by PropertyType; it is filled on the first read that finds it null
        /// and is not refreshed by SetValue.
        /// </summary>
        internal object m_val;
        internal bool bInited;
        /// <summary>
        /// The name given here is the key used with the owning set's indexer in GetValue and
        /// SetValue.
        /// </summary>
        internal McProperty(string name, McProperties pSrc) : base(name, Empty)
        {
            this.m_src = pSrc;
            this.bInited = false;
        }
        public override System.ComponentModel.TypeConverter Converter
        {
            get
            {   
                // A new converter object is built on every read. The five listed control kinds get
                // a fixed converter returned unwrapped, so the McPropertyTypeConverter
                // standard-value logic does not apply to them; for example mcsColor yields a plain
                // ColorConverter.
                switch ((MCS_CTRL)m_ctrlType)
                {
                    case MCS_CTRL.mcsCheckedList:
                        return new McBooleanConverter();
                    case MCS_CTRL.mcsColor:
                        return new Pelvira.ComponentModel.ColorConverter();
                    case MCS_CTRL.mcsLineWeight:
                        return new Pelvira.ComponentModel.LineWeightConverter();
                    case MCS_CTRL.mcsLayer:
                        return new Pelvira.ComponentModel.LayerConverter();
                    case MCS_CTRL.mcsLinetype:
                        return new Pelvira.ComponentModel.LineTypeConverter();
                    
                }

                // Проверяем конвертер указанный в атрибутах
                var attr = Attributes[typeof(System.ComponentModel.TypeConverterAttribute)] as System.ComponentModel.TypeConverterAttribute;
                System.ComponentModel.TypeConverter converter = null;
                if (attr != null &&
                    attr.ConverterTypeName != null &&
                    attr.ConverterTypeName.Length > 0)
                {
                    // The attribute's type name is resolved and checked to derive from
                    // TypeConverter before being instantiated; if either step fails, converter
                    // stays null and the wrapper falls back to the base or per-type converters.
                    Type typ = GetTypeFromName(attr.ConverterTypeName);
                    if (typ != null && typeof(System.ComponentModel.TypeConverter).IsAssignableFrom(typ))
                    {
                        converter = (System.ComponentModel.TypeConverter)CreateInstance(typ);
                    }
                }

                // The wrapper's constructor immediately inspects this property's control kind and
                // standard string values to fix its HasValues and ExclusiveValues answers.
                return (System.ComponentModel.TypeConverter)new McPropertyTypeConverter(this, converter);
            }
        }

        public override Type ComponentType
        {
            get
            {
                // Reports the runtime type of the source object behind the owning set, so m_src
                // must be non-null here, unlike in GetValue.
                return m_src.m_pPtr.GetType();
            }
        }
        /// <summary>
        /// Источник аттрибутов объекта - свойств
        /// </summary>
        public virtual object Source
        {
            get
            {
                return m_src.m_pPtr;
            }
        }
        /// <summary>
        /// Тип значения свойства
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // The type is taken from the value itself, with string reported when the value is
                // null. For example, a cached value of 2.5 gives double, which lets the wrapper
                // converter accept strings. Once a non-null value is cached, the reported type
                // stays fixed even if a value of another type is set later.
                if (m_val == null)
                {
                    m_val = GetValue();
                }
                return (m_val == null) ? typeof(string) : m_val.GetType();
            }
        }

        public override bool IsReadOnly
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                // True only when ReadOnlyAttribute.Yes is among the attributes; a property without
                // a ReadOnlyAttribute is writable.
                return Attributes.Contains(System.ComponentModel.ReadOnlyAttribute.Yes);
            }
        }

        public virtual void AddAttribute(System.Attribute attr)
        {
            // Создаем новый массив аттрибутов и очищаем дескрипторы
            if (attr == null) throw new NullReferenceException();
            // Grows the array by one. For example, with two attributes a three-slot array is
            // built, the old ones are copied to slots 0 and 1, and the new one goes to slot 2.
            // Assigning AttributeArray makes Attributes reflect the addition, so IsReadOnly,
            // Converter and the unit properties see it.
            System.Attribute[] arr = new System.Attribute[AttributeArray.Length + 1];
            for (int i = 0; i < AttributeArray.Length; ++i) arr[i] = AttributeArray[i];
            arr[AttributeArray.Length] = attr;
            AttributeArray = arr;
        }


        public virtual ExAttributesProperties ExtendedAtributes
        {
            get
            {
                // ExtendedAtributes, UnitCategory and UnitName all read the same
                // ExtendedPropertyAttribute and fall back to None or Undefined when the property
                // lacks it.
                if (Attributes[typeof(ExtendedPropertyAttribute)] is ExtendedPropertyAttribute extAttr)
                {
                    return extAttr.Flags;

                }
                return ExAttributesProperties.None;
            }
        }


        public virtual Pelvira.Units.MeasureCategory UnitCategory
        {
            get
            {
                if (Attributes[typeof(ExtendedPropertyAttribute)] is ExtendedPropertyAttribute extAttr)
                    return extAttr.UnitCategory;

                return MeasureCategory.Undefined;
            }
        }

        public virtual Pelvira.Units.Name UnitName
        {
            get
            {
                if (Attributes[typeof(ExtendedPropertyAttribute)] is ExtendedPropertyAttribute extAttr)
                    return extAttr.UnitName;

                return Pelvira.Units.Name.Undefined;
            }
        }

        // Реализация абстрактных методов базового класса
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool CanResetValue(object component)
        {
            // Reset is not supported: CanResetValue reports false and ResetValue does nothing.
            return false;
        }
        public override void ResetValue(object component)
        {
            return;
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public override bool ShouldSerializeValue(object component)
        {
            // False tells component-model serializers that the value never needs persisting.
            return false;
        }

        public virtual object GetValue()
        {
            return GetValue(m_src);
        }

        public override object GetValue(object component)
        {
            // A null component or one that is not a McProperties falls back to the owning set, so
            // a descriptor given an unrelated object still reads its own set; null is returned
            // only when there is no set at all.
            if (component == null) component = m_src;
            McProperties props = component as McProperties;
            if (props == null)
            {
                props = m_src;
                if (props == null) return null;
            }

            return props[Name];
        }
        public virtual void SetValue(object val)
        {
            SetValue(m_src, val);
        }
        public override void SetValue(object component, object val)
        {
            // Same fallback as GetValue; when no set can be found, the write is silently dropped.
            if (component == null)
                component = m_src;

            McProperties props = component as McProperties;

            if (props == null)
            {
                props = m_src;
                if (props == null) return;
            }

            props[Name] = val;
        }

        /// <summary>
        /// Converter builds a fresh converter on each call, so this also reruns the wrapper's setup
        /// against the current control kind.
        /// </summary>
        public virtual System.Collections.ICollection GetStandardValues()
        {
            // Uses this property's own converter, with the owning property set and this
            // descriptor as the context.
            return Converter.GetStandardValues(new DummyTypeDescriptorContext(m_src, this));
        }
    }

    /// <summary>
    /// Minimal context that carries only the instance and descriptor: it offers no services or
    /// container, its change notification does nothing, and OnComponentChanging always lets the
    /// change proceed.
    /// </summary>
    internal class DummyTypeDescriptorContext : System.ComponentModel.ITypeDescriptorContext
    {
        private object component = null;
        private System.ComponentModel.PropertyDescriptor propDescriptor = null;

        public DummyTypeDescriptorContext(object component, System.ComponentModel.PropertyDescriptor propDescriptor)
        {
            this.propDescriptor = propDescriptor;
            this.component = component;
        }

        public virtual object GetService(System.Type serviceType)
        {
            // Converters that ask this context for a service always get null.
            return null;
        }

        public virtual void OnComponentChanged()
        {
            return;
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public virtual bool OnComponentChanging()
        {
            return true;
        }

        public virtual System.ComponentModel.IContainer Container
        {
            get
            {
                return null;
            }
        }

        public virtual object Instance
        {
            get
            {
                return this.component;
            }
        }

        public virtual System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this.propDescriptor;
            }
        }        
    }

    /// <summary>
    /// Abstract property model with defaults: browsable, writable, no units, empty texts, no
    /// converter, editor or standard values. Subclasses must supply GetValue, Name and
    /// PropertyType.
    /// </summary>
    [Serializable]
    public abstract class McDynamicProperty
    {
        /// <summary>
        /// None is 1, so Exclusive is 2 and NonExclusive is 3; StandardValuesExclusive and List
        /// alias 2, StandardValuesSupported aliases 3, and the default value 0 matches no member.
        /// </summary>
        public enum StandardValueTypeEnum { None=1, Exclusive, NonExclusive
,
StandardValuesExclusive = Exclusive,
StandardValuesSupported = NonExclusive,
List = Exclusive
};
        public abstract object GetValue();
        [return:MarshalAs(UnmanagedType.U1)]
        public virtual bool SetValue(object val) { return false; }

        public virtual bool IsBrowsable
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                return true;
            }
        }

        public virtual bool IsReadOnly
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        public virtual ExAttributesProperties ExtendedAtributes
        {
            get
            {
                return ExAttributesProperties.None;
            }
        }

        public virtual Pelvira.Units.MeasureCategory UnitCategory
        {
            get
            {
                return MeasureCategory.Undefined;
            }
        }
        public virtual Pelvira.Units.Name UnitName
        {
            get
            {
                return Pelvira.Units.Name.Undefined;
            }
        }
        
        public virtual string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string Category
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual System.ComponentModel.TypeConverter Converter
        {
            get
            {
                return null;
            }
        }

        public virtual IMcDynamicPropertyEditor GetEditor()
        {
            return null;
        }

        public virtual System.Collections.ICollection GetStandardValues()
        {
            return null;
        }

        public virtual StandardValueTypeEnum GetStandardValueType()
        {
            return StandardValueTypeEnum.None;
        }
 
        public abstract string Name {get;}
        public abstract Type PropertyType {get;}
    }

    /// <summary>
    /// Holds the UITypeEditor found by McPDProperty.GetEditor; EditValue reports false, meaning no
    /// value was changed.
    /// </summary>
    internal class McPDPropertyEditor : IMcDynamicPropertyEditor
    {
        public System.Drawing.Design.UITypeEditor m_pedit = null;

        public McPDPropertyEditor(System.Drawing.Design.UITypeEditor pedit)
        {
            m_pedit = pedit;
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public virtual bool EditValue(McDynamicProperty prop, List<McObjectId> selection, System.Windows.Forms.IWin32Window parent)
        {
            return false;
        }
    }
    public partial class McPDProperty : McDynamicProperty
    {
        private System.ComponentModel.PropertyDescriptor m_pd;
        
        /// <summary>
        /// Component passed to m_pd on every get and set, and used as Instance in the contexts
        /// built for its converter.
        /// </summary>
        private object m_context = null;

        public override object GetValue()
        {
            return m_pd.GetValue(m_context);
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public override bool SetValue(object val)
        {
            // Reports success unconditionally once the descriptor's SetValue returns; exceptions
            // from the descriptor propagate to the caller.
            m_pd.SetValue(m_context, val);
            return true;
        }

        public override string Name
        {
            get
            {
                return m_pd.Name;
            }
        }

        public override bool IsBrowsable
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                // Looks up the public parameterless ToString visible on the property type,
                // including inherited ones.
                System.Reflection.MethodInfo mi = m_pd.PropertyType.GetMethod
                (
                     "ToString",
                     System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy,
                     null,
                    new Type[] { },
                    null
                );
                if (mi != null)
                {
                    // Only types that override ToString somewhere below object defer to the
                    // descriptor's own flag. For example, string or int properties use
                    // m_pd.IsBrowsable, while a plain class that inherits object.ToString is
                    // hidden.
                    if (mi.DeclaringType != typeof(object))
                    {
                        return m_pd.IsBrowsable;
                    }
                }
                return false;
            }
        }

        public override bool IsReadOnly
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pd.IsReadOnly;
            }
        }

        public override ExAttributesProperties ExtendedAtributes
        {
            get
            {
                if (m_pd.Attributes[typeof(ExtendedPropertyAttribute)] is ExtendedPropertyAttribute extAttr)
                {
                    return extAttr.Flags;
                }
                return ExAttributesProperties.None;
            }
        }

        public override Pelvira.Units.MeasureCategory UnitCategory
        {
            get
            {
                if(m_pd.Attributes[typeof(ExtendedPropertyAttribute)] is ExtendedPropertyAttribute extAttr)
                    return extAttr.UnitCategory;

                return MeasureCategory.Undefined;
            }
        }

        public override string Description
        {
            get
            {
                return m_pd.Description;
            }
        }

        public override string DisplayName
        {
            get
            {
                return m_pd.DisplayName;
            }
        }

        public override string Category
        {
            get
            {
                return m_pd.Category;
            }
        }   

        public override System.ComponentModel.TypeConverter Converter
        {   
            get
            {
                // The descriptor's converter is dropped (null returned) when its type's namespace
                // contains "System.ComponentModel", the property is not an enum, and
                // Module1.IsMarshallableValue accepts the current value. For example, an int
                // property with Int32Converter and a marshallable value gets no converter, while
                // an enum keeps its EnumConverter. Each read also fetches the value.
                System.ComponentModel.TypeConverter ret = m_pd.Converter;
                string componentModelNamespace = "System.ComponentModel";
                if (ret.GetType().Namespace.Contains(componentModelNamespace) && 
                    !m_pd.PropertyType.IsEnum && ret != null && Module1.IsMarshallableValue(GetValue()))
                {
                    // KeepAlive keeps this object reachable until the converter decision, which
                    // reads the value through it, is complete.
                    GC.KeepAlive(this);
                    return null;
                }
                GC.KeepAlive(this);
                return ret;
            }
        }

        public override IMcDynamicPropertyEditor GetEditor()
        {
            // Wraps the descriptor's UITypeEditor when one is declared; otherwise there is no
            // editor.
            if (m_pd.GetEditor(typeof(System.Drawing.Design.UITypeEditor))
                    is System.Drawing.Design.UITypeEditor inst)
                return new McPDPropertyEditor(inst);

            return null;
        }

        public override System.Collections.ICollection GetStandardValues()
        {
            // Uses the filtered Converter, so a property whose System.ComponentModel converter was
            // dropped reports no standard values.
            System.ComponentModel.TypeConverter converter = Converter;
            if (converter != null)
            {
                return converter.GetStandardValues(
                    new DummyTypeDescriptorContext(m_context, m_pd));
            }

            return null;
        }

        public override StandardValueTypeEnum GetStandardValueType()
        {
            System.ComponentModel.TypeConverter converter = Converter;
            if ( converter != null )
            {
                var context = new DummyTypeDescriptorContext(m_context, m_pd);
                // Supported and exclusive gives Exclusive, supported only gives NonExclusive, and
                // no converter or no support gives None.
                if (converter.GetStandardValuesSupported(context))
                {
                    return converter.GetStandardValuesExclusive(context) ? StandardValueTypeEnum.Exclusive :
                        StandardValueTypeEnum.NonExclusive;
                }
            }

            return StandardValueTypeEnum.None;
        }

        public override Type PropertyType
        {
            get
            {
                return m_pd.PropertyType;
            }
        }
    }

    [SuppressMessage("security", "CA2119:SealMethodsThatSatisfyPrivateInterfaces", 
        Justification = "McProperties is public for XmlSerialization")]
    public partial class McProperties : System.MarshalByRefObject,
        System.ComponentModel.ICustomTypeDescriptor, IDisposable, IEnumerable
    {
        /// <summary>
        /// Bit flags that are cast directly to mcsPropertyType in GetProperties; bit 17 is the key-value set.
        /// </summary>
        public enum PropertyType
        {
            /// <summary>
            /// Numeric values: System 4096, Object 8192, Custom 16384, Field 65536, KEYVALUE
            /// 131072, User 262144, Project 524288, the model-check kinds bits 20 to 25, and
            /// OnlyForGeom 512, below all the others; ObjectProperty has the same value as Object.
            /// </summary>
            System = (int)(1U << 12),
            Object = (int)(1U << 13),
            Custom = (int)(1U << 14),
            User = (int)(1U << 18),
            Field = (int)(1U << 16),
            Project = (int)(1U << 19),
            KEYVALUE = (int)(1U << 17)
            // Kinds of object properties that 025's model check reads.
            , Type = (int)(1U << 20), Height = (int)(1U << 21), Length = (int)(1U << 22), Mass = (int)(1U << 23), Width = (int)(1U << 24), Thickness = (int)(1U << 25)
            , ObjectProperty = Object // the name 022 uses
            , OnlyForGeom = 0x200
        }

        internal hresult m_hr;
        #region Методы

        // Внутренние методы

        internal McPropertySource m_pPtr;

        /// <summary>
        /// Kind of set requested from the source; fixed at construction.
        /// </summary>
        internal mcsPropertyType m_iPropType;

        internal bool m_Disposed = false;

        // Конструктор - деструктор
        internal McProperties(McPropertySource pSrc, mcsPropertyType iType)
        {
            m_pPtr = pSrc;
            m_iPropType = iType;
            m_Disposed = false;
        }

        private void MCS_FINALIZE_IMPL()
        {
            // Finalizing and disposing have the same effect here: the source reference is dropped
            // and the set is marked disposed.
            m_pPtr = null;
            m_Disposed = true;
        }
        private void MCS_DISPOSE_IMPL()
        {
            m_pPtr = null;
            m_Disposed = true;
        }

        // Открытые методы

        // Доступ к исходному объекту
        public McPropertySource Source
        {
            get
            {
                return m_pPtr;
            }
        }
        #region ICustomTypeDescriptor Members
        public virtual AttributeCollection GetAttributes()
        {
            // Passing true for noCustomTypeDesc makes TypeDescriptor use default reflection-based
            // information instead of calling back into this ICustomTypeDescriptor implementation,
            // which would recurse.
            return TypeDescriptor.GetAttributes(this, true);
        }

        public virtual System.ComponentModel.TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public virtual System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public virtual System.ComponentModel.EventDescriptorCollection GetEvents(System.Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public virtual string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public virtual object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            // Returning the set itself makes descriptors receive it as the component in GetValue
            // and SetValue, and lets getFromContext rebind a descriptor's m_src to it.
            return this;
        }

        public virtual System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public virtual System.ComponentModel.PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {   
            // A new descriptor list is built from GetProps on every call; a null filter returns
            // all of them.
            var arr = this.GetProps();

            // Без атрибутов
            if (attributes == null)
                return new System.ComponentModel.PropertyDescriptorCollection(arr.ToArray());

            // С атрибутами
            System.ComponentModel.PropertyDescriptorCollection props = new System.ComponentModel.PropertyDescriptorCollection(null);            

            // Keeps only descriptors whose attributes match every filter entry, and each item is
            // cast to McProperty here. For example, a filter of ReadOnlyAttribute.Yes keeps only
            // properties that carry it, because a missing ReadOnlyAttribute counts as No.
            foreach (McProperty prop in arr)
            {
                    if (prop.Attributes.Matches(attributes))
                        props.Add(prop);
            }
            return props;
        }

        public virtual object GetEditor(Type editorBaseType)
        {
            return System.ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public virtual System.ComponentModel.PropertyDescriptor GetDefaultProperty()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
        }

        public virtual System.ComponentModel.EventDescriptor GetDefaultEvent()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultEvent(this, true); 
        }

        public virtual string GetClassName()
        {
            return System.ComponentModel.TypeDescriptor.GetClassName(this, true);
        }
        #endregion
        // Результат выполнения последней операции
        public virtual hresult result
        {
            get
            {
                return m_hr;
            }
        }

        #region IEnumerable implementation
        public virtual IEnumerator GetEnumerator()
        {
            // Enumerates descriptors, not values, from a freshly built collection.
            return GetProperties().GetEnumerator();
        }
        #endregion

        #endregion

        #region

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths only clear state, so the finalizer path reaches no other managed object.
            if (disposing)
                MCS_DISPOSE_IMPL();
            else
                MCS_FINALIZE_IMPL();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public partial class McPropertySource : McObject
    {
        #region Методы

        // Внутренние методы

        internal McProperties m_ObjectProps = null;
        /// <summary>
        /// The three cached sets are created on first access to ObjectProperties, CustomProperties
        /// and SystemProperties and cleared by reset.
        /// </summary>
        internal McProperties m_CustomProps = null;
        internal McProperties m_SystemProps = null;
        [NonSerialized]
        internal unsafe IMcPropertySource* m_pClass = null;


        internal void reset()
        {
            // Drops the cached sets without disposing them, so the next access builds new ones.
            m_ObjectProps = null;
            m_SystemProps = null;
            m_CustomProps = null;
        }

        internal unsafe IMcPropertySource* GetImpObj()
        {

            // Only a call that finds no cached pointer builds a holder from GetIntPtr; later calls
            // return the cached pointer until mcs_reset clears it.
            if (m_pClass == null)
            {
                using (var holder = new ComPointerHolder2((IUnknown*)GetIntPtr()))
                    m_pClass = holder.Pointer;
            }

            return m_pClass;

        }
        #region ICustomTypeDescriptor Members

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Cleared before the base reset so that the next GetImpObj call builds the pointer
            // again.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion

        private void MCS_FINALIZE_IMPL()
        {
            reset();
        }
        private void MCS_DISPOSE_IMPL()
        {
            reset();
        }

        /// <summary>
        /// Свойства объекта
        /// </summary>

        public virtual McProperties GetProperties(McProperties.PropertyType type)
        {
            // Builds a new, uncached set on every call; the enum value is cast numerically to
            // mcsPropertyType, so Custom passes 16384 unchanged.
            return new McProperties(this, (mcsPropertyType)type);
        }

        public virtual McProperties ObjectProperties
        {
            // Lazily created once and reused until reset; CustomProperties and SystemProperties
            // follow the same pattern.
            get { if (m_ObjectProps == null) m_ObjectProps = new McProperties(this, mcsPropertyType.mcsObjectProp); return m_ObjectProps; }
        }

        /// <summary>
        /// Пользовательские свойства
        /// </summary>
        public virtual McProperties CustomProperties
        {
            get { if (m_CustomProps == null) m_CustomProps = new McProperties(this, mcsPropertyType.mcsCustomProp); return m_CustomProps; }
        }

        /// <summary>
        /// Системные свойства
        /// </summary>
        public virtual McProperties SystemProperties
        {
            get { if (m_SystemProps == null) m_SystemProps = new McProperties(this, mcsPropertyType.mcsSystemProp); return m_SystemProps; }
        }

        #endregion

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The caches are cleared first and the base Dispose runs in finally, so the base
                // still runs if clearing throws.
                try
                {
                    MCS_DISPOSE_IMPL();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    MCS_FINALIZE_IMPL();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

    }

    public class McPropertyTypeConverter : TypeConverter, IDisposable
    {
        /// <summary>
        /// Converter named by the property's TypeConverterAttribute, or null; ConvertTo tries it
        /// first, and CanConvertFrom uses it when there is no context.
        /// </summary>
        internal TypeConverter m_base = null;
        /// <summary>
        /// HasValues and ExclusiveValues are fixed in the constructor and returned for any context.
        /// </summary>
        internal bool HasValues = false;
        internal bool ExclusiveValues = false;

        internal McPropertyTypeConverter(McProperty prop, TypeConverter @base)
        {
            m_base = @base;
            HasValues = false;
            ExclusiveValues = false;
            // Precedence makes this (IsControlHasValues || Count > 0) ? 1 : 0, so either a control
            // kind with values or at least one standard string value turns it on; exclusivity is
            // asked only in that case.
            byte hasValues = (byte)(Module1.IsControlHasValues((MCS_CTRL)prop.m_ctrlType) || 
                prop.GetStandardStringValues().Count > 0 ? 1 : 0);
            HasValues = (uint)hasValues > 0U;
            if (hasValues > (byte)0)
                ExclusiveValues = Module1.IsControlHasExclusiveValues((MCS_CTRL)prop.m_ctrlType);
            // A checked list always reports exclusive standard values, whatever the earlier checks
            // gave.
            if (prop.m_ctrlType == (int)MCS_CTRL.mcsCheckedList)
            {
                HasValues = true;
                ExclusiveValues = true;
            }

            GC.KeepAlive(this);
        }

        private void MCS_FINALIZE_IMPL()
        {
        }
        private void MCS_DISPOSE_IMPL()
        {
        }

        public McProperty getFromContext(ITypeDescriptorContext context)
        {
            // A multi-selection arrives as an array: each element's descriptors are searched
            // case-sensitively for the context's property name, and the first McProperty found is
            // rebound to that element's owner and returned. For two selected objects, the first
            // one's property decides the type; null is returned if none matches.
            if (context.Instance is Array arr)
            {
                for (int i = 0; i < arr.Length; ++i)
                {
                    System.ComponentModel.ICustomTypeDescriptor comp = arr.GetValue(i) as System.ComponentModel.ICustomTypeDescriptor;
                    System.ComponentModel.PropertyDescriptorCollection props = TypeDescriptor.GetProperties(arr.GetValue(i));
                    if (props != null)
                    {
                        if (props.Find(context.PropertyDescriptor.Name, false) is McProperty prop)
                        {
                            // Rebinding changes the shared descriptor, so later parameterless
                            // GetValue calls read from this element's owner.
                            if (comp != null)
                                prop.m_src = comp.GetPropertyOwner(prop) as McProperties;
                            return prop;
                        }
                    }
                }

                return null;
            }

            // For a single instance, the context's own descriptor is used and rebound to the owner
            // reported by the instance, when the instance is an ICustomTypeDescriptor.
            McProperty ret = context.PropertyDescriptor as McProperty;
            if (ret != null)
            {
                System.ComponentModel.ICustomTypeDescriptor desc = context.Instance as System.ComponentModel.ICustomTypeDescriptor;
                if (desc != null)
                    ret.m_src = desc.GetPropertyOwner(ret) as McProperties;
            }


            return ret;
        }
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return ExclusiveValues;
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return HasValues;
        }


        [return:MarshalAs(UnmanagedType.U1)]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Without a context, the attribute-named converter answers if present, else the base
            // TypeConverter.
            if (context == null)
            {
                if (m_base != null) return m_base.CanConvertFrom(context, sourceType);
                else
                    return base.CanConvertFrom(context, sourceType);
            }

            McProperty prop = getFromContext(context);
            if (prop == null) return base.CanConvertFrom(context, sourceType);

            Type propType = prop.PropertyType;
            // Double properties always accept strings; other types defer to their default
            // converter.
            if (propType == typeof(double))
            {
                if (sourceType == typeof(string)) return true;
            }

            return TypeDescriptor.GetConverter(propType).CanConvertFrom(context, sourceType);
        }
        
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (context == null)
            {
                // Without a context only the base answer is used; m_base is not consulted here,
                // unlike in CanConvertFrom.
                return base.CanConvertTo(context, destinationType);
            }

            McProperty prop = getFromContext(context);
            if (prop == null) return base.CanConvertTo(context, destinationType);
            return TypeDescriptor.GetConverter(prop.PropertyType).CanConvertTo(context, destinationType);

        }

        public override object ConvertTo(ITypeDescriptorContext context,
                                       System.Globalization.CultureInfo culture,
                                       object value, Type destinationType)
        {
            if (context == null)
            {
                try
                {
                    // A result from m_base counts only when it is a different object from the
                    // input; getting the same reference back falls through to the base. Any
                    // exception in this branch yields null.
                    if (m_base != null)
                    {
                        object res = m_base.ConvertTo(context, culture, value, destinationType);
                        if (!ReferenceEquals(res, value)) return res;
                    }
                    return base.ConvertTo(context, culture, value, destinationType);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                McProperty prop = getFromContext(context);
                if (prop == null)
                    return base.ConvertTo(context, culture, value, destinationType);
                try
                {
                    if (m_base != null)
                    {
                        object res = m_base.ConvertTo(context, culture, value, destinationType);
                        if (!ReferenceEquals(res, value)) return res;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                
                // Reached when m_base is absent or returned the input unchanged; exceptions from
                // the property type's converter are not caught.
                return TypeDescriptor.GetConverter(prop.PropertyType)
                    .ConvertTo(context, culture, value, destinationType);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Neither path has anything to release; the methods exist to fit the dispose pattern.
            if (disposing)
                MCS_DISPOSE_IMPL();
            else
                MCS_FINALIZE_IMPL();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class McPropertyCustomEditor : System.Drawing.Design.UITypeEditor
    {
        internal McPropertyCustomEditor()
        {
        }
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes a property grid offer an ellipsis button; EditValue is not
            // overridden, so the base returns the value unchanged.
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
    }

}
