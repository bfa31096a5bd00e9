using Pelvira;
using Pelvira.Bim;
using Pelvira.Geometry;
using Pelvira.Parser;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Convert = System.Convert;
using RC = SeldaRia.ReportClasses;

namespace SeldaRia
{
    using BelneNor;
    public static partial class Methods
    {
        #region Вспомогательные методы

        #region Вычисление значения выражения (formula) для параметра формы IGS

        /// <summary>
        /// Вычисление математического выражения (formula) с помощью встроенного в Pelvira скриптового движка и его значение записывается в формальный параметр (formulaResult)
        /// </summary>
        /// <param name="parser">Экземпляр скриптового движка, используется формальный параметр из точки входа, т.к. в методе Modify нужно, чтобы был только один экземпляр скриптового движка</param>
        /// <param name="formula">Вычисляемое выражение</param>
        /// <param name="formulaResult">Результат вычисления выражения</param>
        /// <returns>Удалось ли вычислить выражение</returns>
        private static bool CalculateFormula(string formula, McParser parser, out double formulaResult)
        {
            // NaN marks that no value was computed; it stays NaN for a null or empty formula.
            formulaResult = double.NaN;
            var isSucceeded = false;
            if (!String.IsNullOrEmpty(formula))
            {
                //errVNF == true - Ошибка: формальная на фактический параметр не найден
                bool errVNF = false;
                // Handlers subscribe on every call and are never removed, so repeated calls on the
                // same parser accumulate handlers.
                parser.VariableNotFound += (s, e) => { errVNF = true; };
                //errSE == true - Ошибка: синтаксическая
                bool errSE = false;
                parser.SyntaxError += (s, e) => { errSE = true; };
                //Симовольное имя RES обязательно!, RES = вычисляемое выражение
                string script = "RES = " + formula;
                //Выполнить скрипт через скриптовый движок
                if (parser.ExecuteScript(script) && !errVNF && !errSE)
                {
                    object result = parser.GetVariableValue("RES");
                    formulaResult = GetDoubleValue(result);
                    // A value that cannot be converted gives NaN, which counts as failure.
                    isSucceeded = !double.IsNaN(formulaResult);
                }
            }
            return isSucceeded;
        }

        #endregion

        #region Создание триугольников проекций

        /// <summary>
        /// Создает проекции на основе перестроения тела в полигональную модель
        /// </summary>
        /// <param name="mbSolid">Тело</param>
        /// <param name="plane3d">Любая плоскость</param>
        /// <param name="tolerance">Точность вычислений</param>
        /// <returns>Треугольники проекций</returns>
        private static List<Polyline3d> CreateProjectionTriangles(MbSolid mbSolid, Plane3d plane3d, double tolerance)
        {
            // Points are first projected in world space, then moved into the plane's own
            // coordinates so the result is flat in that plane's system.
            var matrixWorldToPlane3d = Matrix3d.WorldToPlane(plane3d);
            var listPolyline3d = new List<Polyline3d>();
            var meshSolid = new MbMesh();
            // Default step data controls the triangulation density.
            mbSolid.CalculateGrid(new MbStepData(), meshSolid);
            for (uint gridsN = 0; gridsN < meshSolid.GridsCount(); gridsN++)
            {
                var mbGrid = meshSolid.GetGrid(gridsN);

                if (mbGrid != null)
                {
                    //Точки решетки:
                    var points = new List<MbFloatPoint3D>();
                    mbGrid.GetPoints(points);

                    for (uint trianglesN = 0; trianglesN < mbGrid.TrianglesCount(); trianglesN++)
                    {
                        //Триугольники решетки
                        var mbTrigonalGrid = mbGrid.GetTriangle(trianglesN);

                        uint iV0 = 0;   //индекс первой вершины
                        uint iV1 = 0;   //индекс второй вершины
                        uint iV2 = 0;   //индекс третьей вершины
                        if (mbTrigonalGrid.GetTriangle(ref iV0, ref iV1, ref iV2))
                        {
                            // Indices from the grid are assumed valid for the point list read
                            // above; an out-of-range index throws.
                            var p0 = points[(int)iV0];
                            var p1 = points[(int)iV1];
                            var p2 = points[(int)iV2];

                            var polyline3d = new Polyline3d(new List<Point3d>()
                            {
                                new Point3d(p0.x, p0.y, p0.z),
                                new Point3d(p1.x, p1.y, p1.z),
                                new Point3d(p2.x, p2.y, p2.z)
                            });

                            //Проекция на plane3d
                            var orthoPoint3d = polyline3d.OrthoProject(plane3d, new Tolerance(tolerance));
                            // Projection of a triangle seen edge-on can yield something other than
                            // a polyline; such results are skipped.
                            if (orthoPoint3d is Polyline3d)
                            {
                                var orthoPolyline3d = (Polyline3d)orthoPoint3d;
                                orthoPolyline3d.TransformBy(matrixWorldToPlane3d);
                                // Closing makes each triangle a closed three-edge outline.
                                orthoPolyline3d.SetClosed(true);
                                listPolyline3d.Add(orthoPolyline3d);
                            }
                        }
                    }
                }

            }
            return listPolyline3d;
        }

