// Members and small classes of this part that its files call and that stood nowhere in the repo.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pelvira;

namespace McConnection
{
    public partial class Main
    {
        /// <summary>Base draw order of the network objects (they draw at z_Z5000 + 1).</summary>
        public const int z_Z5000 = 5000;
    }

    /// <summary>State bits of a network object beside those of NetStates.</summary>
    public static class TsdObjectNetStates
    {
        public const uint MASK_REBUILD = 0x00000800;
        public const uint MASK_MARKER = 0x00001000;
    }

    /// <summary>State bit set when an object was read back from the drawing.</summary>
    public enum RxNetState : uint
    {
        eDeserialized = 0x00002000,
    }

    /// <summary>Template groups of mapDbTemplates beside the three DynPropTypes.</summary>
    public static class ObjectTemplateTypes
    {
        /// <summary>The knowledge-base (КБ) templates.</summary>
        public const int OTT_BUSINESS = 0;
    }

    /// <summary>A checked list shown as a menu item: items with a check box each.</summary>
    public class ToolStripCheckedListBox : ToolStripControlHost
    {
        public ToolStripCheckedListBox(int height) : base(new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None })
        {
            if (height > 0)
                CheckedListBoxControl.Height = height;
            CheckedListBoxControl.ItemCheck += (s, e) => ItemCheck?.Invoke(this, e);
        }

        public CheckedListBox CheckedListBoxControl => (CheckedListBox)Control;

        public event ItemCheckEventHandler ItemCheck;

        public void AddItem(object item, bool isChecked) => CheckedListBoxControl.Items.Add(item, isChecked);
    }

    /// <summary>Objects of the first version of the part, read from old drawings and turned into the current ones.</summary>
    [Serializable]
    public abstract class McDynPropObject
    {
        public abstract McDynPropObject2 ConvertToNewVersion();
    }

    [Serializable]
    public class McConnectorObj : McDynPropObject
    {
        public override McDynPropObject2 ConvertToNewVersion() => new McConnectorObj2();
    }

    [Serializable]
    public class McTraceObj : McDynPropObject
    {
        public override McDynPropObject2 ConvertToNewVersion() => new McTraceObj2();
    }

    [Serializable]
    public class McEquipmentObj : McDynPropObject
    {
        public override McDynPropObject2 ConvertToNewVersion() => new McEquipmentObj2();
    }

    public partial class McDynPropObject2
    {
        /// <summary>
        /// The properties whose values are read from the object itself when asked (GetVolatileValue):
        /// its layer, colour, line weight, line type and order, and for a trace its length, offset step and line type.
        /// </summary>
        private List<McDynamicProperty> MakeVolatileProperties()
        {
            var list = new List<McDynamicProperty>();
            string categ = Properties.Resources.IDS_COMMON_ATTRIBUTES;
            void Add(string name, string display)
            {
                var prop = new McDynPropertyImpl2(this, categ, name, display, null, true) { Volatile = true };
                prop.Value = GetVolatileValue(prop);
                list.Add(prop);
            }
            Add("SystemComboBox_layer", Properties.Resources.IDS_LAYER);
            Add("SystemComboBox_color", Properties.Resources.IDS_COLOR);
            Add("SystemComboBox_lineweight", Properties.Resources.IDS_LINEWEIGHT);
            Add("SystemComboBox_linetype", Properties.Resources.IDS_LINETYPE);
            Add("SystemEditBox_order", NetKeys.Order);
            if (this is McTraceObj2)
            {
                Add(NetKeys.Length, NetKeys.Length);
                Add(NetKeys.OffsetStep, NetKeys.OffsetStep);
            }
            return list;
        }
    }
}
