// Small types the part's files use and that stand nowhere in the repo, written from their callers.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Pelvira.WinForms
{
    public enum NonNumeratedParsMode { Include, Exclude }

    public enum PasteParagraphElemsMode { Include, Exclude }

    /// <summary>Application kinds that ApplicationID takes.</summary>
    public enum ApplicationTypes { kMcadRunTime = 1 }

    /// <summary>A tree node record of the notebook file: name, page, state and images.</summary>
    public class NotebookNode
    {
        /// <summary>
        /// Plain fields with no checks. They stay 0 and null until a caller fills them, and nothing
        /// here keeps nodeNameSize in step with nodeName.
        /// </summary>
        public int nodeNameSize, nodePageRef, nodeState, nodeImage, nodeSelectedImage, nodeAdditionalInfo;
        public string nodeName;
    }

    public enum NoteRichEditNumerationMode { None, Decimal, DecimalWithDot, DecimalWithBracket, Bullet, HyphenBullet }

    /// <summary>Indexes of McContext.CommonImageList that the notebook toolbar shows.</summary>
    public enum CommonImages
    {
        /// <summary>
        /// Each name takes its position as its value, from ICON_OPEN_FILE = 0 to ICON_SPEC_SYMBOLS
        /// = 21, and those values are used as image indexes, so inserting or reordering a name
        /// moves every later index.
        /// </summary>
        ICON_OPEN_FILE, ICON_SAVE_FILE, ICON_ADD_BOOK, ICON_ADD_PAGEBOOK, ICON_INSERT_TABLE, ICON_DELETE_TREE_ELEMENT,
        ICON_EDIT_PAGE, ICON_CONVERT, ICON_INFO_SEARCH, ICON_ADD_ROW, ICON_DEL_ROW, ICON_ADD_COLUMN, ICON_DEL_COLUMN,
        ICON_RENAME_COLUMN, ICON_NEW_STRING, ICON_DEL_STRING, ICON_SUPERSCRIPT, ICON_SUBSCRIPT, ICON_FRACTION,
        ICON_MATERIALS, ICON_TOLERANCE, ICON_SPEC_SYMBOLS
    }
}

namespace Pelvira.WinForms.Controls
{
    /// <summary>Menu item checked like a radio button: checking it unchecks its siblings.</summary>
    public class ToolStripRadioButtonMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// With CheckOnClick a click toggles Checked, which runs OnCheckedChanged below.
        /// </summary>
        public ToolStripRadioButtonMenuItem() { CheckOnClick = true; }

        protected override void OnCheckedChanged(EventArgs e)
        {
            // The base call comes first, so CheckedChanged handlers see the new state before the
            // siblings change. Unchecking a sibling runs this method again with Checked false, so
            // the loop goes no deeper.
            base.OnCheckedChanged(e);
            // Owner is null until the item sits on a strip. Only items of this type in the same
            // Owner are cleared, and other menu items there are left alone.
            if (Checked && Owner != null)
                foreach (ToolStripRadioButtonMenuItem item in Owner.Items.OfType<ToolStripRadioButtonMenuItem>())
                    if (item != this) item.Checked = false;
        }
    }

    /// <summary>The filter properties shown in a property grid: those of the selected filter source.</summary>
    public class McPropertiesUnion : ICustomTypeDescriptor, IDisposable
    {
        /// <summary>
        /// _source is the chosen filter source, and m_propSrc caches its ObjectProperties; every
        /// descriptor call below reads the cache.
        /// </summary>
        private McPropertySource _source;
        public McProperties m_propSrc;

        /// <summary>
        /// The cache is refreshed at once. If the source's ObjectProperties are replaced later,
        /// UpdatePropSrc has to be called again, or the grid keeps showing the old set.
        /// </summary>
        public void SetSource(McPropertySource source) { _source = source; UpdatePropSrc(); }

        /// <summary>
        /// A null source leaves m_propSrc null, and the methods below then report an empty property
        /// set.
        /// </summary>
        public void UpdatePropSrc() => m_propSrc = _source?.ObjectProperties;

        /// <summary>
        /// Counts the distinct Category strings of the current properties, e.g. three properties in
        /// categories A, A and B give 2. With no source the result is 0.
        /// </summary>
        public int CategoryCount =>
            GetProperties().Cast<PropertyDescriptor>().Select(p => p.Category).Distinct().Count();

        public PropertyDescriptorCollection GetProperties() =>
            m_propSrc != null ? m_propSrc.GetProperties() : new PropertyDescriptorCollection(null);

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) =>
            m_propSrc != null ? m_propSrc.GetProperties(attributes) : new PropertyDescriptorCollection(null);

        /// <summary>
        /// After Dispose the object acts like one with no source: it reports no properties, and
        /// GetPropertyOwner returns this.
        /// </summary>
        public void Dispose() { m_propSrc = null; _source = null; }

        /// <summary>
        /// Attributes, names, converter, editor and events come from this wrapper's own type.
        /// Passing true (noCustomTypeDesc) keeps TypeDescriptor from calling back into these
        /// methods. Only the properties and their owner come from the source.
        /// </summary>
        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public PropertyDescriptor GetDefaultProperty() => null;
        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        /// <summary>
        /// A property grid passes this owner to each descriptor's GetValue and SetValue, so reads
        /// and writes reach the source's properties object. The cast to object lets ?? fall back to
        /// this.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) => (object)m_propSrc ?? this;
    }
}