        #endregion

        #region Создание пар объектов

        /// <summary>
        /// Создание пар объектов с Bim-свойствами
        /// 1) Если включен режим "Single object list" (проверка на самопересечение), то создаем пары объектов из левых объектов
        /// 2) Если не включен режим "Single object list", то создаем пары объектов из левых и правых объектов
        /// </summary>
        /// <param name="modelItemsLeft">Левые объекты</param>
        /// <param name="modelItemsRight">Правые объекты</param>
        /// <param name="isSingleObjectList">Включен ли режим "Single object list"</param>
        /// <param name="miObjectIdPairs">Множество ObjectId пар (будет использоваться в дальнейшем при дополнении списка пар)</param>
        /// <param name="miLeftCount">Словарь: ObjectId левого объекта - количество вхождений в список пар</param>
        /// <param name="miRightCount">Словарь: ObjectId правого объекта - количество вхождений в список пар</param>
        /// <returns>Список пар (с Bim-свойствами) для проведения проверок</returns>
        private static List<Tuple<ModelItem, ModelItem>> CreateCheckPairs(
            Dictionary<string, ModelItem> modelItemsLeft,
            Dictionary<string, ModelItem> modelItemsRight,
            bool? isSingleObjectList,
            out HashSet<string> miObjectIdPairs,
            out Dictionary<string, int> miLeftCount,
            out Dictionary<string, int> miRightCount)
        {
            var checkPairs = new List<Tuple<ModelItem, ModelItem>>();

            miObjectIdPairs = new HashSet<string>();
            miLeftCount = new Dictionary<string, int>();
            miRightCount = new Dictionary<string, int>();
            foreach (var miLeft in modelItemsLeft.Values)
            {
                string miLeftId = miLeft.ObjectId;
                //Если включен режим "Single object list" 
                if (isSingleObjectList == true)
                {
                    checkPairs.Add(new Tuple<ModelItem, ModelItem>(miLeft, null));

                    if (!miLeftCount.ContainsKey(miLeftId)) miLeftCount.Add(miLeftId, 0);
                    miLeftCount[miLeftId]++;
                }
                //Если не включен режим "Single object list" 
                else
                {
                    foreach (var miRight in modelItemsRight.Values)
                    {
                        string miRightId = miRight.ObjectId;
                        // An object never pairs with itself, even when it appears in both lists.
                        if (miLeftId != miRightId)
                        {
                            checkPairs.Add(new Tuple<ModelItem, ModelItem>(miLeft, miRight));
                            // The key is left id followed by right id; this order is what later
                            // removals in the collision check rely on.
                            miObjectIdPairs.Add(miLeft.ObjectId + miRight.ObjectId);

                            if (!miLeftCount.ContainsKey(miLeftId)) miLeftCount.Add(miLeftId, 0);
                            if (!miRightCount.ContainsKey(miRightId)) miRightCount.Add(miRightId, 0);
                            miLeftCount[miLeftId]++;
                            miRightCount[miRightId]++;
                        }
                    }
                }
            }
            return checkPairs;
        }

        #endregion

        #region Конвертация данных из json-файла

        /// <summary>
        /// Координаты центральных линий объектов к виду MbCartPoint3D
        /// </summary>
        public static Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> ConvertNotIfcObjectsCenterLinesCoords(RuleClasses.JsRuleQuery jsRQ)
        {
            var notIfcObjectsCenterLines = new Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>>();
            foreach (var kvpCenterLine in jsRQ.NotIfcObjectsCenterLines)
            {
                var startPoint = new MbCartPoint3D(kvpCenterLine.Value[0], kvpCenterLine.Value[1], kvpCenterLine.Value[2]);
                var endPoint = new MbCartPoint3D(kvpCenterLine.Value[3], kvpCenterLine.Value[4], kvpCenterLine.Value[5]);
                // The "H" prefix marks center line keys, as "G" marks IFC ObjectIds elsewhere.
                // Each value must hold at least six numbers: start x, y, z, then end x, y, z.
                string key = "H" + kvpCenterLine.Key;

                var mbLineSegment3d = new MbLineSegment3D(startPoint, endPoint);

                // A duplicate key after prefixing throws.
                notIfcObjectsCenterLines.Add(key, new Tuple<MbCartPoint3D, MbCartPoint3D>(startPoint, endPoint));
            }
            return notIfcObjectsCenterLines;
        }

