/*
 * Wraps a drawing object for the animation system and assembles the animatable properties it
 * exposes. A static factory picks a subclass from the object ID. Subclasses fill three property
 * groups (common, animation, assembly scheme) through virtual Init_ hooks, which InitPropsDict
 * runs on first need. GetProperties merges the common group with either the assembly-scheme group
 * or the animation group, depending on the AnimationData mode. It also adds placeholders for IDs
 * that the AnimationData holds but no group defines, and keeps the merged result in one dictionary
 * that is reused between calls. McEntityWrap adds colour, visibility, document-variable,
 * translation and rotation properties, and builds an absolute transform matrix from the last two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PeldeNor.AnimationApp;

using Pelvira;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Base for all object wrappers. It holds the IDs, the display name and the cached property
    /// groups, and subclasses extend it by overriding the Init_ hooks, GetPartsHandlesHashSet and
    /// GetHighlightObjectsIdSet.
    /// </summary>
    public abstract class AnimationObjectWrap
    {
        /// <summary>
        /// Built once on first access by Init_AllOwnedHandles and then kept for the life of the
        /// wrapper.
        /// </summary>
        private HashSet<long> m_AllOwnedHandlesHashSet = null;
        private Pelvira.McObjectId m_DocumentID = Pelvira.McObjectId.Null;
        private Pelvira.McObjectId m_ObjectID = Pelvira.McObjectId.Null;

        /// <summary>
        /// Source of unchanged values; McEntityWrap.BuildAbsTfmMatrix reads the default absolute
        /// matrix from it.
        /// </summary>
        private IDefaultPropetiesValuesSource m_DefValuesSource = null;
        private string m_strDisplayName = string.Empty;
        /// <summary>
        /// Each of the three groups stays null until InitPropsDict creates it and passes it to the
        /// matching Init_ hook; after that it is never replaced.
        /// </summary>
        private Dictionary<ObjectPropertyID, AnimationObjectProperty> m_CommonPropertiesDict = null;
        private Dictionary<ObjectPropertyID, AnimationObjectProperty> m_AnimationPropertiesDict = null;
        private Dictionary<ObjectPropertyID, AnimationObjectProperty> m_AssemblySchemePropertiesDict = null;
        /// <summary>
        /// Result of GetProperties. The same instance is updated in place and returned on every
        /// call, so a caller holding it sees the next call's changes.
        /// </summary>
        private Dictionary<ObjectPropertyID, AnimationObjectProperty> m_CurrAnimPropertiesDict = new Dictionary<ObjectPropertyID, AnimationObjectProperty>();
        /// <summary>
        /// Placeholders for IDs that the AnimationData lists for this object's handles but none of
        /// the three groups define. They are kept between calls so an ID keeps the same placeholder
        /// instance while it stays listed.
        /// </summary>
        private Dictionary<ObjectPropertyID, AnimationObjectProperty> m_CurrAnimationUnsupportedPropsDict = new Dictionary<ObjectPropertyID, AnimationObjectProperty>();

        /// <summary>
        /// Returns a camera, solid or block-reference wrapper for the ID, or null for any other
        /// object type.
        /// </summary>
        public static AnimationObjectWrap CreateInstance(IDefaultPropetiesValuesSource defValuesSource, Pelvira.McObjectId documentID, Pelvira.McObjectId objectID)
        {
            try
            {
                // The camera is matched by equality with a fixed ID before any type test; its
                // wrapper gets only the document ID.
                if(AnimationUtils.CameraID == objectID)
                {
                    return new CameraObjectWrap(defValuesSource, documentID);
                }
                if (objectID.IdentifiesObjectOfType<Pelvira.Mc3D.Mc3dSolid>())
                {
                    return new Solid3DWrap(defValuesSource, documentID, objectID.GetObjectOfType<Pelvira.Mc3D.Mc3dSolid>());
                }
                else if (objectID.IdentifiesObjectOfType<Pelvira.DatabaseServices.StandardObjects.McBlockRef>())
                {
                    return new BlockRefWrap(defValuesSource, documentID, objectID.GetObjectOfType<Pelvira.DatabaseServices.StandardObjects.McBlockRef>());
                }
            }
            catch { }

            // Reached for every other type and after any exception from the type tests or object
            // lookups, which the catch above swallows, so a failed lookup looks the same to the
            // caller as an unsupported type.
            return null;
        }

        /// <summary>
        /// No argument is checked here; objectID may be Null, as DummyObjectWrap passes it.
        /// </summary>
        protected AnimationObjectWrap(IDefaultPropetiesValuesSource defValuesSource, Pelvira.McObjectId documentID, Pelvira.McObjectId objectID)
        {
            m_DefValuesSource = defValuesSource;
            m_DocumentID = documentID;
            m_ObjectID = objectID;
        }

        public Pelvira.McObjectId DocumentID
        {
            get { return m_DocumentID; }
        }
        public Pelvira.McObjectId ObjectID
        {
            get { return m_ObjectID; }
        }
        /// <summary>
        /// Virtual so DummyObjectWrap can report a stored handle while its ObjectID is Null. Every
        /// handle-keyed lookup in this class goes through this property, not through ObjectID.
        /// </summary>
        public virtual long ObjectHandle
        {
            get { return m_ObjectID.Handle; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the cached set.
        /// </summary>
        public HashSet<long> AllOwnedHandles
        {
            get
            {
                Init_AllOwnedHandles();
                if (m_AllOwnedHandlesHashSet != null)
                {
                    return new HashSet<long>(m_AllOwnedHandlesHashSet);
                }
                return null;
            }
        }
        /// <summary>
        /// True here; DummyObjectWrap reports false.
        /// </summary>
        public virtual bool IsSupported
        {
            get { return true; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            // Assigns only when the new value differs from the current one.
            protected set { if (value != m_strDisplayName) { m_strDisplayName = value; } }
        }

        public IDefaultPropetiesValuesSource DefValuesSource
        {
            get { return m_DefValuesSource; }
        }

        /// <summary>
        /// False here; McEntityWrap overrides it to true.
        /// </summary>
        public virtual bool AddAbsTfmToDict
        {
            get { return false; }
        }

        /// <summary>
        /// Selection and expansion state live in the AnimationData, keyed by ObjectHandle, not in
        /// the wrapper. A null AnimationData reads as false and writes are ignored.
        /// </summary>
        public bool Get_IsSelected(AnimationData animationData)
        {
            if (animationData == null) { return false; }
            return animationData.IsObjSelected(this.ObjectHandle);
        }
        public void Set_IsSelected(AnimationData animationData, bool isSelected)
        {
            if (animationData == null) { return; }
            animationData.Set_IsObjSelected(this.ObjectHandle, isSelected);
        }

        /// <summary>
        /// Expansion is tracked separately for the included-in-animation list and for the
        /// not-included list, so the same object can be expanded in one and collapsed in the other.
        /// </summary>
        public bool Get_IsExpanded_InclInAnim(AnimationData animationData)
        {
            if (animationData == null) { return false; }
            return animationData.InclInAnim_IsObjectExpanded(this.ObjectHandle);
        }
        public void Set_IsExpanded_InclInAnim(AnimationData animationData, bool isExpanded)
        {
            if (animationData == null) { return; }
            animationData.InclInAnim_SetIsObjExpanded(this.ObjectHandle, isExpanded);
        }

        public bool Get_IsExpanded_NotInclInAnim(AnimationData animationData)
        {
            if (animationData == null) { return false; }
            return animationData.NotInclInAnim_IsObjectExpanded(this.ObjectHandle);
        }
        public void Set_IsExpanded_NotInclInAnim(AnimationData animationData, bool isExpanded)
        {
            if (animationData == null) { return; }
            animationData.NotInclInAnim_SetIsObjExpanded(this.ObjectHandle, isExpanded);
        }


        #region Owned handles region

        /// <summary>
        /// Collects the object's own handle, the owner handle of every property ID in the three
        /// groups, and the handles from GetPartsHandlesHashSet. For example, an object with handle
        /// 100 and one property whose ID is owned by handle 205, with no parts, gives {100, 205}.
        /// </summary>
        private void Init_AllOwnedHandles()
        {
            // Guard that makes the set a one-time build; later calls reuse it unchanged.
            if (m_AllOwnedHandlesHashSet != null)
            {
                //if already initialized
                return;
            }
            m_AllOwnedHandlesHashSet = new HashSet<long>();
            // The object's own handle is added even if no property refers to it.
            m_AllOwnedHandlesHashSet.Add(this.ObjectHandle);
            // The groups must exist before their owner handles can be read, so this builds them if
            // needed.
            InitPropsDict();
            Init_AllOwnedHandles(m_CommonPropertiesDict);
            Init_AllOwnedHandles(m_AnimationPropertiesDict);
            Init_AllOwnedHandles(m_AssemblySchemePropertiesDict);

            HashSet<long> localHandlesHashSet = GetPartsHandlesHashSet();
            if (localHandlesHashSet != null)
            {
                foreach (long localHandle in localHandlesHashSet)
                {
                    if (!m_AllOwnedHandlesHashSet.Contains(localHandle))
                    {
                        m_AllOwnedHandlesHashSet.Add(localHandle);
                    }
                }
            }
        }
        /// <summary>
        /// Adds the owner handle of each non-null property ID in the group. Null groups are
        /// skipped, and the handle set must already exist.
        /// </summary>
        private void Init_AllOwnedHandles(Dictionary<ObjectPropertyID, AnimationObjectProperty> propertiesDict)
        {
            if (m_AllOwnedHandlesHashSet == null) { return; }
            if (propertiesDict == null) { return; }

            foreach (ObjectPropertyID propID in propertiesDict.Keys)
            {
                if (propID != null)
                {
                    if (!m_AllOwnedHandlesHashSet.Contains(propID.OwnerObjIDHandle))
                    {
                        m_AllOwnedHandlesHashSet.Add(propID.OwnerObjIDHandle);
                    }
                }
            }
        }
        /// <summary>
        /// Hook for subclasses to report the handles of sub-parts; the base has none, and null
        /// means nothing is added.
        /// </summary>
        protected virtual HashSet<long> GetPartsHandlesHashSet()
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Rebuilds the cached property dictionary for the current AnimationData mode and returns
        /// it. The common group and the placeholders are always included, plus the assembly-scheme
        /// group in assembly-scheme mode or the animation group otherwise.
        /// </summary>
        public Dictionary<ObjectPropertyID, AnimationObjectProperty> GetProperties(AnimationData animationData)
        {
            InitPropsDict();

            Dictionary<ObjectPropertyID, AnimationObjectProperty> newPropertiesDict = m_CurrAnimPropertiesDict;
            // Every property returned last time starts out marked for removal, and
            // AddOrRemoveProperty unmarks each one it re-adds. For example, if the last result was
            // {A, B, C}, the common group holds A, the animation group holds B and there are no
            // placeholders, the set ends as {C} and only C is removed.
            HashSet<ObjectPropertyID> removedPropsHashset = new HashSet<ObjectPropertyID>(newPropertiesDict.Keys);

            if (m_CommonPropertiesDict != null)
            {
                foreach (ObjectPropertyID objPropID in m_CommonPropertiesDict.Keys)
                {
                    if (objPropID != null)
                    {
                        AnimationObjectProperty animProp = m_CommonPropertiesDict[objPropID];
                        if (animProp != null)
                        {
                            // Adding keeps any existing entry with the same ID, so a property
                            // already in the cached result keeps its instance.
                            AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                        }
                    }
                }
            }

            // A null AnimationData is treated as not being in assembly-scheme mode, so the
            // animation group is used.
            bool isAssemblyScheme = false;
            if (animationData != null)
            {
                isAssemblyScheme = animationData.IsItAssemblyScheme;
            }

            // Only one of the assembly-scheme and animation groups is merged. After a mode switch,
            // entries of the other group stay marked and are removed at the end.
            if (isAssemblyScheme && m_AssemblySchemePropertiesDict != null)
            {
                foreach (ObjectPropertyID objPropID in m_AssemblySchemePropertiesDict.Keys)
                {
                    if (objPropID != null)
                    {
                        AnimationObjectProperty animProp = m_AssemblySchemePropertiesDict[objPropID];
                        if (animProp != null)
                        {
                            AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                        }
                    }
                }
            }
            if (!isAssemblyScheme && m_AnimationPropertiesDict != null)
            {
                foreach (ObjectPropertyID objPropID in m_AnimationPropertiesDict.Keys)
                {
                    if (objPropID != null)
                    {
                        AnimationObjectProperty animProp = m_AnimationPropertiesDict[objPropID];
                        if (animProp != null)
                        {
                            AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                        }
                    }
                }
            }

            // Must run before the placeholder loop. It refreshes the placeholder dictionary and
            // adds the IDs of placeholders that are no longer listed to the removal set.
            UpdateUnsupportedProperties(animationData, ref removedPropsHashset);

            // Re-adding the placeholders unmarks them, so only stale ones are deleted below.
            foreach (ObjectPropertyID objPropID in m_CurrAnimationUnsupportedPropsDict.Keys)
            {
                if (objPropID != null)
                {
                    AnimationObjectProperty animProp = m_CurrAnimationUnsupportedPropsDict[objPropID];
                    if (animProp != null)
                    {
                        AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                    }
                }
            }

            // Removal waits until every group has been merged, so an ID that was marked at the
            // start but re-added by any later loop survives.
            foreach (ObjectPropertyID objPropID in removedPropsHashset)
            {
                if (objPropID != null && newPropertiesDict.ContainsKey(objPropID))
                {
                    newPropertiesDict.Remove(objPropID);
                }
            }

            // The cached instance itself, not a copy.
            return newPropertiesDict;
        }

        /// <summary>
        /// Returns a new dictionary with all three groups, whatever the mode, and without
        /// placeholders. When two groups share an ID, the first one merged wins, in the order
        /// common, animation, assembly scheme.
        /// </summary>
        public Dictionary<ObjectPropertyID, AnimationObjectProperty> GetAllSupportedProperties()
        {
            InitPropsDict();

            Dictionary<ObjectPropertyID, AnimationObjectProperty> newPropertiesDict = new Dictionary<ObjectPropertyID, AnimationObjectProperty>();
            // Starts empty and is only needed to satisfy AddOrRemoveProperty; nothing reads it
            // afterwards.
            HashSet<ObjectPropertyID> removedPropsHashset = new HashSet<ObjectPropertyID>();

            if (m_CommonPropertiesDict != null)
            {
                foreach (ObjectPropertyID objPropID in m_CommonPropertiesDict.Keys)
                {
                    if (objPropID != null)
                    {
                        AnimationObjectProperty animProp = m_CommonPropertiesDict[objPropID];
                        if (animProp != null)
                        {
                            AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                        }
                    }
                }
            }

            if (m_AnimationPropertiesDict != null)
            {
                foreach (ObjectPropertyID objPropID in m_AnimationPropertiesDict.Keys)
                {
                    if (objPropID != null)
                    {
                        AnimationObjectProperty animProp = m_AnimationPropertiesDict[objPropID];
                        if (animProp != null)
                        {
                            AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                        }
                    }
                }
            }

            if (m_AssemblySchemePropertiesDict != null)
            {
                foreach (ObjectPropertyID objPropID in m_AssemblySchemePropertiesDict.Keys)
                {
                    if (objPropID != null)
                    {
                        AnimationObjectProperty animProp = m_AssemblySchemePropertiesDict[objPropID];
                        if (animProp != null)
                        {
                            AddOrRemoveProperty(ref newPropertiesDict, ref removedPropsHashset, animProp, true);
                        }
                    }
                }
            }

            return newPropertiesDict;
        }

        /// <summary>
        /// Each group is created and filled once; because the check is on null, a hook runs at most
        /// once per wrapper even if it adds nothing.
        /// </summary>
        private void InitPropsDict()
        {
            if (m_CommonPropertiesDict == null)
            {
                m_CommonPropertiesDict = new Dictionary<ObjectPropertyID, AnimationObjectProperty>();
                Init_CommonProps(ref m_CommonPropertiesDict);
            }

            if (m_AnimationPropertiesDict == null)
            {
                m_AnimationPropertiesDict = new Dictionary<ObjectPropertyID, AnimationObjectProperty>();
                Init_AnimationProps(ref m_AnimationPropertiesDict);
            }

            if (m_AssemblySchemePropertiesDict == null)
            {
                m_AssemblySchemePropertiesDict = new Dictionary<ObjectPropertyID, AnimationObjectProperty>();
                Init_AssemblySchemeProps(ref m_AssemblySchemePropertiesDict);
            }
        }
        /// <summary>
        /// Empty hooks; subclasses fill the dictionary they are handed. McEntityWrap calls the base
        /// version first in each override.
        /// </summary>
        protected virtual void Init_CommonProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> commonPropsDict)
        {

        }
        protected virtual void Init_AnimationProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> animationPropsDict)
        {

        }
        protected virtual void Init_AssemblySchemeProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> assemblySchemePropsDict)
        {

        }
        /// <summary>
        /// Refreshes m_CurrAnimationUnsupportedPropsDict from the AnimationData and reports stale
        /// placeholder IDs through removedPropsHashset. With a null AnimationData no IDs are
        /// listed, so every existing placeholder is treated as stale and removed.
        /// </summary>
        private void UpdateUnsupportedProperties(AnimationData animationData ,ref HashSet<ObjectPropertyID> removedPropsHashset)
        {
            // Because the parameter is passed by ref, the replacement set also becomes the
            // caller's variable.
            if (removedPropsHashset == null)
            {
                Logger.LogError("AnimationObjectWrap.UpdateUnsupportedProperties(): removedPropsHashset is null");
                removedPropsHashset = new HashSet<ObjectPropertyID>();
            }
            // All current placeholders start out marked as stale; each one seen again below is
            // unmarked.
            HashSet<ObjectPropertyID> removedPropsHashsetForUnsupported = new HashSet<ObjectPropertyID>(m_CurrAnimationUnsupportedPropsDict.Keys);

            AnimationData tempAnimationData = animationData;
            if (tempAnimationData != null)
            {
                HashSet<long> objOwnedHandlesHashSet = this.AllOwnedHandles;
                // Asks the AnimationData for every property ID it stores for any handle this
                // object owns, including property owners and parts.
                HashSet<ObjectPropertyID> supportedPropsHashSet = tempAnimationData.GetAllProperties(objOwnedHandlesHashSet);
                if (supportedPropsHashSet != null)
                {
                    foreach (ObjectPropertyID objPropID in supportedPropsHashSet)
                    {
                        if (objPropID != null)
                        {
                            // An ID known to any group, including the group not used in the
                            // current mode, gets no placeholder.
                            bool bIsFound = false;
                            if (m_CommonPropertiesDict != null && m_CommonPropertiesDict.ContainsKey(objPropID))
                            {
                                bIsFound = true;
                            }
                            else if (m_AnimationPropertiesDict != null && m_AnimationPropertiesDict.ContainsKey(objPropID))
                            {
                                bIsFound = true;
                            }
                            else if (m_AssemblySchemePropertiesDict != null && m_AssemblySchemePropertiesDict.ContainsKey(objPropID))
                            {
                                bIsFound = true;
                            }
                            if (!bIsFound)
                            {
                                // A new DummyProperty is created for each unknown ID.
                                // AddOrRemoveProperty keeps any existing placeholder with that ID,
                                // so the new instance is stored only when the ID is new.
                                DummyProperty dummyProp = DummyProperty.CreateInstance(tempAnimationData, this, objPropID);
                                if (dummyProp != null)
                                {
                                    AddOrRemoveProperty(ref m_CurrAnimationUnsupportedPropsDict, ref removedPropsHashsetForUnsupported, dummyProp, true);
                                }
                            }
                        }
                    }
                }
            }

            // Stale placeholders are deleted here and also marked in the caller's set, so
            // GetProperties drops them from its cached result too.
            foreach (ObjectPropertyID objPropID in removedPropsHashsetForUnsupported)
            {
                if (objPropID != null)
                {
                    if (m_CurrAnimationUnsupportedPropsDict.ContainsKey(objPropID))
                    {
                        m_CurrAnimationUnsupportedPropsDict.Remove(objPropID);
                    }
                    if (!removedPropsHashset.Contains(objPropID))
                    {
                        removedPropsHashset.Add(objPropID);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the three groups only; placeholders are not counted, and a null ID gives false.
        /// </summary>
        public bool IsPropertySupported(ObjectPropertyID objPropID)
        {
            if (objPropID == null) { return false; }

            InitPropsDict();
            if (m_CommonPropertiesDict != null && m_CommonPropertiesDict.ContainsKey(objPropID))
            {
                return true;
            }
            if (m_AnimationPropertiesDict != null && m_AnimationPropertiesDict.ContainsKey(objPropID))
            {
                return true;
            }
            if (m_AssemblySchemePropertiesDict != null && m_AssemblySchemePropertiesDict.ContainsKey(objPropID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes stored properties for every owned handle, so values attached to property owners
        /// and parts go too. Returns true even when nothing was stored.
        /// </summary>
        public bool RemoveObjectFromAnimation(AnimationData animationData)
        {
            if (animationData == null) { return false; }
            HashSet<long> objOwnedHandlesHashSet = this.AllOwnedHandles;
            if (objOwnedHandlesHashSet == null) { return false; }
            foreach (long ownedObjectHandle in objOwnedHandlesHashSet)
            {
                animationData.RemovePropertiesByHandle(ownedObjectHandle);
            }
            return true;
        }
        /// <summary>
        /// Goes through GetProperties, so it also refreshes the cached result and the placeholders.
        /// It returns null when the ID is not part of the current mode's set.
        /// </summary>
        public AnimationObjectProperty GetProperty(AnimationData animationData, ObjectPropertyID objPropID)
        {
            if (animationData == null) { return null; }
            if (objPropID == null) { return null; }

            Dictionary<ObjectPropertyID, AnimationObjectProperty> propsDict = GetProperties(animationData);
            if (propsDict == null) { return null; }

            if (!propsDict.ContainsKey(objPropID)) { return null; }
            return propsDict[objPropID];
        }


        /// <summary>
        /// A null or empty ID set returns false without calling AnimationUtils. The base
        /// GetHighlightObjectsIdSet returns null, so only subclasses that override it can
        /// highlight.
        /// </summary>
        public bool HighlightObject(bool bHighlight)
        {
            HashSet<Pelvira.McObjectId> highlightObjectsIdSet = GetHighlightObjectsIdSet();
            if (highlightObjectsIdSet == null) { return false; }
            if (highlightObjectsIdSet.Count == 0) { return false; }
            if (bHighlight)
            {
                return AnimationUtils.HighlightObjects(highlightObjectsIdSet);
            }
            else
            {
                return AnimationUtils.ClearHighlightObjects(highlightObjectsIdSet);
            }
        }
        public virtual HashSet<Pelvira.McObjectId> GetHighlightObjectsIdSet()
        {
            return null;
        }

        /// <summary>
        /// Adds a property to the dictionary or removes it, and in both cases unmarks its ID in the
        /// removal set. Any null argument is logged and gives false without changes.
        /// </summary>
        public static bool AddOrRemoveProperty(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> propsDictionary, ref HashSet<ObjectPropertyID> propsForRemoveHashset, AnimationObjectProperty animationProperty, bool bAdd)
        {
            if (propsDictionary == null)
            {
                Logger.LogError("AnimationObjectWrap.AddOrRemoveProperty(): propsDictionary is null");
                return false;
            }
            if (propsForRemoveHashset == null)
            {
                Logger.LogError("AnimationObjectWrap.AddOrRemoveProperty(): propsForRemoveHashset is null");
                return false;
            }
            if (animationProperty == null)
            {
                Logger.LogError("AnimationObjectWrap.AddOrRemoveProperty(): animationProperty is null");
                return false;
            }
            if (bAdd)
            {
                // An existing entry with the same ID is kept, and the new property is discarded
                // silently.
                if (!propsDictionary.ContainsKey(animationProperty.ObjectPropertyID))
                {
                    propsDictionary.Add(animationProperty.ObjectPropertyID, animationProperty);
                }
                if (propsForRemoveHashset.Contains(animationProperty.ObjectPropertyID))
                {
                    propsForRemoveHashset.Remove(animationProperty.ObjectPropertyID);
                }
            }
            else
            {
                // Removal clears the ID from both the dictionary and the removal set.
                if (propsDictionary.ContainsKey(animationProperty.ObjectPropertyID))
                {
                    propsDictionary.Remove(animationProperty.ObjectPropertyID);
                }
                if (propsForRemoveHashset.Contains(animationProperty.ObjectPropertyID))
                {
                    propsForRemoveHashset.Remove(animationProperty.ObjectPropertyID);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Stands for an object known only by a handle: ObjectID is Null, ObjectHandle returns the
    /// stored handle, and IsSupported is false.
    /// </summary>
    public class DummyObjectWrap : AnimationObjectWrap
    {
        /// <summary>
        /// Both handles stay NonInitializedHandle until set; the animation handle stays unset when
        /// no AnimationData is given.
        /// </summary>
        private long m_AnimationHandle = AnimationUtils.NonInitializedHandle;
        private long m_ObjectHandle = AnimationUtils.NonInitializedHandle;

        public DummyObjectWrap(AnimationData animationData, IDefaultPropetiesValuesSource defValuesSource, Pelvira.McObjectId docID, long objectHandle)
            : base(defValuesSource, docID, McObjectId.Null)
        {
            m_ObjectHandle = objectHandle;

            string strDisplayName = string.Empty;

            if (animationData != null)
            {
                m_AnimationHandle = animationData.Handle;
                string strName = string.Empty;
                // The name comes from the AnimationData. If none is found or it is empty, the
                // fallback wraps the handle in brackets, so handle 42 shows as "(42)".
                if (animationData.GetObjectName(m_ObjectHandle, out strName))
                {
                    strDisplayName = strName;
                }
            }
            if (string.IsNullOrEmpty(strDisplayName))
            {
                StringBuilder sbDisplayName = new StringBuilder();
                sbDisplayName.Append(@"(");
                sbDisplayName.Append(m_ObjectHandle.ToString());
                sbDisplayName.Append(@")");
                strDisplayName = sbDisplayName.ToString();
            }

            this.DisplayName = strDisplayName;
        }

        public long AnimationHandle
        {
            get { return m_AnimationHandle; }
        }
        /// <summary>
        /// Overridden so every handle-keyed lookup in the base class uses the stored handle instead
        /// of the Null ObjectID.
        /// </summary>
        public override long ObjectHandle
        {
            get { return m_ObjectHandle; }
        }

        public override bool IsSupported
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Wrapper for a database entity that supplies colour and visibility as common properties,
    /// document variables as animation properties, and translation and rotation as assembly-scheme
    /// properties.
    /// </summary>
    public class McEntityWrap : AnimationObjectWrap
    {
        /// <summary>
        /// Created once in the constructor and reused both as assembly-scheme group entries and by
        /// BuildAbsTfmMatrix. Either may be null if creation fails, and every use checks for that.
        /// </summary>
        private McEntityAssemblySchemeProperty m_TranslationProp = null;
        private McEntityAssemblySchemeProperty m_RotationProp = null;

        /// <summary>
        /// The default display name is the entity's type name and ID joined by " - ". entityObj
        /// must be non-null, since it is dereferenced for the name and for the base ID.
        /// </summary>
        public McEntityWrap(IDefaultPropetiesValuesSource defValuesSource, Pelvira.McObjectId documentID, Pelvira.DatabaseServices.McEntity entityObj)
            : this(defValuesSource, documentID, entityObj, string.Format("{0} - {1}", entityObj.GetType().Name, entityObj.ID))
        {
        }
        public McEntityWrap(IDefaultPropetiesValuesSource defValuesSource, Pelvira.McObjectId documentID, Pelvira.DatabaseServices.McEntity entityObj, string strDisplayName)
            : base(defValuesSource, documentID, entityObj.ID)
        {
            this.DisplayName = strDisplayName;

            // The base constructor has already run, so ObjectID is set when the properties are
            // created.
            m_TranslationProp = McEntityAssemblySchemeProperty.CreateInstance(this, this.ObjectID, AnimationUtils.PropSysName_AssemblyScheme_Translation);
            m_RotationProp = McEntityAssemblySchemeProperty.CreateInstance(this, this.ObjectID, AnimationUtils.PropSysName_AssemblyScheme_Rotation);
        }

        /// <summary>
        /// Subclasses can return false to leave the colour property out of the common group.
        /// </summary>
        protected virtual bool IsColorPropertySupported
        {
            get { return true; }
        }
        public override bool AddAbsTfmToDict
        {
            get { return true; }
        }
        public McEntityAssemblySchemeProperty TranslationProp
        {
            get { return m_TranslationProp; }
        }
        private McEntityAssemblySchemeProperty RotationProp
        {
            get { return m_RotationProp; }
        }
        /// <summary>
        /// Builds a new ID on each call from ObjectHandle, with owner type McEntity.
        /// </summary>
        public ObjectPropertyID VisibilityPropID
        {
            get
            {
                return ObjectPropertyID.CreateInstance(this.ObjectHandle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_Visibility);
            }
        }

        /// <summary>
        /// A duplicate ID is logged but then overwritten through the indexer, so the later property
        /// wins and no exception is thrown.
        /// </summary>
        protected override void Init_CommonProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> commonPropsDict)
        {
            base.Init_CommonProps(ref commonPropsDict);
            if (commonPropsDict == null)
            {
                Logger.LogError("McEntityWrap.Init_CommonProps() error. Dictionary is null. Object name: {0}", this.DisplayName);
                return;
            }

            if (IsColorPropertySupported)
            {
                McEntityProperty colorProp = McEntityProperty.CreateInstance(this, this.ObjectID, AnimationUtils.PropSysName_Color);
                if (colorProp != null)
                {
                    if (commonPropsDict.ContainsKey(colorProp.ObjectPropertyID))
                    {
                        Logger.LogError("McEntityWrap.Init_CommonProps() error. Dictionary alread contains color property. Object name: {0}", this.DisplayName);
                    }
                    commonPropsDict[colorProp.ObjectPropertyID] = colorProp;
                }
                else
                {
                    Logger.LogError("McEntityWrap.Init_CommonProps(): cant create property {0}", AnimationUtils.PropSysName_Color);
                }
            }

            // Visibility is added whether or not colour is supported.
            McEntityProperty visibilityProp = McEntityProperty.CreateInstance(this, this.ObjectID, AnimationUtils.PropSysName_Visibility);
            if (visibilityProp != null)
            {
                if (commonPropsDict.ContainsKey(visibilityProp.ObjectPropertyID))
                {
                    Logger.LogError("McEntityWrap.Init_CommonProps() error. Dictionary alread contains visibility property. Object name: {0}", this.DisplayName);
                }
                commonPropsDict[visibilityProp.ObjectPropertyID] = visibilityProp;
            }
            else
            {
                Logger.LogError("McEntityWrap.Init_CommonProps(): cant create property {0}", AnimationUtils.PropSysName_Visibility);
            }
        }
        /// <summary>
        /// Adds one DocVariableProperty for each non-null variable ID that
        /// AnimationUtils.GetObjectVariables returns for this object; a null list leaves the group
        /// empty.
        /// </summary>
        protected override void Init_AnimationProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> animationPropsDict)
        {
            base.Init_AnimationProps(ref animationPropsDict);
            if (animationPropsDict == null)
            {
                Logger.LogError("McEntityWrap.Init_AnimationProps() error. Dictionary is null. Object name: {0}", this.DisplayName);
                return;
            }

            List<Pelvira.McObjectId> variablesIDList = AnimationUtils.GetObjectVariables(this.DocumentID, this.ObjectID);
            if (variablesIDList != null)
            {
                foreach (McObjectId variableID in variablesIDList)
                {
                    if (!variableID.IsNull)
                    {
                        DocVariableProperty variableProperty = DocVariableProperty.CreateInstance(this, variableID);
                        if (variableProperty != null)
                        {
                            if (animationPropsDict.ContainsKey(variableProperty.ObjectPropertyID))
                            {
                                Logger.LogError("McEntityWrap.Init_AnimationProps() error. Dictionary alread contains document variable property. Object name: {0}. Variable ID: {1}",
                                                this.DisplayName, variableID.ToString());
                            }
                            animationPropsDict[variableProperty.ObjectPropertyID] = variableProperty;
                        }
                        else
                        {
                            Logger.LogError("McEntityWrap.Init_AnimationProps() error. Cant create document variable property. Variable ID: {0}",
                                           variableID.ToString());
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Puts the constructor-made translation and rotation properties into the assembly-scheme
        /// group. A null property is logged and left out.
        /// </summary>
        protected override void Init_AssemblySchemeProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> assemblySchemePropsDict)
        {
            base.Init_AssemblySchemeProps(ref assemblySchemePropsDict);
            if (assemblySchemePropsDict == null)
            {
                Logger.LogError("McEntityWrap.Init_AssemblySchemeProps() error. Dictionary is null. Object name: {0}", this.DisplayName);
                return;
            }

            if (m_TranslationProp != null)
            {
                if (assemblySchemePropsDict.ContainsKey(m_TranslationProp.ObjectPropertyID))
                {
                    Logger.LogError("McEntityWrap.Init_AssemblySchemeProps() error. Dictionary alread contains translation property. Object name: {0}", this.DisplayName);
                }
                assemblySchemePropsDict[m_TranslationProp.ObjectPropertyID] = m_TranslationProp;
            }
            else
            {
                Logger.LogError("McEntityWrap.Init_AssemblySchemeProps() error. Translation property is null. Object name: {0}", this.DisplayName);
            }
            if (m_RotationProp != null)
            {
                if (assemblySchemePropsDict.ContainsKey(m_RotationProp.ObjectPropertyID))
                {
                    Logger.LogError("McEntityWrap.Init_AssemblySchemeProps() error. Dictionary alread contains rotation property. Object name: {0}", this.DisplayName);
                }
                assemblySchemePropsDict[m_RotationProp.ObjectPropertyID] = m_RotationProp;
            }
            else
            {
                Logger.LogError("McEntityWrap.Init_AssemblySchemeProps() error. Rotation property is null. Object name: {0}", this.DisplayName);
            }
        }

        /// <summary>
        /// Returns a new set holding only this entity's own ID.
        /// </summary>
        public override HashSet<McObjectId> GetHighlightObjectsIdSet()
        {
            HashSet<Pelvira.McObjectId> highlightObjectsIdSet = new HashSet<Pelvira.McObjectId>();
            highlightObjectsIdSet.Add(this.ObjectID);
            return highlightObjectsIdSet;
        }
        /// <summary>
        /// Uses the player's current timeline position.
        /// </summary>
        public bool UpdateObjectAbsTfmMatrix(AnimationData animationData)
        {
            if (animationData == null)
            {
                Logger.LogError("McEntityWrap.UpdateObjectAbsTfmMatrix(): AnimationData is null.");
                return false;
            }
            TimeSpan timelinePosition = animationData.PlayerPosition;
            return UpdateObjectAbsTfmMatrix(animationData, timelinePosition);
        }
        /// <summary>
        /// Builds the absolute matrix for the given time and writes it into this entity's
        /// abs-transform property through AnimationUtils.SetPropertyValue. It logs and returns
        /// false if the ID or the matrix cannot be built.
        /// </summary>
        public bool UpdateObjectAbsTfmMatrix(AnimationData animationData, TimeSpan timelinePosition)
        {
            if (animationData == null)
            {
                Logger.LogError("McEntityWrap.UpdateObjectAbsTfmMatrix(): AnimationData is null.");
                return false;
            }
            ObjectPropertyID objMatrixPropID = ObjectPropertyID.CreateInstance(this.ObjectHandle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AbsTransformMatrix);
            if (objMatrixPropID == null)
            {
                Logger.LogError("Can't create ObjectPropertyID for abs transform matrix");
                return false;
            }

            Matrix3d absTfmMatrix = Matrix3d.Identity;
            if (!BuildAbsTfmMatrix(animationData, timelinePosition, out absTfmMatrix))
            {
                Logger.LogError("Can't build abs transform matrix");
                return false;
            }

            return AnimationUtils.SetPropertyValue(this.DocumentID, objMatrixPropID, absTfmMatrix, true);
        }

        /// <summary>
        /// Overload that uses the player's current timeline position.
        /// </summary>
        public bool BuildAbsTfmMatrix(AnimationData animationData, out Matrix3d absTfmMatrix)
        {
            TimeSpan timelinePosition = animationData.PlayerPosition;
            return BuildAbsTfmMatrix(animationData, timelinePosition, out absTfmMatrix);
        }
        /// <summary>
        /// Gets the base matrix from the translation value, or failing that from the rotation
        /// value's matrix without rotation, then combines it with the rotation. If neither property
        /// takes part, it uses the unchanged default matrix instead.
        /// </summary>
        public bool BuildAbsTfmMatrix(AnimationData animationData, TimeSpan timelinePosition, out Matrix3d absTfmMatrix)
        {
            // Identity is assigned first, so every failure path leaves the out value defined.
            absTfmMatrix = Matrix3d.Identity;

            if (animationData == null)
            {
                Logger.LogError("McEntityWrap.BuildAbsTfmMatrix():AnimationData is null.");
                return false;
            }
            if (this.DefValuesSource == null)
            {
                Logger.LogError("Default values source is null.");
                return false;
            }

            // A property takes part only if it is included in the animation and not ignored.
            bool isTranslationIncluded = false;
            if (m_TranslationProp != null)
            {
                isTranslationIncluded = m_TranslationProp.Get_IsIncludedInAnimation(animationData) && !m_TranslationProp.Get_IgnoreInAnimation(animationData);
            }
            bool isRotationIncluded = false;
            if (m_RotationProp != null)
            {
                isRotationIncluded = m_RotationProp.Get_IsIncludedInAnimation(animationData) && !m_RotationProp.Get_IgnoreInAnimation(animationData);

            }

            // With neither property taking part, the matrix is the default one from
            // DefValuesSource, not an interpolated value.
            if (!isTranslationIncluded && !isRotationIncluded)
            {
                Matrix3d defAbsTfmMatrix;
                if (this.DefValuesSource.Get_AbsTfmMatrix_WithoutChanges(this.ObjectHandle, out defAbsTfmMatrix))
                {
                    absTfmMatrix = defAbsTfmMatrix;
                    return true;
                }
                else
                {
                    Logger.LogError("Can't get default abs transform matrix.");
                    return false;
                }
            }

            bool isMatrixCreated = false;
            Matrix3d objTfmMatrix = Matrix3d.Identity;
            bool isTranslationFound = false;
            object propertyValue = null;
            // The translation value counts only if it is a Matrix3d; a value of any other type is
            // ignored.
            if (isTranslationIncluded && m_TranslationProp.GetValue_FromAnimationData(animationData, timelinePosition, out propertyValue))
            {
                if (propertyValue is Matrix3d)
                {
                    objTfmMatrix = (Matrix3d)propertyValue;
                    isTranslationFound = true;
                    if (!isMatrixCreated)
                    {
                        isMatrixCreated = true;
                    }
                }
            }

            RotationValue rotateValue = null;
            if (isRotationIncluded && m_RotationProp.GetValue_FromAnimationData(animationData, timelinePosition, out propertyValue))
            {
                if (propertyValue is RotationValue)
                {
                    rotateValue = (RotationValue)propertyValue;
                    // Used when translation gave no base matrix. For example, with translation
                    // ignored and rotation included, the base is the rotation value's
                    // ObjTfmMatrix_WithoutRotate.
                    if (!isTranslationFound)
                    {
                        objTfmMatrix = rotateValue.ObjTfmMatrix_WithoutRotate;
                        isTranslationFound = true;
                    }
                    if (!isMatrixCreated)
                    {
                        isMatrixCreated = true;
                    }
                }
            }

            // Fails when no base matrix was found, for example when only rotation takes part and
            // its value is missing or is not a RotationValue.
            if (!isTranslationFound)
            {
                Logger.LogError("Can't get object transformation matrix. Rotation may not work correctly.");
                return false;
            }

            // Combines the base matrix with the rotation; rotateValue stays null when only
            // translation supplied a value.
            bool bAbsTfmBuilt = AnimationUtils.BuildAbsTfmMatrix(objTfmMatrix, rotateValue, out absTfmMatrix);
            if (!bAbsTfmBuilt)
            {
                Logger.LogError("Can't build abs transform matrix from translation and rotate.");
                return false;
            }

            return true;
        }
    }
}
