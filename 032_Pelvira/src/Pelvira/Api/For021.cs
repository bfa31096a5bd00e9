// Pelvira API members that 021_PelviraWinForms (Mapiforms: RichEdit, Notebook, forms) calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pelvira.DatabaseServices;

namespace Pelvira.AplicationServices
{
    public enum LanguageID { English, Russian, Rus = Russian }

    public enum NotificationEnumMgd { Info, Warning, Error, WarningTTL }

    public static partial class McContext
    {
        /// <summary>The application's main window: the console host's is a window of its own, never shown, made on first use.</summary>
        public static IWin32Window MainWindow() => s_mainWindow ?? (s_mainWindow = new Form { Text = ApplicationName(), ShowInTaskbar = false });
        static Form s_mainWindow;

        /// <summary>The language of the user interface, from the UI culture.</summary>
        public static LanguageID LanguageID =>
            GetCulture().TwoLetterISOLanguageName == "ru" ? LanguageID.Russian : LanguageID.English;
    }

    /// <summary>Messages to the user: the host prints them on standard output.</summary>
    public static partial class McNotificator
    {
        public static void CreateMessage(string message, NotificationEnumMgd type) =>
            McContext.ShowNotification(type == NotificationEnumMgd.Info ? message : type + ": " + message);
    }

    /// <summary>Sizes of the application's standard dialog layout, in pixels.</summary>
    public static class McSmartDialogControlCenter
    {
        public static int DialogFrameSpacing => 10;
        public static int ControlSpacing => 6;
        public static int SplitterThickness => 4;
        public static int StandardButtonWidth => 75;
        public static int StandardButtonHeight => 23;
    }

    public static partial class McParamManager
    {
        /// <summary>A parameter holding a list of strings; null when it is not set.</summary>
        public static List<string> GetStringListParam(Int32 idParam) => _GetParam(idParam, Standarts.CUSTOM) as List<string>;
    }
}

namespace Pelvira
{
    public static partial class Util
    {
        public static class Const
        {
            public static class Win
            {
                public const int WM_KEYDOWN = 0x0100;
                public const int WM_KEYUP = 0x0101;
            }
        }
    }
}

namespace Pelvira.Dimensions
{
    public partial class McDimension
    {
        /// <summary>The dimension text and its upper and lower deviations, as the fits dialog sets them.</summary>
        public string Text { get; set; } = "";
        public string Upper { get; set; } = "";
        public string Lower { get; set; } = "";
    }
}

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// Writes objects to a text stream and reads them back (embedded objects of a note). The
    /// native serializer is not here: nothing is written and nothing is read.
    /// </summary>
    public static class GeometrySerializator
    {
        public static bool SerializeObject(McEntity entity, object options, out string stream, out Guid clsid, out string name)
        {
            stream = ""; clsid = Guid.Empty; name = "";
            return false;
        }

        public static McEntity DeserializeObject(Guid clsid, string stream) => null;
    }

    public static partial class McObjectManager
    {
        public static bool RemoveFromContainer(McObjectId id) => Erase(id);

        public static bool Add2Container(McDbObject obj) => Add2Document(obj);

        /// <summary>Asks the user for one object: the first of the current selection, or Null.</summary>
        public static McObjectId SelectObject(string prompt) => SelectObjects(prompt).FirstOrDefault();
    }

    public partial class McEntity
    {
        /// <summary>Edits the object in its modal dialog.</summary>
        public hresult OnEdit() => OnEdit(default(Pelvira.Geometry.Point3d), EditFlags.Modal);
    }

    public partial class McDbEntity
    {
        ReferenceInfoCollection m_references;

        /// <summary>The references (formulas on other objects' properties) of this entity, by id.</summary>
        public ReferenceInfoCollection GetReferences() => m_references ??= new ReferenceInfoCollection();

        public bool AddReference(ReferenceInfo info, out uint id)
        {
            var refs = GetReferences();
            id = refs.Count == 0 ? 1 : refs.Keys.Max() + 1;
            refs.Add(id, info);
            return true;
        }

        public bool GetReferenceInfo(uint id, out ReferenceInfo info) => GetReferences().TryGetValue(id, out info);

        /// <summary>Field dialog of the engine: not here, so no field is added.</summary>
        public bool AddField(IntPtr hwnd, out string id) { id = null; return false; }

        public bool GetFieldValue(string id, out string value) { value = null; return false; }
    }

    public partial class ReferenceInfoCollection
    {
        /// <summary>The references that target the property, written for the clipboard.</summary>
        public Stream ToStream(string targetProperty)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            var items = this.Where(p => p.Value.TargetPropertyName == targetProperty).ToList();
            w.Write(items.Count);
            foreach (var p in items)
            {
                w.Write(p.Key);
                w.Write(p.Value.SourceObjectId.ToGuid().ToByteArray());
                w.Write(p.Value.SourcePropertyName ?? "");
                w.Write((int)p.Value.SourcePropertyType);
                w.Write(p.Value.TargetPropertyName ?? "");
                w.Write(p.Value.Formula ?? "");
            }
            w.Flush();
            ms.Position = 0;
            return ms;
        }

        /// <summary>The references put on the clipboard by ToStream; empty when there are none.</summary>
        public static ReferenceInfoCollection GetFromClipboard()
        {
            var result = new ReferenceInfoCollection();
            if (!(Clipboard.GetData(ClipboardFormat) is Stream s))
                return result;
            var r = new BinaryReader(s);
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                uint key = r.ReadUInt32();
                var id = new McObjectId(new Guid(r.ReadBytes(16)));
                var info = new ReferenceInfo(id, r.ReadString(), (ReferenceInfo.PropertyType)r.ReadInt32(), r.ReadString());
                info.Formula = r.ReadString();
                result[key] = info;
            }
            return result;
        }
    }
}

