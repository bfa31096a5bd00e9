// The room dialog's pieces that its files use and no file holds: the garniture (finishing) page
// with its rows and shared list of finishing names, the flooring page, the finishing table's
// lookup of the rooms behind selected markers, and the multiline combo box column.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Symbols;
using Pelvira.Architecture.Controls.DataGridViewMultilineComboBox;

namespace Pelvira.Architecture.Controls
{
    /// <summary>How the quantity of a finishing is counted.</summary>
    public enum GarnitureCalculateBy { Area, Length }

    /// <summary>One row of the garniture page: an element of the room, its finishing and how it is counted.</summary>
    public class GarnitureInfo
    {
        public string ElementType { get; set; }
        public string Name { get; set; }
        public GarnitureCalculateBy TypeCalculateBy { get; set; }
    }

    /// <summary>The finishing names used so far, offered for each element and way of counting.</summary>
    public class GarnitureSource
    {
        private readonly List<GarnitureInfo> _items = new List<GarnitureInfo>();

        public List<string> GetNames(string elementType, GarnitureCalculateBy calculateBy) =>
            _items.Where(i => i.ElementType == elementType && i.TypeCalculateBy == calculateBy).Select(i => i.Name).ToList();

        public void Add(string elementType, string name, GarnitureCalculateBy calculateBy)
        {
            if (!string.IsNullOrEmpty(name) && !GetNames(elementType, calculateBy).Contains(name))
                _items.Add(new GarnitureInfo { ElementType = elementType, Name = name, TypeCalculateBy = calculateBy });
        }

        public bool Delete(string elementType, string name, GarnitureCalculateBy calculateBy) =>
            _items.RemoveAll(i => i.ElementType == elementType && i.Name == name && i.TypeCalculateBy == calculateBy) > 0;
    }

    public static class ObjectInfo
    {
        public static GarnitureSource CommonGarnitureSource { get; } = new GarnitureSource();
    }

    /// <summary>A page of the room dialog: it edits the rooms it is given and writes them back on Apply (event 7).</summary>
    public abstract class RoomPageBase : UserControl, IMgdDialog
    {
        protected List<McObjectId> Rooms = new List<McObjectId>();
        protected readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private Action _changed;

        protected RoomPageBase()
        {
            Controls.Add(Grid);
            Grid.CellValueChanged += (s, e) => _changed?.Invoke();
        }

        protected IEnumerable<McRoom> GetRooms() => Rooms.Select(id => McObjectManager.GetObject(id) as McRoom).Where(r => r != null);

        protected abstract void Load();
        protected abstract void Save();

        public bool SetObjects(List<McObjectId> objects)
        {
            Rooms = new List<McObjectId>(objects);
            Load();
            return Rooms.Count > 0;
        }

        public bool OnEvent(int Event, object param1, object param2)
        {
            if (Event != (int)IMgdBaseDialog.EventType.OnApply)
                return false;
            Grid.EndEdit();
            Save();
            return true;
        }

        public bool SetParameter(string name, object val)
        {
            if (name != "changed")
                return false;
            _changed = val as Action;
            return true;
        }

        public IntPtr GetHandle() => Handle;
        public object GetParameter(string name) => null;
        public bool ShowForm(IWin32Window parent) => false;
        public void SetUndoPoint(McUndoPoint UndoService) { }
        public IMgdDialog createEntity(string typeEntity, List<object> objs) => null;
        public void Clear() => Grid.Rows.Clear();
        public bool SetValues(List<ExValue> vls) => false;
        public List<ExValue> GetValues() => null;
    }

    /// <summary>The finishing of the room's floor, walls and ceiling, kept in the room's property mc_garniture_(element).</summary>
    public class GarnitureCtrl : RoomPageBase
    {
        private readonly BindingList<GarnitureInfo> _rows = new BindingList<GarnitureInfo>();

        public GarnitureCtrl()
        {
            Grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ElementType", HeaderText = RoomDialogResources.Garniture_ElementType_ColumnCaption, ReadOnly = true });
            Grid.Columns.Add(new DataGridViewMultilineComboBoxColumn { DataPropertyName = "Name", HeaderText = RoomDialogResources.Garniture_Name_ColumnCaption, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "TypeCalculateBy", HeaderText = RoomDialogResources.Garniture_TypeCalculateBy_ColumnCaption, ReadOnly = true });
            Grid.DataSource = _rows;
        }

        protected override void Load()
        {
            _rows.Clear();
            McRoom room = GetRooms().FirstOrDefault();
            foreach (var element in new[] { (RoomDialogResources.Garniture_Floor, GarnitureCalculateBy.Area), (RoomDialogResources.Garniture_Walls, GarnitureCalculateBy.Area), (RoomDialogResources.Garniture_Ceiling, GarnitureCalculateBy.Area) })
                _rows.Add(new GarnitureInfo { ElementType = element.Item1, TypeCalculateBy = element.Item2, Name = room?.ObjectProperties["mc_garniture_" + element.Item1] as string });
        }

        protected override void Save()
        {
            foreach (GarnitureInfo row in _rows)
            {
                ObjectInfo.CommonGarnitureSource.Add(row.ElementType, row.Name, row.TypeCalculateBy);
                foreach (McRoom room in GetRooms())
                    room.ObjectProperties["mc_garniture_" + row.ElementType] = row.Name ?? "";
            }
        }
    }

