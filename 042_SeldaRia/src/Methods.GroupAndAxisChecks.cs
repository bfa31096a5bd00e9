/*
 * Builds report checks over model items: the sum of a numeric attribute per group, the projected
 * area of groups, the angle and the distance between the axes of object pairs, and duplicates
 * found by bounding boxes. Each public check creates a JsReportCheck and fills its entries. Most
 * checks decide a match through IsNumericValueMatch, while the duplicate check compares boxes
 * instead, and every check flips the positive flag when isInvert is set. The two group checks take
 * the same two-level grouping dictionary and fall back to a single group of all items when it is
 * empty. The area check passes each group to CreateLocationLoops, which projects solids and flat
 * curves onto a plane and joins them into loops. The two pair checks queue one action per
 * unordered valid pair, run the actions in parallel, lock the entry list and step a shared
 * progress reporter.
 */
namespace SeldaRia
{
    using Pelvira;
    using BelneNor;
    using Pelvira.Bim;
    using Util = Pelvira.Bim.Util;
    using Math = System.Math;
    using Pelvira.Geometry;
    using Pelvira.Symbols;
    using Pelvira.Cutter;
    using SeldaRia.ReportClasses;
    using System;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Collections.Generic;

    public static partial class Methods
    {
        /// <summary>
        /// Проверка суммы значения параметра для групп объектов
        /// </summary>
        /// <param name="report">Отчет</param>
        /// <param name="sysName">Имя в системе</param>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="type">Отображаемый класс отчета</param>
        /// <param name="modelItems">Объекты</param>
        /// <param name="groupsByIdByValue">Объекты, сгруппированные по значению параметра для расчета площади</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <param name="compareMode">Способ сравнения значения суммы: равно, не равно, в диапазоне, не в диапазоне</param>
        /// <param name="formula">Формула</param>
        /// <param name="leftLimit">Левая граница</param>
        /// <param name="rightLimit">Правая граница</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="isGroup">Группировать в одну запись</param>
        /// <param name="isInvert">Выполнять преобразование вывода для всех записей отчета</param>
        /// <param name="callback">Возможность остановки проверки</param>
        public static void CheckGroupAttributeSum(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> modelItems,
            Dictionary<string, Dictionary<string, HashSet<ModelItem>>> groupsByIdByValue,
            string attributeName,
            int compareMode,
            string formula,
            double leftLimit,
            double rightLimit,
            double tolerance,
            bool isGroup,
            bool isInvert,
            McNetCallBack callback)
        {
            // A null grouping ends the check before anything is added, so the report gets no check
            // for this call at all.
            if (groupsByIdByValue == null)
            {
                return;
            }


            if (!groupsByIdByValue.Any())
            {
                // With an empty grouping, all modelItems become one group under empty keys. This
                // writes into the caller's dictionary, so anything else given the same instance
                // sees that group too.
                groupsByIdByValue.Add(string.Empty, new Dictionary<string, HashSet<ModelItem>> { { string.Empty, new HashSet<ModelItem>(modelItems) } });
            }

            // The check is added to the report up front, so it appears even when no group yields a
            // sum.
            var checkGroupAttributeSum = new JsReportCheck(sysName, name, type);
            report.Checks.Add(checkGroupAttributeSum);

            // Total of items over all non-null groups. It sizes the progress range and, without
            // grouping, marks the last item so that the single combined entry is written once.
            // Example: groups of 3 and 2 items give 5, and the entry is written after the fifth
            // item.
            int countItems = 0;

            foreach (var value in groupsByIdByValue.Values)
            {
                if (value is null) continue;

                foreach (var group in value.Values)
                {
                    if (group is null) continue;

                    countItems += group.Count;
                }
            }

            var ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, countItems);

            // Derived once outside the loops and passed with the full name to every value lookup.
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);

            // NaN means that no numeric value has been seen yet. It stays NaN for a group whose
            // items all lack a numeric value, and such a group gets no entry. Without grouping,
            // this value and groupItemId are never reset, so they accumulate over all groups.
            double formulaResult = double.NaN;
            var groupItemId = new List<string>();
            int countItem = 0;

