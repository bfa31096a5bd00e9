/*
 * Presents the scene camera as an animatable object. It is identified by the fixed camera ID and
 * handle taken from AnimationUtils rather than by a drawing entity, and its display name comes
 * from the resource strings. After the base class fills the common property dictionary, the camera
 * position property is added to it under its ObjectPropertyID.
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
    /// Класс используется для анимации. Обертка для камеры.
    /// </summary>
    public class CameraObjectWrap : AnimationObjectWrap
    {
        /// <summary>
        /// The base wrapper gets the camera ID from AnimationUtils instead of an entity ID passed
        /// in by the caller.
        /// </summary>
        public CameraObjectWrap(IDefaultPropetiesValuesSource defValuesSource, McObjectId documentID)
            : base(defValuesSource, documentID, McAn.AnimationApp.AnimationUtils.CameraID)
        {
            // The display name is set after the base constructor has finished, so it replaces
            // whatever the base assigned.
            this.DisplayName = Strings.Camera;
        }

        /// <summary>
        /// The handle is read from AnimationUtils on every access and is not stored in the wrapper.
        /// </summary>
        public override long ObjectHandle => McAn.AnimationApp.AnimationUtils.CameraHandle;

        /// <summary>
        /// Формирует Dictionary свойств объекта, которые возможно анимировать
        /// </summary>
        /// <param name="commonPropsDict"></param>
        protected override void Init_CommonProps(ref Dictionary<ObjectPropertyID, AnimationObjectProperty> commonPropsDict)
        {
            // Общие свойства объекта
            base.Init_CommonProps(ref commonPropsDict);

            // The dictionary is passed by ref, so it is checked only after the base call. If it is
            // null, the camera property is not added.
            if (commonPropsDict == null)
            {
                McAn.AnimationApp.Logger.LogError("CameraObjectWrap.Init_CommonProps() error. Dictionary is null. Object name: {0}", this.DisplayName);
                return;
            }

            // Свойство камеры (позиция)
            var cameraObjID = McAn.AnimationApp.AnimationUtils.CameraPositionPropID;
            // Without a property ID for the camera position, no camera property can be created, so
            // only an error is logged.
            if (cameraObjID != null)
            {
                var camPropery = CameraObjectProperty.CreateInstance(this, cameraObjID);
                if (camPropery != null)
                {
                    // A duplicate key is logged but still overwritten on the next line, so the
                    // newly created camera property replaces the old entry.
                    if (commonPropsDict.ContainsKey(camPropery.ObjectPropertyID))
                    {
                        McAn.AnimationApp.Logger.LogError("CameraObjectWrap.Init_CommonProps() error. Dictionary alread contains camera position property.");
                    }
                    commonPropsDict[camPropery.ObjectPropertyID] = camPropery;
                }
                else
                {
                    McAn.AnimationApp.Logger.LogError("CameraObjectWrap.Init_CommonProps() error. Cant create camera position property.");
                }
            }
            else
            {
                McAn.AnimationApp.Logger.LogError("CameraObjectWrap.Init_CommonProps() error. Cant get ObjectPropertyID for camera position property.");
            }
        }
    }
}
