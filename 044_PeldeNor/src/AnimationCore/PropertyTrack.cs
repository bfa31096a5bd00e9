/*
 * Keeps the keyframes of one animated property as a time-sorted map from TimeSpan to
 * PropertyTrackValue, and computes the property's value at any time between them. The argument
 * factory seeds a track with a key at zero and a key at its duration. Duration is always the last
 * key time. The SetKeyFrameValue overload that takes a time, and SetKeyFrameTime, pass a changed
 * length to the AnimationData they are given. CalculatePropertyValue finds the two keys around a
 * time and blends them by value type: double, colour, camera position, matrix origin or rotation
 * angle. write and read save the identity, flags and keyframes to an McStream inside a version 1.0
 * block, and the stream CreateInstance builds an empty track and fills it through read.
 */
using PeldeNor.AnimationApp;
using Pelvira;
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Instances come only from the two CreateInstance factories because the constructor is
    /// private. The argument factory rejects missing inputs, so a track built there always starts
    /// with two non-null keyframes.
    /// </summary>
    public class PropertyTrack
    {
        #region Members
        /// <summary>
        /// Result that read returns when the stream's major version is not 1, as opposed to the
        /// E_FAIL used for other stream errors.
        /// </summary>
        private static readonly hresult BadClassDataResult = unchecked((hresult)(-2147173872));

        /// <summary>
        /// Identity of the animated property. write refuses to run while it is null, and read fills
        /// it from the stream.
        /// </summary>
        private PropertyID m_PropertyID = null;
        /// <summary>
        /// Flag kept and serialised with the track. Nothing in this class reads it when computing
        /// or editing values.
        /// </summary>
        private bool m_bIgnore = false;
        /// <summary>
        /// Name shown for the track. The argument factory refuses null or empty names, while read
        /// accepts whatever string the stream holds.
        /// </summary>
        private string m_strDisplayName = string.Empty;
        /// <summary>
        /// Keys iterate in ascending time, so the first entry is the earliest key and Keys.Last()
        /// is the track end. Values may be null: read stores null for keys written without a value,
        /// and the setters accept null.
        /// </summary>
        private SortedDictionary<TimeSpan, PropertyTrackValue> m_KeyframesDict = new SortedDictionary<TimeSpan, PropertyTrackValue>();
        #endregion // Members

        #region Constructors
        /// <summary>
        /// Seeds the map with a start and an end key. With a zero duration both writes would land
        /// on the same key and the end value would replace the start, which the public factory
        /// prevents by requiring a positive duration.
        /// </summary>
        private PropertyTrack(PropertyID propertyID, string strDisplayName, TimeSpan duration, 
            PropertyTrackValue propertyValue_Start,
            PropertyTrackValue propertyValue_End)
        {
            m_PropertyID = propertyID;
            m_strDisplayName = strDisplayName;
            // Add the first and the last keyframes:
            m_KeyframesDict[TimeSpan.Zero] = propertyValue_Start;
            m_KeyframesDict[duration] = propertyValue_End;
        }
        #endregion // Constructors

        #region Public Owner Functions
        public PropertyID PropertyID
        {
            get
            {
                return m_PropertyID;
            }
        }

        public string DisplayName
        {
            get
            {
                return m_strDisplayName;
            }
        }

        public bool Ignore
        {
            get
            {
                return m_bIgnore;
            }
            set
            {
                // The value is only assigned when it differs. There is no change notification, so
                // the outcome is the same either way.
                if (value != m_bIgnore)
                {
                    m_bIgnore = value;
                }
            }
        }
        /// <summary>
        /// Track time duration:
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                // Keys are sorted ascending, so Last() is the largest time. Example: keys 0 s, 2 s
                // and 5 s give a duration of 5 s. An empty map, which read can leave behind when
                // the stream holds no keys, gives zero.
                if (m_KeyframesDict.Keys.Count > 0)
                    return m_KeyframesDict.Keys.Last();

                return TimeSpan.Zero;
            }
        }
        #endregion // Public Owner Functions

        #region Service Public Functions
        public int GetKeyFramesCount()
        {
            return m_KeyframesDict.Keys.Count;
        }

        /// <summary>
        /// Maps an exact keyframe time to its zero-based position in time order. Example: with keys
        /// 0, 2 and 5 s, time 2 s gives index 1 and true, while 3 s gives false and -1.
        /// </summary>
        public bool GetKeyFrameIndex(TimeSpan keyFrameTime, out int iKeyFrameIndex)
        {
            // Preset so that every false return leaves an invalid index behind.
            iKeyFrameIndex = -1;
            if (m_KeyframesDict == null)
            {
                return false;
            }

            if (!m_KeyframesDict.ContainsKey(keyFrameTime))
            {
                return false;
            }

            // Copies the keys into a list to find the position, so each call costs time in
            // proportion to the key count.
            iKeyFrameIndex = m_KeyframesDict.Keys.ToList().IndexOf(keyFrameTime);
            if (iKeyFrameIndex < 0)
            {
                return false;
            }

            if (iKeyFrameIndex >= m_KeyframesDict.Count)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Get key frame data by index:
        /// </summary>
        /// <param name="iKeyFrameIndex_ZeroBased">Zero-Based key frame index</param>
        /// <param name="time">The key frame time</param>
        /// <param name="propValue">The key frame value or null</param>
        /// <returns>Result boolean value</returns>
        public bool GetKeyFrameData(int iKeyFrameIndex_ZeroBased, out TimeSpan time, out PropertyTrackValue propValue)
        {
            time = TimeSpan.Zero;
            propValue = null;

            // Both bounds are checked first because ElementAt would throw for an index outside
            // 0..Count-1.
            if (iKeyFrameIndex_ZeroBased < 0)
            {
                return false;
            }
            if (iKeyFrameIndex_ZeroBased >= m_KeyframesDict.Keys.Count)
            {
                return false;
            }

            // ElementAt enumerates the sorted map from the start, so index 0 is the earliest key.
            KeyValuePair<TimeSpan, PropertyTrackValue> keyframeTimeAndValuePair = m_KeyframesDict.ElementAt(iKeyFrameIndex_ZeroBased);

            time = keyframeTimeAndValuePair.Key;
            propValue = keyframeTimeAndValuePair.Value;
            return true;
        }

        /// <summary>
        /// Exact-time lookup only. A time between keys returns false with a null value;
        /// CalculatePropertyValue is the method that interpolates.
        /// </summary>
        public bool GetKeyFrameValue(TimeSpan keyframeTime, out PropertyTrackValue propertyValue)
        {
            return m_KeyframesDict.TryGetValue(keyframeTime, out propertyValue);
        }

        /// <summary>
        /// Adds or replaces the value at an exact time and writes any change of track length to
        /// animationData.Duration. Example: with keys 0 s and 4 s, setting 6 s raises the length to
        /// 6 s and updates animationData, while setting 2 s leaves the length at 4 s and
        /// animationData untouched.
        /// </summary>
        public bool SetKeyFrameValue(AnimationData animationData, TimeSpan keyframeTime, PropertyTrackValue propertyValue)
        {
            // Check for the valid time range:
            if (animationData == null)
            {
                return false;
            }

            if (keyframeTime < TimeSpan.Zero)
            {
                return false;
            }

            // Add propety track value to the dictionary:
            TimeSpan durationBefore = Duration;

            // Overwrites an existing key at that time. A time past the current end becomes the new
            // last key, which the Duration comparison around this line detects.
            m_KeyframesDict[keyframeTime] = propertyValue;

            TimeSpan durationAfter = Duration;

            if (durationBefore != durationAfter)
            {
                // AnimationData learns the new length only through this assignment; the track
                // keeps no reference to it.
                animationData.Duration = durationAfter;
            }
            return true;
        }

        /// <summary>
        /// Replaces only the value at a position. The key time and the track length stay the same,
        /// so no AnimationData is needed.
        /// </summary>
        public bool SetKeyFrameValue(int iKeyFrameIndex, PropertyTrackValue propertyValue)
        {
            // Check for the valid keyframe index:
            if (iKeyFrameIndex < 0)
            {
                return false;
            }
            if (iKeyFrameIndex >= m_KeyframesDict.Keys.Count)
            {
                return false;
            }

            KeyValuePair<TimeSpan, PropertyTrackValue> keyframeTimeAndValuePair = m_KeyframesDict.ElementAt(iKeyFrameIndex);

            // Add propety track value to the dictionary:
            m_KeyframesDict[keyframeTimeAndValuePair.Key] = propertyValue;
            return true;
        }

        /// <summary>
        /// Moves the keyframe at a position to a new time, keeping its value, and passes any change
        /// of track length to animationData.
        /// </summary>
        public bool SetKeyFrameTime(AnimationData animationData, int iKeyFrameIndex, TimeSpan newKeyFrameTime)
        {
            // Check for the valid keyframe index:
            if (iKeyFrameIndex < 0)
            {
                return false;
            }
            if (iKeyFrameIndex >= m_KeyframesDict.Keys.Count)
            {
                return false;
            }

            if (animationData == null)
            {
                return false;
            }

            // Check for the first or last track key frame:
            bool bIsFristOrLastKeyFrame = (iKeyFrameIndex == 0) ||
                (iKeyFrameIndex == m_KeyframesDict.Count - 1);
            // Save previous duration, because we change key frame time:
            TimeSpan trackDurationBefore = Duration;

            // The pair is read before any removal so its value is still available after the old
            // key is deleted.
            KeyValuePair<TimeSpan, PropertyTrackValue> keyframeTimeAndValuePair = m_KeyframesDict.ElementAt(iKeyFrameIndex);

            // An interior key is removed and re-added at the new time; moving it onto an existing
            // time replaces that key's value. The first and last keys are not removed, so their
            // old entry stays and the value is copied to the new time. Example: with keys 0, 2 and
            // 5 s, moving index 2 to 7 s leaves 0, 2, 5 and 7 s, with the last two holding the
            // same value and a duration of 7 s.
            if (!bIsFristOrLastKeyFrame)
            {
                // Remove currect keyframe value:
                m_KeyframesDict.Remove(keyframeTimeAndValuePair.Key);
            }
            // Add propety track value to the dictionary:
            m_KeyframesDict[newKeyFrameTime] = keyframeTimeAndValuePair.Value;

            TimeSpan trackDurationAfter = Duration;

            if (trackDurationBefore != trackDurationAfter)
            {
                animationData.Duration = trackDurationAfter;
            }
            return true;
        }

        /// <summary>
        /// Resolves the position to its time through GetKeyFrameData, then defers to the time
        /// overload so the same start and end protection applies.
        /// </summary>
        public bool DeleteKeyFrame(int iKeyFrameIndex)
        {
            TimeSpan keyframeTime;
            PropertyTrackValue propertyValue;
            if (!GetKeyFrameData(iKeyFrameIndex, out keyframeTime, out propertyValue))
            {
                return false;
            }

            return DeleteKeyFrame(keyframeTime);
        }

        /// <summary>
        /// Removes an interior keyframe only. Example: with keys 0, 2 and 5 s, deleting 2 s
        /// succeeds, while deleting 0 s or 5 s returns false, so a track keeps its start and end.
        /// </summary>
        public bool DeleteKeyFrame(TimeSpan keyframeTime)
        {
            // Checked first because Keys.Last() below throws on an empty map.
            if (m_KeyframesDict.Keys.Count == 0)
                return false;

            //  You can't delete the first and the last key frame for this property track:
            if (keyframeTime == TimeSpan.Zero)
            {
                return false;
            }
            if (keyframeTime == m_KeyframesDict.Keys.Last())
            {
                return false;
            }

            // Remove the keyframe:
            return m_KeyframesDict.Remove(keyframeTime);
        }


        /// <summary>
        /// Adds or overwrites a key at a non-negative time without touching any AnimationData,
        /// unlike the SetKeyFrameValue overload that takes one. A key placed after the end
        /// lengthens Duration without notice.
        /// </summary>
        public bool AddKeyFrame(TimeSpan keyframeTime, PropertyTrackValue propertyValue)
        {
            // Check for the valid keyframe time:
            if (keyframeTime < TimeSpan.Zero)
            {
                return false;
            }

            // Add property track value to the dictionary:
            m_KeyframesDict[keyframeTime] = propertyValue;
            return true;
        }

        /// <summary>
        /// Moves the end of the track to newDurationTime. Shrinking drops every key after the new
        /// end and stores at the new end the value of the earliest key at or after it. Example:
        /// keys 0, 2, 4 and 6 s with SetDuration(3 s) lose 4 s and 6 s and hold the 4 s value at 3
        /// s. Lengthening keeps the keys and copies the last value to the new end. Example: 0 (a),
        /// 2 (b), 5 (b) with SetDuration(8 s) become 0 (a), 2 (b), 8 (b).
        /// </summary>
        public bool SetDuration(TimeSpan newDurationTime)
        {
            // A zero or negative end is refused, so the end always lies after the zero key.
            if (newDurationTime <= TimeSpan.Zero) 
            { 
                return false; 
            }

            if (m_KeyframesDict.Count == 0)
            {
                return false;
            }

            // lastValue starts as the current last value, which is the result when the loop below
            // stops at its first key, as it does when the track grows.
            try
            {
                // Last key frame value:
                PropertyTrackValue lastValue = m_KeyframesDict[m_KeyframesDict.Keys.Last()];

                // Times are collected here and removed after the loop because removing from a
                // SortedDictionary while enumerating its keys throws.
                List<TimeSpan> keyFramesTimespanList2Remove = new List<TimeSpan>();
                // Remove key frames after new duration time:
                foreach (TimeSpan keyFrameTimespan in m_KeyframesDict.Keys.Reverse())
                {
                    // Keys run from latest to earliest here, so the first key earlier than the new
                    // end stops the scan. Every key passed before that lies at or after the new
                    // end and updates lastValue, leaving it with the value of the earliest of
                    // them.
                    if (newDurationTime > keyFrameTimespan)
                    {
                        break;
                    }

                    // Save last key frame value:
                    lastValue = m_KeyframesDict[keyFrameTimespan];

                    // A key exactly at the new end is not removed but still supplies lastValue.
                    if (keyFrameTimespan > newDurationTime)
                    {
                        // Remove key frame:
                        keyFramesTimespanList2Remove.Add(keyFrameTimespan);
                    }
                }
                // Remove key frames after new duration time:
                foreach (TimeSpan timespan2Remove in keyFramesTimespanList2Remove)
                {
                    m_KeyframesDict.Remove(timespan2Remove);
                }

                // Optimize last key frame equal to the previous one:
                // Check for the last key frame:
                if (keyFramesTimespanList2Remove.Count == 0)
                {
                    // Runs only when nothing was removed, meaning the end stayed or grew. An end
                    // key whose value equals its neighbour's adds no change, so it is dropped and
                    // its value is written at the new end instead. Keys holding null are never
                    // compared and stay.
                    if (m_KeyframesDict.Keys.Count >= 2)
                    {
                        int iLast = m_KeyframesDict.Keys.Count - 1;
                        int iBeforeLast = iLast - 1;
                        if ((iLast > 0) && (iBeforeLast >= 0))
                        {
                            PropertyTrackValue valueLast = m_KeyframesDict.ElementAt(iLast).Value;
                            PropertyTrackValue valueBeforeLast = m_KeyframesDict.ElementAt(iBeforeLast).Value;
                            // Check for the equality of the last and the before last values
                            if ((valueLast != null) && (valueBeforeLast != null))
                            {
                                // Uses the value type's Equals override; for doubles that is a
                                // comparison within tolerance.
                                if (valueLast.Equals(valueBeforeLast))
                                {
                                    // Same key frame value, remove last keyframe:
                                    TimeSpan timespanLast = m_KeyframesDict.ElementAt(iLast).Key;
                                    m_KeyframesDict.Remove(timespanLast);
                                }
                            }
                        }
                    }
                }


                // Set new value:
                m_KeyframesDict[newDurationTime] = lastValue;
                return true;
            }
            catch { }

            // Reached only when the try block threw. Any keys already removed by then stay
            // removed.
            return false;
        }

        /// <summary>
        /// Returns the property value at a time: the stored value when the time is an exact key,
        /// otherwise a blend between the nearest earlier and later keys. Times before the first key
        /// or after the last one return false, as do pairs that are both null, of different types,
        /// or of a type with no blending rule.
        /// </summary>
        public bool CalculatePropertyValue(TimeSpan time, out PropertyTrackValue propValue)
        {
            propValue = null;
            if (m_KeyframesDict == null)
            {
                return false;
            }
            int iAllKeyFramesCount = m_KeyframesDict.Count;
            if (iAllKeyFramesCount == 0)
            {
                return false;
            }

            int iBeforeIndex = -1;
            int iNextIndex = -1;

            // Linear scan in time order. iBeforeIndex ends on the last key earlier than the time,
            // and the loop stops at the first later key. Example: keys 0, 2 and 4 s with time 3 s
            // leave iBeforeIndex at 1 and stop at index 2.
            for (int i = 0; i < iAllKeyFramesCount; i++)
            {
                KeyValuePair<TimeSpan, PropertyTrackValue> keyFrameTimeAndValue = m_KeyframesDict.ElementAt(i);
                if (keyFrameTimeAndValue.Key == time)
                {
                    // Exact key frame:
                    propValue = keyFrameTimeAndValue.Value;
                    // An exact key returns the stored object itself, not a copy. It returns true
                    // even when that key holds null.
                    return true;
                }
                if (keyFrameTimeAndValue.Key < time)
                {
                    iBeforeIndex = i;
                }
                else if (time < keyFrameTimeAndValue.Key)
                {
                    break;
                }
                else
                {
                    if (i == iAllKeyFramesCount - 1)
                    {
                        // Last frame:
                        propValue = keyFrameTimeAndValue.Value;
                        return true;
                    }
                    else if (i == 0)
                    {
                        // First frame:
                        propValue = keyFrameTimeAndValue.Value;
                        return true;
                    }

                    break;
                }
            }

            // No earlier key (a time before the first key, or a negative time) or an earlier key
            // that is the last one (a time past the end) leaves no pair to blend.
            if ((iBeforeIndex < 0) || (iBeforeIndex >= iAllKeyFramesCount - 1))
            {
                return false;
            }

            iNextIndex = iBeforeIndex + 1;
            if (iNextIndex > iAllKeyFramesCount - 1)
            {
                return false;
            }

            PropertyTrackValue prevKeyframeValue = m_KeyframesDict.ElementAt(iBeforeIndex).Value;
            PropertyTrackValue nextKeyframeValue = m_KeyframesDict.ElementAt(iNextIndex).Value;
            // When one side is null, a copy of the other side's value is used for the whole
            // interval, without blending.
            if ((prevKeyframeValue == null) && (nextKeyframeValue == null))
            {
                return false;
            }
            else if (prevKeyframeValue == null)
            {
                propValue = nextKeyframeValue.Clone();
                return true;
            }
            else if (nextKeyframeValue == null)
            {
                propValue = prevKeyframeValue.Clone();
                return true;
            }

            // Different value types cannot be blended, so the caller gets false and a null value.
            if (prevKeyframeValue.ValueType != nextKeyframeValue.ValueType)
            {
                // No animation:
                return false;
            }

            // Equal neighbours return a copy of the earlier value and skip the arithmetic. For
            // doubles, equality means within tolerance.
            if (prevKeyframeValue.Equals(nextKeyframeValue))
            {
                propValue = prevKeyframeValue.Clone();
                return true;
            }

            double prevKeyframeTime = m_KeyframesDict.ElementAt(iBeforeIndex).Key.TotalSeconds;
            double nextKeyframeTime = m_KeyframesDict.ElementAt(iNextIndex).Key.TotalSeconds;

            // Fraction of the way from the earlier key to the later one. It lies strictly between
            // 0 and 1 because the time is between two distinct keys. Example: keys at 2 s and 4 s
            // with time 3 s give (3 - 2) / (4 - 2) = 0.5.
            double ratio = (time.TotalSeconds - prevKeyframeTime) / (nextKeyframeTime - prevKeyframeTime);
            if (PropertyTrackValue.eValuetype.Double == prevKeyframeValue.ValueType)
            {
                PropertyTrackValue_Double prevKeyframeValue_cast = prevKeyframeValue as PropertyTrackValue_Double;
                PropertyTrackValue_Double nextKeyframeValue_cast = nextKeyframeValue as PropertyTrackValue_Double;
                if ((prevKeyframeValue == null) || (nextKeyframeValue == null))
                {
                    return false;
                }
                double rPrevValue = prevKeyframeValue_cast.Value;
                double rNextValue = nextKeyframeValue_cast.Value;

                // Example: values 20 and 40 at ratio 0.5 give 30.
                double rResult = Calculate_Double(rPrevValue, rNextValue, ratio);

                propValue = new PropertyTrackValue_Double(rResult);
                return true;
            }
            else if (PropertyTrackValue.eValuetype.System_Drawing_Color == prevKeyframeValue.ValueType)
            {
                PropertyTrackValue_Color prevKeyframeValue_cast = prevKeyframeValue as PropertyTrackValue_Color;
                PropertyTrackValue_Color nextKeyframeValue_cast = nextKeyframeValue as PropertyTrackValue_Color;
                if ((prevKeyframeValue_cast == null) || (nextKeyframeValue_cast == null))
                {
                    return false;
                }

                // Prev values:
                System.Drawing.Color prevColor = prevKeyframeValue_cast.Value;
                int prevA = prevColor.A;
                int prevR = prevColor.R;
                int prevG = prevColor.G;
                int prevB = prevColor.B;

                // Next values:
                System.Drawing.Color nextColor = nextKeyframeValue_cast.Value;
                int nextA = nextColor.A;
                int nextR = nextColor.R;
                int nextG = nextColor.G;
                int nextB = nextColor.B;

                // Calculate new colors:
                int newA = prevA + Convert.ToInt32(ratio * (nextA - prevA));
                int newR = prevR + Convert.ToInt32(ratio * (nextR - prevR));
                int newG = prevG + Convert.ToInt32(ratio * (nextG - prevG));
                int newB = prevB + Convert.ToInt32(ratio * (nextB - prevB));
                // Each channel is clamped to 0..255 because Color.FromArgb throws for components
                // outside that range.
                if (newA < 0)
                {
                    newA = 0;
                }
                if (newA > 255)
                {
                    newA = 255;
                }

                if (newR < 0)
                {
                    newR = 0;
                }
                if (newR > 255)
                {
                    newR = 255;
                }

                if (newG < 0)
                {
                    newG = 0;
                }
                if (newG > 255)
                {
                    newG = 255;
                }

                if (newB < 0)
                {
                    newB = 0;
                }
                if (newB > 255)
                {
                    newB = 255;
                }

                // Calculate new color:
                System.Drawing.Color resultColor = System.Drawing.Color.FromArgb(newA, newR, newG, newB);
                // Set result color:
                propValue = new PropertyTrackValue_Color(resultColor);
                return true;
            }
            else if (PropertyTrackValue.eValuetype.CameraPosition == prevKeyframeValue.ValueType)
            {
                PropertyTrackValue_CameraPos prevKeyframeValue_cast = prevKeyframeValue as PropertyTrackValue_CameraPos;
                PropertyTrackValue_CameraPos nextKeyframeValue_cast = nextKeyframeValue as PropertyTrackValue_CameraPos;
                if ((prevKeyframeValue_cast == null) || (nextKeyframeValue_cast == null))
                {
                    return false;
                }

                CameraPositionValue prevKeyframeCameraPosition = prevKeyframeValue_cast.CameraPostion;
                CameraPositionValue nextKeyframeCameraPosition = nextKeyframeValue_cast.CameraPostion;
                if ((prevKeyframeCameraPosition == null) || (nextKeyframeCameraPosition == null))
                {
                    return false;
                }

                Point3d StartEyePoint = Point3d.Origin;
                Point3d StartTargetPoint = Point3d.Origin;
                Vector3d StartUpDirection = new Vector3d(0.0, 0.0, 0.0);
                double StartScale = 0.0;

                Point3d EndEyePoint = Point3d.Origin;
                Point3d EndTargetPoint = Point3d.Origin;
                Vector3d EndUpDirection = new Vector3d(0.0, 0.0, 0.0);
                double EndScale = 0.0;

                Point3d ResultEyePoint = Point3d.Origin;
                Point3d ResultTargetPoint = Point3d.Origin;
                Vector3d ResultUpDirection = new Vector3d(0.0, 0.0, 0.0);
                double ResultScale = 0.0;

                // Prev position:
                StartEyePoint = prevKeyframeCameraPosition.EyePoint;
                StartTargetPoint = prevKeyframeCameraPosition.TargetPoint;
                StartUpDirection = prevKeyframeCameraPosition.UpDirection;
                StartScale = prevKeyframeCameraPosition.ScaleOrAngle;

                // Next position:
                EndEyePoint = nextKeyframeCameraPosition.EyePoint;
                EndTargetPoint = nextKeyframeCameraPosition.TargetPoint;
                EndUpDirection = nextKeyframeCameraPosition.UpDirection;
                EndScale = nextKeyframeCameraPosition.ScaleOrAngle;

                // Calculate eye point of result position:
                Vector3d StartEyeVector = StartEyePoint - Point3d.Origin;
                // Eye and target points are blended as position vectors from the origin, component
                // by component, then turned back into points.
                Vector3d EndEyeVector = EndEyePoint - Point3d.Origin;
                Vector3d ResultEyeVector = Calculate_Vector3d(StartEyeVector, EndEyeVector, ratio);
                ResultEyePoint = Point3d.Origin + ResultEyeVector;

                // Calculate target point of result position:
                Vector3d StartTargetVector = StartTargetPoint - Point3d.Origin;
                Vector3d EndTargetVector = EndTargetPoint - Point3d.Origin;
                Vector3d ResultTargetVector = Calculate_Vector3d(StartTargetVector, EndTargetVector, ratio);
                ResultTargetPoint = Point3d.Origin + ResultTargetVector;

                // Calculate up direction of result position:
                ResultUpDirection = Calculate_Vector3d(StartUpDirection, EndUpDirection, ratio);

                // Calculate scale of result position:
                ResultScale = Calculate_Double(StartScale, EndScale, ratio);

                // The blended up vector is made perpendicular to the new viewing direction.
                // Crossing the view direction with up gives a side axis, and crossing that axis
                // with the view direction gives an up vector at right angles to the view.
                Vector3d ZAxis = (ResultTargetPoint - ResultEyePoint).Normal;
                Vector3d CrossXAxis = ZAxis.CrossProduct(ResultUpDirection);
                ResultUpDirection = CrossXAxis.CrossProduct(ZAxis);

                // Perspective is not blended; the earlier keyframe's setting holds for the whole
                // interval.
                CameraPositionValue resultCameraPosition = new CameraPositionValue(ResultEyePoint, ResultTargetPoint,
                    ResultUpDirection, prevKeyframeCameraPosition.Perspective, ResultScale);

                // Set result camera position:
                propValue = new PropertyTrackValue_CameraPos(resultCameraPosition);
                return true;
            }
            else if (PropertyTrackValue.eValuetype.Matrix3d == prevKeyframeValue.ValueType)
            {
                PropertyTrackValue_Matrix3d prevKeyframeValue_cast = prevKeyframeValue as PropertyTrackValue_Matrix3d;
                PropertyTrackValue_Matrix3d nextKeyframeValue_cast = nextKeyframeValue as PropertyTrackValue_Matrix3d;
                if ((prevKeyframeValue_cast == null) || (nextKeyframeValue_cast == null))
                {
                    return false;
                }

                Matrix3d prevKeyframeMatrix3d = prevKeyframeValue_cast.Value;
                Matrix3d nextKeyframeMatrix3d = nextKeyframeValue_cast.Value;

                Point3d StartOriginPoint = Point3d.Origin;
                Vector3d StartXAxis = new Vector3d(0.0, 0.0, 0.0);
                Vector3d StartYAxis = new Vector3d(0.0, 0.0, 0.0);
                Vector3d StartZAxis = new Vector3d(0.0, 0.0, 0.0);

                Point3d EndOriginPoint = Point3d.Origin;
                Vector3d EndXAxis = new Vector3d(0.0, 0.0, 0.0);
                Vector3d EndYAxis = new Vector3d(0.0, 0.0, 0.0);
                Vector3d EndZAxis = new Vector3d(0.0, 0.0, 0.0);

                Point3d ResultOriginPoint = Point3d.Origin;

                // Both matrices are split into an origin and three axes so the origins can be
                // blended as points.
                prevKeyframeMatrix3d.GetCoordinateSystem(ref StartOriginPoint, ref StartXAxis, ref StartYAxis, ref StartZAxis);
                nextKeyframeMatrix3d.GetCoordinateSystem(ref EndOriginPoint, ref EndXAxis, ref EndYAxis, ref EndZAxis);
                
                ResultOriginPoint = Calculate_Point3d(StartOriginPoint, EndOriginPoint, ratio);
                // Only the origin moves. The earlier keyframe's axes are used unchanged, so a
                // change of orientation between two keys appears only at the later key itself.
                Matrix3d resultMatrix3d = Matrix3d.SetCoordinateSystem(ResultOriginPoint, StartXAxis, StartYAxis, StartZAxis);

                // Set result matrix:
                propValue = new PropertyTrackValue_Matrix3d(resultMatrix3d);
                return true;
            }
            else if (PropertyTrackValue.eValuetype.Rotation == prevKeyframeValue.ValueType)
            {
                // Only the later keyframe is read. Its angle grows from 0 at the earlier key to
                // its full value at the later key, and its axis and base matrix are reused.
                // Example: an angle of 40 at ratio 0.25 gives a rotation of 10 about the later
                // key's axis.
                PropertyTrackValue_Rotation nextKeyframeValue_cast = nextKeyframeValue as PropertyTrackValue_Rotation;
                if (nextKeyframeValue_cast == null)
                {
                    return false;
                }
                RotationValue nextKeyframeRotationValue = nextKeyframeValue_cast.Value;
                if (nextKeyframeRotationValue == null)
                {
                    return false;
                }

                double rCalculatedAngle = 0.0;

                // A later key flagged NoRotate gives angle 0 at every time in the interval.
                if (!nextKeyframeRotationValue.NoRotate)
                {
                    rCalculatedAngle = Calculate_Double(0.0, nextKeyframeRotationValue.Angle, ratio);
                }

                RotationValue calculatedRotationValue = new RotationValue(nextKeyframeRotationValue.Axis_ObjCS, rCalculatedAngle,
                    nextKeyframeRotationValue.ObjTfmMatrix_WithoutRotate);

                // Set result rotation:
                propValue = new PropertyTrackValue_Rotation(calculatedRotationValue);
                return true;
            }
            else
            {
                // Value types such as Bool, TimeSpan and GroupObjectsHandle reach this branch. The
                // error is logged and false is returned.
                Logger.LogError("There is no animation calculation algorithm for {0} value type.\n", prevKeyframeValue.ValueType.ToString());
            }

            return false;
        }
        #endregion // Service Public Functions

        #region Service Private Functions
        /// <summary>
        /// Linear blend prev + ratio × (next - prev). Values equal within the 3D point tolerance
        /// return prev exactly, adding no rounding drift. Example: 10 to 20 at ratio 0.25 gives
        /// 12.5.
        /// </summary>
        private static double Calculate_Double(double rPrevValue, double rNextValue, double ratio)
        {
            if (Util.FEQ(rPrevValue, rNextValue, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
            {
                return rPrevValue;
            }

            return rPrevValue + ratio * (rNextValue - rPrevValue);
        }

        /// <summary>
        /// Point form of the same blend, used for matrix origins. It returns prev unchanged when
        /// the two points are equal within the tolerance.
        /// </summary>
        private static Point3d Calculate_Point3d(Point3d prevPnt, Point3d nextPnt, double ratio)
        {
            if (prevPnt.IsEqualTo(nextPnt, Pelvira.Mc3D.Service.Tol3d))
            {
                return prevPnt;
            }

            return prevPnt + ratio * (nextPnt - prevPnt);
        }

        /// <summary>
        /// Blends each coordinate separately through Calculate_Double, so a coordinate that is
        /// equal at both ends stays exact while the others move.
        /// </summary>
        private static Vector3d Calculate_Vector3d(Vector3d prevVec, Vector3d nextVec, double ratio)
        {
            Vector3d resultVec = new Vector3d(0.0, 0.0, 0.0);
            resultVec.X = Calculate_Double(prevVec.X, nextVec.X, ratio);
            resultVec.Y = Calculate_Double(prevVec.Y, nextVec.Y, ratio);
            resultVec.Z = Calculate_Double(prevVec.Z, nextVec.Z, ratio);

            return resultVec;
        }
        #endregion // Service Private Functions

        #region McObject write/read
        /// <summary>
        /// Writes the track in a version 1.0 block: property ID, display name, ignore flag and key
        /// count. Then, for each key, it writes the time and a flag that is true when the value is
        /// null or Undef. Only when the flag is false does the value type follow, then the value's
        /// own data. read expects exactly this order.
        /// </summary>
        public hresult write(McStream stream)
        {
            // Track data version:
            if (!stream.PutVersion(1, 0))
            {
                return HResult.E_FAIL;
            }

            // Property ID:
            if (m_PropertyID == null)
            {
                // The version header has already been put on the stream when this check fails.
                return HResult.E_FAIL;
            }
            hresult hRes = m_PropertyID.write(stream);
            if (hRes.IsFailure())
            {
                return hRes;
            }

            // Track Display Name:
            if (!stream.PutString(m_strDisplayName))
            {
                return HResult.E_FAIL;
            }

            // Ignore flag:
            if (!stream.PutBool(m_bIgnore))
            {
                return HResult.E_FAIL;
            }

            // Write key frames:
            int iKeyFramesCount = m_KeyframesDict.Keys.Count;
            if (!stream.PutInt(iKeyFramesCount))
            {
                return HResult.E_FAIL;
            }
            foreach(TimeSpan keyframeTime in m_KeyframesDict.Keys)
            {
                if (!stream.PutTimeSpan(keyframeTime))
                {
                    return HResult.E_FAIL;
                }
                // True for a key whose value is null or of type Undef. Such keys are written as
                // time and flag only, and read restores them with null values.
                bool bIsFirstTck = true;
                PropertyTrackValue propValue = m_KeyframesDict[keyframeTime];
                // First tck has unknown property value:
                if (propValue != null)
                {
                    if (propValue.ValueType != PropertyTrackValue.eValuetype.Undef)
                    {
                        bIsFirstTck = false;
                    }
                }
                if (!stream.PutBool(bIsFirstTck))
                {
                    return HResult.E_FAIL;
                }
                if (!bIsFirstTck)
                {
                    // The type goes first so read can pick the subclass before reading. The
                    // value's own write then repeats its type inside its base block.
                    if (!stream.PutEnumerable(propValue.ValueType))
                    {
                        return HResult.E_FAIL;
                    }
                    hRes = propValue.write(stream);
                    if (hRes.IsFailure())
                    {
                        return hRes;
                    }
                }
            }

            // Version block end:
            if (!stream.WriteVersionBlockEnd())
            {
                return HResult.E_FAIL;
            }

            return HResult.S_OK;
        }

        /// <summary>
        /// Clears the track first, which removes the placeholder keys set by the stream factory, so
        /// a failed read leaves no stale keys. Fields are then read in the order write puts them.
        /// </summary>
        private hresult read(McStream stream)
        {
            //Clear all here
            m_PropertyID = null;
            m_strDisplayName = string.Empty;
            m_KeyframesDict.Clear();

            // Stream:
            if (stream == null)
            {
                return HResult.E_FAIL;
            }

            short nVersionMajor = 0;
            short nVersionMinor = 0;
            if (!stream.ReadVersionBlockStart(out nVersionMajor, out nVersionMinor))
            {
                return HResult.E_FAIL;
            }

            // Only major version 1 is read; the minor version is read but not checked.
            if (nVersionMajor != 1)
            {
                return BadClassDataResult;
            }

            // Property ID:

            hresult hRes = PropertyID.CreateInstance(stream, out m_PropertyID);
            if (hRes.IsFailure())
            {
                return hRes;
            }
            // Track Display Name:
            if (!stream.GetString(ref m_strDisplayName))
            {
                return HResult.E_FAIL;
            }
            // Ignore flag:
            if (!stream.GetBool(out m_bIgnore))
            {
                return HResult.E_FAIL;
            }
            // Read key frames:
            int iKeyFramesCount = 0;
            if (!stream.GetInt(out iKeyFramesCount))
            {
                return HResult.E_FAIL;
            }
            // Each key is stored under its time, so two entries with the same time leave only the
            // later one.
            for (int i = 0; i < iKeyFramesCount; i++)
            {
                TimeSpan keyframeTime;
                if (!stream.GetTimeSpan(out keyframeTime))
                {
                    return HResult.E_FAIL;
                }
                bool bIsFirstTck = false;
                if (!stream.GetBool(out bIsFirstTck))
                {
                    return HResult.E_FAIL;
                }

                if (!bIsFirstTck)
                {
                    PropertyTrackValue.eValuetype keyframeValueType = PropertyTrackValue.eValuetype.Undef;
                    if (!stream.GetEnumerable(out keyframeValueType))
                    {
                        return HResult.E_FAIL;
                    }
                    // A false flag must be followed by a real type, because write only writes a
                    // type for values that are not Undef.
                    if (keyframeValueType == PropertyTrackValue.eValuetype.Undef)
                    {
                        return HResult.E_FAIL;
                    }

                    PropertyTrackValue propValue = null;
                    if (PropertyTrackValue.eValuetype.Double == keyframeValueType)
                    {
                        PropertyTrackValue_Double propertyValue_Double = null;
                        hRes = PropertyTrackValue_Double.CreateInstance(stream, out propertyValue_Double);
                        if (hRes.IsFailure())
                        {
                            return hRes;
                        }
                        propValue = propertyValue_Double;
                    }
                    else if (PropertyTrackValue.eValuetype.System_Drawing_Color == keyframeValueType)
                    {
                        PropertyTrackValue_Color propertyValue_Color = null;
                        hRes = PropertyTrackValue_Color.CreateInstance(stream, out propertyValue_Color);
                        if (hRes.IsFailure())
                        {
                            return hRes;
                        }
                        propValue = propertyValue_Color;
                    }
                    else if (PropertyTrackValue.eValuetype.CameraPosition == keyframeValueType)
                    {
                        PropertyTrackValue_CameraPos propertyValue_CameraPos = null;
                        hRes = PropertyTrackValue_CameraPos.CreateInstance(stream, out propertyValue_CameraPos);
                        if (hRes.IsFailure())
                        {
                            return hRes;
                        }
                        propValue = propertyValue_CameraPos;
                    }
                    else if (PropertyTrackValue.eValuetype.Matrix3d == keyframeValueType)
                    {
                        PropertyTrackValue_Matrix3d propertyValue_Matrix3d = null;
                        hRes = PropertyTrackValue_Matrix3d.CreateInstance(stream, out propertyValue_Matrix3d);
                        if (hRes.IsFailure())
                        {
                            return hRes;
                        }
                        propValue = propertyValue_Matrix3d;
                    }
                    else if (PropertyTrackValue.eValuetype.Rotation == keyframeValueType)
                    {
                        PropertyTrackValue_Rotation propertyValue_Rotation = null;
                        hRes = PropertyTrackValue_Rotation.CreateInstance(stream, out propertyValue_Rotation);
                        if (hRes.IsFailure())
                        {
                            return hRes;
                        }
                        propValue = propertyValue_Rotation;
                    }
                    else
                    {
                        // Types without a case in this chain, such as Bool or TimeSpan, are
                        // logged, and the key is not added to the track.
                        Logger.LogError("PropertyTrack read from stream. Unknown property track value type: {0}", keyframeValueType.ToString());
                    }

                    // Property value:
                    if (propValue != null)
                    {
                        m_KeyframesDict[keyframeTime] = propValue;
                    }
                }
                else
                {
                    // A flagged key keeps its time with a null value. CalculatePropertyValue
                    // treats that as a missing value on its side of an interval.
                    m_KeyframesDict[keyframeTime] = null;
                }
            }

            // Version block end:
            if (!stream.ReadVersionBlockEnd())
            {
                return HResult.E_FAIL;
            }

            return HResult.S_OK;
        }
        #endregion // McObject write/read

        #region Service Creation Functions
        /// <summary>
        /// Builds a track with the start value at zero and the end value at duration. It returns
        /// null rather than throwing when the ID, name or either value is missing, or when the
        /// duration is not positive.
        /// </summary>
        public static PropertyTrack CreateInstance(PropertyID propertyID, string strPropDisplayName, TimeSpan duration,
            PropertyTrackValue propertyValue_Start,
            PropertyTrackValue propertyValue_End)
        {
            if (propertyID == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(strPropDisplayName))
            {
                return null;
            }
            if (duration <= TimeSpan.Zero)
            {
                return null;
            }
            if (propertyValue_Start == null)
            {
                return null;
            }
            if (propertyValue_End == null)
            {
                return null;
            }
            return new PropertyTrack(propertyID, strPropDisplayName, duration, propertyValue_Start, propertyValue_End);
        }

        /// <summary>
        /// Reads a track from a stream. propTrack is already set when read fails, so callers must
        /// check the returned result rather than whether propTrack is null.
        /// </summary>
        public static hresult CreateInstance(McStream stream, out PropertyTrack propTrack)
        {
            propTrack = null;
            if (stream == null)
            {
                return HResult.E_FAIL;
            }

            // Create a new (empty) PropertyTrack:
            propTrack = new PropertyTrack(null, string.Empty, TimeSpan.FromSeconds(1.0), null, null);
            // The placeholder arguments above only satisfy the constructor; read clears the two
            // keys it creates before loading the real ones.
            hresult hRes = propTrack.read(stream);
            if (hRes.IsFailure())
            {
                return hRes;
            }

            return HResult.S_OK;
        }
        #endregion // Service Creation Functions
    }
}
