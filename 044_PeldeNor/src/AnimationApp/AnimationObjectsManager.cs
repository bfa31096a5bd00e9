/*
 * Keeps track of the animatable objects of one drawing sheet, keyed by object handle, and answers
 * lookups, support checks and default-value queries for them. ReadObjectsFromDocument rebuilds
 * this state. It wraps the camera and each selected object of an animation type into the available
 * dictionary. It then inverts each wrapper's owned handles into a child-to-owners map, so that a
 * nested object's handle leads to the wrappers that own it. UpdateUnsupportedObjects then adds
 * placeholder wrappers for handles that animation data uses but no wrapper covers, and drops
 * placeholders that are no longer used. Default values come either from the live drawing or from a
 * DefaultPropertiesValuesSource snapshot, depending on how the sheet was read, and static flags
 * defer redraws until RedrawObjectsAndCamera runs.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using PeldeNor.AnimationCore;

namespace PeldeNor.AnimationApp
{
    /// <summary>
    /// One instance acts as the registry, the default-value source and the support checker, and the
    /// wrappers it creates receive this instance through CreateInstance or the DummyObjectWrap
    /// constructor.
    /// </summary>
    public class AnimationObjectsManager : IAnimationObjectsManager, IDefaultPropetiesValuesSource, IIsSupportedInfo
    {
        public AnimationObjectsManager()
        {
        }

        /// <summary>
        /// Stays McObjectId.Null until ReadObjectsFromDocument is given a sheet, and Clear resets
        /// it to Null.
        /// </summary>
        private McObjectId m_SheetID = McObjectId.Null;
        public McObjectId SheetID {get { return m_SheetID; } }

        /// <summary>
        /// Holds the camera and the wrappers of selected drawing objects; entries are inserted with
        /// Add, so each key must be unique.
        /// </summary>
        private Dictionary<long, AnimationObjectWrap> m_AvailableObjectsDict = new Dictionary<long, AnimationObjectWrap>();
        /// <summary>
        /// Holds placeholder wrappers for handles used by animation data that no available wrapper
        /// covers; only UpdateUnsupportedObjects fills or prunes it.
        /// </summary>
        private Dictionary<long, AnimationObjectWrap> m_UnsupportedObjectsDict = new Dictionary<long, AnimationObjectWrap>();
        /// <summary>
        /// Maps a handle owned by an available wrapper to the handles of every wrapper that owns
        /// it; for example, if wrappers 10 and 20 both own handle 5, the key 5 maps to {10, 20}.
        /// </summary>
        private Dictionary<long, HashSet<long>> m_ChildToOwnersDict = new Dictionary<long, HashSet<long>>();

        /// <summary>
        /// Also empties the default-value snapshot and switches Get_DefPropValue and
        /// Get_AbsTfmMatrix_WithoutChanges back to reading m_DefPropsValuesSource instead of the
        /// drawing.
        /// </summary>
        public void Clear()
        {
            m_SheetID = McObjectId.Null;
            m_AvailableObjectsDict.Clear();
            m_UnsupportedObjectsDict.Clear();
            m_ChildToOwnersDict.Clear();

            m_bGetCurrValueAsDefValue = false;
            m_DefPropsValuesSource.Clear();
        }

        /// <summary>
        /// Lists available wrappers first and placeholders after them, in a new list, so a caller
        /// can change the list without touching either dictionary.
        /// </summary>
        public List<AnimationObjectWrap> GetAllObjectsList()
        {
            List<AnimationObjectWrap> objectsWrapList = new List<AnimationObjectWrap>();
            objectsWrapList.AddRange(m_AvailableObjectsDict.Values);
            objectsWrapList.AddRange(m_UnsupportedObjectsDict.Values);
            return objectsWrapList;
        }
        public AnimationObjectWrap GetObjectWrap(McObjectId objID)
        {
            return GetObjectWrap(objID.Handle);
        }
        /// <summary>
        /// An available wrapper wins over a placeholder with the same handle; the method returns
        /// null when neither dictionary holds the handle.
        /// </summary>
        public AnimationObjectWrap GetObjectWrap(long ownerObjHandle)
        {
            if (m_AvailableObjectsDict.ContainsKey(ownerObjHandle))
                return m_AvailableObjectsDict[ownerObjHandle];
            else if (m_UnsupportedObjectsDict.ContainsKey(ownerObjHandle))
                return m_UnsupportedObjectsDict[ownerObjHandle];

            return null;
        }
        /// <summary>
        /// Gathers the wrapper of the handle itself plus the wrappers of every owner in the child
        /// map, skipping handles without a wrapper, so the list may be empty but is never null.
        /// Example: handle 5 with no wrapper of its own, owned by 10 and 20, yields the wrappers of
        /// 10 and 20.
        /// </summary>
        public List<AnimationObjectWrap> FindObjectWrap(long handle)
        {
            List<AnimationObjectWrap> objectsWrapList = new List<AnimationObjectWrap>();

            HashSet<long> handlesHashSet = new HashSet<long>();
            handlesHashSet.Add(handle);
            if (m_ChildToOwnersDict.ContainsKey(handle) && m_ChildToOwnersDict[handle] != null)
            {
                foreach (long ownerHandle in m_ChildToOwnersDict[handle])
                {
                    if (!handlesHashSet.Contains(ownerHandle))
                        handlesHashSet.Add(ownerHandle);
                }
            }

            foreach (long ownerHandle in handlesHashSet)
            {
                AnimationObjectWrap objectWrap = this.GetObjectWrap(ownerHandle);
                if (objectWrap != null)
                {
                    objectsWrapList.Add(objectWrap);
                }
            }

            return objectsWrapList;
        }

        /// <summary>
        /// Uses the same handle set as FindObjectWrap, but only the available dictionary counts: a
        /// handle backed only by a placeholder returns false, and a wrapper's own IsSupported flag
        /// is not consulted.
        /// </summary>
        public bool IsObjectSupported(long objectHandle)
        {
            HashSet<long> handlesHashSet = new HashSet<long>();
            handlesHashSet.Add(objectHandle);
            if (m_ChildToOwnersDict.ContainsKey(objectHandle) && m_ChildToOwnersDict[objectHandle] != null)
            {
                foreach (long ownerHandle in m_ChildToOwnersDict[objectHandle])
                {
                    if (!handlesHashSet.Contains(ownerHandle))
                        handlesHashSet.Add(ownerHandle);
                }
            }

            if (m_AvailableObjectsDict != null)
            {
                foreach(long ownerHandle in handlesHashSet)
                {
                    if (m_AvailableObjectsDict.ContainsKey(ownerHandle))
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true as soon as any wrapper covering the owner handle supports the property;
        /// placeholders take part too, because FindObjectWrap returns them.
        /// </summary>
        public bool IsPropertySupported(ObjectPropertyID objPropID)
        {
            if (objPropID == null)
                return false;

            long ownerObjHandle = objPropID.OwnerObjIDHandle;

            List<AnimationObjectWrap> objwrapList = FindObjectWrap(ownerObjHandle);
            if (objwrapList == null || objwrapList.Count == 0)
                return false;
            foreach (AnimationObjectWrap objwrap in objwrapList)
            {
                if (objwrap != null)
                {
                    if (objwrap.IsPropertySupported(objPropID))
                        return true;
                }
            }

            return false;
        }

        #region Обработка объектов чертежа
        //=============================================================================

        public void ReadObjectsFromDocument(McDocument sheet, bool bInitDefProps)
        {
            // The dictionaries are emptied first, so a null sheet leaves an empty manager bound to
            // McObjectId.Null; in that case the method returns before the default-value mode is
            // set, so the mode keeps its previous value.
            m_AvailableObjectsDict.Clear();
            m_ChildToOwnersDict.Clear();
            m_UnsupportedObjectsDict.Clear();

            McObjectId sheetID = McObjectId.Null;
            if (sheet != null)
                sheetID = sheet.ID;
            m_SheetID = sheetID;
            if (sheet == null)
                return;

            // The camera is registered under the fixed AnimationUtils.CameraHandle key before any
            // drawing object is added.
            AnimationObjectWrap cameraWrap = AnimationObjectWrap.CreateInstance(this, m_SheetID, AnimationUtils.CameraID);
            if (cameraWrap != null)
                m_AvailableObjectsDict.Add(AnimationUtils.CameraHandle, cameraWrap);

            // The filter covers this sheet and each animation object type, and IncludeInvisible is
            // set so hidden objects also get wrappers.
            ObjectFilter filter = new ObjectFilter();
            filter.AddDoc(sheet);
            foreach (Guid animationObjTypeID in AnimationUtils.s_AnimationObjectsTypeIDHashset)
                filter.AddType(animationObjTypeID);
            filter.IncludeInvisible = true;
            List<McObjectId> idsList = McObjectManager.SelectObjects(filter);
            if (idsList != null)
            {
                foreach (McObjectId objID in idsList)
                {
                    if (objID.IsNull)
                        continue;

                    AnimationObjectWrap objectWrap = AnimationObjectWrap.CreateInstance(this, m_SheetID, objID);
                    if (objectWrap != null)
                        m_AvailableObjectsDict.Add(objectWrap.ObjectHandle, objectWrap);
                }
            }

            //-----------------------------------------
            foreach (long ownerHandle in m_AvailableObjectsDict.Keys)
            {
                // The inversion pass runs after the selection loop, so the camera and every
                // selected wrapper add their owned handles to m_ChildToOwnersDict.
                AnimationObjectWrap ownerWrap = m_AvailableObjectsDict[ownerHandle];
                if (ownerWrap == null)
                    continue;

                long ownerObjHandle = ownerWrap.ObjectHandle;

                HashSet<long> allOwnedHandles = ownerWrap.AllOwnedHandles;
                if (allOwnedHandles == null || allOwnedHandles.Count == 0)
                    continue;

                foreach (long handle in allOwnedHandles)
                {
                    // A wrapper that lists its own handle among its owned handles is skipped here,
                    // so no handle is ever mapped to itself as its own owner.
                    if (handle == ownerObjHandle)
                        continue;

                    // Each owner set is created on first use, and because it is a HashSet, an
                    // owner listed several times is stored once.
                    if (!m_ChildToOwnersDict.ContainsKey(handle) || m_ChildToOwnersDict[handle] == null)
                        m_ChildToOwnersDict[handle] = new HashSet<long>();
                    if (!m_ChildToOwnersDict[handle].Contains(ownerObjHandle))
                        m_ChildToOwnersDict[handle].Add(ownerObjHandle);
                }
            }

            //-----------------------------------------
            m_bGetCurrValueAsDefValue = (bInitDefProps == false);
            // Without default initialization, defaults are read from the live drawing; with it,
            // current values are snapshotted into m_DefPropsValuesSource through
            // InitObjectsPropertiesDefaultValues.
            if (bInitDefProps)
                InitObjectsPropertiesDefaultValues();
        }

        /// <summary>
        /// Starts by marking every current placeholder for removal and unmarks each one the data
        /// still uses, by raw handle or by owner handle. It creates placeholders for used handles
        /// that no wrapper covers and finally removes those still marked; a null animationData
        /// removes them all.
        /// </summary>
        public void UpdateUnsupportedObjects(AnimationData animationData)
        {
            HashSet<long> unsupportedHndls = new HashSet<long>(m_UnsupportedObjectsDict.Keys);

            if (animationData != null)
            {
                HashSet<long> animObjHndls = animationData.GetObjectsHandles();
                if (animObjHndls != null)
                {
                    foreach (long handle in animObjHndls)
                    {
                        long checkHandle = handle;

                        long ownerHandle;
                        // When the data names an owner for the handle, the placeholder keyed by
                        // that owner is kept as well.
                        if (animationData.GetOwnerObjectHandle(handle, out ownerHandle))
                            checkHandle = ownerHandle;

                        if (unsupportedHndls.Contains(checkHandle))
                            unsupportedHndls.Remove(checkHandle);
                        unsupportedHndls.Remove(handle);

                        // FindObjectWrap also sees existing placeholders, so a handle that already
                        // has one keeps it rather than getting a new one.
                        List<AnimationObjectWrap> objwrapList = this.FindObjectWrap(handle);
                        if (objwrapList == null || objwrapList.Count <= 0)
                        {
                            DummyObjectWrap objWrap = new DummyObjectWrap(animationData, this, m_SheetID, handle);
                            // Placeholders are keyed by the raw handle; the keep check above
                            // covers the raw handle and the owner handle when one exists.
                            m_UnsupportedObjectsDict[handle] = objWrap;
                        }
                    }
                }
            }

            // Removal runs only after the loop, and a handle given a new placeholder in this call
            // was never in the initial set, so new placeholders are not removed.
            foreach (long handle in unsupportedHndls)
            {
                if (m_UnsupportedObjectsDict.ContainsKey(handle))
                    m_UnsupportedObjectsDict.Remove(handle);
            }
        }

        //=============================================================================
        #endregion Обработка объектов чертежа

        //////////////////////////////////////////////////////////////////////////
        // MIDDLE LAYER

        #region Управление значениями свойств по умолчанию
        //=============================================================================
        private DefaultPropertiesValuesSource m_DefPropsValuesSource = new DefaultPropertiesValuesSource();

        /// <summary>
        /// Takes the snapshot with no animation filter, the camera included, and no restoring of
        /// removed properties, so every supported property of every supported available wrapper is
        /// recorded.
        /// </summary>
        private void InitObjectsPropertiesDefaultValues()
        {
            UpdatePropertiesDefaultValues(null, ref m_DefPropsValuesSource, true, false);
        }

        // Использование механизма отмены операций в mcad приводит к обновлению источника значений свойств по умолчанию.
        // Обычным путём такая ситуация не возникает.
        public bool InitDefaultValues(Dictionary<long, Matrix3d> objectHandleToAbsTfmMatrixDict, Dictionary<ObjectPropertyID, object> propsDefValuesDict)
        {
            // Replaces the snapshot's contents with the given dictionaries instead of reading the
            // drawing; returns false only when no source exists.
            if (m_DefPropsValuesSource == null)
                return false;

            m_DefPropsValuesSource.SetDefaultValues(objectHandleToAbsTfmMatrixDict, propsDefValuesDict);
            return true;
        }

        /// <summary>
        /// Builds a set of property IDs and a set of object handles for absolute matrices from the
        /// supported available wrappers, then passes both to valuesSource.UpdateDefaultValues. With
        /// animationData, only properties included in that animation count, and only objects owning
        /// one of them get a matrix. The ref parameter is never reassigned here.
        /// </summary>
        public bool UpdatePropertiesDefaultValues(AnimationData animationData, ref DefaultPropertiesValuesSource valuesSource, bool bIncludeCamera, bool bRestoreValuesOfRemovedProps)
        {
            if (valuesSource == null)
                return false;

            HashSet<ObjectPropertyID> animPropIDsHashSet = new HashSet<ObjectPropertyID>();
            HashSet<long> animObjHandlesHashSet = new HashSet<long>();
            if (m_AvailableObjectsDict != null)
            {
                foreach (AnimationObjectWrap objWrap in m_AvailableObjectsDict.Values)
                {
                    if (objWrap == null)
                        continue;
                    if (!bIncludeCamera && AnimationUtils.CameraHandle == objWrap.ObjectHandle)
                        continue;
                    if (!objWrap.IsSupported)
                        continue;

                    Dictionary<ObjectPropertyID, AnimationObjectProperty> allPropertiesDict = objWrap.GetAllSupportedProperties();
                    if (allPropertiesDict == null || allPropertiesDict.Count == 0)
                        continue;
                    foreach (ObjectPropertyID propID in allPropertiesDict.Keys)
                    {
                        // When two wrappers expose the same property ID, the first one met keeps
                        // it and later ones are skipped.
                        if (propID == null || animPropIDsHashSet.Contains(propID))
                            continue;
                        AnimationObjectProperty prop = allPropertiesDict[propID];
                        if (prop == null || !prop.IsSupported)
                            continue;
                        if (animationData != null && !prop.Get_IsIncludedInAnimation(animationData))
                            continue;

                        if (!animObjHandlesHashSet.Contains(objWrap.ObjectHandle))
                            animObjHandlesHashSet.Add(objWrap.ObjectHandle);
                        animPropIDsHashSet.Add(propID);
                    }
                }
            }

            // With null animationData, the camera enters the matrix set whenever it is supported
            // and has AddAbsTfmToDict, even if bIncludeCamera is false. With data and
            // bIncludeCamera false, the camera was never added to animObjHandlesHashSet, so it is
            // skipped.
            HashSet<long> animAbsMatrixHndlsHashSet = new HashSet<long>();
            if (m_AvailableObjectsDict != null)
            {
                foreach (AnimationObjectWrap objWrap in m_AvailableObjectsDict.Values)
                {
                    if (objWrap == null)
                        continue;
                    long objHandle = objWrap.ObjectHandle;
                    if (animationData != null && !animObjHandlesHashSet.Contains(objWrap.ObjectHandle))
                        continue;

                    if (objWrap.IsSupported && objWrap.AddAbsTfmToDict)
                    {
                        if (!animAbsMatrixHndlsHashSet.Contains(objHandle))
                            animAbsMatrixHndlsHashSet.Add(objHandle);
                    }
                }
            }

            valuesSource.UpdateDefaultValues(m_SheetID, animAbsMatrixHndlsHashSet, animPropIDsHashSet, bRestoreValuesOfRemovedProps);
            return true;
        }
        //=============================================================================
        #endregion 

        // Определение, где использовать источником значений свойств по умолчанию.
        // Если заведомо определено, что значение определяется текущим состоянием, то лучше ним непосредственно и воспользоваться. В общем случае
        // это не должно иметь значения, однако всё же вдруг может повысить производительность, например, в случае отсутствия анимирования.
        // (в случае отсутствия необходимости в интерполяции уже больше, наверное, ничего не скорректируешь)
        private bool m_bGetCurrValueAsDefValue = false;
        /// <summary>
        /// In live mode the value is read from the current drawing through AnimationUtils;
        /// otherwise it comes from the snapshot. The out value starts as null and stays null unless
        /// a lookup sets it.
        /// </summary>
        public bool Get_DefPropValue(ObjectPropertyID objPropID, out object defPropValue)
        {
            defPropValue = null;
            if (m_bGetCurrValueAsDefValue)
                return AnimationUtils.GetPropertyValue(m_SheetID, objPropID, out defPropValue);
            if (m_DefPropsValuesSource == null)
                return false;

            return m_DefPropsValuesSource.Get_DefPropValue(objPropID, out defPropValue);
        }

        public bool Get_AbsTfmMatrix_WithoutChanges(long objectHandle, out Matrix3d absTfmMatrix)
        {
            // Identity is assigned first because an out parameter must be set on every path; the
            // chosen lookup may then overwrite it.
            absTfmMatrix = Matrix3d.Identity;

            if (m_bGetCurrValueAsDefValue)
                return AnimationUtils.GetAbsTransform(m_SheetID, objectHandle, out absTfmMatrix);
            if (m_DefPropsValuesSource == null)
                return false;

            return m_DefPropsValuesSource.Get_AbsTfmMatrix_WithoutChanges(objectHandle, out absTfmMatrix);
        }

        #region RestoreDefaultState
        //=============================================================================
        public void RestoreDefaultState()
        {
            // There is no live-mode branch here, so restoring always goes through
            // m_DefPropsValuesSource for the current sheet, even when defaults are being read from
            // the drawing.
            if (m_DefPropsValuesSource == null)
                return;

            m_DefPropsValuesSource.RestoreObjectsDefaultProperties(m_SheetID);
        }
        //=============================================================================
        #endregion RestoreDefaultState

        #region RedrawObjectsAndCamera
        //=============================================================================
        public static bool s_bRedrawObjects = false;
        /// <summary>
        /// These static flags are shared by every manager instance; other code sets them, and
        /// RedrawObjectsAndCamera consumes them.
        /// </summary>
        public static bool s_bRedrawCamera = false;

        /// <summary>
        /// Each flag is reset before its redraw runs, so one request gives one redraw; the camera
        /// flag is also reset when the sheet is null, so that request is dropped without a redraw.
        /// </summary>
        public static void RedrawObjectsAndCamera(McDocument sheet)
        {
            if (s_bRedrawObjects)
            {
                s_bRedrawObjects = false;
                McObjectManager.UpdateAll();
            }
            if (s_bRedrawCamera)
            {
                s_bRedrawCamera = false;
                if (sheet != null)
                    sheet.ActiveView.Update();
            }
        }
        //=============================================================================
        #endregion RedrawObjectsAndCamera
    }
}
