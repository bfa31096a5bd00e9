using System;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Read access to the keyframes of one animated property over its track.
    /// </summary>
    public interface IPropertyTrackInfo
    {
        ObjectPropertyID ObjectPropertyID { get; }
        TimeSpan Duration { get; }
        string DisplayName { get; }

        /// <summary>метод для получения количества точек интерполяции</summary>
        int GetKeyFramesCount();
        /// <summary>получить данные для точки интерполяции под индексом</summary>
        /// <param name="iKeyFrameIndex_ZeroBased">номер индекса [0, KeyFramesCount - 1]</param>
        /// <param name="time"> время точки интерполяции [0, Duration]</param>
        /// <param name="propValue">значение свойства, заданное в точке интерполяции</param>
        bool GetKeyFrameData(int iKeyFrameIndex_ZeroBased, out TimeSpan time, out PropertyTrackValue propValue);
        /// <param name="keyFrameTime"> время точки интерполяции [0, Duration]</param>
        /// <returns>ключевого кадра, если в свойства трека есть ключевой кадр в это время, иначе возвращается false</returns>
        bool GetKeyFrameIndex(TimeSpan keyFrameTime, out int iKeyFrameIndex);
        /// <summary>
        /// Returns false when there is no keyframe at exactly that time.
        /// </summary>
        bool GetKeyFrameValue(TimeSpan keyframeTime, out PropertyTrackValue propertyValue);
        /// <summary>метод для вычисления значения анимируемого свойства в заданное время</summary>
        /// <param name="time"> время точки интерполяции [0, Duration]</param>
        /// <param name="propValue">значение свойства </param>
        bool CalculatePropertyValue(TimeSpan time, out PropertyTrackValue propValue);

    }
}