            foreach (var kvpGroup in groupsByIdByValue)
            {
                if (kvpGroup.Value is null) continue;

                foreach (var group in kvpGroup.Value.Values)
                {
                    if (group is null) continue;

                    // Grouping resets the sum and the ID list for each inner group; otherwise both
                    // carry over to the next group.
                    if (isGroup)
                    {
                        formulaResult = double.NaN;
                        groupItemId.Clear();
                    }

                    foreach (var el in group)
                    {
                        // Items whose value can't be read, or is NaN, add nothing to the sum, but
                        // their IDs are still listed below.
                        if (GetAttributeNumericValue(el, attributeName, attributeNameNoCat, true, true, out var attributeValue, out _, out _))
                        {
                            if (!double.IsNaN(attributeValue))
                            {
                                // The first numeric value replaces NaN instead of being added to
                                // it, since NaN plus anything stays NaN. Example: values 2.5 and 4
                                // give 2.5 and then 6.5.
                                if (double.IsNaN(formulaResult))
                                    formulaResult = attributeValue;
                            else
                                formulaResult += attributeValue;
                            }
                           
                        }

                        // Every item is listed and counted, numeric or not, so countItem reaches
                        // countItems after the last item.
                        groupItemId.Add(el.ObjectId);
                        countItem++;
                        ProgressBarDoStep(ctpr, callback);
                    }

                    // With grouping, an entry is considered after each inner group; without
                    // grouping, only once, when the running count equals the total.
                    if ((isGroup || countItem == countItems))
                    {
                        // The lower bound is wrapped in a one-element list and no items are passed
                        // for the formula. A NaN sum or a null result from IsNumericValueMatch
                        // leaves the group without an entry.
                        if (!double.IsNaN(formulaResult) &&
                            IsNumericValueMatch(formulaResult, (Globals.NumericCompareMode)compareMode, formula, null, new List<double> { leftLimit }, rightLimit, null, null,
                            tolerance, out var t) is bool isMatch)
                        {
                            // groupItemId is copied because the same list is cleared and reused
                            // for the next group. The right-hand list holds the outer key when
                            // grouping, and a single null otherwise.
                            checkGroupAttributeSum.Entries.Add(new JsReportCheckEntry(ConvertToString(formulaResult), new List<string>(groupItemId),
                                new List<string> { isGroup ? kvpGroup.Key : null })
                            {
                                // isInvert flips the reported outcome without changing the
                                // compared value.
                                IsOutputPositive = isInvert ? !isMatch : isMatch,
                                FormulaResult = FormulaResultToString(t, compareMode)
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Проверка площади группы объектов
        /// </summary>
        /// <param name="report">Отчет</param>
        /// <param name="sysName">Имя в системе</param>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="type">Отображаемый класс отчета</param>
        /// <param name="modelItems">Объекты</param>
        /// <param name="groupsByIdByValue">Объекты, сгруппированные по значению параметра для расчета площади</param>
        /// <param name="vPr">Направление проецирования</param>
        /// <param name="compareMode">Способ сравнения значения разницы: <, <=, равно, не равно, >, >=, в диапазоне, не в диапазоне</param>
        /// <param name="formula">Формула</param>
        /// <param name="leftLimit">Левая граница</param>
        /// <param name="rightLimit">Правая граница</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="isGroup">Группировать в одну запись</param>
        /// <param name="isInvert">Выполнять преобразование вывода для всех записей отчета</param>
        /// <param name="callback">Возможность остановки проверки</param>
        public static void CheckGroupArea(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> modelItems,
            Dictionary<string, Dictionary<string, HashSet<ModelItem>>> groupsByIdByValue,
            MbVector3D vPr,
            int compareMode,
            string formula,
            double leftLimit,
            double rightLimit,
            double tolerance,
            bool isGroup,
            bool isInvert,
            McNetCallBack callback)
        {
            // As in the sum check, a null grouping returns before the check is added.
            if (groupsByIdByValue == null)
            {
                return;
            }

            if (!groupsByIdByValue.Any())
            {
                // Same fallback as the sum check: an empty grouping gets one group of all
                // modelItems, written into the caller's dictionary.
                groupsByIdByValue.Add(string.Empty, new Dictionary<string, HashSet<ModelItem>> { { string.Empty, new HashSet<ModelItem>(modelItems) } });
            }

            var checkGroupArea = new JsReportCheck(sysName, name, type);
            report.Checks.Add(checkGroupArea);

            //Группы создаем всегда, isGroup указывает только есть группировать в ЛР или нет.
            //Так не придется писать много кода для одного и того же.
            List<Tuple<string, HashSet<ModelItem>>> modelItemsGroups = new List<Tuple<string, HashSet<ModelItem>>>();
            // Each tuple pairs a key with the set of items to measure. With grouping, there is one
            // tuple per non-null inner group, keyed by its outer key. Without grouping, the first
            // non-null inner group produces one tuple that holds every item of every group, and
            // then both loops stop.
            foreach (var kvpGroup in groupsByIdByValue)
            {
                if (kvpGroup.Value == null) continue;

                foreach (var group in kvpGroup.Value.Values)
                {
                    if (group == null) continue;

                    string groupedId = null;
                    HashSet<ModelItem> modelItemsGroup = new HashSet<ModelItem>();
                    if (isGroup)
                    {
                        groupedId = kvpGroup.Key;
                        foreach (ModelItem mi in group)
                        {
                            modelItemsGroup.Add(mi);
                        }
                    }
                    else
                    {
                        // The HashSet merges items that appear in more than one group, so each
                        // item is projected once.
                        foreach (var mg in groupsByIdByValue.Values)
                        {
                            foreach (var mi in mg.Values)
                            {
                                foreach (ModelItem m in mi)
                                {
                                    modelItemsGroup.Add(m);
                                }
                            }
                        }
                    }

                    modelItemsGroups.Add(new Tuple<string, HashSet<ModelItem>>(groupedId, modelItemsGroup));
                    if (!isGroup)
                    {
                        break; //Если не группируем, то группа всегда одна.
                    }
                }

                if (!isGroup)
                {
                    break; //Если не группируем, то группа всегда одна.
                }
            }

            foreach (var modelItemsGroup in modelItemsGroups)
            {
                double area = 0;
                List<ModelItem> modelItemsFlat = new List<ModelItem>();

                // totalCube collects the bounding boxes of the items that are kept; it only fixes
                // where the projection plane sits.
                MbCube totalCube = new MbCube();
                List<string> groupItemsId = new List<string>();


                foreach (var item in modelItemsGroup.Item2)
                {
                    MbCube currentCube = null;

                    // An item takes its solid's box when it has one; a solid without a box falls
                    // through to the flat test.
                    if (item.Solid != null && item.Solid.cube != null)
                    {
                        currentCube = item.Solid.cube;
                    }
                    else if (IsFlatGeometry(item))
                    {
                        // A flat item's box is the union of the boxes of its closed curves only,
                        // and open curves are skipped. If any closed curve yields no box, the item
                        // is dropped from both the area and the ID list. A flat item with no
                        // closed curves keeps an empty box and is still passed on.
                        currentCube = new MbCube();
                        foreach (var mbCurve in item.MbCurves3D)
                        {
                            if (mbCurve.IsClosed())
                            {
                                var cube = GetMbCurve3DCube(mbCurve);
                                if (cube != null)
                                {
                                    currentCube.Union(currentCube, cube);
                                }
                                else
                                {
                                    currentCube = null;
                                    break;
                                }
                            }
                        }
                    }

                    // Items with neither a solid box nor flat geometry are left out of the
                    // projection and out of the entry's IDs.
                    if (currentCube != null)
                    {
                        totalCube.Union(totalCube, currentCube);
                        modelItemsFlat.Add(item);
                        groupItemsId.Add(item.ObjectId);
                    }
                }

                MbCartPoint3D mbCartPoint3D = new MbCartPoint3D();
                // The plane's normal is the reverse of the projection direction.
                MbVector3D vPrInverted = -vPr;
                // When Util.FLT holds for any component of the reversed direction, the plane
                // passes through the box's maximum corner; otherwise it passes through the minimum
                // corner. Moving a plane along its own normal does not change the area of an
                // orthogonal projection, so the corner only sets the plane's position.
                if (Util.FLT(vPrInverted.x, 0, tolerance) ||
                    Util.FLT(vPrInverted.y, 0, tolerance) ||
                    Util.FLT(vPrInverted.z, 0, tolerance))
                {
                    mbCartPoint3D.x = totalCube.xMax;
                    mbCartPoint3D.y = totalCube.yMax;
                    mbCartPoint3D.z = totalCube.zMax;
                }
                else
                {
                    mbCartPoint3D.x = totalCube.xMin;
                    mbCartPoint3D.y = totalCube.yMin;
                    mbCartPoint3D.z = totalCube.zMin;
                }

                Plane3d projectionPlane = new Plane3d(new Point3d(mbCartPoint3D.x, mbCartPoint3D.y, mbCartPoint3D.z), new Vector3d(vPrInverted.x, vPrInverted.y, vPrInverted.z));
                // A fresh progress reporter is made for each group and ranged over the kept items,
                // since CreateLocationLoops steps it once per item.
                var ctpr = new CheckToolProgressReporter();
                ctpr.SetRange(5, 100, modelItemsFlat.Count);

                // Polylines that form no closed loop come back in tmp and are not counted in the
                // area.
                CreateLocationLoops(modelItemsFlat, projectionPlane, tolerance, out var locationLoopsList, out var tmp, ctpr, callback);

                // The area is the sum over the joined loops. A group with no kept items ends at 0
                // and is still compared.
                foreach (var locationLoops in locationLoopsList)
                {
                    area += locationLoops.GetArea();
                }

                // The lower bound goes in as a one-element list; a null result leaves this group
                // without an entry.
                if (IsNumericValueMatch(
                    area,
                    (Globals.NumericCompareMode)compareMode,
                    formula,
                    null,
                    new List<double> { leftLimit },
                    rightLimit,
                    null,
                    null,
                    tolerance,
                    out var result) is bool isMatch)
                {
                    // Only the IDs of items that reached the projection are listed, and no
                    // right-hand IDs are given.
                    checkGroupArea.Entries.Add(new JsReportCheckEntry(ConvertToString(area),
                        groupItemsId,
                        null)
                    {
                        IsOutputPositive = isInvert ? !isMatch : isMatch,
                        FormulaResult = FormulaResultToString(result, compareMode)
                    });
                }               
            }
        }

        /// <summary>
        /// Осуществляет проецирование объектов на заданную плоскость
        /// с получением контура сечения (tolerance) и преобразованием
        /// их в LocationLoops и Polyline3d
        /// </summary>
        /// <param name="modelItems">Исходные объекты для проецирования</param>
        /// <param name="plane3d">Плоскость проекции</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="locationLoopsList">По сути - список плоских фигур (замкнутые ломаные заданием множества вершин - 
        /// с учетом расположения в пространстве),
        /// с учетом объединения объектов (выделение контуров)</param>
        /// <param name="polylines3d">Список ломаных (как пространственных объектов, но с учетом ограничения, 
        /// как то, что эти объекты расположены в одной плоскости)</param> 
        /// <param name="ctpr">Прогресс бар</param> 
        /// <param name="callback">Возможность остановки проверки</param>
        /// <param name="maxSpaceGabarite">Максимальное пространство габарита - для анализа начала построения преобразования</param> 
        private static void CreateLocationLoops
            (
            List<ModelItem> modelItems,
            Plane3d plane3d,
            double tolerance,
            out List<LocationLoops> locationLoopsList,
            out List<Polyline3d> polylines3d,
            CheckToolProgressReporter ctpr = null,
            McNetCallBack callback = null,
            double maxSpaceGabarite = 1.0)
        {
            // Both outputs start empty on every call, so results never carry over from an earlier
            // call.
            locationLoopsList = new List<LocationLoops>();
            polylines3d = new List<Polyline3d>();

            // Maps world coordinates into the plane's own frame; it is applied only to the
            // projected flat polylines below.
            Matrix3d matPlane = Matrix3d.WorldToPlane(plane3d);

            // One cutter serves all items, and every join goes through it.
            McHoledAreaCutter mhac = new McHoledAreaCutter();

            foreach (var item in modelItems)
            {
                // Progress advances once per item, but only when both a reporter and a callback
                // are given.
                if (ctpr != null && callback != null)
                {
                    ProgressBarDoStep(ctpr, callback);
                }

                if (item.Solid != null)
                {
                    // Each projected triangle of a solid is joined into the running list. The list
                    // is replaced by the join result every time, so later triangles join with
                    // everything gathered so far.
                    foreach (Polyline3d polyline3d in CreateProjectionTriangles(item.Solid, plane3d, tolerance))
                    {
                        locationLoopsList = mhac.Join(locationLoopsList, polyline3d).ToList();
                    }
                }
                else if (IsFlatGeometry(item))
                {
                    foreach (var polyline3d in item.Polylines3d)
                    {
                        Polyline3d polyline = null;
                        // Projection results that are not curves are skipped.
                        GeEntity3d geEntity3d = polyline3d.OrthoProject(plane3d, new Tolerance(tolerance));
                        if (geEntity3d is Curve3d)
                        {
                            polyline = new Polyline3d((Curve3d)geEntity3d);
                            if (polyline != null)
                            {
                                // The polyline is moved into plane coordinates before any join, so
                                // the cutter sees it in the plane's frame.
                                polyline.TransformBy(matPlane);
                                List<LocationLoops> llls = new List<LocationLoops>();
                                // A trial join into an empty list tests whether the polyline alone
                                // forms any loop. If it does, the polyline is joined into the real
                                // list; if not, it is kept as a plain polyline in polylines3d.
                                llls = mhac.Join(llls, polyline).ToList();
                                if (llls.Any())
                                {
                                    locationLoopsList = mhac.Join(locationLoopsList, polyline).ToList();
                                }
                                else
                                {
                                    polylines3d.Add(polyline);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Проверка угла между осями объектов
        /// </summary>
        /// <param name="report">Отчет</param>
        /// <param name="sysName">Имя в системе</param>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="type">Отображаемый класс отчета</param>
        /// <param name="itemsLeft">Объекты левой части проверили</param>
        /// <param name="itemsRight">Объекты правой части</param>
        /// <param name="validPairIds">ID пар, соответствущих условиям проверки</param>
        /// <param name="notIfcObjectsCenterLinesPoints">Линии осей объектов</param>
        /// <param name="compareMode">Способ сравнения значения разницы: <, <=, равно, не равно, >, >=, в диапазоне, не в диапазоне
        /// </param>
        /// <param name="formula">Формула</param>
        /// <param name="leftLimit">Левая граница</param>
        /// <param name="rightLimit">Правая граница</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="isInvert">Выполнять преобразование вывода для всех записей отчета</param>
        /// <param name="outputResult">Вывод результата</param>
        /// <param name="callback">Возможность остановки проверки</param>
        public static void CheckAngleBetweenObjectsAxes(
           JsReport report,
           string sysName,
           string name,
           string type,
           List<ModelItem> itemsLeft,
           List<ModelItem> itemsRight,
           HashSet<string> validPairIds,
           Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> notIfcObjectsCenterLinesPoints,
           int compareMode,
           string formula,
           List<double> leftLimit,
           double rightLimit,
           double tolerance,
           bool isInvert,
           bool? outputResult,
           McNetCallBack callback
           )
        {
            // The check is added to the report only after all pair actions have run.
            var checkAngleBetweenObjectsAxes = new JsReportCheck(sysName, name, type);

            // One reporter is shared by all parallel actions; its range is set once the number of
            // actions is known.
            var ctpr = new CheckToolProgressReporter();

            HashSet<string> validPairIdsTmp = new HashSet<string>();
            List<System.Action> actions = new List<System.Action>();

            // Every left item is paired with every right item, but an item never pairs with
            // itself, matched by ObjectId.
            for (int countLeft = 0; countLeft < itemsLeft.Count; countLeft++)
            {
                ModelItem itemLeft = itemsLeft[countLeft];
                for (int countRight = 0; countRight < itemsRight.Count; countRight++)
                {
                    ModelItem itemRight = itemsRight[countRight];
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                    {
                        continue;
                    }

                    // The pair key is the two ObjectIds joined, left then right, and only keys
                    // found in validPairIds are processed.
                    string validPairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (validPairIds.Contains(validPairId))
                    {
                        if (!validPairIdsTmp.Contains(validPairId)) // если пара еще не обработана
                        {
                            // The reverse key is stored, so when the same two objects come up in
                            // the other order they are skipped. Example: with A and B on both
                            // sides and both keys valid, (A,B) stores "BA", and the later (B,A)
                            // finds it, so the pair is measured once.
                            validPairIdsTmp.Add(itemRight.ObjectId + itemLeft.ObjectId);

                            // Work is only queued here and runs later in parallel. itemLeft and
                            // itemRight are declared inside each loop pass, so each captured
                            // action keeps its own pair.
                            actions.Add(
                                () =>
                                {
                                    // Each action uses its own helper, so visualization data is
                                    // not shared between threads.
                                    PlacementVisualizationHelper gpgOrigItemCorrected = new PlacementVisualizationHelper();

                                    MbVector3D vectorLeft = new MbVector3D();
                                    MbVector3D vectorRight = new MbVector3D();
                                    // Two passes, left then right, register each item's axes with
                                    // the helper and build that item's axis vector.
                                    for (int countItem = 0; countItem < 2; countItem++)
                                    {
                                        bool isLeftItem = countItem == 0;
                                        var item = isLeftItem ? itemLeft : itemRight;
                                        gpgOrigItemCorrected.SetOrigAxisXAxisZ(item, isLeftItem);

                                        // When GetCenterLinePoints returns false, the helper gets
                                        // no center line for that item, yet the vector below is
                                        // still built from the out points.
                                        if (GetCenterLinePoints(item, notIfcObjectsCenterLinesPoints, out var pointStart, out var pointEnd))
                                        {
                                            gpgOrigItemCorrected.SetCenterLinePoints(pointStart, pointEnd, isLeftItem);
                                        }

                                        MbVector3D vector = new MbVector3D(pointStart, pointEnd);

                                        if (isLeftItem)
                                        {
                                            vectorLeft = vector;
                                        }
                                        else
                                        {
                                            vectorRight = vector;
                                        }
                                    }

                                    // The angle is converted from radians to degrees, so π/2
                                    // becomes 90 before the comparison.
                                    var angle = vectorLeft.Angle(vectorRight) * 180 / Math.PI;

                                    // Both items are passed so the formula can refer to them. A
                                    // null result counts as no match here, unlike the group
                                    // checks, which drop the entry.
                                    var isMatch = IsNumericValueMatch(
                                        angle,
                                        (Globals.NumericCompareMode)compareMode,
                                        formula,
                                        null,
                                        leftLimit,
                                        rightLimit,
                                        itemLeft,
                                        itemRight,
                                        tolerance,
                                        out var t) ?? false;

                                    // With outputResult null, every pair is written; otherwise
                                    // only the pairs whose match equals it.
                                    if (!outputResult.HasValue ||
                                        outputResult.Value == isMatch)
                                    {
                                        // Entries is locked because the actions run on several
                                        // threads, so entry order follows completion order, not
                                        // pair order.
                                        lock (checkAngleBetweenObjectsAxes)
                                        {
                                            checkAngleBetweenObjectsAxes.Entries.Add(new JsReportCheckEntry(ConvertToString(angle),
                                                new List<string> { itemLeft.ObjectId },
                                                new List<string> { itemRight.ObjectId })
                                            {
                                                IsOutputPositive = isInvert ? !isMatch : isMatch,
                                                FormulaResult = FormulaResultToString(t, compareMode),
                                                PlacementVisualization = gpgOrigItemCorrected.GetCoordList()
                                            });
                                        }
                                    }

                                    // Progress steps for every pair, whether or not an entry is
                                    // written.
                                    ProgressBarDoStep(ctpr, callback);
                                });
                        }
                    }
                }
            }

            // The range must be set before the actions start, since each action steps it.
            ctpr.SetRange(5, 100, actions.Count);
            // Parallel.Invoke returns only when every action has finished, and the region calls
            // bracket that whole run.
            ParallelRegion.EnterParallelRegion();
            Parallel.Invoke(actions.ToArray());
            ParallelRegion.ExitParallelRegion();

            report.Checks.Add(checkAngleBetweenObjectsAxes);
        }

        /// <summary>
        /// Проверка расстояния между осями объектов
        /// </summary>
        /// <param name="report">Отчет</param>
        /// <param name="sysName">Имя в системе</param>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="type">Отображаемый класс отчета</param>
        /// <param name="itemsLeft">Объекты левой части проверили</param>
        /// <param name="itemsRight">Объекты правой части</param>
        /// <param name="validPairIds">ID пар, соответствущих условиям проверки</param>
        /// <param name="notIfcObjectsCenterLinesPoints">Линии осей объектов</param>
        /// <param name="compareMode">Способ сравнения значения разницы: &lt;, &le;, равно, не равно, &gt;, &ge;, в диапазоне, не в диапазоне
        /// </param>
        /// <param name="formula">Формула</param>
        /// <param name="leftLimit">Левая граница</param>
        /// <param name="rightLimit">Правая граница</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="isInvert">Выполнять преобразование вывода для всех записей отчета</param>
        /// <param name="outputResult">Вывод результата</param>
        /// <param name="callback">Возможность остановки проверки</param>
        public static void CheckDistanceBetweenObjectsAxes(
           JsReport report,
           string sysName,
           string name,
           string type,
           List<ModelItem> itemsLeft,
           List<ModelItem> itemsRight,
           HashSet<string> validPairIds,
           Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> notIfcObjectsCenterLinesPoints,
           int compareMode,
           string formula,
           List<double> leftLimit,
           double rightLimit,
           double tolerance,
           bool isInvert,
           bool? outputResult,
           McNetCallBack callback)
        {
            // Pairing, deduplication and the parallel run follow the angle check; the check is
            // added to the report after the run.
            var checkDistanceBetweenObjectsAxes = new JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();

            HashSet<string> validPairIdsTmp = new HashSet<string>();
            List<System.Action> actions = new List<System.Action>();

            for (int countLeft = 0; countLeft < itemsLeft.Count; countLeft++)
            {
                ModelItem itemLeft = itemsLeft[countLeft];
                for (int countRight = 0; countRight < itemsRight.Count; countRight++)
                {
                    ModelItem itemRight = itemsRight[countRight];
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                    {
                        continue;
                    }

                    // Same key rule as the angle check: the left-then-right ObjectIds must be in
                    // validPairIds, and the reverse key is stored so each unordered pair runs
                    // once.
                    string validPairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (validPairIds.Contains(validPairId))
                    {
                        if (!validPairIdsTmp.Contains(validPairId)) // если пара еще не обработана
                        {
                            validPairIdsTmp.Add(itemRight.ObjectId + itemLeft.ObjectId);

                            actions.Add(
                                () =>
                                {
                                    // The points and the distance for the pair come back together
                                    // in one array.
                                    MbCartPoint3D[] distance = GetPointsOfDistense(itemLeft, notIfcObjectsCenterLinesPoints, itemRight);

                                    // The compared distance is read from the x of element 4; a
                                    // null match result counts as no match.
                                    var distanceResult = distance[4].x;
                                    var isMatch = IsNumericValueMatch(
                                        distanceResult,
                                        (Globals.NumericCompareMode)compareMode,
                                        formula,
                                        null,
                                        leftLimit,
                                        rightLimit,
                                        itemLeft,
                                        itemRight,
                                        tolerance,
                                        out var t) ?? false;

                                    // Visualization data is built only for pairs that will be
                                    // written, unlike the angle check, which builds it for every
                                    // pair.
                                    if (!outputResult.HasValue ||
                                        outputResult.Value == isMatch)
                                    {


                                        // The left item's helper shows the segment from element 1
                                        // to element 2 of the array.
                                        PlacementVisualizationHelper gpgOrigItem = new PlacementVisualizationHelper();
                                        gpgOrigItem.SetOrigAxisXAxisZ(itemLeft, true);


                                        var pointStart = distance[1];
                                        var pointEnd = distance[2];

                                        gpgOrigItem.SetCenterLinePoints(pointStart, pointEnd, true);

                                        // The right item's helper shows the segment from element 0
                                        // to element 3 of the array.
                                        PlacementVisualizationHelper gpgOrigItem2 = new PlacementVisualizationHelper();
                                        gpgOrigItem2.SetOrigAxisXAxisZ(itemRight, false);


                                        var pointStart2 = distance[0];
                                        var pointEnd2 = distance[3];

                                        gpgOrigItem2.SetCenterLinePoints(pointStart2, pointEnd2, false);
                                        // The right helper's coordinates are appended to the list
                                        // the left helper returns, and that helper's list is read
                                        // again below for the entry.
                                        gpgOrigItem.GetCoordList().AddRange(gpgOrigItem2.GetCoordList());


                                        // Locked for the same reason as in the angle check:
                                        // actions add entries from several threads.
                                        lock (checkDistanceBetweenObjectsAxes)
                                        {
                                            checkDistanceBetweenObjectsAxes.Entries.Add(new JsReportCheckEntry(ConvertToString(distanceResult),
                                                new List<string> { itemLeft.ObjectId },
                                                new List<string> { itemRight.ObjectId })
                                            {
                                                IsOutputPositive = isInvert ? !isMatch : isMatch,
                                                FormulaResult = FormulaResultToString(t, compareMode),

                                                PlacementVisualization = gpgOrigItem.GetCoordList()
                                            });
                                        }
                                    }

                                    // Progress steps for every pair, written or not.
                                    ProgressBarDoStep(ctpr, callback);
                                });
                        }
                    }
                }
            }

            ctpr.SetRange(5, 100, actions.Count);
            ParallelRegion.EnterParallelRegion();
            Parallel.Invoke(actions.ToArray());
            ParallelRegion.ExitParallelRegion();

            report.Checks.Add(checkDistanceBetweenObjectsAxes);
        }

        /// <summary>
        /// Проверка дубликатов
        /// </summary>
        /// <param name="report">Отчет</param>
        /// <param name="sysName">Имя в системе</param>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="type">Отображаемый класс отчета</param>
        /// <param name="items">Объекты</param>
        /// <param name="tolerance">Точность</param>
        /// <param name="isInvert">Выполнять преобразование вывода для всех записей отчета</param>
        /// <param name="outputResult">Выводить объекты: совпадают, не совпадают, все</param>
        /// <param name="callback">Возможность остановки проверки</param>
        public static void CheckDuplicate(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> items,
            double tolerance,
            bool isInvert,
            bool? outputResult,
            McNetCallBack callback)
        {
            // The check is added to the report only after all pairs have been compared.
            var checkDuplicate = new JsReportCheck(sysName, name, type);

            var ctpr = new CheckToolProgressReporter();
            // An empty item list gives a range of zero.
            ctpr.SetRange(5, 100, items.Count * (items.Count - 1));

            HashSet<string> itemsId = new HashSet<string>();
            // With outputResult null or false, every ID starts as a candidate non-duplicate. IDs
            // found in any duplicate pair are removed, and the rest are written as False entries
            // at the end.
            if (!outputResult.GetValueOrDefault())
            {
                foreach (var item in items)
                {
                    itemsId.Add(item.ObjectId);
                }
            }

            HashSet<string> itemsIdTested = new HashSet<string>();

            for (int countMo = 0; countMo < items.Count; countMo++)
            {
                ModelItem itemMo = items[countMo]; //countMo - порядковый номер объекта
                // The inner index starts after the outer one, so each index pair is visited once,
                // and progress steps on every visit.
                for (int countSo = countMo + 1; countSo < items.Count; countSo++)
                {
                    ModelItem itemSo = items[countSo];
                    ProgressBarDoStep(ctpr, callback);

                    // The reversed key is stored, so an object listed more than once in items is
                    // not tested against the same partner again in the other order. Example: for
                    // items A, B, A, the pair (A,B) stores "BA", and the later (B,A) finds it and
                    // is skipped.
                    if (!itemsIdTested.Contains(itemMo.ObjectId + itemSo.ObjectId))
                    {
                        itemsIdTested.Add(itemSo.ObjectId + itemMo.ObjectId);

                        // Only items with the same TypeLower can be duplicates.
                        if (itemMo.TypeLower == itemSo.TypeLower)
                        {
                            MbCube mbCubeMo = null;
                            MbCube mbCubeSo = null;

                            // Two passes build the bounding box of each item in the pair.
                            for (int countItem = 0; countItem < 2; countItem++)
                            {
                                bool isMoItem = countItem == 0;
                                ModelItem item = isMoItem ? itemMo : itemSo;

                                MbCube mbCubeTmp = null;
                                if (item.Solid != null)
                                {
                                    // A solid gives its own box, which may be null.
                                    mbCubeTmp = item.Solid.cube;
                                }
                                else if (IsFlatGeometry(item) && item.MbCurves3D.Any())
                                {
                                    // A flat item's box is the union of its curve boxes, and
                                    // curves without a box are skipped, unlike in the area check.
                                    // Items that are neither solid nor flat with curves keep a
                                    // null box.
                                    var mbCube3d = new MbCube();

                                    foreach (var mbCurve3d in item.MbCurves3D)
                                    {
                                        var mbCube = GetMbCurve3DCube(mbCurve3d);
                                        if (mbCube != null)
                                        {
                                            mbCube3d.Union(mbCube3d, mbCube);
                                        }
                                    }

                                    mbCubeTmp = mbCube3d;
                                }

                                if (isMoItem)
                                {
                                    mbCubeMo = mbCubeTmp;
                                }
                                else
                                {
                                    mbCubeSo = mbCubeTmp;
                                }
                            }

                            // A null box on either side means the pair is not a duplicate;
                            // otherwise the boxes are compared by IsSame within the tolerance.
                            if (mbCubeMo != null &&
                                mbCubeSo != null &&
                                mbCubeMo.IsSame(mbCubeSo, tolerance))
                            {
                                var itemMoId = itemMo.ObjectId;
                                var itemSoId = itemSo.ObjectId;

                                // outputResult null or true writes each duplicate pair with the
                                // value True, so an item may appear in several such entries.
                                if (outputResult != false)
                                {
                                    checkDuplicate.Entries.Add(new JsReportCheckEntry(true.ToString(), new List<string> { itemMoId }, new List<string> { itemSoId })
                                    {
                                        // A duplicate pair is reported positive only when isInvert
                                        // is set.
                                        IsOutputPositive = isInvert
                                    });
                                }

                                if (!outputResult.GetValueOrDefault())
                                {
                                    // Both IDs drop out of the non-duplicate candidates.
                                    itemsId.Remove(itemMoId);
                                    itemsId.Remove(itemSoId);
                                }
                            }
                        }
                    }
                }
            }

            // The remaining IDs matched no other item and are reported positive when isInvert is
            // false. Taken together, null reports both kinds, true reports only duplicates, and
            // false reports only non-duplicates.
            if (!outputResult.GetValueOrDefault())
            {
                foreach (string itemId in itemsId)
                {
                    checkDuplicate.Entries.Add(new JsReportCheckEntry(false.ToString(), new List<string> { itemId }, null)
                    {
                        IsOutputPositive = !isInvert
                    });
                }
            }

            report.Checks.Add(checkDuplicate);
        }
    }
}
