/*
 * Builds a connectivity scheme of points and segments from the project's connectors, equipment and
 * trace segments, and reads and writes the table of links between connectors. RebuildScheme gets
 * its raw data through m_TopMgr.MgrProject, then filters and renumbers it, joins segment ends to
 * points, attaches stand-alone points to the nearest straight segment, and splits segments where
 * they cross. The results go into m_listSchemePoints, m_mapSchemeId2Points and
 * m_mapSchemeSegments; the properties rebuild these lazily and GetGeometryPath walks them to turn
 * a chain of point SchemeIds into geometry. LinkTableRead and LinkTableWrite convert between the
 * stored link list and an adjacency map plus a map keyed by id pair. adInitLinksInformation fills
 * the ad* caches through LinkTableRead and then loads traced states, and CreateCollectionLinks
 * adds two-way entries between two object collections to an adjacency map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.AplicationServices;
using MapiBaseTypes;
using MapiForms;

namespace McConnection
{
    /// <summary>
    /// Менеджер виртуального уровня "Схема"
    /// </summary>
    public class McSchemeLevelManager : McVirtualLevelManager
    {
        /// <summary>
        /// Все точки схемы верхнего уровня
        /// </summary>
        private List<McSchemePoint> m_listSchemePoints;

        /// <summary>
        /// Словарь соответствия - ключ: SchemeId вершины схемы верхнего уровня, значение - индекс в списке <c>m_listSchemePoints</c>
        /// </summary>
        private Dictionary<uint, int> m_mapSchemeId2Points;

        /// <summary>
        /// Все сегменты схемы верхнего уровня
        /// </summary>
        private Dictionary<uint, McSchemeSegment> m_mapSchemeSegments;

        /// <summary>
        /// The first read with no scheme built runs an unfiltered RebuildScheme. If that rebuild
        /// fails early, because TryReady is false or the project returns no connectors, the field
        /// stays null and null is returned. Once built, data from an earlier filtered rebuild is
        /// returned unchanged, because a rebuild only happens while the field is null.
        /// </summary>
        public List<McSchemePoint> SchemePoints
        {
            get
            {
                if (null == m_listSchemePoints)
                    RebuildScheme(null, null);
                return m_listSchemePoints;
            }
        }

        /// <summary>
        /// The dictionary is filled only near the end of RebuildScheme, after the isolated points
        /// are attached. A rebuild that fails earlier therefore leaves it null, and this getter
        /// then returns null.
        /// </summary>
        public Dictionary<uint, int> ShemeId2PointIndex
        {
            get
            {
                if (null == m_listSchemePoints || null == m_mapSchemeId2Points)
                    RebuildScheme(null, null);
                return m_mapSchemeId2Points;
            }
        }

        /// <summary>
        /// Built after the crossing lists are sorted. It holds every segment, including tail pieces
        /// created while splitting that are not added back to the working list.
        /// </summary>
        public Dictionary<uint, McSchemeSegment> SchemeSegments
        {
            get
            {
                if (null == m_mapSchemeSegments)
                    RebuildScheme(null, null);
                return m_mapSchemeSegments;
            }
        }

        /// <summary>
        /// McNetCustomInfo for connector objects as defined connector netid
        /// </summary>
        private Dictionary<uint, McNetCustomInfo> m_mapADConnectors = new Dictionary<uint, McNetCustomInfo>();

        /// <summary>
        /// Exposes the live dictionary rather than a copy. adInitLinksInformation replaces the
        /// field by reference through LinkTableRead, so a reference read before that call points to
        /// the old, emptied dictionary.
        /// </summary>
        internal Dictionary<uint, McNetCustomInfo> adConnectors => m_mapADConnectors;

        /// <summary>
        /// Linked netids for connector objects as defined connector netid
        /// </summary>
        private Dictionary<uint, List<uint>> m_mapADIdLinks = new Dictionary<uint, List<uint>>();

        /// <summary>
        /// Adjacency filled by LinkTableRead: each key lists the ids it links to. Duplex links also
        /// appear under the target id.
        /// </summary>
        internal Dictionary<uint, List<uint>> adIdLinks => m_mapADIdLinks;

        /// <summary>
        /// m_mapADLinksData for connector objects as defined links id
        /// </summary>
        private Dictionary<ulong, McNetLink> m_mapADLinksData = new Dictionary<ulong, McNetLink>();

        /// <summary>
        /// Keyed by the value Main.MakeUInt64 builds from an ordered id pair. Each link is stored
        /// under both orders of its pair.
        /// </summary>
        internal Dictionary<ulong, McNetLink> adLinksData => m_mapADLinksData;

        /// <summary>
        /// m_mapADLinkStates for connector objects as defined links id
        /// </summary>
        private Dictionary<ulong, bool> m_mapADLinkStates = new Dictionary<ulong, bool>();

        /// <summary>
        /// adInitLinksInformation swaps this reference for the dictionary returned by
        /// GetTracedStates when one exists. Otherwise it stays the emptied instance.
        /// </summary>
        internal Dictionary<ulong, bool> adLinkStates => m_mapADLinkStates;

        /// <summary>
        /// Is data is valid or not
        /// </summary>
        private bool m_IsADValidLinksData = false;

        /// <summary>
        /// Holds only the result of the last LinkTableRead made by adInitLinksInformation.
        /// adUnInitLinksInformation resets it to false.
        /// </summary>
        public bool adIsValidLinksData => m_IsADValidLinksData;

        /// <summary>
        /// Only forwards the top manager to the base class. The ad* maps start empty from their
        /// initialisers, and the scheme collections stay null until the first RebuildScheme.
        /// </summary>
        public McSchemeLevelManager(McTopManager TopMgr) : base(TopMgr)
        {

        }

        /// <summary>
        /// Проверить готовность менеджера к работе
        /// </summary>
        /// <returns></returns>
        public override bool IsReady()
        {
            // Adds no condition of its own, so readiness is exactly the base class result.
            if (!base.IsReady())
                return false;
            return true;
        }

        /// <summary>
        /// Инициализация схемы связности помощь
        /// </summary>
        /// <returns></returns>
        public override bool Init()
        {
            // No scheme data is built here. The scheme is built lazily by the properties or by an
            // explicit RebuildScheme call.
            if (!base.Init())
                return false;
            return true;
        }

        /// <summary>
        /// Синхронизация таблица таблицы объекты/связи
        /// </summary>
        /// <param name="mapCustomInfo">Информация о всех объектах</param>
        /// <param name="listLinks">Таблица связей</param>
        /// <param name="bAutoWriteTable">Автозапись если таблица требует изменений</param>
        /// <returns></returns>
        bool LinkTableSynchronize(ref Dictionary<uint, McNetCustomInfo> mapCustomInfo, ref List<McNetLink> listLinks, bool bAutoWriteTable)
        {
            // Основная проверка готовности менеджера уровня
            if (!TryReady())
                return false;

            // Параметры должны быть заданы, иначе не имеет смысла нет результативности
            if (mapCustomInfo == null || listLinks == null) // exteral params is wrong
                return false;

            // Prefers the connector info already cached on the project. It queries all connectors
            // only when that cache is null, and fails before touching mapCustomInfo if both
            // sources are null.
            Dictionary<uint, McNetCustomInfo> connectors = m_TopMgr.MgrProject.ConnectorsNetInfo;
            if (null == connectors)
                connectors = m_TopMgr.MgrProject.GetNetObjectsCustomInfo(QueryNetObjects.AllConnectors, true);
            if (null == connectors)
                return false;
            // Copies the connectors so that adding equipment below never changes the project's
            // cached ConnectorsNetInfo. The caller's ref variable now points to this new
            // dictionary, not to the one it passed in.
            mapCustomInfo = new Dictionary<uint, McNetCustomInfo>(connectors);

            // Входящие linked простое оборудование
            Dictionary<uint, McNetCustomInfo> simpleLinkedEquipNetInfo = m_TopMgr.MgrProject.EquipmentNetInfo;
            // Equipment info is optional: when neither the cache nor the query gives any, the map
            // holds only connectors and the method still goes on.
            if (null == simpleLinkedEquipNetInfo)
                simpleLinkedEquipNetInfo = m_TopMgr.MgrProject.GetNetObjectsCustomInfo(QueryNetObjects.AllEquipment, true);
            if (simpleLinkedEquipNetInfo != null)
            {
                foreach (McNetCustomInfo info in simpleLinkedEquipNetInfo.Values)
                {
                    // Only equipment with no children is added. The indexer overwrites rather than
                    // throws, so equipment sharing a NetId with a connector replaces that
                    // connector's entry.
                    if (info.ChildrenCount == 0)
                        mapCustomInfo[info.NetId] = info;
                }
            }

            // Чтение таблицы связности коннекторов
            List<McNetLink> links = m_TopMgr.MgrProject.ReadConnectorsLinks();
            // A null read fails the call, but mapCustomInfo has already been replaced with the
            // fresh copy by this point.
            if (null == links)
                return false;
            // listLinks now refers to the list returned by the project, and the pruning below
            // removes items from that list in place.
            listLinks = links;

            // The count before pruning is kept only to tell whether any link was dropped.
            int nLinkCount = listLinks.Count;

            // Выкинуть связи, id которых нет в списке коннекторов завершаем. Файл надо перезаписать.
            for (int i = 0; i < listLinks.Count;)
            {
                // i advances only when a link is kept, because RemoveAt shifts the following items
                // down one place. Example: [A→B, X→B, C→D] where X is unknown: index 0 is kept,
                // index 1 is removed, and C→D moves to index 1 and is checked next.
                if (!mapCustomInfo.ContainsKey(listLinks[i].IdFrom))
                {
                    listLinks.RemoveAt(i);
                    continue;
                }
                if (!mapCustomInfo.ContainsKey(listLinks[i].IdTo))
                {
                    listLinks.RemoveAt(i);
                    continue;
                }
                ++i;
            }

            int nCurrLinkCount = listLinks.Count;

            // The table is rewritten only if something was pruned and the caller asked for it.
            // LinkTableRead passes false, so reading never writes.
            if (nLinkCount != nCurrLinkCount && bAutoWriteTable == true)
            {
                m_TopMgr.MgrProject.WriteConnectorsLinks(listLinks);
            }

            // Succeeds even when the link list is empty after pruning.
            return true;
        }

        /// <summary>
        /// Чтение таблицы соединений коллиноров поддерживаемого вида {id из}{id в}{флаг: 0 или 1 (двустороннее выполнение)}
        /// </summary>
        /// <param name="mapCustomInfo"></param>
        /// <param name="mapIdLinks"></param>
        /// <param name="mapLinksData"></param>
        /// <returns></returns>
        public bool LinkTableRead(ref Dictionary<uint, McNetCustomInfo> mapCustomInfo, ref Dictionary<uint, List<uint>> mapIdLinks, ref Dictionary<ulong, McNetLink> mapLinksData)
        {
            // Основная проверка готовности менеджера уровня
            if (!TryReady())
                return false;

            // Параметры должны быть заданы, иначе не имеет смысла нет результативности
            if (mapCustomInfo == null || mapIdLinks == null || mapLinksData == null) // exteral params is wrong
                return false;

            // The maps are cleared here, but mapCustomInfo is then replaced by reference inside
            // LinkTableSynchronize, so the caller receives a copy of the project dictionary.
            mapCustomInfo.Clear();
            // The caller's maps are emptied in place before refilling, so data from an earlier
            // read does not survive.
            mapIdLinks.Clear();
            mapLinksData.Clear();

            // Starts as an empty list only to pass the null check in LinkTableSynchronize, which
            // replaces it with the project's pruned list.
            List<McNetLink> syncLinks = new List<McNetLink>();
            if (!LinkTableSynchronize(ref mapCustomInfo, ref syncLinks, false))
                return false;

            // Builds the adjacency from the pruned links. Contains stops a target id from being
            // added twice when the table repeats a link.
            foreach (McNetLink link in syncLinks)
            {
                List<uint> ids = null;
                if (mapIdLinks.TryGetValue(link.IdFrom, out ids))
                {
                    if (!ids.Contains(link.IdTo))
                        ids.Add(link.IdTo);
                }
                else
                {
                    ids = new List<uint>();
                    ids.Add(link.IdTo);
                    mapIdLinks.Add(link.IdFrom, ids);
                }
                // Если двухстороннее соединение
                if ((link.Flags & LinkFlags.Duplex) != 0)
                {
                    // The reverse entry is added only for Duplex links. Example: a Duplex 5→7
                    // gives mapIdLinks[5]={7} and mapIdLinks[7]={5}; without Duplex only
                    // mapIdLinks[5]={7} exists.
                    ids = null;
                    if (mapIdLinks.TryGetValue(link.IdTo, out ids))
                    {
                        if (!ids.Contains(link.IdFrom))
                            ids.Add(link.IdFrom);
                    }
                    else
                    {
                        ids = new List<uint>();
                        ids.Add(link.IdFrom);
                        mapIdLinks.Add(link.IdTo, ids);
                    }
                }
            }

            // Unlike the adjacency, both key orders are stored whatever the Duplex flag, so a
            // lookup by either order finds the link. When two records cover the same pair of ids,
            // the later one in the list wins under both keys.
            foreach(McNetLink link in syncLinks)
            {
                ulong uDir = Main.MakeUInt64(link.IdFrom, link.IdTo);
                ulong uBack = Main.MakeUInt64(link.IdTo, link.IdFrom);
                mapLinksData[uDir] = link;
                mapLinksData[uBack] = link;
            }

            return true;
        }

        /// <summary>
        /// Записать таблицу учета соединений коллиноров поддерживаемого вида {id из}{id в}{флаг: 0 или 1 (двустороннее выполнение)}
        /// </summary>
        /// <param name="mapIdLinks"></param>
        /// <param name="mapLinksData"></param>
        /// <returns></returns>
        public bool LinkTableWrite(Dictionary<uint, List<uint>> mapIdLinks, Dictionary<ulong, McNetLink> mapLinksData)
        {
            // Основная проверка готовности менеджера уровня
            if (!TryReady())
                return false;

            // Rebuilds a flat link list from the adjacency map. A null map produces an empty list,
            // which is still passed to WriteConnectorsLinks.
            List<McNetLink> links = new List<McNetLink>();
            if (mapIdLinks != null)
            {
                // Каждый ключ => id из... список id в, в которые входят все id
                foreach (var idLinks in mapIdLinks)
                {
                    // Every (key, target) pair becomes its own record, so a two-way connection is
                    // written as two records.
                    foreach (var idResult in idLinks.Value)
                    {
                        McNetLink link = new McNetLink();
                        link.IdFrom = idLinks.Key;
                        link.IdTo = idResult;
                        link.Flags = 0;

                        // A link is marked Duplex when the target also lists the source. Example:
                        // {5:[7], 7:[5]} writes 5→7 Duplex and 7→5 Duplex, and {5:[7]} alone
                        // writes 5→7 with flags 0.
                        List<uint> backIds = null;
                        // Если существует обратная линия
                        if (mapIdLinks.TryGetValue(link.IdTo, out backIds))
                        {
                            if (backIds.Contains(link.IdFrom))
                                link.Flags = LinkFlags.Duplex;
                        }

                        links.Add(link);
                    }
                }
            }
            // Writes the whole list, replacing the stored table with what the map holds. The
            // method reports success whatever this call does.
            m_TopMgr.MgrProject.WriteConnectorsLinks(links);

            return true;
        }

        /// <summary>
        /// Запросить перестроение схемы верхнего уровня.
        /// В процессе перестроения сформируются точки и сегменты схемы
        /// </summary>
        /// <param name="hsetFilterEquipNetIds">Фильтер оборудования (nullptr, если не нужен)</param>
        /// <param name="hsetFilterDirTraceNetIds">Фильтер трасс (nullptr, если не нужен)</param>
        /// <returns>Успешность выполнения</returns>
        public bool RebuildScheme(HashSet<uint> hsetFilterEquipNetIds, HashSet<uint> hsetFilterDirTraceNetIds)
        {
            // Основная проверка готовности менеджера уровня
            if (!TryReady())
                return false;

            // Сброс схемы соединительной линии
            if (null != m_listSchemePoints)
                m_listSchemePoints.Clear();
            // The list is cleared here and then replaced by a new reference from
            // GetSchemeConnectors, so a list obtained earlier through SchemePoints ends up empty.
            // The two dictionaries are cleared and reused.
            if (null != m_mapSchemeId2Points)
                m_mapSchemeId2Points.Clear();
            if (null != m_mapSchemeSegments)
                m_mapSchemeSegments.Clear();

            // The counter is passed by ref to each project getter in turn. After them it is used
            // as the next free SchemeId for every point and segment created below.
            uint curSchemeId = 1;

            // Построение списка схемных вершин
            m_listSchemePoints = m_TopMgr.MgrProject.GetSchemeConnectors(ref curSchemeId);
            // Equipment points are appended to the connector points only when both lists exist.
            List<McSchemePoint> listEquipPoints = m_TopMgr.MgrProject.GetSchemeEquipment(ref curSchemeId);
            if (null != listEquipPoints && null != m_listSchemePoints)
                m_listSchemePoints.AddRange(listEquipPoints);

            // Построение списка схемных сегментов
            List<McSchemeSegment> listSchemeSegments = m_TopMgr.MgrProject.GetSchemeSegments(ref curSchemeId);

            // A failure here leaves the dictionaries cleared and m_listSchemePoints either null or
            // unfiltered, so the properties may return empty or null data.
            if (null == m_listSchemePoints || null == listSchemeSegments)
                return false;

            // Проверка надо ли отфильтровать объекты чтобы учесть только заданное таблицами
            bool bDirtyRenumber_Trace = false;
            // Keeps only segments whose trace NetId is in the filter. The list is replaced, and
            // renumbering is requested, only when at least one segment was dropped.
            if (null != hsetFilterDirTraceNetIds)
            {
                List<McSchemeSegment> listFilteredSchemeSegments = new List<McSchemeSegment>();
                foreach (McSchemeSegment segment in listSchemeSegments)
                {
                    if (hsetFilterDirTraceNetIds.Contains(segment.NetId))
                        listFilteredSchemeSegments.Add(segment);
                }
                if (listFilteredSchemeSegments.Count != listSchemeSegments.Count)
                {
                    bDirtyRenumber_Trace = true;
                    listSchemeSegments.Clear();
                    listSchemeSegments = listFilteredSchemeSegments;
                }
            }

            // The caller's equipment filter set is changed in place: the start and end net ids of
            // every kept segment are added, so points attached to the remaining traces survive the
            // point filter even if they were not listed.
            if (null != hsetFilterEquipNetIds)
            {
                foreach (McSchemeSegment segment in listSchemeSegments)
                {
                    if (segment.StartNetId != 0)
                        hsetFilterEquipNetIds.Add(segment.StartNetId);
                    if (segment.EndNetId != 0)
                        hsetFilterEquipNetIds.Add(segment.EndNetId);
                }
            }

            bool isDir = false;
            // Same pattern as the trace filter: the point list is swapped and renumbering
            // requested only when a point was removed.
            if (null != hsetFilterEquipNetIds)
            {
                List<McSchemePoint> listFilteredSchemePoints = new List<McSchemePoint>();
                foreach (McSchemePoint point in m_listSchemePoints)
                {
                    if (hsetFilterEquipNetIds.Contains(point.NetId))
                        listFilteredSchemePoints.Add(point);
                }
                if (listFilteredSchemePoints.Count != m_listSchemePoints.Count)
                {
                    isDir = true;
                    m_listSchemePoints.Clear();
                    m_listSchemePoints = listFilteredSchemePoints;
                }
            }

            // After filtering, ids are made dense: points first, then segments. Example: 3 points
            // and 2 segments get points 1, 2, 3 and segments 4, 5, and the counter ends at 6.
            // Without filtering, the ids from the getters are kept.
            if (isDir || bDirtyRenumber_Trace)
            {
                curSchemeId = 1;
                foreach (McSchemePoint point in m_listSchemePoints)
                {
                    point.SchemeId = curSchemeId;
                    ++curSchemeId;
                }
                foreach (McSchemeSegment segment in listSchemeSegments)
                {
                    segment.SchemeId = curSchemeId;
                    ++curSchemeId;
                }
            }

            // Накопленные индексы сегментов, у которых присоединяемый объект нижнего уровня не найден среди точек схемы
            HashSet<int> hsetFixIndicies = new HashSet<int>();

            // For each unresolved segment end there are three cases. A known NetId reuses the
            // matching point; an unknown NetId records the segment index for the second pass; a
            // NetId of 0 creates a new free point at that end with the next SchemeId.
            for (int i = 0; i < listSchemeSegments.Count; ++i) // Цикл 1. Исходный проход. Присваиваются SchemeId начальные и конечные.
                // Где нет SchemeId должен быть заполнен NetId для определения соединенного объекта нижнего уровня. Это объект оборудования или высоты
            {
                // Neighbours in list order are needed to share points between consecutive pieces
                // of one trace.
                McSchemeSegment segPrev = i == 0 ? null : listSchemeSegments[i - 1];
                McSchemeSegment segCurr = listSchemeSegments[i];
                McSchemeSegment segNext = listSchemeSegments.Count - 1 == i ? null : listSchemeSegments[i + 1];

                if (segCurr.StartSchemeId == 0)
                {
                    McSchemePoint point = null;

                    if (segCurr.StartNetId != 0)
                    {
                        int nPointIndex = -1;
                        // Linear search, so this pass costs about points × segments comparisons.
                        // The first point with the NetId wins.
                        for (int j = 0; j < m_listSchemePoints.Count; ++j)
                            if (m_listSchemePoints[j].NetId == segCurr.StartNetId)
                            {
                                nPointIndex = j;
                                break;
                            }
                        if (nPointIndex != -1)
                            point = m_listSchemePoints[nPointIndex];
                        else
                            hsetFixIndicies.Add(i);
                    }
                    else
                    {
                        point = new McSchemePoint();
                        point.pos = segCurr.ptStart;
                        point.SchemeId = curSchemeId;
                        m_listSchemePoints.Add(point);
                        ++curSchemeId;
                    }

                    if (null != point)
                    {
                        point.hsetStartSchemeSegIds.Add(segCurr.SchemeId);
                        segCurr.StartSchemeId = point.SchemeId;
                        // Consecutive pieces of the same trace, with the same NetId and SchemeIds
                        // differing by 1, share the joint. Example: segments 10 and 11 of NetId
                        // 42: the point made for segment 11's start also becomes segment 10's end.
                        if (null != segPrev && segPrev.NetId == segCurr.NetId && segPrev.SchemeId + 1 == segCurr.SchemeId)
                        {
                            point.hsetEndSchemeSegIds.Add(segPrev.SchemeId);
                            segPrev.EndSchemeId = point.SchemeId;
                        }
                    }
                }
                // Mirror of the start case. Here the shared joint is passed forward to the next
                // piece's start, so that piece's start is already set when the loop reaches it.
                if (segCurr.EndSchemeId == 0)
                {
                    McSchemePoint point = null;

                    if (segCurr.EndNetId != 0)
                    {
                        int nPointIndex = -1;
                        for (int j = 0; j < m_listSchemePoints.Count; ++j)
                            if (m_listSchemePoints[j].NetId == segCurr.EndNetId)
                            {
                                nPointIndex = j;
                                break;
                            }
                        if (nPointIndex != -1)
                            point = m_listSchemePoints[nPointIndex];
                        else
                            hsetFixIndicies.Add(i);
                    }
                    else
                    {
                        point = new McSchemePoint();
                        point.pos = segCurr.ptEnd;
                        point.SchemeId = curSchemeId;
                        m_listSchemePoints.Add(point);
                        ++curSchemeId;
                    }

                    if (null != point)
                    {
                        point.hsetEndSchemeSegIds.Add(segCurr.SchemeId);
                        segCurr.EndSchemeId = point.SchemeId;
                        if (null != segNext && segNext.NetId == segCurr.NetId && segNext.SchemeId - 1 == segCurr.SchemeId)
                        {
                            point.hsetStartSchemeSegIds.Add(segNext.SchemeId);
                            segNext.StartSchemeId = point.SchemeId;
                        }
                    }
                }
            }

            // Цикл 2. Проход по ненайденным коннекторам. Некоторые коннекторы могли короче построенных трасс, поэтому она сегмент разбит трассе, но присоединения нет.
            // После этого этапа необходимо выполнить разбивку трассы на точках коннекторов
            if (hsetFixIndicies.Count > 0)
            {
                // Resolves ends whose NetId names a trace rather than a point. It looks for a
                // segment of that trace whose already resolved start or end lies within Main.tol
                // of this end, and reuses that end's point.
                foreach (int iSegIndex in hsetFixIndicies)
                {
                    McSchemeSegment segCurr = listSchemeSegments[iSegIndex];

                    if (segCurr.StartSchemeId == 0 && segCurr.StartNetId != 0)
                    {
                        for (int i = 0; i < listSchemeSegments.Count; ++i)
                        {
                            McSchemeSegment seg = listSchemeSegments[i];
                            if (seg.NetId != segCurr.StartNetId)
                                continue;

                            // Each flag needs both a geometric match and a resolved id. If both
                            // flags hold, the point met first in the list is used.
                            bool isStart = seg.ptStart.IsEqualTo(segCurr.ptStart, Main.tol) && seg.StartSchemeId != 0;
                            bool isEnd = seg.ptEnd.IsEqualTo(segCurr.ptStart, Main.tol) && seg.EndSchemeId != 0;
                            if (!isStart && !isEnd)
                                continue;

                            for (int j = 0; j < m_listSchemePoints.Count; ++j)
                            {
                                McSchemePoint point = m_listSchemePoints[j];
                                if ((isStart && point.SchemeId == seg.StartSchemeId) || (isEnd && point.SchemeId == seg.EndSchemeId))
                                {
                                    point.hsetStartSchemeSegIds.Add(segCurr.SchemeId);
                                    segCurr.StartSchemeId = point.SchemeId;
                                    break;
                                }
                            }
                            // The search stops at the first segment of the trace that matches by
                            // geometry, even if no point with its id was found. Ends that still
                            // have no match keep a SchemeId of 0.
                            break;
                        }
                    }

                    if (segCurr.EndSchemeId == 0 && segCurr.EndNetId != 0)
                    {
                        for (int i = 0; i < listSchemeSegments.Count; ++i)
                        {
                            McSchemeSegment seg = listSchemeSegments[i];
                            if (seg.NetId != segCurr.EndNetId)
                                continue;

                            bool isStart = seg.ptStart.IsEqualTo(segCurr.ptEnd, Main.tol) && seg.StartSchemeId != 0;
                            bool isEnd = seg.ptEnd.IsEqualTo(segCurr.ptEnd, Main.tol) && seg.EndSchemeId != 0;
                            if (!isStart && !isEnd)
                                continue;

                            for (int j = 0; j < m_listSchemePoints.Count; ++j)
                            {
                                McSchemePoint point = m_listSchemePoints[j];
                                if ((isStart && point.SchemeId == seg.StartSchemeId) || (isEnd && point.SchemeId == seg.EndSchemeId))
                                {
                                    point.hsetEndSchemeSegIds.Add(segCurr.SchemeId);
                                    segCurr.EndSchemeId = point.SchemeId;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }

            var p3 = System.Diagnostics.Stopwatch.StartNew();

            // Цикл 3. Самостоятельные точки. Соединение. Ходить можно и сквозь оборудование. Если написано, может присоединится, а не висеть в воздухе как патологический урод.
            // А когда происходит присоединение - пусть будет по кратчайшему пути.
            uint curSchemeId2 = curSchemeId;
            List<McSchemePoint> listBranchPoints = new List<McSchemePoint>();
            List<McSchemeSegment> listBranchSegments = new List<McSchemeSegment>();

            Dictionary<uint, McNetCustomInfo> connectorsNetInfo = m_TopMgr.MgrProject.ConnectorsNetInfo;
            Dictionary<uint, McNetCustomInfo> tracesNetInfo = m_TopMgr.MgrProject.TracesNetInfo;

            // Only points that have a NetId and that no segment starts or ends at are connected
            // here. Each gets a path to the closest straight segment.
            foreach (McSchemePoint point in m_listSchemePoints)
            {
                if (0 == point.hsetStartSchemeSegIds.Count && 0 == point.hsetEndSchemeSegIds.Count && point.NetId != 0)
                {
                    bool bHasDirection = false;
                    Vector3d direction = Vector3d.Identity;

                    // Direction and template come from the connector info. Points that are not
                    // connectors keep no direction and a template of 0.
                    long nTemplateUid = 0;
                    if (null != connectorsNetInfo)
                    {
                        McNetCustomInfo info = null;
                        if (connectorsNetInfo.TryGetValue(point.NetId, out info))
                        {
                            bHasDirection = info.HasDirection;
                            if (bHasDirection)
                                direction = info.Direction;
                            nTemplateUid = info.TemplateTraceUId;
                        }
                    }

                    // One candidate per straight segment: where the point would land and by which
                    // route.
                    List<McNetNearSegPlace> listProperDistanceAndDir = new List<McNetNearSegPlace>();

                    foreach (McSchemeSegment segment in listSchemeSegments)
                    {
                        // Сегмент заведомо разбит. Обращение только к тем, которые были изначально
                        if (segment.SchemeId > curSchemeId2 || segment.gType != EntityGeomType.LINE)
                            continue;
                        
                        McNetNearSegPlace place = new McNetNearSegPlace();
                        place.bHasDirection = bHasDirection;
                        LineSeg3d line = new LineSeg3d(segment.ptStart, segment.ptEnd);

                        // ptToPoint is the foot on the infinite line; ptNear is clamped to the
                        // segment. They differ when the foot falls past an end.
                        Point3d ptToPoint = line.Line.ClosestPointTo(point.pos);
                        Point3d ptNear = line.ClosestPointTo(point.pos);
                        Point3d ptDir = Point3d.Origin;
                        
                        if (place.bHasDirection) // С углом если имеется направление
                        {
                            // When the connector direction is perpendicular to the segment, moving
                            // along it leads straight to the foot, so the direction is dropped and
                            // the plain nearest point is used.
                            if (direction.IsPerpendicularTo(line.Direction, Main.tol))
                            {
                                place.bHasDirection = false;
                            }
                            else
                            {
                                // Goes along the unit direction for the distance to the foot, then
                                // drops onto the segment. Example: point (0,5,0), segment on the X
                                // axis, direction (1,-1,0) normalised: distance 5 gives ptDir ≈
                                // (3.54,1.46,0) and ptNear ≈ (3.54,0,0) if that lies inside the
                                // segment.
                                ptDir = point.pos + direction.GetNormal() * (ptToPoint - point.pos).Length; // вторая точка
                                ptNear = line.ClosestPointTo(ptDir);
                            }
                        }
                        else
                        {
                            // Without a direction, an L-shaped route is used when the foot lies
                            // beyond the segment and the two approach vectors differ by more than
                            // the threshold. Example: point (12,5), segment (0,0)-(10,0): foot
                            // (12,0), ptNear (10,0), an angle of about 21.8°, so the route goes
                            // through (12,0).
                            if (!ptToPoint.IsEqualTo(ptNear, Main.tol))
                            {
                                // Не перп., но есть угол более пяти градусов
                                Vector3d eToNoDir = ptToPoint - point.pos;
                                Vector3d eToNear = ptNear - point.pos;
                                if (Util.FGT(eToNoDir.GetAngleTo(eToNear), Util.A2R(5.0)))
                                {
                                    ptDir = ptToPoint;
                                    place.bHasDirection = true;
                                    place.bConnectAsL = true;
                                }
                            }
                        }

                        McNetCustomInfo trInfo = null;
                        if (tracesNetInfo.TryGetValue(segment.NetId, out trInfo))
                        {
                            place.TemplateUId = trInfo.TemplateUId;
                        }
                        place.SegSchemeId = segment.SchemeId;
                        // Squared distance from the point to the final landing point ptNear, not
                        // the length of the whole route. It is used only for comparison.
                        place.rDistParam = (ptNear - point.pos).LengthSqrd;
                        place.ptNear = ptNear;
                        place.ptDirection = ptDir;
                        listProperDistanceAndDir.Add(place);
                    }

                    if (listProperDistanceAndDir.Count != 0)
                    {
                        // Large starting values so that the first candidate always becomes the
                        // best.
                        double rBest = 1e+308;
                        double rBestMatchTemplate = 1e+308;

                        McNetNearSegPlace placeBest = null;
                        // Strict < keeps the earliest candidate when distances tie.
                        foreach (McNetNearSegPlace place in listProperDistanceAndDir)
                        {
                            if (place.rDistParam < rBest)
                            {
                                rBest = place.rDistParam;
                                placeBest = place;
                            }
                            if (nTemplateUid != 0 && nTemplateUid == place.TemplateUId && place.rDistParam < rBestMatchTemplate)
                            {
                                rBestMatchTemplate = place.rDistParam;
                            }
                        }

                        if (placeBest != null)
                        {
                            // A directional or L route adds two segments, point → ptDirection →
                            // ptNear, with a new intermediate point at ptDirection.
                            if (placeBest.bHasDirection)
                            {
                                McSchemePoint pointDirectionPerpendicular = new McSchemePoint();
                                pointDirectionPerpendicular.pos = placeBest.ptDirection;
                                // Each new id takes the current counter value and then advances
                                // it, so every point and segment made here gets a distinct id.
                                pointDirectionPerpendicular.SchemeId = curSchemeId++;
                                listBranchPoints.Add(pointDirectionPerpendicular);

                                McSchemeSegment newSegmentToDirection = new McSchemeSegment();
                                newSegmentToDirection.SchemeId = curSchemeId++;
                                newSegmentToDirection.NetOrder = 0;
                                newSegmentToDirection.ptStart = point.pos;
                                newSegmentToDirection.ptEnd = placeBest.ptDirection;
                                newSegmentToDirection.StartSchemeId = point.SchemeId;
                                newSegmentToDirection.EndSchemeId = pointDirectionPerpendicular.SchemeId;
                                newSegmentToDirection.gType = EntityGeomType.LINE;
                                newSegmentToDirection.box = new LineSeg3d(point.pos, placeBest.ptDirection).boundBlock();
                                newSegmentToDirection.rLength = (point.pos - placeBest.ptDirection).Length;
                                listBranchSegments.Add(newSegmentToDirection);

                                point.hsetStartSchemeSegIds.Add(newSegmentToDirection.SchemeId);
                                pointDirectionPerpendicular.hsetEndSchemeSegIds.Add(newSegmentToDirection.SchemeId);

                                McSchemePoint pointOnSegment = null;
                                // Only L routes try to reuse an existing end point of the target
                                // segment; a plain directional route always lands on a new point.
                                // GetPlaceNearestBoundPoint returns a point only when ptNear sits
                                // on a resolved end of the segment.
                                if (placeBest.bConnectAsL)
                                    pointOnSegment = GetPlaceNearestBoundPoint(placeBest, listSchemeSegments, m_listSchemePoints);
                                // A new landing point inside the target segment is not an end of
                                // it yet. The crossing and splitting passes below join it, because
                                // they find the new segment touching the target at ptNear.
                                if (null == pointOnSegment)
                                {
                                    pointOnSegment = new McSchemePoint();
                                    pointOnSegment.pos = placeBest.ptNear;
                                    pointOnSegment.SchemeId = curSchemeId++;
                                    listBranchPoints.Add(pointOnSegment);
                                }

                                McSchemeSegment newSegmentToSegment = new McSchemeSegment();
                                newSegmentToSegment.SchemeId = curSchemeId++;
                                newSegmentToSegment.NetOrder = 0;
                                newSegmentToSegment.ptStart = placeBest.ptDirection;
                                newSegmentToSegment.ptEnd = placeBest.ptNear;
                                newSegmentToSegment.StartSchemeId = pointDirectionPerpendicular.SchemeId;
                                newSegmentToSegment.EndSchemeId = pointOnSegment.SchemeId;
                                newSegmentToSegment.gType = EntityGeomType.LINE;
                                newSegmentToSegment.box = new LineSeg3d(placeBest.ptDirection, placeBest.ptNear).boundBlock();
                                newSegmentToSegment.rLength = (placeBest.ptDirection - placeBest.ptNear).Length;
                                listBranchSegments.Add(newSegmentToSegment);

                                pointDirectionPerpendicular.hsetStartSchemeSegIds.Add(newSegmentToSegment.SchemeId);
                                pointOnSegment.hsetEndSchemeSegIds.Add(newSegmentToSegment.SchemeId);
                            }
                            else
                            {
                                // With no direction, ptNear often sits on a segment end because of
                                // the clamp. In that case the existing end point is reused instead
                                // of adding a duplicate.
                                McSchemePoint pointOnSegment = GetPlaceNearestBoundPoint(placeBest, listSchemeSegments, m_listSchemePoints);
                                if (null == pointOnSegment)
                                {
                                    pointOnSegment = new McSchemePoint();
                                    pointOnSegment.pos = placeBest.ptNear;
                                    pointOnSegment.SchemeId = curSchemeId++;
                                    listBranchPoints.Add(pointOnSegment);
                                }

                                McSchemeSegment newSegmentToSegment = new McSchemeSegment();
                                newSegmentToSegment.SchemeId = curSchemeId++;
                                newSegmentToSegment.NetOrder = 0;
                                newSegmentToSegment.ptStart = point.pos;
                                newSegmentToSegment.ptEnd = placeBest.ptNear;
                                newSegmentToSegment.StartSchemeId = point.SchemeId;
                                newSegmentToSegment.EndSchemeId = pointOnSegment.SchemeId;
                                newSegmentToSegment.gType = EntityGeomType.LINE;
                                newSegmentToSegment.box = new LineSeg3d(point.pos, placeBest.ptNear).boundBlock();
                                newSegmentToSegment.rLength = (point.pos - placeBest.ptNear).Length;
                                listBranchSegments.Add(newSegmentToSegment);

                                point.hsetStartSchemeSegIds.Add(newSegmentToSegment.SchemeId);
                                pointOnSegment.hsetEndSchemeSegIds.Add(newSegmentToSegment.SchemeId);
                            }
                        }
                    }
                }
            }

            // Branch items are appended only now, so the candidate search above never considers
            // segments created for another isolated point.
            if (listBranchPoints.Count > 0)
                m_listSchemePoints.AddRange(listBranchPoints);
            if (listBranchSegments.Count > 0)
                listSchemeSegments.AddRange(listBranchSegments);

            // Timing only goes to the debug output and does not affect the result.
            p3.Stop();
            McContext.DebugOutputMessage(String.Format(McContext.GetCulture(), "ConnectAlonePoints done. Time = {0} ms", p3.Elapsed.TotalMilliseconds), true);

            // Подготовка словаря соответствия номера схемы и индекса точки в списке для ускорения доступа
            if (null == m_mapSchemeId2Points)
                m_mapSchemeId2Points = new Dictionary<uint, int>();
            // Add throws on a repeated SchemeId, so point ids must stay unique after filtering,
            // renumbering and branch creation.
            for (int i = 0; i < m_listSchemePoints.Count; ++i)
            {
                McSchemePoint point = m_listSchemePoints[i];
                m_mapSchemeId2Points.Add(point.SchemeId, i);
            }

            // Цикл 4. Определение перекрытий между сегментами
            var pIntersect = System.Diagnostics.Stopwatch.StartNew();

            // Holds the crossing list for each segment. Every pair is recorded on both segments so
            // that either side can later split.
            Dictionary<uint, List<McSchemeCrossPlace>> mapSchemeIntersections = new Dictionary<uint, List<McSchemeCrossPlace>>();
            // Checks all pairs i<j, about n²/2 tests. Each visited segment gets an entry even when
            // it has no crossings.
            for (int i = 0; i < listSchemeSegments.Count - 1; ++i)
            {
                McSchemeSegment seg1 = listSchemeSegments[i];
                List<McSchemeCrossPlace> intersections1 = null;
                if (!mapSchemeIntersections.TryGetValue(seg1.SchemeId, out intersections1))
                {
                    intersections1 = new List<McSchemeCrossPlace>();
                    mapSchemeIntersections.Add(seg1.SchemeId, intersections1);
                }

                for (int j = i + 1; j < listSchemeSegments.Count; ++j)
                {
                    // Two straight segments are skipped when they are consecutive pieces of one
                    // trace, or when they share an end point id and the second segment has both
                    // ends resolved.
                    McSchemeSegment seg2 = listSchemeSegments[j];
                    List<McSchemeCrossPlace> intersections2 = null;
                    if (!mapSchemeIntersections.TryGetValue(seg2.SchemeId, out intersections2))
                    {
                        intersections2 = new List<McSchemeCrossPlace>();
                        mapSchemeIntersections.Add(seg2.SchemeId, intersections2);
                    }

                    // Прямые сегменты не проверяются, если они соседние в одной линии
                    // или уже соединены общей точкой и второй сегмент присоединен с обеих сторон
                    if (seg1.gType == EntityGeomType.LINE && seg2.gType == EntityGeomType.LINE &&
                        ((seg1.NetId == seg2.NetId && seg1.NetOrder + 1 == seg2.NetOrder) ||
                        ((seg1.StartSchemeId == seg2.StartSchemeId ||
                        seg1.StartSchemeId == seg2.EndSchemeId ||
                        seg1.EndSchemeId == seg2.StartSchemeId ||
                        seg1.EndSchemeId == seg2.EndSchemeId) &&
                        // Если присоединение есть, то разбивать нет смысла
                        seg2.StartSchemeId != 0 && seg2.EndSchemeId != 0)))
                        continue;

                    // The cheap bounding-box reject with a small gap runs before the exact
                    // intersection test.
                    if (seg1.box.IsDisjoint(seg2.box, 0.0001))
                        continue;

                    // Straight segments keep no geometry object, so a LineSeg3d is built from
                    // their end points.
                    EntityGeometry geom1 = (null != seg1.geom ? seg1.geom : new LineSeg3d(seg1.ptStart, seg1.ptEnd));
                    EntityGeometry geom2 = (null != seg2.geom ? seg2.geom : new LineSeg3d(seg2.ptStart, seg2.ptEnd));

                    List<Point3d> lstCross = new List<Point3d>();
                    // IntersectBy fills lstCross and returns whether any crossing was found within
                    // Main.tol.
                    if (geom1.IntersectBy(geom2, ref lstCross, Main.tol))
                    {
                        // Обрезка точек, которые не существенны, касания кругов или дуг с отрезками создают лишние разбивки
                        if (null != seg1.geom || null != seg2.geom)
                        {
                            // Only when a curve is involved are crossings at any segment end
                            // dropped, since touching arcs or circles would cause needless splits.
                            // Two lines keep end crossings so that joins at ends can still be
                            // resolved.
                            for (int l = 0; l < lstCross.Count;)
                            {
                                bool bHasBoundMatch = false;
                                Point3d pt = lstCross[l];
                                if (pt.IsEqualTo(seg1.ptStart, Main.tol))
                                    bHasBoundMatch = true;
                                else if (pt.IsEqualTo(seg1.ptEnd, Main.tol))
                                    bHasBoundMatch = true;
                                else if (pt.IsEqualTo(seg2.ptStart, Main.tol))
                                    bHasBoundMatch = true;
                                else if (pt.IsEqualTo(seg2.ptEnd, Main.tol))
                                    bHasBoundMatch = true;

                                if (bHasBoundMatch)
                                    lstCross.RemoveAt(l);
                                else
                                    ++l;
                            }
                        }

                        if (lstCross.Count != 0)
                        {
                            foreach (Point3d pt in lstCross)
                            {
                                // A crossing at an already resolved end records that point's id,
                                // so the split reuses it instead of making a new point. The checks
                                // go seg1 start, seg1 end, seg2 start, seg2 end, and the first
                                // match wins.
                                uint uScheme2PointId = 0;
                                if (seg1.ptStart.IsEqualTo(pt, Main.tol) && seg1.StartSchemeId != 0)
                                    uScheme2PointId = seg1.StartSchemeId;
                                else if (seg1.ptEnd.IsEqualTo(pt, Main.tol) && seg1.EndSchemeId != 0)
                                    uScheme2PointId = seg1.EndSchemeId;
                                else if (seg2.ptStart.IsEqualTo(pt, Main.tol) && seg2.StartSchemeId != 0)
                                    uScheme2PointId = seg2.StartSchemeId;
                                else if (seg2.ptEnd.IsEqualTo(pt, Main.tol) && seg2.EndSchemeId != 0)
                                    uScheme2PointId = seg2.EndSchemeId;

                                // Добавление к списку первого
                                McSchemeCrossPlace cross1 = new McSchemeCrossPlace();
                                // The same crossing is stored on both segments with the partner's
                                // id. Each copy holds its parameter along its own geometry.
                                cross1.SchemePointId = uScheme2PointId;
                                cross1.SchemeSegId2 = seg2.SchemeId;
                                cross1.ptCross = pt;
                                geom1.GetParamAtPoint(cross1.ptCross, ref cross1.rParam);
                                intersections1.Add(cross1);

                                // Добавление к списку второго
                                McSchemeCrossPlace cross2 = new McSchemeCrossPlace();
                                cross2.SchemePointId = uScheme2PointId;
                                cross2.SchemeSegId2 = seg1.SchemeId;
                                cross2.ptCross = pt;
                                geom2.GetParamAtPoint(cross2.ptCross, ref cross2.rParam);
                                intersections2.Add(cross2);
                            }
                        }
                    }
                }
            }

            pIntersect.Stop();
            McContext.DebugOutputMessage(String.Format(McContext.GetCulture(), "CalcIntersections done. Time = {0} ms", pIntersect.Elapsed.TotalMilliseconds), true);

            // Цикл 5. Сортировка для выбора пути (после сортировки, начиная с конца)
            foreach (var segIntersection in mapSchemeIntersections)
                segIntersection.Value.Sort();

            // Переделка схемы сегментов для ускорения доступа
            if (null == m_mapSchemeSegments)
                m_mapSchemeSegments = new Dictionary<uint, McSchemeSegment>();
            // Add throws on a repeated segment SchemeId, so segment ids from the getters,
            // renumbering and branches must all differ.
            for (int i = 0; i < listSchemeSegments.Count; ++i)
            {
                McSchemeSegment segment = listSchemeSegments[i];
                m_mapSchemeSegments.Add(segment.SchemeId, segment);
            }

            // Цикл 6. Разбивка сегментов
            var pDivide = System.Diagnostics.Stopwatch.StartNew();

            // The bound is read again on every pass, so tail segments appended while splitting are
            // visited too, except whichever is last in the list at that moment.
            for (int i = 0; i < listSchemeSegments.Count - 1; ++i)
            {
                McSchemeSegment seg1 = listSchemeSegments[i];
                List<McSchemeCrossPlace> crossesSeg1 = null;
                mapSchemeIntersections.TryGetValue(seg1.SchemeId, out crossesSeg1);
                if (null == crossesSeg1 || crossesSeg1.Count == 0)
                    continue;

                // Walks seg1's crossings from the last one back. When the list runs along the
                // segment, each split cuts off the part beyond the current crossing, and the
                // remaining crossings stay on the head, which keeps seg1's SchemeId.
                for (int j = crossesSeg1.Count - 1; j > -1; --j)
                {
                    McSchemeCrossPlace crossOfSeg1 = crossesSeg1[j];
                    // The indexer throws if the partner id is missing from the map. Partner ids
                    // come from the list or from new tails, which are added to the map when they
                    // are created.
                    McSchemeSegment seg2 = m_mapSchemeSegments[crossOfSeg1.SchemeSegId2];
                    List<McSchemeCrossPlace> crossesSeg2 = null;
                    mapSchemeIntersections.TryGetValue(seg2.SchemeId, out crossesSeg2);
                    if (null == crossesSeg2 || crossesSeg2.Count == 0)
                        continue;

                    // Finds seg2's entry that points back to seg1. If seg2's list was already
                    // cleared because seg2 was handled earlier as seg1, the pair is skipped, so
                    // each crossing is processed only once.
                    int nCrossInSeg2Index = -1;
                    for (int k = 0; k < crossesSeg2.Count; ++k)
                    {
                        if (crossesSeg2[k].SchemeSegId2 == seg1.SchemeId)
                        {
                            nCrossInSeg2Index = k;
                            break;
                        }
                    }
                    if (-1 == nCrossInSeg2Index)
                        continue;

                    McSchemePoint pointDivide = null;
                    // The first round handles seg1 and the second handles seg2. Both share the
                    // same pointDivide.
                    for (int a = 0; a < 2; ++a)
                    {
                        McSchemeSegment segCurr = (0 == a ? seg1 : seg2);

                        // A segment that already ends at the crossing's point needs no change.
                        if (crossOfSeg1.SchemePointId != 0 && (crossOfSeg1.SchemePointId == segCurr.StartSchemeId || crossOfSeg1.SchemePointId == segCurr.EndSchemeId))
                            continue;

                        // Reuses the point recorded for the crossing, if the index map knows it.
                        if (null == pointDivide && crossOfSeg1.SchemePointId != 0)
                        {
                            int indexPointDivideSchemePointId = -1;
                            if (m_mapSchemeId2Points.TryGetValue(crossOfSeg1.SchemePointId, out indexPointDivideSchemePointId))
                            {
                                pointDivide = m_listSchemePoints[indexPointDivideSchemePointId];
                            }
                        }

                        // Otherwise a new point is made at the crossing and registered in both the
                        // list and the index map, so later lookups in this loop find it.
                        if (null == pointDivide)
                        {
                            pointDivide = new McSchemePoint();
                            pointDivide.pos = crossOfSeg1.ptCross;
                            pointDivide.SchemeId = curSchemeId;
                            m_listSchemePoints.Add(pointDivide);
                            m_mapSchemeId2Points.Add(pointDivide.SchemeId, m_listSchemePoints.Count - 1);
                            ++curSchemeId;
                        }
                        // An unresolved end that lies on the point is attached rather than split.
                        if (segCurr.StartSchemeId == 0 && segCurr.ptStart.IsEqualTo(pointDivide.pos, Main.tol))
                        {
                            segCurr.StartSchemeId = pointDivide.SchemeId;
                            pointDivide.hsetStartSchemeSegIds.Add(segCurr.SchemeId);
                        }
                        else if (segCurr.EndSchemeId == 0 && segCurr.ptEnd.IsEqualTo(pointDivide.pos, Main.tol))
                        {
                            segCurr.EndSchemeId = pointDivide.SchemeId;
                            pointDivide.hsetEndSchemeSegIds.Add(segCurr.SchemeId);
                        }
                        else
                        {
                            // Splitting: the clone becomes the tail from the point to the old end,
                            // and segCurr keeps its id as the head from the old start to the
                            // point.
                            McSchemeSegment newSegment = (McSchemeSegment)segCurr.Clone();

                            newSegment.SchemeId = curSchemeId;
                            ++curSchemeId;
                            m_mapSchemeSegments.Add(newSegment.SchemeId, newSegment);

                            int nNewEndPointIndex = -1;
                            // The old end point's registration moves from segCurr to the tail,
                            // since the tail now owns that end.
                            if (m_mapSchemeId2Points.TryGetValue(segCurr.EndSchemeId, out nNewEndPointIndex) &&
                                -1 != nNewEndPointIndex)
                            {
                                McSchemePoint newEndPoint = m_listSchemePoints[nNewEndPointIndex];
                                newEndPoint.hsetEndSchemeSegIds.Remove(segCurr.SchemeId);
                                newEndPoint.hsetEndSchemeSegIds.Add(newSegment.SchemeId);
                            }

                            segCurr.ptEnd = pointDivide.pos;
                            segCurr.EndSchemeId = pointDivide.SchemeId;

                            if (segCurr.gType == EntityGeomType.LINE)
                            {
                                segCurr.box = new LineSeg3d(segCurr.ptStart, segCurr.ptEnd).boundBlock();
                                segCurr.rLength = (segCurr.ptStart - segCurr.ptEnd).Length;
                            }
                            else if (segCurr.gType == EntityGeomType.ARC)
                            {
                                // An arc is rebuilt from its start vector over the swept angle
                                // about its normal, and its length is radius × angle. Example:
                                // radius 2 from (2,0,0) to (0,2,0) about +Z gives π/2 and a length
                                // of about 3.14.
                                CircArc3d arc = segCurr.geom.CircArc;
                                Vector3d vecSt = segCurr.ptStart - arc.Center;
                                Vector3d vecEnd = segCurr.ptEnd - arc.Center;
                                double rAngle = vecSt.GetAngleTo(vecEnd, arc.Normal);
                                segCurr.geom = new CircArc3d(arc.Center, arc.Normal, vecSt, vecSt.Length, 0, rAngle);
                                segCurr.box = segCurr.geom.BndBlock;
                                segCurr.rLength = vecSt.Length * rAngle;
                            }
                            // The head no longer reaches the connected object, so its end NetId is
                            // cleared. The tail's start NetId is cleared the same way further on.
                            segCurr.EndNetId = 0;
                            pointDivide.hsetEndSchemeSegIds.Add(segCurr.SchemeId);

                            newSegment.ptStart = pointDivide.pos;
                            newSegment.StartSchemeId = pointDivide.SchemeId;

                            if (newSegment.gType == EntityGeomType.LINE)
                            {
                                newSegment.box = new LineSeg3d(newSegment.ptStart, newSegment.ptEnd).boundBlock();
                                newSegment.rLength = (newSegment.ptStart - newSegment.ptEnd).Length;
                            }
                            else if (newSegment.gType == EntityGeomType.ARC)
                            {
                                CircArc3d arc = newSegment.geom.CircArc;
                                Vector3d vecSt = newSegment.ptStart - arc.Center;
                                Vector3d vecEnd = newSegment.ptEnd - arc.Center;
                                double rAngle = vecSt.GetAngleTo(vecEnd, arc.Normal);
                                newSegment.geom = new CircArc3d(arc.Center, arc.Normal, vecSt, vecSt.Length, 0, rAngle);
                                newSegment.box = newSegment.geom.BndBlock;
                                newSegment.rLength = vecSt.Length * rAngle;
                            }
                            newSegment.StartNetId = 0;
                            pointDivide.hsetStartSchemeSegIds.Add(newSegment.SchemeId);

                            // Заполнения информации о том, что новый сегмент отошел от старого
                            if (1 == a)
                            {
                                // For seg2, the crossings after the one just used move to the
                                // tail, and the rest from that index on are removed from seg2.
                                // This matches the head-and-tail split when the list runs along
                                // seg2.
                                List<McSchemeCrossPlace> newCrossesSeg2 = new List<McSchemeCrossPlace>();
                                for (int q = nCrossInSeg2Index + 1; q < crossesSeg2.Count; ++q)
                                    newCrossesSeg2.Add(crossesSeg2[q]);
                                mapSchemeIntersections.Add(newSegment.SchemeId, newCrossesSeg2);

                                for (int q = crossesSeg2.Count - 1; q >= nCrossInSeg2Index; --q)
                                    crossesSeg2.RemoveAt(q);

                                // Partners of the moved crossings are redirected so that their
                                // back-references name the tail instead of seg2.
                                foreach (McSchemeCrossPlace crossOfSeg2 in newCrossesSeg2)
                                {
                                    List<McSchemeCrossPlace> crossesOfSegment = null;
                                    if (mapSchemeIntersections.TryGetValue(crossOfSeg2.SchemeSegId2, out crossesOfSegment))
                                    {
                                        foreach (McSchemeCrossPlace cross in crossesOfSegment)
                                        {
                                            if (cross.SchemeSegId2 == seg2.SchemeId)
                                            {
                                                cross.SchemeSegId2 = newSegment.SchemeId;
                                            }
                                        }
                                    }
                                }

                                // The tail is appended to the working list only when it still has
                                // crossings to process. Every tail is already in
                                // m_mapSchemeSegments, which the properties expose.
                                if (newCrossesSeg2.Count > 0)
                                    listSchemeSegments.Add(newSegment);
                            }
                        }
                    }
                }

                // Clearing seg1's list marks it as done. Partners that later reach it find an
                // empty list and skip the pair.
                crossesSeg1.Clear();
            }

            pDivide.Stop();
            McContext.DebugOutputMessage(String.Format(McContext.GetCulture(), "DivideSegments done. Time = {0} ms", pDivide.Elapsed.TotalMilliseconds), true);

            // Success means the scheme was built. Segments that could not be joined keep 0 as
            // their point id.
            return true;
        }

        /// <summary>
        /// Получить точку схемы, ближайшую к границе
        /// </summary>
        /// <param name="placeNear"></param>
        /// <param name="listSchemeSegments"></param>
        /// <param name="listSchemePoints"></param>
        /// <returns></returns>
        McSchemePoint GetPlaceNearestBoundPoint(McNetNearSegPlace placeNear, List<McSchemeSegment> listSchemeSegments, List<McSchemePoint> listSchemePoints)
        {
            // Finds the candidate's segment by SchemeId with a linear scan and returns null if the
            // id is absent.
            McSchemeSegment segment = null;
            int nIndex = -1;
            while (++nIndex < listSchemeSegments.Count)
            {
                if (listSchemeSegments[nIndex].SchemeId == placeNear.SegSchemeId)
                {
                    segment = listSchemeSegments[nIndex];
                    break;
                }
            }
            if (null == segment)
                return null;

            // A point is returned only when ptNear lies within Main.tol of the segment's start or
            // end, and only if that end already has a point id. Otherwise the caller makes a new
            // point.
            uint nPointSchemeId = 0;
            if (segment.ptStart.IsEqualTo(placeNear.ptNear, Main.tol))
                nPointSchemeId = segment.StartSchemeId;
            else if (segment.ptEnd.IsEqualTo(placeNear.ptNear, Main.tol))
                nPointSchemeId = segment.EndSchemeId;

            if (nPointSchemeId == 0)
                return null;

            int nPointIndex = -1;
            while (++nPointIndex < listSchemePoints.Count)
            {
                if (listSchemePoints[nPointIndex].SchemeId == nPointSchemeId)
                    return listSchemePoints[nPointIndex];
            }

            return null;
        }

        /// <summary>
        /// Получение соединительной линии между двумя точками (SchemeId)
        /// </summary>
        /// <param name="listSchemeIdPointPath">Список из точек, которые необходимо пройти</param>
        /// <param name="listGeomPath">Результирующий список из многой 3D геометрии</param>
        /// <param name="listSchemeIdSegmentPath">Результирующий список из сегментов соединительной линии</param>
        /// <returns>Количество заполненных элементов или 0 если произошла ошибка</returns>
        public int GetGeometryPath(List<uint> listSchemeIdPointPath, out List<EntityGeometry> listGeomPath, out List<uint> listSchemeIdSegmentPath)
        {
            // The outputs are set to null first, so early failures return 0 with both outputs
            // null.
            listGeomPath = null;
            listSchemeIdSegmentPath = null;

            if (!TryReady())
                return 0;

            // Параметры должны быть заданы, иначе не имеет смысла нет результативности
            if (null == listSchemeIdPointPath) // exteral params is wrong
                return 0;

            if (listSchemeIdPointPath.Count == 0)
                return 0;

            // Unlike the properties, this method never triggers a rebuild; it returns 0 if the
            // scheme has not been built.
            if (null == m_listSchemePoints || null == m_mapSchemeId2Points || null == m_mapSchemeSegments)
                return 0;

            listGeomPath = new List<EntityGeometry>();
            listSchemeIdSegmentPath = new List<uint>();
            // Walks consecutive pairs, so N point ids give at most N-1 steps. A single id yields
            // 0.
            for (int i = 1; i < listSchemeIdPointPath.Count; ++i)
            {
                uint uScFrom = listSchemeIdPointPath[i - 1];
                uint uScTo = listSchemeIdPointPath[i];

                int nIndexFrom = -1;
                int nIndexTo = -1;
                // A pair with an unknown id is skipped silently, and the path continues from the
                // next pair.
                if (m_mapSchemeId2Points.TryGetValue(uScFrom, out nIndexFrom) && m_mapSchemeId2Points.TryGetValue(uScTo, out nIndexTo))
                {
                    McSchemePoint pointFrom = m_listSchemePoints[nIndexFrom];
                    McSchemePoint pointTo = m_listSchemePoints[nIndexTo];

                    uint uSheID = 0;
                    bool bToDirect = true;
                    if (uSheID == 0)
                    {
                        // Forward step: a segment that starts at From and ends at To is used with
                        // its stored orientation.
                        foreach (uint uScheId in pointFrom.hsetStartSchemeSegIds)
                        {
                            if (pointTo.hsetEndSchemeSegIds.Contains(uScheId))
                            {
                                uSheID = uScheId;
                                break;
                            }
                        }
                    }
                    // Reverse step: a segment that ends at From and starts at To is used with its
                    // direction flipped.
                    if (uSheID == 0)
                    {
                        foreach (uint uScheId in pointFrom.hsetEndSchemeSegIds)
                        {
                            if (pointTo.hsetStartSchemeSegIds.Contains(uScheId))
                            {
                                uSheID = uScheId;
                                bToDirect = false;
                                break;
                            }
                        }
                    }
                    McSchemeSegment segFind = null;
                    // When neither search finds a segment, the id stays 0, the lookup normally
                    // fails, and the pair is logged and skipped.
                    if (!m_mapSchemeSegments.TryGetValue(uSheID, out segFind))
                    {
                        Main.ErrorDebugMessage(string.Format(McContext.GetCulture(),
                                        "Not found scheme segment [{0}] for points from=[{1}] - to=[{2}]", uSheID, uScFrom, uScTo));
                        continue;
                    }

                    if (null != segFind.geom)
                    {
                        // Works on the clone rather than on segFind.geom, so reversing it does not
                        // flip the stored scheme geometry.
                        Curve3d curve3D = (Curve3d)segFind.geom.AsCurve().Clone();
                        if (bToDirect)
                            listGeomPath.Add(curve3D);
                        else
                            curve3D.ReverseParam(); listGeomPath.Add(curve3D);
                    }
                    else
                    {
                        // Straight segments are rebuilt from their end points in travel order.
                        if (bToDirect)
                            listGeomPath.Add(new LineSeg3d(segFind.ptStart, segFind.ptEnd));
                        else
                            listGeomPath.Add(new LineSeg3d(segFind.ptEnd, segFind.ptStart));
                    }

                    listSchemeIdSegmentPath.Add(uSheID);
                }
            }

            // The count of geometry entries produced, where 0 covers both errors and an empty
            // result.
            return listGeomPath.Count;
        }

        /// <summary>
        /// Освободить данные о связях
        /// </summary>
        public void adUnInitLinksInformation()
        {
            // Empties the existing dictionaries in place rather than replacing them, so references
            // already handed out see the empty state.
            m_mapADConnectors.Clear();
            m_mapADIdLinks.Clear();
            m_mapADLinksData.Clear();
            m_mapADLinkStates.Clear();
            m_IsADValidLinksData = false;
        }

        /// <summary>
        /// Инициализация связей таблицы
        /// </summary>
        /// <returns></returns>
        public bool adInitLinksInformation()
        {
            // Starts from a clean state, so a failed read leaves the caches empty and the flag
            // false.
            adUnInitLinksInformation();

            // LinkTableRead clears the three maps first and replaces m_mapADConnectors with
            // a copy of the project's connector dictionary.
            m_IsADValidLinksData = LinkTableRead(ref m_mapADConnectors, ref m_mapADIdLinks, ref m_mapADLinksData);

            // Traced states come from the schematic links object of the active document, through
            // the project manager of Main.NetSwitcher.ActiveManager.
            McDocument dwg = McDocumentsManager.GetActiveDoc();

            McSchematicLinksObj2 linksObj = Main.NetSwitcher.ActiveManager.MgrProject.GetSchematicLinksObject(dwg);

            if(null != linksObj)
            {
                // When present, the returned dictionary replaces the states map outright.
                // Otherwise the map stays the empty one cleared above.
                Dictionary<ulong, bool> states = linksObj.GetTracedStates();
                if(null != states)
                {
                    m_mapADLinkStates = states;
                }
            }

            // Reports only the link table read. Missing traced states do not fail the call.
            return m_IsADValidLinksData;
        }

        /// <summary>
        /// Создание связей между двумя колекциями объектов
        /// </summary>
        /// <param name="objectsFrom"></param>
        /// <param name="objectsTo"></param>
        /// <param name="mapIdLinks"></param>
        /// <returns></returns>
        public static int CreateCollectionLinks(ICollection<McDynPropObject2> objectsFrom, ICollection<McDynPropObject2> objectsTo, Dictionary<uint, List<uint>> mapIdLinks)
        {
            // Any null argument creates nothing and returns 0.
            if (objectsFrom == null || objectsTo == null || mapIdLinks == null)
                return 0;

            int nCreated = 0;
            foreach (McDynPropObject2 oFrom in objectsFrom)
            {
                // Counts the links added for this source. A value above 0 decides whether a newly
                // made target list is stored in the map.
                int nSkippedBecauseOfDuplicateCount = 0;
                List<uint> idResults = null;
                // An existing list is changed in place. A new list is stored only at the end, and
                // only if it received a target.
                bool bHasIdResuls = mapIdLinks.TryGetValue(oFrom.ObjNetId, out idResults);
                if (!bHasIdResuls)
                    idResults = new List<uint>();

                // Template uid for connectors and equipment. Other object types keep 0.
                long nTFrom = 0;
                if (oFrom is McConnectorObj2)
                    nTFrom = (oFrom as McConnectorObj2).TraceTemplateUId;
                else if (oFrom is McEquipmentObj2)
                    nTFrom = (oFrom as McEquipmentObj2).TraceTemplateUId;

                // ConnectType as text. An object without the property compares as the empty
                // string.
                string nTFromType = string.Empty;
                McDynamicProperty propFrom = oFrom.GetProperty("ConnectType");
                if (null != propFrom)
                    nTFromType = Util.ObjectToString(propFrom.GetValue());

                foreach (McDynPropObject2 oTo in objectsTo)
                {
                    // Objects are compared by ID, so an object found in both collections is never
                    // linked to itself.
                    if (oFrom.ID == oTo.ID)
                        continue;
                    // Targets already linked from this source are skipped, so the returned count
                    // covers only new links.
                    if (idResults.Contains(oTo.ObjNetId))
                        continue;
                    idResults.Add(oTo.ObjNetId);

                    // The reverse entry is added as well, so each new link is two-way in the map
                    // and LinkTableWrite will mark it Duplex. Example: from {A}, to {A,B,C}, empty
                    // map: map[A]=[B,C], map[B]=[A], map[C]=[A], and 2 is returned.
                    List<uint> fromList = null;
                    bool bContainsFrom = mapIdLinks.TryGetValue(oTo.ObjNetId, out fromList);
                    if (!bContainsFrom)
                        fromList = new List<uint>();
                    if (!fromList.Contains(oFrom.ObjNetId))
                    {
                        fromList.Add(oFrom.ObjNetId);
                        if (!bContainsFrom)
                            mapIdLinks.Add(oTo.ObjNetId, fromList);
                    }

                    long nTTo = 0;
                    if (oTo is McConnectorObj2)
                        nTTo = (oTo as McConnectorObj2).TraceTemplateUId;
                    else if (oTo is McEquipmentObj2)
                        nTTo = (oTo as McEquipmentObj2).TraceTemplateUId;

                    // A difference in template uid only raises a notification; the link is still
                    // kept.
                    if (nTFrom != nTTo)
                        McContext.PopupNotification(String.Format(McContext.GetCulture(), McConnection.Properties.Resources.IDS_CONNECT_TYPES_OF_OBJECTS_ARE_DIFFERENT, oFrom.CustomId, oTo.CustomId));

                    string nTToType = string.Empty;
                    McDynamicProperty propTo = oTo.GetProperty("ConnectType");
                    if (null != propTo)
                        nTToType = Util.ObjectToString(propTo.GetValue());

                    // A difference in ConnectType also only raises a notification, and it does not
                    // undo the link.
                    if (nTFromType != nTToType)
                        McContext.PopupNotification(String.Format(McContext.GetCulture(), McConnection.Properties.Resources.IDS_TRACE_TEMPLATES_OF_OBJECTS_ARE_DIFFERENT, oFrom.CustomId, oTo.CustomId));

                    ++nSkippedBecauseOfDuplicateCount;
                    ++nCreated;
                }
                // Stores a newly created list for the source only when it received at least one
                // target.
                if (nSkippedBecauseOfDuplicateCount > 0)
                {
                    if (!bHasIdResuls)
                        mapIdLinks.Add(oFrom.ObjNetId, idResults);
                }
            }

            // Total of new forward links across all sources. Reverse entries are not counted.
            return nCreated;
        }
    }
}