        /// <summary>
        /// Конвертация буквенного обозначения оси в вектор
        /// </summary>
        public static MbVector3D ConvertAxisNameToVector3d(string axisName)
        {
            // The default axis is negative Z; only "x" or "y", in any case, change it to negative
            // X or negative Y.
            var axisVector = new MbVector3D(0, 0, -1);
            if (!String.IsNullOrWhiteSpace(axisName))
            {
                string axisNameLower = axisName.ToLower();
                if (axisNameLower == "x")
                {
                    axisVector.x = -1;
                    axisVector.z = 0;
                }
                else if (axisNameLower == "y")
                {
                    axisVector.y = -1;
                    axisVector.z = 0;
                }
            }
            return axisVector;
        }

        /// <summary>
        /// Наименования типов из json-файла приводим к нижнему регистру
        /// </summary>
        public static void ConvertRuleObjectTypesToLower(RuleClasses.JsRuleQuery jsRQ)
        {
            if (jsRQ == null) return;
            // Pass 0 handles the left types, pass 1 the right types; a side is lowered only when
            // its IFC check is enabled.
            for (int i = 0; i < 2; i++)
            {
                bool isLeft = i == 0;
                if (isLeft ? jsRQ.IsCheckIfcObjectsLeft : jsRQ.IsCheckIfcObjectsRight)
                {
                    var setTypes = isLeft ? jsRQ.ObjectTypesLeft : jsRQ.ObjectTypesRight;
                    var setTypesLower = new HashSet<string>();
                    foreach (string type in setTypes)
                    {
                        // Nulls are dropped, and types differing only by case collapse to one
                        // entry.
                        if (type == null) continue;
                        setTypesLower.Add(type.ToLower());
                    }
                    // The set is refilled in place so that references held by the rule see the
                    // lowered values.
                    setTypes.Clear();
                    foreach (string type in setTypesLower)
                    {
                        setTypes.Add(type);
                    }
                }
            }
        }

        /// <summary>
        /// Конвертация в строку
        /// </summary>
        public static string ConvertToString(object obj)
        {
            return Convert.ToString(obj, Globals.Culture);
        }

        #endregion

        #region Создание сетки

        /// <summary>
        /// Создание объединенной полигональной модели по всем сеткам IfcMesh
        /// </summary>
        /// <param name="ifcMeshes">Сетки IFC-объекта</param>
        /// <returns>Объединенная полигональная модель</returns>
        public static MbMesh CreateMergedMbMeshByIfcMeshes(List<IfcMesh> ifcMeshes)
        {

            var mbMesh = new MbMesh();
            if (ifcMeshes != null)
            {
                foreach (var ifcMesh in ifcMeshes)
                {
                    var mbMeshTemp = new MbMesh();
                    CreateMbGridInMbMeshByIfcMesh(mbMeshTemp, ifcMesh);
                    // Each IFC mesh gets its own temporary MbMesh, then all are merged into one so
                    // a single solid can be built per item.
                    mbMesh.AddMesh(mbMeshTemp, true);
                }
            }

            return mbMesh;
        }

        /// <summary>
        /// Создание сетки в полигональной модели по данным IfcMesh
        /// </summary>
        /// <param name="mbMesh">Полигональная модель, в которую добавляется сетка</param>
        /// <param name="ifcMesh">Сетка IFC-объекта</param>
        private static MbGrid CreateMbGridInMbMeshByIfcMesh(MbMesh mbMesh, IfcMesh ifcMesh)
        {
            var mbGrid = mbMesh.AddGrid();

            //Координаты вершин: x, y, z для каждой точки
            var positionCoordinates = ifcMesh.PositionCoordinates;
            var formattedPoints = new List<string>();
            // Reads in steps of three; a trailing one or two extra values are ignored, and an
            // empty list adds no points.
            for (int i = 0; i <= positionCoordinates.Count() - 3; i = i + 3)
            {
                var cartPoint = new MbFloatPoint3D(positionCoordinates[i], positionCoordinates[i + 1], positionCoordinates[i + 2]);
                mbGrid.AddPoint(cartPoint);
                // The formatted strings are built but not returned or used further in this method.
                formattedPoints.Add(String.Format("{0} {1} {2}", positionCoordinates[i], positionCoordinates[i + 1], positionCoordinates[i + 2]));
            }

            //Координаты нормалей: x, y, z для каждой нормали
            var normalCoordinates = ifcMesh.NormalCoordinates;
            var formattedNormals = new List<string>();
            for (int i = 0; i <= normalCoordinates.Count() - 3; i = i + 3)
            {
                var normal = new MbFloatVector3D((float)normalCoordinates[i], (float)normalCoordinates[i + 1], (float)normalCoordinates[i + 2]);
                mbGrid.AddNormal(normal);

                formattedNormals.Add(string.Format("{0} {1} {2}", (float)normalCoordinates[i], (float)normalCoordinates[i + 1], (float)normalCoordinates[i + 2]));
            }

            //Индексы вершин треугольников
            var triangleIndices = ifcMesh.TriangleIndices;
            var formattedTriangles = new List<string>();
            for (int i = 0; i <= triangleIndices.Count() - 3; i = i + 3)
            {
                // Indices are cast to uint; they are expected to point into the points added
                // above.
                var triangle = new MbTriangle((uint)triangleIndices[i], (uint)triangleIndices[i + 1], (uint)triangleIndices[i + 2], true);
                mbGrid.AddTriangle(triangle);
                formattedTriangles.Add(string.Format("{0} {1} {2}", (uint)triangleIndices[i], (uint)triangleIndices[i + 1], (uint)triangleIndices[i + 2]));
            }
            return mbGrid;
        }

