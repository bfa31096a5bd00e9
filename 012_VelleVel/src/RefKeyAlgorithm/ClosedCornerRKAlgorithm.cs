/*
 * Gives reference keys to the edges, faces and vertices of a new solid that lack them, by matching
 * them against the items and keys of a parent solid. The constructor snapshots both solids' items
 * together with their keys, and keeps the keyless edges, faces and vertices of the new solid.
 * StartAlgorithm first runs PresetRefKey. Its passes over straight edges, then faces, then
 * four-edge split faces register candidate keys per item in m_topologyKeys; the first registration
 * for an item wins. It then merges the keys of geometrically coincident items. StartAlgorithm then
 * turns each candidate list into one final key and writes it with SetRefKeyToTopologyElement.
 * Last, it appends a modify mark to new items that still carry the key of a parent item used as a
 * reference.
 */
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Расставление ключей родительского элемента, полученного операцией 
    /// <see cref="MbCurveEdgeExtension.ClosedCorner(MbCurveEdge, double)"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// К электоду <see cref="MbCurveEdge"/> параметрической модели можно применить одну 
    /// из операций
    /// <list type="number">
    /// <item><see cref="MbCurveEdgeExtension.ChamferNotEqualDistance(MbCurveEdge)"/></item>
    /// <item><see cref="MbCurveEdgeExtension.ChamferNotEqualDist(MbCurveEdge, double, double)"/></item>
    /// <item><see cref="MbCurveEdgeExtension.ChamferEqualDist(MbCurveEdge, double)"/></item>
    /// <item><see cref="MbCurveEdgeExtension.ClosedCorner(MbCurveEdge, double)"/></item>
    /// </list>
    /// </para>
    /// <para>
    /// Далее операцию <see cref="MbCurveEdgeExtension.ClosedCorner(MbCurveEdge, double)"/>
    /// будем обзывать - CC
    /// </para>
    /// <para>
    /// В данном файле представлен алгоритм расставления ключей связей, который 
    /// может быть применим для моделей с ОТДЕЛЬНО взятой операцией CC.<br/>
    /// В параметры в конструктор передаются 
    /// <c>Parent</c> - это тело родительской модели.<br/>
    /// <c>New</c> - это тело новой параметрической модели, у элементов которой 
    /// необходимо расставить ключи связей.
    /// </para>
    /// </remarks>
    internal class ClosedCornerRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Pairs a topology item with a key. The one-argument constructor reads the key from the
        /// item once, so the pair keeps that key object even if keys are written to the item later.
        /// </summary>
        private class PairKeyTopology
        {
            public readonly MbTopologyItem m_item;
            public readonly Pelvira.RefKeyFEV m_key;

            public PairKeyTopology(MbTopologyItem item)
            {
                m_item = item;
                m_key = SmUtils.GetRefKeyFEV(item);
            }

            public PairKeyTopology(MbTopologyItem item, Pelvira.RefKeyFEV key)
            {
                m_item = item;
                m_key = key;
            }

            /// <summary>
            /// Текстовое отображение класса (для отладки)
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return m_item.GetType().Name + " " + m_key.ToString();
            }
        }

        /// <summary>
        /// A candidate registration for one item of the new body. When m_reuse is true, the stored
        /// keys are parent keys that must be wrapped by CreateReuseKey before use. When it is
        /// false, the keys are already final and are used as they are.
        /// </summary>
        private class PairItemAndKeys
        {
            public readonly MbTopologyItem m_item;
            public readonly bool m_reuse;
            /// <summary>
            /// Starts with a single key. UpdateSimilarKeys may replace this with a longer list that
            /// is shared by every candidate in a group of coincident items.
            /// </summary>
            public List<Pelvira.RefKeyFEV> m_keys = new List<Pelvira.RefKeyFEV>();

            public PairItemAndKeys(MbTopologyItem item, Pelvira.RefKeyFEV key, bool reuse)
            {
                m_item = item;
                m_keys.Add(key);
                m_reuse = reuse;
            }

            /// <summary>
            /// Текстовое отображение класса (для отладки)
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return m_item.GetType().Name + " " + m_keys.Count.ToString();
            }
        }

        #region Коллекции из элементов НОВОГО(!) тела
        /// <summary>
        /// Коллекция из ребер НОВОГО тела
        /// </summary>
        private List<MbCurveEdge> m_curveEdges = new List<MbCurveEdge>();

        /// <summary>
        /// Коллекция из граней НОВОГО тела
        /// </summary>
        private List<MbFace> m_faces = new List<MbFace>();

        /// <summary>
        /// Коллекция из вершин НОВОГО тела
        /// </summary>
        private List<MbVertex> m_vertices = new List<MbVertex>();
        #endregion

        #region Направленные связи
        /// <summary>
        /// Коллекция связей между элементами консоли(!) и ключами
        /// </summary>
        private List<PairItemAndKeys> m_topologyKeys = new List<PairItemAndKeys>();
        #endregion

        #region Вспомогательные коллекции
        /// <summary>
        /// Коллекция ребер НОВОГО тела, которые были модифицированны на основе 
        /// одного ребра РОДИТЕЛЬСКОГО тела.<p/>
        /// Например:<br/>
        /// РЕБРО '1' РОДИТЕЛЬСКОГО тела, после того, как к нему была применена операция 
        /// <see cref="MbCurveEdgeExtension.ClosedCorner(MbCurveEdge, double)"/> 
        /// модифицирует ребро '1' и ребро '2' НОВОГО тела, при этом ребро '1' НОВОГО тела остается
        /// таким же как и на РОДИТЕЛЬСКОМ теле, а ребро '2' наследует ключ.
        /// </summary>
        private List<MbCurveEdge> m_modifyEdges = new List<MbCurveEdge>();

        /// <summary>
        /// Коллекции модифицированных ребер через потомков ребра РОДИТЕЛЬСКОГО тела
        /// </summary>
        private Dictionary<MbRefItemPtr, int> m_modifyEdgesKeys = new Dictionary<MbRefItemPtr, int>();

        /// <summary>
        /// Все объекты(элементы) РОДИТЕЛЬСКОГО тела, которые использовались для расстановки 
        /// ключей связей объектов(элементов) НОВОГО ТЕЛА
        /// </summary>
        private List<MbTopologyItem> m_parentItemsForModify = new List<MbTopologyItem>();
        #endregion

        /// <summary>
        /// Snapshot of every parent item with its key. GetParentKeyByItem searches it by pointer
        /// and GetParentItemByKey searches it by key equality, both linearly.
        /// </summary>
        private List<PairKeyTopology> m_parentTopologyAndKey = new List<PairKeyTopology>();

        /// <summary>
        /// Snapshot of every new-body item with its key as it was at construction, keyless items
        /// included. The final modify pass in StartAlgorithm matches these keys against the parent
        /// keys that were used.
        /// </summary>
        private List<PairKeyTopology> m_newTopologyAndKey = new List<PairKeyTopology>();

        /// <summary>
        /// Конструктор алгоритма расстановки ключей
        /// </summary>
        /// <param name="Parent">тело родительской модели(головное тело)</param>
        /// <param name="New">тело потомка(консоли)</param>
        public ClosedCornerRKAlgorithm(MbSolid Parent, MbSolid New)
            : base(New)
        {
            // Получаем коллекцию РОДИТЕЛЬСКИХ топологических объектов
            ICollection<MbTopologyItem> parentItems = new List<MbTopologyItem>();

            // The same list object is filled with the parent items now and reused for the new
            // body's items after Clear.
            Parent.GetItems(parentItems);

            // Заполняем коллекцию топологический объектов родительской модели
            m_parentTopologyAndKey = parentItems
                .Select(n => new PairKeyTopology(n))
                .ToList();

            // Получаем коллекцию ПОТОМОЧНЫХ топологических объектов
            parentItems.Clear();

            // From here on parentItems holds items of the new body, despite its name.
            New.GetItems(parentItems);

            m_newTopologyAndKey = parentItems
                .Select(n => new PairKeyTopology(n))
                .ToList();

            // Все топологические объекты НОВОГО тела,
            // которые не содержат ключ
            parentItems = m_newTopologyAndKey
                .Where(n => n.m_key.IsNull)
                .Select(n => n.m_item)
                .ToList();

            // Only keyless items are kept. The exact type comparison leaves out items whose
            // runtime type is a subclass of MbCurveEdge; the face and vertex lists below use the
            // same rule.
            m_curveEdges = parentItems
                .Where(n => n.GetType() == typeof(MbCurveEdge))
                .Select(n => (n as MbCurveEdge))
                .ToList();

            m_faces = parentItems
                .Where(n => n.GetType() == typeof(MbFace))
                .Select(n => (n as MbFace))
                .ToList();

            // The keyless vertices are used only by UpdateSimilarKeys, to find vertices that
            // coincide in space.
            m_vertices = parentItems
                .Where(n => n.GetType() == typeof(MbVertex))
                .Select(n => (n as MbVertex))
                .ToList();
        }

        /// <summary>
        /// Алгоритм расстановки ключей
        /// </summary>
        protected override void StartAlgorithm()
        {
            // PresetRefKey fills m_topologyKeys, which the rest of this method resolves into final
            // keys.
            if (!PresetRefKey())
                return;

            //Сначала нужно найти все объекты, для которых последовательно нужно сделать Append для создания ключа
            List<List<Pelvira.RefKeyFEV>> modifyKeys = new List<List<Pelvira.RefKeyFEV>>();            
            // Final key per new item. Writing is deferred until the loop ends, so the live-key
            // check at the top of the loop sees only keys written before this method.
            var topologyKeysD = new Dictionary<MbTopologyItem, Pelvira.RefKeyFEV>();

            foreach (var item in m_topologyKeys)
            {
                //Если объект (чаще всего это вершина) существует, и у него уже есть ключ, то не обрабатываем его
                if (!SmUtils.GetRefKeyFEV(item.m_item).IsNull)
                    continue;

                // Each stored key is resolved first: reuse candidates become a key built from the
                // item's own topology id plus the stored parent key.
                var topologyKeys = new List<Pelvira.RefKeyFEV>();
                foreach (var key in item.m_keys)
                {
                    if (item.m_reuse)
                        topologyKeys.Add(CreateReuseKey(item.m_item, key));
                    else
                        topologyKeys.Add(key);
                }

                // A single key is used as it is.
                if (topologyKeys.Count == 1)
                {
                    topologyKeysD.Add(item.m_item, topologyKeys[0]);
                    continue;
                }

                // With three or more keys (possible after UpdateSimilarKeys merges a group of
                // three or more items), the item is skipped and gets no key here.
                if (topologyKeys.Count > 2)
                    continue;

                // Two keys are merged into one, and the ordered pair is recorded in modifyKeys.
                // The first item with keys A and B gets A merged with B; the next item with the
                // same A and B gets B merged with A. A third such item reaches the return below,
                // which ends the method before anything is written.
                if (modifyKeys.Count(n => n[0].Equals(topologyKeys[0]) && n[1].Equals(topologyKeys[1])) == 0)
                {
                    modifyKeys.Add(new List<Pelvira.RefKeyFEV>() { topologyKeys[0], topologyKeys[1] });
                    // Copies the first key, then merges the second into it under CurrentFeatureID.
                    var newKey = new Pelvira.RefKeyFEV(topologyKeys[0]);
                    newKey.MergeFrom(topologyKeys[1], Pelvira.RefKeyFEV.CurrentFeatureID);
                    topologyKeysD.Add(item.m_item, newKey);
                    continue;
                }

                if (modifyKeys.Count(n => n[1].Equals(topologyKeys[0]) && n[0].Equals(topologyKeys[1])) == 0)
                {
                    modifyKeys.Add(new List<Pelvira.RefKeyFEV>() { topologyKeys[1], topologyKeys[0] });
                    var newKey = new Pelvira.RefKeyFEV(topologyKeys[1]);
                    newKey.MergeFrom(topologyKeys[0], Pelvira.RefKeyFEV.CurrentFeatureID);
                    topologyKeysD.Add(item.m_item, newKey);
                    continue;
                }

                return;
            }

            //Теперь делаем append основываясь на коллекции
            foreach (var topologyKey in topologyKeysD)
                SetRefKeyToTopologyElement(topologyKey.Value, topologyKey.Key, true);

            // Keys of the parent faces and edges that were recorded as references while candidates
            // were set, read from the parent snapshot.
            var parentModifyKeys = m_parentTopologyAndKey
                .Where(n => m_parentItemsForModify.FindIndex(
                    m => m.EqualsPtr(n.m_item)) >= 0)
                .Select(n => n.m_key).ToList();

            // New items whose constructor-time key equals one of those parent keys still carry the
            // parent's key unchanged. Each gets AppendModify and is written back. ToList fixes the
            // set before any key is written.
            foreach (var pair in m_newTopologyAndKey
                .Where(n => parentModifyKeys.FindIndex(m => m.Equals(n.m_key)) >= 0)
                .ToList())
            {
                Pelvira.RefKeyFEV key = pair.m_key;
                key.AppendModify();

                SetRefKeyToTopologyElement(key, pair.m_item, true);
            }
        }

        /// <summary>
        /// Lookup by pointer identity (EqualsPtr), not by value.
        /// </summary>
        private bool ExistItem(MbTopologyItem item)
        {
            return GetItem(item) != null;
        }

        /// <summary>
        /// Linear search over m_topologyKeys; returns null when the item has no candidate.
        /// </summary>
        private PairItemAndKeys GetItem(MbTopologyItem item)
        {
            return m_topologyKeys.Find(m => m.m_item.EqualsPtr(item));
        }

        /// <summary>
        /// Returns the raw first stored key without reuse wrapping, or null when there is no
        /// candidate or no key.
        /// </summary>
        private Pelvira.RefKeyFEV GetItemFirstKey(MbTopologyItem item)
        {
            var itemKeys = GetItem(item);

            if (itemKeys == null || itemKeys.m_keys.Count == 0)
                return null;

            return itemKeys.m_keys[0];
        }

        /// <summary>
        /// Returns the key as StartAlgorithm would resolve a single-key candidate: wrapped by
        /// CreateReuseKey when m_reuse is set, otherwise the stored key itself.
        /// </summary>
        private Pelvira.RefKeyFEV GetItemTrueKey(MbTopologyItem item)
        {
            var itemKeys = GetItem(item);

            if (itemKeys == null || itemKeys.m_keys.Count == 0)
                return null;

            if (itemKeys.m_reuse)
                return CreateReuseKey(itemKeys.m_item, itemKeys.m_keys[0]);

            return itemKeys.m_keys[0];

        }

        /// <summary>
        /// Receives faces with curved edges that got no candidate from SetKeyByFaces. It pairs
        /// faces that have one candidate edge and no live-keyed edges with neighbouring faces that
        /// have one live-keyed edge and no candidate edges. For each such pair it cascades keys
        /// across both faces.
        /// </summary>
        private void PrepareSplitFaces(List<MbFace>? splitFaces)
        {
            // A null or empty list leaves everything unchanged.
            if (splitFaces == null || splitFaces.Count == 0)
                return;

            // Maps each face that has no live-keyed edge and exactly one candidate edge to its
            // candidate edges, so the list holds that one edge.
            var splitFacesWithKeys = splitFaces
                .Where(n => n
                    .GetAllEdges().Count(m => !SmUtils.GetRefKeyFEV(m).IsNull) == 0 
                    && n.GetAllEdges().Count(m => ExistItem(m)) == 1)
                .ToDictionary(n => n, n => n
                    .GetAllEdges().FindAll(m => GetItem(m) != null));

            if (splitFacesWithKeys.Count == 0)
                return;

            // Faces with exactly one live-keyed edge and no candidate edge; these can become the
            // second face of a cascade.
            var facesWithKeyEdge = splitFaces
                .Where(n => n
                    .GetAllEdges().Count(m => !SmUtils.GetRefKeyFEV(m).IsNull) == 1
                    && n.GetAllEdges().Count(m => ExistItem(m)) == 0)
                .ToList();

            if (facesWithKeyEdge.Count == 0)
                return;

            // Each pass takes the first remaining face and removes it, so the loop ends after one
            // pass per face in the dictionary.
            while (splitFacesWithKeys.Count > 0)
            {
                var facePair = splitFacesWithKeys.First().Key;
                var baseEdges = splitFacesWithKeys.First().Value;
                var firstEdges = splitFacesWithKeys.First().Key.GetAllEdges();

                // Neighbours are the faces of the second group that share at least one edge with
                // the current face, matched by pointer.
                var faces = facesWithKeyEdge
                    .Where(n => n.GetAllEdges().Find(m => firstEdges.Find(
                        b => b.EqualsPtr(m)) != null) != null)
                    .ToList();

                splitFacesWithKeys
                    .Remove(splitFacesWithKeys.First().Key);

                // Удаляем те грани, которые соседствуют с первой гранью
                facesWithKeyEdge.RemoveAll(
                    n => faces.FindIndex(m => m.EqualsPtr(n)) >= 0);

                // Если появилась плоская грань, состоящая из одного ребра
                if (faces.Count == 1 && baseEdges.Count == 1)
                {
                    // Propagates from the candidate edge across the current face. The opposite
                    // edge found there is then used as the base for the neighbouring face. If the
                    // first call exits early, the opposite edge is null and the second call does
                    // nothing.
                    CascadeAssignKeysByFace(
                        baseEdges[0], facePair, out var oppositeEdge);

                    // Расставляем для информации
                    CascadeAssignKeysByFace(
                        oppositeEdge, faces[0], out var c);
                }
            }
        }

        /// <summary>
        /// Расставление RK основывась на грани
        /// </summary>
        /// <param name="baseEdge">Ребро для расстановки RK</param>
        /// <param name="face">Грань</param>
        /// <param name="oppositeEdge">Ребро напротив базового</param>
        private void CascadeAssignKeysByFace(
            MbCurveEdge? baseEdge, MbFace? face, out MbCurveEdge? oppositeEdge)
        {
            // Set to null first, so every early return leaves the caller with null.
            oppositeEdge = null;

            if (face == null || baseEdge == null)
                return;

            var edges = face.GetAllEdges();

            // Only four-sided faces are handled. Example: base e0 (v0 to v1) with e1 (v1 to v2),
            // e2 (v2 to v3) and e3 (v3 to v0) gives beginCurve e3, endCurve e1 and opposite edge
            // e2, and v3 takes v0's key while v2 takes v1's key.
            if (edges.Count != 4)
                return;

            var beginVertex = baseEdge.begVertex;
            var endVertex = baseEdge.endVertex;

            // The base edge and both of its vertices must already have candidates; their resolved
            // keys are the sources for the whole face.
            var baseKey = GetItemTrueKey(baseEdge);
            var beginKey = GetItemTrueKey(baseEdge.begVertex);
            var endKey = GetItemTrueKey(baseEdge.endVertex);

            if (baseKey == null || beginKey == null || endKey == null)
                return;

            edges = edges.Where(n => !n.EqualsPtr(baseEdge)).ToList();

            // Find returns the first remaining edge that touches the vertex, in any direction.
            var beginCurve = edges.Find(n => n.begVertex.EqualsPtr(beginVertex)
                || n.endVertex.EqualsPtr(beginVertex));

            var endCurve = edges.Find(n => n.begVertex.EqualsPtr(endVertex)
                || n.endVertex.EqualsPtr(endVertex));

            if (beginCurve == null || endCurve == null)
                return;

            // If one edge touched both base vertices, beginCurve and endCurve are the same edge,
            // two edges remain, and the count check below stops the method.
            edges.RemoveAll(n => n.EqualsPtr(beginCurve));
            edges.RemoveAll(n => n.EqualsPtr(endCurve));

            // The far vertex of each side edge receives the same key as the base vertex it starts
            // from.
            var beginOppositeVertex = beginCurve.GetOppositeVertexPtr(beginVertex);
            var endOppositeVertex = endCurve.GetOppositeVertexPtr(endVertex);

            if (beginOppositeVertex == null || endOppositeVertex == null)
                return;

            if (edges.Count != 1)
                return;

            oppositeEdge = edges[0];           

            // All registrations here are already final keys (reuse false). The face and the
            // opposite edge derive from the base edge's key, and each side edge and its far vertex
            // derive from the matching base vertex key. Items that already have a candidate keep
            // it.
            AddPair_ElementAndKey(face, CreateReuseKey(face, baseKey), false);
            AddPair_ElementAndKey(oppositeEdge, CreateReuseKey(oppositeEdge, baseKey), false);

            AddPair_ElementAndKey(beginCurve, CreateReuseKey(beginCurve, beginKey), false);
            AddPair_ElementAndKey(beginOppositeVertex, CreateReuseKey(beginOppositeVertex, beginKey), false);

            AddPair_ElementAndKey(endCurve, CreateReuseKey(endCurve, endKey), false);
            AddPair_ElementAndKey(endOppositeVertex, CreateReuseKey(endOppositeVertex, endKey), false);
        }

        /// <summary>
        /// Groups candidate items with coincident keyless items of the new body: edges whose curves
        /// coincide within Tol3d, and vertices whose points compare equal. Every candidate in a
        /// group then gets the combined key list, which StartAlgorithm merges when it holds two
        /// keys.
        /// </summary>
        private void UpdateSimilarKeys()
        {
            // Коллекция сгруппированых объектов нового тела,
            // которые совпадают геометрически
            var keys = new List<List<MbTopologyItem>>();

            var list = m_topologyKeys
                .Select(n => n.m_item)
                .ToList();

            while(list.Count > 0)
            {
                var item = list[0];

                var findItems = new List<MbTopologyItem>();

                // Matches come from the keyless lists and usually include the item itself, so a
                // group needs more than one member to matter.
                if (item is MbCurveEdge)
                {
                    var itemType = item as MbCurveEdge;

                    var geom = itemType.GetEntityGeometry();

                    var similarList = m_curveEdges
                        .Where(n => n.GetEntityGeometry()
                            .CurvesOverlappingStatus(geom, Pelvira.Mc3D.Service.Tol3d) ==
                            Pelvira.Geometry.Topology.OVERLAP_COINCIDENT)
                        .ToList();

                    findItems.AddRange(similarList);
                }

                else if (item is MbVertex)
                {
                    var itemType = item as MbVertex;

                    var similarList = m_vertices
                        .Where(n => n.cartPoint == itemType.cartPoint)
                        .ToList();

                    findItems.AddRange(similarList);
                }

                else
                {
                    // Faces and other item types are only grouped with themselves, so they never
                    // form a group.
                    findItems.Add(item);
                }

                if (findItems.Count > 1)
                    keys.Add(findItems);

                // Removes the grouped items and the item itself, so each candidate is handled once
                // and the loop always shrinks.
                list.RemoveAll(n => findItems.FindIndex(m => m.EqualsPtr(n)) >= 0 || n.EqualsPtr(item));
            }

            // Цель - пробежаться по всему списку одинаковых ключей и
            // всех их расставить одинаково
            foreach (var kk in keys)
            {
                // Собираем все ключи объектов
                var allKeys = kk
                    .Select(n => GetItem(n))
                    .Where(n => n != null)
                    .SelectMany(n => n.m_keys)
                    .ToList();

                // Расставим их во всех элементах с одинаковыми ключами
                foreach (var item in kk)
                {
                    var itemKey = GetItem(item);

                    if (itemKey == null)
                        continue;

                    // Every candidate in the group gets the same list instance.
                    itemKey.m_keys = allKeys;
                }
            }
        }

        /// <summary>
        /// Ignores a null item, a null key or a key that IsNull. A candidate that already exists
        /// for the item (by pointer) is kept and later calls are no-ops, so the order of the
        /// PresetRefKey passes decides priority.
        /// </summary>
        private void AddPair_ElementAndKey(MbTopologyItem? topologyItem, Pelvira.RefKeyFEV? key, bool reuse)
        {
            if (topologyItem == null || key == null || key.IsNull)
                return;

            if (ExistItem(topologyItem))
                return;

            m_topologyKeys.Add(new PairItemAndKeys(topologyItem, key, reuse));
        }

        /// <summary>
        /// Only straight edges are handled. For each adjacent face that already has a key, the
        /// parent face with the same key is located in the parent snapshot and SetKeyByEdge does
        /// the matching.
        /// </summary>
        private bool SetKeyByLineEdge(MbCurveEdge edge)
        {
            if (edge.GetEntityGeometry().LineSeg == null)
                return false;

            bool isOk = false;

            // Для каждой грани ребра, у которой есть ключ,
            // расставляем ключи по соответствующей родительской грани
            foreach (var face in edge.GetFaces())
            {
                var faceKey = SmUtils.GetRefKeyFEV(face);

                if (faceKey.IsNull)
                    continue;

                var parentFace = GetParentItemByKey(faceKey) as MbFace;
                
                if (parentFace == null)
                    continue;

                SetKeyByEdge(face, edge, parentFace);                
            }

            return isOk;
        }

        /// <summary>
        /// Registers the parent edge's key for the new edge and the parent vertex keys for its
        /// vertices, all as reuse candidates. Nothing is registered unless all three parent keys
        /// exist.
        /// </summary>
        private void AssignParentKeysOnEdge(MbCurveEdge edge, MbCurveEdge parentEdge)
        {
            if (edge == null || parentEdge == null)
                return;

            var edgeKey = GetParentKeyByItem(parentEdge);
            var begKey = GetParentKeyByItem(parentEdge.begVertex);
            var endKey = GetParentKeyByItem(parentEdge.endVertex);

            if (edgeKey == null || begKey == null || endKey == null)
                return;

            AddPair_ElementAndKey(edge, edgeKey, true);

            // Orientation comes from the new begin vertex. Example: new begin at (0,0,0), parent
            // begin at (0,0,5) and parent end at (0,0,0) give distances 5 and 0. The keys are then
            // swapped, so the new begin vertex takes the parent end key. Equal distances also take
            // the swapped branch.
            var firstDist = edge.begVertex.ConvertToPoint3d().DistanceTo(parentEdge.begVertex.ConvertToPoint3d());
            var secondDist = edge.begVertex.ConvertToPoint3d().DistanceTo(parentEdge.endVertex.ConvertToPoint3d());

            if (firstDist < secondDist)
            {
                 AddPair_ElementAndKey(edge.begVertex, begKey, true);
                 AddPair_ElementAndKey(edge.endVertex, endKey, true);

                return;
            }

            AddPair_ElementAndKey(edge.begVertex, endKey, true);
            AddPair_ElementAndKey(edge.endVertex, begKey, true);
        }

        /// <summary>
        /// Получить ближайшее(по BegVertex и EngVertex ребра) ребро,
        /// которая имеет установленный ключ связи
        /// </summary>
        /// <param name="edges">Коллекция ребер</param>
        /// <param name="edge">Ребро для расчета</param>
        /// <returns></returns>
        private MbCurveEdge? GetNearestAssignedEdge(ICollection<MbCurveEdge> edges, MbCurveEdge edge)
        {
            // Looks at the given edges that share a vertex with the edge and have a live key.
            // Exactly one is required, and the parent edge holding that key is returned; otherwise
            // the result is null.
            var keys = edges
                .Where(n => edge.begVertex.EqualsPtr(n.begVertex)
                    || edge.begVertex.EqualsPtr(n.endVertex)
                    || edge.endVertex.EqualsPtr(n.begVertex)
                    || edge.endVertex.EqualsPtr(n.endVertex))
                .Select(n => SmUtils.GetRefKeyFEV(n))
                .Where(n => !n.IsNull)
                .ToList();

            if (keys.Count != 1)
                return null;

            return GetParentItemByKey(keys[0]) as MbCurveEdge;
        }

        /// <summary>
        /// For a straight keyless edge of a keyed face, decides from the face's other keyless edges
        /// at its vertices whether the edge lies between keyed edges or next to one modified edge.
        /// It then registers keys from the parent face.
        /// </summary>
        private bool SetKeyByEdge(MbFace face, MbCurveEdge edge, MbFace parentFace)
        {
            if (face == null || edge == null || parentFace == null)
                return false;

            if (edge.GetEntityGeometry().LineSeg == null)
                return false;

            var edges = face.GetAllEdges();

            // The edge itself shares its own vertices and is keyless, so it is usually counted
            // here; a count of one means every other touching edge is keyed.
            var relateCurves = edges
                .Where(n => n.begVertex.EqualsPtr(edge.begVertex)
                    || n.begVertex.EqualsPtr(edge.endVertex)
                    || n.endVertex.EqualsPtr(edge.begVertex)
                    || n.endVertex.EqualsPtr(edge.endVertex))
                .Where(n => m_curveEdges.FindIndex(m => m.EqualsPtr(n)) >= 0)
                .ToList();

            int count = relateCurves.Count;

            switch (count)
            {
                // Одна грань имеет один изменяемый ключ, значит эта вершина находится между чем-то и ...
                // Расставляем вершину между ребрами, которые имеют установленные ключи среди остальных ребер
                // у одной грани. И расчитываем новый ключ.
                case 1:
                    // The other edges touching this edge that carry live keys; exactly two must
                    // exist. Their parent edges enclose the parent edge this edge corresponds to.
                    var keys = edges
                        .Where(n => !n.EqualsPtr(edge))
                        .Where(n => n.begVertex.EqualsPtr(edge.begVertex)
                            || n.begVertex.EqualsPtr(edge.endVertex)
                            || n.endVertex.EqualsPtr(edge.begVertex)
                            || n.endVertex.EqualsPtr(edge.endVertex))
                        .Select(n => SmUtils.GetRefKeyFEV(n))
                        .Where(n => !n.IsNull)
                        .ToList();

                    if (keys.Count != 2)
                        return false;

                    var betweenCurve = GetBetweenEdge(parentFace,
                        GetParentItemByKey(keys[0]) as MbCurveEdge,
                        GetParentItemByKey(keys[1]) as MbCurveEdge,
                        edge);

                    if (betweenCurve == null)
                        return false;

                    AssignParentKeysOnEdge(edge, betweenCurve);

                    // The parent face and both enclosing parent edges are recorded, so new items
                    // that still hold their keys receive AppendModify at the end of
                    // StartAlgorithm.
                    m_parentItemsForModify.Add(parentFace);
                    m_parentItemsForModify.Add(GetParentItemByKey(keys[0]));
                    m_parentItemsForModify.Add(GetParentItemByKey(keys[1]));

                    return true;

                // Одна грань имет два изменяемых ключа, нужно подумать, где конкретно в грани
                // находится изменяемая вершина
                case 2:
                    // Two keyless straight edges meet here. Each one's single keyed neighbour is
                    // mapped to a parent edge.
                    var dir1 = relateCurves[0].GetEntityGeometry().LineSeg;

                    var dir2 = relateCurves[1].GetEntityGeometry().LineSeg;

                    if (dir1 == null || dir2 == null)
                        return false;

                    var assignedCurve1 = GetNearestAssignedEdge(edges, relateCurves[0]);
                    var assignedCurve2 = GetNearestAssignedEdge(edges, relateCurves[1]);

                    if (assignedCurve1 == null || assignedCurve2 == null)
                        return false;

                    var assignedDir1 = assignedCurve1.GetEntityGeometry().LineSeg;
                    var assignedDir2 = assignedCurve2.GetEntityGeometry().LineSeg;

                    if (assignedDir1 == null || assignedDir2 == null)
                        return false;

                    // The first parallel match wins. The keyless edge parallel to a parent edge is
                    // treated as a modified copy of it, and the other keyless edge takes the keys
                    // of the parent edge between the two parent edges.
                    if (assignedDir1.IsParallelTo(dir1))
                    {
                        return SetKeysFromParentEdges(parentFace,
                            assignedCurve1, assignedCurve2,
                            relateCurves[1], relateCurves[0]);
                    }

                    else if (assignedDir1.IsParallelTo(dir2))
                    {
                        return SetKeysFromParentEdges(parentFace,
                            assignedCurve1, assignedCurve2,
                            relateCurves[0], relateCurves[1]);
                    }
                    else if (assignedDir2.IsParallelTo(dir1))
                    {
                        return SetKeysFromParentEdges(parentFace,
                            assignedCurve2, assignedCurve1,
                            relateCurves[1], relateCurves[0]);
                    }
                    else if (assignedDir2.IsParallelTo(dir2))
                    {
                        return SetKeysFromParentEdges(parentFace,
                            assignedCurve2, assignedCurve1,
                            relateCurves[0], relateCurves[1]);
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Gives modifyEdge a modify-marked copy of the first parent edge's key. It then keys edge
        /// from the parent face edge between the two parent edges, and records parentFace and
        /// secondParentEdge for the final modify pass.
        /// </summary>
        private bool SetKeysFromParentEdges(
            MbFace parentFace,
            MbCurveEdge firstParentEdge,
            MbCurveEdge secondParentEdge,
            MbCurveEdge edge,
            MbCurveEdge modifyEdge)
        {
            // The key read here is the parent edge's own key object. AppendModify below changes
            // a copy of that object before it is stored for modifyEdge.
            var key = SmUtils.GetRefKeyFEV(firstParentEdge);

            if (key == null || key.IsNull)
                return false;

            // The counter grows once for each new edge that is derived from the same parent edge.
            // The first such edge gets one AppendModify and the second gets two, so the derived
            // keys differ.
            if (!ExistItem(modifyEdge))
            {
                int count = 1;
                // TryGetValue sets count to 0 on a miss; the else branch then starts the counter
                // at 1.
                if (m_modifyEdgesKeys.TryGetValue(firstParentEdge.MPtr, out count))
                {
                    count++;
                    m_modifyEdgesKeys[firstParentEdge.MPtr] = count;
                }
                else
                {
                    count = 1;
                    m_modifyEdgesKeys.Add(firstParentEdge.MPtr, count);
                }

                var modifyKey = new Pelvira.RefKeyFEV(key);
                for (int i = 0; i < count; i++)
                    modifyKey.AppendModify();

                // Registered as final (reuse false): the modify key is used as it is, not wrapped.
                AddPair_ElementAndKey(modifyEdge, modifyKey, false);
            }

            // Added even when the edge already had a candidate. PresetRefKey uses this list to
            // find faces that touch modified edges, and SetKeyByFaces checks it too.
            m_modifyEdges.Add(modifyEdge);

            var betweenCurve = GetBetweenEdge(parentFace,
                firstParentEdge, secondParentEdge,
                edge);

            // betweenCurve may be null, in which case AssignParentKeysOnEdge registers nothing.
            AssignParentKeysOnEdge(edge, betweenCurve);

            m_parentItemsForModify.Add(parentFace);
            
            m_parentItemsForModify.Add(secondParentEdge);

            return true;
        }

        /// <summary>
        /// Among the parent face's edges that share a vertex with both given edges, returns the one
        /// whose curve lies closest to nearestEdge, or null if none qualifies.
        /// </summary>
        private MbCurveEdge? GetBetweenEdge(
            MbFace? parentFace, 
            MbCurveEdge? firstCurve,
            MbCurveEdge? secondCurve,
            MbCurveEdge? nearestEdge)
        {
            if (parentFace == null || firstCurve == null
                || secondCurve == null || nearestEdge == null)
                return null;

            // All four begin/end combinations are checked for each given edge, so edge direction
            // does not matter.
            var edge = parentFace.GetAllEdges()
                .Where(n => 
                    (n.begVertex.EqualsPtr(firstCurve.begVertex) 
                    || n.endVertex.EqualsPtr(firstCurve.endVertex)
                    || n.begVertex.EqualsPtr(firstCurve.endVertex)
                    || n.endVertex.EqualsPtr(firstCurve.begVertex))
                    && (n.begVertex.EqualsPtr(secondCurve.begVertex)
                    || n.endVertex.EqualsPtr(secondCurve.endVertex)
                    || n.begVertex.EqualsPtr(secondCurve.endVertex)
                    || n.endVertex.EqualsPtr(secondCurve.begVertex)))
                .OrderBy(n => n.GetEntityGeometry().AsCurve()
                    .DistanceTo(nearestEdge.GetEntityGeometry().AsCurve()))   
                .ToList();

            if (edge.Count == 0)
                return null;

            return edge[0];
        }

        /// <summary>
        /// Sets candidate keys for a keyless face, and for its keyless edges where possible, from
        /// the keys of its edges. Keyed edges map to parent edges, and a parent face shared by at
        /// least two of them is used as the counterpart.
        /// </summary>
        private bool SetKeyByFaces(MbFace face)
        {
            List<MbCurveEdge> unknownEdges = new List<MbCurveEdge>();
            List<Pelvira.RefKeyFEV> knownEdges = new List<Pelvira.RefKeyFEV>();
            List<Pelvira.RefKeyFEV> edgeAndVertexKeys = new List<Pelvira.RefKeyFEV>();

            // Edges with a candidate contribute all their candidate keys. Edges with a live key
            // contribute it to both lists. All other edges count as unknown.
            foreach (var edge in face.GetAllEdges())
            {
                var item = GetItem(edge);
                if (item != null)
                    edgeAndVertexKeys.AddRange(item.m_keys);
                
                else
                {
                    var edgeKey = SmUtils.GetRefKeyFEV(edge);
                    if (!edgeKey.IsNull)
                    {
                        edgeAndVertexKeys.Add(edgeKey);
                        knownEdges.Add(edgeKey);
                    }
                    else
                        unknownEdges.Add(edge);
                }
            }

            // At least two keys are needed to locate a parent face.
            if (edgeAndVertexKeys.Count < 2)
                return false;

            // Only keys present in the parent snapshot resolve. Modify keys from
            // SetKeysFromParentEdges find no parent edge and drop out here.
            var parentEdges = edgeAndVertexKeys
                .Select(n => GetParentItemByKey(n) as MbCurveEdge)
                .Where(n => n != null)
                .ToList();

            bool existModifyEdge = m_modifyEdges
                .Count(n => face.GetAllEdges().Find(
                    m => m.EqualsPtr(n)) != null) > 0;

            // Counts how many of the matched parent edges border each parent face. Example: parent
            // edges P1, P2 and P3 that all border face F, with F counted three times and every
            // other face once, make F the first group.
            var groups = parentEdges
                .SelectMany(n => n.GetFaces())
                .Select(n => new Tuple<MbRefItemPtr, MbFace>(n.MPtr, n))
                .GroupBy(n => n.Item1)
                .Where(n => n.Count() > 1)
                .OrderByDescending(n => n.Count())
                .ToList();

            if (groups.Count() == 0)
            {
                // With no shared parent face, keys are set only when the face touches a modified
                // edge and has exactly one live-keyed edge. That edge's key then serves the face
                // and a single unknown edge.
                if (!existModifyEdge || knownEdges.Count != 1)
                    return false;

                AddPair_ElementAndKey(face, knownEdges[0], true);
               
                if (unknownEdges.Count == 1)
                {
                    AddPair_ElementAndKey(unknownEdges[0], knownEdges[0], true);
                }

                return true;
            }

            var parentFace = groups
                .First()
                .First()
                .Item2;

            // A face that touches a modified edge follows its one live-keyed edge; otherwise it
            // takes the key of the parent face.
            if (existModifyEdge)
            {
                if (knownEdges.Count == 1)                
                    AddPair_ElementAndKey(face, knownEdges[0], true);
            }
            else
            {
                var faceKey = GetParentKeyByItem(parentFace);
                AddPair_ElementAndKey(face, faceKey, true);
            }
            
            if (unknownEdges.Count == 1)
            {
                if (existModifyEdge)
                {
                    if (knownEdges.Count != 1)
                        return false;

                    AddPair_ElementAndKey(unknownEdges[0], knownEdges[0], true);
                }
                else
                {
                    // The single unknown edge takes the key of the only parent face edge that none
                    // of the matched keys map to; with zero or several such edges it gets nothing.
                    var otherEdges = parentFace
                        .GetAllEdges()
                        .Where(n => parentEdges.FindIndex(
                            m => m.EqualsPtr(n)) == -1)
                        .ToList();

                    if (otherEdges.Count == 1)
                    {
                        var otherKey = GetParentKeyByItem(otherEdges[0]);
                        AddPair_ElementAndKey(unknownEdges[0], otherKey, true);
                    }
                }
            }

            else if (unknownEdges.Count == 2)
            {
                if (unknownEdges.Count == 2)
                {
                    MbCurveEdge firstCurve = unknownEdges[0];
                    MbCurveEdge secondCurve = unknownEdges[1];

                    // Two unknown edges are matched only when both are curved; each is then
                    // matched through its vertex keys.
                    if (firstCurve.GetEntityGeometry().LineSeg == null
                        && secondCurve.GetEntityGeometry().LineSeg == null)
                    {
                        var edges = parentFace.GetAllEdges();

                        SetEdgeKeyByParentEdge(firstCurve, edges);
                        SetEdgeKeyByParentEdge(secondCurve, edges);
                    }
                }
            }

            // Returns true once a parent face was found, even if no edge received a candidate.
            return true;
        }

        /// <summary>
        /// Builds a key from the item's own topology id and appends the given key as reused under
        /// CurrentFeatureID. A null item or a null or IsNull key gives null, which
        /// AddPair_ElementAndKey then ignores.
        /// </summary>
        private Pelvira.RefKeyFEV CreateReuseKey(MbTopologyItem? item, Pelvira.RefKeyFEV? reuseKey)
        {
            if (item == null || reuseKey == null || reuseKey.IsNull)
                return null;

            Pelvira.RefKeyFEV key = new Pelvira.RefKeyFEV();
            key.InitByFeatureID(item.MapToRefKeyTopology());

            key.AppendReuse(reuseKey, Pelvira.RefKeyFEV.CurrentFeatureID);

            return key;
        }

        /// <summary>
        /// Finds the parent edge whose two vertices carry the keys of this edge's vertices, in
        /// either direction, and registers that parent edge's key for the edge as a reuse
        /// candidate.
        /// </summary>
        private void SetEdgeKeyByParentEdge(MbCurveEdge edge, ICollection<MbCurveEdge> parentEdges)
        {
            var begKeyItem = GetItem(edge.begVertex);
            var endKeyItem = GetItem(edge.endVertex);

            Pelvira.RefKeyFEV? begKey = null;
            Pelvira.RefKeyFEV? endKey = null;

            // A vertex candidate's raw first key is used, because only keys found in the parent
            // snapshot can be mapped back to parent vertices; otherwise the vertex's live key is
            // read.
            if (begKeyItem != null)
                begKey = begKeyItem.m_keys[0];

            else
                begKey = SmUtils.GetRefKeyFEV(edge.begVertex);

            if (endKeyItem != null)
                endKey = endKeyItem.m_keys[0];

            else
                endKey = SmUtils.GetRefKeyFEV(edge.endVertex);

            if (begKey == null || begKey.IsNull || endKey == null || endKey.IsNull)
                return;

            var begVertex = GetParentItemByKey(begKey) as MbVertex;
            var endVertex = GetParentItemByKey(endKey) as MbVertex;

            if (begVertex == null || endVertex == null)
                return;

            var curves = parentEdges
                .Where(n => (n.begVertex.EqualsPtr(begVertex) && n.endVertex.EqualsPtr(endVertex))
                    || (n.begVertex.EqualsPtr(endVertex) && n.endVertex.EqualsPtr(begVertex)))
                .ToList();

            // Exactly one parent edge must join the two vertices; zero or several matches leave
            // the edge without a candidate.
            if (curves.Count != 1)
                return;

            m_parentItemsForModify.Add(curves[0]);

            AddPair_ElementAndKey(edge, GetParentKeyByItem(curves[0]), true);
        }

        /// <summary>
        /// Pointer lookup in the parent snapshot; returns null when the item is not a parent item.
        /// </summary>
        private Pelvira.RefKeyFEV? GetParentKeyByItem(MbTopologyItem item)
        {
            var topo = m_parentTopologyAndKey.Find(
                    b => b.m_item.EqualsPtr(item));

            if (topo == null)
                return null;

            return topo.m_key;
        }

        /// <summary>
        /// Returns the first parent item whose snapshot key equals the given key, or null when none
        /// does.
        /// </summary>
        private MbTopologyItem? GetParentItemByKey(Pelvira.RefKeyFEV key)
        {
            var topo = m_parentTopologyAndKey.Find(
                    b => b.m_key.Equals(key));

            if (topo == null)
                return null;

            return topo.m_item;
        }

        /// <summary>
        /// The order of the passes matters. Candidates are first-wins, and later passes read what
        /// earlier ones registered: edges, then faces touching modified edges, then faces with only
        /// straight edges, then faces with curved edges, then split faces, and coincident items
        /// last.
        /// </summary>
        private bool PresetRefKey()
        {
            // Предзаполнение связей всех ребер с ключами
            foreach (var edge in m_curveEdges)
            {
                // Начинается процесс расстановки ключей
                SetKeyByLineEdge(edge);
            }
            
            // Faces of the new body with at least one edge in m_modifyEdges. That list is filled
            // only by the edge pass above, so that pass must run first.
            var faceModifies = m_faces
                .Where(n => n
                    .GetAllEdges()
                    .FindAll(m => m_modifyEdges
                        .FindIndex(b => b.EqualsPtr(m)) >= 0).Count > 0)
                .ToList();

            var faces = m_faces
                .Where(n => faceModifies
                    .FindIndex(m => m.EqualsPtr(n)) == -1)
                .ToList();

            // Among the remaining faces, those with at least one edge that is not a straight
            // segment.
            var facesWithCurves = faces
                .Where(n => n.GetAllEdges().Count
                    (m => m.GetEntityGeometry().LineSeg == null) > 0)
                .ToList();

            // What remains in faces are faces whose edges are all straight.
            faces.RemoveAll(n => facesWithCurves.FindIndex(m => m.EqualsPtr(n)) >= 0);

            // Цель здесь - изменить ключи связи граней, у которых были
            // изменения, и они имели киривые поверхности
            foreach (var face in faceModifies)
            {
                SetKeyByFaces(face);
            }

            foreach (var face in faces)
            {
                SetKeyByFaces(face);
            }

            foreach (var face in facesWithCurves)
            {
                SetKeyByFaces(face);
            }

            // Curved faces that got a candidate are dropped; the rest are handed to
            // PrepareSplitFaces.
            facesWithCurves.RemoveAll(n => ExistItem(n));

            PrepareSplitFaces(facesWithCurves);

            // Runs last so that every candidate exists before the keys of coincident items are
            // combined.
            UpdateSimilarKeys();

            return true;
        }
    }
}
