/*
 * Records what was found between two model items. The items are fixed by the constructor, and two
 * face-pair lists hold intersections and touches separately. Both lists start empty and are handed
 * out by reference, so callers such as CdetQueryExtended add to them in place.
 */
using System;
using System.Collections.Generic;


namespace SeldaRia
{
    using BelneNor;
    public class CheckCollisionForIfcItemsBySolidsResult
    {
        #region Переменные (приватные)

        ModelItem m_modelItemLeft;
        ModelItem m_modelItemRight;

        #endregion

        #region Свойства

        public ModelItem ModelItemLeft { get { return m_modelItemLeft; } }
        public ModelItem ModelItemRight { get { return m_modelItemRight; } }
        /// <summary>
        /// The property returns the stored list itself, not a copy. Added items change this result,
        /// and an empty list means no intersecting faces were recorded.
        /// </summary>
        public List<Tuple<MbFace, MbFace>> Intersections { get { return m_intersections; } }
        public List<Tuple<MbFace, MbFace>> Touches { get { return m_touches; } }

        #endregion

        #region Переменные
        
        /// <summary>
        /// Коллекция пересечений
        /// Tuple{Пересысающая грань 1-го тела Грань 2-го тела}
        /// </summary>
        List<Tuple<MbFace, MbFace>> m_intersections = new List<Tuple<MbFace, MbFace>>();

        /// <summary>
        /// Коллекция касаний
        /// Tuple{Касающая грань 1-го тела Грань 2-го тела}
        /// </summary>
        List<Tuple<MbFace, MbFace>> m_touches = new List<Tuple<MbFace, MbFace>>();

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// </summary>
        public CheckCollisionForIfcItemsBySolidsResult(ModelItem modelItemLeft, ModelItem modelItemRight)
        {
            // The items are kept as passed, and since there are no setters the pair stays fixed
            // for the object's lifetime.
            m_modelItemLeft = modelItemLeft;
            m_modelItemRight = modelItemRight;
        }

        #endregion
    }
}