        #endregion

        #region Создание скриптового фильтра модели с учетом типов участвующих объектов

        /// <summary>
        /// Cоздание скриптового фильтра модели (в рамках фильтрации по типам участвующих объектов)
        /// </summary>
        /// <param name="types">Множество для заполнения типами объектов, которые требуют наличие в модели (для проверки)</param>
        public static void CreateModelScriptFilterByType(RuleClasses.JsRuleQuery jsRQ, HashSet<string> types)
        {
            //-- Фильтрация модели по типу BIM объекта --
            if (jsRQ == null || types == null) return;

            //Если включен режим проверки на самопересечение (IsSingleObjectList) с непустым списком левых объектов (OBJ_TYPE_LEFT),
            //то записываем типы левых объектов.
            //Если режим выключен и непусты списки левых (OBJ_TYPE_LEFT) и правых (OBJ_TYPE_RIGHT) объектов, то записываем типы левых и правых объектов
            bool isNotEmptyObjectTypesLeft = jsRQ.ObjectTypesLeft != null && jsRQ.ObjectTypesLeft.Any();
            bool isNotEmptyObjectTypesRight = jsRQ.ObjectTypesRight != null && jsRQ.ObjectTypesRight.Any();
            // With single-list mode off, types are collected only when both sides are non-empty; a
            // null mode collects nothing.
            if (jsRQ.IsSingleObjectList == true && isNotEmptyObjectTypesLeft ||
                jsRQ.IsSingleObjectList == false && isNotEmptyObjectTypesLeft && isNotEmptyObjectTypesRight)
            {
                for (int i = 0; i < 2; i++)
                {
                    // In single-list mode only the left types are collected.
                    if (jsRQ.IsSingleObjectList == true && i > 0) break;
                    //Список типов, заданных на проверку IFC объектов
                    foreach (string objectType in i == 0 ? jsRQ.ObjectTypesLeft : jsRQ.ObjectTypesRight)
                    {
                        if (objectType == null) continue;
                        types.Add(objectType);
                    }
                }
            }
        }

        #endregion

        #region Создание модельных элементов - ModelItem

        /// <summary>
        /// Создание ModelItem-ов и заполнение словарей
        /// </summary>
        /// <param name="ifcItems">Прочитанные из модели IFC-олементы (объекты)</param>
        /// <param name="isNeedCreateLogicalModelItems">
        /// Создавать или нет только логические (без геометрии) ModelItem в том случае, 
        /// когда для указанных в правиле классов из модели не получилось получить геомерию (logical == false, Solid = null)
        /// </param>
        /// <param name="modelItemsByGlobalId">Словарь ModelItem-ов по ObjectId</param>
        /// <param name="modelItemsByIfcType">Вложенный словарь ModelItem-ов по ключу типа IFC объекта и ObjectId в качестве ключа IFC ModelItem-а</param>
        /// <param name="modelItemsByGuid">Словарь ModelItem-ов по Guid</param>
        /// <param name="faceMPtrsWithModelItems">Словарь ModelItem-ов по граням IFC-объектов</param>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void CreateModelItems(
            List<IfcItem> ifcItems,
            bool isNeedCreateLogicalModelItems,
            out Dictionary<string, ModelItem> modelItemsByGlobalId,
            out Dictionary<string, Dictionary<string, ModelItem>> modelItemsByIfcType,
            out Dictionary<Guid, ModelItem> modelItemsByGuid,
            out Dictionary<MbRefItemPtr, ModelItem> faceMPtrsWithModelItems)
        {
            modelItemsByGlobalId = new Dictionary<string, ModelItem>();
            modelItemsByIfcType = new Dictionary<string, Dictionary<string, ModelItem>>();
            modelItemsByGuid = new Dictionary<Guid, ModelItem>();
            faceMPtrsWithModelItems = new Dictionary<MbRefItemPtr, ModelItem>();

            //Создаем по каждому найденному IfcItem по одному ModelItem
            foreach (var ifcItem in ifcItems)
            {
                // Items without meshes or whose mesh fails to build into a solid keep solid null.
                MbSolid solid = null;
                //Если полигональная модель (IfcMesh) присутствует, то строим по ней тело
                if (ifcItem.Meshes != null && ifcItem.Meshes.Any())
                {
                    var mbMesh = CreateMergedMbMeshByIfcMeshes(ifcItem.Meshes);

                    if (mbMesh != null)
                        ActionSolid.MeshSolid(mbMesh, new MbGridShellParams(new MbSNameMaker(), null), ref solid);
                }

                // Solid-less items are kept only as logical items when requested; otherwise they
                // are dropped from every dictionary.
                if (!isNeedCreateLogicalModelItems && solid == null) continue;

                var modelItem = new ModelItem(ifcItem, solid);

                //Заполняем словарь с ключем - тип IFC объекта, вложенным словарем с ключем ObjectId IFC ModelItem-а (MiObject) и значением самого объекта
                if (modelItem.TypeLower != null)
                {
                    // TypeLower is lowered again so the type key matches the lowered rule types
                    // even if the property is not fully lowercase.
                    var type = modelItem.TypeLower.ToLower();
                    if (modelItemsByIfcType.ContainsKey(type))
                    {
                        // On a duplicate ObjectId the first item wins in every dictionary; later
                        // ones are silently ignored.
                        if (!modelItemsByIfcType[type].ContainsKey(modelItem.ObjectId)) modelItemsByIfcType[type].Add(modelItem.ObjectId, modelItem);
                    }
                    else
                    {
                        modelItemsByIfcType.Add(type, new Dictionary<string, ModelItem>() { { modelItem.ObjectId, modelItem } });
                    }
                }
                
                var guid = ifcItem.Id;
                if (!modelItemsByGuid.ContainsKey(guid)) modelItemsByGuid.Add(guid, modelItem);
                if (!modelItemsByGlobalId.ContainsKey(modelItem.ObjectId)) modelItemsByGlobalId.Add(modelItem.ObjectId, modelItem);

                //Заполняем словарь для инструментов проверок позиций центральных линиях к объектам по граням IFC-объектов
                if (solid != null)
                {
                    var faces = new List<MbFace>();
                    solid.GetFaces(faces);
                    foreach (var face in faces)
                    {
                        // A face shared by several solids stays mapped to the first item that owns
                        // it.
                        if (!faceMPtrsWithModelItems.ContainsKey(face.MPtr)) faceMPtrsWithModelItems.Add(face.MPtr, modelItem);
                    }
                }
            }
        }