namespace Pelvira.WinForms.Controls
{
    /// <summary>Text measuring for the editor's layout.</summary>
    internal static class Win32Text
    {
        /// <summary>
        /// Uses TextRenderer (GDI). The incoming size is the proposed bounds and is overwritten
        /// with the measured size. NoPrefix keeps '&amp;' as a literal character, and NoPadding
        /// drops the side margin, so widths match what DrawText paints.
        /// </summary>
        public static void MeasureText(System.Drawing.Graphics g, System.Drawing.Font font, string text, ref System.Drawing.Size size) =>
            size = TextRenderer.MeasureText(g, text, font, size, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);

        /// <summary>
        /// Same flags as MeasureText, so drawn text lines up with the measured positions; x and y
        /// give the top-left corner.
        /// </summary>
        public static void DrawText(System.Drawing.Graphics g, System.Drawing.Font font, System.Drawing.Color color, string text, int x, int y) =>
            TextRenderer.DrawText(g, text, font, new System.Drawing.Point(x, y), color, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
    }

    public partial class RichEdit
    {
        /// <summary>Pending handler that restores deleted elements; cleared once they are restored.</summary>
        internal EventHandler UndelEventHandle;
    }
}

namespace Pelvira.WinForms
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Works on a null reference too, because an extension call does not dereference s.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string s) => string.IsNullOrWhiteSpace(s);
    }
}

namespace Mapiforms
{
    /// <summary>The library's strings (Resources.resx); the culture is set on each resource class of the part.</summary>
    internal static class Resources
    {
        /// <summary>
        /// Looks up the embedded Mapiforms.Resources in this assembly. A name that is not found
        /// makes the property return null.
        /// </summary>
        static readonly System.Resources.ResourceManager s_manager = new System.Resources.ResourceManager("Mapiforms.Resources", typeof(Resources).Assembly);
        /// <summary>
        /// Null until Culture is set; lookups then use the current UI culture.
        /// </summary>
        static System.Globalization.CultureInfo s_culture;

        public static System.Globalization.CultureInfo Culture
        {
            // One assignment also switches the notebook and rich-edit resource classes to the same
            // culture. There is no getter.
            set { s_culture = value; Pelvira.WinForms.Properties.NetNotebookResources.Culture = value; Pelvira.WinForms.Controls.RichEditResources.Culture = value; }
        }

        /// <summary>
        /// Each property passes its own name through nameof, so renaming a property changes the key
        /// it looks up, and a key missing from the resources yields null.
        /// </summary>
        static string Get(string name) => s_manager.GetString(name, s_culture);
        public static string DbFilter_ListView_NameColumnTitle => Get(nameof(DbFilter_ListView_NameColumnTitle));
        public static string DbFilter_ListView_BoardNumberColumnTitle => Get(nameof(DbFilter_ListView_BoardNumberColumnTitle));
        public static string DbFilter_FromDataBaseButtonToolTip => Get(nameof(DbFilter_FromDataBaseButtonToolTip));
        public static string DbFilter_FromProjectButtonToolTip => Get(nameof(DbFilter_FromProjectButtonToolTip));
        public static string DbFilter_AddToProjectButtonToolTip => Get(nameof(DbFilter_AddToProjectButtonToolTip));
        public static string DbFilter_FilteredGroupName => Get(nameof(DbFilter_FilteredGroupName));
        public static string DbFilter_K_SelectedFrom_N_Format => Get(nameof(DbFilter_K_SelectedFrom_N_Format));
        public static string DbFilter_Selected_N_Elements_Format => Get(nameof(DbFilter_Selected_N_Elements_Format));
    }
}
