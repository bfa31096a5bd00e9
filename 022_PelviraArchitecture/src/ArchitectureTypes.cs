// Types of this part that its files use and no file holds: the slab/roof enums, the typed
// dynamic properties of slabs and cross sections, and the localized enum converter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Pelvira.Architecture
{
    [TypeConverter(typeof(SlabTypeConverter))]
    public enum SlabType { Floor, Roof, BaseSlab }

    [TypeConverter(typeof(SlabEdgeTypeConverter))]
    public enum SlabEdgeType { Vertical, Perpendicular, Custom }

    [TypeConverter(typeof(AxisTypeConverter))]
    public enum SlabAxisAlignment { Top, Center, Bottom, Custom }

    [TypeConverter(typeof(SlabElementEmbeddingTypeConverter))]
    public enum SlabElementEmbeddingType { Opening, Free, Convex, Concave, IncludeIgnoreHoles }

    [TypeConverter(typeof(SlabEmbeddedElementTypeConverter))]
    public enum SlabEmbeddedElementType { Object, Contour }

    [TypeConverter(typeof(SlabCrossSectionRepresentationConverter))]
    public enum SlabCrossSectionRepresentation { Full, WithoutMaterialLayers }

    public enum StyleCategory { None, Wall, Column, Door, Window, Slab, Roof }

}

namespace Pelvira.Architecture.Tools
{
    /// <summary>Shows an enum's values by the names the derived converter gives them.</summary>
    internal abstract class LocalizeableEnumTypeConverter<T> : EnumConverter where T : struct
    {
        protected LocalizeableEnumTypeConverter() : base(typeof(T)) { }

        protected abstract Dictionary<T, string> LocalizedNames { get; }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T t && LocalizedNames.TryGetValue(t, out string name))
                return name;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                foreach (var pair in LocalizedNames.Where(p => p.Value == s))
                    return pair.Key;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}