    /// <summary>One layer of a floor construction.</summary>
    public class FlooringLayer
    {
        public string Name { get; set; }
        public double Thickness { get; set; }
    }

    /// <summary>
    /// The layers of the room's floor, kept in the room's property mc_flooring as
    /// &lt;flooring&gt;&lt;layer name="" thickness=""/&gt;…&lt;/flooring&gt;, the form the default floorings file holds.
    /// </summary>
    public class FlooringControl : RoomPageBase
    {
        private readonly BindingList<FlooringLayer> _layers = new BindingList<FlooringLayer>();

        public FlooringControl()
        {
            Grid.AllowUserToAddRows = true;
            Grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = RoomDialogResources.Flooring_LayerName_ColumnCaption, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Thickness", HeaderText = RoomDialogResources.Flooring_Thickness_ColumnCaption });
            Grid.DataSource = _layers;
        }

        public new void Clear() => _layers.Clear();

        /// <summary>Adds the layers of a flooring given as &lt;root&gt;&lt;flooring&gt;…&lt;/flooring&gt;&lt;/root&gt;.</summary>
        public void AddFlorings(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement layer in doc.SelectNodes("root/flooring/layer"))
                _layers.Add(new FlooringLayer { Name = layer.GetAttribute("name"), Thickness = double.TryParse(layer.GetAttribute("thickness"), NumberStyles.Float, CultureInfo.InvariantCulture, out double t) ? t : 0 });
        }

        /// <summary>The page's layers as a flooring named name (not a default one), inside an element of doc.</summary>
        public XmlElement getCurrentXml(string name, XmlDocument doc)
        {
            XmlElement root = doc.CreateElement("root");
            XmlElement flooring = (XmlElement)root.AppendChild(doc.CreateElement("flooring"));
            flooring.SetAttribute("name", name);
            flooring.SetAttribute("isDef", "false");
            foreach (FlooringLayer layer in _layers)
            {
                XmlElement element = (XmlElement)flooring.AppendChild(doc.CreateElement("layer"));
                element.SetAttribute("name", layer.Name ?? "");
                element.SetAttribute("thickness", layer.Thickness.ToString(CultureInfo.InvariantCulture));
            }
            return root;
        }

        protected override void Load()
        {
            _layers.Clear();
            if (GetRooms().FirstOrDefault()?.ObjectProperties["mc_flooring"] is string xml && xml.Length > 0)
                AddFlorings("<root>" + xml + "</root>");
        }

        protected override void Save()
        {
            string xml = getCurrentXml("", new XmlDocument()).InnerXml;
            foreach (McRoom room in GetRooms())
                room.ObjectProperties["mc_flooring"] = xml;
        }
    }

    /// <summary>The table of the rooms' finishing.</summary>
    public class RoomsFinishingTableForm : Form
    {
        /// <summary>The rooms of the objects: a room stands for itself, a marker for the room it labels; each room once.</summary>
        public static List<McObjectId> GetOriginalRooms(List<McObjectId> objects)
        {
            List<McObjectId> rooms = ObjectFilter.Create().AddType(McRoom.TypeID).GetObjects();
            var result = new List<McObjectId>();
            foreach (McObjectId id in objects)
            {
                McObjectId room = rooms.Contains(id) ? id
                    : rooms.FirstOrDefault(r => (McObjectManager.GetObject(r) as McRoom)?.MarkersFromBase.Contains(id) == true);
                if (!room.IsNull && !result.Contains(room))
                    result.Add(room);
            }
            return result;
        }
    }

    public partial class RoomForm
    {
        /// <summary>The marker of the marker base's element, loaded from the base; null when it is not an annotation.</summary>
        static McAnnotation ConvertElementToAnnotation(Element element) =>
            new McDataBaseObjectManagerBase().LoadObject(element, null)?.Cast<McAnnotation>();
    }
}

namespace Pelvira.Architecture.Controls.DataGridViewMultilineComboBox
{
    /// <summary>A column whose cells are edited in a combo box that shows multiline items.</summary>
    internal class DataGridViewMultilineComboBoxColumn : DataGridViewColumn
    {
        public DataGridViewMultilineComboBoxColumn() : base(new DataGridViewMultilineComboBoxCell()) { }

        public int DropDownListMinimumWidth { get; set; } = 150;
        /// <summary>The list's height; negative: as its items need, up to DropDownListMaximumHeight.</summary>
        public int DropDownListHeight { get; set; } = -1;
        public int DropDownListMaximumHeight { get; set; } = 200;
    }

    /// <summary>A cell of the column: its list is the finishing names offered for its row.</summary>
    internal class DataGridViewMultilineComboBoxCell : DataGridViewTextBoxCell
    {
        public override Type EditType => typeof(DataGridViewMultilineComboBoxEditingControl);

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var control = (DataGridViewMultilineComboBoxEditingControl)DataGridView.EditingControl;
            var info = DataGridView.Rows[rowIndex].DataBoundItem as GarnitureInfo;
            control.ListDataSource = info == null ? new List<string>() : ObjectInfo.CommonGarnitureSource.GetNames(info.ElementType, info.TypeCalculateBy);
            control.Value = Value;
        }
    }
}