        /// <summary>
        /// Создание словаря: Guid родительского элемента - множество Guid всех его потомков
        /// </summary>
        /// <param name="modelItemsByGuid">Словарь ModelItem-ов по Guid</param>
        public static Dictionary<Guid, HashSet<Guid>> CreateIfcGuidParentStructure(Dictionary<Guid, ModelItem> modelItemsByGuid)
        {
            var ifcGuidParentStructure = new Dictionary<Guid, HashSet<Guid>>(); //Guid родителя - множество Guid потомков
            foreach (var kvpModelItem in modelItemsByGuid)
            {
                Guid parentMiObjectGuid = kvpModelItem.Key;

                var miObject = kvpModelItem.Value;
                if (miObject == null) continue;
                var ifcItem = miObject.IfcItem;
                if (ifcItem == null) continue;

                var childrenGuid = ifcItem.ParentId; //Guid элемента-родителя
                //Пока существует родительский guid...
                while (!childrenGuid.Equals(Guid.Empty))
                {
                    //Формирование словаря по guid родителя и множеству guid детей
                    if (ifcGuidParentStructure.ContainsKey(childrenGuid)) ifcGuidParentStructure[childrenGuid].Add(parentMiObjectGuid);
                    else ifcGuidParentStructure.Add(childrenGuid, new HashSet<Guid>() { parentMiObjectGuid });

                    // A parent not in the dictionary is still recorded as a key, but the walk
                    // cannot go further above it.
                    if (!modelItemsByGuid.ContainsKey(childrenGuid)) childrenGuid = Guid.Empty;
                    else
                    {
                        var mi = modelItemsByGuid[childrenGuid];

                        //Продолжение цикла (поиск guid следующего родителя)
                        childrenGuid = mi != null && mi.IfcItem != null ? mi.IfcItem.ParentId : Guid.Empty;
                    }
                }
            }
            return ifcGuidParentStructure;
        }

        /// <summary>
        /// В отличии от словаря ifcGuidParentStructure в словаре guidParentStructure нет пустых значений: всегда заполнены оба элемента (ключ и значение)
        /// </summary>
        public static Dictionary<string, HashSet<string>> CreateGlobalIdParentStructure(
            Dictionary<Guid, ModelItem> modelItemsByGuid,
            Dictionary<Guid, HashSet<Guid>> ifcGuidParentStructure)
        {
            var guidParentStructure = new Dictionary<string, HashSet<string>>();
            foreach (var ifcGuidParStr in ifcGuidParentStructure)
            {
                var childrenGuid = ifcGuidParStr.Key; //Guid родительского элемента
                var hashSetParentGuids = ifcGuidParStr.Value; //Множество Guid его потомков
                // Parent guids without a ModelItem are skipped here, so every key and value in the
                // result maps to a real ObjectId.
                if (modelItemsByGuid.ContainsKey(childrenGuid))
                {
                    string strChildrenObjectId = modelItemsByGuid[childrenGuid].ObjectId;
                    // A key is added even if none of its descendants resolve, leaving an empty
                    // set.
                    if (!guidParentStructure.ContainsKey(strChildrenObjectId)) guidParentStructure.Add(strChildrenObjectId, new HashSet<string>());

                    foreach (var parGuid in hashSetParentGuids)
                    {
                        if (modelItemsByGuid.ContainsKey(parGuid))
                        {
                            string strParGuid = modelItemsByGuid[parGuid].ObjectId;
                            guidParentStructure[strChildrenObjectId].Add(strParGuid); //Родительскому элементу может быть задано множество детей
                        }
                    }
                }
            }
            return guidParentStructure;
        }

