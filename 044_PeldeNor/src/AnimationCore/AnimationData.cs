/*
 * Holds one animation: property tracks grouped by the handle of the object that owns them, each
 * track a time-sorted map of keyframe values, together with timeline view state (expanded rows,
 * selection, player position), links between complex objects and their parts, display names, and
 * cached translation trajectories. Public edit methods find the track through GetPropertyTrack,
 * hand the edit to the nested PropertyTrack, and then call OnPropertyTrackChanged so a translation
 * track's cached trajectory is rebuilt or dropped. BuildScene evaluates each supported,
 * non-ignored property at a time position and writes the values to the sheet. Duration is shared:
 * its setter moves the end of every track. write and read store all of this in one versioned
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.Geometry;

using PeldeNor.AnimationApp;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Data returns this and IsItProxy is false, so a caller holding the wrapper interface works
    /// directly on this object.
    /// </summary>
    public class AnimationData : IAnimationDataWrapper
    {
        /// <summary>
        /// IsItAssemblyScheme tests only eAssemblyScheme. read resets the type to eUnknown before
        /// loading the stored one, and CreateInstance(stream) constructs with eUnknown.
        /// </summary>
        public enum eAnimationDataType { eUnknown = 0, eAnimation = 1, eAssemblyScheme = 2 };

        /// <summary>
        /// Passed to OnPropertyTrackChanged, and only matters for translation properties. Created,
        /// IgnoreProperty, KeyFrameAdded, KeyFrameDeleted and KeyFrameValue rebuild the cached
        /// trajectory, Deleted drops it, and KeyFrameTime leaves the cache as it was.
        /// </summary>
        private enum PropertyTrackChanges { eUndef = 0, Created, Deleted, IgnoreProperty, KeyFrameAdded, KeyFrameDeleted, KeyFrameTime, KeyFrameValue };

        #region Animation Data
        /// <summary>
        /// Set by the constructor, SetHandle and read. It holds NonInitializedHandle only until one
        /// of these assigns it.
        /// </summary>
        private long m_Handle = AnimationUtils.NonInitializedHandle;
        private string m_strName = string.Empty;
        private eAnimationDataType m_AnimationDataType = eAnimationDataType.eUnknown;
        /// <summary>
        /// The setter keeps this between 1.0 and 10.0. read assigns the stored value straight to
        /// the field, so the setter's range is not applied on load.
        /// </summary>
        private double m_rPropertyTrackScale = 1.0d;

        /// <summary>
        /// Set theey contain objects handles.
        /// Objects are expanded in TimeLine(View).
        /// </summary>
        private HashSet<long> m_Expanded_InclObjHandlesSet = new HashSet<long>();

        /// <summary>
        /// Set theey contain objects handles.
        /// Objects are expanded in TimeLine(View).
        /// </summary>
        private HashSet<long> m_Expanded_NotInclObjHandlesSet = new HashSet<long>();

        /// <summary>
        /// Data structure is created for fast search for a property track with Handle and Property ID.
        /// </summary>
        private Dictionary<long, Dictionary<ObjectPropertyID, PropertyTrack>> m_ObjectsPropertyTracksDict = new Dictionary<long, Dictionary<ObjectPropertyID, PropertyTrack>>();

        /// <summary>
        /// Data structure is created to find display name for object, that own this properties.
        /// </summary>
        private Dictionary<long, string> m_ObjectsDisplayNameDict = new Dictionary<long, string>();

        /// <summary>
        /// Selection state shared by the Is_/Set_ methods below. The object handle plus one
        /// included-property slot or one not-included-property slot says what is selected. Keyframe
        /// and rectangle indices refine a selected included property, with -1 meaning no index.
        /// </summary>
        private int m_Selected_KeyFrame_Index = -1;
        /// <summary>
        /// Reset to -1 together with m_Selected_KeyFrame_Index by every deselect path and by the
        /// object and included-property setters.
        /// </summary>
        private int m_Selected_RectStartIndex_Index = -1;
        /// <summary>
        /// Starts at -1L. Deselecting writes NonInitializedHandle instead.
        /// </summary>
        private long m_SelectedObjectHandle = -1L;
        /// <summary>
        /// Set by keyframe, rectangle and included-property selection. Any non-null value stops
        /// IsObjSelected from reporting the object itself as selected.
        /// </summary>
        private ObjectPropertyID m_InclInAnim_SelectedProperty = null;
        /// <summary>
        /// Set only by Set_IsNotInclPropSelected and cleared by object selection. While it holds a
        /// value, IsObjSelected returns false.
        /// </summary>
        private ObjectPropertyID m_NotInclInAnim_SelectedProperty = null;

        /// <summary>
        /// Owner handle to the set of its part handles. AddPartHandle, RemovePartHandle and
        /// RemoveComplexOwnerHandle update this map together with the reverse map below, and an
        /// owner whose set becomes empty is removed.
        /// </summary>
        private Dictionary<long, HashSet<long>> m_ComplexObjectsPartsDict = new Dictionary<long, HashSet<long>>();
        /// <summary>
        /// Part handle to its owner handle. It lets GetOwnerObjectHandle answer without scanning
        /// every owner's set.
        /// </summary>
        private Dictionary<long, long> m_PartToComplexObjectDict = new Dictionary<long, long>();

        /// <summary>
        /// The Duration setter writes this only while no object has tracks. Once tracks exist, the
        /// length is read back from them.
        /// </summary>
        private TimeSpan m_DefaultDuration = AnimationUtils.DefaultAnimationDuration;    // Defult animation duration is used if there are no animation gor any object.
        /// <summary>
        /// Kept rounded to SecondsValue_DigitsAfterPoint by its setter. It is pulled back to the
        /// new end when Duration shrinks and after read.
        /// </summary>
        private TimeSpan m_PlayerPosition = TimeSpan.Zero;

        /// <summary>
        /// Changing this through DisplayObjectsTrajectory rebuilds the cache when it turns on. When
        /// it turns off, BuildObjectsTrajectory returns at once and the cached points stay in
        /// place.
        /// </summary>
        private bool m_bDisplayObjectsTrajectory = false;
        /// <summary>
        /// Trajectory is created for point of object, bounding box center for example.
        /// </summary>
        private Dictionary<long, SortedDictionary<TimeSpan, Point3d>> m_ObjectsTrajectoryDict = new Dictionary<long, SortedDictionary<TimeSpan, Point3d>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Name is assigned through its property. All maps and sets start empty, so Duration
        /// reports m_DefaultDuration until a track is created.
        /// </summary>
        public AnimationData(AnimationData.eAnimationDataType dataType, long handle, string name)
        {
            m_Handle = handle;
            Name = name;
            m_AnimationDataType = dataType;
        }
        #endregion

        #region Properties
        public long Handle
        {
            get { return m_Handle; }
        }

        public string Name { get { return m_strName; } set { m_strName = value; } }

        public eAnimationDataType DataType { get { return m_AnimationDataType; } }
        /// <summary>
        /// GetValue-style shortcut used by callers that need to branch on assembly-scheme data
        /// without comparing the enum themselves.
        /// </summary>
        public bool IsItAssemblyScheme { get { return eAnimationDataType.eAssemblyScheme == m_AnimationDataType; } }
        public bool IsItProxy { get { return false; } }

        public AnimationData Data { get { return this; } }
        /// <summary>
        /// Returns 10 to the power of minus the digit count used when rounding seconds. If that
        /// count were 2, this would give 0.01 s, the smallest step that survives the rounding in
        /// Duration and PlayerPosition.
        /// </summary>
        public double MinDistanceInSeconds
        {
            get
            {
                return 1.0d / Math.Pow(10.0d, (double)AnimationUtils.SecondsValue_DigitsAfterPoint);
            }
        }

        /// <summary>
        /// Scale factor for track display, persisted by write and read.
        /// </summary>
        public double PropertyTrackScale
        {
            get
            {
                return m_rPropertyTrackScale;
            }

            set
            {
                // Values equal within Pelvira.Util tolerance are ignored. This avoids rewriting
                // the field for noise.
                if (Pelvira.Util.FNE(m_rPropertyTrackScale, value))
                {
                    m_rPropertyTrackScale = value;
                    // The clamp runs after storing. For example, 0.5 becomes 1.0, 12 becomes 10.0,
                    // and 4 stays 4. A value within tolerance of the current one skips both the
                    // store and the clamp.
                    if (Pelvira.Util.FLT(m_rPropertyTrackScale, 1.0d))
                    {
                        m_rPropertyTrackScale = 1.0d;
                        return;
                    }
                    if(Pelvira.Util.FGT(m_rPropertyTrackScale, 10.0d))
                    {
                        m_rPropertyTrackScale = 10.0d;
                        return;
                    }
                }
            }
        }

        public ObjectPropertyID InclInAnim_SelectedProperty { get { return m_InclInAnim_SelectedProperty; } }

        /// <summary>
        /// The getter reads back the length from the tracks themselves. The setter pushes one
        /// length into every track.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                if (m_ObjectsPropertyTracksDict.Count == 0)
                    return m_DefaultDuration;

                // Returns the Duration of the first non-null track met in dictionary order. This
                // relies on the tracks sharing one end time, which the setter establishes. If
                // every entry is null, the default is returned instead.
                foreach (long lObjKey in m_ObjectsPropertyTracksDict.Keys)
                {
                    Dictionary<ObjectPropertyID, PropertyTrack> propsDict = m_ObjectsPropertyTracksDict[lObjKey];
                    if (null == propsDict)
                        continue;

                    foreach (ObjectPropertyID propID in propsDict.Keys)
                    {
                        PropertyTrack propTrack = propsDict[propID];
                        if (null == propTrack)
                            continue;

                        return propTrack.Duration;
                    }
                }

                return m_DefaultDuration;
            }

            set
            {
                // Zero or negative lengths are ignored, so no track is ever shortened to nothing
                // here.
                if (value <= TimeSpan.Zero)
                    return;

                // Rounded to the same digit count as PlayerPosition. With two digits, 2.345 s
                // would become about 2.34 or 2.35 s depending on Math.Round's midpoint rule, so
                // the stored end times stay on the grid MinDistanceInSeconds describes.
                TimeSpan timeSpan = TimeSpan.FromSeconds(Math.Round(value.TotalSeconds, AnimationUtils.SecondsValue_DigitsAfterPoint));

                // With tracks present, the default stays untouched and the new length lives only
                // in the tracks. The getter then reports it from them.
                if (m_ObjectsPropertyTracksDict.Count == 0)
                {
                    m_DefaultDuration = timeSpan;
                }

                foreach (long lObjKey in m_ObjectsPropertyTracksDict.Keys)
                {
                    Dictionary<ObjectPropertyID, PropertyTrack> propsDict = m_ObjectsPropertyTracksDict[lObjKey];
                    if (null == propsDict)
                        continue;

                    foreach (ObjectPropertyID propID in propsDict.Keys)
                    {
                        PropertyTrack propTrack = propsDict[propID];
                        if (null == propTrack)
                            continue;

                        // Each track trims or extends itself to the new end. See
                        // PropertyTrack.SetDuration for how the end value is chosen.
                        propTrack.SetDuration(timeSpan);
                    }
                }

                // Keeps the player inside the timeline after shortening. For example, a position
                // of 8 s with a new length of 5 s becomes 5 s.
                if (m_PlayerPosition > timeSpan)
                {
                    m_PlayerPosition = timeSpan;
                }
            }
        }

        public TimeSpan PlayerPosition
        {
            get
            {
                return m_PlayerPosition;
            }

            set
            {
                // The comparison uses the unrounded value. The stored value is rounded to the
                // second grid, and negative values are not rejected here.
                if (value != m_PlayerPosition)
                {
                    double rPosition = value.TotalSeconds;
                    rPosition = Math.Round(rPosition, AnimationUtils.SecondsValue_DigitsAfterPoint);

                    m_PlayerPosition = TimeSpan.FromSeconds(rPosition);
                }
            }
        }

        #endregion

        #region IAnimationDataWrapper
        public bool DisplayObjectsTrajectory
        {
            get { return m_bDisplayObjectsTrajectory; }
            set
            {
                // Only a real change triggers a rebuild, so setting the same value twice does no
                // work.
                if (value != m_bDisplayObjectsTrajectory)
                {
                    m_bDisplayObjectsTrajectory = value;

                    BuildObjectsTrajectory();
                }
            }
        }


        #endregion

        #region V2 - Data Creation
        /// <summary>
        /// Replaces only the animation's own handle. Track keys, which are object handles, are
        /// untouched.
        /// </summary>
        public void SetHandle(long newAnimationHandle)
        {
            m_Handle = newAnimationHandle;
        }
        /// <summary>
        /// Included and not-included objects keep separate expanded sets, so one object can be
        /// expanded in one list and collapsed in the other. Both sets are written and read.
        /// </summary>
        public bool InclInAnim_IsObjectExpanded(long objectHandle)
        {
            if (null == m_Expanded_InclObjHandlesSet)
                return false;

            return m_Expanded_InclObjHandlesSet.Contains(objectHandle);
        }

        public void InclInAnim_SetIsObjExpanded(long objectHandle, bool isExpanded)
        {
            if (null == m_Expanded_InclObjHandlesSet)
                return;

            // Adding an already-present handle or removing an absent one returns early, leaving
            // the set unchanged.
            if (isExpanded)
            {
                if (m_Expanded_InclObjHandlesSet.Contains(objectHandle))
                    return;

                m_Expanded_InclObjHandlesSet.Add(objectHandle);
            }
            else
            {
                if (!m_Expanded_InclObjHandlesSet.Contains(objectHandle))
                    return;

                m_Expanded_InclObjHandlesSet.Remove(objectHandle);
            }
        }

        public bool NotInclInAnim_IsObjectExpanded(long objectHandle)
        {
            if (null == m_Expanded_NotInclObjHandlesSet)
                return false;

            return m_Expanded_NotInclObjHandlesSet.Contains(objectHandle);
        }

        public void NotInclInAnim_SetIsObjExpanded(long objectHandle, bool isExpanded)
        {
            if (null == m_Expanded_NotInclObjHandlesSet)
                return;

            if (isExpanded)
            {
                if (m_Expanded_NotInclObjHandlesSet.Contains(objectHandle))
                    return;

                m_Expanded_NotInclObjHandlesSet.Add(objectHandle);
            }
            else
            {
                if (!m_Expanded_NotInclObjHandlesSet.Contains(objectHandle))
                    return;

                m_Expanded_NotInclObjHandlesSet.Remove(objectHandle);
            }
        }

        /// <summary>
        /// Names are stored under the owner handle given to CreatePropertyTrack, and by read for
        /// minor version 1 and later. A missing name returns false with an empty string.
        /// </summary>
        public bool GetObjectName(long objectHandle, out string strDisplayName)
        {
            strDisplayName = string.Empty;
            if (m_ObjectsDisplayNameDict.ContainsKey(objectHandle))
            {
                strDisplayName = m_ObjectsDisplayNameDict[objectHandle];
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns false both for a track that is not ignored and for one that does not exist, so
        /// BuildScene treats a missing track as not ignored.
        /// </summary>
        public bool Get_Ignore_PropertyTrack(ObjectPropertyID objPropID)
        {
            if (null == objPropID)
                return false;

            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            return propTrack.Ignore;
        }

        /// <summary>
        /// The IgnoreProperty notification rebuilds the trajectory. Because BuildTrajectory returns
        /// no points for an ignored track, ignoring a translation track removes its cached
        /// trajectory, and un-ignoring builds it again.
        /// </summary>
        public bool Set_Ignore_PropertyTrack(ObjectPropertyID objPropID, bool bIgnore)
        {
            if (null == objPropID)
                return false;

            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            propTrack.Ignore = bIgnore;
            OnPropertyTrackChanged(objPropID, PropertyTrackChanges.IgnoreProperty);

            return true;
        }

        /// <summary>
        /// True only when the object handle, the included property (by Equals) and a non-negative
        /// keyframe index all match the current selection.
        /// </summary>
        public bool Is_KeyFrame_Selected(long objHandle, ObjectPropertyID objPropID, int iKeyFrameIndex)
        {
            if (objHandle != m_SelectedObjectHandle)
                return false;

            if (null == objPropID)
                return false;

            if (!objPropID.Equals(m_InclInAnim_SelectedProperty))
                return false;

            if (iKeyFrameIndex < 0)
                return false;

            if (iKeyFrameIndex != m_Selected_KeyFrame_Index)
                return false;

            return true;
        }

        /// <summary>
        /// Selecting sets the object, the included property and the keyframe index, and leaves the
        /// rectangle index and the not-included slot as they were. Deselecting a matching keyframe
        /// clears both indices but keeps the object and property selected.
        /// </summary>
        public void Set_Is_KeyFrame_Selected(long objHandle, ObjectPropertyID objPropID, int iKeyFrameIndex, bool isSelected)
        {
            // Is selected
            if (isSelected)
            {
                if (null == objPropID)
                    return;

                if (iKeyFrameIndex < 0)
                    return;

                m_SelectedObjectHandle = objHandle;
                m_InclInAnim_SelectedProperty = objPropID;
                m_Selected_KeyFrame_Index = iKeyFrameIndex;

                return;
            }

            // Is not selected.
            if (Is_KeyFrame_Selected(objHandle, objPropID, iKeyFrameIndex))
            {
                m_Selected_KeyFrame_Index = -1;
                m_Selected_RectStartIndex_Index = -1;
            }
        }

        /// <summary>
        /// Same matching rule as Is_KeyFrame_Selected, applied to the start index of a
        /// changing-value rectangle.
        /// </summary>
        public bool Is_PropChangingRect_Selected(long objHandle, ObjectPropertyID objPropID, int iRectStartIndex)
        {
            if (objHandle != m_SelectedObjectHandle)
                return false;

            if (null == objPropID)
                return false;

            if (!objPropID.Equals(m_InclInAnim_SelectedProperty))
                return false;

            if (iRectStartIndex < 0)
                return false;

            if (iRectStartIndex != m_Selected_RectStartIndex_Index)
                return false;

            return true;
        }

        /// <summary>
        /// Selecting records the rectangle start index next to any keyframe index already held.
        /// Deselecting a matching rectangle clears both indices but keeps the property selection.
        /// </summary>
        public void Set_Is_PropChangingRect_Selected(long objHandle, ObjectPropertyID objPropID, int iRectStartIndex, bool isSelected)
        {
            // Is selected
            if (isSelected)
            {
                if (null == objPropID)
                    return;

                if (iRectStartIndex < 0)
                    return;

                m_SelectedObjectHandle = objHandle;
                m_InclInAnim_SelectedProperty = objPropID;
                m_Selected_RectStartIndex_Index = iRectStartIndex;

                return;
            }

            // Is not selected.
            if (Is_PropChangingRect_Selected(objHandle, objPropID, iRectStartIndex))
            {
                m_Selected_KeyFrame_Index = -1;
                m_Selected_RectStartIndex_Index = -1;
            }
        }

        /// <summary>
        /// The object counts as selected only when neither property slot is set. Selecting any
        /// property of it therefore makes this false even though the handle matches.
        /// </summary>
        public bool IsObjSelected(long objHandle)
        {
            if (objHandle != m_SelectedObjectHandle)
                return false;

            if (null != m_InclInAnim_SelectedProperty)
                return false;

            if (null != m_NotInclInAnim_SelectedProperty)
                return false;

            return true;
        }

        /// <summary>
        /// Both indices are cleared before the branch, so even deselecting an object that is not
        /// selected drops any keyframe or rectangle selection.
        /// </summary>
        public void Set_IsObjSelected(long objHandle, bool isSelected)
        {
            m_Selected_KeyFrame_Index = -1;
            m_Selected_RectStartIndex_Index = -1;

            if (isSelected)
            {
                m_SelectedObjectHandle = objHandle;
                m_InclInAnim_SelectedProperty = null;
                m_NotInclInAnim_SelectedProperty = null;

                return;
            }

            // The handle is reset only when this object is the one selected at object level. The
            // property slots are already null in that case, because IsObjSelected required it.
            if (IsObjSelected(objHandle))
            {
                m_SelectedObjectHandle = AnimationUtils.NonInitializedHandle;
            }
        }

        /// <summary>
        /// Looks only at the included-property slot. A matching not-included selection gives false.
        /// </summary>
        public bool IsInclPropSelected(long objHandle, ObjectPropertyID objPropID)
        {
            if (objHandle != m_SelectedObjectHandle)
                return false;

            if (null == objPropID)
                return false;

            if (!objPropID.Equals(m_InclInAnim_SelectedProperty))
                return false;

            return true;
        }

        /// <summary>
        /// Indices are cleared first, since a keyframe or rectangle index belongs to the previously
        /// selected property. Selecting leaves the not-included slot as it was.
        /// </summary>
        public void Set_IsInclPropSelected(long objHandle, ObjectPropertyID objPropID, bool isSelected)
        {
            m_Selected_KeyFrame_Index = -1;
            m_Selected_RectStartIndex_Index = -1;

            if (isSelected)
            {
                m_SelectedObjectHandle = objHandle;
                m_InclInAnim_SelectedProperty = objPropID;

                return;
            }

            if (IsInclPropSelected(objHandle, objPropID))
            {
                m_SelectedObjectHandle = AnimationUtils.NonInitializedHandle;
                m_InclInAnim_SelectedProperty = null;
            }
        }

        /// <summary>
        /// Same test as IsInclPropSelected, against the not-included slot.
        /// </summary>
        public bool IsNotInclPropSelected(long objHandle, ObjectPropertyID objPropID)
        {
            if (objHandle != m_SelectedObjectHandle)
                return false;

            if (null == objPropID)
                return false;

            if (!objPropID.Equals(m_NotInclInAnim_SelectedProperty))
                return false;

            return true;
        }

        /// <summary>
        /// Unlike the included variant, this leaves the keyframe and rectangle indices and the
        /// included slot untouched.
        /// </summary>
        public void Set_IsNotInclPropSelected(long objHandle, ObjectPropertyID objPropID, bool isSelected)
        {
            if (isSelected)
            {
                m_SelectedObjectHandle = objHandle;
                m_NotInclInAnim_SelectedProperty = objPropID;

                return;
            }

            if (IsNotInclPropSelected(objHandle, objPropID))
            {
                m_SelectedObjectHandle = AnimationUtils.NonInitializedHandle;
                m_NotInclInAnim_SelectedProperty = null;
            }
        }


        /// <summary>
        /// Returm copy, not reference.
        /// </summary>
        public HashSet<long> GetObjectsHandles()
        {
            // Handles of every object that has a track entry. It is a new set, so callers such as
            // BuildScene can iterate it while tracks are removed.
            if (null == m_ObjectsPropertyTracksDict)
                return new HashSet<long>();

            return m_ObjectsPropertyTracksDict.Keys.ToHashSet();
        }

        /// <summary>
        /// Finds the complex object a part belongs to through the reverse map. False means the
        /// handle was never registered as a part.
        /// </summary>
        public bool GetOwnerObjectHandle(long partObjHandle, out long ownerObjHandle)
        {
            ownerObjHandle = AnimationUtils.NonInitializedHandle;

            if (m_PartToComplexObjectDict.ContainsKey(partObjHandle))
            {
                ownerObjHandle = m_PartToComplexObjectDict[partObjHandle];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops a part from its owner's set and from the reverse map. The owner entry itself goes
        /// when its set becomes empty.
        /// </summary>
        private void RemovePartHandle(long partHandle)
        {
            if (!m_PartToComplexObjectDict.ContainsKey(partHandle))
                return;

            long lOwnerHandle = m_PartToComplexObjectDict[partHandle];

            if (m_ComplexObjectsPartsDict.ContainsKey(lOwnerHandle))
            {
                if (null != m_ComplexObjectsPartsDict[lOwnerHandle])
                {
                    if (m_ComplexObjectsPartsDict[lOwnerHandle].Contains(partHandle))
                    {
                        m_ComplexObjectsPartsDict[lOwnerHandle].Remove(partHandle);

                        if (0 == m_ComplexObjectsPartsDict[lOwnerHandle].Count)
                        {
                            m_ComplexObjectsPartsDict.Remove(lOwnerHandle);
                        }
                    }
                }
            }

            m_PartToComplexObjectDict.Remove(partHandle);
        }

        /// <summary>
        /// Removes every part's reverse link, then the owner entry. The parts' own tracks are not
        /// touched.
        /// </summary>
        private void RemoveComplexOwnerHandle(long complexOwnerHandle)
        {
            if (!m_ComplexObjectsPartsDict.ContainsKey(complexOwnerHandle))
                return;

            if(null != m_ComplexObjectsPartsDict[complexOwnerHandle])
            {
                foreach (long lHandle in m_ComplexObjectsPartsDict[complexOwnerHandle])
                {
                    if (m_PartToComplexObjectDict.ContainsKey(lHandle))
                        m_PartToComplexObjectDict.Remove(lHandle);
                }
            }

            m_ComplexObjectsPartsDict.Remove(complexOwnerHandle);
        }

        /// <summary>
        /// Creates the owner's set on first use, then records both directions. Calling it again
        /// with the same pair changes nothing.
        /// </summary>
        private void AddPartHandle(long ownerHandle, long partHandle)
        {
            if (!m_ComplexObjectsPartsDict.ContainsKey(ownerHandle) || null == m_ComplexObjectsPartsDict[ownerHandle])
            {
                m_ComplexObjectsPartsDict[ownerHandle] = new HashSet<long>();
            }

            if(null != m_ComplexObjectsPartsDict[ownerHandle])
            {
                if (!m_ComplexObjectsPartsDict[ownerHandle].Contains(partHandle))
                    m_ComplexObjectsPartsDict[ownerHandle].Add(partHandle);
            }

            m_PartToComplexObjectDict[partHandle] = ownerHandle;
        }
        /// <summary>
        /// It returns copy of property, not reference.
        /// </summary>
        public HashSet<ObjectPropertyID> GetProperties(long ownerObjHandle)
        {
            // Returns null rather than an empty set for an unknown or null-mapped handle.
            // BuildScene skips such objects.
            if (!this.m_ObjectsPropertyTracksDict.ContainsKey(ownerObjHandle))
                return null;

            Dictionary<ObjectPropertyID, PropertyTrack> propsDict = this.m_ObjectsPropertyTracksDict[ownerObjHandle];
            if (null == propsDict)
                return null;

            return propsDict.Keys.ToHashSet();
        }

        /// <summary>
        /// Widens the given owners by their registered parts, one level deep, then unions the
        /// property IDs of all of them. For example, owners {A} where A has parts {P1, P2} yields
        /// the IDs of the tracks of A, P1 and P2.
        /// </summary>
        public HashSet<ObjectPropertyID> GetAllProperties(HashSet<long> complexObjectHandles)
        {
            HashSet<ObjectPropertyID> allProps = new HashSet<ObjectPropertyID>();
            if (null == complexObjectHandles)
                return allProps;

            HashSet<long> objHandles = new HashSet<long>(complexObjectHandles);

            foreach (long lOwnerHandle in complexObjectHandles)
            {
                if (m_ComplexObjectsPartsDict.ContainsKey(lOwnerHandle))
                {
                    HashSet<long> partsHandles = m_ComplexObjectsPartsDict[lOwnerHandle];
                    if (null != partsHandles)
                    {
                        foreach (long lHandle in partsHandles)
                        {
                            if (!objHandles.Contains(lHandle))
                                objHandles.Add(lHandle);
                        }
                    }
                }
            }

            foreach (long lObjHandle in objHandles)
            {
                if (m_ObjectsPropertyTracksDict.ContainsKey(lObjHandle))
                {
                    if (null != m_ObjectsPropertyTracksDict[lObjHandle])
                    {
                        foreach (ObjectPropertyID objPropID in m_ObjectsPropertyTracksDict[lObjHandle].Keys)
                        {
                            if (null != objPropID)
                            {
                                if (!allProps.Contains(objPropID))
                                    allProps.Add(objPropID);
                            }
                        }
                    }
                }
            }

            return allProps;
        }

        /// <summary>
        /// Clears everything held for one handle: its display name, its links as owner and as part,
        /// its tracks and its cached trajectory. It returns true only if tracks were removed, and
        /// the trajectory is dropped only in that case.
        /// </summary>
        public bool RemovePropertiesByHandle(long objectHandle)
        {
            if (this.m_ObjectsDisplayNameDict.ContainsKey(objectHandle))
            {
                this.m_ObjectsDisplayNameDict.Remove(objectHandle);
            }

            RemoveComplexOwnerHandle(objectHandle);
            RemovePartHandle(objectHandle);

            if (this.m_ObjectsPropertyTracksDict.ContainsKey(objectHandle))
            {
                if(this.m_ObjectsPropertyTracksDict.Remove(objectHandle))
                {
                    this.m_ObjectsTrajectoryDict.Remove(objectHandle);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tracks are filed under the owner handle carried by the ID. A null inner map returns true
        /// without removing anything.
        /// </summary>
        public bool RemovePropertyTrack(ObjectPropertyID objPropID)
        {
            if (null == objPropID)
                return false;

            long lObjHandle = objPropID.OwnerObjIDHandle;

            if (!this.m_ObjectsPropertyTracksDict.ContainsKey(lObjHandle))
                return false;

            Dictionary<ObjectPropertyID, PropertyTrack> propsDict = this.m_ObjectsPropertyTracksDict[lObjHandle];
            if (null == propsDict)
                return true;

            if (propsDict.Remove(objPropID))
            {
                // Removing the last track of an object also drops its display name and its part
                // link, so no empty entries stay behind.
                if (0 == propsDict.Count)
                {
                    RemovePartHandle(lObjHandle);
                    this.m_ObjectsPropertyTracksDict.Remove(lObjHandle);
                    if (this.m_ObjectsDisplayNameDict.ContainsKey(lObjHandle))
                    {
                        this.m_ObjectsDisplayNameDict.Remove(lObjHandle);
                    }
                }

                // For a translation track, this removes the object's cached trajectory.
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.Deleted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// ownerHandle is the complex object shown in the list, and objPropID.OwnerObjIDHandle is
        /// the object that owns the track. For example, owner 100 with part 205 stores the track
        /// under 205, the name under 100, and links 205 to 100. A new track spans the current
        /// Duration from the given start value to the given end value.
        /// </summary>
        public bool CreatePropertyTrack(ObjectPropertyID objPropID, long ownerHandle, string strOwnerObjDisplayName, string strPropDisplayName, PropertyTrackValue propertyValue_Start, PropertyTrackValue propertyValue_End)
        {
            if (null == objPropID)
                return false;

            if (null == propertyValue_Start)
                return false;

            if (null == propertyValue_End)
                return false;

            long lObjHandle = objPropID.OwnerObjIDHandle;
            Dictionary<ObjectPropertyID, PropertyTrack>? propsDict = null;

            if (this.m_ObjectsPropertyTracksDict.ContainsKey(lObjHandle))
            {
                propsDict = this.m_ObjectsPropertyTracksDict[lObjHandle];
            }

            if (null == propsDict)
            {
                propsDict = new Dictionary<ObjectPropertyID, PropertyTrack>();
                this.m_ObjectsPropertyTracksDict[lObjHandle] = propsDict;
            }

            // An existing non-null track blocks creation, so this never overwrites a track. A null
            // entry under the same ID is replaced.
            if (propsDict.ContainsKey(objPropID))
            {
                if (null != propsDict[objPropID])
                    return false;
            }

            // An empty name leaves any earlier name for the owner in place.
            if (!string.IsNullOrEmpty(strOwnerObjDisplayName))
                this.m_ObjectsDisplayNameDict[ownerHandle] = strOwnerObjDisplayName;

            if (ownerHandle != objPropID.OwnerObjIDHandle)
            {
                AddPartHandle(ownerHandle, objPropID.OwnerObjIDHandle);
            }

            // CreateInstance rejects an empty property display name or a non-positive Duration. In
            // that case nothing is stored, although the owner's name and part link above are
            // already recorded.
            PropertyTrack? propTrack = PropertyTrack.CreateInstance(objPropID, strPropDisplayName, Duration, propertyValue_Start, propertyValue_End);
            if(null == propTrack)
                return false;

            propsDict[objPropID] = propTrack;
            OnPropertyTrackChanged(objPropID, PropertyTrackChanges.Created);

            return true;
        }

        /// <summary>
        /// Two-level lookup by owner handle, then by full ID. It returns null at whichever level is
        /// missing.
        /// </summary>
        private PropertyTrack? GetPropertyTrack(ObjectPropertyID objPropID)
        {
            if (null == objPropID)
                return null;

            long lObjHandle = objPropID.OwnerObjIDHandle;

            if (!this.m_ObjectsPropertyTracksDict.ContainsKey(lObjHandle))
                return null;

            Dictionary<ObjectPropertyID, PropertyTrack>? propsDict = this.m_ObjectsPropertyTracksDict[lObjHandle];
            if (null == propsDict)
                return null;

            if (!propsDict.ContainsKey(objPropID))
                return null;

            return propsDict[objPropID];
        }


        /// <summary>
        /// Evaluates one track at a time. See PropertyTrack.CalculatePropertyValue for the
        /// interpolation per value type.
        /// </summary>
        public bool CalculatePropertyValue(ObjectPropertyID objPropID, TimeSpan time, out PropertyTrackValue? propValue)
        {
            propValue = null;

            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            return propTrack.CalculatePropertyValue(time, out propValue);
        }

        public bool IsPropertyTrackExist(ObjectPropertyID objPropID)
        {
            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null != propTrack)
                return true;

            return false;
        }

        /// <summary>
        /// The private track is exposed only through IPropertyTrackInfo, and null is returned when
        /// it does not exist.
        /// </summary>
        public IPropertyTrackInfo GetPropTrackInfo(ObjectPropertyID objPropID)
        {
            return GetPropertyTrack(objPropID);
        }

        /// <summary>
        /// The track receives this object so that, if moving a keyframe changes its end time, it
        /// can set Duration, which resizes every track. KeyFrameTime does not rebuild trajectories.
        /// </summary>
        public bool SetKeyFrameTime(ObjectPropertyID objPropID, int iKeyFrameIndex, TimeSpan newKeyFrameTime)
        {
            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            if(propTrack.SetKeyFrameTime(this, iKeyFrameIndex, newKeyFrameTime))
            {
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.KeyFrameTime);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writing at a time past the track's end adds a keyframe there and lengthens the whole
        /// animation through Duration.
        /// </summary>
        public bool SetKeyFrameValue(ObjectPropertyID objPropID, TimeSpan keyFrameTime, PropertyTrackValue? propValue)
        {
            if (null == propValue)
                return false;

            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            if (propTrack.SetKeyFrameValue(this, keyFrameTime, propValue))
            {
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.KeyFrameValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The index form only replaces the value at an existing time, so Duration cannot change.
        /// </summary>
        public bool SetKeyFrameValue(ObjectPropertyID objPropID, int iKeyFrameIndex, PropertyTrackValue propertyValue)
        {
            if (null == propertyValue)
                return false;

            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            if (propTrack.SetKeyFrameValue(iKeyFrameIndex, propertyValue))
            {
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.KeyFrameValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The track refuses to delete its keyframe at zero and its last keyframe. False is
        /// returned for those indices.
        /// </summary>
        public bool DeleteKeyFrame(ObjectPropertyID objPropID, int iKeyFrameIndex)
        {
            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            if (propTrack.DeleteKeyFrame(iKeyFrameIndex))
            {
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.KeyFrameDeleted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same protection applies: a time of zero or the current end time returns false.
        /// </summary>
        public bool DeleteKeyFrame(ObjectPropertyID objPropID, TimeSpan keyframeTime)
        {
            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            if (propTrack.DeleteKeyFrame(keyframeTime))
            {
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.KeyFrameDeleted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The track accepts any non-negative time and does not update Duration. A key past the end
        /// lengthens only this track.
        /// </summary>
        public bool AddKeyFrame(ObjectPropertyID objPropID, TimeSpan keyframeTime, PropertyTrackValue propertyValue)
        {
            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return false;

            if (propTrack.AddKeyFrame(keyframeTime, propertyValue))
            {
                OnPropertyTrackChanged(objPropID, PropertyTrackChanges.KeyFrameAdded);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as the full overload, with no trajectory output requested.
        /// </summary>
        public bool BuildScene(McObjectId sheetID, IIsSupportedInfo? suppInfo, IAnimationObjectsManager objManager, TimeSpan timelinePosition, bool bChangeCamera)
        {
            Dictionary<long, Polyline3d>? dummy = null;
            return BuildScene(sheetID, suppInfo, objManager, timelinePosition, bChangeCamera, ref dummy);
        }

        /// <summary>
        /// Applies the animation state at timelinePosition to the sheet. Plain properties are
        /// evaluated and written one by one. Translation and rotation instead mark the object for a
        /// single matrix update through its McEntityWrap. When objTrajectoryDict is given, it is
        /// refilled with each object's path from zero up to the position.
        /// </summary>
        public bool BuildScene(McObjectId sheetID, IIsSupportedInfo? suppInfo, IAnimationObjectsManager objManager, TimeSpan timelinePosition, bool bChangeCamera, ref Dictionary<long, Polyline3d>? objTrajectoryDict)
        {
            if (sheetID.IsNull)
                return false;

            if (timelinePosition < TimeSpan.Zero)
                return false;

            // A position outside 0..Duration is rejected, since tracks cannot be evaluated there.
            if (timelinePosition > Duration)
                return false;

            HashSet<long> objHandles = GetObjectsHandles();
            if (null == objHandles)
                return false;

            foreach (long lObjHandle in objHandles)
            {
                // The camera object is skipped unless the caller asks for camera changes.
                if (AnimationApp.AnimationUtils.CameraHandle == lObjHandle)
                {
                    if (!bChangeCamera)
                        continue;
                }

                HashSet<ObjectPropertyID>? objPropIDs = GetProperties(lObjHandle);
                if (null == objPropIDs)
                    continue;

                bool bUpdateTfmMatrix = false;
                foreach (ObjectPropertyID objPropID in objPropIDs)
                {
                    if (null == objPropID)
                        continue;

                    // Without support info, every property is applied.
                    if (null != suppInfo)
                    {
                        if (!suppInfo.IsPropertySupported(objPropID))
                            continue;
                    }

                    if (Get_Ignore_PropertyTrack(objPropID))
                        continue;

                    // Translation and rotation values are not written directly. The wrap rebuilds
                    // the object's absolute matrix from this data and the time, so both are
                    // combined in one update.
                    if (AnimationUtils.PropSysName_AssemblyScheme_Translation == objPropID.PropertySystemName)
                    {
                        if (!bUpdateTfmMatrix)
                            bUpdateTfmMatrix = true;

                        continue;
                    }
                    if (AnimationUtils.PropSysName_AssemblyScheme_Rotation == objPropID.PropertySystemName)
                    {
                        if (!bUpdateTfmMatrix)
                            bUpdateTfmMatrix = true;

                        continue;
                    }

                    // A failed evaluation is logged and the loop moves to the next property
                    // instead of aborting the scene.
                    if (!CalculatePropertyValue(objPropID, timelinePosition, out PropertyTrackValue? propertyValue))
                    {
                        AnimationApp.Logger.LogError("Cant caclulate property value.\nPropID: {0}\nTime: {1}\n", objPropID, timelinePosition);
                        continue;
                    }

                    if (null == propertyValue)
                        continue;

                    object? newPropValue = propertyValue.GetValue();

                    AnimationApp.AnimationUtils.SetPropertyValue(sheetID, objPropID, newPropValue, true);
                }

                // Runs once per object after all its properties, so an object with both
                // translation and rotation tracks is updated once.
                if (bUpdateTfmMatrix)
                {
                    McEntityWrap? wrap = null;
                    if (null != objManager)
                    {
                        wrap = objManager.GetObjectWrap(lObjHandle) as McEntityWrap;
                    }

                    if (null != wrap)
                    {
                        wrap.UpdateObjectAbsTfmMatrix(this, timelinePosition);
                    }
                    else
                    {
                        AnimationApp.Logger.LogError("Can't get McEntityWrap for translation\rotation animation.");
                    }
                }
            }

            // Trajectory
            if (null != objTrajectoryDict)
            {
                // Replaces the caller's contents with paths clipped to 0..timelinePosition, so the
                // drawn trajectory shows the part already travelled.
                objTrajectoryDict.Clear();
                IReadOnlyDictionary<long, Pelvira.Geometry.Polyline3d>? dummy_dict1 = GetObjectsTrajectory(TimeSpan.Zero, timelinePosition);
                if (null != dummy_dict1)
                {
                    foreach (long lObjHandle in dummy_dict1.Keys)
                    {
                        objTrajectoryDict[lObjHandle] = dummy_dict1[lObjHandle];
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Full-timeline trajectories for every cached object.
        /// </summary>
        public IReadOnlyDictionary<long, Pelvira.Geometry.Polyline3d>? GetObjectsTrajectory()
        {
            return GetObjectsTrajectory(TimeSpan.Zero, Duration);
        }

        /// <summary>
        /// Reads only the cache and never builds. Objects whose clip fails or has zero length are
        /// left out. The result is never null, though it may be empty.
        /// </summary>
        public IReadOnlyDictionary<long, Pelvira.Geometry.Polyline3d>? GetObjectsTrajectory(TimeSpan startPos, TimeSpan endPos)
        {
            Dictionary<long, Polyline3d> objsTrajectoryDict = new Dictionary<long, Polyline3d>();

            if (null != m_ObjectsTrajectoryDict)
            {
                foreach (long lObjHandle in m_ObjectsTrajectoryDict.Keys)
                {
                    if (!GetObjectTrajectory(lObjHandle, false, startPos, endPos, out Polyline3d trajectory))
                        continue;

                    if (trajectory is null)
                        continue;

                    // A polyline whose length is not greater than zero (a stationary object) is
                    // omitted.
                    if (Pelvira.Util.FGT(trajectory.Length, 0.0d))
                        objsTrajectoryDict[lObjHandle] = trajectory;
                }
            }

            return objsTrajectoryDict;
        }

        /// <summary>
        /// Function returns trajectory for specifier interval.
        /// </summary>
        public bool GetObjectTrajectory(long objHandle, bool bForceBuild, TimeSpan startPos, TimeSpan endPos, out Polyline3d trajectoryPolyline)
        {
            trajectoryPolyline = new Polyline3d();

            // An empty interval cannot produce two points, so it fails at once.
            if (startPos == endPos)
                return false;


            // The cached path needs an existing entry. The forced path builds from the track even
            // when trajectory display is off.
            if (!bForceBuild)
            {
                if (null == this.m_ObjectsTrajectoryDict)   // This trajectory is stored for all timeline.
                    return false;

                if (!this.m_ObjectsTrajectoryDict.ContainsKey(objHandle))
                    return false;
            }

            SortedDictionary<TimeSpan, Point3d>? trajectoryPntsDict = null;

            if (bForceBuild)
            {
                BuildTrajectory(objHandle, true, out trajectoryPntsDict);
            }
            else
            {
                trajectoryPntsDict = this.m_ObjectsTrajectoryDict[objHandle];
            }

            if (null == trajectoryPntsDict)
                return false;

            // A single sample cannot be clipped into a line.
            if (trajectoryPntsDict.Count <= 1)
                return false;

            TimeSpan startTimeSpan = startPos;
            TimeSpan endTimeSpan = endPos;

            // The interval may be passed in either order. It is normalised so start is not later
            // than end.
            if (startTimeSpan > endTimeSpan)
            {
                startTimeSpan = endPos;
                endTimeSpan = startPos;
            }

            // Intervals entirely after the last sample or before the first have no overlap.
            if (startTimeSpan > trajectoryPntsDict.Last().Key)
                return false;

            if (endTimeSpan < trajectoryPntsDict.First().Key)
                return false;

            bool bStartFounded = false;
            TimeSpan startKey = TimeSpan.Zero;
            bool bEndFounded = false;
            TimeSpan v_prevKey = TimeSpan.Zero;

            List<Point3d> points = new List<Point3d>();

            // Keys ascend. startKey ends up as the last sample before the interval. bStartFounded
            // notes that one exists, and bEndFounded and v_prevKey track the last sample inside
            // the interval.
            foreach (TimeSpan timeSpan in trajectoryPntsDict.Keys)
            {
                // The lowest border.
                if (startTimeSpan > timeSpan)
                {
                    if (!bStartFounded)
                        bStartFounded = true;

                    // Later keys overwrite earlier ones here, so startKey holds the closest sample
                    // before the start.
                    startKey = timeSpan;
                    continue;
                }

                // The highest border.
                if (endTimeSpan < timeSpan)
                {
                    // No sample lies inside the interval, so both ends fall in one segment and two
                    // interpolated points are made. For example, samples at 0 s (0,0,0) and 4 s
                    // (8,0,0) with interval 1..3 s give ratios 0.25 and 0.75, and the points
                    // (2,0,0) and (6,0,0).
                    if (0 == points.Count)
                    {
                        if (!bStartFounded)
                            break;

                        Point3d start = trajectoryPntsDict[startKey];
                        Point3d end = trajectoryPntsDict[timeSpan];

                        double rRatio1 = (startTimeSpan.TotalSeconds - startKey.TotalSeconds) / (timeSpan.TotalSeconds - startKey.TotalSeconds);
                        double rRatio2 = (endTimeSpan.TotalSeconds - startKey.TotalSeconds) / (timeSpan.TotalSeconds - startKey.TotalSeconds);
                        // Both ratios must lie strictly between 0 and 1. Otherwise no points are
                        // added and the result fails the two-point check below.
                        if ((!Util.FGT(rRatio1, 0.0d)) || (!Util.FLT(rRatio1, 1.0d)))
                            break;
                        if ((!Util.FGT(rRatio2, 0.0d)) || (!Util.FLT(rRatio2, 1.0d)))
                            break;

                        Point3d p1 = start + rRatio1 * (end - start);
                        Point3d p2 = start + rRatio2 * (end - start);

                        points.Add(p1);
                        points.Add(p2);
                    }
                    else
                    {
                        // At least one inside sample exists, so only the end needs interpolating
                        // between v_prevKey and this sample. For example, 2 s at (4,0,0) and 4 s
                        // at (8,0,0) with end 3 s gives ratio 0.5 and the point (6,0,0).
                        if (!bEndFounded)
                            break;

                        Point3d start = trajectoryPntsDict[v_prevKey];
                        Point3d end = trajectoryPntsDict[timeSpan];

                        double rRatio2 = (endTimeSpan.TotalSeconds - v_prevKey.TotalSeconds) / (timeSpan.TotalSeconds - v_prevKey.TotalSeconds);
                        // A ratio at 0 or 1 adds nothing, and the polyline ends at the last inside
                        // sample.
                        if ((!Util.FGT(rRatio2, 0.0d)) || (!Util.FLT(rRatio2, 1.0d)))
                            break;

                        Point3d p2 = start + rRatio2 * (end - start);
                        points.Add(p2);
                    }

                    break;
                }


                // This is the first inside sample and one lies before the interval, so the
                // interpolated start point goes first. For example, 0 s at (0,0,0), this sample at
                // 4 s at (8,0,0) and start 1 s give ratio 0.25: (2,0,0) is added, then (8,0,0).
                if ((0 == points.Count) && (bStartFounded))
                {
                    // When the start equals this sample's time, the sample itself is the start and
                    // no point is interpolated.
                    if(startTimeSpan < timeSpan)
                    {
                        Point3d start = trajectoryPntsDict[startKey];
                        Point3d end = trajectoryPntsDict[timeSpan];

                        double rRatio1 = (startTimeSpan.TotalSeconds - startKey.TotalSeconds) / (timeSpan.TotalSeconds - startKey.TotalSeconds);
                        if ((Util.FGT(rRatio1, 0.0d)) && (Util.FLT(rRatio1, 1.0d)))
                        {
                            Point3d p1 = start + rRatio1 * (end - start);
                            points.Add(p1);
                        }
                    }
                }


                if (!bEndFounded)
                    bEndFounded = true;

                v_prevKey = timeSpan;
                // Inside samples are added in time order. If the end lies beyond the last sample,
                // the loop runs out and the polyline stops at that sample.
                points.Add(trajectoryPntsDict[timeSpan]);
            }

            // Fewer than two points means no line. The out value is left as the empty polyline.
            if (points.Count <= 1)
                return false;

            trajectoryPolyline = new Polyline3d(points);


            return true;
        }

        /// <summary>
        /// Rebuilds the whole cache only while display is on: it clears it, then stores a map for
        /// each object whose translation track yields at least two distinct points.
        /// </summary>
        private void BuildObjectsTrajectory()
        {
            if (!m_bDisplayObjectsTrajectory)
                return;

            this.m_ObjectsTrajectoryDict.Clear();

            HashSet<long> objHandles = GetObjectsHandles();
            if (null == objHandles)
                return;

            foreach (long lHandle in objHandles)
            {
                BuildTrajectory(lHandle, false, out SortedDictionary<TimeSpan, Point3d>? trajectoryPntsDict);
                if (null == trajectoryPntsDict)
                    continue;

                if (1 >= trajectoryPntsDict.Count)
                    continue;

                this.m_ObjectsTrajectoryDict[lHandle] = trajectoryPntsDict;
            }
        }

        /// <summary>
        /// Finds the object's translation track by building an ID with the McEntity owner type and
        /// the translation system name. It produces an empty map when display is off and the build
        /// is not forced, or when no such track exists.
        /// </summary>
        private void BuildTrajectory(long objHandle, bool bForceBuild, out SortedDictionary<TimeSpan, Point3d>? trajectoryPntsDict)
        {
            trajectoryPntsDict = new SortedDictionary<TimeSpan, Point3d>();

            if (!bForceBuild)
            {
                if (!m_bDisplayObjectsTrajectory)
                    return;
            }

            // Find animatrion track for Translation
            ObjectPropertyID? objPropID = ObjectPropertyID.CreateInstance(objHandle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AssemblyScheme_Translation);
            if (null == objPropID)
                return;

            PropertyTrack? propTrack = GetPropertyTrack(objPropID);
            if (null == propTrack)
                return;

            BuildTrajectory(propTrack, out trajectoryPntsDict);
        }

        /// <summary>
        /// Maps each keyframe's Matrix3d onto the object's origin point, giving one trajectory
        /// point per keyframe time. For example, origin (1,0,0) with identity at 0 s, a move by
        /// (0,5,0) at 2 s and the same move at 4 s gives (1,0,0) at 0 s and (1,5,0) at 2 s. The 4 s
        /// point repeats and is skipped. Ignored and non-translation tracks give no points.
        /// </summary>
        private void BuildTrajectory(PropertyTrack propTrack, out SortedDictionary<TimeSpan, Point3d>? trajectoryPntsDict)
        {
            trajectoryPntsDict = new SortedDictionary<TimeSpan, Point3d>();

            if (null == propTrack)
                return;

            if (null == propTrack.ObjectPropertyID)
                return;

            if (!AnimationApp.AnimationUtils.IsTranslationProperty(propTrack.ObjectPropertyID))
                return;

            if (propTrack.Ignore)
                return;

            Point3d pntOrigin = new Point3d();
            // If the origin cannot be obtained, the trajectory is traced from (0,0,0).
            if (AnimationApp.AnimationUtils.GetPntOrigin(propTrack.ObjectPropertyID.OwnerObjIDHandle, out Point3d pntOrig))
            {
                pntOrigin = pntOrig;
            }

            bool bFirstPntProcessed = false;
            Point3d prevPnt = new Point3d();
            for (int iKeyFrameIndex = 0; iKeyFrameIndex < propTrack.GetKeyFramesCount(); iKeyFrameIndex++)
            {
                if (!propTrack.GetKeyFrameData(iKeyFrameIndex, out TimeSpan time, out PropertyTrackValue? propValue))
                    continue;

                object? value = propValue.GetValue();
                // Keyframes that do not hold a Matrix3d add no point.
                if (value is Matrix3d)
                {
                    Point3d pnt = pntOrigin;

                    Matrix3d tfmMatrix = (Matrix3d)value;
                    pnt = pnt.TransformBy(tfmMatrix);

                    if (!bFirstPntProcessed)
                    {
                        prevPnt = pnt;
                        bFirstPntProcessed = true;
                        trajectoryPntsDict[time] = pnt;
                    }
                    else
                    {
                        // Only consecutive repeats are dropped, so an object that returns to an
                        // earlier position still gets that point again.
                        if(prevPnt != pnt)
                        {
                            prevPnt = pnt;
                            trajectoryPntsDict[time] = pnt;
                        }
                    }
                }
            }

            // One point means no movement, so it is reported as empty. Every caller treats a count
            // of one or less as no trajectory.
            if(1 == trajectoryPntsDict.Count)
                trajectoryPntsDict.Clear();
        }

        /// <summary>
        /// Keeps the trajectory cache in step with edits to translation tracks. This runs whether
        /// or not trajectory display is on. Any other property is ignored here.
        /// </summary>
        private void OnPropertyTrackChanged(ObjectPropertyID objPropID, PropertyTrackChanges changes)
        {
            if (null == objPropID)
                return;

            if (!AnimationApp.AnimationUtils.IsTranslationProperty(objPropID))
                return;

            if (PropertyTrackChanges.Created == changes ||
                PropertyTrackChanges.IgnoreProperty == changes ||
                PropertyTrackChanges.KeyFrameAdded == changes ||
                PropertyTrackChanges.KeyFrameDeleted == changes ||
                PropertyTrackChanges.KeyFrameValue == changes)
            {
                PropertyTrack? propTrack = GetPropertyTrack(objPropID);
                if (null == propTrack)
                    return;

                BuildTrajectory(propTrack, out SortedDictionary<TimeSpan, Point3d>? trajectoryPntsDict);
                if (null != trajectoryPntsDict)
                {
                    // Two or more points replace the object's cached map. Fewer remove it, so the
                    // cache never keeps a one-point or empty entry from this path.
                    if (trajectoryPntsDict.Count > 1)
                    {
                        this.m_ObjectsTrajectoryDict[objPropID.OwnerObjIDHandle] = trajectoryPntsDict;
                    }
                    else
                    {
                        this.m_ObjectsTrajectoryDict.Remove(objPropID.OwnerObjIDHandle);
                    }
                }
                else
                {
                    this.m_ObjectsTrajectoryDict.Remove(objPropID.OwnerObjIDHandle);
                }

                return;
            }

            // KeyFrameTime falls through both branches, so moving a keyframe's time leaves the
            // cached trajectory unchanged.
            if(PropertyTrackChanges.Deleted == changes)
            {
                this.m_ObjectsTrajectoryDict.Remove(objPropID.OwnerObjIDHandle);
            }
        }

        #endregion

        #region Write Read
        /// <summary>
        /// Writes version 1.2 in this order: handle, name, type, scale, both expanded sets, tracks,
        /// selection, player position, names (1.1), complex-object parts (1.1), then the display
        /// flag and trajectories (1.2). read consumes the same order, so a new field must be
        /// appended and given a new minor version. The first failing put returns E_FAILED or the
        /// nested hresult.
        /// </summary>
        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 2))
                return Defs.E_FAILED;

            if (!stream.PutI64(m_Handle))
                return Defs.E_FAILED;

            if (!stream.PutString(m_strName))
                return Defs.E_FAILED;

            if (!stream.PutEnumerable(m_AnimationDataType))
                return Defs.E_FAILED;

            if (!stream.PutDouble(m_rPropertyTrackScale))
                return Defs.E_FAILED;

            int iCount = m_Expanded_InclObjHandlesSet.Count;
            if (!stream.PutInt(iCount))
                return Defs.E_FAILED;

            foreach (long lHandle in m_Expanded_InclObjHandlesSet)
            {
                if (!stream.PutI64(lHandle))
                    return Defs.E_FAILED;
            }

            iCount = m_Expanded_NotInclObjHandlesSet.Count;
            if (!stream.PutInt(iCount))
                return Defs.E_FAILED;

            foreach (long lHandle in m_Expanded_NotInclObjHandlesSet)
            {
                if (!stream.PutI64(lHandle))
                    return Defs.E_FAILED;
            }


            // Tracks are gathered first so that the count written equals the number of tracks
            // actually written, with null tracks and tracks without an ID left out.
            List<PropertyTrack> tracksList = new List<PropertyTrack>();

            if(null != m_ObjectsPropertyTracksDict.Values)
            {
                foreach(Dictionary<ObjectPropertyID, PropertyTrack>? propsDict in m_ObjectsPropertyTracksDict.Values)
                {
                    if (null == propsDict)
                        continue;

                    if (null == propsDict.Values)
                        continue;

                    foreach (PropertyTrack propTrack in propsDict.Values)
                    {
                        if (null == propTrack)
                            continue;

                        if (null == propTrack.ObjectPropertyID)
                            continue;

                        tracksList.Add(propTrack);
                    }
                }
            }

            if (!stream.PutInt(tracksList.Count))
                return Defs.E_FAILED;

            foreach (PropertyTrack propTrack in tracksList)
            {
                hresult hr = propTrack.write(stream);
                if (hr.IsFailure())
                    return hr;
            }

            // Selection is persisted, so a reopened animation restores the same highlighted
            // keyframe or rectangle.
            if (!stream.PutInt(m_Selected_KeyFrame_Index))
                return Defs.E_FAILED;

            if (!stream.PutInt(m_Selected_RectStartIndex_Index))
                return Defs.E_FAILED;

            if (!stream.PutI64(m_SelectedObjectHandle))
                return Defs.E_FAILED;

            // Each property slot is written as a null flag, followed by the ID only when present.
            // read mirrors this with GetBool and CreateInstance.
            bool bIsNull = (null == m_InclInAnim_SelectedProperty);
            if (!stream.PutBool(bIsNull))
                return Defs.E_FAILED;

            if (!bIsNull)
            {
                hresult hr = m_InclInAnim_SelectedProperty.write(stream);
                if (hr.IsFailure())
                    return hr;
            }

            bIsNull = (null == m_NotInclInAnim_SelectedProperty);
            if (!stream.PutBool(bIsNull))
                return Defs.E_FAILED;

            if (!bIsNull)
            {
                hresult hr = m_NotInclInAnim_SelectedProperty.write(stream);
                if (hr.IsFailure())
                    return hr;
            }

            if (!stream.PutTimeSpan(m_PlayerPosition))
                return Defs.E_FAILED;

            // Null names are written as empty strings. read skips empty names, so such entries do
            // not come back.
            iCount = this.m_ObjectsDisplayNameDict.Keys.Count;
            if (!stream.PutInt(iCount))
                return Defs.E_FAILED;

            foreach (long lObjHandle in this.m_ObjectsDisplayNameDict.Keys)
            {
                string? displayName = this.m_ObjectsDisplayNameDict[lObjHandle];

                if (null == displayName)
                    displayName = string.Empty;

                if (!stream.PutI64(lObjHandle))
                    return Defs.E_FAILED;

                if (!stream.PutString(displayName))
                    return Defs.E_FAILED;
            }


            // Only owners with at least one part are written. Each owner is followed by its part
            // count and handles, and read rebuilds both directions from this through
            // AddPartHandle.
            HashSet<long> ownerHandles = new HashSet<long>();
            foreach (long lObjHandle in this.m_ComplexObjectsPartsDict.Keys)
            {
                if (null == this.m_ComplexObjectsPartsDict[lObjHandle])
                    continue;

                if (0 == this.m_ComplexObjectsPartsDict[lObjHandle].Count)
                    continue;

                if (!ownerHandles.Contains(lObjHandle))
                    ownerHandles.Add(lObjHandle);
            }

            iCount = ownerHandles.Count;
            if (!stream.PutInt(iCount))
                return Defs.E_FAILED;

            foreach (long lHandle in ownerHandles)
            {
                if (!stream.PutI64(lHandle))
                    return Defs.E_FAILED;

                int iPartCount = 0;

                if(null != this.m_ComplexObjectsPartsDict[lHandle])
                {
                    if(0 < this.m_ComplexObjectsPartsDict[lHandle].Count)
                    {
                        iPartCount = this.m_ComplexObjectsPartsDict[lHandle].Count;
                    }
                }

                if (!stream.PutInt(iPartCount))
                    return Defs.E_FAILED;

                if (0 >= iPartCount)
                    continue;

                foreach (long lPartHandle in this.m_ComplexObjectsPartsDict[lHandle])
                {
                    if (!stream.PutI64(lPartHandle))
                        return Defs.E_FAILED;
                }
            }

            // The display flag comes before the trajectories, and read accepts both only from
            // minor version 2.
            stream.PutBool(this.m_bDisplayObjectsTrajectory);

            // Only maps with two or more points are written. Each is written as a handle, a count,
            // then time and point pairs in ascending time.
            HashSet<long> trajObjHandles = new HashSet<long>();
            foreach (long lObjHandle in this.m_ObjectsTrajectoryDict.Keys)
            {
                if (trajObjHandles.Contains(lObjHandle))
                    continue;

                SortedDictionary<TimeSpan, Point3d>? pntsDict = this.m_ObjectsTrajectoryDict[lObjHandle];
                if (null == pntsDict)
                    continue;

                if (1 >= pntsDict.Count)
                    continue;

                trajObjHandles.Add(lObjHandle);
            }

            iCount = trajObjHandles.Count;
            if (!stream.PutInt(iCount))
                return Defs.E_FAILED;

            foreach (long lHandle in trajObjHandles)
            {
                if (!stream.PutI64(lHandle))
                    return Defs.E_FAILED;

                SortedDictionary<TimeSpan, Point3d> pntsDict = this.m_ObjectsTrajectoryDict[lHandle];

                if (!stream.PutInt(pntsDict.Count))
                    return Defs.E_FAILED;

                foreach (TimeSpan timeSpan in pntsDict.Keys)
                {
                    if (!stream.PutTimeSpan(timeSpan))
                        return Defs.E_FAILED;

                    if(!stream.PutPoint(pntsDict[timeSpan]))
                        return Defs.E_FAILED;
                }
            }

            if (!stream.WriteVersionBlockEnd())
                return Defs.E_FAILED;

            return Defs.Mc_OK;
        }

        /// <summary>
        /// Every field is reset first, so a read that fails partway leaves defaults plus whatever
        /// was loaded before the failure. Major version 1 is required. Other majors give E_NOTIMPL,
        /// and the minor version decides which trailing sections are present.
        /// </summary>
        private hresult read(McStream stream)
        {
            this.m_Handle = AnimationUtils.NonInitializedHandle;
            this.m_strName = string.Empty;
            this.m_AnimationDataType = eAnimationDataType.eUnknown;
            this.m_bDisplayObjectsTrajectory = false;
            this.m_ObjectsTrajectoryDict.Clear();
            this.m_rPropertyTrackScale = 1.0d;

            this.m_ObjectsPropertyTracksDict.Clear();
            this.m_ObjectsDisplayNameDict.Clear();
            this.m_ComplexObjectsPartsDict.Clear();
            this.m_PartToComplexObjectDict.Clear();
            this.m_Expanded_InclObjHandlesSet.Clear();
            this.m_Expanded_NotInclObjHandlesSet.Clear();

            this.m_Selected_KeyFrame_Index = -1;
            this.m_Selected_RectStartIndex_Index = -1;
            this.m_SelectedObjectHandle = AnimationUtils.NonInitializedHandle;
            this.m_InclInAnim_SelectedProperty = null;
            this.m_NotInclInAnim_SelectedProperty = null;

            m_PlayerPosition = TimeSpan.Zero;

            if (stream is null)
                return Defs.E_FAILED;

            short wMajorVer = 0;
            short wMinorVer = 0;
            if (!stream.ReadVersionBlockStart(out wMajorVer, out wMinorVer))
                return Defs.E_FAILED;

            if (wMajorVer != 1)
                return Defs.E_NOTIMPL;

            if (!stream.GetI64(out m_Handle))
                return Defs.E_FAILED;

            if (!stream.GetString(ref m_strName))
                return Defs.E_FAILED;

            if (!stream.GetEnumerable(out m_AnimationDataType))
                return Defs.E_FAILED;

            if (!stream.GetDouble(out m_rPropertyTrackScale))
                return Defs.E_FAILED;


            // Expand Hash Set
            if (!stream.GetInt(out int iCount))
                return Defs.E_FAILED;

            for (int iItem = 0; iItem < iCount; iItem++)
            {
                if(!stream.GetI64(out long lHandle))
                    return Defs.E_FAILED;

                m_Expanded_InclObjHandlesSet.Add(lHandle);
            }

            if (!stream.GetInt(out iCount))
                return Defs.E_FAILED;

            for (int iItem = 0; iItem < iCount; iItem++)
            {
                if (!stream.GetI64(out long lHandle))
                    return Defs.E_FAILED;

                m_Expanded_NotInclObjHandlesSet.Add(lHandle);
            }


            if (!stream.GetInt(out iCount))
                return Defs.E_FAILED;

            for (int iItem = 0; iItem < iCount; iItem++)
            {
                // Each track carries its own ID, and the owner handle for grouping is taken from
                // it. A later track with the same ID replaces an earlier one.
                hresult hr = PropertyTrack.CreateInstance(stream, out PropertyTrack? propTrack);
                if (hr.IsFailure())
                    return hr;

                if (null == propTrack.ObjectPropertyID)
                    return Defs.E_FAILED;

                long lObjHandle = propTrack.ObjectPropertyID.OwnerObjIDHandle;
                if (!this.m_ObjectsPropertyTracksDict.ContainsKey(lObjHandle))
                {
                    this.m_ObjectsPropertyTracksDict[lObjHandle] = new Dictionary<ObjectPropertyID, PropertyTrack>();
                }

                this.m_ObjectsPropertyTracksDict[lObjHandle][propTrack.ObjectPropertyID] = propTrack;
            }

            if (!stream.GetInt(out m_Selected_KeyFrame_Index))
                return Defs.E_FAILED;

            if (!stream.GetInt(out m_Selected_RectStartIndex_Index))
                return Defs.E_FAILED;

            if (!stream.GetI64(out m_SelectedObjectHandle))
                return Defs.E_FAILED;

            if (!stream.GetBool(out bool bIsNull))
                return Defs.E_FAILED;

            if (!bIsNull)
            {
                hresult hr = ObjectPropertyID.CreateInstance(stream, out this.m_InclInAnim_SelectedProperty);
                if (hr.IsFailure())
                    return hr;
            }

            if (!stream.GetBool(out bIsNull))
                return Defs.E_FAILED;

            if (!bIsNull)
            {
                hresult hr = ObjectPropertyID.CreateInstance(stream, out this.m_NotInclInAnim_SelectedProperty);
                if (hr.IsFailure())
                    return hr;
            }

            if (!stream.GetTimeSpan(out this.m_PlayerPosition))
                return Defs.E_FAILED;

            // Minor 1 added display names and part links. Version 1.0 data ends here with no names
            // or links. Empty names are skipped, and for a repeated handle the first name read
            // wins.
            if (1 <= wMinorVer)
            {
                iCount = 0;
                if (!stream.GetInt(out iCount))
                    return Defs.E_FAILED;

                for (int iItem = 0; iItem < iCount; iItem++)
                {
                    long lObjHandle = 0L;
                    string? displayName = string.Empty;

                    if (!stream.GetI64(out lObjHandle))
                        return Defs.E_FAILED;

                    if (!stream.GetString(ref displayName))
                        return Defs.E_FAILED;

                    if (!string.IsNullOrEmpty(displayName))
                    {
                        if (!this.m_ObjectsDisplayNameDict.ContainsKey(lObjHandle))
                            this.m_ObjectsDisplayNameDict[lObjHandle] = displayName;
                    }
                }

                int iOwnersCount = 0;
                if (!stream.GetInt(out iOwnersCount))
                    return Defs.E_FAILED;

                for (int iOwnerIndex = 0; iOwnerIndex < iOwnersCount; iOwnerIndex++)
                {
                    long lOwnerHandle = 0L;
                    if (!stream.GetI64(out lOwnerHandle))
                        return Defs.E_FAILED;

                    int iPartHandlesCount = 0;
                    if (!stream.GetInt(out iPartHandlesCount))
                        return Defs.E_FAILED;

                    for (int iPartHandleIndex = 0; iPartHandleIndex < iPartHandlesCount; iPartHandleIndex++)
                    {
                        long lPartHandle = 0L;
                        if (!stream.GetI64(out lPartHandle))
                            return Defs.E_FAILED;

                        // AddPartHandle fills both the owner map and the reverse map from the
                        // stored owner lists.
                        AddPartHandle(lOwnerHandle, lPartHandle);
                    }
                }
            }

            // Minor 2 stores the trajectory cache itself. It is loaded as written and not rebuilt
            // from the tracks.
            if (2 <= wMinorVer)
            {
                if (!stream.GetBool(out this.m_bDisplayObjectsTrajectory))
                    return Defs.E_FAILED;

                int iOwnersCount = 0;
                if (!stream.GetInt(out iOwnersCount))
                    return Defs.E_FAILED;

                for (int iOwnerIndex = 0; iOwnerIndex < iOwnersCount; iOwnerIndex++)
                {
                    long lObjHandle = 0L;
                    if (!stream.GetI64(out lObjHandle))
                        return Defs.E_FAILED;

                    int iPntsCount = 0;
                    if (!stream.GetInt(out iPntsCount))
                        return Defs.E_FAILED;

                    SortedDictionary<TimeSpan, Point3d>? trackPntsDict = new SortedDictionary<TimeSpan, Point3d>();
                    for (int iPntIndex = 0; iPntIndex < iPntsCount; iPntIndex++)
                    {
                        if (!stream.GetTimeSpan(out TimeSpan time))
                            return Defs.E_FAILED;

                        Point3d pnt = new Point3d();
                        if (!stream.GetPoint(out pnt))
                            return Defs.E_FAILED;

                        trackPntsDict[time] = pnt;
                    }

                    m_ObjectsTrajectoryDict[lObjHandle] = trackPntsDict;
                }
            }


            if (!stream.ReadVersionBlockEnd())
                return Defs.E_FAILED;

            // Clamped against the length derived from the loaded tracks, or the default when there
            // are none.
            if (m_PlayerPosition > this.Duration)
            {
                m_PlayerPosition = this.Duration;
            }

            return Defs.Mc_OK;
        }

        /// <summary>
        /// Builds an empty instance and fills it through read. On failure the out value still holds
        /// that partly read instance, alongside the failing hresult.
        /// </summary>
        public static hresult CreateInstance(McStream stream, out AnimationData? animationData)
        {
            animationData = null;

            if (stream is null)
                return Defs.E_FAILED;

            animationData = new AnimationData(eAnimationDataType.eUnknown, AnimationUtils.NonInitializedHandle, string.Empty);
            hresult hr = animationData.read(stream);
            if (hr.IsFailure())
                return hr;


            return Defs.Mc_OK;
        }

        #endregion

        #region Private Class - PropertyTrack - One property along the timeline.
        /// <summary>
        /// One property over time: a sorted map from keyframe time to value. A new track starts
        /// with keyframes at zero and at its length. Duration is its last key, DeleteKeyFrame
        /// protects the first and last keys, and CalculatePropertyValue interpolates between
        /// neighbouring keys.
        /// </summary>
        private class PropertyTrack : IPropertyTrackInfo
        {
            #region Private Data
            private ObjectPropertyID? m_ObjPropID = null;
            private string m_strDisplayName = string.Empty;
            private bool m_bIgnore = false;

            /// <summary>
            /// SortedDictionary keeps keys ascending, so ElementAt(i) is the i-th keyframe in time
            /// and Keys.Last() is the end time. Values may be null, and evaluation copies the
            /// non-null neighbour.
            /// </summary>
            private SortedDictionary<TimeSpan, PropertyTrackValue?> m_KeyframesDict = new SortedDictionary<TimeSpan, PropertyTrackValue?>();
            #endregion

            #region Constructor
            /// <summary>
            /// The two assignments use different keys only when duration is greater than zero.
            /// CreateInstance guarantees that for new tracks, and the stream path clears the map in
            /// read.
            /// </summary>
            private PropertyTrack(ObjectPropertyID objPropID, string strDisplayName, TimeSpan duration, PropertyTrackValue? propertyValue_Start, PropertyTrackValue? propertyValue_End)
            {
                m_ObjPropID = objPropID;
                m_strDisplayName = strDisplayName;

                // Addd two key frames as default. This approach is used only for new track.
                m_KeyframesDict[TimeSpan.Zero] = propertyValue_Start;
                m_KeyframesDict[duration] = propertyValue_End;
            }
            #endregion

            #region Properties
            public ObjectPropertyID? ObjectPropertyID { get { return m_ObjPropID; } }
            public string DisplayName { get { return m_strDisplayName; } }
            #endregion

            #region IPropertyTrackInfo
            /// <summary>
            /// Ignored tracks are skipped by BuildScene and produce no trajectory points. The flag
            /// is persisted by write.
            /// </summary>
            public bool Ignore
            {
                get { return m_bIgnore; }
                set
                {
                    if (value != m_bIgnore)
                        m_bIgnore = value;
                }
            }

            /// <summary>
            /// The track ends at its last keyframe, and an empty track has length zero.
            /// </summary>
            public TimeSpan Duration
            {
                get
                {
                    if (m_KeyframesDict.Keys.Count > 0)
                        return m_KeyframesDict.Keys.Last();

                    return TimeSpan.Zero;
                }
            }

            public int GetKeyFramesCount()
            {
                return m_KeyframesDict.Keys.Count;
            }

            /// <summary>
            /// Returns the zero-based position of an exact keyframe time. It copies the keys to a
            /// list, so the cost grows with the keyframe count.
            /// </summary>
            public bool GetKeyFrameIndex(TimeSpan keyFrameTime, out int iKeyFrameIndex)
            {
                iKeyFrameIndex = -1;

                if (null == this.m_KeyframesDict)
                    return false;

                if (!this.m_KeyframesDict.ContainsKey(keyFrameTime))
                    return false;

                iKeyFrameIndex = m_KeyframesDict.Keys.ToList().IndexOf(keyFrameTime);

                if (iKeyFrameIndex < 0)
                    return false;

                if (iKeyFrameIndex >= this.m_KeyframesDict.Count)
                    return false;

                return true;
            }

            /// <summary>
            /// Index access walks the sorted map through ElementAt. Loops over all indices, like
            /// BuildTrajectory's, therefore cost quadratic time in the keyframe count.
            /// </summary>
            public bool GetKeyFrameData(int iKeyFrameIndex_ZeroBased, out TimeSpan time, out PropertyTrackValue? propValue)
            {
                time = TimeSpan.Zero;
                propValue = null;

                if (iKeyFrameIndex_ZeroBased < 0)
                    return false;

                if (iKeyFrameIndex_ZeroBased >= this.m_KeyframesDict.Keys.Count)
                    return false;

                var element = this.m_KeyframesDict.ElementAt(iKeyFrameIndex_ZeroBased);

                time = element.Key;
                propValue = element.Value;

                return true;
            }

            public bool GetKeyFrameValue(TimeSpan keyframeTime, out PropertyTrackValue? propertyValue)
            {
                return this.m_KeyframesDict.TryGetValue(keyframeTime, out propertyValue);
            }

            /// <summary>
            /// Adds a keyframe or replaces the one at this exact time. When that moves the end, the
            /// new length is pushed to the owning animation, which calls SetDuration on every track
            /// including this one. For example, a track spanning 0..5 s set at 7 s makes the whole
            /// animation 7 s long.
            /// </summary>
            public bool SetKeyFrameValue(AnimationData? animationData, TimeSpan keyframeTime, PropertyTrackValue? propertyValue)
            {
                if (null == animationData)
                    return false;

                if (keyframeTime < TimeSpan.Zero)
                    return false;

                if (null == propertyValue)
                    return false;


                TimeSpan oldDuration = this.Duration;

                m_KeyframesDict[keyframeTime] = propertyValue;


                TimeSpan newDuration = this.Duration;

                if(oldDuration != newDuration)
                {
                    animationData.Duration = newDuration;
                }

                return true;
            }

            /// <summary>
            /// Replaces the value of an existing keyframe. Its time and the track length stay the
            /// same.
            /// </summary>
            public bool SetKeyFrameValue(int iKeyFrameIndex, PropertyTrackValue? propertyValue)
            {
                if (iKeyFrameIndex < 0)
                    return false;

                if (iKeyFrameIndex >= this.m_KeyframesDict.Keys.Count)
                    return false;

                if (null == propertyValue)
                    return false;

                var element = this.m_KeyframesDict.ElementAt(iKeyFrameIndex);

                m_KeyframesDict[element.Key] = propertyValue;

                return true;
            }

            /// <summary>
            /// A middle keyframe is moved: it is removed, then added at the new time. The first and
            /// last keyframes are copied instead, so the original stays. For example, keys 0, 2 and
            /// 5 with index 2 set to 6 s become 0, 2, 5 and 6, and the animation grows to 6 s. A
            /// target time that already holds a keyframe has its value overwritten.
            /// </summary>
            public bool SetKeyFrameTime(AnimationData? animationData, int iKeyFrameIndex, TimeSpan newKeyFrameTime)
            {
                if (iKeyFrameIndex < 0)
                    return false;

                if (iKeyFrameIndex >= this.m_KeyframesDict.Keys.Count)
                    return false;

                if (null == animationData)
                    return false;


                bool bFirstOrLast = ((0 == iKeyFrameIndex) || (iKeyFrameIndex == m_KeyframesDict.Count - 1));

                TimeSpan oldDuration = this.Duration;


                var element = this.m_KeyframesDict.ElementAt(iKeyFrameIndex);
                if (!bFirstOrLast)
                {
                    m_KeyframesDict.Remove(element.Key);
                }

                m_KeyframesDict[newKeyFrameTime] = element.Value;

                TimeSpan newDuration = this.Duration;

                if (oldDuration != newDuration)
                {
                    animationData.Duration = newDuration;
                }

                return true;
            }

            /// <summary>
            /// Resolves the index to a time and applies the same protection as the time form.
            /// </summary>
            public bool DeleteKeyFrame(int iKeyFrameIndex)
            {
                if(!GetKeyFrameData(iKeyFrameIndex, out TimeSpan time, out PropertyTrackValue propValue))
                    return false;

                return DeleteKeyFrame(time);
            }

            /// <summary>
            /// The keyframe at zero and the last keyframe cannot be removed, so a track keeps both
            /// its start and its end.
            /// </summary>
            public bool DeleteKeyFrame(TimeSpan keyframeTime)
            {
                if (0 == this.m_KeyframesDict.Keys.Count)
                    return false;

                if (keyframeTime == TimeSpan.Zero)
                    return false;

                if (keyframeTime == this.m_KeyframesDict.Keys.Last())
                    return false;


                return m_KeyframesDict.Remove(keyframeTime);
            }

            /// <summary>
            /// Adds a keyframe or overwrites the one at that time. There is no upper bound and the
            /// animation's Duration is not updated.
            /// </summary>
            public bool AddKeyFrame(TimeSpan keyframeTime, PropertyTrackValue propertyValue)
            {
                if (keyframeTime < TimeSpan.Zero)
                    return false;

                if (null == propertyValue)
                    return false;

                m_KeyframesDict[keyframeTime] = propertyValue;

                return true;
            }

            /// <summary>
            /// Moves the track's end to newDurationTime. Shrinking removes keys past the new end
            /// and puts the value of the earliest key at or after it there. For example, 0:A, 5:B,
            /// 10:C cut to 7 s gives 0:A, 5:B, 7:C. Growing appends the last value, and when the
            /// last two values are equal the old end is dropped. For example, 0:A, 5:B, 8:B grown
            /// to 10 s gives 0:A, 5:B, 10:B. Any exception returns false.
            /// </summary>
            public bool SetDuration(TimeSpan newDurationTime)
            {
                if (newDurationTime <= TimeSpan.Zero)
                    return false;

                if (0 == m_KeyframesDict.Count)
                    return false;

                try
                {
                    PropertyTrackValue propValue = m_KeyframesDict[m_KeyframesDict.Keys.Last()];


                    List<TimeSpan> toRemove = new List<TimeSpan>();

                    // Walks from the end backwards. The loop stops at the first key earlier than
                    // the new end, so propValue finishes as the value of the earliest key at or
                    // after it, or as the last value when none is.
                    foreach (TimeSpan time in m_KeyframesDict.Keys.Reverse())
                    {
                        if(newDurationTime > time)
                            break;

                        propValue = m_KeyframesDict[time];

                        if (time == newDurationTime)
                            continue;

                        if (time > newDurationTime)
                        {
                            toRemove.Add(time);
                        }
                    }

                    foreach(TimeSpan timeRem in toRemove)
                    {
                        m_KeyframesDict.Remove(timeRem);
                    }

                    // Nothing was removed, so the track grows or keeps its length. Merging equal
                    // trailing values keeps a held value as one segment instead of adding a
                    // keyframe at each extension.
                    if (0 == toRemove.Count)
                    {
                        if (m_KeyframesDict.Keys.Count >= 2)
                        {
                            int iIndex_0Based = m_KeyframesDict.Keys.Count - 1;
                            int iIndex_n1 = iIndex_0Based - 1;
                            if ((0 < iIndex_0Based) && (0 <= iIndex_n1))
                            {
                                var element_0 = this.m_KeyframesDict.ElementAt(iIndex_0Based);
                                var element__n1 = this.m_KeyframesDict.ElementAt(iIndex_n1);

                                PropertyTrackValue? propValue0 = element_0.Value;
                                PropertyTrackValue? propValue__n1 = element__n1.Value;

                                if ((null != propValue0) && (null != propValue__n1) && (propValue0.Equals(propValue__n1)))
                                {
                                    TimeSpan timelocal = this.m_KeyframesDict.ElementAt(iIndex_0Based).Key;
                                    m_KeyframesDict.Remove(timelocal);
                                }
                            }
                        }
                    }

                    // This writes the new end keyframe, or replaces it when a key already sits at
                    // that time.
                    m_KeyframesDict[newDurationTime] = propValue;

                    return true;
                }
                catch
                {
                }

                return false;
            }

            /// <summary>
            /// Evaluates the track at a time between zero and Duration. An exact keyframe time
            /// returns that stored value itself. Any other time interpolates between the keyframe
            /// before it and the one after it, using a ratio of elapsed time. The method of
            /// interpolating depends on the value type, with visibility checked first.
            /// </summary>
            public bool CalculatePropertyValue(TimeSpan time, out PropertyTrackValue? propValue)
            {
                propValue = null;

                if (time < TimeSpan.Zero)
                    return false;

                if (time > this.Duration)
                    return false;

                if (null == this.m_KeyframesDict)
                    return false;

                int iKeyFramesCount = this.m_KeyframesDict.Count;

                if (0 == iKeyFramesCount)
                    return false;




                int iPreviousIndex = -1;

                for (int iKeyFrameIndex = 0; iKeyFrameIndex < iKeyFramesCount; iKeyFrameIndex++)
                {
                    var element = this.m_KeyframesDict.ElementAt(iKeyFrameIndex);

                    if (element.Key == time)
                    {
                        propValue = element.Value;
                        return true;
                    }

                    // This frame is befor calculation time.
                    if (element.Key < time)
                    {
                        // Keys ascend, so this ends up as the last keyframe earlier than the
                        // requested time.
                        iPreviousIndex = iKeyFrameIndex;
                        continue;
                    }

                    // This frame is after calculation time.
                    if (time < element.Key)
                    {
                        break;
                    }


                    if (iKeyFrameIndex == iKeyFramesCount - 1)
                    {
                        propValue = element.Value;
                        return true;
                    }

                    if (0 == iKeyFrameIndex)
                    {
                        propValue = element.Value;
                        return true;
                    }

                    break;
                }



                // -1 means the time lies before the first keyframe, which is possible only when no
                // keyframe sits at zero. Evaluation then fails.
                if ((iPreviousIndex < 0) || (iPreviousIndex >= iKeyFramesCount - 1))
                    return false;

                int iNextIndex = (iPreviousIndex + 1);
                if ((iNextIndex > iKeyFramesCount - 1))
                    return false;



                PropertyTrackValue? propValuePrev = this.m_KeyframesDict.ElementAt(iPreviousIndex).Value;
                PropertyTrackValue? propValueNext = this.m_KeyframesDict.ElementAt(iNextIndex).Value;

                // If only one neighbour holds a value, a clone of it is returned. The time plays
                // no part in that case.
                if (null == propValuePrev && null == propValueNext)
                    return false;
                if (null == propValuePrev)
                {
                    propValue = propValueNext.Clone();
                    return true;
                }
                if (null == propValueNext)
                {
                    propValue = propValuePrev.Clone();
                    return true;
                }

                // Neighbours of different types cannot be blended, so evaluation fails.
                if (propValuePrev.ValueType != propValueNext.ValueType)
                    return false;

                // Equal neighbours give a clone of the earlier one with no arithmetic.
                if (propValuePrev.Equals(propValueNext))
                {
                    propValue = propValuePrev.Clone();
                    return true;
                }



                double rPreviousTimeSeconds = this.m_KeyframesDict.ElementAt(iPreviousIndex).Key.TotalSeconds;
                double rNextTimeSeconds = this.m_KeyframesDict.ElementAt(iNextIndex).Key.TotalSeconds;

                double rSeconds = time.TotalSeconds;

                // Share of the segment already passed. For example, previous 2 s, next 6 s and
                // time 3 s give (3 - 2) / (6 - 2) = 0.25.
                double rRatio = (rSeconds - rPreviousTimeSeconds) / (rNextTimeSeconds - rPreviousTimeSeconds);
                

                // Visibility is a step, not a fade. It holds the earlier value across the segment
                // and switches only when FGE reports the ratio at 1.0.
                if (AnimationUtils.IsVisibilityProperty(this.ObjectPropertyID))
                {
                    PropertyTrackValue_Double? trackValue_1 = propValuePrev as PropertyTrackValue_Double;
                    PropertyTrackValue_Double? trackValue_2 = propValueNext as PropertyTrackValue_Double;
                    if ((null == propValuePrev) || (null == propValueNext))
                        return false;

                    double rValue_1 = trackValue_1.Value;
                    double rValue_2 = trackValue_2.Value;
                    double rValue_Next = Calculate_Double_Step(rValue_1, rValue_2, rRatio);

                    propValue = new PropertyTrackValue_Double(rValue_Next);
                    return true;
                }


                // Linear blend, so 10 to 20 at ratio 0.25 gives 12.5. Values equal within the
                // point tolerance return the earlier value unchanged.
                if (PropertyTrackValue.eValuetype.Double == propValuePrev.ValueType)
                {
                    PropertyTrackValue_Double? trackValue_1 = propValuePrev as PropertyTrackValue_Double;
                    PropertyTrackValue_Double? trackValue_2 = propValueNext as PropertyTrackValue_Double;
                    if ((null == propValuePrev) || (null == propValueNext))
                        return false;

                    double rValue_1 = trackValue_1.Value;
                    double rValue_2 = trackValue_2.Value;
                    double rValue_Next = Calculate_Double(rValue_1, rValue_2, rRatio);

                    propValue = new PropertyTrackValue_Double(rValue_Next);
                    return true;
                }


                // Booleans also step. They keep the earlier value until the ratio reaches 1.0.
                if (PropertyTrackValue.eValuetype.Bool == propValuePrev.ValueType)
                {
                    PropertyTrackValue_Bool? trackValue_1 = propValuePrev as PropertyTrackValue_Bool;
                    PropertyTrackValue_Bool? trackValue_2 = propValueNext as PropertyTrackValue_Bool;
                    if ((null == trackValue_1) || (null == trackValue_2))
                        return false;


                    bool bValue_1 = trackValue_1.Value;
                    bool bValue_2 = trackValue_2.Value;
                    bool bValue_Next = Calculate_Bool(bValue_1, bValue_2, rRatio);

                    propValue = new PropertyTrackValue_Bool(bValue_Next);
                    return true;
                }


                // Each ARGB channel is blended separately and converted with Convert.ToInt32,
                // which rounds to nearest with halves to even. For example, red 0 to 255 at ratio
                // 0.5 gives 127.5, which becomes 128. Channels are then clamped to 0..255 as
                // Color.FromArgb requires.
                if (PropertyTrackValue.eValuetype.System_Drawing_Color == propValuePrev.ValueType)
                {
                    PropertyTrackValue_Color? trackValue_1 = propValuePrev as PropertyTrackValue_Color;
                    PropertyTrackValue_Color? trackValue_2 = propValueNext as PropertyTrackValue_Color;
                    if ((null == trackValue_1) || (null == trackValue_2))
                        return false;

                    System.Drawing.Color cl_1 = trackValue_1.Value;
                    int a1 = cl_1.A;
                    int r1 = cl_1.R;
                    int g1 = cl_1.G;
                    int b1 = cl_1.B;

                    System.Drawing.Color cl_2 = trackValue_2.Value;
                    int a2 = cl_2.A;
                    int r2 = cl_2.R;
                    int g2 = cl_2.G;
                    int b2 = cl_2.B;

                    int aNext = a1 + Convert.ToInt32(rRatio * (a2 - a1));
                    int rNext = r1 + Convert.ToInt32(rRatio * (r2 - r1));
                    int gNext = g1 + Convert.ToInt32(rRatio * (g2 - g1));
                    int bNext = b1 + Convert.ToInt32(rRatio * (b2 - b1));

                    if (aNext < 0)
                        aNext = 0;
                    if (aNext > 255)
                        aNext = 255;


                    if (rNext < 0)
                        rNext = 0;
                    if (rNext > 255)
                        rNext = 255;


                    if (gNext < 0)
                        gNext = 0;
                    if (gNext > 255)
                        gNext = 255;


                    if (bNext < 0)
                        bNext = 0;
                    if (bNext > 255)
                        bNext = 255;


                    System.Drawing.Color clNext = System.Drawing.Color.FromArgb(aNext, rNext, gNext, bNext);

                    propValue = new PropertyTrackValue_Color(clNext);
                    return true;
                }

                // Eye and target are blended as vectors from the origin. The up vector is blended
                // per component and scale or angle linearly. The projection mode is taken from the
                // earlier keyframe.
                if (PropertyTrackValue.eValuetype.CameraPosition == propValuePrev.ValueType)
                {
                    PropertyTrackValue_CameraPos? trackValue_1 = propValuePrev as PropertyTrackValue_CameraPos;
                    PropertyTrackValue_CameraPos? trackValue_2 = propValueNext as PropertyTrackValue_CameraPos;
                    if ((null == trackValue_1) || (null == trackValue_2))
                        return false;


                    CameraPositionValue posVal_1 = trackValue_1.CameraPostion;
                    CameraPositionValue posVal_2 = trackValue_2.CameraPostion;
                    if ((null == posVal_1) || (null == posVal_2))
                        return false;

                    Vector3d v_EyePoint = posVal_1.EyePoint - new Point3d();
                    Vector3d EyePoint_1 = posVal_2.EyePoint - new Point3d();
                    Vector3d EyePoint_Next = Calculate_Vector3d(v_EyePoint, EyePoint_1, rRatio);
                    Point3d pnt_EyePoint_Next = new Point3d() + EyePoint_Next;


                    Vector3d v_TargetPoint = posVal_1.TargetPoint - new Point3d();
                    Vector3d TargetPoint_1 = posVal_2.TargetPoint - new Point3d();
                    Vector3d TargetPoint_Next = Calculate_Vector3d(v_TargetPoint, TargetPoint_1, rRatio);
                    Point3d pnt_TargetPoint_Next = new Point3d() + TargetPoint_Next;

                    Vector3d UpDirection_Next = Calculate_Vector3d(posVal_1.UpDirection, posVal_2.UpDirection, rRatio);

                    double rScaleOrAngle_Next = Calculate_Double(posVal_1.ScaleOrAngle, posVal_2.ScaleOrAngle, rRatio);



                    // The blended up vector may no longer be perpendicular to the view. Crossing
                    // the view direction with it, then crossing back, gives an up vector
                    // perpendicular to the view direction in the same plane.
                    Vector3d v1 = (pnt_TargetPoint_Next - pnt_EyePoint_Next).Normal;
                    Vector3d v2 = v1.CrossProduct(UpDirection_Next);
                    UpDirection_Next = v2.CrossProduct(v1);


                    CameraPositionValue cameraPosNext = new CameraPositionValue(
                        pnt_EyePoint_Next,
                        pnt_TargetPoint_Next,
                        UpDirection_Next,
                        posVal_1.Perspective,
                        rScaleOrAngle_Next);

                    propValue = new PropertyTrackValue_CameraPos(cameraPosNext);
                    return true;
                }



                // Only the origin is blended, and the axes are kept from the earlier keyframe, so
                // a segment moves the object without turning it. For example, origins (0,0,0) and
                // (10,0,0) at ratio 0.3 give origin (3,0,0) with the first matrix's axes.
                if (PropertyTrackValue.eValuetype.Matrix3d == propValuePrev.ValueType)
                {
                    PropertyTrackValue_Matrix3d? trackValue_1 = propValuePrev as PropertyTrackValue_Matrix3d;
                    PropertyTrackValue_Matrix3d? trackValue_2 = propValueNext as PropertyTrackValue_Matrix3d;
                    if ((null == trackValue_1) || (null == trackValue_2))
                        return false;


                    Matrix3d matrix1 = trackValue_1.Value;
                    Matrix3d matrix2 = trackValue_2.Value;

                    Point3d p1 = new Point3d();
                    Vector3d x1 = new Vector3d(), y1 = new Vector3d(), z1 = new Vector3d();
                    Point3d p2 = new Point3d();
                    Vector3d x2 = new Vector3d(), y2 = new Vector3d(), z2 = new Vector3d();
                    matrix1.GetCoordinateSystem(ref p1, ref x1, ref y1, ref z1);
                    matrix2.GetCoordinateSystem(ref p2, ref x2, ref y2, ref z2);

                    Point3d pNext = Calculate_Point3d(p1, p2, rRatio);

                    Matrix3d matrixNext = Matrix3d.SetCoordinateSystem(pNext, x1, y1, z1);

                    propValue = new PropertyTrackValue_Matrix3d(matrixNext);
                    return true;
                }



                // The angle runs from zero at the earlier keyframe to the later keyframe's angle,
                // or zero when it has NoRotate. Axis and base matrix come from the later keyframe.
                // For example, a later angle of 90 at ratio 0.5 gives 45, with the earlier
                // keyframe's value not read.
                if (PropertyTrackValue.eValuetype.Rotation == propValuePrev.ValueType)
                {
                    PropertyTrackValue_Rotation? trackValue_2 = propValueNext as PropertyTrackValue_Rotation;
                    if (null == trackValue_2)
                        return false;

                    RotationValue rotation_2 = trackValue_2.Value;
                    if (null == rotation_2)
                        return false;

                    double rAngle1 = 0.0d;

                    double rAngle2 = 0.0d;
                    if (!rotation_2.NoRotate)
                        rAngle2 = rotation_2.Angle;

                    double rAngle = Calculate_Double(rAngle1, rAngle2, rRatio);



                    RotationValue rotation = new RotationValue(
                        rotation_2.Axis_ObjCS, rAngle, rotation_2.ObjTfmMatrix_WithoutRotate);


                    propValue = new PropertyTrackValue_Rotation(rotation);
                    return true;
                }



                // Any other value type is logged and fails evaluation.
                Logger.LogError("There is no animation calculation algorithm for {0} value type.\n", propValuePrev.ValueType.ToString());
                return false;
            }
            #endregion

            #region Write Read
            /// <summary>
            /// Version 1.0 layout: the ID, the display name, the ignore flag, the keyframe count,
            /// then per keyframe its time, a null flag, and for non-null values the value type
            /// followed by the value's own data. Values of type Undef are written as null.
            /// </summary>
            public hresult write(McStream stream)
            {
                if (!stream.PutVersion(1, 0))
                    return Defs.E_FAILED;

                if (null == m_ObjPropID)
                    return Defs.E_FAILED;

                hresult hr = m_ObjPropID.write(stream);
                if (hr.IsFailure())
                    return hr;

                if (!stream.PutString(m_strDisplayName))
                    return Defs.E_FAILED;

                if (!stream.PutBool(m_bIgnore))
                    return Defs.E_FAILED;


                if (!stream.PutInt(this.m_KeyframesDict.Keys.Count))
                    return Defs.E_FAILED;

                foreach (TimeSpan spanKey in this.m_KeyframesDict.Keys)
                {
                    if (!stream.PutTimeSpan(spanKey))
                        return Defs.E_FAILED;

                    bool bNull = true;
                    PropertyTrackValue? propValue = this.m_KeyframesDict[spanKey];
                    if (null != propValue)
                    {
                        if (propValue.ValueType != PropertyTrackValue.eValuetype.Undef)
                            bNull = false;
                    }


                    if (!stream.PutBool(bNull))
                        return Defs.E_FAILED;


                    if (!bNull)
                    {
                        if (!stream.PutEnumerable(propValue.ValueType))
                            return Defs.E_FAILED;

                        hr = propValue.write(stream);
                        if (hr.IsFailure())
                            return hr;
                    }
                }


                if (!stream.WriteVersionBlockEnd())
                    return Defs.E_FAILED;

                return Defs.Mc_OK;
            }

            /// <summary>
            /// Keyframes flagged null are read but not stored, so the track after reading may hold
            /// fewer keys than the count written. Their times are not restored.
            /// </summary>
            private hresult read(McStream stream)
            {
                this.m_ObjPropID = null;
                this.m_strDisplayName = string.Empty;
                this.m_KeyframesDict.Clear();

                if (stream is null)
                    return Defs.E_FAILED;

                short wMajorVer = 0;
                short wMinorVer = 0;
                if (!stream.ReadVersionBlockStart(out wMajorVer, out wMinorVer))
                    return Defs.E_FAILED;

                if (wMajorVer != 1)
                    return Defs.E_NOTIMPL;

                hresult hr = AnimationCore.ObjectPropertyID.CreateInstance(stream, out this.m_ObjPropID);
                if (hr.IsFailure())
                    return hr;

                if (!stream.GetString(ref this.m_strDisplayName))
                    return Defs.E_FAILED;

                if (!stream.GetBool(out this.m_bIgnore))
                    return Defs.E_FAILED;


                if (!stream.GetInt(out int iCount))
                    return Defs.E_FAILED;

                for (int iKeyFrameIndex = 0; iKeyFrameIndex < iCount; iKeyFrameIndex++)
                {
                    TimeSpan key;
                    if (!stream.GetTimeSpan(out key))
                        return Defs.E_FAILED;

                    if (!stream.GetBool(out bool bNull))
                        return Defs.E_FAILED;


                    if (!bNull)
                    {
                        PropertyTrackValue.eValuetype valueType = PropertyTrackValue.eValuetype.Undef;
                        if (!stream.GetEnumerable(out valueType))
                            return Defs.E_FAILED;

                        // The value type read just before it selects which PropertyTrackValue
                        // subtype parses the following data.
                        hr = PropertyTrackValue.CreateInstance(valueType, stream, out var propValue);
                        if (Defs.Mc_OK != hr)
                            return hr;

                        if (null != propValue)
                        {
                            this.m_KeyframesDict[key] = propValue;
                        }
                    }
                }


                if (!stream.ReadVersionBlockEnd())
                    return Defs.E_FAILED;

                return Defs.Mc_OK;
            }

            /// <summary>
            /// Rejects a null ID or value, an empty display name, and a non-positive duration. The
            /// constructor itself checks none of these.
            /// </summary>
            public static PropertyTrack? CreateInstance(ObjectPropertyID objPropID, string strPropDisplayName, TimeSpan duration, PropertyTrackValue propertyValue_Start, PropertyTrackValue propertyValue_End)
            {
                if (null == objPropID)
                    return null;

                if (string.IsNullOrEmpty(strPropDisplayName))
                    return null;

                if (duration <= TimeSpan.Zero)
                    return null;

                if (null == propertyValue_Start)
                    return null;

                if (null == propertyValue_End)
                    return null;

                return new PropertyTrack(objPropID, strPropDisplayName, duration, propertyValue_Start, propertyValue_End);
            }

            /// <summary>
            /// The constructed track's ID and keyframes are discarded by read, which clears them
            /// before loading, so only the stream's contents remain.
            /// </summary>
            public static hresult CreateInstance(McStream stream, out PropertyTrack? propTrack)
            {
                propTrack = null;

                if (stream is null)
                    return Defs.E_FAILED;

                propTrack = new PropertyTrack(null, string.Empty, TimeSpan.FromSeconds(1.0d), null, null);
                hresult hr = propTrack.read(stream);
                if (hr.IsFailure())
                    return hr;

                return Defs.Mc_OK;
            }
            #endregion

            #region Calculation
            /// <summary>
            /// Neighbours equal within the point tolerance return the earlier value, so a nearly
            /// constant value does not drift.
            /// </summary>
            private static double Calculate_Double(double rPrevValue, double rNextValue, double ratio)
            {
                if (Pelvira.Util.FEQ(rPrevValue, rNextValue, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
                    return rPrevValue;

                return rPrevValue + ratio * (rNextValue - rPrevValue);
            }

            /// <summary>
            /// A step used for visibility: it returns the later value only once the ratio reaches
            /// 1.0.
            /// </summary>
            private static double Calculate_Double_Step(double rPrevValue, double rNextValue, double ratio)
            {
                if (Pelvira.Util.FGE(ratio, 1.0d))
                    return rNextValue;

                return rPrevValue;
            }

            /// <summary>
            /// Same step rule as Calculate_Double_Step, for booleans.
            /// </summary>
            private static bool Calculate_Bool(bool bPrevValue, bool bNextValue, double ratio)
            {
                if (Pelvira.Util.FGE(ratio, 1.0d))
                    return bNextValue;

                return bPrevValue;
            }

            /// <summary>
            /// Points equal within tolerance return the earlier point. Otherwise the point moves
            /// linearly, so (0,0,0) to (10,0,0) at 0.3 gives (3,0,0).
            /// </summary>
            private static Point3d Calculate_Point3d(Point3d prevPnt, Point3d nextPnt, double ratio)
            {
                if (prevPnt.IsEqualTo(nextPnt, Pelvira.Mc3D.Service.Tol3d))
                    return prevPnt;

                return prevPnt + ratio * (nextPnt - prevPnt);
            }

            /// <summary>
            /// Each component goes through Calculate_Double, so each one snaps to the earlier value
            /// independently when its two inputs are equal within tolerance.
            /// </summary>
            private static Vector3d Calculate_Vector3d(Vector3d prevVec, Vector3d nextVec, double ratio)
            {
                Vector3d res = new Vector3d
                {
                    X = Calculate_Double(prevVec.X, nextVec.X, ratio),
                    Y = Calculate_Double(prevVec.Y, nextVec.Y, ratio),
                    Z = Calculate_Double(prevVec.Z, nextVec.Z, ratio),
                };

                return res;
            }

            #endregion
        }
        #endregion
    }
}
