/*
 * Wraps a 3D solid or assembly for animation. The solid's part handles, taken from
 * GetPartContents(true) without the solid itself, are cached on first use and merged into the
 * handle set the base class returns. The animation properties start with the base set. For each
 * part, its constraints and its document variables are then added, and finally the constraints
 * attached to the solid itself. Every property is owned by this wrapper and keyed by its
 * ObjectPropertyID, and when a key repeats the error is logged and the later property wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Класс используется для анимации. Обертка для Mc3dSolid
    /// </summary>
    public class Solid3DWrap : McEntityWrap
    {
        // Хэндлы деталей, из которых состоит сборка
        private HashSet<long> m_ObjectPartsHandles = null;


        /// <summary>
        /// solidObj must not be null, because its PartName is read for the base call.
        /// </summary>
        public Solid3DWrap(IDefaultPropetiesValuesSource defValuesSource,
                            McObjectId documentID, Mc3dSolid solidObj)
            : base(defValuesSource, documentID, solidObj, solidObj.PartName)
        {
        }
        /// <summary>
        /// Получить Mc3dSolid
        /// </summary>
        /// <returns></returns>
        public Mc3dSolid GetSolid3dObject()
        {
            // A null object ID gives null instead of an attempt to fetch the object.
            if (ObjectID.IsNull)
            {
                return null;
            }
            return ObjectID.GetObjectOfType<Mc3dSolid>();
        }
        /// <summary>
        /// Starts from the base set, or an empty one if the base gives null, and adds the cached
        /// part handles.
        /// </summary>
        protected override HashSet<long> GetPartsHandlesHashSet()
        {
            var resultHash = base.GetPartsHandlesHashSet();
            if(resultHash == null)
            {
                resultHash = new HashSet<long>();
            }
            // The cache is filled on the first call only. Later calls reuse it.
            Init_PartsHandles();
            if(m_ObjectPartsHandles != null)
            {
                foreach(var objHandle in m_ObjectPartsHandles)
                {
                    if (!resultHash.Contains(objHandle))
                    {
                        resultHash.Add(objHandle);
                    }
                }
            }
            return resultHash;
        }
        // Сбор хэндлов составных объектов
        private void Init_PartsHandles()
        {
            // The set becomes non-null before any early return, so a solid that is missing or has
            // no contents caches an empty set. Parts added to the solid later are not picked up by
            // this instance.
            if(m_ObjectPartsHandles != null)
            {
                return;
            }
            m_ObjectPartsHandles = new HashSet<long>();
            var solid3dObj = GetSolid3dObject();
            if(solid3dObj == null)
            {
                return;
            }
            var contents = solid3dObj.GetPartContents(true);
            if(contents == null)
            {
                return;
            }
            foreach(var partID in contents)
            {
                if(partID.IsNull)
                {
                    continue;
                }
                // The solid's own ID can appear among its contents and is skipped, so its handle
                // is not counted as one of its own parts.
                if(partID == this.ObjectID)
                {
                    continue;
                }
                var handle = partID.Handle;
                if (!m_ObjectPartsHandles.Contains(handle))
                {
                    m_ObjectPartsHandles.Add(handle);
                }
            }
        }
        

        /// <summary>
        /// Формирует Dictionary свойств объекта, которые возможно анимировать
        /// </summary>
        /// <param name="animationPropsDict"></param>
        protected override void Init_AnimationProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> animationPropsDict)
        {
            // Общие свойства объекта
            base.Init_AnimationProps(ref animationPropsDict);

            if (animationPropsDict == null)
            {
                McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Dictionary is null. Object name: {0}", this.DisplayName);
                return;
            }

            // Свойства сборки
            var solid3d = this.GetSolid3dObject();
            // If the solid cannot be fetched, only the base properties remain and an error is
            // logged.
            if (solid3d != null)
            {
                // Составные объекты сборки
                var solid3dContents = solid3d.GetPartContents(true);
                if (solid3dContents != null)
                {
                    foreach (var objID in solid3dContents)
                    {
                        // This uses the same filter as the part handle cache: null IDs and the
                        // solid's own ID are skipped.
                        if (objID.IsNull || objID == this.ObjectID)
                        {
                            continue;
                        }

                        // Составные элементы сборки
                        var constraintsList = McAn.AnimationApp.AnimationUtils.GetConstraintsList(objID);
                        // The constraints are looked up by the part's ID, but the properties
                        // created from them belong to this wrapper.
                        if (constraintsList != null)
                        {
                            foreach (var constraint in constraintsList)
                            {
                                if (constraint != null)
                                {
                                    var constraintPropery = Mc3dConstraintProperty.CreateInstance(this, constraint, McAn.AnimationApp.AnimationUtils.PropSysName_Value);
                                    if (constraintPropery != null)
                                    {
                                        if (animationPropsDict.ContainsKey(constraintPropery.ObjectPropertyID))
                                        {
                                            McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Dictionary already contains constraint property. Object name: {0}. Constraint ID: {1}", this.DisplayName, constraint.ID.ToString());
                                        }
                                        animationPropsDict[constraintPropery.ObjectPropertyID] = constraintPropery;
                                    }
                                    else
                                    {
                                        McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Cant create constraint property. Object name: {0}. Constraint ID: {1}", this.DisplayName, constraint.ID.ToString());
                                    }
                                }
                            }
                        }

                        // Документные переменные
                        var docVariablesIDs = McAn.AnimationApp.AnimationUtils.GetObjectVariables(this.DocumentID, objID);
                        // Variables are looked up with this wrapper's document ID and the part ID.
                        // Each one is labelled with the assembly's display name, not the part's
                        // name.
                        if (docVariablesIDs != null)
                        {
                            foreach (var objVraiableID in docVariablesIDs)
                            {
                                if (objVraiableID.IsNull)
                                {
                                    continue;
                                }
                                DocVariableProperty docVarProperty = DocVariableProperty.CreateInstance(this, objVraiableID, this.DisplayName);
                                if (docVarProperty != null)
                                {
                                    // A repeated variable key is logged and then overwritten, so
                                    // the last part that reports the variable wins.
                                    if (animationPropsDict.ContainsKey(docVarProperty.ObjectPropertyID))
                                    {
                                        McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Dictionary already contains document variable property. Object name: {0}. Variable ID: {1}", this.DisplayName, objVraiableID.ToString());
                                    }
                                    animationPropsDict[docVarProperty.ObjectPropertyID] = docVarProperty;
                                }
                                else
                                {
                                    McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Cant create document variable property. Object name: {0}. Variable ID: {1}", this.DisplayName, objVraiableID.ToString());
                                }
                            }
                        }
                    }
                }

                // Стыковочные зависимости сборки
                var solid3dconstraintsList = solid3d.GetAttached3dConstraints();
                // The solid's own attached constraints are added last, so on a key clash they
                // replace an entry that came from a part.
                if (solid3dconstraintsList != null)
                {
                    foreach (var constraint in solid3dconstraintsList)
                    {
                        if (constraint != null)
                        {
                            var constraintPropery = Mc3dConstraintProperty.CreateInstance(this, constraint, McAn.AnimationApp.AnimationUtils.PropSysName_Value);
                            if (constraintPropery != null)
                            {
                                if (animationPropsDict.ContainsKey(constraintPropery.ObjectPropertyID))
                                {
                                    McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Dictionary already contains constraint property. Object name: {0}. Constraint ID: {1}", this.DisplayName, constraint.ID.ToString());
                                }
                                animationPropsDict[constraintPropery.ObjectPropertyID] = constraintPropery;
                            }
                            else
                            {
                                McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps() error. Cant create constraint property. Object name: {0}. Constraint ID: {1}", this.DisplayName, constraint.ID.ToString());
                            }
                        }
                    }
                }

            }
            else
            {
                // Logged when the solid could not be fetched. The dictionary then keeps only what
                // the base call put in it.
                McAn.AnimationApp.Logger.LogError("Solid3DWrap.Init_AnimationProps(): Mc3dSolid is null. Can't get properties.");
            }
        }
    }
}
