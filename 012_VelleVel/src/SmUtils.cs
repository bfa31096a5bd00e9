using VelleVel.Jigs;
using VelleVel.Localization;
using VelleVel.Services;
using VelleVel.Sm3d;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardFeatures;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.Services;

using BelneNor;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;



namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Методы, общие для листовой штамповки и гибки
    /// </summary>
    public static class SmUtils
    {
        /// <summary>
        /// Функция проверки лицензии
        /// </summary>
        /// <param name="bShowMessage">Флаг, определяющий будет ли показано сообщение, если лицензии нет</param>
        /// <returns>Есть ли лицензия</returns>
        public static bool IsSmLicensed(bool bShowMessage)
        {
            // The licence counts only when the application ID has the Platinum3dsm bit and the
            // host answers the request below with a boxed true.
            if ((McContext.ApplicationID & McContext.AppIDType.Platinum3dsm) != 0)
            {
                object result = McContext.SendObject(new Point3d(0, 0, 0));

                // A null, false or non-bool reply means no licence.
                if (result is bool && (bool)result)
                    return true;
            }

            // The message box is modal and blocks until closed, so callers pass false when no user
            // interaction is wanted.
            if (bShowMessage)
            {
                MessageBox.Show(Resources.Strings.NoLicForSM,
                                McContext.ApplicationName(McContext.AppNameType.Verbose),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return false;
        }

        /// <summary>
        /// Проверяет, можно ли выполнить команду
        /// </summary>
        /// <param name="bShowNo3dLicMsg">Флаг, управляющий показом сообщения, если лицензия на 3дшку не установлена</param>
        /// <param name="ForObj">Объект, для которого выполняется операция</param>
        /// <returns></returns>
        public static bool CanExecute(bool bShowNo3dLicMsg, McDbEntity ForObj = null)
        {
            // The licence check comes first, so an unlicensed call never looks at styles or
            // layers.
            if (!IsSmLicensed(bShowNo3dLicMsg))
            {
                McContext.DebugOutputMessage("3D: E_ACCESSDENIED", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            McStyle style = McObjectManager.CurrentStyle;

            if (style == null)
            {
                McContext.DebugOutputMessage("No current style", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            string layer = null;

            // An entity that belongs to a document is checked against its own layer. Otherwise the
            // style's current layer is used.
            if (ForObj != null && !ForObj.DocumentID.IsNull)
            {
                layer = ForObj.Layer;

                if (String.IsNullOrEmpty(layer))
                {
                    // An entity with no layer of its own inherits its parent's layer. Without such
                    // a parent the command is refused, and no debug message is written.
                    if (ForObj.ParentId.GetObjectOfType<McDbEntity>() is McDbEntity ParentObj)
                        layer = ParentObj.Layer;
                    else
                        return false;
                }
            }
            else
                layer = style.CurrentLayerName();


            // The layer name is resolved through the current style, even when it came from the
            // entity.
            McLayer currentLayer = style.GetLayer(layer);

            if (currentLayer == null)
            {
                McContext.DebugOutputMessage("No current layer", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            /// если текущий слой залочен - выходим
            if (currentLayer.IsLocked)
            {
                // A locked layer refuses the command, because the result could not be written to
                // it.
                McContext.DebugOutputMessage("The current layer is locked", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            return true;
        }

        public static unsafe IntPtr ToNativePtr(this MbRefItemPtr refItem)
        {
                return (IntPtr)refItem.ToPointer();
        }

        /// <summary>
        /// Метод получения ID мультикадного объекта по элементу топологии и его родительскому ID 
        /// Не работает с фантомными элементами
        /// </summary>
        /// <param name="item">Элемент топологии</param>
        /// <param name="parentID">ID родительского объекта</param>
        /// <returns>ID мультикадного объекта</returns>
        public static McObjectId GetIDFromC3DElement(MbTopologyItem item, McObjectId parentID)
        {
            // A null item gives a default key here, because GetRefKeyFEV logs the error instead of
            // throwing.
            RefKeyFEV key = GetRefKeyFEV(item);
            return Pelvira.McObjectId.FromRefKey(parentID, key);
        }

        /// <summary>
        /// Функция преобразования ссылки в кривую C3D.
        /// </summary>
        /// <param name="ptr">Ссылка</param>
        /// <returns>Кривая C3D</returns>
        public static unsafe MbCurve3D Curve3dFromNativePtr(this IntPtr ptr)
        {
            // The pointer is wrapped as is, with no null check at this level.
            return new MbCurve3D((global::MbRefItem*)(System.IntPtr)ptr);
        }

        /// <summary>
        /// Привести многомерную кривую из pelvira к кривке С3D
        /// </summary>
        /// <param name="curve">Кривая3D внутри pelvira</param>
        /// <returns>Кривая3D внутри C3D</returns>
        public static MbCurve3D ConvertToC3D(this Pelvira.Geometry.Curve3d curve)
        {
            if (curve == null)
                throw new ArgumentNullException(Util.GetNameOf(() => curve));

            // The Pelvira curve is handed over as a native modeler pointer and wrapped as a C3D
            // curve.
            MbCurve3D result = Curve3dFromNativePtr(curve.To3dModelerCurve());

            if (result is null)
                throw new Exception("Не удалось преобразовать кривую pelvira в кривую C3D.");

            return result;
            
        }

        /// <summary>
        /// Получить кривую 3D из ссылки моделера.
        /// </summary>
        /// <param name="curve">Кривая3D внутри C3D</param>
        /// <returns>Кривая3D внутри pelvira</returns>
        public static Curve3d ConvertToCurve3d(MbCurve3D curve)
        {
            if (curve is null)
                throw new ArgumentNullException(Util.GetNameOf(() => curve));

            // Only the native pointer of the C3D curve is passed, and Pelvira builds its curve
            // from it.
            Curve3d result = Curve3d.From3dModelerCurve(SmUtils.ToNativePtr(curve.MPtr));

            return result;
        }

        /// <summary>
        /// Преобразовать ссылку в MbRefItemPtr
        /// </summary>
        /// <param name="ptr"></param>
        /// <returns></returns>
        public static unsafe MbRefItemPtr RefItemFromNativePtr(this IntPtr ptr)
        {
            //use cast operator here

            return new MbRefItemPtr((global::MbRefItem*)ptr);
        }

        /// <summary>
        /// Матрица трансормации Pelvira --> C3D
        /// </summary>
        /// <param name="mcTfm">Матрица в Pelvira</param>
        /// <returns>Матрица в C3D</returns>
        public static MbMatrix3D ToC3d(this Matrix3d mcTfm)
        {
            // создание матрицы С3Д
            MbMatrix3D c3dTfm = new MbMatrix3D();

            // заполнение матрицы С3Д данными из матрицы Pelvira
            for (uint i = 0; i < 4; i++)
                for (uint j = 0; j < 4; j++)
                {
                    // запись элемента матрицы Pelvira в матрицу C3D напрямую
                    c3dTfm.El(i, j, mcTfm.ElementAt((int)j, (int)i));
                }

            // The loops store the transpose. C3D element (i, j) takes Pelvira [j, i], so C3D (0,
            // 3) receives Pelvira [3, 0].
            return c3dTfm;
        }

        /// <summary>
        /// Получить фиктивный идентификатор элемента топологии тела.
        /// </summary>
        /// <param name="topologyItem">Элемент топологии тела</param>
        /// <returns>Фиктивный идентификатор</returns>
        public static RefKeyFEV GetRefKeyFEV(this MbTopologyItem topologyItem)
        {
            // Unlike the converters, this method logs a null argument and returns a default key
            // instead of throwing.
            if (topologyItem == null)
            {
                Logger.LogError("Argument null exception: {0}", Util.GetNameOf(() => topologyItem));
                return new RefKeyFEV();
            }

            // The key is built from the topology item's native pointer.
            return RefKeyFEV.FromNativeFEV(ToNativePtr(topologyItem.MPtr));
        }

        /// <summary>
        /// Узнать путь к библиотеке из реестра
        /// </summary>
        /// <returns></returns>
        public static string RegGetModulePath()
        {
            /// получение начала пути в реестре до текущего продукта Pelvira
            string wayInRegedit = McContext.GetDataPath(McContext.DataPathType.User);

            /// добавление к полученному пути в реестре названия папки нашей библиотеки
            wayInRegedit += "\\3dSheetMetal";
            // The folder name is appended with a backslash and no trailing separator. The result
            // is the user data path plus \3dSheetMetal.
            return wayInRegedit;
        }

        /// <summary>
        /// Преобразовать Pelvira тело к телу С3D
        /// </summary>
        /// <param name="mcSolid">Тело МСАД</param>
        /// <returns>Тело С3D</returns>
        public static unsafe MbSolid ToMbSolid(this Mc3dSolid mcSolid)
        {
            if (mcSolid is null)
                throw new ArgumentNullException(Util.GetNameOf(() => mcSolid));

            // The C3D solid wraps the model that the Pelvira modeler returns for this entity.
            return new MbSolid(RefItemFromNativePtr(mcSolid._Get3dModelFromModeler()));
        }



        /// <summary>
        /// Преобразовать текущую Entity Coordinate System (ECS) к матрице трансформации MbPlacement3D, выполняющей поворот без сдвига.
        /// </summary>
        /// <param name="entity">Объект МСАД</param>
        /// <returns>Результат переобразования ECS</returns>
        public static MbPlacement3D ConvertEntityECSToMbPlacement3D(McEntity entity)
        {
            if (entity is null)
                throw new ArgumentNullException(Util.GetNameOf(() => entity));

            Matrix3d mcTfm;
            // The ECS matrix is filled in by the entity itself, and ToC3d then transposes it into
            // C3D order.
            entity.GetECS(out mcTfm); // получение матрицы ECS

            // преобразование матрицы Pelvira в матрицу с3д
            var pl = new MbPlacement3D(SmUtils.ToC3d(mcTfm));

            return pl;
        }

        /// <summary>
        /// Преобразование точки Pelvira в точку C3D
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static MbCartPoint3D ConvertToMbCartPoint3D(this Point3d point)
        {
            return new MbCartPoint3D(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// Преобразование точки C3D в точку Pelvira
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Point3d ConvertToPoint3d(this MbCartPoint3D point)
        {
            return new Point3d(point.x, point.y, point.z);
        }

        /// <summary>
        /// Преобразование вектора Pelvira в вектор C3D
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static MbVector3D ConvertVector3d(this Vector3d vector)
        {
            return new MbVector3D(vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Преобразование вектора MbVector3D в вектор Pelvira
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static Vector3d ConvertToVector3d(MbVector3D vector)
        {
            return new Vector3d(vector.x, vector.y, vector.z);
        }

        /// <summary>
        /// Найти актуальную грань на теле, что не бы потом можно было выбрать ее подножие (получение фиктивной грани для получения фиктивного ребра)
        /// </summary>
        /// <param name="faceId">ID исходной грани</param>
        /// <returns>ID фиктивной грани</returns>
        public static McObjectId FindActualFace(McObjectId faceId)
        {
            // Список вариантов того, чем могла становиться грань
            List<McObjectId> actualIds = faceId.ActualizeMultiple();
            // Если не дробилась - вернуть себя
            if (actualIds.Count < 2)
            {
                // Fewer than two results means the face was not split, so the original ID stays
                // valid.
                return faceId;
            }

            // список "актуалей", которые не являются родственными с изначальной еще
            List<McObjectId> listTemp = new List<McObjectId>();

            // Информация обо всех объектах
            EntityGeometry initGeom = Service.GetFEVGeometry(faceId);

            //Если геометрию узнать не удалось - исключаем
            if (initGeom.IsNull())
            {
                // Null is returned instead of throwing, so callers must check for McObjectId.Null.
                Logger.LogWarning("Не удалось найти фиксированную грань");
                return McObjectId.Null;
            }

            // Именно та, что является родственной
            foreach (McObjectId actualId in actualIds)
            {
                EntityGeometry actualGeom = Service.GetFEVGeometry(actualId);

                // Only a generic overlap with the original surface counts as related. Every other
                // status is skipped.
                switch (initGeom.SurfacesOverlappingStatus(actualGeom, Service.Tol3d))
                {
                    case EntityGeometry.GeomOverlappingStatus.Overlapped:
                        listTemp.Add(actualId); 
                        break;
                }
            }

            // Если совпадений не найдено - исключаем
            if (listTemp.Count == 0)
            {
                Logger.LogWarning("Не удалось найти фиксированную грань");
                return McObjectId.Null;
            }

            // When several pieces match, the first in ActualizeMultiple order wins.
            return listTemp[0];
        }

        /// <summary>
        /// Отправляет сообщение в дебаг аут
        /// </summary>
        /// <param name="obj"></param>
        public static void SendDebugOutputMessage(object obj)
        {
            // A null object writes nothing.
            if (obj is null)
                return;

            Type type = obj.GetType();

            if (type == null)
                return;

            string className = type.Name;

            // Only the class name of the object is reported, not its contents.
            McContext.DebugOutputMessage(className + " завершился ошибкой!", McContext.DebugMessageTypeEnum.Error);
        }
    }
}
