/*
 * Holds one animatable property of an object: the owner wrapper plus an ObjectPropertyID, tied to
 * the property tracks of an AnimationData that the caller passes into each method rather than the
 * class storing it. Track lookups are keyed by the property ID alone, while selection state is
 * keyed by the owner's handle plus the ID. Values move between three places: the object's live
 * value (read and written through AnimationUtils by document ID), a default value from the owner's
 * DefValuesSource, and the value the track yields at a timeline position. The AssemblyScheme
 * translation and rotation properties are handled apart from the rest, through the owner's
 * absolute transformation matrix. Subclasses set DisplayName in their constructors and may
 * override IsSupported and GetHighlightObjectsIdSet.
 */
using PeldeNor.AnimationApp;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace PeldeNor.AnimationCore
{
    public abstract class AnimationObjectProperty
    {
        /// <summary>
        /// Owner wrapper; supplies the document ID, the object handle used for selection state, and
        /// the default-value source.
        /// </summary>
        private AnimationObjectWrap m_Owner;
        /// <summary>
        /// Identifies the property in every AnimationData call; the track, if any, is found by this
        /// ID alone.
        /// </summary>
        private ObjectPropertyID m_ObjPropID;
        /// <summary>
        /// Starts empty and stays empty unless a subclass constructor assigns it.
        /// </summary>
        private string m_strDisplayName = string.Empty;

        protected AnimationObjectProperty(AnimationObjectWrap animationObjOwner, ObjectPropertyID objPropID)
        {
            m_Owner = animationObjOwner;
            m_ObjPropID = objPropID;
        }

        public AnimationObjectWrap Owner
        {
            get { return m_Owner; }
        }

        public ObjectPropertyID ObjectPropertyID
        {
            get { return m_ObjPropID; }
        }

        /// <summary>
        /// Returns true here; when false, AddPropertyToAnimation refuses to create a track and logs
        /// an error.
        /// </summary>
        public virtual bool IsSupported
        {
            get { return true; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            protected set 
            {
                if (value != m_strDisplayName)
                {
                    m_strDisplayName = value;
                }
            }
        }

        /// <summary>
        /// Returns null when no AnimationData is given; otherwise whatever the data returns for
        /// this ID.
        /// </summary>
        public IPropertyTrackInfo GetPropTrackInfo(AnimationData animationData)
        {
            if (null == animationData)
            {
                return null;
            }

            return animationData.GetPropTrackInfo(m_ObjPropID);
        }

        /// <summary>
        /// A property counts as included when the AnimationData already has a track for this ID;
        /// null data means not included.
        /// </summary>
        public bool Get_IsIncludedInAnimation(AnimationData animationData)
        {
            if (null == animationData)
            {
                return false;
            }

            return animationData.IsPropertyTrackExist(m_ObjPropID);
        }

        /// <summary>
        /// Selection among included properties; always false for a property that has no track.
        /// </summary>
        public bool Get_Is_InclInAnim_Selected(AnimationData animationData)
        {
            if (!Get_IsIncludedInAnimation(animationData))
            {
                return false;
            }

            if (null == m_Owner
                || null == animationData)
            {
                return false;
            }

            return animationData.IsInclPropSelected(m_Owner.ObjectHandle, m_ObjPropID);
        }

        /// <summary>
        /// Does nothing unless the property has a track, so selection state is only stored for
        /// included properties.
        /// </summary>
        public void Set_Is_InclInAnim_Selected(AnimationData animationData, bool isSelected)
        {
            if (!Get_IsIncludedInAnimation(animationData))
            {
                return;
            }

            if (null == m_Owner
                || null == animationData)
            {
                return;
            }

            animationData.Set_IsInclPropSelected(m_Owner.ObjectHandle, m_ObjPropID, isSelected);
        }

        /// <summary>
        /// Mirror of the included case: only a property without a track can be selected in the
        /// not-included set.
        /// </summary>
        public bool Get_Is_NotInclInAnim_Selected(AnimationData animationData)
        {
            if (Get_IsIncludedInAnimation(animationData))
            {
                return false;
            }

            if (null == m_Owner
                || null == animationData)
            {
                return false;
            }

            return animationData.IsNotInclPropSelected(m_Owner.ObjectHandle, m_ObjPropID);
        }

        /// <summary>
        /// Ignored when the property already has a track, keeping the included and not-included
        /// selections apart.
        /// </summary>
        public void Set_Is_NotInclInAnim_Selected(AnimationData animationData, bool isSelected)
        {
            if (Get_IsIncludedInAnimation(animationData))
            {
                return;
            }

            if (null == m_Owner
                || null == animationData)
            {
                return;
            }

            animationData.Set_IsNotInclPropSelected(m_Owner.ObjectHandle, m_ObjPropID, isSelected);
        }

        public bool Get_IgnoreInAnimation(AnimationData animationData)
        {
            if (null == animationData)
            {
                return false;
            }

            return animationData.Get_Ignore_PropertyTrack(m_ObjPropID);
        }

        /// <summary>
        /// Marks the track as ignored or active, then pushes the matching value onto the object so
        /// the scene reflects the change at once.
        /// </summary>
        public void Set_IgnoreInAnimation(AnimationData animationData, bool bIgnore)
        {
            if (null == animationData)
            {
                return;
            }

            // The object is only updated when the AnimationData reports that the flag was applied.
            if (animationData.Set_Ignore_PropertyTrack(m_ObjPropID, bIgnore))
            {
                if (null != m_ObjPropID
                    && (AnimationUtils.PropSysName_AssemblyScheme_Translation == m_ObjPropID.PropertySystemName
                        || AnimationUtils.PropSysName_AssemblyScheme_Rotation == m_ObjPropID.PropertySystemName))
                {
                    // Если это property одного из свойств AssemblyScheme (положение/поворот объекта), 
                    //  то нужно обновить абсолютную матрицу трансформации объекта.

                    McEntityWrap entityWrap = m_Owner as McEntityWrap;
                    // Only an McEntityWrap owner can rebuild the matrix; any other owner logs and
                    // stops without touching the object.
                    if (null == entityWrap)
                    {
                        Logger.LogError("Can't update transformation matrix. McEntityWrap owner is null.");
                        return;
                    }

                    // The whole matrix is recomputed from the animation data, so the ignore flag
                    // takes effect for translation and rotation together; no single value is
                    // written.
                    entityWrap.UpdateObjectAbsTfmMatrix(animationData);
                    return;
                }

                // Ignoring restores the default value; un-ignoring writes the track's value at the
                // current player position.
                if (bIgnore)
                {
                    object defPropValue;
                    if (GetDefaultValue(out defPropValue))
                    {
                        SetValue_ToOwnerObject(defPropValue);
                    }
                }
                else
                {
                    object propValue;
                    if (GetValue_FromAnimationData(animationData, out propValue))
                    {
                        SetValue_ToOwnerObject(propValue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without highlighting when the subclass supplies no IDs (the base returns
        /// null) or an empty set.
        /// </summary>
        public bool HighlightOwnerObject(bool bHighlight)
        {
            HashSet<McObjectId> objIDSet = GetHighlightObjectsIdSet();
            if (null == objIDSet)
            {
                return false;
            }
            
            if (objIDSet.Count == 0)
            {
                return false;
            }

            if (bHighlight)
            {
                return AnimationUtils.HighlightObjects(objIDSet);
            }
            else
            {
                return AnimationUtils.ClearHighlightObjects(objIDSet);
            }
        }

        /// <summary>
        /// Base has nothing to highlight; subclasses that resolve their owner object override this.
        /// </summary>
        protected virtual HashSet<McObjectId> GetHighlightObjectsIdSet()
        {
            return null;
        }

        /// <summary>
        /// Reads the live value from the document; null when there is no owner or the read fails.
        /// </summary>
        public object GetValue_FromOwnerObject()
        {
            object propertyValue;
            if (null != Owner
                && AnimationUtils.GetPropertyValue(Owner.DocumentID, ObjectPropertyID, out propertyValue))
            {
                return propertyValue;
            }

            return null;
        }

        /// <summary>
        /// Fails with a logged error when the owner or its default-value source is missing;
        /// defPropValue is null on any failure.
        /// </summary>
        public bool GetDefaultValue(out object defPropValue)
        {
            defPropValue = null;

            if (null == m_Owner
                || null == m_Owner.DefValuesSource)
            {
                Logger.LogError("Can't get default value souce. Owner or DefValueSource is null.");
                return false;
            }

            return m_Owner.DefValuesSource.Get_DefPropValue(m_ObjPropID, out defPropValue);
        }

        /// <summary>
        /// Writes the value through AnimationUtils, passing true as its final argument; false when
        /// there is no owner.
        /// </summary>
        public bool SetValue_ToOwnerObject(object propertyValue)
        {
            if (null == Owner)
            {
                return false;
            }

            return AnimationUtils.SetPropertyValue(Owner.DocumentID, ObjectPropertyID, propertyValue, true);
        }

        /// <summary>
        /// Evaluates the track at the AnimationData's current player position.
        /// </summary>
        public bool GetValue_FromAnimationData(AnimationData animationData, out object propValue)
        {
            propValue = null;

            if (null == animationData)
            {
                return false;
            }

            return GetValue_FromAnimationData(animationData, animationData.PlayerPosition, out propValue);
        }

        /// <summary>
        /// Fails when the track cannot be evaluated at that position or yields a null value, so a
        /// true result always carries a non-null value.
        /// </summary>
        public bool GetValue_FromAnimationData(AnimationData animationData, TimeSpan timelinePosition, out object propValue)
        {
            propValue = null;

            if (null == animationData)
            {
                return false;
            }

            PropertyTrackValue propTrackValue;
            if (!animationData.CalculatePropertyValue(ObjectPropertyID, timelinePosition,
                                                      out propTrackValue))
            {
                return false;
            }

            propValue = propTrackValue.GetValue();
            if (null == propValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a track whose start and end hold the same value, so creating it does not move the
        /// object.
        /// </summary>
        public bool AddPropertyToAnimation(AnimationData animationData)
        {
            if (null == animationData)
            {
                return false;
            }

            PropertyTrackValue propValue_Start = null;
            // For translation and rotation, the start value is the object's absolute matrix
            // without animation applied; translation stores the matrix itself, rotation stores a
            // RotationValue built from it.
            if (null != m_ObjPropID
                && (AnimationUtils.PropSysName_AssemblyScheme_Translation == m_ObjPropID.PropertySystemName
                    || AnimationUtils.PropSysName_AssemblyScheme_Rotation == m_ObjPropID.PropertySystemName))
            {
                // Для свойства AssemblyScheme (положение/поворот объекта) в качестве начального значения
                //  будем формировать матрицу трансформации объекта без анимации, т.е. без компенсации.
                //  Это нужно для того, чтобы объект не "наскочил" на указанную позицию при начале проигрывания.

                if (null == m_Owner
                    || null == m_Owner.DefValuesSource)
                {
                    // A missing owner or source aborts here, unlike the matrix lookup below, whose
                    // failure leaves the start value null.
                    Logger.LogError("Can't get default value souce. Owner or DefValueSource is null.");
                    return false;
                }

                Matrix3d matrix;
                if (m_Owner.DefValuesSource.Get_AbsTfmMatrix_WithoutChanges(m_Owner.ObjectHandle, out matrix))
                {
                    if (AnimationUtils.PropSysName_AssemblyScheme_Translation == m_ObjPropID.PropertySystemName)
                    {
                        propValue_Start = new PropertyTrackValue_Matrix3d(matrix);
                    }
                    else if (AnimationUtils.PropSysName_AssemblyScheme_Rotation == m_ObjPropID.PropertySystemName)
                    {
                        propValue_Start = new PropertyTrackValue_Rotation(new RotationValue(matrix));
                    }
                }
            }
            else
            {
                // Other properties start from the owner's default value; if none is available the
                // start stays null.
                object propertyValue;
                if (GetDefaultValue(out propertyValue))
                {
                    propValue_Start = PropertyTrackValue.CreateInstance(propertyValue);
                }
            }
            
            // A null start here makes the overload below fall back to the object's current value
            // for both ends.
            return AddPropertyToAnimation(animationData, propValue_Start, propValue_Start);
        }

        /// <summary>
        /// Creates the track with the given start and end values, substituting the object's current
        /// value for either one that is null.
        /// </summary>
        public bool AddPropertyToAnimation(AnimationData animationData,
            PropertyTrackValue propValue_Start, PropertyTrackValue propValue_End)
        {
            try
            {
                if (null == animationData)
                {
                    return false;
                }

                if (!IsSupported)
                {
                    Logger.LogError("AnimationObjectProperty.AddPropertyToAnimation() error! Property is not supported: " + DisplayName);
                    return false;
                }

                // Adding twice is not an error: an existing track counts as success and is left
                // untouched.
                if (Get_IsIncludedInAnimation(animationData))
                {
                    // Свойство уже добавлено.
                    return true;
                }

                if (null == ObjectPropertyID)
                {
                    return false;
                }

                PropertyTrackValue start_Value = propValue_Start;
                if (null == start_Value)
                {
                    // Fallback when no start value was given; fails if the object's current value
                    // cannot be read or wrapped.
                    start_Value = PropertyTrackValue.CreateInstance(GetValue_FromOwnerObject());
                    if (null == start_Value)
                    {
                        return false;
                    }
                }

                PropertyTrackValue end_Value = propValue_End;
                if (null == end_Value)
                {
                    end_Value = PropertyTrackValue.CreateInstance(GetValue_FromOwnerObject());
                    if (null == end_Value)
                    {
                        return false;
                    }
                }

                string ownerDisplayName = string.Empty;
                if (null != Owner)
                {
                    ownerDisplayName = Owner.DisplayName;
                }

                // Guards against an owner whose DisplayName is null; the track always gets a
                // non-null owner name.
                if (null == ownerDisplayName)
                {
                    ownerDisplayName = string.Empty;
                }

                // The track records the owner's handle and both display names next to the start
                // and end values.
                return animationData.CreatePropertyTrack(m_ObjPropID, Owner.ObjectHandle, ownerDisplayName, DisplayName,
                    start_Value, end_Value);
            }
            catch
            {
                // Any exception in the steps above ends in a false result.
                StringBuilder err = new StringBuilder();
                err.Append("AnimationObjectProperty.AddPropertyToAnimation() exception. Property system name: \"");
                err.Append(ObjectPropertyID.PropertySystemName);
                err.Append("\".");
            }

            return false;
        }

        /// <summary>
        /// Removes the track and, when asked, puts the object back to its default state.
        /// </summary>
        public bool RemovePropertyFromAnimation(AnimationData animationData, bool bSetDefPropValueToObject)
        {
            if (null == animationData)
            {
                return false;
            }

            // Removing a property that has no track is treated as success.
            if (!Get_IsIncludedInAnimation(animationData))
            {
                // Свойства нет в анимации, возвращаем успешное состояние.
                return true;
            }

            if (null == ObjectPropertyID)
            {
                return false;
            }

            if (!animationData.RemovePropertyTrack(m_ObjPropID))
            {
                return false;
            }

            // Without this flag the object keeps whatever value the animation last gave it.
            if (bSetDefPropValueToObject)
            {
                object defPropValue;

                if (null != m_ObjPropID
                    && (AnimationUtils.PropSysName_AssemblyScheme_Translation == m_ObjPropID.PropertySystemName
                        || AnimationUtils.PropSysName_AssemblyScheme_Rotation == m_ObjPropID.PropertySystemName))
                {
                    // Если это property одного из свойств AssemblyScheme (положение/поворот объекта), 
                    //  то нужно обновить абсолютную матрицу трансформации объекта,
                    //  чтобы вернуть объект в его исходное положение.

                    McEntityWrap entityWrap = m_Owner as McEntityWrap;
                    // Rebuilding the matrix needs an McEntityWrap owner; any other owner is
                    // reported as failure even though the track is already gone.
                    if (null == entityWrap)
                    {
                        Logger.LogError("Can't update transformation matrix. McEntityWrap owner is null.");
                        return false;
                    }

                    // The matrix is rebuilt from animation data that no longer holds this track.
                    return entityWrap.UpdateObjectAbsTfmMatrix(animationData);
                }

                // Both steps must succeed; a missing default value leaves the object unchanged and
                // returns false.
                return (GetDefaultValue(out defPropValue)
                    && SetValue_ToOwnerObject(defPropValue));
            }

            return true;
        }

        /// <summary>
        /// Moves a key frame, chosen by index, of this property's track to a new time.
        /// </summary>
        public bool SetKeyFrameTime(AnimationData animationData, int iKeyFrameIndex, TimeSpan newKeyFrameTime)
        {
            if (null == animationData)
            {
                return false;
            }

            return animationData.SetKeyFrameTime(ObjectPropertyID, iKeyFrameIndex, newKeyFrameTime);
        }

        /// <summary>
        /// Writes a key frame at the current player position, wrapping the raw value in a
        /// PropertyTrackValue first.
        /// </summary>
        public bool SetKeyFrameValue(AnimationData animationData, object propValue, bool bSelectKeyFrame)
        {
            if (null == animationData)
            {
                return false;
            }

            if (null == Owner)
            {
                return false;
            }

            if (null == ObjectPropertyID)
            {
                return false;
            }

            if (null == propValue)
            {
                return false;
            }

            PropertyTrackValue propTrackValue = PropertyTrackValue.CreateInstance(propValue);
            if (null == propTrackValue)
            {
                return false;
            }

            // The position is read once so the write and the index lookup below refer to the same
            // time.
            TimeSpan timelinePosition = animationData.PlayerPosition;
            if (!animationData.SetKeyFrameValue(ObjectPropertyID, timelinePosition, propTrackValue))
            {
                return false;
            }

            // Selection finds the key frame's index at that position and selects it only if it is
            // not already selected; a lookup failure returns false although the value was written.
            if (bSelectKeyFrame)
            {
                IPropertyTrackInfo propTrackInfo = animationData.GetPropTrackInfo(ObjectPropertyID);
                if (null == propTrackInfo)
                {
                    return false;
                }

                int iKeyFrameIndex;
                if (!propTrackInfo.GetKeyFrameIndex(timelinePosition, out iKeyFrameIndex))
                {
                    return false;
                }

                if (!animationData.Is_KeyFrame_Selected(Owner.ObjectHandle, ObjectPropertyID,
                                                         iKeyFrameIndex))
                {
                    animationData.Set_Is_KeyFrame_Selected(Owner.ObjectHandle, ObjectPropertyID,
                                                           iKeyFrameIndex, true);
                }
            }
            
            return true;
        }

        /// <summary>
        /// Sets the value of an existing key frame chosen by index; unlike the overload above, it
        /// does not use the player position and does not select.
        /// </summary>
        public bool SetKeyFrameValue(AnimationData animationData, int iKeyFrameIndex, PropertyTrackValue propertyValue)
        {
            if (null == animationData)
            {
                return false;
            }

            if (null == Owner)
            {
                return false;
            }

            if (null == ObjectPropertyID)
            {
                return false;
            }

            if (null == propertyValue)
            {
                return false;
            }

            return animationData.SetKeyFrameValue(ObjectPropertyID, iKeyFrameIndex, propertyValue);
        }
    }
}
