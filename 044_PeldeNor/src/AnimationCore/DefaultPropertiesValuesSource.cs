/*
 * Keeps a snapshot of state taken before animation: world transform matrices by object handle, and
 * property values by ObjectPropertyID. UpdateDefaultValues brings both snapshots in line with a
 * new set of handles and properties. Entries already present keep their first captured value, new
 * entries are read from the sheet, entries missing from the new sets are dropped, and if asked,
 * the dropped values are written back to the sheet. SetDefaultValues and GetDefaultValues copy
 * whole dictionaries in and out. RestoreObjectsDefaultProperties writes the stored values back to
 * the sheet, properties first and transforms second.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using McAn = PeldeNor;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс для хранения и внесения изменений в значения по-умолчанию.
    /// Нужен для оптимизации работы с существующими анимируемыми обьектами. 
    /// При вызове UpdateDefaultValues выставляются значения по умолчанию 
    ///     для только что созданных и для изменяемых анимируемых объектов.
    /// </summary>
    public class DefaultPropertiesValuesSource : IDefaultPropetiesValuesSource
    {
        // Словарь мировых трансформ по хэндлу объекта
        private Dictionary<long, Matrix3d> m_ObjectHandleToAbsTfmMatrix_Dict = new Dictionary<long, Matrix3d>();
        // Словарь значений свойств по умолчанию
        private Dictionary<ObjectPropertyID, object> m_PropertiesDefaultValuesDict = new Dictionary<ObjectPropertyID, object>();

        public DefaultPropertiesValuesSource()
        {

        }

        /// <summary>
        /// True only when both dictionaries have no entries.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (m_ObjectHandleToAbsTfmMatrix_Dict.Count > 0)
                {
                    return false;
                }
                if (m_PropertiesDefaultValuesDict.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Вставить значения по умолчанию
        /// </summary>
        /// <param name="objectHandleToAbsTfmMatrixDict">Значения абсолютной матрицы</param>
        /// <param name="propsDefValuesDict">Значения свойств</param>
        public void SetDefaultValues(
            Dictionary<long, Matrix3d> objectHandleToAbsTfmMatrixDict,
            Dictionary<ObjectPropertyID, object> propsDefValuesDict)
        {
            // Both dictionaries are emptied first, so a null argument leaves that half of the
            // snapshot empty rather than keeping old data.
            this.Clear();

            if (objectHandleToAbsTfmMatrixDict != null)
            {
                // A new dictionary is built from the argument, so later key changes in the
                // caller's dictionary are not seen here. The values themselves are not copied.
                m_ObjectHandleToAbsTfmMatrix_Dict =
                    new Dictionary<long, Matrix3d>(objectHandleToAbsTfmMatrixDict);
            }
            if (propsDefValuesDict != null)
            {
                m_PropertiesDefaultValuesDict =
                    new Dictionary<ObjectPropertyID, object>(propsDefValuesDict);
            }
        }
        /// <summary>
        /// Получить значения
        /// </summary>
        /// <param name="objectHandleToAbsTfmMatrixDict">Значения абсолютной матрицы трансформации анимируемого объекта</param>
        /// <param name="propsDefValuesDict">Значения свойств по умолчанию</param>
        public void GetDefaultValues(
            out Dictionary<long, Matrix3d> objectHandleToAbsTfmMatrixDict,
            out Dictionary<ObjectPropertyID, object> propsDefValuesDict)
        {
            // The caller gets new dictionaries, so adding or removing keys in them does not affect
            // this instance. Property values that are reference objects are still shared.
            objectHandleToAbsTfmMatrixDict =
                new Dictionary<long, Matrix3d>(m_ObjectHandleToAbsTfmMatrix_Dict);
            propsDefValuesDict =
                new Dictionary<ObjectPropertyID, object>(m_PropertiesDefaultValuesDict);
        }
        // Обновить значения свойств по умолчанию в соответствии с изменениями
        public void UpdateDefaultValues(
            McObjectId sheetID,
            HashSet<long> entityObjectHandlesHashet,
            HashSet<ObjectPropertyID> propsHashset,
            bool bRestoreValuesOfRemovedProps)
        {
            // Transforms are synced before properties. The restore step runs last, because it
            // needs the removal lists that both sync steps build.
            Dictionary<long, Matrix3d> removedAbsTfmValuesDict;
            this.Update_AbsTfmMatrixDict(sheetID, entityObjectHandlesHashet,
                out removedAbsTfmValuesDict);

            Dictionary<ObjectPropertyID, object> removedPropValuesDict;
            this.Update_PropsDefaultValuesDict(sheetID, propsHashset,
                out removedPropValuesDict);

            // Only the dropped entries are restored, using the values captured before they were
            // removed from the snapshot.
            if (bRestoreValuesOfRemovedProps)
            {
                RestoreObjectsDefaultProperties(sheetID,
                    removedAbsTfmValuesDict, removedPropValuesDict);
            }
        }
        /// <summary>
        /// Clears the existing dictionary instances in place rather than replacing them.
        /// </summary>
        public void Clear()
        {
            this.m_ObjectHandleToAbsTfmMatrix_Dict.Clear();
            this.m_PropertiesDefaultValuesDict.Clear();
        }

        #region Мировые трансформы

        /// <summary>
        /// Обновить значения в словаре мировых трансформ в соответствии с изменениями
        /// </summary>
        /// <param name="sheetID"></param>
        /// <param name="entityObjectHandlesHashet">Хэндлы выделенных объектов (примитивов)</param>
        /// <param name="removedAbsTfmValuesDict">Значения удаленных из словаря трансформ</param>
        private void Update_AbsTfmMatrixDict(
            McObjectId sheetID,
            HashSet<long> entityObjectHandlesHashet,
            out Dictionary<long, Matrix3d> removedAbsTfmValuesDict)
        {
            // Every current handle starts as a removal candidate and stays one unless it appears
            // in the new set. For example, with stored handles {1,2} and a new set {2,3}, handle 2
            // is kept, handle 3 is read from the sheet, and handle 1 ends up in the removal list.
            removedAbsTfmValuesDict = new Dictionary<long, Matrix3d>();
            // Переносим в удаленные
            foreach (long objKey in m_ObjectHandleToAbsTfmMatrix_Dict.Keys)
            {
                removedAbsTfmValuesDict[objKey] = m_ObjectHandleToAbsTfmMatrix_Dict[objKey];
            }

            // Добавляем новые объекты в словарь
            if (entityObjectHandlesHashet != null)
            {
                foreach (var objHandle in entityObjectHandlesHashet)
                {
                    // A handle that is already stored keeps the matrix captured when it was first
                    // seen. It is not read again, so it still holds the state from before
                    // animation.
                    if (m_ObjectHandleToAbsTfmMatrix_Dict.ContainsKey(objHandle))
                    {
                        if (removedAbsTfmValuesDict.ContainsKey(objHandle))
                        {
                            removedAbsTfmValuesDict.Remove(objHandle);
                        }
                        continue;
                    }

                    // If the sheet gives no transform for a new handle, the handle is left out
                    // without any log entry. A null handle set therefore drops every stored
                    // transform.
                    if (McAn.AnimationApp.AnimationUtils.GetAbsTransform(sheetID, objHandle, out Matrix3d absTfm))
                    {
                        m_ObjectHandleToAbsTfmMatrix_Dict[objHandle] = absTfm;
                    }
                }
            }

            // Удаляем ненужные объекты
            foreach (var objHandle in removedAbsTfmValuesDict.Keys)
            {
                // The removal candidates are read while the snapshot is changed, which is allowed
                // because a different dictionary is being iterated.
                if (m_ObjectHandleToAbsTfmMatrix_Dict.ContainsKey(objHandle))
                {
                    m_ObjectHandleToAbsTfmMatrix_Dict.Remove(objHandle);
                }
            }
        }

        /// <summary>
        /// Получить мировую трансформ объекта, который хранится в словаре(значение по умолчанию, до анимации)
        /// </summary>
        /// <param name="objectHandle"></param>
        /// <param name="absTfmMatrix"></param>
        /// <returns>true - удалось получить трансформацию, false - иначе</returns>
        public bool Get_AbsTfmMatrix_WithoutChanges(long objectHandle, out Matrix3d absTfmMatrix)
        {
            // On failure the out value is the identity matrix, so callers must check the return
            // value rather than use the matrix.
            absTfmMatrix = Matrix3d.Identity;
            if (this.m_ObjectHandleToAbsTfmMatrix_Dict == null)
            {
                McAn.AnimationApp.Logger.LogError("Can't get abs transform matrix. Dictionary is not init!");
                return false;
            }

            // A handle that was never captured, or was dropped by the last update, is logged as an
            // error and reported as false.
            if (!m_ObjectHandleToAbsTfmMatrix_Dict.ContainsKey(objectHandle))
            {
                McAn.AnimationApp.Logger.LogError("Abs transform matrix dictionary doesn't contain object! Object handle: {0}", objectHandle.ToString());
                return false;
            }

            absTfmMatrix = m_ObjectHandleToAbsTfmMatrix_Dict[objectHandle];
            return true;
        }
        #endregion

        #region Операции со значениями свойств по-умолчанию

        /// <summary>
        /// Обновить значения свойств по умолчанию в соответствии с изменениями
        /// </summary>
        /// <param name="sheetID"></param>
        /// <param name="propsHashset">Свойства анимированных объектов всех типов</param>
        /// <param name="removedPropValuesDict">Значения удаленных обьектов</param>
        private void Update_PropsDefaultValuesDict(
            McObjectId sheetID,
            HashSet<ObjectPropertyID> propsHashset,
            out Dictionary<ObjectPropertyID, object> removedPropValuesDict)
        {
            // This follows the same keep, add and drop steps as the transform sync, but keyed by
            // ObjectPropertyID, with values read through GetPropertyValue.
            removedPropValuesDict = new Dictionary<ObjectPropertyID, object>();
            // Переносим в удаленные
            foreach (var propID in m_PropertiesDefaultValuesDict.Keys)
            {
                if (propID == null)
                {
                    continue;
                }
                removedPropValuesDict[propID] = m_PropertiesDefaultValuesDict[propID];
            }

            // Добавляем новые объекты
            if (propsHashset != null)
            {
                foreach (var propID in propsHashset)
                {
                    if (propID == null)
                    {
                        continue;
                    }

                    // Properties that are already stored keep their original default and are taken
                    // off the removal list.
                    if (m_PropertiesDefaultValuesDict.ContainsKey(propID))
                    {
                        if (removedPropValuesDict.ContainsKey(propID))
                        {
                            removedPropValuesDict.Remove(propID);
                        }
                        continue;
                    }

                    // If a value cannot be read, a warning is logged and the property is not
                    // stored. Get_DefPropValue will then report it as missing.
                    var isVal = McAn.AnimationApp.AnimationUtils.GetPropertyValue(sheetID,
                        propID, out object defVal);
                    if (!isVal)
                    {
                        McAn.AnimationApp.Logger.LogWarning("Can't get default property value. {0}", propID.ToString());
                        continue;
                    }
                    m_PropertiesDefaultValuesDict[propID] = defVal;
                }
            }

            // Удаляем ненужные обьекты
            foreach (var removedObjPropID in removedPropValuesDict.Keys)
            {
                if (m_PropertiesDefaultValuesDict.ContainsKey(removedObjPropID))
                {
                    m_PropertiesDefaultValuesDict.Remove(removedObjPropID);
                }
            }
        }
        /// <summary>
        /// Получить значения свойства из набора "по умолчанию", без внесения изменений (значение до включения анимации)
        /// </summary>
        /// <param name="objPropID"></param>
        /// <param name="defPropValue"></param>
        /// <returns>true if success</returns>
        public bool Get_DefPropValue(ObjectPropertyID objPropID, out object defPropValue)
        {
            // The out value is null whenever false is returned. A stored null value also gives
            // null, but with a return of true.
            defPropValue = null;
            if (objPropID == null)
            {
                McAn.AnimationApp.Logger.LogError("Can't get default property value. ObjectPropertyID is null.");
                return false;
            }
            if (this.m_PropertiesDefaultValuesDict == null)
            {
                McAn.AnimationApp.Logger.LogError("Can't get default property value. DefaultPropertyValuesDict is not initialized.");
                return false;
            }

            if (!m_PropertiesDefaultValuesDict.ContainsKey(objPropID))
            {
                McAn.AnimationApp.Logger.LogError("Default properties values dictionary doesnt contain property. {0}", objPropID.ToString());
                return false;
            }

            defPropValue = m_PropertiesDefaultValuesDict[objPropID];
            return true;
        }
        /// <summary>
        /// Востановить значения свойств (по умолчанию)
        /// </summary>
        /// <param name="sheetID"></param>
        public void RestoreObjectsDefaultProperties(McObjectId sheetID)
        {
            // Restores every stored transform and property. The snapshot is only read, so it is
            // still kept after the restore.
            RestoreObjectsDefaultProperties(sheetID,
                this.m_ObjectHandleToAbsTfmMatrix_Dict,
                this.m_PropertiesDefaultValuesDict);
        }
        /// <summary>
        /// Востановить значения свойств (по умолчанию)
        /// </summary>
        /// <param name="sheetID"></param>
        private static void RestoreObjectsDefaultProperties(McObjectId sheetID,
            Dictionary<long, Matrix3d> absTfmValuesDict,
            Dictionary<ObjectPropertyID, object> propValuesDict)
        {
            if (propValuesDict != null)
            {
                foreach (var objPropID in propValuesDict.Keys)
                {
                    // Entries with no ObjectPropertyID or no PropertyID cannot be written back, so
                    // they are skipped.
                    if (objPropID == null || objPropID.PropertyID == null)
                    {
                        continue;
                    }

                    // Исключить свойства, которые требуют пересчета координат, из восстановления после анимации.
                    // В результате рассборки сборки координаты обьектов сборки принудительно пересчитаются (см. UnInit_ConfigurationAnimation_Solid3d).
                    if (objPropID.PropertyID.PropertySystemName == McAn.AnimationApp.AnimationUtils.PropSysName_AssemblyScheme_Rotation)
                    {
                        continue;
                    }
                    if (objPropID.PropertyID.PropertySystemName == McAn.AnimationApp.AnimationUtils.PropSysName_AssemblyScheme_Translation)
                    {
                        continue;
                    }

                    // The key comes from this same dictionary's key collection, so the lookup
                    // finds it. The value may still be null and is passed on as it is.
                    var isVal = propValuesDict.TryGetValue(objPropID, out var propVal);
                    if (!isVal)
                    {
                        continue;
                    }

                    // A failed write is logged as a warning, and the remaining properties are
                    // still restored.
                    var isSuccess = McAn.AnimationApp.AnimationUtils.SetPropertyValue(sheetID,
                        objPropID, propVal, true);

                    if (!isSuccess)
                    {
                        McAn.AnimationApp.Logger.LogWarning("AnimationObjectsManager.RestoreObjectsDefaultState(): can't set default property value. {0}", objPropID.ToString());
                    }
                }
            }

            // Transforms are written after the property values, so the stored world matrix is what
            // each object ends up with.
            if (absTfmValuesDict != null)
            {
                foreach (var objHandle in absTfmValuesDict.Keys)
                {
                    // The property ID is rebuilt for each handle from the handle, the entity owner
                    // type and the absolute transform system name.
                    Matrix3d absTfm = absTfmValuesDict[objHandle];

                    // absTransform
                    var absTfmObjPropId = ObjectPropertyID.CreateInstance(objHandle,
                        PropertyID.ePropertyOwnerType.McEntity,
                        McAn.AnimationApp.AnimationUtils.PropSysName_AbsTransformMatrix);
                    if (absTfmObjPropId != null)
                    {
                        var success = McAn.AnimationApp.AnimationUtils.SetPropertyValue(sheetID,
                            absTfmObjPropId, absTfm, true);
                        if (!success)
                        {
                            McAn.AnimationApp.Logger.LogWarning("AnimationObjectsManager.RestoreObjectsDefaultState(): can't set default transform matrix. {0}", absTfmObjPropId.ToString());
                        }
                    }
                    else
                    {
                        McAn.AnimationApp.Logger.LogError("AnimationObjectsManager.RestoreObjectsDefaultState(): can't create ObjectPropertyID for abs transform matrix");
                    }
                }
            }
        }
        #endregion
    }
}
