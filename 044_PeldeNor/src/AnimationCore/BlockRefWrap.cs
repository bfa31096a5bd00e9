/*
 * Wraps a block reference so it can be animated. The wrapper passes the block name to the shared
 * entity wrapper as its name and turns off colour animation. It adds one value property for each
 * constraint found for this object's ID to the dictionary the base class has already filled. The
 * result is a single dictionary keyed by ObjectPropertyID that holds the common entity properties
 * and the block's constraint properties.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols.Hole;
using Pelvira.Symbols.HoleSystem;
using McAn = PeldeNor;
using Strings = PeldeNor.Resources.Strings;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс используется для анимации. Обертка для McBlockRef
    /// </summary>
    public class BlockRefWrap : McEntityWrap
    {
        /// <summary>
        /// blockRefObj must not be null, because its BlockName is read to build the base call
        /// before the constructor body runs.
        /// </summary>
        public BlockRefWrap(IDefaultPropetiesValuesSource defValuesSource,
                    McObjectId documentID, McBlockRef blockRefObj) :
            base(defValuesSource, documentID, blockRefObj, blockRefObj.BlockName)
        {
        }
        /// <summary>
        /// Block не поддерживает анимацирование цвета
        /// </summary>
        protected override bool IsColorPropertySupported
        {
            // Always false for a block, so no colour property is offered for this wrapper.
            get => false;
        }
        /// <summary>
        /// Формирует Dictionary свойств объекта, которые возможно анимировать
        /// </summary>
        /// <param name="animationPropsDict"></param>
        protected override void Init_AnimationProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> animationPropsDict)
        {
            // Общие свойства объекта
            base.Init_AnimationProps(ref animationPropsDict);

            // The check comes after the base call, because the dictionary is passed by ref. If it
            // is null, the error is logged and no constraint properties are added.
            if (animationPropsDict == null)
            {
                McAn.AnimationApp.Logger.LogError("BlockRefWrap.Init_AnimationProps() error. Dictionary is null. Object name: {0}", this.DisplayName);
                return;
            }

            // Свойства блока
            var constraintsList = McAn.AnimationApp.AnimationUtils.GetConstraintsList(this.ObjectID);
            // A null list is taken to mean the object has no constraints. Nothing is logged and
            // only the base properties remain.
            if (constraintsList != null)
            {
                foreach (var constraint in constraintsList)
                {
                    // Null entries in the list are skipped without a log entry.
                    if (constraint != null)
                    {
                        // Each constraint becomes a property on this wrapper, using the value
                        // property system name, and is stored under its own ObjectPropertyID.
                        var constraintPropery = Mc3dConstraintProperty.CreateInstance(this, constraint, McAn.AnimationApp.AnimationUtils.PropSysName_Value);
                        if (constraintPropery != null)
                        {
                            // A key that is already present is only logged. The indexer on the
                            // next line still overwrites it, so when two constraints map to the
                            // same ID the last one wins.
                            if (animationPropsDict.ContainsKey(constraintPropery.ObjectPropertyID))
                            {
                                McAn.AnimationApp.Logger.LogError("BlockRefWrap.Init_AnimationProps() error. Dictionary already contains constraint property. Object name: {0}. Constraint ID: {1}", this.DisplayName, constraint.ID.ToString());
                            }
                            animationPropsDict[constraintPropery.ObjectPropertyID] = constraintPropery;
                        }
                        else
                        {
                            // A property that cannot be created is logged, and the loop goes on
                            // with the next constraint.
                            McAn.AnimationApp.Logger.LogError("BlockRefWrap.Init_AnimationProps() error. Cant create constraint property. Object name: {0}. Constraint ID: {1}", this.DisplayName, constraint.ID.ToString());
                        }
                    }
                }
            }
        }
    }
}