        /// <summary>
        /// Проверка столкновений для объектов на сете MbSolid-ов
        /// </summary>
        /// <param name="miSolidPairs">Пары объектов для проверки (отфильтрованные до Bim-объектов с геометрией)</param>
        /// <param name="faceIntersectionLinesDictionary">Словарь с информацией о линиях пересечения </param>
        /// <param name="touchSurfacesDictionary">Словарь с информацией о поверхностях соприкосновения</param>
        /// <param name="csDlg">Функция обратного вызова</param>
        /// <param name="tolerance">Точность проверок</param>
        /// <param name="isStopOnFirstHit">Останавливаться ли при первом столкновении</param>
        /// <param name="isInvert">Включен ли режим инверсии</param>
        /// <param name="outputResult">Режим вывода результата (при false записи в проверку не добавляются)</param>
        /// <param name="objectIdPairsWithoutCollisions">Пары объектов без столкновений (найденные пары из него удаляются)</param>
        /// <param name="checkCollisions">Проверка, заполняемая найденными столкновениями</param>
        /// <param name="ctpr">Инструмент для отображения информации о работе проверок</param>
        /// <param name="callback">Обратный вызов - колбэк</param>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void CheckModelItemSolidsCollisions(
            List<Tuple<ModelItem, ModelItem>> miSolidPairs,
            Dictionary<string, Dictionary<string, List<double>>> faceIntersectionLinesDictionary,//Словарь с информацией о линиях пересечения
            Dictionary<string, Dictionary<string, List<List<List<double>>>>> touchSurfacesDictionary,//Словарь с информацией о поверхностях соприкосновения
            cs_delegate csDlg,
            double tolerance,
            bool isStopOnFirstHit,
            bool isInvert,
            bool? outputResult,
            Dictionary<string, Tuple<string, string>> objectIdPairsWithoutCollisions,
            RC.JsReportCheck checkCollisions,
            CheckToolProgressReporter ctpr,
            McNetCallBack callback
        )
        {
            bool isFillLinesDictionary = faceIntersectionLinesDictionary != null;
            bool isFillSurfacesDictionary = touchSurfacesDictionary != null;
            // Exactly one of the two dictionaries must be given: both null or both set makes the
            // method return without checking anything.
            if (isFillLinesDictionary == isFillSurfacesDictionary ||
                miSolidPairs == null ||
                csDlg == null ||
                Double.IsNaN(tolerance) || tolerance < 0 ||
                objectIdPairsWithoutCollisions == null ||
                checkCollisions == null ||
                ctpr == null ||
                callback == null) return;

            foreach (var modelItemPair in miSolidPairs)
            {
                // One progress step per pair, taken before any work, so the bar advances even for
                // pairs that yield no collision.
                ProgressBarDoStep(ctpr, callback);

                // A fresh utility per pair keeps the two solids alone in the scene, so hits are
                // only ever reported between the pair's own left and right solid.
                var mbCollisionDetectionUtility = new MbCollisionDetectionUtility();
                // Touch tolerance is set only in surface mode; in line mode the utility keeps its
                // own default.
                if (isFillSurfacesDictionary) mbCollisionDetectionUtility.SetTouchTolerance(tolerance);
                // The tags 1 and 2 mark which solid of the pair is left and which is right.
                mbCollisionDetectionUtility.AddSolid(modelItemPair.Item1.Solid, new MbPlacement3D(), (IntPtr)1);
                mbCollisionDetectionUtility.AddSolid(modelItemPair.Item2.Solid, new MbPlacement3D(), (IntPtr)2);
                var cdetQuery = new CdetQueryExtended(csDlg, true, false, isStopOnFirstHit, modelItemPair);
                mbCollisionDetectionUtility.CheckCollisions(cdetQuery.get_query());

                //По заполненному из функции обратного вызова словарю строим данные в проверку
                foreach (var keyValuePairMiLeft in cdetQuery.Result)
                {
                    string objectIdLeft = keyValuePairMiLeft.Key;
                    foreach (var keyValuePairMiRight in cdetQuery.Result[objectIdLeft])
                    {
                        var csCollisionInfoExt = keyValuePairMiRight.Value;
                        var objectIdRight = csCollisionInfoExt.ModelItemRight.ObjectId;

                        // The left id is taken again from the collision info, so removals below
                        // use the object the hit actually names rather than the outer dictionary
                        // key.
                        objectIdLeft = csCollisionInfoExt.ModelItemLeft.ObjectId;

                        //Формируем проверки
                        if (outputResult != false)
                        {
                            //Заполняем строку в Checks.checkCollisions
                            if (isFillLinesDictionary)
                            {
                                //FaceIntersectionLines
                                List<double> faceIntersectionLines = null;
                                if (faceIntersectionLinesDictionary.ContainsKey(csCollisionInfoExt.ModelItemLeft.ObjectId) &&
                                    faceIntersectionLinesDictionary[csCollisionInfoExt.ModelItemLeft.ObjectId].ContainsKey(csCollisionInfoExt.ModelItemRight.ObjectId))
                                {
                                    faceIntersectionLines = faceIntersectionLinesDictionary[csCollisionInfoExt.ModelItemLeft.ObjectId][csCollisionInfoExt.ModelItemRight.ObjectId];
                                }
                                //Если список не пустой, то он распределен по 6 элементов на отрезок
                                if (faceIntersectionLines != null)
                                    if (!faceIntersectionLines.Any() || faceIntersectionLines.Count % 6 != 0) faceIntersectionLines = null;
                                checkCollisions.Entries.Add(new RC.JsReportCheckEntry(true.ToString(), new List<string>() { objectIdLeft }, new List<string>() { objectIdRight })
                                {
                                    // In invert mode the entry is flagged so that a found
                                    // collision is shown as a positive result.
                                    IsOutputPositive = isInvert,
                                    FaceIntersectionLines = faceIntersectionLines
                                });
                            }
                            else if (isFillSurfacesDictionary)
                            {
                                //SurfaceTouchVertices
                                List<List<List<double>>> surfaceTouchVertices = null;
                                if (touchSurfacesDictionary.ContainsKey(csCollisionInfoExt.ModelItemLeft.ObjectId) &&
                                    touchSurfacesDictionary[csCollisionInfoExt.ModelItemLeft.ObjectId].ContainsKey(csCollisionInfoExt.ModelItemRight.ObjectId))
                                {
                                    surfaceTouchVertices = touchSurfacesDictionary[csCollisionInfoExt.ModelItemLeft.ObjectId][csCollisionInfoExt.ModelItemRight.ObjectId];
                                }
                                if (surfaceTouchVertices != null)
                                    if (!surfaceTouchVertices.Any()) surfaceTouchVertices = null;
                                checkCollisions.Entries.Add(new RC.JsReportCheckEntry(true.ToString(), new List<string>() { csCollisionInfoExt.ModelItemLeft.ObjectId }, new List<string>() { csCollisionInfoExt.ModelItemRight.ObjectId })
                                {
                                    IsOutputPositive = isInvert,
                                    SurfaceTouchVertices = surfaceTouchVertices
                                });
                            }
                        }
                        //Удаляем из пар для проверки уже найденную пару
                        objectIdPairsWithoutCollisions.Remove(objectIdLeft + objectIdRight);
                        objectIdPairsWithoutCollisions.Remove(objectIdRight + objectIdLeft);
                    }
                }
            }
        }

        #endregion

        #region Кнтуры (вложенность или нет)

        /// <summary>
        /// Определение взаимного расположения контуров (внешние или внутренние).
        /// На выходе список списков индексов контуров: группы внешних и внутренних контуров чередуются,
        /// внутренние контуры каждой группы рекурсивно разбиваются на следующие группы
        /// </summary>
        /// <param name="contours">Контуры</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="contoursDefinedOutsideInside">Выходной параметр - группы индексов контуров (внешние, затем внутренние и т.д.)</param>
        private static void DefineOutsideInsideContours(List<MbContour> contours, double tolerance, List<List<int>> contoursDefinedOutsideInside)
        {
            //На выходе contoursDefinedOutsideInside - пустой список на входе, а на выходе группы индексов контуров
            if (contoursDefinedOutsideInside == null || contours == null || !contours.Any()) return;

            //2-й и последущие заходы
            if (contoursDefinedOutsideInside.Any())
            {
                //Если групп не меньше 2, а предпоследняя группа пуста
                if (contoursDefinedOutsideInside.Count >= 2 && !contoursDefinedOutsideInside[contoursDefinedOutsideInside.Count - 2].Any())
                {
                    //Удаляем предпоследнюю (пустую) группу
                    contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 2);
                    //Если последняя группа пуста, то удаляем и ее
                    if (!contoursDefinedOutsideInside.Last().Any()) contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 1);
                    // Stopping here prevents endless recursion on a set of mutually overlapping
                    // contours that never separates.
                    return; //Удалили пустые группы - выходим
                }
                //Если последний список для хранения пуст
                else if (!contoursDefinedOutsideInside.Last().Any())
                {
                    //Если контуров больше не осталось, то прерываем
                    contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 1);
                    return;
                }
                else if (contoursDefinedOutsideInside.Last().Count == 1) return; //Если в последней группе один контур, то разбивать ее не нужно
            }

            var indicesOfContours = new List<int>(); //Индексы контуров, которые требуется проверить
            if (!contoursDefinedOutsideInside.Any())
            {
                //Первый заход - берем все контуры
                for (int i = 0; i < contours.Count; i++)
                {
                    indicesOfContours.Add(i);
                }
            }
            else
            {
                //Grab/save last list of contours for verificate
                foreach (var lastListIndex in contoursDefinedOutsideInside.Last())
                {
                    indicesOfContours.Add(lastListIndex);
                }

                //Remove saved last list of contours
                contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 1);
            }

            //Заведение еще двух групп для обработки контуров из последней группы
            for (int i = 0; i < 2; i++)
            {
                contoursDefinedOutsideInside.Add(new List<int>()); //Группа внешних и группа внутренних контуров
            }

            foreach (var indexContour in indicesOfContours)
            {
                var contourBase = contours[indexContour];
                bool isOutside = true;
                foreach (var indexSecondContour in indicesOfContours)
                {
                    if (indexContour != indexSecondContour)
                    {
                        var secondContour = contours[indexSecondContour];
                        var controlData = new MbControlData();
                        contourBase.GetBasisPoints(controlData);
                        // A contour counts as inner as soon as one of its basis points lies inside
                        // another contour within tolerance; otherwise it stays outer.
                        for (uint pointCount = controlData.Count(), point = 0; point < pointCount; point++)
                        {
                            var cartPoint = new MbCartPoint();
                            if (controlData.GetPoint(point, cartPoint) && secondContour.PointLocation(cartPoint, tolerance) == MbeLocation.loc_Inside)
                            {
                                isOutside = false;
                                break;
                            }
                        }
                        if (!isOutside) break;
                    }
                }
                // The outer group is the second to last one, the inner group the last one,
                // matching the two groups just added.
                if (isOutside) contoursDefinedOutsideInside[contoursDefinedOutsideInside.Count - 2].Add(indexContour);
                else contoursDefinedOutsideInside.Last().Add(indexContour);
            }

            //Обрабатываем новые контуры
            DefineOutsideInsideContours(contours, tolerance, contoursDefinedOutsideInside);
        }

        #endregion

        /// <summary>
        /// Другой вариант - double.TryParse
        /// </summary>
        public static Boolean DoubleTryParse(string stringValue, out double doubleValue)
        {
            // Any number style is accepted and parsed with the shared program culture, not the
            // thread culture.
            return double.TryParse(stringValue, NumberStyles.Any, Globals.Culture, out doubleValue);
        }

        /// <summary>
        /// Заполнение словаря ModelItem-ов по ifcObjectIds.
        /// По информации, содержащейся в json-файле, модельные элементы заполняются в словарь modelItemsToFill.
        /// </summary>
        /// <param name="modelItemsToFill">Словарь для заполнения</param>
        /// <param name="ifcObjectIds">Словарь пар: тип-множество GlobalId</param>
        /// <param name="isNotIfcObjectsSelectedCurrent">Включен ли выбор центральных линий объектов</param>
        /// <param name="allModelItems">Словарь всех найденных в модели (с учетом выбранного модельного решения) ModelItem-ов</param>
        /// <param name="jsRQIsCheckIfcObjectsCurrent">В случае равенства false, нет объектов для проверки в указанной группе (левой или правой) согласно указанному в json-файле с правилом</param>
        public static void FillModelItemsByIfcObjects(
            Dictionary<string, ModelItem> modelItemsToFill,
            Dictionary<string, HashSet<IfcIdSet>> ifcObjectIds,
            bool isNotIfcObjectsSelectedCurrent,
            Dictionary<string, ModelItem> allModelItems,
            bool jsRQIsCheckIfcObjectsCurrent)
        {
            //В этом методе заполняется modelItemsToFill, если это требуется по правилу
            if (!jsRQIsCheckIfcObjectsCurrent || modelItemsToFill == null || ifcObjectIds == null || allModelItems == null)
                return;

            foreach (var ifcObjectTypeGlobalIdPair in ifcObjectIds)
            {
                foreach (var ifcObject in ifcObjectTypeGlobalIdPair.Value)
                {
                    //Префикс "G" обязателен, т.к. осуществляется поиск по ObjectId ModelItem-ов
                    string objectId = "G" + ifcObject.GlobalId;
                    if (!String.IsNullOrWhiteSpace(objectId) && allModelItems.ContainsKey(objectId))
                        modelItemsToFill.Add(objectId, allModelItems[objectId]);
                }
            }
            //Если словарь пуст и центральные линии объектов не выбраны, то берем все объекты модели
            if (!modelItemsToFill.Any() && !isNotIfcObjectsSelectedCurrent)
                foreach (var ifcItemKeyValue in allModelItems) modelItemsToFill.Add(ifcItemKeyValue.Key, ifcItemKeyValue.Value);
        }

        #endregion
    }
}
