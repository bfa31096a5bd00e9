/*
 * Keeps a table of named dynamic properties for connector, trace and equipment objects, with side
 * tables for take links (a source's value copied into read-only clients), synchronised table
 * columns and marker UIDs. State travels as keyed serialization records, as legacy byte buffers
 * converted by NetDeserializeFromBytes, and as XML templates that Save2Element writes into a
 * database element and LoadFromXmlTemplate reads back through _ReadTemplateXml and
 * SetNewProperties. GetProperties filters the table, appends volatile properties, attaches
 * editors, converters and tags, and sorts by tag. Mutators such as AddProperty call TryModify,
 * which stamps the modification time before the base call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using Renlelia.GUI;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.Painter;
using Pelvira.Graphics;
using Pelvira.ComponentModel;
using Pelvira.NativeLineTypes;
using Pelvira.DrawingObjects;
using Pelvira.CustomObjectBase;
using Pelvira.AplicationServices.Undo;
using static Pelvira.WinForms.Controls.RichEdit;
using Element = Pelvira.DataServices.Element;
using Document = Pelvira.DataServices.Document;

namespace McConnection
{
    public partial class McDynPropObject2 : McOverlappedBase, IMcDynamicProperties
    {
        #region - Member data
        /// <summary>
        /// Object record version. OnMcDeserialization reads MajorObj back and returns e_MakeMeProxy
        /// when the stored major is above 2. It reads the fields when the major equals 2 and fails
        /// when it is below 2. MinorObj is written and read but never compared.
        /// </summary>
        private const int _MajorObj = 2, _MinorObj = 1;
        /// <summary>
        /// Template XML version: _CreateTemplateXml writes these as the root attribute
        /// version='2.1', and LoadFromXmlTemplate treats exactly the text "2.1" as the signal to
        /// decode template graphics with the host serialization instead of BinaryFormatter.
        /// </summary>
        private const int _MajorXml = 2, _MinorXml = 1;
        /// <summary>
        /// Window handle used to find the owning Form for dialogs and fonts; while it is
        /// IntPtr.Zero, GetProperties leaves out SystemComboBox_ properties, SystemEditBox_order
        /// and ExistedLinks.
        /// </summary>
        protected IntPtr m_Handle;
        /// <summary>
        /// When set, OnPlaceStart assigns network ids but skips loading a template, so the object
        /// is placed with the properties it already carries.
        /// </summary>
        protected bool m_InsertAsIs;
        /// <summary>
        /// Object and network ids are filled by UpdateNetIDs from the active physical-level
        /// manager; both are serialized, and OnPlaceStart copies the object id into the CustomId
        /// property.
        /// </summary>
        protected uint m_ObjectNetId;
        protected uint m_NetNetId;
        /// <summary>
        /// Bit flags: the constructor ORs in 104 through InitNetDefaultState, and the CustomName,
        /// CustomId and TemplateUId setters OR in 64 when they change a value; the public
        /// ObjNetState setter and deserialization replace the whole value.
        /// </summary>
        protected uint m_ObjectNetState;

        /// <summary>
        /// Name and database UID of the bound template; OnBindTemplateCompleted sets both from the
        /// element, and _ReadTemplateXml resets them to empty and 0 before applying a template's
        /// properties.
        /// </summary>
        protected string m_sTemplateName;
        protected long m_uidTemplate;
        /// <summary>
        /// When the first two bytes of a buffer both equal this value, NetDeserializeFromBytes
        /// reads the framed root-plus-children layout instead of a single BinaryFormatter stream.
        /// </summary>
        internal const byte m_byteLabel = 85;
        /// <summary>
        /// Set to local DateTime.Now on every TryModify(uint) call and exposed through
        /// LastModifyTime.
        /// </summary>
        protected DateTime m_timeLastModify;


        /// <summary>
        /// Dynamic properties keyed by system name; AddProperty refuses a name already present,
        /// while InternalSetProperty and deserialization overwrite by key.
        /// </summary>
        protected Dictionary<string, McDynPropertyImpl2> m_mapDynProperties = new Dictionary<string, McDynPropertyImpl2>();
        /// <summary>
        /// Take links from a source property's name to its boxed value and client names. The map
        /// below is the inverse, and MakeTakerProperty, OffTakerProperty, ClearTakeData and
        /// deserialization update the two together.
        /// </summary>
        protected Dictionary<string, McTakeClientData> m_mapTakeSource2Client = new Dictionary<string, McTakeClientData>();
        /// <summary>
        /// Client property name mapped to the name of the source it copies from, so a client has
        /// one source at a time.
        /// </summary>
        protected Dictionary<string, string> m_mapTakeClient2Source = new Dictionary<string, string>();
        /// <summary>
        /// Column-to-table and table-to-columns maps for SyncColumn properties, filled by
        /// AddProperty and deserialization; OnUpdatePropertySyncColumn uses them to move the other
        /// columns of a table to the same list index.
        /// </summary>
        protected Dictionary<string, string> m_mapSyncColumn2Table = new Dictionary<string, string>();
        protected Dictionary<string, McTableColumnSyncData> m_mapTableName2SyncColumns = new Dictionary<string, McTableColumnSyncData>();
        /// <summary>
        /// Marker UIDs mapped to object ids; McObjectId.Null marks a UID known from a template but
        /// without an object yet, which is how _ReadTemplateXml loads them. OnErase queues the ids
        /// for erasure.
        /// </summary>
        protected Dictionary<long, McObjectId> m_mapMarkers = new Dictionary<long, McObjectId>();
        
        /// <summary>
        /// Типы операций с зависимыми динамическими свойствами.
        /// </summary>
        public enum McPropOperation
        {   
            /// <summary>
            /// Неопределённая операция.
            /// </summary>
            op_undefined,
            /// <summary>
            /// Удалить выбранные динамические свойства.
            /// </summary>
            op_eraseSel,
            /// <summary>
            /// Установить отсутствие взаимосвязи между выбранными динамическими свойствами и объектами.
            /// </summary>
            op_setRelationNone,
            /// <summary>
            /// Установить одностороннюю взаимосвязь между выбранными динамическими свойствами и объектами.
            /// </summary>
            op_setRelationSingle,
            /// <summary>
            /// Установить двустороннюю взаимосвязь между выбранными динамическими свойствами и объектами.
            /// </summary>
            op_setRelationDouble,
            /// <summary>
            /// Установить связь выбранных динамических свойств с указанными свойствами-источниками.
            /// </summary>
            op_setValueTaker,
            /// <summary>
            /// Разорвать связь выбранным динамическим свойствам с соответствующим им свойствами-источниками.
            /// </summary>
            op_offValueTaker
        };
        #endregion
        #region - Atributes
        [System.ComponentModel.Browsable(false)]
        public IntPtr Handle
        {
            get { return m_Handle; }
            set { m_Handle = value; }
        }
        [System.ComponentModel.Browsable(false)]
        internal bool InsertAsIs
        {
            get { return m_InsertAsIs; }
            set { m_InsertAsIs = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public uint ObjNetId
        {
            get { return m_ObjectNetId; }
            internal set { m_ObjectNetId = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public uint NetNetId
        {
            get { return m_NetNetId; }
            internal set { m_NetNetId = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public uint ObjNetState
        {
            get { return m_ObjectNetState; }
            set { m_ObjectNetState = value; }
        }
        public string CustomName
        {
            get
            {
                // Reads the "CustomName" dynamic property rather than a field, so an object that
                // lacks that property reports an empty name and ignores assignments.
                McDynPropertyImpl2 prop = GetProperty("CustomName") as McDynPropertyImpl2;
                if (prop == null) return string.Empty;
                return (string)prop.Value;
            }
            set
            {
                McDynPropertyImpl2 prop = GetProperty("CustomName") as McDynPropertyImpl2;
                if (prop == null) return;
                // An unchanged value returns before TryModify, so no modification time is stamped
                // and state bit 64 is not set.
                if ((string)prop.Value == value) return;
                if (!TryModify()) return;
                prop.Value = value;
                m_ObjectNetState |= 64u;
            }
        }
        public uint CustomId
        {   
            get
            {
                // Backed by the "CustomId" property, which InitNetCommonProperties creates as 1u;
                // a missing property reads as 0. The value is unboxed as uint, so the stored
                // object must be a uint.
                McDynPropertyImpl2 prop = GetProperty("CustomId") as McDynPropertyImpl2;
                if (prop == null) return 0;
                return (uint)prop.Value;
            }
            set
            {
                McDynPropertyImpl2 prop = GetProperty("CustomId") as McDynPropertyImpl2;
                if (prop == null) return;
                // Compares the unboxed numbers, so assigning the current number returns without
                // TryModify.
                if (value == (uint)prop.Value) return;
                if (!TryModify()) return;
                prop.Value = value;
                m_ObjectNetState |= 64u;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public string TemplateName
        {
            get
            {
                return m_sTemplateName;
            }
            set
            {
                // Setting the template name also renames the object: a non-empty name is copied
                // into CustomName, and an empty one restores the localized class name, e.g. the
                // connector resource text for a McConnectorObj2.
                if (value == m_sTemplateName) return;
                if (!TryModify()) return;
                m_sTemplateName = value;
                if (m_sTemplateName.Length > 0)
                {
                    CustomName = value;
                }
                else
                {
                    CustomName = GetObjectLocalName(base.ClassID);
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public long TemplateUId
        {
            get
            {
                return m_uidTemplate;
            }
            set
            {
                // Changing the UID stamps the modification time and sets state bit 64; the
                // template name is not touched here, OnBindTemplateCompleted sets both.
                if (m_uidTemplate == value) return;
                if (!TryModify()) return;
                m_uidTemplate = value;
                m_ObjectNetState |= 64u;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public Dictionary<long, McObjectId> Markers
        {
            // Returns the dictionary itself, so changes made through it skip TryModify and the
            // state bits.
            get { return m_mapMarkers; }
        }
        #endregion
        #region - Constructor
        public McDynPropObject2(Pelvira.Constants.ObjectOverlays.OverlayModeEnum mode)
            : base(mode)
        {
            // Ids start at zero until UpdateNetIDs runs; the template binding starts empty, which
            // GetVolatileValue shows as the no-template text.
            m_Handle = IntPtr.Zero;
            m_NetNetId = 0; m_ObjectNetId = 0;
            // The state field starts at 0 here, so after this call it equals 104.
            InitNetDefaultState();
            m_uidTemplate = 0L;
            m_sTemplateName = string.Empty;
        }
        public void InitNetDefaultState()
        {
            // ORs 104 into the state without clearing other bits, so calling it on a used object
            // keeps bits such as 64.
            m_ObjectNetState |= 104u;
        }
        #endregion
        #region - Serialization Members

        /// <summary>
        /// Записать объект в поток. Callback-функция вызывается прозрачно средствами Pelvira.
        /// </summary>
        /// <param name="info">Объект <see cref="McSerializationInfo">McSerializationInfo</see>, обеспечивающий доступ к содержанию потока.</param>
        /// <returns>Код завершения работы.</returns>
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // The base-class part is written first under its own key; OnMcDeserialization reads it
            // back first in the same way, so the two key sequences must stay in step.
            info.Add("OverlappedBase", this, typeof(McDynPropObject2).BaseType);

            // Version numbers precede the data so the reader can reject or proxy a newer layout
            // before reading any other key.
            info.Add("MajorObj", _MajorObj);
            info.Add("MinorObj", _MinorObj);
            info.Add("ObjNetId", m_ObjectNetId);
            info.Add("NetNetId", m_NetNetId);
            info.Add("ObjNetState", m_ObjectNetState);
            info.Add("TemplateName", m_sTemplateName);
            info.Add("uidTemplate", m_uidTemplate);

            // Properties are written as a count followed by records whose keys carry the index
            // prefix, e.g. the third property's system name goes under "p2.SsNm". The reader loops
            // 0..DPCount-1 with the same prefixes, so record order only has to agree within one
            // stream.
            info.Add("DPCount", m_mapDynProperties.Count);
            Dictionary<string, McDynPropertyImpl2>.Enumerator itProps = m_mapDynProperties.GetEnumerator();
            int nProps = 0;
            while (itProps.MoveNext())
            {
                string sPrefix = "p" + nProps.ToString() + ".";
                McDynPropertyImpl2 McProp = itProps.Current.Value;
                info.Add(sPrefix + "SsNm", McProp.Name);
                info.Add(sPrefix + "UsNm", McProp.DisplayName);
                info.Add(sPrefix + "Va", McProp.Value);
                info.Add(sPrefix + "RO", McProp.IsReadOnly);
                info.Add(sPrefix + "FL", McProp.IsFixedList);
                // A null list is written with count 0, and the reader creates SubValuesList only
                // for counts above 0, so a null list and an empty list both come back as null.
                if (null == McProp.SubValuesList)
                {
                    info.Add(sPrefix + "SVC", 0);
                }
                else
                { 
                    info.Add(sPrefix + "SVC", McProp.SubValuesList.Count);
                    for (int nChild = 0; nChild < McProp.SubValuesList.Count; nChild++)
                    {
                        // List items are written one key each, "p{n}.SV.{i}", in list order.
                        object objChild = McProp.SubValuesList[nChild];
                        info.Add(sPrefix + "SV." + nChild.ToString(), objChild);
                    }
                }
                // Absent limits, digit count and maximum list count are stored as the bool false,
                // because the reader treats a null or bool value in these slots as not set; a
                // bool-typed limit therefore does not survive the round trip.
                if (null != McProp.MinValue) info.Add(sPrefix + "MinV", McProp.MinValue); else info.Add(sPrefix + "MinV", false);
                if (null != McProp.MaxValue) info.Add(sPrefix + "MaxV", McProp.MaxValue); else info.Add(sPrefix + "MaxV", false);

                if (null != McProp.DecDigitCount) info.Add(sPrefix + "DDC", McProp.DecDigitCount); else info.Add(sPrefix + "DDC", false);

                if (null != McProp.SubValuesMaxCount) info.Add(sPrefix + "SVMC", McProp.SubValuesMaxCount); else info.Add(sPrefix + "SVMC", false);

                // Depend, unit category and unit name are enum values that the reader gets back as
                // ints and casts, so the enum numbering is what is persisted.
                info.Add(sPrefix + "Dpnd", McProp.Depend);
                info.Add(sPrefix + "Cat", McProp.Category);
                info.Add(sPrefix + "UnCt", McProp.UnitCategory);
                info.Add(sPrefix + "UnNm", McProp.UnitName);
                nProps++;
            }
            // Markers follow as a count and "marker{n}.Key"/"marker{n}.Value" pairs; null ids are
            // stored as well.
            info.Add("Markers.Count", m_mapMarkers.Count);
            Dictionary<long, McObjectId>.Enumerator itMarkers = m_mapMarkers.GetEnumerator();
            int nMarker = 0;
            while (itMarkers.MoveNext())
            {
                string sPrefix = "marker" + nMarker.ToString() + ".";
                info.Add(sPrefix + "Key", itMarkers.Current.Key);
                info.Add(sPrefix + "Value", itMarkers.Current.Value);
                nMarker++;
            }

            // Take links are stored from the source side only: source name, boxed value held in
            // the take record and client names. The reader rebuilds the client-to-source map from
            // these lists.
            info.Add("Take.Count", m_mapTakeSource2Client.Count);
            Dictionary<string, McTakeClientData>.Enumerator itSrc = m_mapTakeSource2Client.GetEnumerator();
            int nSrc = 0;
            while (itSrc.MoveNext())
            {
                string sPrefix = "take" + nSrc.ToString() + ".";
                object objSrcTypeless = itSrc.Current.Value.GetBoxValue();
                string sSrcName = itSrc.Current.Key;
                info.Add(sPrefix + "srcName", sSrcName);
                info.Add(sPrefix + "srcVal", objSrcTypeless);
                info.Add(sPrefix + "clientCount", itSrc.Current.Value.ClientNames.Count);
                int nCli = 0;
                foreach (string sCliName in itSrc.Current.Value.ClientNames)
                {
                    info.Add(sPrefix + "clientName." +nCli.ToString(), sCliName);
                    nCli++;
                }
                nSrc++;
            }

            // Synchronised tables store name, current sync index and column names; the
            // column-to-table map is not written because the reader derives it from the column
            // lists.
            info.Add("SyncTab.Count", m_mapTableName2SyncColumns.Count);
            Dictionary<string, McTableColumnSyncData>.Enumerator itTab = m_mapTableName2SyncColumns.GetEnumerator();
            int nTab = 0;   
            while (itTab.MoveNext())
            {
                string sPrefix = "table" + nTab.ToString() + ".";
                McTableColumnSyncData tabInfo = itTab.Current.Value;
                info.Add(sPrefix + "name", tabInfo.NameTable);
                info.Add(sPrefix + "syncIdx", tabInfo.SyncIndex);
                info.Add(sPrefix + "colCount", tabInfo.ColumnNames.Count);
                for (int n = 0; n < tabInfo.ColumnNames.Count; n++)
                {
                    string sName = tabInfo.ColumnNames[n];
                    info.Add(sPrefix + "colName."  + n.ToString(), sName);
                }
                nTab++;
            }
            return hresult.s_Ok;
        }

        /// <summary>
        /// Прочитать объект из потока. Callback-функция вызывается прозрачно средствами Pelvira.
        /// </summary>
        /// <param name="info">Объект <see cref="McSerializationInfo">McSerializationInfo</see>, обеспечивающий доступ к содержанию потока.</param>
        /// <returns>Код завершения работы.</returns> 
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            // Reads in the same key order as OnMcSerialization. A missing key returns e_Fail at
            // once, leaving the fields read so far assigned and the maps possibly half rebuilt.
            info.GetObject("OverlappedBase", this, typeof(McDynPropObject2).BaseType);
            int nMajorObj = -1; int nMinorObj = -1;
            if (!info.GetValue("MajorObj", out nMajorObj)) return hresult.e_Fail;
            if (!info.GetValue("MinorObj", out nMinorObj)) return hresult.e_Fail;
            // A newer major version is handed back as e_MakeMeProxy, and an older one reaches the
            // e_Fail branch at the end.
            if (_MajorObj < nMajorObj) return hresult.e_MakeMeProxy;
            if (_MajorObj == nMajorObj) // new version of object, serialized as MajorObj=2
            {
                // Values go straight into the fields through ref, so no setter runs: CustomName is
                // not rewritten and no modification is stamped.
                if (!info.GetValue("ObjNetId", ref m_ObjectNetId)) return hresult.e_Fail;
                if (!info.GetValue("NetNetId", ref m_NetNetId)) return hresult.e_Fail;
                if (!info.GetValue("ObjNetState", ref m_ObjectNetState)) return hresult.e_Fail;
                if (!info.GetValue("TemplateName", ref m_sTemplateName)) return hresult.e_Fail;
                if (!info.GetValue("uidTemplate", ref m_uidTemplate)) return hresult.e_Fail;
                // The maps are cleared in place rather than replaced, so the object keeps the same
                // dictionary instances, including the one Markers hands out.
                if (null == m_mapDynProperties) m_mapDynProperties = new Dictionary<string, McDynPropertyImpl2>();
                else m_mapDynProperties.Clear();
                int nCountDP = 0;
                if (!info.GetValue("DPCount", out nCountDP)) return hresult.e_Fail;
                for (int n = 0; n < nCountDP; n++)
                {
                    string sPrefix = "p" + n.ToString() + ".";
                    string sCategory = string.Empty;
                    // Category, names, value and read-only flag are read first because they are
                    // constructor arguments; the remaining attributes are applied to the new
                    // property afterwards.
                    if (!info.GetValue(sPrefix + "Cat", ref sCategory)) return hresult.e_Fail;
                    string sSystemName = string.Empty;
                    if (!info.GetValue(sPrefix + "SsNm", ref sSystemName)) return hresult.e_Fail;
                    string sDisplayName = string.Empty;
                    if (!info.GetValue(sPrefix + "UsNm", ref sDisplayName)) return hresult.e_Fail;
                    object propTypeless = null;
                    if (!info.GetValue(sPrefix + "Va", ref propTypeless)) return hresult.e_Fail;
                    bool bReadOnly = false;
                    if (!info.GetValue(sPrefix + "RO", ref bReadOnly)) return hresult.e_Fail;
                    McDynPropertyImpl2 propNew = new McDynPropertyImpl2(this, sCategory, sSystemName, sDisplayName, propTypeless, bReadOnly);
                    bool bFxLt = false;
                    if (!info.GetValue(sPrefix + "FL", ref bFxLt)) return hresult.e_Fail;
                    propNew.IsFixedList = bFxLt;
                    int nListCount = 0;
                    if (!info.GetValue(sPrefix + "SVC", out nListCount)) return hresult.e_Fail;
                    // Only positive counts create a list, matching how the writer encodes a null
                    // list as 0.
                    if (0 < nListCount)
                    {
                        propNew.SubValuesList = new List<object>();
                        for (int nNode = 0; nNode < nListCount; nNode++)
                        {
                            object objChild = null;
                            if (!info.GetValue(sPrefix + "SV." + nNode.ToString(), ref objChild)) return hresult.e_Fail;
                            propNew.SubValuesList.Add(objChild);
                        }
                    }
                    // Unit category and name are read as ints with -1 defaults and cast to the
                    // enum types before being applied.
                    int nUnitCategory = -1; int nUnitName = -1;
                    if (!info.GetValue(sPrefix + "UnCt", out nUnitCategory)) return hresult.e_Fail;
                    if (!info.GetValue(sPrefix + "UnNm", out nUnitName)) return hresult.e_Fail;
                    int nDepend = 0;
                    if (!info.GetValue(sPrefix + "Dpnd", out nDepend)) return hresult.e_Fail;
                    propNew.Depend = (McDynPropertyImpl2.DependTypes)nDepend;
                    propNew.SetUnitCategory((Pelvira.Units.MeasureCategory)nUnitCategory);
                    propNew.SetUnitName((Pelvira.Units.Name)nUnitName);
                    // One variable is reused for the four optional attributes. A null or bool
                    // result means the writer stored the not-set placeholder, so the property
                    // keeps its default.
                    object objValue = null;
                    if (!info.GetValue(sPrefix + "MinV", ref objValue)) return hresult.e_Fail;
                    if (null != objValue && !(objValue is bool)) propNew.MinValue = objValue;
                    if (!info.GetValue(sPrefix + "MaxV", ref objValue)) return hresult.e_Fail;
                    if (null != objValue && !(objValue is bool)) propNew.MaxValue = objValue;
                    if (!info.GetValue(sPrefix + "DDC", ref objValue)) return hresult.e_Fail;
                    if (null != objValue && !(objValue is bool)) propNew.DecDigitCount = objValue;

                    if (!info.GetValue(sPrefix + "SVMC", ref objValue)) return hresult.e_Fail;
                    if (null != objValue && !(objValue is bool)) propNew.SubValuesMaxCount = objValue;

                    // Indexer assignment: if two records share a system name, the later one
                    // replaces the earlier.
                    m_mapDynProperties[sSystemName] = propNew;
                }
                if (null == m_mapMarkers) m_mapMarkers = new Dictionary<long, McObjectId>();
                else m_mapMarkers.Clear();
                int nMarkers = 0;
                if (!info.GetValue("Markers.Count", out nMarkers)) return hresult.e_Fail;
                for (int n = 0; n < nMarkers; n++)
                {
                    string sPrefix = "marker" + n.ToString() + ".";
                    long uidMarker = 0L;
                    if (!info.GetValue(sPrefix + "Key", ref uidMarker)) return hresult.e_Fail;
                    McObjectId objId = McObjectId.Null;
                    if (!info.GetValue(sPrefix + "Value", ref objId)) return hresult.e_Fail;
                    m_mapMarkers[uidMarker] = objId;
                }

                // Both take maps are emptied before reading, then the client map is filled from
                // the stored client lists. A client listed under two sources ends up mapped to the
                // one read last.
                if (null == m_mapTakeSource2Client) m_mapTakeSource2Client = new Dictionary<string, McTakeClientData>();
                else m_mapTakeSource2Client.Clear();
                if (null == m_mapTakeClient2Source) m_mapTakeClient2Source = new Dictionary<string, string>();
                else m_mapTakeClient2Source.Clear();
                int nTakes = 0;
                if (!info.GetValue("Take.Count", out nTakes)) return hresult.e_Fail;
                for (int nSrc = 0; nSrc < nTakes; nSrc++)
                {
                    string sPrefix = "take" + nSrc.ToString() + ".";
                    string sSrcName = string.Empty;
                    if (!info.GetValue(sPrefix + "srcName", ref sSrcName)) return hresult.e_Fail;
                    object objSrcValue = null;
                    if (!info.GetValue(sPrefix + "srcVal", ref objSrcValue)) return hresult.e_Fail;
                    McTakeClientData sSrcData = new McTakeClientData(objSrcValue);
                    int nCli = 0;
                    if (!info.GetValue(sPrefix + "clientCount", out nCli)) return hresult.e_Fail;
                    for (int n = 0; n < nCli; n++)
                    {
                        string sCliName = string.Empty;
                        if (!info.GetValue(sPrefix + "clientName." + n.ToString(), ref sCliName)) return hresult.e_Fail;
                        sSrcData.ClientNames.Add(sCliName);
                        m_mapTakeClient2Source[sCliName] = sSrcName;
                    }
                    m_mapTakeSource2Client[sSrcName] = sSrcData;
                }

                // The column-to-table map is rebuilt here from the stored column lists, since it
                // was not written separately.
                if (null == m_mapSyncColumn2Table) m_mapSyncColumn2Table = new Dictionary<string, string>();
                else m_mapSyncColumn2Table.Clear();
                if (null == m_mapTableName2SyncColumns) m_mapTableName2SyncColumns = new Dictionary<string, McTableColumnSyncData>();
                else m_mapTableName2SyncColumns.Clear();
                int nSyncTab = 0;
                if (!info.GetValue("SyncTab.Count", out nSyncTab)) return hresult.e_Fail;
                for (int nTab = 0; nTab < nSyncTab; nTab++)
                {
                    string sPrefix = "table" + nTab.ToString() + ".";
                    McTableColumnSyncData tabInfo = new McTableColumnSyncData();
                    string sTabName = string.Empty;
                    if (!info.GetValue(sPrefix + "name", ref sTabName)) return hresult.e_Fail;
                    tabInfo.NameTable = sTabName;
                    int nSyncIdx = 0;
                    if (!info.GetValue(sPrefix + "syncIdx", out nSyncIdx)) return hresult.e_Fail;
                    tabInfo.SyncIndex = nSyncIdx;
                    int nColCount = 0;
                    if (!info.GetValue(sPrefix + "colCount", out nColCount)) return hresult.e_Fail;
                    for (int n = 0; n < nColCount; n++)
                    {
                        string sName = string.Empty;
                        if (!info.GetValue(sPrefix + "colName." + n.ToString(), ref sName)) return hresult.e_Fail;
                        tabInfo.ColumnNames.Add(sName);
                        m_mapSyncColumn2Table[sName] = tabInfo.NameTable;
                    }
                    // Tables are keyed by NameTable, so a repeated table name in the stream
                    // replaces the earlier entry.
                    m_mapTableName2SyncColumns[tabInfo.NameTable] = tabInfo;
                }                
            }
            else return hresult.e_Fail;
            
            // After a successful read the properties are re-attached to this object and refreshed;
            // the loop walks a copy of the keys and re-fetches each entry.
            foreach (string systemName in m_mapDynProperties.Keys.ToList())
            {
                McDynPropertyImpl2 prop = null;
                if(m_mapDynProperties.TryGetValue(systemName, out prop))
                {
                    prop.Owner = this;
                    // A stored tag of 1 or more is kept; lower ones are looked up by
                    // UpdatePropertyTag.
                    if (prop.Tag < 1L) UpdatePropertyTag(prop);
                    SetPropertyEditor(prop);
                    SetPropertyConverter(prop);
                    // Internal names go into the static set that OffTakerProperty consults when it
                    // restores a released client's dependency.
                    if (McDynPropertyImpl2.DependTypes.Internal == prop.Depend) StoreInternalName(prop.Name);
                    // For take clients this overwrites the stored value with the value held in the
                    // take record and makes the property a read-only Taker.
                    UpdatePropertyTakeClient(prop);
                    // Pushes SystemComboBox_ layer, colour, lineweight and linetype values and
                    // SystemEditBox_order into the drawing entity; other names are ignored.
                    UpdateEntityProperty(prop);
                }
            }
            return hresult.s_Ok;
        }
        /// <summary>
        /// Создать объект из набора байт полученного при сериализации объекта.
        /// </summary>
        /// <param name="bytes">Набор байт полученный при сериализации объекта.</param>
        /// <returns>Созданный объект <see cref="McDynPropObject2">McDynPropObject2</see>.</returns>
        internal static McDynPropObject2 NetDeserializeFromBytes(byte[] bytes)
        {
            List<McDynPropObject2> childrenObjects;
            // Convenience overload that drops the child list.
            return NetDeserializeFromBytes(bytes, out childrenObjects);
        }
        /// <summary>
        /// Создать объект и связанные с ним подчинённые объекты из набора байт. 
        /// </summary>
        /// <param name="bytes">Набор байт полученный при сериализации объекта.</param>
        /// <param name="childrenObjects">Возвращаемые подчинённые объект (при их сериализации) <see cref="McDynPropObject2">McDynPropObject2</see>.</param>
        /// <returns>Созданный объект <see cref="McDynPropObject2">McDynPropObject2</see>.</returns>
        internal static McDynPropObject2 NetDeserializeFromBytes(byte[] bytes, out List<McDynPropObject2> childrenObjects)
        {
            childrenObjects = null;
            // Null or empty input returns null and leaves childrenObjects null.
            if (null == bytes || 0== bytes.Length) return null;
            object objDeserial = null;
            McDynPropObject2 objRet = null;
            try
            {
                // Framed layout: two label bytes, a 4-byte root size, the root stream, a 4-byte
                // child count, then size-prefixed child streams. For a 100-byte root the root is
                // read from offset 6, the child count from offset 106, and the first child's size
                // from 110 with its bytes starting at 114.
                if (m_byteLabel == bytes[0] && m_byteLabel == bytes[1])
                {
                    childrenObjects = new List<McDynPropObject2>();

                    int nByte = 2;

                    // BitConverter reads in the machine's byte order, so the buffer must have been
                    // written with the same order.
                    int nSizeRootObj = BitConverter.ToInt32(bytes, nByte);
                    nByte += 4;
                    BinaryFormatter binRootObj = new BinaryFormatter();
                    // The MemoryStream covers only the given slice, so the formatter cannot read
                    // past nSizeRootObj bytes into the next block.
                    MemoryStream memRootObj = new MemoryStream(bytes, nByte, nSizeRootObj);
                    objDeserial = binRootObj.Deserialize(memRootObj);
                    nByte += nSizeRootObj;

                    int nCountChildObjs = BitConverter.ToInt32(bytes, nByte);
                    nByte += 4;
                    for (int n = 0; n < nCountChildObjs; n++)
                    {
                        int nSizeChildObj = BitConverter.ToInt32(bytes, nByte);
                        nByte += 4;
                        BinaryFormatter binChildObj = new BinaryFormatter();
                        MemoryStream memChileObj = new MemoryStream(bytes, nByte, nSizeChildObj);
                        // Children that are not McConnectorObj are left out of the list, but their
                        // bytes are still stepped over so later children stay aligned.
                        McDynPropObject childObj = binChildObj.Deserialize(memChileObj) as McDynPropObject;
                        if (null != childObj && childObj is McConnectorObj)
                        {
                            childrenObjects.Add((childObj as McConnectorObj).ConvertToNewVersion() as McDynPropObject2);
                        }
                        nByte += nSizeChildObj;
                    }
                }
                else
                {
                    // Unframed buffers are a single BinaryFormatter stream of the root object and
                    // produce no children; childrenObjects stays null.
                    BinaryFormatter bin = new BinaryFormatter();
                    MemoryStream myStream = new MemoryStream(bytes);
                    objDeserial = bin.Deserialize(myStream);
                }
                if (null != objDeserial)
                {
                    // The root is converted by its runtime type; a type other than McConnectorObj,
                    // McTraceObj or McEquipmentObj leaves the result null.
                    McDynPropObject objOld = (objDeserial as McDynPropObject);
                    if (objOld is McConnectorObj)
                    {
                        objRet = (objOld as McConnectorObj).ConvertToNewVersion() as McDynPropObject2;
                    }
                    else if (objOld is McTraceObj)
                    {
                        objRet = (objOld as McTraceObj).ConvertToNewVersion() as McDynPropObject2;
                    }
                    else if (objOld is McEquipmentObj)
                    {
                        objRet = (objOld as McEquipmentObj).ConvertToNewVersion() as McDynPropObject2;
                    }
                }
            }
            catch (System.SystemException ex)
            {
                // A SystemException during reading or conversion is logged and null is returned;
                // childrenObjects keeps whatever children were already added.
                McContext.DebugOutputMessage(ex);
                objRet = null;
            }
            
            return objRet;
        }

        /// <summary>
        /// Cвязка для биндера,развязывающего ссылки на сборки при десериализации.
        /// </summary>
        private class CrazyBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves legacy type names by name alone and ignores assemblyName, so EntityGeometry
            /// and List&lt;EntityGeometry&gt; written under another assembly bind to the current
            /// types. SetNewProperties installs this binder for non-host template graphics.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == "Pelvira.Geometry.EntityGeometry")
                {
                    return typeof(EntityGeometry);
                }
                // The generic list's full name embeds the element type's assembly-qualified name
                // after this prefix, so a prefix match accepts the list whatever assembly version
                // the element type came from.
                if (typeName.StartsWith("System.Collections.Generic.List`1[[Pelvira.Geometry.EntityGeometry"))
                {
                    return typeof(List<EntityGeometry>);
                }
                Main.ErrorDebugMessage(string.Format(McContext.GetCulture(),
                    "SerializationBinder:\r\nUnknownType = {0}\r\nAssemblyName = {1}", typeName, assemblyName));
                // Other names are logged and null is returned, which leaves the formatter to
                // resolve the type by its default rules.
                return null;
            }
            public CrazyBinder() { }
        }
        #endregion
        #region - NET Modify timestamp
        /// <summary>
        /// Последнее изменение данных объекта.
        /// </summary>
        internal DateTime LastModifyTime
        {
            get { return m_timeLastModify; }
        }
        /// <summary>
        /// Предварительная попытка изменить данные объекта.
        /// </summary>
        /// <returns>Разрешено изменять данные объекта.</returns>
        public bool TryModify()
        {
            // Calls the mask-0 overload and returns true unconditionally, so the "if
            // (!TryModify()) return" guards in this class do not stop the operation.
            TryModify(0u);
            return true;
        }
        /// <summary>
        /// Предварительная попытка изменить данные объекта.
        /// </summary>
        /// <param name="changesMask">Номера изменений.</param>
        public override void TryModify(uint changesMask)
        {
            // The timestamp is taken before the base call and is local time, so comparisons
            // against LastModifyTime should use local times too.
            m_timeLastModify = DateTime.Now;
            base.TryModify(changesMask);
        }
        #endregion
        #region - Class NET-Registry
        /// <summary>
        /// Инициализировать свойства - записать в объект универсальные свойства - имя и номер.
        /// </summary>
        /// <returns>Объект изменился.</returns>
        protected bool InitNetCommonProperties()
        {
            // add common NET property
            if (m_mapDynProperties.Count > 0) return false;
            // The localized class name comes from the runtime type, so a type outside connector,
            // trace and equipment gets an empty name and nothing is added.
            string defName = GetObjectLocalName(this.GetType());
            if (defName.Length==0) return false;
            // Every common property uses this category, which IsCustomProperty treats as
            // non-custom, so IsOperationReady refuses operations on them.
            string categ = Properties.Resources.IDS_OBJECT_PARAMETERS;
            // CustomName and CustomId are marked Internal, so RemoveCustomProperties keeps them,
            // and AddProperty records their names in the static internal-name set.
            McDynPropertyImpl2 dp0 = new McDynPropertyImpl2(this, categ, "CustomName",
                Properties.Resources.IDS_NAME, defName);
            dp0.Depend = McDynPropertyImpl2.DependTypes.Internal;
            this.AddProperty(dp0);
            McDynPropertyImpl2 dp1 = new McDynPropertyImpl2(this, categ, "CustomId",
                Properties.Resources.IDS_NUMBER, 1u);
            dp1.Depend = McDynPropertyImpl2.DependTypes.Internal;
            this.AddProperty(dp1);
            
            // The direction flag is added to connectors only.
            if (this is McConnectorObj2)
            {
                McDynPropertyImpl2 dp21 = new McDynPropertyImpl2(this, categ, "HasDirection",
                    Properties.Resources.IDS_CONNECTOR_DIRECTION, false);
                dp21.Depend = McDynPropertyImpl2.DependTypes.Internal;
                this.AddProperty(dp21);
            }
            
            string strConnectType = string.Empty;

            // The default connect type is the first entry of the "ConnectType" record list; with
            // no list or a null first entry it stays empty, which IsEnableConnectionTo treats as
            // compatible with any type.
            List<string> sConnectTypes = Main.XRecords.GetRecord("ConnectType") as List<string>;
            if (sConnectTypes != null)
            {
                object o = sConnectTypes.FirstOrDefault();
                if (o != null) strConnectType = Util.ObjectToString(o);
            }
            
            McDynPropertyImpl2 dp22 = new McDynPropertyImpl2(this, categ, "ConnectType",
                Properties.Resources.IDS_CONNECT_TYPE, strConnectType);
            dp22.Depend = McDynPropertyImpl2.DependTypes.Internal;
            this.AddProperty(dp22);


            // Link display and trace attachment exist for connectors and equipment; AttachToTrace
            // starts as None and gets its converter so its value can be shown and stored as text.
            if( this is McConnectorObj2 || this is McEquipmentObj2)
            {
                McDynPropertyImpl2 dp23 = new McDynPropertyImpl2(this, categ, "ExistedLinks",
                    Properties.Resources.IDS_EXISTED_LINKS, string.Empty);
                dp23.Depend = McDynPropertyImpl2.DependTypes.Internal;
                this.AddProperty(dp23);

                McDynPropertyImpl2 dp24 = new McDynPropertyImpl2(this, categ
                    , "AttachToTrace", Properties.Resources.IDS_ATTACHMENT_TO_TRACE, AttachToTraceTypes.None);
                dp24.Depend = McDynPropertyImpl2.DependTypes.Internal;
                dp24.SetConverter(new McAttachToTraceTypeConverter());
                this.AddProperty(dp24);
            }
            
            // true means the table was filled by this call.
            return true;
        }
        #endregion
        #region - Class NET-variables & common funcs
        /// <summary>
        /// Lazily built maps between system keys and localized display texts; being static, one
        /// copy is shared by every instance.
        /// </summary>
        private static Dictionary<string, string> m_mapKeySys2User = null;
        private static Dictionary<string, string> m_mapKeyUser2Sys = null;
        private static void InitKeyDictionary()
        {
            // Built on first use; later calls return at once.
            if (null != m_mapKeySys2User && null != m_mapKeyUser2Sys) return;
            m_mapKeySys2User = new Dictionary<string, string>();
            m_mapKeyUser2Sys = new Dictionary<string, string>();
            // Keys cover the template editor's attribute names, control types, data types, the
            // ByLayer text and the measure categories.
            m_mapKeySys2User.Add("sysName",
                Properties.Resources.IDS_SYSTEM_NAME);
            m_mapKeySys2User.Add("userName",
                Properties.Resources.IDS_DISPLAY_NAME);
            m_mapKeySys2User.Add("ctrlType",
                Properties.Resources.IDS_CONTROL_TYPE);
            m_mapKeySys2User.Add("dataType",
                Properties.Resources.IDS_DATA_TYPE);
            m_mapKeySys2User.Add("value",
                Properties.Resources.IDS_VALUE);
            m_mapKeySys2User.Add("ListItems",
                Properties.Resources.IDS_LISTITEMS);
            m_mapKeySys2User.Add("table",
                Properties.Resources.IDS_TABLEITEMS);
            m_mapKeySys2User.Add("fixed",
                Properties.Resources.IDS_FIXED_LIST);
            m_mapKeySys2User.Add("maxCount",
                Properties.Resources.IDS_MAX_LIST_COUNT);

            m_mapKeySys2User.Add("min",
                Properties.Resources.IDS_MIN_VALUE);
            m_mapKeySys2User.Add("max",
                Properties.Resources.IDS_MAX_VALUE);

            m_mapKeySys2User.Add("EditBox",
                Properties.Resources.IDS_EDITBOX);
            m_mapKeySys2User.Add("CheckBox",
                Properties.Resources.IDS_CHECKBOX);
            m_mapKeySys2User.Add("ComboBox",
                Properties.Resources.IDS_DROPDOWN_LIST);
            m_mapKeySys2User.Add("SystemComboBox",
                Properties.Resources.IDS_SYSTEM_DROPDOWN_LIST);

            m_mapKeySys2User.Add("string",
                Properties.Resources.IDS_STRING);
            m_mapKeySys2User.Add("int",
                Properties.Resources.IDS_INTEGER_NUMBER);
            m_mapKeySys2User.Add("real",
                Properties.Resources.IDS_REAL_NUMBER);
            m_mapKeySys2User.Add("bool",
                Properties.Resources.IDS_BOOLEAN);
            m_mapKeySys2User.Add("layer",
                Properties.Resources.IDS_LAYER);
            m_mapKeySys2User.Add("color",
                Properties.Resources.IDS_COLOR);
            m_mapKeySys2User.Add("linetype",
                Properties.Resources.IDS_LINETYPE);
            m_mapKeySys2User.Add("lineweight",
                Properties.Resources.IDS_LINEWEIGHT);
            m_mapKeySys2User.Add("ByLayer",
                Properties.Resources.IDS_BYLAYER);

            m_mapKeySys2User.Add("measureCategory",
                Properties.Resources.IDS_MEASURE_CATEGORY);
            m_mapKeySys2User.Add("measureUnit",
                Properties.Resources.IDS_MEASURE_UNITS);
            // Measure-category keys are the enum names, e.g. "Unitless", so GetProperties can
            // compare UserName2SystemKey results with MeasureCategory.Unitless.ToString().
            m_mapKeySys2User.Add(Pelvira.Units.MeasureCategory.Unitless.ToString(),
                Properties.Resources.IDS_UNITSLESS_VALUE);
            m_mapKeySys2User.Add(Pelvira.Units.MeasureCategory.Linear.ToString(),
                Properties.Resources.IDS_LINEAR_VALUE);
            m_mapKeySys2User.Add(Pelvira.Units.MeasureCategory.Areal.ToString(),
                Properties.Resources.IDS_AREA_VALUE);
            m_mapKeySys2User.Add(Pelvira.Units.MeasureCategory.Volumetric.ToString(),
                Properties.Resources.IDS_VOLUME_VALUE);
            m_mapKeySys2User.Add(Pelvira.Units.MeasureCategory.Angular.ToString(),
                Properties.Resources.IDS_ANGULAR_VALUE);

            // The reverse map swaps key and value; Dictionary.Add throws on a repeated key, so the
            // localized texts must all be distinct.
            foreach (KeyValuePair<string, string> kvPair in m_mapKeySys2User)
            {
                m_mapKeyUser2Sys.Add(kvPair.Value, kvPair.Key);
            }
        }
        /// <summary>
        /// Конвертирует строку от ключа к значению.
        /// </summary>
        /// <param name="sKey">Строка-ключ из описания реализации.</param>
        /// <returns>Локализованная строка.</returns>
        public static string SystemKey2UserName(string sKey)
        {
            // Null or unknown keys give an empty string rather than null, so callers can compare
            // the result with plain string literals.
            InitKeyDictionary();
            if (null == sKey) return string.Empty;
            string sRet = null;
            if (m_mapKeySys2User.TryGetValue(sKey, out sRet))
            {
                return sRet;
            }
            return string.Empty;
        }
        /// <summary>
        /// Конвертирует строку от значения к ключу.
        /// </summary>
        /// <param name="sName">Строка локализованная значением.</param>
        /// <returns>Строка из описания реализации.</returns>
        public static string UserName2SystemKey(string sName)
        {
            // Inverse lookup used by GetProperties to turn a localized combo text back into its
            // system key such as "ComboBox"; unknown text gives an empty string.
            InitKeyDictionary();
            if (null == sName) return string.Empty;
            string sRet = null;
            if (m_mapKeyUser2Sys.TryGetValue(sName, out sRet))
            {
                return sRet;
            }
            return string.Empty;
        }
        #endregion
        #region - Class NET-metadata

        /// <summary>
        /// Fixed sort tags for well-known property names, built once. Tags come in blocks:
        /// template-editor keys 1–12 ("sysName" 1 … "measureUnit" 12), "Network" 101, object
        /// properties 201–211 ("CustomName" 201 … "AttachToTrace" 211) and ids 901–904, so sorting
        /// by tag keeps each block together.
        /// </summary>
        private static Dictionary<string, long> m_mapSysTags = null;
        private static void InitSystemTags()
        {
            if (null != m_mapSysTags) return;
            m_mapSysTags = new Dictionary<string, long>();
            long nTag = 1L;
            m_mapSysTags["sysName"] = nTag++;
            m_mapSysTags["userName"] = nTag++;
            m_mapSysTags["ctrlType"] = nTag++;
            m_mapSysTags["dataType"] = nTag++;
            m_mapSysTags["value"] = nTag++;
            m_mapSysTags["ListItems"] = nTag++;
            m_mapSysTags["fixed"] = nTag++;
            m_mapSysTags["maxCount"] = nTag++;
            m_mapSysTags["min"] = nTag++;
            m_mapSysTags["max"] = nTag++;
            m_mapSysTags["measureCategory"] = nTag++;
            m_mapSysTags["measureUnit"] = nTag++;
            // Each block restarts the counter at a fixed base, so a name added at the end of one
            // block does not shift the tags of the next.
            nTag = 101L;
            m_mapSysTags["Network"] = nTag++;
            nTag = 201L;
            m_mapSysTags["CustomName"] = nTag++;
            m_mapSysTags["CustomId"] = nTag++;
            m_mapSysTags["HasDirection"] = nTag++;
            m_mapSysTags["ConnectType"] = nTag++;
            m_mapSysTags["ExistedLinks"] = nTag++;
            m_mapSysTags["Length"] = nTag++;
            m_mapSysTags["OffsetStep"] = nTag++;
            m_mapSysTags["Directional"] = nTag++;
            m_mapSysTags["TemplateCmd"] = nTag++;
            m_mapSysTags["TemplateTrace"] = nTag++;
            m_mapSysTags["AttachToTrace"] = nTag++;
            nTag = 901L;
            m_mapSysTags["ObjNetId"] = nTag++;
            m_mapSysTags["NetNetId"] = nTag++;
            m_mapSysTags["NetState"] = nTag++;
            m_mapSysTags["ObjID"] = nTag++;
        }
        /// <summary>
        /// Имена внутренних динамических свойств.
        /// </summary>
        internal static HashSet<string> m_hsetInternalPropNames = new HashSet<string>();
        /// <summary>
        /// Records a name in the static internal-name set, which every instance shares;
        /// AddProperty, GetProperties and deserialization add to it, and nothing in this class
        /// removes names.
        /// </summary>
        internal static void StoreInternalName(string name)
        {
            m_hsetInternalPropNames.Add(name);
        }
        internal static bool IsInternalName(string name)
        {
            // OffTakerProperty uses this to give a released client back its Internal dependency.
            return m_hsetInternalPropNames.Contains(name);
        }
        /// <summary>
        /// Resolves a sort tag in three steps: the fixed table above, then the data library's tag
        /// for the system name, then 1000000 so unknown names sort after known ones. E.g.
        /// "CustomId" gets 202, and a name the library does not know gets 1000000. The tag is reset
        /// to 0 first, so any earlier tag is replaced.
        /// </summary>
        public bool UpdatePropertyTag(McDynPropertyImpl2 prop)
        {
            if (null == prop) return false;
            prop.Tag = 0L;
            if (null == m_mapSysTags) InitSystemTags();
            if (null != m_mapSysTags)
            {
                long iTag = 0L;
                if (m_mapSysTags.TryGetValue(prop.Name, out iTag)) prop.Tag = iTag;
            }
            if (prop.Tag < 1L)
            {   // запрос тега на основе индекса в библиотеке данных
                if (null != Main.XLibrary)
                {
                    prop.Tag = Main.XLibrary.GetPropertyTag4SystemName(prop.Name);
                }
            }
            if (prop.Tag < 1L)
            {
                prop.Tag = 1000000L;
            }
            return true;
        }
        /// <summary>
        /// Called after a source property's value changes. It refreshes the value held in the take
        /// record and copies it into each client. Clients not in the stored table are searched in
        /// the volatile list, built once per call on first need. Returns false when the property is
        /// not a take source.
        /// </summary>
        public bool OnUpdatePropertyTakeSource(McDynPropertyImpl2 prop)
        {
            if (null == prop) return false;
            McTakeClientData tSrc = null;
            if(!m_mapTakeSource2Client.TryGetValue(prop.Name, out tSrc)) return false;
            List<McDynamicProperty> beVols = null;
            tSrc.SetBoxValue(prop.Value);
            foreach (string sCli in tSrc.ClientNames)
            {
                McDynPropertyImpl2 tCli = null;
                if (m_mapDynProperties.TryGetValue(sCli, out tCli))
                {
                    // Stored clients receive the boxed value from the take record, not the source
                    // property's own object.
                    tCli.Value = tSrc.GetBoxValue();
                }
                else
                {
                    if (null == beVols) beVols = MakeVolatileProperties();
                    int nVols = beVols.Count;
                    for (int i = 0; i < nVols; i++)
                    {
                        McDynamicProperty beProp = beVols[i];
                        if (beProp.Name == sCli)
                        {
                            // Volatile clients are set through SetValue, and the search stops at
                            // the first name match.
                            beProp.SetValue(tSrc.GetBoxValue());
                            break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Makes a client property follow its source: copies the value held in the take record,
        /// sets Depend to Taker and locks editing. Returns false when the property is not
        /// registered as a client.
        /// </summary>
        public bool UpdatePropertyTakeClient(McDynPropertyImpl2 prop)
        {
            if (null == prop) return false;
            string sSrcName = null;
            if (!m_mapTakeClient2Source.TryGetValue(prop.Name, out sSrcName)) return false;
            prop.Value = m_mapTakeSource2Client[sSrcName].GetBoxValue();
            prop.Depend = McDynPropertyImpl2.DependTypes.Taker;
            prop.SetReadOnly(true);
            return true;
        }
        /// <summary>
        /// Keeps the columns of one synchronised table on the same row. The changed column's
        /// position in its own list becomes the table's SyncIndex, and the other SyncColumn columns
        /// take their item at that index. E.g. "Size" [10, 20, 30] set to 20 gives index 1, and
        /// "Mass" [1, 2, 3] becomes 2. Columns with shorter lists are skipped; a value not found in
        /// the list returns false without changes.
        /// </summary>
        public bool OnUpdatePropertySyncColumn(McDynPropertyImpl2 prop)
        {
            if (null == prop || null == prop.SubValuesList || McDynPropertyImpl2.DependTypes.SyncColumn != prop.Depend)
                return false;
            string sTabName = null;
            if(!m_mapSyncColumn2Table.TryGetValue(prop.Name, out sTabName)) return false;
            McTableColumnSyncData tabData = null;
            if (!m_mapTableName2SyncColumns.TryGetValue(sTabName, out tabData)) return false;
            // IndexOf uses Equals, so a boxed value matches an equal boxed item even when the
            // boxes differ.
            int nSyncIdx = prop.SubValuesList.IndexOf(prop.Value);
            if (-1 == nSyncIdx) return false;
            tabData.SyncIndex = nSyncIdx;
            foreach (string sCol in tabData.ColumnNames)
            {
                if (sCol == prop.Name) continue;
                McDynPropertyImpl2 tabCol = null;
                if (m_mapDynProperties.TryGetValue(sCol, out tabCol))
                {
                    if(McDynPropertyImpl2.DependTypes.SyncColumn == tabCol.Depend
                        && null != tabCol.SubValuesList && nSyncIdx < tabCol.SubValuesList.Count)
                    {
                        tabCol.Value = tabCol.SubValuesList[nSyncIdx];
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Adapter for the interface type; arguments that are not McDynPropertyImpl2 compare as
        /// equal (0).
        /// </summary>
        public int ComparePropertiesByTag(McDynamicProperty prop1, McDynamicProperty prop2)
        {
            return ComparePropertiesByTag(prop1 as McDynPropertyImpl2, prop2 as McDynPropertyImpl2);
        }
        public int ComparePropertiesByTag(McDynPropertyImpl2 prop1, McDynPropertyImpl2 prop2)
        {
            // A null on either side gives 0, so such entries have no defined order under
            // List.Sort.
            if (null == prop1 || null == prop2) return 0;
            return prop1.Tag.CompareTo(prop2.Tag);
        }
        /// <summary>
        /// Maps a database data-type code to a new object; traces are created directional, and
        /// unknown codes return null.
        /// </summary>
        public static McDynPropObject2 CreateObject4DataType (int DbType)
        {
            McDynPropObject2 objNew = null;
            if (DbType == DynPropTypes.DYNPROP_CONNECTOR)
            {
                objNew = new McConnectorObj2();
            }
            else if (DbType == DynPropTypes.DYNPROP_TRACE)
            {
                objNew = new McTraceObj2();
                (objNew as McTraceObj2).Directional = true;
            }
            else if (DbType == DynPropTypes.DYNPROP_EQUIPMENT)
            {
                objNew = new McEquipmentObj2();
            }
            
            return objNew;
        }
        /// <summary>
        /// Class GUID to data-type code; -1 when the GUID is not one of the three object types.
        /// </summary>
        public static int ClassID2DataType(Guid g)
        {
            int DbType = -1;
            if (McConnectorObj2.TypeID == g)
            {
                DbType = DynPropTypes.DYNPROP_CONNECTOR;
            }
            else if (McTraceObj2.TypeID == g)
            {
                DbType = DynPropTypes.DYNPROP_TRACE;
            }
            else if (McEquipmentObj2.TypeID == g)
            {
                DbType = DynPropTypes.DYNPROP_EQUIPMENT;
            }
            return DbType;
        }
        /// <summary>
        /// Exact type match, so a subclass of these types maps to -1.
        /// </summary>
        public static int ClassType2DataType(Type typeObject)
        {
            int DbType = -1;
            if (typeof(McConnectorObj2) == typeObject)
            {
                DbType = DynPropTypes.DYNPROP_CONNECTOR;
            }
            else if (typeof(McTraceObj2) == typeObject)
            {
                DbType = DynPropTypes.DYNPROP_TRACE;
            }
            else if (typeof(McEquipmentObj2) == typeObject)
            {
                DbType = DynPropTypes.DYNPROP_EQUIPMENT;
            }
            return DbType;
        }
        public static string GetObjectLocalName(Type typeObject)
        {
            return GetObjectLocalName(ClassType2DataType(typeObject));
        }
        public static string GetObjectLocalName(Guid g)
        {
            return GetObjectLocalName(ClassID2DataType(g));
        }
        /// <summary>
        /// Localized type name for a data-type code; empty for unknown codes, which makes
        /// InitNetCommonProperties refuse to initialise.
        /// </summary>
        public static string GetObjectLocalName(int DbType)
        {
            string s = string.Empty;
            if (DbType == DynPropTypes.DYNPROP_CONNECTOR)
            {
                s = Properties.Resources.IDS_CONNECTOR;
            }
            else if (DbType == DynPropTypes.DYNPROP_TRACE)
            {
                s = Properties.Resources.IDS_TRACE;
            }
            else if (DbType == DynPropTypes.DYNPROP_EQUIPMENT)
            {
                s = Properties.Resources.IDS_EQUIPMENT;
            }
            return s;
        }
        /// <summary>
        /// Fixed image-list indices for the three data types; -1 for other codes.
        /// </summary>
        public static int GetObjectImageIndex(int DbType)
        {
            if (DynPropTypes.DYNPROP_CONNECTOR == DbType) return 625;
            else if (DynPropTypes.DYNPROP_TRACE == DbType) return 626;
            else if (DynPropTypes.DYNPROP_EQUIPMENT == DbType) return 624;
            else return -1;
        }
        /// <summary>
        /// Decides whether two objects may be connected. Each side's trace-template UID comes from
        /// TraceTemplateUId for connectors and equipment and from TemplateUId for traces; equal
        /// UIDs allow it. An empty ConnectType on either side or equal ConnectType texts also allow
        /// it. E.g. UID 5 type "A" against UID 7 type "B" gives false; with the second type "" it
        /// gives true. A missing ConnectType property or null value gives false.
        /// </summary>
        public static bool IsEnableConnectionTo(McDynPropObject2 obj1, McDynPropObject2 obj2)
        {
            if (null == obj1 || null == obj2) return false;
            McDynamicProperty prop1 = obj1.GetProperty("ConnectType");
            McDynamicProperty prop2 = obj2.GetProperty("ConnectType");
            if (null == prop1 || null == prop2) return false;
            object o1 = prop1.GetValue();
            object o2 = prop2.GetValue();
            if (null == o1 || null == o2) return false;
            string sString1 = Util.ObjectToString(o1);
            string sString2 = Util.ObjectToString(o2);


            // Objects of other classes keep UID 0, so two such objects count as matching.
            long uidTrace1 = 0;
            long uidTrace2 = 0;
            if (obj1 is McConnectorObj2) uidTrace1 = (obj1 as McConnectorObj2).TraceTemplateUId;
            else if (obj1 is McEquipmentObj2) uidTrace1 = (obj1 as McEquipmentObj2).TraceTemplateUId;
            else if (obj1 is McTraceObj2) uidTrace1 = obj1.TemplateUId;
            if (obj2 is McConnectorObj2) uidTrace2 = (obj2 as McConnectorObj2).TraceTemplateUId;
            else if (obj2 is McEquipmentObj2) uidTrace2 = (obj2 as McEquipmentObj2).TraceTemplateUId;
            else if (obj2 is McTraceObj2) uidTrace2 = obj2.TemplateUId;

            bool bRet = false;
            if (uidTrace1 == uidTrace2) bRet = true;

            if (sString1 == string.Empty || sString2 == string.Empty || sString1 == sString2) bRet = true;
            return bRet;
        }
        /// <summary>
        /// Builds the property-grid list: filters the stored table, appends volatile properties,
        /// attaches editors, converters, tags and take-client state, and sorts by tag.
        /// </summary>
        public ICollection<McDynamicProperty> GetProperties()
        {
            List<McDynamicProperty> beRetList = new List<McDynamicProperty>();
            string prefDynListTypeName = "SystemComboBox" + '_';
            HashSet<string> hsetHideProperties = null;
            // For VelraRixPropertySource objects, the stored ctrlType, dataType and
            // measureCategory fields decide which related fields are hidden; they hold localized
            // texts, which are turned back into system keys before comparing.
            if (this is VelraRixPropertySource)
            {
                hsetHideProperties = new HashSet<string>();
                McDynPropertyImpl2 propEditType = null;
                if (m_mapDynProperties.TryGetValue("ctrlType", out propEditType))
                {
                    string sControlType = UserName2SystemKey((string)propEditType.Value);

                    // Non-combo controls hide the list settings; a fixed combo list hides the
                    // maximum count and the numeric limits.
                    if (sControlType != "ComboBox")
                    {
                        hsetHideProperties.Add("ListItems");
                        hsetHideProperties.Add("fixed");
                        hsetHideProperties.Add("maxCount");
                    }
                    else
                    {
                        McDynPropertyImpl2 propFixedList = null;
                        if (m_mapDynProperties.TryGetValue("fixed", out propFixedList))
                        {
                            if ((bool)propFixedList.Value)
                            {
                                hsetHideProperties.Add("maxCount");
                                hsetHideProperties.Add("min");
                                hsetHideProperties.Add("max");
                            }
                        }
                    }
                }
                McDynPropertyImpl2 propDataType = null;
                if (m_mapDynProperties.TryGetValue("dataType", out propDataType))
                {
                    string sDataType = UserName2SystemKey((string)propDataType.Value);
                    // Limits are shown for int and real only; measure category and unit for real
                    // only, and the unit is also hidden when the category is Unitless.
                    if (sDataType != "int" && sDataType != "real")
                    {
                        hsetHideProperties.Add("min");
                        hsetHideProperties.Add("max");
                    }
                    if (sDataType != "real")
                    {
                        hsetHideProperties.Add("measureCategory");
                        hsetHideProperties.Add("measureUnit");
                    }
                    else
                    {
                        McDynPropertyImpl2 propCatType = null;
                        if (m_mapDynProperties.TryGetValue("measureCategory", out propCatType))
                        {
                            string sCatType = UserName2SystemKey((string)propCatType.Value);
                            if (sCatType == Pelvira.Units.MeasureCategory.Unitless.ToString())
                                hsetHideProperties.Add("measureUnit");
                        }
                    }
                }
            }
            foreach (McDynPropertyImpl2 prop in m_mapDynProperties.Values) 
            {
                // Filters in order: hidden definition fields, CustomName (reachable through
                // GetProperty("Name")), system properties while there is no window handle,
                // ConnectType on equipment with children, ExistedLinks in the cases below, and
                // AttachToTrace.
                if (null != hsetHideProperties && hsetHideProperties.Contains(prop.Name)) continue;
                if (prop.Name == "CustomName") continue;
                if (m_Handle == IntPtr.Zero && (prop.Name.StartsWith(prefDynListTypeName) || prop.Name == "SystemEditBox_order")) continue;
                if (prop.Name == "ConnectType")
                {
                    if (this is McEquipmentObj2 && DbEntity.ChildrenIds.Count > 0)
                        continue;
                }
                if (prop.Name == "ExistedLinks")
                {
                    // && binds tighter than ||, so ExistedLinks is hidden without a project node,
                    // on any trace, or on equipment that has children; it also needs an active
                    // manager, a window handle and valid link data.
                    if (null == DbEntity.ProjectNode || this is McTraceObj2 ||
                        this is McEquipmentObj2 && DbEntity.ChildrenIds.Count > 0)
                    {
                        continue;
                    }
                    McTopManager manager = Main.NetSwitcher.ActiveManager;
                    if (null == manager || m_Handle == IntPtr.Zero) continue;
                    if (!manager.MgrScheme.adIsValidLinksData) continue;
                }
                if (prop.Name == "AttachToTrace") continue;
                beRetList.Add(prop);

            }
            // Volatile properties are appended after filtering, so none of the filters above apply
            // to them.
            List<McDynamicProperty> beList = MakeVolatileProperties();
            beRetList.AddRange(beList);
            
            // Every entry, stored or volatile, is cast to McDynPropertyImpl2 and gets an editor, a
            // converter, a freshly looked-up tag and, for take clients, the source value.
            foreach (McDynPropertyImpl2 prop in beRetList) 
            {
                SetPropertyEditor(prop);
                SetPropertyConverter(prop);
                // UpdatePropertyTag resets the tag, so a tag given to AddProperty is replaced by
                // the table or library tag whenever this list is built.
                UpdatePropertyTag(prop);
                if (McDynPropertyImpl2.DependTypes.Internal == prop.Depend) StoreInternalName(prop.Name);
                UpdatePropertyTakeClient(prop);
            }
            // List.Sort is not stable, so properties with equal tags, such as several at 1000000,
            // have no guaranteed order.
            beRetList.Sort(ComparePropertiesByTag);
            return beRetList;
        }

        /// <summary>
        /// Computes the current value of a volatile property by name from the drawing entity or the
        /// trace state. A null or non-volatile property gives 0; names with no matching branch give
        /// an empty string.
        /// </summary>
        internal object GetVolatileValue(McDynPropertyImpl2 prop)
        {
            if (null == prop || !prop.Volatile) return 0;
            // CustomLT holds either a linetype name or a LineTypes value; a string value and
            // External4Native both read the entity's own linetype name.
            if (prop.Name == "CustomLT")
            {
                if (prop.Value is string)
                    return DbEntity.LineTypeName;
                else if ((prop.Value is int || prop.Value is LineTypes))
                {
                    LineTypes ltDyn = (LineTypes)prop.Value;
                    if ((int)LineTypes.External4Native == (int)ltDyn)
                    { 
                        return DbEntity.LineTypeName;
                    }
                    else
                    {
                        return McTraceObj2.GetLinetypeName(ltDyn);
                    }
                }
            }
            else if (prop.Name == "SystemComboBox_layer")
            {
                return DbEntity.Layer;
            }
            else if (prop.Name == "SystemComboBox_color")
            {
                return DbEntity.Color;
            }
            else if (prop.Name == "SystemComboBox_lineweight")
            {
                return DbEntity.LineWeight;
            }
            else if (prop.Name == "SystemComboBox_linetype")
            {
                return DbEntity.LineTypeName;
            }
            else if (prop.Name == "SystemEditBox_order")
            {
                return (int)ZOrder;
            }
            else if (prop.Name == "ExistedLinks")
            {
                // RebuildLiveLinksValue rewrites the property's stored value before it is
                // returned.
                RebuildLiveLinksValue(prop);
                return prop.Value;
            }
            else if (prop.Name == "Length")
            {
                if (this is McTraceObj2)
                {
                    // Length is the trace polyline's current length; non-trace objects fall
                    // through to the empty-string result.
                    return (this as McTraceObj2).Assist.Polyline.Length;
                }
            }
            else if (prop.Name == "OffsetStep")
            {
                // OffsetStep is converted for display: measure linetypes multiply by DScale,
                // others divide by Scale, e.g. OffsetStep 2 with Scale 100 shows 0.02.
                if (this is McTraceObj2)
                {
                    double dRet = (this as McTraceObj2).OffsetStep;
                    if ((this as McTraceObj2).IsMeasureLinetype())
                    {
                        dRet *= DbEntity.DScale;
                    }
                    else
                    {
                        dRet /= DbEntity.Scale;
                    }
                    return dRet;
                }
            }
            else if (prop.Name == "Directional")
            {
                if (this is McTraceObj2) return (this as McTraceObj2).Directional;
            }
            else if (prop.Name == "TemplateCmd")
            {
                // Restores a missing template name from the UID through this class's template
                // list. Index 0 is skipped; OnPlaceStart treats the entry at index 0 as the empty
                // template. Assigning TemplateName goes through its setter, so reading this value
                // can stamp a modification and rename the object.
                if (TemplateName == string.Empty && TemplateUId != 0L)
                {	// имя пустое, но ID шаблона не нулевой (находили по ID)
                    DbTypeTemplates templates;
                    if (Main.mapDbTemplates.TryGetValue(GetDefaultClassFilter(), out templates))
                    {	// загружался из шаблона (определён в ID) и имя пустое
                        int index = templates.ListTemplateUIDs.IndexOf(TemplateUId);
                        if (index > 0)
                        {
                            TemplateName = templates.ListTemplateNames[index];
                        }
                    }
                }
                string sRetTextValue = TemplateName;
                // With no template bound, the localized no-template text is shown instead of an
                // empty cell.
                if (sRetTextValue == string.Empty)
                {
                    sRetTextValue = Properties.Resources.IDS_NO_TEMPLATE;
                }
                return sRetTextValue;
            }
            else if (prop.Name == "TemplateTrace")
            {
                string sRetTextValue = string.Empty;
                // TemplateTrace shows the bound trace-template name of a connector or equipment,
                // or the no-template text.
                if (this is McConnectorObj2)
                {
                    sRetTextValue = (this as McConnectorObj2).TraceTemplateName;
                }
                else if (this is McEquipmentObj2)
                {
                    sRetTextValue = (this as McEquipmentObj2).TraceTemplateName;
                }
                if (sRetTextValue == string.Empty)
                {
                    sRetTextValue = Properties.Resources.IDS_NO_TEMPLATE;
                }
                return sRetTextValue;
            }
            else if (prop.Name == "AttachToTrace")
            {
                // The stored enum value is turned into its display text through the property's
                // converter; without the property or a converter the method falls through to the
                // empty-string result.
                McDynPropertyImpl2 propAttach = null;

                if (m_mapDynProperties.TryGetValue("AttachToTrace", out propAttach) && null != propAttach.Converter)
                {
                    return (propAttach.Converter.ConvertTo(null, CultureInfo.InvariantCulture, propAttach.Value, typeof(string)));
                }
            }
            else if (this is McTraceObj2)
            {
                // Remaining names on a trace are matched against its linetype parameters by system
                // name; alignments become text, distances are divided by DScale, and other values
                // pass through.
                LinetypeParameterCollection parms = (this as McTraceObj2).Assist.Parameters;
                if (parms.Count > 0)
                {
                    for (int i = 0; i < parms.Count; ++i)
                    {
                        LinetypeParameter param = parms[i];
                        string nameParam = (this as McTraceObj2).Assist.GetParamSystemName(param.typeParam);

                        if (prop.Name == nameParam)
                        {
                            if (MeasureParameterTypes.VertTextAlign == param.typeMeasure)
                            {
                                return (new McVertTextAlignTypeConverter().ConvertTo(null, CultureInfo.InvariantCulture, param.Value, typeof(string)));
                            }
                            else if (MeasureParameterTypes.HorzTextAlign == param.typeMeasure)
                            {
                                return (new McHorzTextAlignTypeConverter().ConvertTo(null, CultureInfo.InvariantCulture, param.Value, typeof(string)));
                            }
                            else if (MeasureParameterTypes.Distance == param.typeMeasure)
                            {
                                return ((double)param.Value / DbEntity.DScale);
                            }
                            else
                                return param.Value;
                        }
                    }
                }
            }
            return string.Empty;
        }
        public ICollection<McDynamicProperty> GetProperties(out bool exclusive)
        {
            exclusive = true;
            return GetProperties();
        }
        /// <summary>
        /// Looks up by system name. The alias "Name" returns the CustomName property after
        /// refreshing its value from TemplateName, or from the localized class name when no
        /// template is bound. Unknown names give null.
        /// </summary>
        public McDynamicProperty GetProperty(string name)
        {
            McDynPropertyImpl2 prop = null;
            if (m_mapDynProperties.TryGetValue(name, out prop))
            {
                return prop;
            }
            else if (name == "Name" && m_mapDynProperties.TryGetValue("CustomName", out prop))
            {
                if (TemplateName != string.Empty) prop.Value = TemplateName;
                else prop.Value = GetObjectLocalName(ClassID);
                return prop;
            }
            return null;
        }
        /// <summary>
        /// When the descriptor's name is not stored, the volatile list is searched;
        /// MakeVolatileProperties builds it anew on each call.
        /// </summary>
        internal McDynamicProperty GetProperty(PropertyDescriptor propDescr)
        {
            if(null == propDescr) return null;
            McDynamicProperty realProp = GetProperty(propDescr.Name);
            if (null != realProp) return realProp;

            foreach (McDynamicProperty beProp in MakeVolatileProperties())
            {
                if(beProp.Name == propDescr.Name)
                {
                    return beProp;
                }
            }
            return null;
        }
        /// <summary>
        /// Attaches an editor by value type unless one is already set: editable Point3d and
        /// Vector3d values get the button editor, and the string properties ExistedLinks, ListItems
        /// and table get their dedicated editors. Returns whether the property has an editor
        /// afterwards.
        /// </summary>
        private bool SetPropertyEditor(McDynPropertyImpl2 property)
        {
            if ((null != property.GetEditor())) return true;
            Type TypeValue = property.Value.GetType();
            if (TypeValue == typeof(Point3d))
            {
                if (!property.IsReadOnly) property.SetEditor(new McDynButtonEditor());
            }
            else if (TypeValue == typeof(Vector3d))
            {
                if (!property.IsReadOnly) property.SetEditor(new McDynButtonEditor());
            }
            else if (TypeValue == typeof(string))
            {
                if (property.Name == "ExistedLinks")
                {
                    property.SetEditor(new McDynButtonEditor());
                }
                else if (property.Name == "ListItems")
                {
                    property.SetEditor(new McDynListItemsEditor());
                }
                else if (property.Name == "table")
                {
                    property.SetEditor(new McDynTableItemsEditor());
                }
            }
            return (null != property.GetEditor());
        }
        /// <summary>
        /// Attaches a type converter unless one is already set: points and vectors, CustomLT with a
        /// list, the four SystemComboBox_ properties and AttachToTrace get their own converters.
        /// Returns whether a converter is present afterwards.
        /// </summary>
        private bool SetPropertyConverter(McDynPropertyImpl2 property)
        {
            if (null != property.Converter) return true;
            Type TypeValue = property.Value.GetType();
            if (TypeValue == typeof(Point3d))
            {
                property.SetConverter(new McDynPoint3dTypeConverter());
            }
            else if (TypeValue == typeof(Vector3d))
            {
                property.SetConverter(new McDynVector3dTypeConverter());
            }
            // CustomLT with a list is checked after the type branches, so its converter takes the
            // slot even if one was chosen above.
            if (null != property.SubValuesList && "CustomLT" == property.Name)
            {
                property.SetConverter(new McDynLinetypeListTypeConverter());
            }
            string prefSystemType = "SystemComboBox" + '_';
            if (property.Name.StartsWith(prefSystemType))
            {
                if (property.Name == "SystemComboBox_layer")
                {
                    property.SetConverter(new Pelvira.ComponentModel.LayerConverter());
                }
                else if (property.Name == "SystemComboBox_color")
                {
                    property.SetConverter(new Pelvira.ComponentModel.ColorConverter());
                }
                else if (property.Name == "SystemComboBox_lineweight")
                {
                    property.SetConverter(new Pelvira.ComponentModel.LineWeightConverter());
                }
                else if (property.Name == "SystemComboBox_linetype")
                {
                    property.SetConverter(new Pelvira.ComponentModel.LineTypeConverter());
                }
            }
            if ("AttachToTrace" == property.Name)
            {
                property.SetConverter(new McAttachToTraceTypeConverter());
            }
            return (null != property.Converter);
        }
        /// <summary>
        /// Tag 0 means the tag is looked up by the overload below.
        /// </summary>
        public virtual bool AddProperty(McDynPropertyImpl2 propNew)
        {
            return AddProperty(propNew, 0L);
        }
        /// <summary>
        /// Adds a property and registers table synchronisation. Rejected are null,
        /// SystemComboBox_linetype on traces, SystemEditBox_order on connectors that have a parent,
        /// and names already present. A tag of 1 or more is kept; lower ones are looked up.
        /// </summary>
        public virtual bool AddProperty(McDynPropertyImpl2 propNew, long Tag)
        {
            if (null == propNew) return false;
            // The internal name is recorded before the rejection checks, so it enters the static
            // set even when the property is not added.
            if (McDynPropertyImpl2.DependTypes.Internal == propNew.Depend) StoreInternalName(propNew.Name);
            if (this is McTraceObj2)
            {
                if (propNew.Name == "SystemComboBox_linetype")
                {
                    return false; // типовой тип линии запрещён - используется свой
                }
            }
            else if (this is McConnectorObj2)
            {
                if (!base.DbEntity.ParentId.IsNull && propNew.Name == "SystemEditBox_order")
                {
                    return false;
                }
            }
            if (m_mapDynProperties.ContainsKey(propNew.Name)) return false;
            if (!TryModify()) return false;
            propNew.Owner = this;
            propNew.Tag = Tag;
            if (propNew.Tag < 1L) UpdatePropertyTag(propNew);
            // A property with a list, a table name and a sync index of 0 or more becomes a
            // SyncColumn. The first column of a table creates its record with that column's index;
            // later columns are appended and leave SyncIndex unchanged. E.g. "Size" on table T
            // with index 2 creates T at 2; "Mass" with index 0 then joins T, which stays at 2.
            if (null != propNew.SubValuesList && null != propNew.TableName && propNew.TableSyncIndex > -1)
            {
                m_mapSyncColumn2Table[propNew.Name] = propNew.TableName;
                McTableColumnSyncData tabData = null;
                if (m_mapTableName2SyncColumns.TryGetValue(propNew.TableName, out tabData))
                {   
                    if ((-1 == tabData.ColumnNames.IndexOf(propNew.Name))) tabData.ColumnNames.Add(propNew.Name);
                }
                else
                {
                    McTableColumnSyncData tabData2 = new McTableColumnSyncData();
                    tabData2.NameTable = propNew.TableName;
                    tabData2.SyncIndex = propNew.TableSyncIndex;
                    tabData2.ColumnNames.Add(propNew.Name);
                    m_mapTableName2SyncColumns[propNew.TableName] = tabData2;                    
                }
                // Depend is forced to SyncColumn even if the caller set another dependency.
                propNew.Depend = McDynPropertyImpl2.DependTypes.SyncColumn;
            }
            m_mapDynProperties.Add(propNew.Name, propNew);
            return true;
        }

        /// <summary>
        /// Stores or replaces the property by name without TryModify, owner, tag or sync
        /// registration.
        /// </summary>
        internal bool InternalSetProperty(McDynPropertyImpl2 prop)
        {
            if (null == prop) return false;
            m_mapDynProperties[prop.Name] = prop;
            return true;
        }
        /// <summary>
        /// Removes the entry from the property table only; the take and sync maps keep any
        /// references to the name.
        /// </summary>
        public virtual bool RemoveProperty(string name)
        {
            McDynPropertyImpl2 prop = null;
            if (!m_mapDynProperties.TryGetValue(name, out prop)) return false;
            if (!TryModify()) return false;
            prop = null;
            m_mapDynProperties.Remove(name);
            return true;
        }
        /// <summary>
        /// Drops the SystemComboBox_ and SystemEditBox_order properties and resets the entity to an
        /// empty layer, ByLayer colour, lineweight and linetype, and draw order 5001; missing
        /// properties are skipped by RemoveProperty.
        /// </summary>
        public virtual bool RemoveSystemProperties()
        {
            if (!TryModify()) return false;
            RemoveProperty("SystemComboBox_layer");
            RemoveProperty("SystemComboBox_color");
            RemoveProperty("SystemComboBox_lineweight");
            RemoveProperty("SystemComboBox_linetype");
            RemoveProperty("SystemEditBox_order");
            DbEntity.Layer = string.Empty;
            DbEntity.Color = Constants.Colors.ByLayer;
            DbEntity.LineWeight = Constants.LineWeights.ByLayer;
            DbEntity.LineType = Constants.LineTypes.ByLayer;
            ZOrder = 5001;
            return true;
        }
        /// <summary>
        /// Removes the properties whose Depend is not Internal and returns how many were collected.
        /// Names are gathered first because removing from a Dictionary while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        public virtual int RemoveCustomProperties()
        {
            if (!TryModify()) return 0;
            List<string> alForRemove = new List<string>();
            Dictionary<string, McDynPropertyImpl2>.Enumerator itProps = m_mapDynProperties.GetEnumerator();
            while (itProps.MoveNext())
            {
                if (McDynPropertyImpl2.DependTypes.Internal != itProps.Current.Value.Depend)
                {
                    alForRemove.Add(itProps.Current.Key);
                }
            }
            foreach (string prName in alForRemove)
            {
                this.RemoveProperty(prName);
            }
            return alForRemove.Count;
        }
        /// <summary>
        /// Clears both take maps; client properties keep their Taker dependency and read-only flag
        /// until they are rebuilt or released.
        /// </summary>
        public virtual bool ClearTakeData()
        {
            if (!TryModify()) return false;
            m_mapTakeClient2Source.Clear();
            m_mapTakeSource2Client.Clear();
            return true;
        }
        /// <summary>
        /// A category is custom when it is neither the network-parameters nor the object-parameters
        /// resource text; null is not custom.
        /// </summary>
        protected bool IsCustomProperty(string sCategoryName)
        {
            if (sCategoryName == null) return false;
            return (sCategoryName != Properties.Resources.IDS_NETWORK_PARAMETERS
                && sCategoryName != Properties.Resources.IDS_OBJECT_PARAMETERS);
        }

        /// <summary>
        /// Доступна ли операция с динамическим свойством.
        /// </summary>
        /// <param name="propDescr">Описатель существующего динамического свойства.</param>
        /// <param name="typeOp">Тип доступной операции <see cref="McPropOperation">McPropOperation</see>.</param>
        /// <returns>Операция доступна.</returns>
        public bool IsOperationReady(PropertyDescriptor propDescr, McPropOperation typeOp)
        {
            // Only custom categories qualify, and CustomLT is excluded. Erase is offered for any
            // such property; relation changes need a stored property that is not Internal; setting
            // a taker needs at least one compatible source; releasing needs a current client.
            if (null == propDescr) return false;
            if (!IsCustomProperty(propDescr.Category)) return false;
            if ("CustomLT" == propDescr.Name) return false;
            if (McPropOperation.op_eraseSel == typeOp)
            {
                return true;
            }
            else if (McPropOperation.op_setRelationNone == typeOp ||
                     McPropOperation.op_setRelationSingle == typeOp ||
                     McPropOperation.op_setRelationDouble == typeOp)
            {
                McDynPropertyImpl2 propOwn = GetProperty(propDescr.Name) as McDynPropertyImpl2;
                if (null == propOwn) return false;
                if (McDynPropertyImpl2.DependTypes.Internal == propOwn.Depend) return false;
                return true;
            }
            else if (McPropOperation.op_setValueTaker == typeOp)
            {
                List<McDynamicProperty> volatile_props = null;
                List<McDynamicProperty> take_src_props = null;
                return IsPropertyPossibleTaker(propDescr, out volatile_props, out take_src_props);
            }
            else if (McPropOperation.op_offValueTaker == typeOp)
            {
                return IsPropertyTakeClient(propDescr.Name);
            }
            return false;
        }
        /// <summary>
        /// Выполнить операцию с динамическим свойством.
        /// </summary>
        /// <param name="propDescr">Описатель существующего динамического свойства.</param>
        /// <param name="typeOp">Класс выполняемой операции <see cref="McPropOperation">McPropOperation</see>.</param>
        /// <returns>Операция выполнена.</returns>
        public bool OperateDynProperty(PropertyDescriptor propDescr, McPropOperation typeOp)
        {
            // Applies erase and relation operations; the taker operations reach the final else and
            // return false, since MakeTakerProperty and OffTakerProperty handle them.
            if (null == propDescr) return false;
            McDynPropertyImpl2 propOwn = GetProperty(propDescr.Name) as McDynPropertyImpl2;
            if (null == propOwn) return false;
            if (!TryModify()) return false;
            if (McPropOperation.op_eraseSel == typeOp)
            {
                // Erase removes the table entry only; the take and sync maps are not updated here.
                m_mapDynProperties.Remove(propDescr.Name);
            }
            else if (McPropOperation.op_setRelationNone == typeOp)
            {
                propOwn.Depend = McDynPropertyImpl2.DependTypes.None;
            }
            else if (McPropOperation.op_setRelationSingle == typeOp)
            {
                propOwn.Depend = McDynPropertyImpl2.DependTypes.Double;
            }
            else if (McPropOperation.op_setRelationDouble == typeOp)
            {
                propOwn.Depend = McDynPropertyImpl2.DependTypes.Double;
            }
            else { return false; }
            return true;
        }

        /// <summary>
        /// A source qualifies when it is not a Taker, has the client's PropertyType and is not
        /// itself a take client, so links do not chain.
        /// </summary>
        private bool IsPropertyPossibleTakeSource(McDynPropertyImpl2 propSource, McDynPropertyImpl2 propClient)
        {
            if (null == propSource || null == propClient) return false;
            if (propSource.Depend == McDynPropertyImpl2.DependTypes.Taker) return false;
            if (propSource.PropertyType != propClient.PropertyType) return false;
            if (IsPropertyTakeClient(propSource.Name)) return false;
            return true;
        }

        public bool IsPropertyTakeSource(string nameSource)
        {
            // true when the name has a record in the source-to-clients map.
            if (m_mapTakeSource2Client.ContainsKey(nameSource)) return true; else return false;
        }

        public bool IsPropertyTakeClient(string nameClient)
        {
            if (m_mapTakeClient2Source.ContainsKey(nameClient)) return true; else return false;
        }
        /// <summary>
        /// Определить имя свойства-источника для указанного свойства-клиента.
        /// </summary>
        /// <param name="nameClient">имя свойства-клиента.</param>
        /// <returns>Имя свойства-источника.</returns>
        public string GetPropertyTakeSource(string nameClient)
        {
            // Returns the source name for a client, or an empty string when the name is not a
            // client.
            string sName = null;
            if (m_mapTakeClient2Source.TryGetValue(nameClient, out sName)) return sName;
            return string.Empty;
        }
        /// <summary>
        /// Может ли указанное свойство стать свойством-клиентом.
        /// </summary>
        /// <param name="propDescr">Описание динамического свойства.</param>
        /// <param name="listVolatileProps">Выдать содержимое списка изменчивых динамических свойств объекта.</param>
        /// <param name="listTakeSourceProps">Выдать содержимое списка возможных свойств-источников.</param>
        /// <returns>Запрошенное свойство может быть свойством-клиентом.</returns>
        public bool IsPropertyPossibleTaker(PropertyDescriptor propDescr, out List<McDynamicProperty> listVolatileProps,
            out List<McDynamicProperty> listTakeSourceProps)
        {
            // Finds the client among stored properties or, failing that, in the volatile list.
            // Read-only descriptors, types McSimpleTypeBox does not support, properties with a
            // converter and list-valued properties are rejected. Candidate sources are gathered
            // from stored properties except CustomName and from the volatile list; the result is
            // true when at least one was found.
            listVolatileProps = null;
            listTakeSourceProps = null;
            if (null == propDescr) return false;
            if (propDescr.IsReadOnly) return false;
            if (!McSimpleTypeBox.IsSupportedType(propDescr.PropertyType)) return false;
            McDynPropertyImpl2 propClient = null;
            if (!m_mapDynProperties.TryGetValue(propDescr.Name, out propClient))
            {
                if (null == listTakeSourceProps) listVolatileProps = MakeVolatileProperties();
                int nCountVol = listVolatileProps.Count;
                for (int n = 0; n < nCountVol; n++)
                {
                    if (listVolatileProps[n].Name == propDescr.Name)
                    {
                        propClient = listVolatileProps[n] as McDynPropertyImpl2;
                        break;
                    }
                }
            }
            if (null == propClient) return false;
            if (propClient.Converter != null || propClient.GetStandardValueType() == McDynamicProperty.StandardValueTypeEnum.List)
                return false;
            foreach (KeyValuePair<string, McDynPropertyImpl2> kvPair in m_mapDynProperties)
            {
                if (kvPair.Value.Name == "CustomName") continue;
                if (IsPropertyPossibleTakeSource(kvPair.Value, propClient))
                {
                    if (null == listTakeSourceProps) listTakeSourceProps = new List<McDynamicProperty>();
                    listTakeSourceProps.Add(kvPair.Value);
                }
            }
            // The volatile list is built here when the client was found in the stored table, so
            // listVolatileProps is set for the caller.
            if (null == listVolatileProps) listVolatileProps = MakeVolatileProperties();
            {
                int nCountVol = listVolatileProps.Count;
                for (int n = 0; n < nCountVol; n++)
                {
                    McDynamicProperty propSrcVol = listVolatileProps[n];
                    if (IsPropertyPossibleTakeSource(propSrcVol as McDynPropertyImpl2, propClient))
                    {
                        if (null == listTakeSourceProps) listTakeSourceProps = new List<McDynamicProperty>();
                        listTakeSourceProps.Add(propSrcVol);
                    }
                }
            }
            return (null != listTakeSourceProps);
        }
        /// <summary>
        /// Установить зависимость между динамическими свойствами по принципу источник-получатель(клиент).
        /// </summary>
        /// <param name="propClient">Динамическое свойство-клиент.</param>
        /// <param name="propSource">Динамическое свойство-источник.</param>
        /// <returns>Зависимость установлена.</returns>
        public bool MakeTakerProperty(McDynPropertyImpl2 propClient, McDynPropertyImpl2 propSource)
        {
            // Links a client to a source. A source seen for the first time gets a take record
            // holding its current value; the client is added to that record's names and mapped
            // back to the source. The client then gets a boxed copy of the source value, becomes
            // read-only and is marked Taker. TryModify is not called here.
            if (null == propClient || null == propSource) return false;
            object srcValue = propSource.GetValue();
            if (!m_mapTakeSource2Client.ContainsKey(propSource.Name))
            {
                m_mapTakeSource2Client[propSource.Name] = new McTakeClientData(srcValue);
            }
            m_mapTakeSource2Client[propSource.Name].ClientNames.Add(propClient.Name);
            m_mapTakeClient2Source[propClient.Name] = propSource.Name;
            propClient.SetValue(new McSimpleTypeBox(srcValue).GetBoxValue());
            propClient.SetReadOnly(true);
            propClient.Depend = McDynPropertyImpl2.DependTypes.Taker;
            return true;
        }
        /// <summary>
        /// Разорвать зависимость динамическоого свойства-клиента от источника.
        /// </summary>
        /// <param name="propClient">Динамическое свойство-клиент.</param>
        /// <returns>Операция разрыва прошла успешно.</returns>
        public bool OffTakerProperty(McDynPropertyImpl2 propClient)
        {
            // Releases a client from its source's client names and drops the source record with
            // its last client. E.g. source A with clients B and C: releasing B leaves A with C,
            // releasing C then removes A. The client becomes editable again and returns to
            // Internal if its name is in the internal set, otherwise to None.
            if (null == propClient) return false;
            string sSource = null;
            if (!m_mapTakeClient2Source.TryGetValue(propClient.Name, out sSource)) return false;
            if (m_mapTakeSource2Client.ContainsKey(sSource))
            {
                ICollection<string> hsetClient = m_mapTakeSource2Client[sSource].ClientNames;
                hsetClient.Remove(propClient.Name);
                if (hsetClient.Count == 0) m_mapTakeSource2Client.Remove(sSource);
            }
            m_mapTakeClient2Source.Remove(propClient.Name);
            propClient.SetReadOnly(false);
            if (IsInternalName(propClient.Name))
            {
                propClient.Depend = McDynPropertyImpl2.DependTypes.Internal;
            }
            else
            {
                propClient.Depend = McDynPropertyImpl2.DependTypes.None;
            }
            return true;
        }
        public bool IsPropertySyncColumn(string nameProp)
        {
            if (m_mapSyncColumn2Table.ContainsKey(nameProp)) return true; else return false;
        }
        /// <summary>
        /// Назначить объекту (из шаблона) соответствующий набор динамических свойств.
        /// </summary>
        /// <param name="listNewProperties">Список старт-описаний динамических свойств.</param>
        /// <param name="bMcSerial">Использовать сериализацию Pelvira.</param>
        /// <returns>Количество загруженных свойств.</returns>
        public virtual int SetNewProperties(List<McDynPropertyImpl2> listNewProperties, bool bMcSerial)
        {
            // Applies a template's property list and needs a non-empty list and an already
            // populated table, e.g. from InitNetCommonProperties. Non-internal properties are
            // removed first. Each loaded entry is then consumed into a field of the concrete type,
            // converted into an existing internal property, skipped as untemplated, added, or used
            // to overwrite an existing property's value. Returns the number counted as loaded.
            if (null == listNewProperties || null == m_mapDynProperties) return 0;
            if (0 == listNewProperties.Count || 0 == m_mapDynProperties.Count) return 0;
            if (!TryModify()) return 0;
            RemoveCustomProperties();
            // Network and id names from this set are not taken from templates; the check runs just
            // before AddProperty below.
            HashSet<string> hsetUntemplated = GetUntemplatedProperties();
            int count_of_load = 0;
            for (int i = 0; i < listNewProperties.Count; i++)
            {
                McDynPropertyImpl2 propLoad = listNewProperties[i];
                if (this is McEquipmentObj2)
                {
                    // Template graphics arrive as base64: with bMcSerial as host-serialized
                    // McGraphicsObj data, otherwise as a BinaryFormatter stream of
                    // List<EntityGeometry> read through CrazyBinder. A decoding error is logged
                    // and the entry is skipped without counting.
                    if (propLoad.Name == "TemplateGraphics" && propLoad.Value is string)
                    {
                        try
                        {
                            List<EntityGeometry> entityGraphics = null;
                            if (bMcSerial)
                            {
                                McGraphicsObj objGraphics = McEntity.DeserializeNewFromBase64String(propLoad.Value  as string) as McGraphicsObj;
                                if (null != objGraphics) entityGraphics = objGraphics.Graphics;
                            }
                            else
                            {
                                byte[] graphByte = Convert.FromBase64String(propLoad.Value as string);
                                BinaryFormatter binGraph = new BinaryFormatter();
                                binGraph.Binder = new CrazyBinder();
                                MemoryStream myStreamGraph = new MemoryStream(graphByte);
                                entityGraphics = (List<EntityGeometry>)binGraph.Deserialize(myStreamGraph);
                            }
                            if (null != entityGraphics)
                            {
                                (this as McEquipmentObj2).TemplateGraphics.Clear();
                                (this as McEquipmentObj2).TemplateGraphics = entityGraphics;
                                count_of_load++;
                            }
                        }
                        catch(Exception ex)
                        {
                            McContext.DebugOutputMessage(ex);
                        }
                        continue;
                    }
                    else if (propLoad.Name == "InsertPoint" && propLoad.Value is Point3d)
                    {
                        (this as McEquipmentObj2).InsertPoint = (Point3d)(propLoad.Value);
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "TemplateTrace" && propLoad.Value is long)
                    {
                        (this as McEquipmentObj2).TraceTemplateUId = (long)propLoad.Value;
                        // The trace template's name is looked up by UID in the trace template
                        // list; an unknown UID leaves the name unchanged but the entry still
                        // counts as loaded.
                        int iTraceDbType = DynPropTypes.DYNPROP_TRACE;
                        DbTypeTemplates templates;
                        if (Main.mapDbTemplates.TryGetValue(iTraceDbType, out templates))
                        {
                            int index = templates.ListTemplateUIDs.IndexOf((long)propLoad.Value);
                            if (index > -1)
                            {
                                (this as McEquipmentObj2).TraceTemplateName = templates.ListTemplateNames[index];
                            }
                        }
                        count_of_load++;
                        continue;
                    }
                }
                else if (this is McConnectorObj2)
                {
                    if (propLoad.Name == "TemplateGraphics" && propLoad.Value is string)
                    {
                        try
                        {
                            List<EntityGeometry> entityGraphics = null;
                            if (bMcSerial)
                            {
                                McGraphicsObj objGraphics = McEntity.DeserializeNewFromBase64String(propLoad.Value as string) as McGraphicsObj;
                                if (null != objGraphics) entityGraphics = objGraphics.Graphics;
                            }
                            else
                            {
                                byte[] graphByte = Convert.FromBase64String(propLoad.Value as string);
                                BinaryFormatter binGraph = new BinaryFormatter();
                                binGraph.Binder = new CrazyBinder();
                                MemoryStream myStreamGraph = new MemoryStream(graphByte);
                                entityGraphics = (List<EntityGeometry>)binGraph.Deserialize(myStreamGraph);
                            }
                            if (null != entityGraphics)
                            {
                                (this as McConnectorObj2).TemplateGraphics.Clear();
                                (this as McConnectorObj2).TemplateGraphics = entityGraphics;
                                count_of_load++;
                            }
                        }
                        catch (Exception ex)
                        {
                            McContext.DebugOutputMessage(ex);
                        }
                        continue;
                    }
                    else if (propLoad.Name == "InsertPoint" && propLoad.Value is Point3d)
                    {
                        (this as McConnectorObj2).InsertPoint = (Point3d)(propLoad.Value);
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "AssocParam" && propLoad.Value is double)
                    {
                        // McGeomParam is read, changed and assigned back, so the Param setter
                        // receives the updated association.
                        McGeomParam assocParam = (this as McConnectorObj2).Param;
                        assocParam.Param = (double)propLoad.Value;
                        (this as McConnectorObj2).Param = assocParam;
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "AssocGSMarker" && propLoad.Value is int)
                    {
                        McGeomParam assocParam = (this as McConnectorObj2).Param;
                        assocParam.GSMarker = (int)propLoad.Value;
                        (this as McConnectorObj2).Param = assocParam;
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "AssocData" && propLoad.Value is long)
                    {
                        McGeomParam assocParam = (this as McConnectorObj2).Param;
                        assocParam.Data = (long)propLoad.Value;
                        (this as McConnectorObj2).Param = assocParam;
                        
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "AssocFreeXAngle" && propLoad.Value is double)
                    {
                        (this as McConnectorObj2).AssocFreeXAngle = (double)propLoad.Value;
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "AssocFreeNAngle" && propLoad.Value is double)
                    {
                        (this as McConnectorObj2).AssocFreeNormalAngle = (double)propLoad.Value;
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "TemplateTrace" && propLoad.Value is long)
                    {
                        (this as McConnectorObj2).TraceTemplateUId = (long)propLoad.Value;
                        int iTraceDbType = DynPropTypes.DYNPROP_TRACE;
                        DbTypeTemplates templates;
                        if (Main.mapDbTemplates.TryGetValue(iTraceDbType, out templates))
                        {
                            int index = templates.ListTemplateUIDs.IndexOf((long)propLoad.Value);
                            if (index > -1)
                            {
                                (this as McConnectorObj2).TraceTemplateName = templates.ListTemplateNames[index];
                            }
                        }
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "TemplateUId" && propLoad.Value is long)
                    {
                        // Connectors read TemplateUId from a template because it is written for
                        // connectors embedded in a trace. The UID setter sets state bit 64; the
                        // name is then looked up in this class's template list, and setting
                        // TemplateName also renames the object.
                        TemplateUId = (long)propLoad.Value;
                        count_of_load++;
                        int typedb = GetDefaultClassFilter();
                        DbTypeTemplates templates;
                        if (!Main.mapDbTemplates.TryGetValue(typedb, out templates)) continue;
                        int index = templates.ListTemplateUIDs.IndexOf((long)propLoad.Value);
                        if (index <= -1) continue;
                        TemplateName = templates.ListTemplateNames[index];
                        continue;
                    }
                }
                else if (this is McTraceObj2)
                {
                    McTraceObj2 objTrace = this as McTraceObj2;
                    
                    // CustomLT: a number or LineTypes value selects a built-in linetype; a string
                    // selects External4Native and becomes the entity's linetype name. The entry is
                    // counted whatever its type.
                    if (propLoad.Name == "CustomLT")
                    {
                        if (propLoad.Value is int || propLoad.Value is LineTypes)
                        {
                            objTrace.Assist.Linetype = (LineTypes)(int)(propLoad.Value);
                        }
                        else if (propLoad.Value is string)
                        {
                            objTrace.Assist.Linetype = LineTypes.External4Native;
                            DbEntity.LineTypeName = (string)propLoad.Value;
                        }
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "OffsetStep" && propLoad.Value is double)
                    {
                        objTrace.OffsetStep = (double)propLoad.Value;
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name == "Directional" && propLoad.Value is bool)
                    {
                        objTrace.Directional = (bool)propLoad.Value;
                        count_of_load++;
                        continue;
                    }
                    else if (propLoad.Name.StartsWith("NLParam_"))
                    {
                        // NLParam_ entries update the matching linetype parameter. A value with
                        // the same TypeCode is assigned directly, alignment parameters are
                        // converted from their text, and other mismatches move on to the next
                        // parameter. The collection is assigned back to Assist.Parameters after a
                        // change, and the entry is counted only then.
                        LinetypeParameterTypes paramtype = objTrace.Assist.GetParamType(propLoad.Name);
                        LinetypeParameterCollection assistparams = objTrace.Assist.Parameters;
                        if (assistparams.Count > 0)
                        {
                            for (int i1 = 0; i1 < assistparams.Count; ++i1)
                            {
                                LinetypeParameter param = assistparams[i1];
                                if (param.typeParam == paramtype)
                                {
                                    TypeCode codeold = Type.GetTypeCode(param.Value.GetType());
                                    TypeCode codenew = Type.GetTypeCode(propLoad.Value.GetType());
                                    if (codeold == codenew)
                                    {
                                        param.Value = propLoad.Value;
                                    }
                                    else if (MeasureParameterTypes.HorzTextAlign == param.typeMeasure)
                                    {
                                        McHorzTextAlignTypeConverter conv = new McHorzTextAlignTypeConverter();
                                        param.Value = conv.ConvertFrom(null, CultureInfo.InvariantCulture, propLoad.Value);
                                    }
                                    else if (MeasureParameterTypes.VertTextAlign == param.typeMeasure)
                                    {
                                        McVertTextAlignTypeConverter conv = new McVertTextAlignTypeConverter();
                                        param.Value = conv.ConvertFrom(null, CultureInfo.InvariantCulture, propLoad.Value);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    count_of_load++;
                                    objTrace.Assist.Parameters = assistparams;
                                    break;
                                }
                            }
                        }
                        continue;
                    }
                }
                // Draw order is applied to ZOrder, and the entry still goes on to be added or
                // overwritten below.
                if( propLoad.Name == "SystemEditBox_order" && propLoad.Value is int)
                {
                    ZOrder = (int)(propLoad.Value);
                }
                // Internal properties stored as text, such as AttachToTrace written through its
                // converter, are parsed back into the existing property's type when its converter
                // accepts strings.
                if (propLoad.Value is string && McDynPropertyImpl2.DependTypes.Internal == propLoad.Depend)
                {   // преобразовать значение свойства из текстового описания
                    McDynPropertyImpl2 propOwn = GetProperty(propLoad.Name) as McDynPropertyImpl2;
                    if (null != propOwn && null != propOwn.Converter && propOwn.Converter.CanConvertFrom(typeof(string)))
                    {
                        propOwn.Value = propOwn.Converter.ConvertFrom(null, CultureInfo.InvariantCulture, propLoad.Value);
                        count_of_load++;
                        continue;
                    }
                }
                if (null != hsetUntemplated && hsetUntemplated.Contains(propLoad.Name)) continue;
                // AddProperty refuses existing names; the existing property then takes the loaded
                // value, and such overwrites are not counted.
                if (!AddProperty(propLoad))
                {
                    McDynPropertyImpl2 s_prop2 = GetProperty(propLoad.Name) as McDynPropertyImpl2;
                    if (null != s_prop2) s_prop2.Value = propLoad.Value;
                }
                else if (propLoad.Name.StartsWith("SystemComboBox_"))
                {
                    // Newly added SystemComboBox_ properties are pushed to the entity through
                    // OnSetNewPropertyValue.
                    OnSetNewPropertyValue(propLoad);	// переген. свойство слоя и тд
                    count_of_load++;
                }
                else
                    count_of_load++;
            }
            // After loading, ConnectType on connectors and equipment follows the trace template: a
            // different connect type recorded for that template replaces the property's value. The
            // property is locked when both a trace-template UID and a non-empty connect type are
            // present, and unlocked otherwise.
            McDynPropertyImpl2 connTypes = GetProperty("ConnectType") as McDynPropertyImpl2;
            if (null != connTypes)
            {
                if (this is McConnectorObj2 || this is McEquipmentObj2)
                {
                    string sConnType = Util.ObjectToString(connTypes.Value);
                    long uidTrace = 0;
                    if (this is McConnectorObj2) uidTrace = (this as McConnectorObj2).TraceTemplateUId;
                    else if (this is McEquipmentObj2) uidTrace = (this as McEquipmentObj2).TraceTemplateUId;

                    if (uidTrace != 0)
                    {
                        DbTypeTemplates tpts = null;
                        if (Main.mapDbTemplates.TryGetValue(DynPropTypes.DYNPROP_TRACE, out tpts))
                        {
                            int nIdx = tpts.ListTemplateUIDs.IndexOf(uidTrace);
                            if (nIdx > -1)
                            {
                                string sCT = tpts.ListConnectTypes[nIdx];
                                if (sCT != sConnType)
                                {
                                    connTypes.Value = sConnType = sCT;
                                }
                            }
                        }
                    }
                    connTypes.SetReadOnly(sConnType != string.Empty && uidTrace != 0);
                }
            }
            return count_of_load;
        }
        /// <summary>
        /// Names excluded from template XML and from SetNewProperties; a new set is returned on
        /// each call, so callers may modify it.
        /// </summary>
        public virtual HashSet<string> GetUntemplatedProperties()
        {
            return new HashSet<string>() {
                "Network",
                "NetNetId",
                "ObjNetId",
                "ObjID"
            };
        }
        /// <summary>
        /// Обновить в объекте чертежа только сами эти параметры.
        /// </summary>
        /// <param name="propSeted">Установленное динамическое свойство.</param>
	    /// <returns>Свойство обработано.</returns>
        public bool UpdateEntityProperty(McDynPropertyImpl2 propSeted)
        {
            // Pushes a system property's value into the drawing entity: layer and linetype as
            // text, colour as System.Drawing.Color, lineweight and draw order as int. Other value
            // types make the casts throw. Returns false for other names, which lets
            // OnSetNewPropertyValue handle them.
            if (propSeted.Name == "SystemComboBox_layer")
            {
                DbEntity.Layer = Util.ObjectToString(propSeted.Value);
            }
            else if (propSeted.Name == "SystemComboBox_color")
            {
                DbEntity.Color = (System.Drawing.Color)propSeted.Value;
            }
            else if (propSeted.Name == "SystemComboBox_lineweight")
            {
                DbEntity.LineWeight = (int)propSeted.Value;
            }
            else if (propSeted.Name == "SystemComboBox_linetype")
            {
                DbEntity.LineTypeName =  Util.ObjectToString(propSeted.Value);
            }
            else if (propSeted.Name == "SystemEditBox_order")
            {
                ZOrder = (int)propSeted.Value;
            }
            else
                return false;
            return true;
        }
        /// <summary>
        /// Reacts to a property edit. Entity-backed properties are applied directly. TemplateCmd
        /// switches template by name: UID 0 (the empty template) clears binding, graphics, custom
        /// and system properties, take data and children. Another UID loads that template; a
        /// top-level object then saves it as last used, rebuilds sub-objects and moves to the
        /// profiled layer when in a document. A name not in the list changes nothing.
        /// </summary>
        public virtual void OnSetNewPropertyValue(McDynPropertyImpl2 propSeted)
        {
            if (!UpdateEntityProperty(propSeted))
            {
                if (propSeted.Name == "TemplateCmd")
                {
                    DbTypeTemplates templates;
                    if (Main.mapDbTemplates.TryGetValue(GetDefaultClassFilter(), out templates))
                    {
                        int index = templates.ListTemplateNames.IndexOf((string)propSeted.Value);
                        if (index > -1)
                        {
                            Int64 uid = templates.ListTemplateUIDs[index];
                            if (uid == 0L)
                            {
                                TemplateUId = 0L;
                                TemplateName = string.Empty;
                                if (this is McConnectorObj2)
                                {
                                    (this as McConnectorObj2).TemplateGraphics = new List<EntityGeometry>();
                                }
                                else if (this is McEquipmentObj2)
                                {
                                    (this as McEquipmentObj2).TemplateGraphics = new List<EntityGeometry>();
                                }
                                RemoveCustomProperties();
                                RemoveSystemProperties();
                                ClearTakeData();
                                EraseChildrenDynPropObjects();
                            }
                            else
                            {
                                // A null element makes LoadFromXmlTemplate return false, and the
                                // follow-up steps are skipped.
                                Element element = new Connection().GetElement(uid);
                                if (LoadFromXmlTemplate(element))
                                {
                                    if (this.DbEntity.ParentId.IsNull)
                                    {
                                        RegSaveTemplateAsLast();
                                        RebuildSubObjects();

                                        string layerCurrent = DbEntity.Layer;
                                        // The layer changes only when the profiled name differs
                                        // and the entity belongs to a document.
                                        string layerNew = McParamManager.GetProfiledLayerName(layerCurrent);
                                        if (0 != layerCurrent.CompareTo(layerNew))
                                        {
                                            if (!DbEntity.DocumentID.IsNull)
                                            {
                                                DbEntity.Layer = layerNew;
                                            }
                                        }
                                    }
                                }
                            }
                            // Runs after either branch once the name was found in the list.
                            McObjectManager.UpdateAll();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Тип объекта по умолчанию для фильтра.
        /// </summary>
        public virtual int GetDefaultClassFilter()
        {
            // Data-type key used to look up this class's template list in Main.mapDbTemplates; the
            // base returns 0.
            return 0;
        }
        /// <summary>
        /// Формировать фильтр типов объектов.
        /// </summary>
        /// <returns>Фильтр - список ID типов объектов</returns>
        public virtual List<int> GetClassFilterList()
        {
            // Filter passed to the element browse dialog; the base returns null.
            return null;
        }
        /// <summary>
        /// Обновить идентификаторы сети и объекта состояния
        /// </summary>
        /// <returns>Обновлены.</returns>
        public bool UpdateNetIDs()
        {
            // Takes the network id and a free object id from the active physical manager. For
            // child objects the id is increased until it is not among the child temporary ids and
            // then reserved, e.g. a free id 40 with 40 and 41 reserved yields 42. Returns true
            // when both ids are non-zero.
            if (!TryModify()) return false;
            McPhysLevelManager manager = Main.NetSwitcher.ActiveManager.MgrPhys;
            m_NetNetId = manager.GetNetId();
            m_ObjectNetId = manager.GetFreeObjectId();
            if (!DbEntity.ParentId.IsNull)
            {   // в трассе нумеруются временные ID дочерних объектов (игнорировать неактивные трассы)
                while (manager.IsExistChildTempId(m_ObjectNetId))
                {
                    m_ObjectNetId++;
                }
                manager.AddChildTempId(m_ObjectNetId);
            }
            return ((0 != m_NetNetId) && (0 != m_ObjectNetId));
        }
        /// <summary>
        /// Prepares a newly placed object: assigns ids, loads a template unless InsertAsIs is set,
        /// then copies the object id into CustomId. A zero TemplateUId uses the last template saved
        /// in the registry, else index 1 of the class's template list when it has more than one
        /// entry; a non-zero UID reloads that template. Returns true even when nothing was loaded.
        /// </summary>
        public bool OnPlaceStart()
        {
            UpdateNetIDs();
            if (!InsertAsIs)
            {
                Element elemTemplate = null;
                if (0L == TemplateUId)
                {	// запрошен новый эекземпляр (последний или новый, определённый по умолчанию)
                    elemTemplate = GetRegistryLastTemplate();
                    if (null == elemTemplate)
                    {
                        DbTypeTemplates templates;
                        if (Main.mapDbTemplates.TryGetValue(GetDefaultClassFilter(), out templates)
                            && templates.ListTemplateUIDs.Count > 1)
                        {   // первый в списке шаблонов (второй после пустого) - по умочанию
                            long uid = templates.ListTemplateUIDs[1];
                            elemTemplate = new Connection().GetElement(uid);
                        }
                    }
                }
                else
                {	// ID шаблона не нулевой (копирование или вставка) - по-существу замена варианта
                    elemTemplate = new Connection().GetElement(TemplateUId);
                }
                // LoadFromXmlTemplate returns false for a null element, so placing without any
                // template keeps the current properties.
                LoadFromXmlTemplate(elemTemplate);
            }
            CustomId = ObjNetId;
            return true;
        }
        /// <summary>
        /// Сохранить объект как элемент хранилища данных.
        /// </summary>
        /// <param name="connection">Интерфейс к хранилищу.</param>
        /// <param name="elemTemplate">Элемент как описание объекта.</param>
        /// <param name="bSaveFolderPathRegistry">Сохранить путь к группе.</param>
        /// <returns>Объект сохранён как шаблон.</returns>
        public virtual bool Save2Element(Connection connection, Element elemTemplate, bool bSaveFolderPathRegistry)
        {
            // Writes the object as a template into a database element; the element must be
            // editable and checked out. Null-id markers whose element no longer exists are dropped
            // first. The XML passes through a temporary file into the element's "Template"
            // document, created if missing. The element is renamed, the object rebound to it, info
            // and preview set, and the folder path optionally saved in the registry.
            if (null == elemTemplate || connection == null) return false;
            if (!elemTemplate.IsEditable()) return false;
            if (!elemTemplate.CheckOut()) return false;
            // почистить закладки по нереференсным объектам
            List<long> removeUids = new List<long>();
            foreach (KeyValuePair<long, McObjectId> bookmark in m_mapMarkers)
            {
                if (bookmark.Value.IsNull)
                {
                    Element elemBookmark = connection.GetElement(bookmark.Key);
                    if (null == elemBookmark) removeUids.Add(bookmark.Key);
                }
            }
            if (removeUids.Count > 0)
            {
                foreach (long uidBookmark in removeUids) m_mapMarkers.Remove(uidBookmark);
            }
            bool bRetCheckIn = false;
            try
            {
                // A null XML document is turned into an exception so the common catch logs it and
                // the method returns false.
                XmlDocument xmlTemplate = _CreateTemplateXml();
                if (null == xmlTemplate) throw (new Exception());

                string sContentTemplateDoc = string.Empty;

                string sPathTempTemplateXml = System.IO.Path.GetTempFileName();

                xmlTemplate.Save(sPathTempTemplateXml);

                // Reading the file back keeps the XML declaration as Save wrote it; if reading
                // fails, InnerXml is used instead.
                try
                {
                    using (StreamReader sr = new StreamReader(sPathTempTemplateXml)) sContentTemplateDoc = sr.ReadToEnd();
                }
                catch(System.Exception Exc)
                {
                    McContext.DebugOutputMessage(Exc);
                    sContentTemplateDoc = xmlTemplate.InnerXml;
                }
                File.Delete(sPathTempTemplateXml);
                xmlTemplate = null;
                Document doc = _SelectTemplateDocument(elemTemplate);
                if (null == doc)
                {
                    doc = elemTemplate.CreateDocument("Template",Document.DocType.dtApplicationType);
                }
                if (null == doc) throw (new Exception());
                doc.Text = sContentTemplateDoc;
                doc.Update();
                // An empty template name leaves the element's name as it is.
                if (elemTemplate.Name != m_sTemplateName && m_sTemplateName != string.Empty)
                {
                    elemTemplate.Name = m_sTemplateName;
                }

                // Binds this object to the element, which sets TemplateUId and TemplateName and,
                // through the name setter, updates CustomName.
                OnBindTemplateCompleted(elemTemplate);

                new DbBrowserTemplatePlacer().SetElementInfo(elemTemplate);

                McPainter painter = new McPainter();
                if (null != painter)
                {
                    painter.AddObject(ID);
                    McCxImage image = painter.GetImage();
                    // A preview is set only when the painter produced an image.
                    if (image != null) elemTemplate.SetPreview(image);
                    painter.RemoveAll(); painter.Dispose();
                }

                elemTemplate.Update();

                if (bSaveFolderPathRegistry)
                {   // сохраняем путь
                    try
                    {   // запишем путь в реестр для этого элемента/отрисовщика
                        Microsoft.Win32.RegistryKey regKey = Main.RegGetModuleKey(true);
                        string sFolderPath = connection.GetFullPath(elemTemplate.FolderID);
                        Main.RegPutKeyValue(regKey, GetRegFolderKeyName(), sFolderPath);
                        Main.RegCloseKey(regKey);
                    }
                    catch (System.Exception Exc) { McContext.DebugOutputMessage(Exc); }
                }
                bRetCheckIn = true;
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            // Check-in runs whether or not saving succeeded, except for the manager role, whose
            // element stays checked out.
            if (connection.GetUserRole() != Connection.UserRoleType.urManager)
                elemTemplate.CheckIn();
            return bRetCheckIn;
        }
        /// <summary>
        /// Удалить подчинённые объекты.
        /// </summary>
        /// <returns>Количество удалённых объектов.</returns>
        public virtual int EraseChildrenDynPropObjects()
        {
            // Erases or detaches McDynPropObject2 children. Each releases its child temporary id,
            // then is erased when it belongs to a document or only removed from its container
            // otherwise. Returns how many were handled; children of other types are left in place.
            List<McObjectId> listChildren = this.DbEntity.ChildrenIds;
            int eraseCount = 0;
            foreach (McObjectId id in listChildren)
            {
                McDynPropObject2 obj = id.GetObject() as McDynPropObject2;
                if (null != obj)
                {
                    Main.NetSwitcher.ActiveManager.MgrPhys.RemoveChildTempId(obj.ObjNetId);
                    if (!obj.DbEntity.DocumentID.IsNull)
                    {
                        McObjectManager.Erase(id);
                    }
                    else
                    {
                        McObjectManager.RemoveFromContainer(id);
                    }
                    eraseCount++;
                }
            }
            return eraseCount;
        }
        /// <summary>
        /// Прочитать объект из файла XML.
        /// </summary>
        /// <param name="elemTemplate">Элемент как описание объекта.</param>
        /// <returns>Прочитан.</returns>
        public virtual bool LoadFromXmlTemplate(Element elemTemplate)
        {
            // Loads a template element of this object's data type. Existing children are erased
            // before the XML is parsed, so a later failure leaves the object without them. Nested
            // Template nodes accept connector class names only; each becomes a McConnectorObj2 in
            // the container, parented to and associated with this object, with its own ids. The
            // template binding is set at the end, after _ReadTemplateXml has cleared it.
            if (null == elemTemplate) return false;
            int dbTypeElem = elemTemplate.DataType;
            if (IsCoincidentDataType(dbTypeElem))
            {   // должны удовлетворять данному фильтру
                EraseChildrenDynPropObjects();
            }
            else
            {
                return false;
            }
            try
            {
                Document docTemplate = _SelectTemplateDocument(elemTemplate);
                if (null == docTemplate) throw (new Exception());
                XmlDocument doc_xml = new XmlDocument();
                doc_xml.Load(new StringReader(docTemplate.Text));
                XmlNode xRoot = doc_xml.SelectSingleNode("root");

                XmlNode nodeVersion = xRoot.Attributes.GetNamedItem("version");
                if (null == nodeVersion) throw (new Exception());
                // The root version decides how embedded graphics are decoded; see _MajorXml.
                bool bMcSerial = (nodeVersion.Value == "2.1");

                XmlNode xTemplate = xRoot.SelectSingleNode("Templates").SelectSingleNode("Template");
                // The main template counts as failed when it yields no properties.
                if (0 == _ReadTemplateXml(xTemplate, false, bMcSerial)) throw (new Exception());
                XmlNodeList xChildren = xTemplate.SelectNodes("Template");
                if (null != xChildren)
                {
                    foreach (XmlNode xChild in xChildren)
                    {
                        XmlNode nodeClass = xChild.Attributes.GetNamedItem("object");
                        if (null == nodeClass)
                        {
                            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(),
                                "Absent attribute <{0}>!", "object"), McContext.DebugMessageTypeEnum.message_Warning);
                            continue;
                        }
                        McDynPropObject2 objChild = null;
                        string spathChild = nodeClass.Value;
                        // Both the current and the older connector class names create a
                        // McConnectorObj2.
                        if (spathChild == typeof(McConnectorObj2).ToString())
                        {
                            objChild = new McConnectorObj2();
                        }
                        else if (spathChild == typeof(McConnectorObj).ToString())
                        {
                            objChild = new McConnectorObj2();
                        }
                        if (null == objChild)
                        {
                            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(),
                                " Unsupported object's type <{0}>", spathChild), McContext.DebugMessageTypeEnum.message_Warning);
                        }
                        else if (0 < objChild._ReadTemplateXml(xChild, true, bMcSerial))
                        {
                            McPhysLevelManager phys_manager = Main.NetSwitcher.ActiveManager.MgrPhys;
                            // A free id is reserved before the child gets its ids; UpdateNetIDs
                            // below then picks an id not in the reserved set, and that id is
                            // reserved as well.
                            phys_manager.AddChildTempId(phys_manager.GetFreeObjectId());
                            McObjectManager.Add2Container(objChild);
                            // If the parent id stays null, this object is not yet in a container;
                            // it is added and the parent is set again.
                            objChild.DbEntity.ParentId = ID;
                            if (objChild.DbEntity.ParentId.IsNull)
                            {
                                McObjectManager.Add2Container(this);
                                objChild.DbEntity.ParentId = ID;
                            }
                            if (objChild is McConnectorObj2)
                            {
                                McConnectorObj2 connObj = (objChild as McConnectorObj2);
                                McGeomParam assocParam = connObj.Param;
                                // The connector's association is pointed at this object so it
                                // refers to the new parent.
                                if (assocParam.ID != ID)
                                {
                                    assocParam.ID = ID;
                                    connObj.Param = assocParam;
                                }
                            }
                            objChild.UpdateNetIDs();
                            objChild.CustomId = objChild.ObjNetId;
                            phys_manager.AddChildTempId(objChild.ObjNetId);
                        }
                    }
                }
                OnBindTemplateCompleted(elemTemplate);
                return true;
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            return false;
        }
        /// <summary>
        /// Прочитать объект из файла XML.
        /// </summary>
        /// <param name="bShowMessage">Разрешить вывод сообщений.</param>
        /// <returns>Прочитать объект из файла XML...</returns>
        public virtual bool LoadFromXmlTemplate(ref bool bShowMessage)
        {
            // Asks the user to pick a template element filtered by GetClassFilterList.
            // bShowMessage becomes false only when nothing was picked, so the caller can stay
            // silent on cancel; other failures leave it true.
            bShowMessage = true;
            try
            {
                Element elemTemplate = _SelectExistedTemplateElement(this.GetClassFilterList());
                if (null == elemTemplate) { bShowMessage = false; throw (new Exception()); }
                if (!LoadFromXmlTemplate(elemTemplate)) throw (new Exception());
                return true;
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            return false;
        }
        /// <summary>
        /// Запомнить в объекте идентификатор и имя шаблона.
        /// </summary>
        /// <param name="elemTemplate">Подключенный к общей базе данных файл-шаблон.</param>
        protected bool OnBindTemplateCompleted(Element elemTemplate)
        {
            // Stores the element's ID and name as the bound template; the name setter also updates
            // CustomName.
            if (null == elemTemplate) return false;
            TemplateUId = elemTemplate.ID;
            TemplateName = elemTemplate.Name;
            return true;
        }
        /// <summary>
        /// true when the data-type code matches this object's concrete type.
        /// </summary>
        public bool IsCoincidentDataType(int DbType)
        {
            if (this is McConnectorObj2 && DbType == DynPropTypes.DYNPROP_CONNECTOR ||
                this is McTraceObj2 && DbType == DynPropTypes.DYNPROP_TRACE ||
                this is McEquipmentObj2 && DbType == DynPropTypes.DYNPROP_EQUIPMENT)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Подготовить XML-элемент как описатель шаблона объекта.
        /// </summary>
        /// <param name="xDoc">Богатый XML-документ.</param>
        /// <returns>Подготовленный XML-элемент.</returns>
        protected XmlNode _CreateTemplateNode(XmlDocument xDoc)
        {
            // Builds one <Template object="type name"> node. Values kept in fields rather than in
            // the property table are wrapped as extra Internal properties, or Taker ones when
            // registered as take clients. Properties are then written in tag order, grouped by
            // category, and marker UIDs follow under <Markers>. Returns null if any step throws.
            try
            {
                XmlNode xTemplate = xDoc.CreateElement("Template");
                XTool.AddCreateAttribute(xTemplate, "object", base.GetType().ToString());

                HashSet<string> hsetUntemplated = GetUntemplatedProperties();

                string objParams = Properties.Resources.IDS_OBJECT_PARAMETERS;
                List<McDynPropertyImpl2> listCustomProps = new List<McDynPropertyImpl2>();

                if (this is McEquipmentObj2)
                {
                    McEquipmentObj2 objEqui = this as McEquipmentObj2;
                    List<EntityGeometry> graph = objEqui.TemplateGraphics;
                    // Graphics and insert point are written together, and only when the first
                    // geometry's GSMarker is positive.
                    if (graph.Count > 0 && graph[0].GSMarker>0) // исключить *UNNAMED с маркером 0
                    {
                        string graphContent = new McGraphicsObj() { Graphics = graph}.SerializeToBase64String();
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "TemplateGraphics", "TemplateGraphics", graphContent));
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "InsertPoint", "InsertPoint", objEqui.InsertPoint));
                    }
                    listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "TemplateTrace", Properties.Resources.IDS_TRACE_TEMPLATE, objEqui.TraceTemplateUId));
                    McDynPropertyImpl2 propAttach = this.GetProperty("AttachToTrace") as McDynPropertyImpl2;
                    if(null != propAttach)
                    {
                        // AttachToTrace is stored as converter text, which SetNewProperties
                        // converts back through the same property's converter.
                        object oAttach = propAttach.Converter.ConvertTo(null, CultureInfo.InvariantCulture, propAttach.Value, typeof(string))  ;
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AttachToTrace", Properties.Resources.IDS_ATTACHMENT_TO_TRACE, oAttach));
                    }
                }
                else if (this is McConnectorObj2)
                {
                    McConnectorObj2 objConn = this as McConnectorObj2;
                    List<EntityGeometry> graph = objConn.TemplateGraphics;
                    if (graph.Count > 0 && graph[0].GSMarker > 0) // исключить *UNNAMED с маркером 0
                    {
                        string graphContent = new McGraphicsObj() { Graphics = graph }.SerializeToBase64String();
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "TemplateGraphics", "TemplateGraphics", graphContent));
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "InsertPoint", "InsertPoint", objConn.InsertPoint));
                    }
                    // Association values are written only when Param is set; free angles only when
                    // there is no association data and Util.FNE(0, angle, 0.0001) holds.
                    if (!objConn.Param.IsNull)
                    {
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AssocParam", "AssocParam", objConn.Param.Param));
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AssocGSMarker", "AssocGSMarker", objConn.Param.GSMarker));
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AssocData", "AssocData", objConn.Param.Data));
                        if (objConn.Param.Data == 0L)
                        {
                            if (Util.FNE(0.0d, objConn.AssocFreeXAngle, 0.0001))
                            { listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AssocFreeXAngle", "AssocFreeXAngle", objConn.AssocFreeXAngle)); }
                            if (Util.FNE(0.0d, objConn.AssocFreeNormalAngle, 0.0001))
                            { listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AssocFreeNAngle", "AssocFreeNAngle", objConn.AssocFreeNormalAngle)); }
                        }
                    }
                    listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "TemplateTrace", Properties.Resources.IDS_TRACE_TEMPLATE, objConn.TraceTemplateUId));
                    // Top-level connectors write AttachToTrace instead, and _ReadTemplateXml skips
                    // TemplateUId for top-level reads.
                    if (!DbEntity.ParentId.IsNull)
                    {   // внедрённый в трассу объект (ID проставляется при ReadTemplateXml после создания объекта)
                        listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "TemplateUId", "TemplateUId", objConn.TemplateUId));
                    }
                    else
                    {
                        McDynPropertyImpl2 propAttach = this.GetProperty("AttachToTrace") as McDynPropertyImpl2;
                        if (null != propAttach)
                        {
                            object oAttach = propAttach.Converter.ConvertTo(null, CultureInfo.InvariantCulture, propAttach.Value, typeof(string));
                            listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "AttachToTrace", Properties.Resources.IDS_ATTACHMENT_TO_TRACE, oAttach));
                        }
                    }
                }
                else if (this is McTraceObj2)
                {
                    McTraceObj2 objTrace = this as McTraceObj2;
                    // A built-in linetype is written as its int value; External4Native writes the
                    // entity's linetype name so the template carries the external name.
                    LineTypes ltDyn = objTrace.Assist.Linetype;
                    object oLinetype = (int)ltDyn;
                    if (LineTypes.External4Native == ltDyn)
                    {
                        oLinetype = DbEntity.LineTypeName;
                    }
                    McDynPropertyImpl2 propLinetype = new McDynPropertyImpl2(this, objParams, "CustomLT",
                          Properties.Resources.IDS_LINETYPE, oLinetype, false, new List<string>().ToArray());
                    propLinetype.IsFixedList = true;
                    listCustomProps.Add(propLinetype);
                    LinetypeParameterCollection parms = objTrace.Assist.Parameters;
                    if (parms.Count > 0)
                    {
                        string paramsCategory = Properties.Resources.IDS_LINETYPE_PARAMETERS;
                        for (int i = 0; i < parms.Count; ++i)
                        {
                            LinetypeParameter param = parms[i];
                            string nameParam = objTrace.Assist.GetParamSystemName(param.typeParam);
                            string nameUser = objTrace.Assist.GetParamLocalName(param.typeParam);
                            // Linetype parameters go under the linetype-parameters category with
                            // the same conversions GetVolatileValue shows: distances divided by
                            // DScale, alignments as text.
                            McDynPropertyImpl2 propParam = new McDynPropertyImpl2(this, paramsCategory,
                                nameParam, nameUser, param.Value, false);

                            switch (param.typeMeasure)
                            {
                                case MeasureParameterTypes.HorzTextAlign:
                                    propParam.Value = new McHorzTextAlignTypeConverter().ConvertTo(null, CultureInfo.InvariantCulture, param.Value, typeof(string));
                                    break;
                                case MeasureParameterTypes.Distance:
                                    propParam.Value = (double)propParam.Value / DbEntity.DScale;
                                    break;
                                case MeasureParameterTypes.VertTextAlign:
                                    propParam.Value = new McVertTextAlignTypeConverter().ConvertTo(null, CultureInfo.InvariantCulture, param.Value, typeof(string));
                                    break;
                                default:
                                    break;
                            }
                            propParam.Depend = McDynPropertyImpl2.DependTypes.Internal;

                            listCustomProps.Add(propParam);
                        }
                    }
                    listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "OffsetStep",
                        "OffsetStep", objTrace.OffsetStep));
                    listCustomProps.Add(new McDynPropertyImpl2(this, objParams, "Directional",
                        "Directional", objTrace.Directional));
                }
                // Extra properties are marked Internal, or Taker when a take link names them as
                // client.
                foreach (McDynPropertyImpl2 prop in listCustomProps)
                {
                    prop.Depend = McDynPropertyImpl2.DependTypes.Internal;
                    if (IsPropertyTakeClient(prop.Name))
                    {
                        prop.Depend = McDynPropertyImpl2.DependTypes.Taker;
                    }
                }

                List<McDynPropertyImpl2> listAll = m_mapDynProperties.Values.ToList<McDynPropertyImpl2>();
                // Sorting by tag brings each category block together, since a new <group> starts
                // whenever the category differs from the previous property's; a category appearing
                // in two separate runs yields two groups of the same name.
                listAll.Sort(ComparePropertiesByTag);
                string sGroupLast = string.Empty;
                XmlNode pXmlGroup = null;
                int nCurrent = -1; int nCount = listAll.Count;
                while (++nCurrent < nCount)
                {
                    McDynPropertyImpl2 prop = listAll[nCurrent];
                    string sThisGroup = prop.Category;
                    if (sThisGroup != sGroupLast || null == pXmlGroup)
                    {
                        if (null != pXmlGroup) { xTemplate.AppendChild(pXmlGroup); pXmlGroup = null; }
                        pXmlGroup = xDoc.CreateElement("group");
                        XTool.AddCreateAttribute(pXmlGroup, "userName", sThisGroup);
                        sGroupLast = sThisGroup;
                    }
                    // The extra properties are emitted once, at the start of the first
                    // object-parameters group, and the list is then dropped; without a stored
                    // property of that category they are not written.
                    if (objParams == sThisGroup && null != listCustomProps)
                    {
                        foreach (McDynPropertyImpl2 customProp in listCustomProps)
                        {
                            XmlNode xCustomProp = _CreatePropertyNode(xDoc, customProp);
                            if (null != xCustomProp) pXmlGroup.AppendChild(xCustomProp);
                        }
                        listCustomProps.Clear(); listCustomProps = null;
                    }
                    // Untemplated names are skipped after their group has been opened, so a group
                    // can hold only extra properties or nothing.
                    if (null != hsetUntemplated && hsetUntemplated.Contains(prop.Name)) continue;
                    XmlNode xProp = _CreatePropertyNode(xDoc, prop);
                    if (null != xProp) pXmlGroup.AppendChild(xProp);
                }
                xTemplate.AppendChild(pXmlGroup); pXmlGroup = null;
                try
                {   // blockmarkers
                    XmlNode xMarkers = xDoc.CreateElement("Markers");
                    foreach (long markerUID in Markers.Keys)
                    {
                        XmlNode xMarker = xDoc.CreateElement("Marker");
                        // Marker UIDs are written as hex without prefix, e.g. 255 as "FF";
                        // _ReadTemplateXml parses them with AllowHexSpecifier.
                        xMarker.InnerText = string.Format(McContext.GetCulture(), "{0:X}", markerUID);
                        xMarkers.AppendChild(xMarker);
                    }
                    xTemplate.AppendChild(xMarkers);
                }
                catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                return xTemplate;
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            return null;
        }

        /// <summary>
        /// Создать XML-элемент, описывающий свойство.
        /// </summary>
        /// <param name="xDoc">Богатый XML-документ.</param>
        /// <param name="prop">Свойство, которое записать в элемент XML.</param>
        /// <returns>Созданный XML-элемент.</returns>
        protected XmlNode _CreatePropertyNode(XmlDocument xDoc, McDynPropertyImpl2 prop)
        {
            // Writes one <prop> with sysName, userName, ctrlType, dataType, value and depend
            // attributes and, where they apply, takeSource, readonly, limits, measure data, list
            // flags and a ListItems child. The ctrlType and dataType texts are the keys
            // _ReadTemplateXml switches on.
            if (null == xDoc || null == prop) return null;
            try
            {
                XmlNode xProp = xDoc.CreateElement("prop");
                XTool.AddCreateAttribute(xProp, "sysName", prop.Name);
                XTool.AddCreateAttribute(xProp, "userName", prop.DisplayName);

                string ctrlType = string.Empty;
                // Control type by precedence: SystemComboBox_ names, then any list (ComboBox),
                // bool (CheckBox), numbers and strings (EditBox), ids and geometry (StaticBox);
                // other types become "unknown".
                if (prop.Name.StartsWith("SystemComboBox_"))
                {
                    ctrlType = "SystemComboBox";
                }
                else if (null != prop.SubValuesList)
                {
                    ctrlType = "ComboBox";
                }
                else if (prop.Value is bool)
                {
                    ctrlType = "CheckBox";
                }
                else if (prop.Value is int || prop.Value is uint || prop.Value is long || prop.Value is ulong
                    || prop.Value is double || prop.Value is string)
                {
                    ctrlType = "EditBox";
                }
                else if (prop.Value is Guid || prop.Value is McObjectId || prop.Value is Pelvira.Geometry.Point3d || prop.Value is Pelvira.Geometry.Vector3d)
                {   // нередактируемый тип
                    ctrlType = "StaticBox";
                }
                else
                {
                    ctrlType = "unknown";
                }

                XTool.AddCreateAttribute(xProp, "ctrlType", ctrlType);

                string dataType = string.Empty;
                // System combos take their data type from the name suffix, others from the value's
                // runtime type, with uint, long and ulong written as "uint", "int64" and "uint64".
                if ("SystemComboBox" == ctrlType)
                {
                    if (prop.Name.EndsWith("layer"))
                    {
                        dataType = "layer";
                    }
                    else if (prop.Name.EndsWith("color"))
                    {
                        dataType = "color";
                    }
                    else if (prop.Name.EndsWith("lineweight"))
                    {
                        dataType = "lineweight";
                    }
                    else if (prop.Name.EndsWith("linetype"))
                    {
                        dataType = "linetype";
                    }
                }
                else if (prop.Value is bool)
                {
                    dataType = "bool";
                }
                else if (prop.Value is string)
                {
                    dataType = "string";
                }
                else if (prop.Value is double)
                {
                    dataType = "real";
                }
                else if (prop.Value is int)
                {
                    dataType = "int";
                }
                else if (prop.Value is uint)
                {
                    dataType = "uint";
                }
                else if (prop.Value is long)
                {
                    dataType = "int64";
                }
                else if (prop.Value is ulong)
                {
                    dataType = "uint64";
                }
                else if (prop.Value is Guid || prop.Value is McObjectId)
                {
                    dataType = "guid";
                }
                else if (prop.Value is Pelvira.Geometry.Point3d)
                {
                    dataType = "point3d";
                }
                else if (prop.Value is Pelvira.Geometry.Vector3d)
                {
                    dataType = "vector3d";
                }
                else
                {
                    dataType = "unknown";
                }

                XTool.AddCreateAttribute(xProp, "dataType", dataType);

                if ("SystemComboBox" == ctrlType)
                {
                    string sPropValue = Util.ObjectToString(prop.Value);
                    // Colours are written as ByLayer, ByBlock, ByObject or RGB text, e.g. pure red
                    // as "RGB(255,0,0)"; XTool.MakeColorValue parses this text when reading.
                    if (prop.Name.EndsWith("color"))
                    {
                        Color colorValue = (Color)prop.Value;
                        if (Constants.Colors.ByLayer == colorValue)
                        {
                            sPropValue = "ByLayer";
                        }
                        else if (Constants.Colors.ByBlock == colorValue)
                        {
                            sPropValue = "ByBlock";
                        }
                        else if (Constants.Colors.ByObject == colorValue)
                        {
                            sPropValue = "ByObject";
                        }
                        else
                        {
                            sPropValue = string.Format(McContext.GetCulture(),
                                "RGB({0},{1},{2})", colorValue.R, colorValue.G, colorValue.B);
                        }
                    }
                    else if (prop.Name.EndsWith("lineweight"))
                    {
                        // Lineweights other than the three special values keep the
                        // Util.ObjectToString text set above.
                        int lwValue = (int)prop.Value;
                        if (Constants.LineWeights.ByLayer == lwValue)
                        {
                            sPropValue = "ByLayer";
                        }
                        else if (Constants.LineWeights.ByBlock == lwValue)
                        {
                            sPropValue = "ByBlock";
                        }
                        else if (Constants.LineWeights.ByObject == lwValue)
                        {
                            sPropValue = "ByObject";
                        }
                    }
                    XTool.AddCreateAttribute(xProp, "value", sPropValue);
                }
                else
                {
                    XTool.AddCreateAttribute(xProp, "value", Util.ObjectToString(prop.Value));
                }

                // Depend is written by enum name, and _ReadTemplateXml matches it against the same
                // names.
                XTool.AddCreateAttribute(xProp, "depend", prop.Depend.ToString());

                // For take clients the source name is written so the link can be restored after
                // loading; the property is also made read-only here, so writing a template changes
                // this flag on the live object.
                if (prop.Depend == McDynPropertyImpl2.DependTypes.Taker)
                {
                    string sSourceName = prop.Owner.GetPropertyTakeSource(prop.Name);
                    if (null != sSourceName)
                    {
                        XTool.AddCreateAttribute(xProp, "takeSource", sSourceName);
                    }
                    if (!prop.IsReadOnly) prop.SetReadOnly(true);
                }

                XTool.AddCreateAttribute(xProp, "readonly", prop.IsReadOnly.ToString(McContext.GetCulture()));
                if (null != prop.MinValue)
                {
                    XTool.AddCreateAttribute(xProp, "min", Util.ObjectToString(prop.MinValue));
                }
                if (null != prop.MaxValue)
                {
                    XTool.AddCreateAttribute(xProp, "max", Util.ObjectToString(prop.MaxValue));
                }
                // Measure attributes are written only for categories other than Unitless.
                if (prop.UnitCategory != Pelvira.Units.MeasureCategory.Unitless)
                {
                    XTool.AddCreateAttribute(xProp, "measureCategory", prop.UnitCategory.ToString());
                    XTool.AddCreateAttribute(xProp, "measureUnit", prop.UnitName.ToString());
                }
                // List properties write the fixed flag, the optional maximum count and the items
                // as text in list order.
                if (null != prop.SubValuesList)
                {
                    XTool.AddCreateAttribute(xProp, "fixed", prop.IsFixedList.ToString(McContext.GetCulture()));
                    if (null != prop.SubValuesMaxCount)
                        XTool.AddCreateAttribute(xProp, "maxCount", Util.ObjectToString(prop.SubValuesMaxCount));
                    XmlNode xItems = xDoc.CreateElement("ListItems");
                    for (int i = 0; i < prop.SubValuesList.Count; i++)
                    {
                        XmlNode xItem = xDoc.CreateElement("item");
                        xItem.InnerText = Util.ObjectToString(prop.SubValuesList[i]);
                        xItems.AppendChild(xItem);
                    }
                    xProp.AppendChild(xItems);
                }
                return xProp;
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            return null;
        }

        /// <summary>
        /// Подготовить XML-документ как описатель объекта (шаблона).
        /// </summary>
        /// <returns>Богатый XML-документ.</returns>
        protected XmlDocument _CreateTemplateXml()
        {
            // Builds the full template document: an XML declaration, a root with version "2.1"
            // from _MajorXml and _MinorXml, a Templates node, this object's Template node, and one
            // nested Template node per McDynPropObject2 child in ChildrenIds order. Returns null
            // if any step throws.
            try
            {
                XmlDocument xDoc = new XmlDocument();
                string sxml = string.Format(McContext.GetCulture(), "<?xml {0}='1.0' encoding='utf-8' standalone='yes'?>", "version");
                string sinst = string.Format(McContext.GetCulture(), "<{0} {1}='{2}.{3}'></{4}>",
                    "root", "version", _MajorXml, _MinorXml, "root");
                xDoc.Load(new StringReader(sxml + sinst));
                XmlNode xRoot = xDoc.SelectSingleNode("root");
                XmlNode xTemplates = xDoc.CreateElement("Templates");
                XmlNode xMain = this._CreateTemplateNode(xDoc);
                foreach (McObjectId idChild in DbEntity.ChildrenIds)
                {
                    McDynPropObject2 obj = idChild.GetObject() as McDynPropObject2;
                    if (null == obj) continue;
                    XmlNode xCh = obj._CreateTemplateNode(xDoc);
                    if (null != xCh) xMain.AppendChild(xCh);
                }
                xTemplates.AppendChild(xMain);
                xRoot.AppendChild(xTemplates);
                return xDoc;
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            return null;
        }

        /// <summary>
        /// Прочитать объект из XML-элемента.
        /// </summary>
        /// <param name="xTemplate">Элемент, описывающий TemplateObject</param>
        /// <param name="bAsChildObject">Читается подчинённый объект.</param>
        /// <param name="bMcSerial">Использовать сериализацию Pelvira.</param>
        /// <returns>Количество прочитанных свойств.</returns>
        protected int _ReadTemplateXml(XmlNode xTemplate, bool bAsChildObject, bool bMcSerial)
        {
            // Parses one Template node into new properties and applies them. Values are parsed by
            // dataType with logged defaults (0, 0.0, false, empty GUID, zero point or vector) on
            // errors; other data types such as string, layer or colour stay text. System
            // properties, take data, binding and graphics are then cleared, SetNewProperties
            // applies the list, take links are re-created and markers replaced. Returns the number
            // of prop nodes parsed, not applied.
            if (null == xTemplate) return 0;
            int nCount_of_loaded = 0;
            XmlNodeList xListGroup = xTemplate.SelectNodes("group");
            if (null == xListGroup) return 0;
            // A template without groups returns 0 before any state is cleared.
            if (0 == xListGroup.Count) return 0;
            Dictionary<string, string> takeSrcProps = new Dictionary<string, string>();

            List<McDynPropertyImpl2> listNewProps = new List<McDynPropertyImpl2>();
            int nGroupCount = xListGroup.Count;
            for (int nGroup = 0; nGroup < nGroupCount; nGroup++)
            {
                XmlNode xGroup = xListGroup.Item(nGroup);
                string sGroupName = XTool.GetAttributeValue(xGroup, "userName");
                XmlNodeList xListProp = xGroup.SelectNodes("prop");
                if (null != xListProp)
                {
                    int nPropsInGroup = xListProp.Count;
                    int nProp = -1;
                    while (++nProp < nPropsInGroup)
                    {
                        XmlNode xProp = xListProp.Item(nProp);
                        string propSystemName = XTool.GetAttributeValue(xProp, "sysName");
                        // Template UID and name are read only for child objects; a top-level
                        // object gets its binding from OnBindTemplateCompleted instead.
                        if (!bAsChildObject && (propSystemName == "TemplateUId" || propSystemName == "TemplateName")) continue;
                        McDynPropertyImpl2 propNew = new McDynPropertyImpl2(this, sGroupName, string.Empty, string.Empty, null);
                        propNew.SetSystemName(propSystemName);
                        propNew.SetDisplayName(XTool.GetAttributeValue(xProp, "userName"));
                        string eCtrlType = XTool.GetAttributeValue(xProp, "ctrlType");
                        string eDataType = XTool.GetAttributeValue(xProp, "dataType");
                        string eValue = XTool.GetAttributeValue(xProp, "value");
                        if ("int" == eDataType)
                        {
                            try { propNew.Value = Convert.ToInt32(eValue); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.Value = 0; }
                        }
                        else if ("uint" == eDataType)
                        {
                            try { propNew.Value = Convert.ToUInt32(eValue); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.Value = 0; }
                        }
                        else if ("int64" == eDataType)
                        {
                            try { propNew.Value = Convert.ToInt64(eValue); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.Value = 0; }
                        }
                        else if ("uint64" == eDataType)
                        {
                            try { propNew.Value = Convert.ToUInt64(eValue); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.Value = 0;}
                        }
                        else if ("real" == eDataType)
                        {
                            try { propNew.Value = Util.ToDoubleEx(eValue); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.Value = 0.0d;}
                        }
                        else if ("bool" == eDataType)
                        {
                            try { propNew.Value = Convert.ToBoolean(eValue); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.Value = false;}
                        }
                        else if ("guid" == eDataType)
                        {
                            try
                            {
                                propNew.Value = new Guid(eValue);
                            }
                            catch (Exception Exc)
                            {
                                McContext.DebugOutputMessage(Exc);
                                propNew.Value = Guid.Empty;
                            }
                        }
                        else if ("point3d" == eDataType)
                        {
                            McDynPoint3dTypeConverter pointTypeConverter = new McDynPoint3dTypeConverter();
                            try
                            {
                                propNew.Value = pointTypeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, eValue);
                            }
                            catch(Exception ex)
                            {
                                McContext.DebugOutputMessage(ex);
                                propNew.Value = new Pelvira.Geometry.Point3d();
                            }
                        }
                        else if ("vector3d" == eDataType)
                        {
                            McDynVector3dTypeConverter vectorTypeConverter = new McDynVector3dTypeConverter();
                            try
                            {
                                propNew.Value = vectorTypeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, eValue);
                            }
                            catch (Exception ex)
                            {
                                McContext.DebugOutputMessage(ex);
                                propNew.Value = new Pelvira.Geometry.Vector3d();
                            }
                        }
                        else
                        {
                            propNew.Value = eValue;
                        }
                        // Depend defaults to None when the attribute is missing or not recognised.
                        propNew.Depend = McDynPropertyImpl2.DependTypes.None;
                        string sPropDepend = XTool.GetAttributeValue(xProp, "depend");
                        if (sPropDepend != string.Empty)
                        {
                            if (sPropDepend == McDynPropertyImpl2.DependTypes.Internal.ToString())
                                propNew.Depend = McDynPropertyImpl2.DependTypes.Internal;
                            else if (sPropDepend == McDynPropertyImpl2.DependTypes.Single.ToString())
                                propNew.Depend = McDynPropertyImpl2.DependTypes.Double;
                            else if (sPropDepend == McDynPropertyImpl2.DependTypes.Double.ToString())
                                propNew.Depend = McDynPropertyImpl2.DependTypes.Double;
                            else if (sPropDepend == McDynPropertyImpl2.DependTypes.Taker.ToString())
                            {
                                propNew.Depend = McDynPropertyImpl2.DependTypes.Taker;
                                string sTakeSource = XTool.GetAttributeValue(xProp, "takeSource");
                                if (sTakeSource != string.Empty)
                                {
                                    // Take links are only recorded here and made after
                                    // SetNewProperties, once both properties exist on the object.
                                    takeSrcProps[propNew.Name] = sTakeSource;
                                }
                            }
                        }
                        string sReadOnly = XTool.GetAttributeValue(xProp, "readonly");
                        if (sReadOnly != string.Empty)
                        {
                            try { propNew.SetReadOnly(Convert.ToBoolean(sReadOnly)); }
                            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); propNew.SetReadOnly(false); }
                        }
                        // Limits are read for int and real data, units only for real; a unit name
                        // is set only when it is one of the category's units.
                        if (eDataType == "int")
                        {
                            string sMinValue = XTool.GetAttributeValue(xProp, "min");
                            if (sMinValue != string.Empty)
                            {
                                try { propNew.MinValue = Convert.ToInt32(sMinValue); }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                            string sMaxValue = XTool.GetAttributeValue(xProp, "max");
                            if (sMaxValue != string.Empty)
                            {
                                try { propNew.MaxValue = Convert.ToInt32(sMaxValue); }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                        }
                        if (eDataType == "real")
                        {
                            string sMinValue = XTool.GetAttributeValue(xProp, "min");
                            if (sMinValue != string.Empty)
                            {
                                try { propNew.MinValue = Util.ToDoubleEx(sMinValue); }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                            string sMaxValue = XTool.GetAttributeValue(xProp, "max");
                            if (sMaxValue != string.Empty)
                            {
                                try { propNew.MaxValue = Util.ToDoubleEx(sMaxValue); }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                            string sUnitCategory = XTool.GetAttributeValue(xProp, "measureCategory");
                            if (sUnitCategory != string.Empty)
                            {
                                try
                                {
                                    Pelvira.Units.MeasureCategory outCategory = XTool.GetMeasureCategoryFromString(sUnitCategory);
                                    propNew.SetUnitCategory(outCategory);
                                }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                            string sUnitName = XTool.GetAttributeValue(xProp, "measureUnit");
                            if (sUnitName != string.Empty)
                            {
                                try
                                {
                                    foreach (Pelvira.Units.Name uName in XTool.GetMeasureCategoryUnitsList(propNew.UnitCategory))
                                    {
                                        if (sUnitName == uName.ToString())
                                        {
                                            propNew.SetUnitName(uName);
                                            break;
                                        }
                                    }
                                }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                        }
                        // ComboBox items are parsed with the property's data type; an item that
                        // fails to parse is logged and left out, so the list can be shorter than
                        // in the file.
                        if (eCtrlType == "ComboBox")
                        {
                            propNew.SubValuesList = new List<object>();
                            XmlNode xItems = xProp.SelectSingleNode("ListItems");
                            if (null != xItems)
                            {
                                XmlNodeList xListItems = xItems.SelectNodes("item");
                                if (null != xListItems)
                                {
                                    for (int nItem = 0; nItem < xListItems.Count; nItem++)
                                    {
                                        try
                                        {
                                            string sItem = xListItems.Item(nItem).InnerText;
                                            if ("int" == eDataType)
                                            {
                                                propNew.SubValuesList.Add(Convert.ToInt32(sItem));
                                            }
                                            else if ("real" == eDataType)
                                            {
                                                propNew.SubValuesList.Add(Util.ToDoubleEx(sItem));
                                            }
                                            else
                                            {
                                                propNew.SubValuesList.Add(sItem);
                                            }
                                        }
                                        catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                                    }
                                }
                            }
                            string sFixedList = XTool.GetAttributeValue(xProp, "fixed");
                            // The list counts as fixed when the attribute is "true" in any letter
                            // case or missing, e.g. fixed="False" gives false and no attribute
                            // gives true.
                            propNew.IsFixedList = ("true" == sFixedList.ToLower() || string.Empty == sFixedList);

                            string sListCount = XTool.GetAttributeValue(xProp, "maxCount");
                            if (sListCount != string.Empty)
                            {
                                try { propNew.SubValuesMaxCount = Convert.ToInt32(sListCount); }
                                catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
                            }
                        }

                        // System combo values for colour and lineweight are turned from their text
                        // form back into values; layer and linetype stay text.
                        if (propNew.Name.StartsWith("SystemComboBox_"))
                        {
                            if ("color" == eDataType)
                            {
                                propNew.Value = XTool.MakeColorValue(eValue);
                            }
                            else if ("lineweight" == eDataType)
                            {
                                propNew.Value = XTool.MakeLineweightValue(eValue);
                            }
                        }
                        propNew.CreateFinalize();
                        listNewProps.Add(propNew);
                        nCount_of_loaded++;
                    }
                }
            }
            // Clearing happens after parsing; the TemplateName setter rewrites CustomName to the
            // localized class name, which SetNewProperties may then overwrite from the template.
            RemoveSystemProperties();
            ClearTakeData();
            TemplateUId = 0L;
            TemplateName = string.Empty;
            if (this is McConnectorObj2)
            {
                (this as McConnectorObj2).TemplateGraphics.Clear();
                (this as McConnectorObj2).TraceTemplateUId = 0L;
                (this as McConnectorObj2).TraceTemplateName = string.Empty;
            }
            else if (this is McEquipmentObj2)
            {
                (this as McEquipmentObj2).TemplateGraphics.Clear();
                (this as McEquipmentObj2).TraceTemplateUId = 0L;
                (this as McEquipmentObj2).TraceTemplateName = string.Empty;
            }
            if (listNewProps.Count > 0)
            {
                this.SetNewProperties(listNewProps, bMcSerial);
                // Both ends of each recorded link are searched in the list GetProperties builds,
                // so a source may also be a volatile property; links with a missing end are
                // dropped.
                if (takeSrcProps.Count > 0)
                {
                    List<McDynamicProperty> listProps = GetProperties() as List<McDynamicProperty>;
                    foreach (KeyValuePair<string, string> kvPair in takeSrcProps)
                    {
                        McDynamicProperty propSrc = null;
                        McDynamicProperty propCli = null;
                        foreach (McDynamicProperty prop in listProps)
                        {
                            if(prop.Name == kvPair.Key)
                            {
                                propCli = prop;
                            }
                            else if(prop.Name == kvPair.Value)
                            {
                                propSrc = prop; 
                            } 
                            if(null != propCli && null != propSrc) break;
                        }
                        if(null != propCli && null != propSrc)
                        {
                            this.MakeTakerProperty(propCli as McDynPropertyImpl2, propSrc as McDynPropertyImpl2);        
                        }
                    }
                }
            }
            // Marker UIDs are read as hex and unreadable entries are logged and skipped; the
            // marker map is then replaced with these UIDs, each holding McObjectId.Null until an
            // object is attached.
            List<long> listUids = new List<long>();
            XmlNode xML = xTemplate.SelectSingleNode("Markers");
            if (null != xML)
            {
                XmlNodeList xmlUIDs = xML.SelectNodes("Marker");
                if (null != xmlUIDs)
                {
                    foreach (XmlNode xmlUID in xmlUIDs)
                    {
                        try
                        {
                            long uidBookmark = long.Parse(xmlUID.InnerText, NumberStyles.AllowHexSpecifier);
                            listUids.Add(uidBookmark);
                        }
                        catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                    }
                }
            }
            if (TryModify())
            {
                m_mapMarkers.Clear();
                foreach (long uidBookmark in listUids)
                {
                    m_mapMarkers[uidBookmark] = McObjectId.Null;
                }
            }
            return nCount_of_loaded;
        }

        /// <summary>
        /// Lets the user pick a folder and returns the element to save into: an existing element of
        /// the same name (and of DbType when DbType &gt; 0) after the user confirms overwriting,
        /// null on refusal, or a new element of that type with an empty "Template" document.
        /// sFolderPath gives the start folder and receives the chosen path.
        /// </summary>
        protected Element _SelectTemplateFolderElement(string NameTemplate, int DbType, ref string sFolderPath)
        {
            Connection connection = new Connection();
            if (null == connection) return null;
            string sInitFolder = null;
            if (string.Empty != sFolderPath) sInitFolder = sFolderPath;
            Folder target_folder = connection.ShowFolderBrowseDialog(null, sInitFolder, 
                System.Windows.Forms.Control.FromHandle(Handle) as Form);
            if (null == target_folder) return null;
            if (!target_folder.IsValid()) return null;
            sFolderPath = connection.GetFullPath(target_folder.ID);
            ICollection<Element> elems = target_folder.GetElements();
            if (null == elems) return null;
            foreach (Element basic_elem in elems)
            {
                if (DbType > 0 && basic_elem.DataType != DbType) continue;
                if (basic_elem.Name == NameTemplate)
                {
                    if (DialogResult.Yes == System.Windows.Forms.MessageBox.Show(Properties.Resources.IDS_OVERWRITE_EXISTING_ELEMENT,
                        McContext.ApplicationName(), MessageBoxButtons.YesNo))
                    {
                        return basic_elem;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            // если не найден -создаем новый элемент базы
            Element new_elem = target_folder.CreateElement(NameTemplate);
            if (DbType > 0) new_elem.DataType = DbType;
            new_elem.Update();
            new_elem.CreateDocument("Template", Document.DocType.dtApplicationType).Update();
            new_elem.Update();
            return new_elem;
        }

        /// <summary>
        /// Выбрать из базы данных существующий фйл с описанием шаблона.
        /// </summary>
        /// <param name="listDbTypes">список типов фильтра</param>
        /// <returns>Хранилище - множество правильных значений</returns>
        protected Element _SelectExistedTemplateElement(List<int> listDbTypes)
        {
            // Shows the element browse dialog filtered by the given data types and returns the
            // first selected element, or null when nothing was chosen.
            Connection connection = new Connection();
            if (null == connection) return null;
            ElementFilter docFilter = new ElementFilter();

            docFilter.SetDataTypes(listDbTypes);
            ICollection<Element> elems = connection.ShowElementBrowseDialog(docFilter, 
                System.Windows.Forms.Control.FromHandle(Handle) as Form);
            if (null == elems) return null;
            if (elems.Count < 1) return null;
            // The loop returns the first element the collection yields.
            foreach (Element elem in elems) return elem; // one
            return null;
        }
        /// <summary>
        /// Returns the first application document whose SysName is "Template", or null.
        /// </summary>
        protected Document _SelectTemplateDocument(Element elemTemplate)
        {
            if (null == elemTemplate) return null;
            foreach (Document document in elemTemplate.GetDocuments(Document.DocType.dtApplicationType))
            {
                if (document.SysName == "Template")
                {
                    return document;
                }
            }
            return null;
        }
        /// <summary>
        /// Registry value names include the system type name, so each object type remembers its own
        /// last template and folder.
        /// </summary>
        private string GetRegTemplateKeyName()
        {
            return "Template." + Main.GetSystemTypeName(this);
        }
        private string GetRegFolderKeyName()
        {
            return "Folder." + Main.GetSystemTypeName(this);
        }

        /// <summary>
        /// Определить ветвь по умолчанию для типа группы шаблонов.
        /// </summary>
        /// <param name="DbType">Идентификатор группы</param>
        /// <returns>Ветвь шаблонов как строка</returns>
        public static string GetDbFolder4Template(int DbType)
        {
            // Default template folder for a data type, read from fixed parameter ids; empty for
            // unknown types.
            string folder = string.Empty;
            if (DbType == DynPropTypes.DYNPROP_CONNECTOR)
            {
                folder = McParamManager.GetStringParam(32001);
            }
            else if (DbType == DynPropTypes.DYNPROP_TRACE)
            {
                folder = McParamManager.GetStringParam(32002);
            }
            else if (DbType == DynPropTypes.DYNPROP_EQUIPMENT)
            {
                folder = McParamManager.GetStringParam(32003);
            }
            return folder;
        }
        
        /// <summary>
        /// Reads the last-used template UID from the registry as hex text written by
        /// RegSaveTemplateAsLast, e.g. UID 4096 is stored as "1000". A missing, non-string or
        /// unparsable value gives null.
        /// </summary>
        public virtual Element GetRegistryLastTemplate()
        {
            Microsoft.Win32.RegistryKey key = Main.RegGetModuleKey(false);
            object o = Main.RegGetKeyValue(key, GetRegTemplateKeyName());
            Main.RegCloseKey(key);
            if (!(o is string)) return null;
            long value = 0L;
            try
            {
                value = long.Parse((string)o, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); return null; }
            Connection conn = new Connection();
            if (conn == null) return null;
            return conn.GetElement(value);
        }
        /// <summary>
        /// Returns false without writing when no template is bound.
        /// </summary>
        public virtual bool RegSaveTemplateAsLast()
        {
            if (0 == TemplateUId) return false;
            string templValue = string.Format(McContext.GetCulture(), "{0:X}", TemplateUId);
            Microsoft.Win32.RegistryKey key = Main.RegGetModuleKey(true);
            bool ret_value = Main.RegPutKeyValue(key, GetRegTemplateKeyName(), templValue);
            Main.RegCloseKey(key);
            return ret_value;
        }

        /// <summary>
        /// Удаляет объект из чертежа.
        /// </summary>
        public override void OnErase()
        {
            // On erase, marker objects are queued for erasure and the marker map is cleared.
            // McDynPropObject2 reactors are queued too and scheduled for a delayed link update,
            // except other traces when this object is a trace. This object is scheduled for the
            // link update as well.
            foreach (McObjectId id in m_mapMarkers.Values)
            {
                Main.Objects4Erase.Add(id);
            }
            m_mapMarkers.Clear();
            foreach (McObjectId id in DbEntity.GetReactors())
            {
                McDynPropObject2 obj2 = id.GetObject() as McDynPropObject2;
                if (null != obj2)
                {
                    if (this is McTraceObj2 && obj2 is McTraceObj2) continue;
                    Main.Objects4Erase.Add(id); Main.AddNetObject4DelayLinksUpdate(obj2);
                }
            }
            Main.AddNetObject4DelayLinksUpdate(this);
        }
        /// <summary>
        /// s_Ok when UpdateInteractObjects changed at least one property, otherwise
        /// e_NotImplemented.
        /// </summary>
        public override hresult OnUpdate()
        {
            int nCountUpdated = UpdateInteractObjects();
            return (nCountUpdated > 0) ? hresult.s_Ok : hresult.e_NotImplemented;
        }
        /// <summary>
        /// Pushes this object's Double-relation properties to reactor objects that have a
        /// Double-relation property of the same name. Values are compared with != on object, which
        /// compares references, so equal values held in different boxes are still copied and
        /// counted. Returns the number of properties changed.
        /// </summary>
        public int UpdateInteractObjects()
        {
            HashSet<McDynPropObject2> setInteract = GetInteractObjects();
            if (0 == setInteract.Count) return 0;
            Dictionary<string, McDynPropertyImpl2> mapProps = GetRelationProperties();
            if (0 == mapProps.Count) return 0;
            int countUpdateProps = 0;
            foreach (McDynPropObject2 obj in setInteract)
            {
                Dictionary<string, McDynPropertyImpl2> mapInteractProps = obj.GetRelationProperties();
                if (0 == mapInteractProps.Count) continue;
                bool bModify = false;
                Dictionary<string, McDynPropertyImpl2>.Enumerator itProps = mapProps.GetEnumerator();
                while (itProps.MoveNext())
                {
                    McDynPropertyImpl2 prop = itProps.Current.Value;
                    McDynPropertyImpl2 propInteract = null;
                    if (mapInteractProps.TryGetValue(itProps.Current.Value.Name, out propInteract))
                    {
                        if (propInteract.Value != prop.Value)
                        {
                            if (!bModify)
                            {
                                // TryModify on the target runs once per target, before its first
                                // change.
                                if (!obj.TryModify()) continue; bModify = true;
                            }
                            propInteract.Value = prop.Value; countUpdateProps++;
                        }
                    }
                }
            }
            return countUpdateProps;
        }
        /// <summary>
        /// Найти динамические свойства, которые доступны для обновления в других родственных объектах.
        /// </summary>
        /// <returns>Словарь с парами ИмяСвойства-СвойствоОбъекта.</returns>
        public virtual Dictionary<string, McDynPropertyImpl2> GetRelationProperties()
        {
            // Collects the properties with Depend Double, keyed by name; these are the ones
            // exchanged with related objects.
            Dictionary<string, McDynPropertyImpl2> foundProps = new Dictionary<string, McDynPropertyImpl2>();
            Dictionary<string, McDynPropertyImpl2>.Enumerator itProps = m_mapDynProperties.GetEnumerator() ;
            while (itProps.MoveNext())
            {
                if (McDynPropertyImpl2.DependTypes.Double == itProps.Current.Value.Depend)
                {
                    foundProps.Add(itProps.Current.Key, itProps.Current.Value);
                }
            }
            return foundProps;
        }
        /// <summary>
        /// Найти объекты, которые доступны для обновления взаимосвязанных свойств.
        /// </summary>
        /// <returns>Множество объектов.</returns>
        public virtual HashSet<McDynPropObject2> GetInteractObjects()
        {
            // Related objects are the entity's reactors that are McDynPropObject2; duplicates
            // collapse in the set.
            HashSet<McDynPropObject2> foundObjects = new HashSet<McDynPropObject2>();
            foreach (McObjectId id in DbEntity.GetReactors())
            {
                McDynPropObject2 obj = id.GetObject() as McDynPropObject2;
                if (null != obj)
                {
                    foundObjects.Add(obj);
                }
            }
            return foundObjects;
        }
        /// <summary>
        /// Обновить свойства из указанного источника.
        /// </summary>
        /// <param name="objFrom">Объкт-источник для обновления своих взаимо зависимых свойств.</param>
        /// <returns>Обновлено свойств в объекте.</returns>
        public int UpdateRelationPropertiesFrom(McDynPropObject2 objFrom)
        {
            // Pulls Double-relation values from objFrom into matching properties of this object,
            // with the same reference comparison as UpdateInteractObjects, and propagates each
            // changed property to its take clients. Returns the number changed.
            if (null == objFrom) return 0;
            Dictionary<string, McDynPropertyImpl2> mapOwnProps = GetRelationProperties();
            if (0 == mapOwnProps.Count) return 0;
            int countUpdateProps = 0;
            Dictionary<string, McDynPropertyImpl2> mapFromProps = objFrom.GetRelationProperties();
            if (0 == mapFromProps.Count) return 0;
            bool bModify = false;
            Dictionary<string, McDynPropertyImpl2>.Enumerator itOwnProps = mapOwnProps.GetEnumerator();
            while (itOwnProps.MoveNext())
            {
                McDynPropertyImpl2 prop = itOwnProps.Current.Value;
                McDynPropertyImpl2 propFrom = null;
                if (mapFromProps.TryGetValue(itOwnProps.Current.Value.Name, out propFrom))
                {
                    if (propFrom.Value != prop.Value)
                    {
                        if (!bModify)
                        {
                            if (!TryModify()) continue; bModify = true;
                        }
                        prop.Value = propFrom.Value; OnUpdatePropertyTakeSource(prop); countUpdateProps++;
                    }
                }
            }
            return countUpdateProps;
        }

        /// <summary>
        /// Добавить маркер (при вставке или экспорте).
        /// </summary>
        /// <param name="uidDb">UID.</param>
        /// <param name="idObj"> ID maker (base point-object) object.</param>
        /// <returns>Маркер добавлен.</returns>
        public bool AddMarker(Int64 uidDb, McObjectId idObj = default)
        {
            // Adds a marker unless the UID is already present; the default id is stored when none
            // is given.
            if (m_mapMarkers.ContainsKey(uidDb)) return false;
            if (!TryModify()) return false;
            m_mapMarkers[uidDb] = idObj;
            return true;
        }

        /// <summary>
        /// Очистить список закладок.
        /// </summary>
        /// <returns>Список закладок очищен.</returns>
        internal bool ClearMarkers()
        {
            // Clears the marker map without erasing the marker objects.
            if (!TryModify()) return false;
            m_mapMarkers.Clear();
            return true;
        }
        /// <summary>
        /// Removes a marker, erasing its object first when the id still resolves to an McDbEntity.
        /// </summary>
        public bool RemoveMarker(Int64 uid)
        {
            McObjectId idBookmark = McObjectId.Null;
            if (!m_mapMarkers.TryGetValue(uid, out idBookmark)) return false;
            if (!TryModify()) return false;
            McObject point = idBookmark.GetObject();
            if (null != point)
            {
                McDbEntity entity = point.Cast<McDbEntity>();
                if (null != entity) entity.Erase();
            }
            m_mapMarkers.Remove(uid);
            return true;
        }

        /// <summary>
        /// Copies the markers of a document-resident object for rebuilding; entries whose non-null
        /// id no longer resolves are left out, while null ids are kept. Returns false with a null
        /// list when the object is not in a document.
        /// </summary>
        public bool PrepareMarkers4Rebuild(out List<KeyValuePair<long, McObjectId>> tmarkers)
        {
            tmarkers = null;
            if (DbEntity.DocumentID.IsNull)
            {
                return false;
            }
            else
            {
                tmarkers = new List<KeyValuePair<long, McObjectId>>();
                foreach (KeyValuePair<long, McObjectId> kvPair in m_mapMarkers)
                {
                    if (!kvPair.Value.IsNull)
                    {
                        McObject objMarker = kvPair.Value.GetObject();
                        if (null == objMarker)
                        {
                            continue;
                        }
                    }
                    tmarkers.Add(new KeyValuePair<long, McObjectId>(kvPair.Key, kvPair.Value));
                }
            }
            return true;
        }
        /// <summary>
        /// For equipment in a document: points each child connector's association at this object,
        /// adds the child as a reactor, brings children not yet in a document into the current one
        /// at the current style's scale, queues their markers for rebuild and registers
        /// unregistered children with the physical manager. Returns false for other types or
        /// outside a document.
        /// </summary>
        public virtual bool RebuildSubObjects()
        {
            if (DbEntity.DocumentID.IsNull)
            {
                return false;
            }
            else
            {
                if (this is McEquipmentObj2)
                {
                    foreach (McObjectId idChild in DbEntity.ChildrenIds)
                    {
                        McDynPropObject2 pclObj = idChild.GetObject() as McDynPropObject2;
                        if (null != pclObj)
                        {
                            McConnectorObj2 pclConn = pclObj as McConnectorObj2;
                            if(null!=pclConn)
                            {
                                McGeomParam psdAssoc = pclConn.Param;
                                if (psdAssoc.ID != base.ID)
                                {
                                    psdAssoc.ID = base.ID;
                                    pclConn.Param = psdAssoc;
                                }
                            }
                            TryModify();
                            DbEntity.AddReactor(idChild, true);
                            if (pclObj.DbEntity.DocumentID.IsNull)
                            {	// перед добавлением в текущий документ поменяем масштаб на исходный
                                pclObj.DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                                pclObj.DbEntity.AddToCurrentDocument();
                                pclObj.OnPersistentReactor(DbEntity, false);
                            }
                            Main.Objects4RebuildMarkers.Add(pclObj.ID);
                            if (null == pclObj.DbEntity.ProjectNode)
                            {   // если объект ещё не зарегистрирован в соответствии с данными из базы (не прочитан)
                                Main.NetSwitcher.ActiveManager.MgrPhys.AddObject(pclObj);
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Distance for the rotation grip along the UCS X axis. The bounding box's base point and
        /// opposite corner are projected onto that axis; a projection lying forward of the origin
        /// gives Util.max of 1.5 times its length and the screen offset, e.g. length 4 with screen
        /// offset 2 gives 6. When the chosen vector has zero length, a non-zero projection is used
        /// with factor 0.5. Other types give 0.
        /// </summary>
        protected double GetTurnGripOffset(double rScreenScaleOffset)
        {
            Point3d ptOwnner;
            Vector3d vecStart;
            if (this is McConnectorObj2)
            {
                ptOwnner = (this as McConnectorObj2).ucsOrigin;
                vecStart = (this as McConnectorObj2).ucsX;
            }
            else if (this is McEquipmentObj2)
            {
                ptOwnner = (this as McEquipmentObj2).ucsOrigin;
                vecStart = (this as McEquipmentObj2).ucsX;
            }
            else { return 0.0d; }
            Line3d lineDir = new Line3d(ptOwnner, vecStart);
            Point3d proj0 = lineDir.ClosestPointTo(this.DbEntity.BoundingBox.BasePoint);
            Point3d proj1 = lineDir.ClosestPointTo(this.DbEntity.BoundingBox.BasePoint + 
                this.DbEntity.BoundingBox.Direction1 + this.DbEntity.BoundingBox.Direction2);
            Vector3d baseVec0 = proj0 - ptOwnner;
            Vector3d baseVec1 = proj1 - ptOwnner;
            Vector3d vecMaxExt = Vector3d.Identity;
            if(!baseVec0.IsZeroLength(Main.tol) && baseVec0.IsCodirectionalTo(vecStart, Main.tol))
            {
                vecMaxExt = baseVec0;
            }
            else if(!baseVec1.IsZeroLength(Main.tol) && baseVec1.IsCodirectionalTo(vecStart, Main.tol))
            {
                vecMaxExt = baseVec1;
            }
            double dTurnOffset = Util.max(vecMaxExt.Length * 1.5, rScreenScaleOffset);
            if(vecMaxExt.IsZeroLength(Main.tol))
            {
                if (!baseVec0.IsZeroLength(Main.tol))
                {
                    vecMaxExt = baseVec0;
                }
                else if (!baseVec1.IsZeroLength(Main.tol))
                {
                    vecMaxExt = baseVec1;
                }
                dTurnOffset = Util.max(vecMaxExt.Length * 0.5, rScreenScaleOffset);
            }
            return dTurnOffset;
        }

        /// <summary>
        /// Re-targets the alignment of a dragged grip. A trace target gives its parameter at the
        /// new point; if there is none, the reactor link is removed and the parameter purged.
        /// Without a target, objects in the bounding box extended to the point are searched,
        /// skipping this one and the old target; the first trace with a parameter at the point
        /// closest to the cursor sends its relation values here and gets this object as reactor.
        /// </summary>
        internal virtual bool UpdateAlignParamState(McBaseGrip grip, Vector3d offset, ref McGeomParam paramAlign)
        {
            if (null == grip || null == paramAlign) return false;
            McObjectId idOldAlign = paramAlign.ID;
            McEntity entOldAlign = paramAlign.ID.GetObject() as McEntity;
            if (entOldAlign is McTraceObj2)
            {
                McTraceObj2 traceOldAlign = entOldAlign as McTraceObj2;
                McGeomParam assocNewAlign = traceOldAlign.DbEntity.GetParamAtPoint(grip.Position + offset);
                if (null == assocNewAlign)
                {
                    traceOldAlign.TryModify(); traceOldAlign.DbEntity.RemoveReactor(ID, true);
                    paramAlign.Purge();
                }
                else { paramAlign = assocNewAlign; }
            }
            if (paramAlign.ID.IsNull)
            {   // отследить новое привязываемое объект от курсора
                ObjectFilter entFilter = new ObjectFilter();
                entFilter.Bound = this.DbEntity.BoundingBox;
                entFilter.Bound.ExtendTo(grip.Position + offset);
                entFilter.AddDoc(McDocumentsManager.GetActiveDoc());
                ICollection<McObjectId> entsOther = McObjectManager.SelectObjects(entFilter);
                foreach (McObjectId entOtherId in entsOther)
                {
                    if (entOtherId == ID || entOtherId == idOldAlign) continue;
                    McDynPropObject2 objOther = entOtherId.GetObject() as McDynPropObject2;
                    if (null != objOther)
                    {   // пробуем разместить на чужой трассе
                        McGeomParam assocNewAlign = null;
                        if (objOther is McTraceObj2)
                        {   // курсор набегает на трассу
                            Point3d pntOwnerClosestTrace2Cursor = (objOther as McTraceObj2).Trace.ClosestPointTo(grip.Position + offset);
                            assocNewAlign = objOther.DbEntity.GetParamAtPoint(pntOwnerClosestTrace2Cursor);
                        }
                        if (null != assocNewAlign)
                        {
                            UpdateRelationPropertiesFrom(objOther as McDynPropObject2);
                            objOther.TryModify(); objOther.DbEntity.AddReactor(ID, true);
                            paramAlign = assocNewAlign;
                            break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Base handler for the button editor; returns true for any non-null property.
        /// </summary>
        public virtual bool OnDynButtonClick(McDynPropertyImpl2 prop)
        {
            if (null == prop) return false;
            return true;
        }
        /// <summary>
        /// Fills the given property (ExistedLinks in GetVolatileValue) with RTF listing the
        /// CustomIds of connectors linked to this object, each followed by a space; good links use
        /// the good-link colour, others black. E.g. ids 3 and 7 with only the 3 link good give "3 "
        /// coloured and "7 " black. No links gives "_". Returns false without valid link data.
        /// </summary>
        public bool RebuildLiveLinksValue(McDynPropertyImpl2 propLiveLinks)
        {
            if (null == propLiveLinks) return false;
            McTopManager nMgr = Main.NetSwitcher.ActiveManager;
            if (null == nMgr) return false;
            if (!nMgr.MgrScheme.adIsValidLinksData) return false;
            
            RTFDocument MyRTFDocument = new RTFDocument(null);
            Font f = null;
            Form thisForm = System.Windows.Forms.Control.FromHandle(m_Handle) as Form;
            if (null != thisForm)
            {
                f = FontCacher.GetFont(new FontDescriptor(thisForm.Font));
            }
            string sbuild = string.Empty;
            List<uint> listConnID = null;
            if (nMgr.MgrScheme.adIdLinks.TryGetValue(ObjNetId, out listConnID))
            { 
                List<Color> LineColors = new List<Color>();
                foreach (uint idConnector in listConnID)
                {
                    McNetCustomInfo objConnector = null;
                    if (nMgr.MgrScheme.adConnectors.TryGetValue(idConnector, out objConnector))
                    {
                        // The link state may be stored under either id order, so the reversed key
                        // is tried when the first is missing; a state found under neither key
                        // counts as not good.
                        UInt64 uidLink = Main.MakeUInt64(this.ObjNetId, idConnector);
                        bool bState = false;
                        if (!nMgr.MgrScheme.adLinkStates.TryGetValue(uidLink, out bState))
                        {
                            uidLink = Main.MakeUInt64(idConnector, this.ObjNetId);
                            nMgr.MgrScheme.adLinkStates.TryGetValue(uidLink, out bState);
                        }
                        if (bState) LineColors.Add(Main.ColorLinkGood);
                        else LineColors.Add(Color.Black);

                        PrintText text = new PrintText(MyRTFDocument);

                        text.Text = objConnector.CustomId.ToString(McContext.GetCulture()) + " ";
                        text.TextProperties.Brush = (bState) ? new SolidBrush(Main.ColorLinkGood) : Brushes.Black as SolidBrush;
                        if (null != f)
                        {
                            text.TextProperties.Font = f;
                        }
                        MyRTFDocument.Elements.Add(text);
                    }
                }
                sbuild = MyRTFDocument.Rtf;
            }
            if (string.Empty == sbuild) sbuild = "_";
            propLiveLinks.Value = sbuild;
            return true;
        }

        /// <summary>
        /// Moves the UCS origin of a connector or equipment onto a measure trace. Thickness comes
        /// from the trace's maker and alignment from its HorzTextAlign parameter, default 1.
        /// Alignment 0 and 2 shift the trace line by half the thickness to the negative or positive
        /// side; 1 uses the axis. Axis attachment puts the origin on the closest point; Edge puts
        /// it half the thickness along UCS Y to one side.
        /// </summary>
        public bool UpdateAttachTracePosition(McTraceObj2 objTrace)
        {

            if (null == objTrace) return false;
            McConnectorObj2 objConn = this as McConnectorObj2;
            McEquipmentObj2 objEqui = this as McEquipmentObj2;
            if (null == objConn && null == objEqui) return false;
            double dThickness = 0.0d;
            int nTypeMeasureAlign = 1;
            if (objTrace.IsMeasureLinetype())
            {
                dThickness = objTrace.Assist.Maker.Thickness;
               
                foreach (LinetypeParameter param in objTrace.Assist.Parameters)
                {
                    if (param.typeMeasure == MeasureParameterTypes.HorzTextAlign)
                    {
                        nTypeMeasureAlign = (int)param.Value;
                        break;
                    }
                }
            }
            // Returns false when the alignment is negative or Util.FLE(thickness, 0, 0.0001)
            // holds, and then when AttachToTrace is missing or None.
            if (nTypeMeasureAlign < 0 || Util.FLE(dThickness, 0.0d, 0.0001)) return false;
            McDynPropertyImpl2 prop_attach = this.GetProperty("AttachToTrace") as McDynPropertyImpl2;
            if (null == prop_attach) return false;
            var attachType = (AttachToTraceTypes)(prop_attach.GetValue());
            if (AttachToTraceTypes.None == attachType) return false;
            Polyline3d psTrace = objTrace.Trace;
            if (nTypeMeasureAlign == 0)
            {
                double dAlign = -1.0d;
                // E.g. thickness 2 with alignment 0 offsets the trace by -1; if GetTrimmedOffset
                // returns nothing, the axis line is used.
                List<Polyline3d> rps = psTrace.GetTrimmedOffset(dAlign * dThickness * 0.5d);
                if (rps.Count > 0) psTrace = rps[0];
            }
            else if (nTypeMeasureAlign == 2)
            {
                double dTemp = +1.0d;
                List<Polyline3d> rps = psTrace.GetTrimmedOffset(dTemp * dThickness * 0.5d);
                if (rps.Count > 0) psTrace = rps[0];
            }
            Point3d ucsOrigin = Point3d.Origin; Vector3d ucsX = Vector3d.Identity; Vector3d ucsY = Vector3d.Identity;
            if (null != objConn)
            {
                ucsOrigin = objConn.ucsOrigin; ucsX = objConn.ucsX; ucsY = objConn.ucsY;
            }
            else if (null != objEqui)
            {
                ucsOrigin = objEqui.ucsOrigin; ucsX = objEqui.ucsX; ucsY = objEqui.ucsY;
            }

            Point3d ptTrace = psTrace.ClosestPointTo(ucsOrigin);
            // pntOver and pntUnder lie half the thickness on either side of the trace point along
            // UCS Y.
            Point3d pntOver = ptTrace + ucsY * dThickness * 0.5;
            Point3d pntUnder = ptTrace - ucsY * dThickness * 0.5;
            Vector3d vecFromTraceOnUnderUCS = pntUnder - pntOver;
            if (attachType == AttachToTraceTypes.Axis)
            {
                if (null != objConn)
                {
                    objConn.ucsOrigin = ptTrace;
                }
                else if (null != objEqui)
                {
                    objEqui.ucsOrigin = ptTrace;
                }
            }
            else if (attachType == AttachToTraceTypes.Edge)
            {
                if (ucsY.IsCodirectionalTo(vecFromTraceOnUnderUCS, Main.tol))
                {
                    if (null != objConn)
                    {
                        objConn.ucsOrigin = pntUnder;
                    }
                    else if (null != objEqui)
                    {
                        objEqui.ucsOrigin = pntUnder;
                    }
                }
                else
                {
                    if (null != objConn)
                    {
                        objConn.ucsOrigin = pntOver;
                    }
                    else if (null != objEqui)
                    {
                        objEqui.ucsOrigin = pntOver;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads a template element's main Template node into a map of system name to value text;
        /// nested child templates are not read, and a repeated name keeps its last value. A missing
        /// Template document or malformed XML is logged, and whatever was collected so far is
        /// returned.
        /// </summary>
        public static Dictionary<string, string> GetTemplateProperties(Element elemTemplate)
        {
            Dictionary<string, string> mapProps = new Dictionary<string, string>();
            try
            {

                Document docTemplate = null;
                foreach (Document document in elemTemplate.GetDocuments(Document.DocType.dtApplicationType))
                {
                    if (document.SysName == "Template")
                    {
                        docTemplate = document; break;
                    }
                }
                
                XmlDocument doc_xml = new XmlDocument();
                doc_xml.Load(new StringReader(docTemplate.Text));
                XmlNode xRoot = doc_xml.SelectSingleNode("root");

                XmlNode xTemplate = xRoot.SelectSingleNode("Templates").SelectSingleNode("Template");

                XmlNodeList xGroups = xTemplate.SelectNodes("group");
                for (int nGroup = 0; nGroup < xGroups.Count; nGroup++)
                {
                    XmlNode xGroup = xGroups.Item(nGroup);
                    string sGroupName = XTool.GetAttributeValue(xGroup, "userName");
                    if (null != xGroup)
                    {
                        XmlNodeList xProps = xGroup.SelectNodes("prop");
                        if (null != xProps)
                        {
                            for (int nProp = 0; nProp < xProps.Count; nProp++)
                            {
                                XmlNode xProp = xProps.Item(nProp);
                                string propSystemName = XTool.GetAttributeValue(xProp, "sysName");
                                string eValue = XTool.GetAttributeValue(xProp, "value");
                                mapProps[propSystemName] = eValue;
                            }
                        }
                    }
                }
                
            }
            catch (Exception Exc) { McContext.DebugOutputMessage(Exc); }
            return mapProps;
        }
        /// <summary>
        /// Reports a parameter only at the UCS origin within Main.tol, with GSMarker 29999 and Data
        /// 0; OnGetPointAtParam maps that marker back to the origin. Traces and other types return
        /// null.
        /// </summary>
        public override McGeomParam OnGetParamAtPoint(Point3d pnt)
        {
            Point3d pWorkPoint = Point3d.Origin;
            if (this is McConnectorObj2)
            {
                pWorkPoint = (this as McConnectorObj2).ucsOrigin;
            }
            else if (this is McEquipmentObj2)
            {
                pWorkPoint = (this as McEquipmentObj2).ucsOrigin;
            }
            else { return null; }
            if (pWorkPoint.IsEqualTo(pnt, Main.tol))
            {
                return new McGeomParam()
                {
                    ID=ID,
                    GSMarker=29999,
                    Data=0
                };
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Handles only the 29999 marker from OnGetParamAtPoint; other markers and types give
        /// e_NotImplemented, and a null parameter gives e_InvalidArg.
        /// </summary>
        public override hresult OnGetPointAtParam(ref Point3d pnt, McGeomParam param, ref EntityGeometry geom)
        {
            if (null == param) return hresult.e_InvalidArg;
            if (29999 == param.GSMarker)
            {
                if (this is McConnectorObj2)
                {
                    pnt = (this as McConnectorObj2).ucsOrigin;
                    return hresult.s_Ok;
                }
                else if (this is McEquipmentObj2)
                {
                    pnt = (this as McEquipmentObj2).ucsOrigin;
                    return hresult.s_Ok;
                }
            }
            return hresult.e_NotImplemented;
        }
        #endregion
    }
}