namespace Pelvira.Architecture.DynamicProperties
{
    public class DynamicPropertyChangedEventArgs : EventArgs
    {
        public DynamicPropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
        {
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string PropertyName { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void DynamicPropertyChangedEventHandler(object sender, DynamicPropertyChangedEventArgs e);

    /// <summary>A dynamic property of an owner object with a value of type TValue.</summary>
    internal abstract class TypedDynamicProperty<TOwner, TValue> : McDynamicProperty
    {
        private readonly string m_name, m_displayName, m_description, m_category;

        protected TypedDynamicProperty(TOwner owner, string name, string displayName, string description, string category)
        {
            Owner = owner;
            m_name = name;
            m_displayName = displayName;
            m_description = description;
            m_category = category;
        }

        public TOwner Owner { get; }
        public override string Name => m_name;
        public override Type PropertyType => typeof(TValue);
        public override string DisplayName => m_displayName;
        public override string Description => m_description;
        public override string Category => m_category;

        protected abstract TValue GetValueBase();
        protected virtual bool SetValueBase(TValue value) => false;

        public override object GetValue() => GetValueBase();

        public override bool SetValue(object val)
        {
            if (IsReadOnly)
                return false;
            if (!(val is TValue))
                val = TypeDescriptor.GetConverter(typeof(TValue)).ConvertFrom(null, CultureInfo.CurrentCulture, val);
            return SetValueBase((TValue)val);
        }
    }

    /// <summary>A dynamic property whose value is one of the enum's values.</summary>
    internal abstract class EnumDynamicProperty<TOwner, TValue> : TypedDynamicProperty<TOwner, TValue> where TValue : struct
    {
        protected EnumDynamicProperty(TOwner owner, string name, string displayName, string description, string category)
            : base(owner, name, displayName, description, category) { }

        public override TypeConverter Converter => TypeDescriptor.GetConverter(typeof(TValue));
        public override System.Collections.ICollection GetStandardValues() => Enum.GetValues(typeof(TValue));
        public override StandardValueTypeEnum GetStandardValueType() => StandardValueTypeEnum.Exclusive;
    }
}

namespace Pelvira.Architecture.DynamicProperties
{
    using Pelvira.Architecture.Properties;

    /// <summary>A text property of a slab that the property itself keeps (designation, note, position, part number, storey).</summary>
    internal abstract class TextDynamicProperty : TypedDynamicProperty<McSlabBase, string>
    {
        private string m_value;

        protected TextDynamicProperty(McSlabBase owner, string name, string displayName, string value)
            : base(owner, name, displayName, null, Resources.PropertyCategory_Main)
        {
            m_value = value;
        }

        protected override string GetValueBase() => m_value;

        protected override bool SetValueBase(string value) => SetValue(value, true);

        /// <summary>Sets the value; with modify the owner is opened for the change first.</summary>
        public bool SetValue(string value, bool modify)
        {
            if (modify && !Owner.TryModify())
                return false;
            m_value = value;
            return true;
        }
    }

    internal class DesignationDynamicProperty : TextDynamicProperty
    {
        public DesignationDynamicProperty(McSlabBase owner, string value)
            : base(owner, McSlabBase.DynamicPropertyNames.Designation, Resources.ArchDesignationProperty_DisplayName, value) { }
    }

    internal class NoteDynamicProperty : TextDynamicProperty
    {
        public NoteDynamicProperty(McSlabBase owner, string value)
            : base(owner, McSlabBase.DynamicPropertyNames.Note, Resources.NoteProperty_DisplayName, value) { }
    }

    internal class RefNoDynamicProperty : TextDynamicProperty
    {
        public RefNoDynamicProperty(McSlabBase owner, string value)
            : base(owner, McSlabBase.DynamicPropertyNames.RefNo, Resources.RefNoProperty_DisplayName, value) { }
    }

    internal class PartNumberDynamicProperty : TextDynamicProperty
    {
        public PartNumberDynamicProperty(McSlabBase owner, string value)
            : base(owner, McSlabBase.DynamicPropertyNames.PartNumber, Resources.PartNumberProperty_DisplayName, value) { }
    }

    internal class StoreyDynamicProperty : TextDynamicProperty
    {
        public StoreyDynamicProperty(McSlabBase owner)
            : base(owner, McSlabBase.DynamicPropertyNames.Floor, Resources.Storey, string.Empty) { }
    }

    /// <summary>The mark template (under the marks database path) and the mark entity placed for the slab.</summary>
    internal class MarkDynamicProperty : TextDynamicProperty
    {
        public const string NoMarkTemplateName = "";

        public MarkDynamicProperty(McSlabBase owner, string marksDbPath, string templateName, McObjectId markId)
            : base(owner, McSlabBase.DynamicPropertyNames.Mark, Resources.MarkProperty_DisplayName, templateName)
        {
            MarksDbPath = marksDbPath;
            MarkId = markId;
        }

        public string MarksDbPath { get; }
        public McObjectId MarkId { get; set; }

        /// <summary>Keeps a set template; else takes "no mark", the first value that is always valid.</summary>
        public void SetFirstValidValue()
        {
            if (GetValue() == null)
                SetValue(NoMarkTemplateName, false);
        }
    }
}

namespace Pelvira.Architecture
{
    public abstract partial class McSlabBase
    {
        /// <summary>Tells the embedded elements that the slab's outline changed; the net values are computed anew.</summary>
        internal void UpdateEmbeddedElements()
        {
            foreach (SlabEmbeddedElement element in EmbeddedElements)
                element.OnPropertyChanged(nameof(SlabEmbeddedElement.Contours));
            InvalidateGeometricValues(GeometricValues.NetArea | GeometricValues.NetVolume);
        }
    }
}

// The view models (src/ViewModels) wait for 009 talveria; their namespace stays importable.
namespace Pelvira.Architecture.ViewModels { }

// The room dialog's controls (src/Controls) are out of the build; their namespace stays importable.
namespace Pelvira.Architecture.Controls { }
