/*
 * Stores, for one network, a set of schematic link lines keyed by a 64-bit value built from two
 * 32-bit net ids (Main.MakeUInt64 packs them and Main.GetDWords splits them). Each link keeps its
 * two endpoints and tracing data, and OnDraw draws each link as a line, highlighted when it is
 * fully traced. Serialization writes the network id and the endpoints only, so links loaded from a
 * drawing start untraced until SetLinkTraceIds is called again. The mutators call TryModify before
 * changing state. Editing the entity switches to its network if needed and opens the connectors
 * table.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.Constants;

namespace McConnection
{
    public class McLinkGeomInfo2
    {
        public Point3d posFrom;
        public Point3d posTo;

        /// <summary>
        /// The expected number of traced nets, stored by SetLinkTraceIds when asked to.
        /// </summary>
        public int TraceCount;
        public HashSet<uint> TraceNetIds;

        public McLinkGeomInfo2()
        {
            posFrom = Point3d.Origin;
            posTo = Point3d.Origin;
            TraceCount = 0;
            TraceNetIds = new HashSet<uint>();
        }

        public bool Traced {
            // A link is traced only when the expected count is positive and the set holds exactly
            // that many ids. For example, with a count of 3 and three ids it is traced. After
            // RemoveNetId drops one id, 2 no longer equals 3, so it is not.
            get { return (TraceCount > 0) && (TraceCount == TraceNetIds.Count); }
        }
    }

    //Линии связи
    [Pelvira.Runtime.CustomEntity( 634, "A38BB97E-E608-42A1-9A65-30A5F7F38119", "McSchematicLinks2", "McConnection.Properties.Resources.resources/IDS_SCHEMATIC_LINKS")]
    public class McSchematicLinksObj2 : McCustomBase
    { 
        //Тип объекта
        public static System.Guid TypeID
        {
            get { return GetTypeID(typeof(McSchematicLinksObj2)); }
        }

        /// <summary>
        /// Written on save. Loading rejects a minor version above 1 and any major version other
        /// than 2.
        /// </summary>
        const int _MajorVer = 2;
        const int _MinorVer = 1;

        protected uint m_NetNetId;
        [System.ComponentModel.Browsable(false)]
        public uint NetworkId
        {
            get { return m_NetNetId; }
        }

        //Ключ, координата начальной очки, координата конечной точки
        protected Dictionary <UInt64, McLinkGeomInfo2> m_mapLinks = new Dictionary<UInt64, McLinkGeomInfo2>();
        //conctructors
        public McSchematicLinksObj2() { onCreate(CreateObjectFlags.kDefault); }
        public McSchematicLinksObj2(CreateObjectFlags flags) { onCreate(flags); }

        void onCreate(CreateObjectFlags flags)
        {
            // An object created by undo keeps its restored state, so the current style's scale and
            // the empty layer are applied only to new objects.
            if ((flags & CreateObjectFlags.kUndoing) == 0)
            {
                DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
                DbEntity.Layer = string.Empty;
            }
        }

        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // Values are written under indexed names, such as K0, pF0 and pT0 for the first link,
            // after the LCount entry that tells loading how many indexes to read.
            info.Add("CustomBase", this, typeof(McSchematicLinksObj2).BaseType);
            info.Add("Major", _MajorVer);
            info.Add("Minor", _MinorVer);

            info.Add("NetId", m_NetNetId);

            info.Add("LCount", m_mapLinks.Count);
            var enumerator = m_mapLinks.GetEnumerator();
            int i = 0;
            while (enumerator.MoveNext())
            {
                string sIndex = i.ToString();
                info.Add("K" + sIndex, enumerator.Current.Key);
                info.Add("pF" + sIndex, enumerator.Current.Value.posFrom);
                info.Add("pT" + sIndex, enumerator.Current.Value.posTo);
                ++i;
            }
            return hresult.s_Ok;
        }

        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            info.GetObject("CustomBase", this, typeof(McSchematicLinksObj2).BaseType);

            int nMajorVer = -1;
            int nMinorVer = -1;

            if (!info.GetValue("Major", out nMajorVer)) return hresult.e_illegal_data;

            if (!info.GetValue("Minor", out nMinorVer)) return hresult.e_illegal_data;

            // The minor version is checked before the major version, so a newer minor version is
            // reported as such even under an unknown major version.
            if (nMinorVer > _MinorVer) return hresult.e_new_minor_version;

            if (nMajorVer == 2)
            {
                if (!info.GetValue("NetId", ref m_NetNetId)) return hresult.e_illegal_data;

                // The map is cleared before reading, so a failure partway through leaves only the
                // links read so far.
                m_mapLinks.Clear();

                int nCount = 0;
                if (!info.GetValue("LCount", out nCount)) return hresult.e_illegal_data;
                for (int i = 0; i < nCount; ++i)
                {
                    string sIndex = i.ToString();
                    UInt64 dwKey = 0;
                    if (!info.GetValue("K" + sIndex, ref dwKey)) return hresult.e_illegal_data;

                    Point3d posFrom;
                    if (!info.GetValue("pF" + sIndex, out posFrom)) return hresult.e_illegal_data;

                    Point3d posTo;
                    if (!info.GetValue("pT" + sIndex, out posTo)) return hresult.e_illegal_data;

                    var link = new McLinkGeomInfo2();
                    link.posFrom = posFrom;
                    link.posTo = posTo;
                    // If a key repeats, the later entry replaces the earlier one.
                    m_mapLinks[dwKey] = link;
                }
                return hresult.s_Ok;
            }
            //Нет устаревшего формата
            return hresult.e_illegal_data;
        }

        public bool SetNetworkId(uint NetId)
        {
            // The id can be set only while it is still 0 and only to a nonzero value. For example,
            // 0 to 17 succeeds, but a later call for 20 returns false and keeps 17.
            if ((m_NetNetId == 0) && (NetId != 0) && (m_NetNetId != NetId) && TryModify())
            {
                m_NetNetId = NetId;
                return true;
            }
            return false;
        }

        public bool AddLink(ulong keyLink, Point3d posFrom, Point3d posTo)
        {
            if (keyLink == 0)
                return false;
            if (!TryModify())
                return false;

            // Replacing an existing key also discards its trace count and trace ids.
            m_mapLinks[keyLink] = new McLinkGeomInfo2 { posFrom=posFrom, posTo=posTo };
            return true;
        }
        /// <summary>
        /// Unlike AddLink, this accepts key 0, skips TryModify and stores the caller's object
        /// itself.
        /// </summary>
        internal bool InternalSetLink(UInt64 keyLink, McLinkGeomInfo2 link)
        {            
            if (link == null)
                return false;
            
            m_mapLinks[keyLink] = link;
            return true;
        }

        public bool SetLinkTraceIds(uint IdFrom, uint IdTo, HashSet<uint> TraceNetIds, bool UpdateStoredCount)
        {
            var keyLink = Main.MakeUInt64(IdFrom, IdTo);
            return SetLinkTraceIds(keyLink, TraceNetIds, UpdateStoredCount);
        }
        public bool SetLinkTraceIds(UInt64 keyLink, HashSet<uint> TraceNetIds, bool UpdateStoredCount)
        {
            if (TraceNetIds==null)
                return false;
            
            McLinkGeomInfo2 link = null;
            if (!m_mapLinks.TryGetValue(keyLink, out link))
                return false;

            if (!TryModify())
                return false;
 
            if (UpdateStoredCount)
                link.TraceCount = TraceNetIds.Count;

            // The caller's set is stored by reference, so later changes to it (including those
            // from RemoveNetId) are shared. Without UpdateStoredCount, Traced compares the old
            // count with the new set's size.
            link.TraceNetIds = TraceNetIds;

            return true;
        }

        public bool RemoveLink(UInt64 keyLink)
        {
            if (!TryModify())
                return false;

            return m_mapLinks.Remove(keyLink);
        }

        public bool IsLinkExisted(UInt64 keyLink)
        {
            return m_mapLinks.ContainsKey(keyLink);
        }

        /// <summary>
        /// If any link key has NetId at either end, those links are deleted and the trace sets are
        /// left alone. Only when no key matches is NetId removed from the trace sets. The return
        /// value tells whether anything changed.
        /// </summary>
        public bool RemoveNetId(uint NetId)
        {
            bool wasModified = false;

            var arrToRemove = new HashSet<UInt64>();
            foreach (var key in m_mapLinks.Keys)
            {
                uint IdFrom;
                uint IdTo;
                Main.GetDWords(key, out IdFrom, out IdTo);
                if ((IdFrom == NetId) || (IdTo == NetId))
                    arrToRemove.Add(key);
            }
            if (arrToRemove.Count > 0)
            {
                if (!wasModified)
                {
                    wasModified = true;
                    TryModify();
                }
                foreach (var key in arrToRemove)
                {
                    m_mapLinks.Remove(key);
                }
            }
            else
            {
                foreach (var link in m_mapLinks.Values)
                {
                    if (link.TraceNetIds.Contains(NetId))
                    {
                        if (!wasModified)
                        {
                            wasModified = true;
                            TryModify();
                        }
                        link.TraceNetIds.Remove(NetId);

                    }
                }
            }
            return wasModified;
        }

        /// <summary>
        /// Returns a new dictionary, so later changes to the links do not affect it.
        /// </summary>
        public Dictionary<UInt64, bool> GetTracedStates()
        {
            var dict = new Dictionary<UInt64, bool>();
            var enumerator = m_mapLinks.GetEnumerator();
            while (enumerator.MoveNext())
            {
                dict.Add(enumerator.Current.Key, enumerator.Current.Value.Traced);
            }
            return dict;
        }

        /// <summary>
        /// Calls the base TryModify with kNone and then returns true in every case, so the guards
        /// in the mutators always proceed.
        /// </summary>
        public bool TryModify()
        {
            TryModify(ModifyFlags.kNone);
            return true;
        }

        public override void OnDraw(GeometryBuilder Builder)
        {
            // The builder is cleared first so that each redraw reflects only the current map.
            Builder.Clear();
            Builder.Is3d = true;
            Builder.LineType = LineTypes.ByObject;
            Builder.LineWidth = LineWeights.ByObject;

            foreach (var link in m_mapLinks.Values)
            {
                if (link.Traced)
                    Builder.Color = Main.ColorHL;
                else
                    Builder.Color = Colors.ByObject;
                    
                Builder.DrawLine(link.posFrom, link.posTo);
            }
        }

        //Трансформирование
        public override void OnTransform(Matrix3d tfm)
        {
            if (!TryModify())
                return;

            foreach (var item in m_mapLinks.Values)
            {
                item.posFrom.TransformBy(tfm);
                item.posTo.TransformBy(tfm);
            }
        }

        //Переопределение функции редактирования для 
        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lInsertType)
        {
            // Only one connectors table is open at a time, and the flag is set when the form is
            // shown below.
            if (Main.IsConnectorsTableFormVisible)
                return hresult.e_Abort; //Уже показана таблица соединения

            //Если проект в другой таблице 
            var idnet = McProjectLevelManager.GetNetworkProperty(DbEntity, "NetNetId");
            // The network property must be a boxed Int32; anything else aborts the edit.
            if (!(idnet is Int32))
                return hresult.e_Abort;

            uint idNet = (uint)((Int32)idnet);
            uint idActive = Main.NetSwitcher.ActiveManager.NetId;
            // When the entity's network is not the active one, the project's networks are reread,
            // this network is activated and the tab is rebuilt, so that the table opens on this
            // entity's network.
            if (idNet != idActive)
            {
                var prj = McProjectLevelManager.GetEntityProject(DbEntity);
                if (prj == null)
                    return hresult.e_Abort;

                Main.NetSwitcher.ReadActiveProjectNetworks(McNetSwitcher.ReadNetworkModes.Command);
                Main.NetSwitcher.ActivateNetwork(prj.ID, idNet);
                Main.NetTab.RebuildTab();
            }
            var form = new ConnectorsTableForm();
            // Shown modeless, so the edit returns at once while the table stays open.
            form.Show(McContext.MainWindow());
            Main.IsConnectorsTableFormVisible = true;
            return hresult.s_Ok;
        }
    }
}