namespace Pelvira.Objects
{
    public partial class McParametricObject
    {
        /// <summary>The object's name and whether it is a material (engine data; set by the engine).</summary>
        public string Name { get; set; } = "";
        public bool IsMaterial { get; set; }
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class NativeView
    {
        public void MakeObjectVisible(McObjectId id) => MakeObjectVisible(id, 0);
    }
}

namespace Pelvira.DataServices
{
    /// <summary>The host's notebook callbacks: the engine takes the record; here it is dropped.</summary>
    public partial class McNetNotebookService
    {
        public void OnSelectRecord(string record) { }
        public void OnCloseBook() { }
    }

    public partial class McNetNotebookTableService
    {
        public void OnSelectRecord(string record) { }
    }
}

namespace Pelvira.Projects
{
    /// <summary>The project tree of the engine, kept in memory: node type, name and child nodes.</summary>
    public partial class McPrjNode
    {
        readonly List<McPrjNode> m_childNodes = new List<McPrjNode>();
        McPrjNode m_parentNode;

        public string NodeType { get; private set; } = "";
        public string Name { get; set; } = "";

        /// <summary>The project the node belongs to: the root of its tree, when that is a project.</summary>
        public McProject Project
        {
            get { McPrjNode n = this; while (n.m_parentNode != null) n = n.m_parentNode; return n as McProject; }
        }

        /// <summary>Adds a child node of that type.</summary>
        public McPrjNode Create(string nodeType)
        {
            var node = new McPrjNode { NodeType = nodeType, m_parentNode = this };
            m_childNodes.Add(node);
            return node;
        }

        public McPrjNode GetChildNode(string nodeType) => m_childNodes.Find(n => n.NodeType == nodeType);

        public List<McPrjNode> GetChildNodes(string nodeType) => m_childNodes.FindAll(n => n.NodeType == nodeType);

        /// <summary>
        /// The child nodes (all descendants when recursive) that meet every condition of the query,
        /// such as <c>[node-type="DBTechnics"] and [index=2]</c>: node-type, name or an object or custom property value.
        /// </summary>
        public List<McPrjNode> SelectNodes(string query, bool recursive)
        {
            var conds = System.Text.RegularExpressions.Regex.Matches(query ?? "", "\\[([\\w-]+)=\"?([^\"\\]]*)\"?\\]")
                .Cast<System.Text.RegularExpressions.Match>().ToList();
            var result = new List<McPrjNode>();
            foreach (McPrjNode n in m_childNodes)
            {
                if (conds.All(c => c.Groups[2].Value == (c.Groups[1].Value == "node-type" ? n.NodeType
                    : c.Groups[1].Value == "name" ? n.Name : Convert.ToString(n.ObjectProperties[c.Groups[1].Value] ?? n.CustomProperties[c.Groups[1].Value]))))
                    result.Add(n);
                if (recursive)
                    result.AddRange(n.SelectNodes(query, true));
            }
            return result;
        }
    }

    public sealed partial class McProjectManager
    {
        /// <summary>A new temporary node, outside any project, that nodes made for the caller hang on.</summary>
        public static McPrjNode GetTempNode(string name) => new McPrjNode { Name = name };

        /// <summary>Puts the nodes on the engine's project clipboard for drag and drop: not here, nothing is put.</summary>
        public static void SetNodesToClipboard(List<McPrjNode> nodes, DragDropEffects effects) { }
    }
}

namespace Pelvira.DataServices
{
    /// <summary>A property source read from an XML element of the element database.</summary>
    public partial class McXmlPropertySrc
    {
        public McXmlPropertySrc() { }

        /// <summary>The XML element the properties are read from.</summary>
        public System.Xml.XmlNode Node { get; private set; }

        public void init(System.Xml.XmlNode node) => Node = node;

        /// <summary>Locks the properties in the engine's property grid: plain here.</summary>
        public void setReadOnly(bool readOnly) { }
    }

    /// <summary>The engine side of a DB filter control: it takes the state the control reports (plain here).</summary>
    public partial class McNetDBElementFilterCtrl
    {
        public void SetTechIndex(int techIndex) { }
        public void Recalculate() { }
        public bool CallBack(int selected, string objectType, string craneType) => false;
    }

    public partial class Element
    {
        /// <summary>The element's preview picture from the database: none here.</summary>
        public System.Drawing.Bitmap GetThumbnailImage(int width, int height) => null;
    }
}

namespace Renlelia.Settings
{
    /// <summary>Settings under the application's registry key (DATA_REG_PATH), of the current user or the machine.</summary>
    public class McRegStorage : RegStorage
    {
        public McRegStorage(bool user, string subKey)
            : base(Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.DATA_REG_PATH) + "\\" + subKey,
                  user ? Microsoft.Win32.RegistryHive.CurrentUser : Microsoft.Win32.RegistryHive.LocalMachine) { }
    }
}
