/*
 * Collects collision results for pairs of model items as a query built on CdetQuery, holding
 * search flags and the item pair under test. Both add methods store face pairs in a two-level
 * dictionary keyed first by the left item's ObjectId, then by the right item's. The first hit for
 * a pair creates a result object, and later hits for that pair append to it. Argument order
 * matters: hits for (A, B) and (B, A) land under different keys.
 */
using System;
using System.Collections.Generic;


namespace SeldaRia
{
    using BelneNor;

    /// <summary>
    /// Расширенный класс запроса пересечений для попарной проверки объектов.
    /// </summary>
    public class CdetQueryExtended : CdetQuery
    {

        #region Переменные (приватные)

        bool m_isFindIntersections;
        bool m_isFindTouches;
        bool m_isStopOnFirstHit;

        /// <summary>
        /// Пара объектов, котоые будут проверяться
        /// </summary>
        Tuple<ModelItem, ModelItem> m_modelItemPair;

        /// <summary>
        /// Результаты проверок
        /// </summary>
        Dictionary<string, Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>> m_result =
            new Dictionary<string, Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>>();

        /// <summary>
        /// Уже проверенные пары объектов
        /// </summary>
        Dictionary<string, HashSet<string>> m_alreadyChecked = new Dictionary<string, HashSet<string>>();
        #endregion

        #region Свойства
        /// <summary>
        /// Останавливать проверку на первом найденном столкновении
        /// </summary>
        public bool IsStopOnFirstHit { get { return m_isStopOnFirstHit; } }

        /// <summary>
        /// Результаты проверок
        /// </summary>
        public Dictionary<string, Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>> Result { get { return m_result; } }

        /// <summary>
        /// Уже проверенные пары объектов
        /// </summary>
        public Dictionary<string, HashSet<string>> AlreadyChecked { get { return m_alreadyChecked; } }


        /// <summary>
        /// Пара объектов, котоые будут проверяться
        /// </summary>
        public Tuple<ModelItem, ModelItem> ModelItemPair { get => m_modelItemPair; set => m_modelItemPair = value; }
        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        public CdetQueryExtended(cs_delegate dlg, bool isFindIntersections, bool isFindTouches, bool isStopOnFirstHit, Tuple<ModelItem, ModelItem> modelItemPair)
            : base(dlg)
        {
            // The flags are stored as given and cannot be changed afterwards, and only the
            // stop-on-first-hit flag is exposed through a property.
            m_isFindIntersections = isFindIntersections;
            m_isFindTouches = isFindTouches;
            m_isStopOnFirstHit = isStopOnFirstHit;
            m_modelItemPair = modelItemPair;
        }

        #endregion

        #region Методы (публичные)
        /// <summary>
        /// A new result holding this face pair is always built, but it is kept only when no entry
        /// exists yet for the left/right ids. Otherwise the pair is appended to the existing entry
        /// and the new object is dropped. For example, hits (f1, g1) then (f2, g2) for items A and
        /// B leave Result["A"]["B"].Intersections with two tuples.
        /// </summary>
        public void AddIntersection(ModelItem modelItemLeft, ModelItem modelItemRight, MbFace faceLeft, MbFace faceRight)
        {
            CheckCollisionForIfcItemsBySolidsResult checkResult
                = new CheckCollisionForIfcItemsBySolidsResult(modelItemLeft, modelItemRight);
            checkResult.Intersections.Add(new Tuple<MbFace, MbFace>(faceLeft, faceRight));

            if (!Result.ContainsKey(modelItemLeft.ObjectId))
            {
                Result.Add(modelItemLeft.ObjectId, new Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>
                {
                    { modelItemRight.ObjectId, checkResult }
                });
            }
            else
            {
                // A left id can already exist with other right ids under it. Only a missing right
                // id gets a new entry, so earlier partners of the same left item are kept.
                if(!Result[modelItemLeft.ObjectId].ContainsKey(modelItemRight.ObjectId))
                {
                    Result[modelItemLeft.ObjectId].Add(modelItemRight.ObjectId, checkResult);
                }
                else
                {
                    // The entry may have been created by AddTouch, so one result object can hold
                    // both intersections and touches for the same pair.
                    Result[modelItemLeft.ObjectId][modelItemRight.ObjectId].Intersections
                        .Add(new Tuple<MbFace, MbFace>(faceLeft, faceRight));
                }
            }
        }

        /// <summary>
        /// Works like AddIntersection with the same keying and append rules, but fills the Touches
        /// list. A pair first seen as an intersection gains its touches on that same result object.
        /// </summary>
        public void AddTouch(ModelItem modelItemLeft, ModelItem modelItemRight, MbFace faceLeft, MbFace faceRight)
        {
            CheckCollisionForIfcItemsBySolidsResult checkResult
                = new CheckCollisionForIfcItemsBySolidsResult(modelItemLeft, modelItemRight);
            checkResult.Touches.Add(new Tuple<MbFace, MbFace>(faceLeft, faceRight));

            if (!Result.ContainsKey(modelItemLeft.ObjectId))
            {
                Result.Add(modelItemLeft.ObjectId, new Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>
                {
                    { modelItemRight.ObjectId, checkResult }
                });
            }
            else
            {
                if (!Result[modelItemLeft.ObjectId].ContainsKey(modelItemRight.ObjectId))
                {
                    Result[modelItemLeft.ObjectId].Add(modelItemRight.ObjectId, checkResult);
                }
                else
                {
                    Result[modelItemLeft.ObjectId][modelItemRight.ObjectId].Touches
                        .Add(new Tuple<MbFace, MbFace>(faceLeft, faceRight));
                }
            }
        }
        #endregion
    }
}
