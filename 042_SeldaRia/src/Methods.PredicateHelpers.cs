using Pelvira;
using Pelvira.Bim;
using Util = Pelvira.Bim.Util;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Parser;
using Pelvira.Runtime;
using Newtonsoft.Json;
using SeldaRia.ReportClasses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace SeldaRia
{
    using BelneNor;
    using Math = System.Math;
    /// <summary>
    /// Main functional class of plugin
    /// </summary>
    #region Methods

    public static partial class Methods
    {
        /// <summary>
        /// Finds two points on the element's centre line. Cached points for non-IFC objects are
        /// used first. Otherwise every vertex of the solid's bounding cube is projected onto an
        /// axis through an origin. Returns false, with both points at the default position, when
        /// the item is null or has no solid cube. For example, with the origin at (0,0,0), axis
        /// (1,0,0) and cube x from -2 to 3, the points are (-2,0,0) and (3,0,0).
        /// </summary>
        private static bool GetCenterLinePoints(ModelItem modelItem, Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> notIfcObjectsCenterLinesPoints,
            out MbCartPoint3D pointStart, out MbCartPoint3D pointEnd)
        {
            bool success = false;
            pointStart = new MbCartPoint3D();
            pointEnd = new MbCartPoint3D();
            if (modelItem != null)
            {
                // Keys are object ids, so a cached pair always wins over any geometry the item
                // carries.
                if (notIfcObjectsCenterLinesPoints.ContainsKey(modelItem.ObjectId))
                {
                    pointStart = notIfcObjectsCenterLinesPoints[modelItem.ObjectId].Item1;
                    pointEnd = notIfcObjectsCenterLinesPoints[modelItem.ObjectId].Item2;
                    success = true;
                }
                else
                if (modelItem.Solid != null && modelItem.Solid.cube != null)
                {
                    // An IFC item with a placement uses the placement origin and its X axis. Any
                    // other solid uses the bounding cube centre and the global X axis.
                    bool isIfcWithOrigin = false;  // для ifc возможен перевод объекта, и получение правильных минимальных точек не произойдет
                    if (modelItem.IfcItem != null && modelItem.IfcItem.Placement != null)
                    {
                        isIfcWithOrigin = true;
                    }
                    MbCartPoint3D modelOrigin = null;
                    if (isIfcWithOrigin)
                    {
                        var modelItemOrigin = modelItem.IfcItem.Placement.Origin;
                        modelOrigin = new MbCartPoint3D(modelItemOrigin.X, modelItemOrigin.Y, modelItemOrigin.Z);
                    }
                    else
                    if (modelItem.Solid.cube.Center != null)
                    {
                        modelOrigin = modelItem.Solid.cube.Center;
                    }
                    if (modelOrigin != null)
                    {
                        var vector = new Vector3d(1, 0, 0);
                        if (isIfcWithOrigin)
                        {
                            vector = modelItem.IfcItem.Placement.AxisX;
                        }
                        var cube = modelItem.Solid.cube;

                        //Двигаем вдоль вектора в обе стороны в бесконечность от origin точки и находим минимальные/максимальные значения.
                        //Минимальные/максимальные значения будут являться принадлежащими центральной линии точками объекта
                        //(не работает с криволинейными объектами)

                        double minProj = double.NaN;
                        double maxProj = double.NaN;
                        var dlines = new List<double>();
                        for (int i = 0; i < cube.verticesCount; i++)
                        {
                            var p = new MbCartPoint3D();
                            cube.GetVertex(i, p);
                            var pp = new Vector3d(p.x - modelOrigin.x, p.y - modelOrigin.y, p.z - modelOrigin.z);
                            // Signed length of the vertex offset along the axis; dividing by the
                            // axis length keeps the value a true distance when the axis is not a
                            // unit vector. It is still used as a multiplier on the raw axis below,
                            // so both end points land correctly only when the axis has length 1.
                            double proj = pp.DotProduct(vector) / vector.Length;
                            dlines.Add(proj);
                        }

                        // Negative projections lie behind the origin and feed the start point;
                        // zero or positive ones lie ahead and feed the end point. The start
                        // therefore takes the most negative value and the end the largest value.
                        foreach (var proj in dlines)
                        {
                            if (proj < 0d)
                            {
                                if (double.IsNaN(minProj) || Util.FLT(proj, minProj))
                                {
                                    minProj = proj;
                                }
                            }
                            else
                            {
                                if (double.IsNaN(maxProj) || Util.FGT(proj, maxProj))
                                {
                                    maxProj = proj;
                                }
                            }
                        }

                        // If no vertex lies behind the origin, the start point is placed at the
                        // origin. When no vertex lies ahead, the end point is placed one unit
                        // along the axis from the origin.
                        if (double.IsNaN(minProj))
                        {
                            minProj = 0;
                        }
                        if (double.IsNaN(maxProj))
                        {
                            maxProj = 1;
                        }

                        pointStart = new MbCartPoint3D(modelOrigin + new MbVector3D(vector.X * minProj, vector.Y * minProj, vector.Z * minProj));
                        pointEnd = new MbCartPoint3D(modelOrigin + new MbVector3D(vector.X * maxProj, vector.Y * maxProj, vector.Z * maxProj));

                        success = true;
                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Метод получает набор значений из строки, разделенных символом новой
        /// строки. Пустые значения в набор не включаются
        /// </summary>
        /// <param name="str">Исходная строка, из которой будет
        /// получен набор значений</param>
        /// <returns>Возвращает набор значений из строки</returns>
        public static HashSet<string> GetNewLinedValuesFromString(string str)
        {
            var result = new HashSet<string>();
            if (!String.IsNullOrEmpty(str))
            {
                foreach (var value in str.Split(Environment.NewLine))
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        result.Add(value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Преобразование значения типа object в число вещественного типа
        /// </summary>
        /// <param name="obj">Объект, из которого будет получено число</param>
        /// <returns>Возвращает полученное число типа double
        /// в случае невозможности преобразования возвращает double.NaN</returns>
        public static double GetDoubleValue(object obj)
        {
            double result = double.NaN;
            double doubleResult;
            string str = ConvertToString(obj);
            if (DoubleTryParse(str, out doubleResult))
            {
                result = doubleResult;
            }
            return result;
        }



        /// <summary>
        /// Получение подходящих пар трехмерных объектов для дальнейших проверок
        /// </summary>
        /// <param name="modelItemsLeft">Трехмерные объекты левой части сравнения</param>
        /// <param name="modelItemsRight">Трехмерные объекты правой части сравнения</param>
        /// <param name="checkType">Тип проверки</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <returns>Возвращает коллекцию подходящих пар трехмерных объектов на проверку</returns>
        private static List<Tuple<ModelItem, ModelItem>> GetUniqueModelItemPairs(List<ModelItem> modelItemsLeft, List<ModelItem> modelItemsRight,
            int checkType, double tolerance)
        {
            // Returns unordered pairs with no repeats: A–B is skipped once B–A has been taken.
            // Items are never paired with themselves. Only pairs whose bounding cubes pass the
            // cube test for the check type are kept.
            var modelItemPairsToCheckForMinDistance = new List<Tuple<ModelItem, ModelItem>>();
            var combinedModelItemIdsKeysForCube = new HashSet<string>();
            foreach (var modelItemLeft in modelItemsLeft)
            {
                foreach (var modelItemRight in modelItemsRight)
                {
                    // The key is two ids joined together with no separator. Different id pairs
                    // that happen to join into the same text are treated as one pair.
                    if (modelItemLeft.ObjectId != modelItemRight.ObjectId &&
                    !combinedModelItemIdsKeysForCube.Contains(modelItemLeft.ObjectId + modelItemRight.ObjectId))
                    {
                        // The reversed order is stored, so the mirror pair (right, left) is
                        // recognised when it comes up later in the loops.
                        combinedModelItemIdsKeysForCube.Add(modelItemRight.ObjectId + modelItemLeft.ObjectId);

                        // Check types other than Intersection and Touch produce no pairs.
                        if (checkType == (int)Globals.CheckTypeMode.Intersection)
                        {
                            if (IsCubesIntersect(modelItemLeft.Cube, modelItemRight.Cube, tolerance))
                            {
                                modelItemPairsToCheckForMinDistance.Add(new Tuple<ModelItem, ModelItem>(modelItemLeft, modelItemRight));
                            }
                        }
                        else if (checkType == (int)Globals.CheckTypeMode.Touch)
                        {
                            if (IsTouchDistanceBetweenCubes(modelItemLeft.Cube, modelItemRight.Cube, tolerance))
                            {
                                modelItemPairsToCheckForMinDistance.Add(new Tuple<ModelItem, ModelItem>(modelItemLeft, modelItemRight));
                            }
                        }
                    }
                }
            }
            return modelItemPairsToCheckForMinDistance;
        }

        /// <summary>
        /// Проверка одиночного значения на удовлетворение заданным условиям сравнения
        /// </summary>
        /// <param name="value">Сравниваемое значение</param>
        /// <param name="mode">Режим сравнения</param>
        /// <param name="formula">Формула</param>
        /// <param name="valueLexeme">Лексема, "заменяющая" основное сравниваемое значение при выполнении проверки формул
        /// в св-вах исходных объектов ф-я - длины сторон прямоугольников</param>
        /// <param name="leftLimit">Левая граница</param>
        /// <param name="rightLimit">Правая граница</param>
        /// <param name="itemLeft">Левый трехмерный объект</param>
        /// <param name="itemRight">Правый трехмерный объект</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <param name="formulaResult">Значение, полученное в результате формулы</param>
        /// <returns>Возвращает результат попадания в заданное условие</returns>
        private static bool? IsNumericValueMatch(double value, Globals.NumericCompareMode mode, string formula,
            string valueLexeme, List<double> leftLimit, double rightLimit, ModelItem itemLeft, ModelItem itemRight, double tolerance,
            out double formulaResult)
        {
            formulaResult = double.NaN;
            bool? result = null;
            if (mode == Globals.NumericCompareMode.Formula)
            {
                // The lock is taken on the formula string instance, so calls sharing the same
                // string object run one at a time. The string must not be null, because lock
                // throws on null.
                lock (formula)
                {
                    if (!String.IsNullOrWhiteSpace(formula))
                    {
                        var mcParser = new McParser();
                        Dictionary<string, Tuple<List<string>, List<string>>> savedPropertyLexemes =
                            new Dictionary<string, Tuple<List<string>, List<string>>>();
                        string separatorLexeme;
                        // Splits the formula at its comparison operator and gathers the property
                        // lexemes for the left and right objects. The operator is returned in
                        // separatorLexeme.
                        ParseFormula(formula, savedPropertyLexemes, out separatorLexeme);

                        string validFormulaText = string.Empty;
                        if (!String.IsNullOrWhiteSpace(separatorLexeme))
                        {
                            if (savedPropertyLexemes.Any())
                            {
                                // Only the first parsed entry is used. Its key is the formula text
                                // with the operator still inside, and that operator is removed
                                // here.
                                string formulaTextWithParserValues = savedPropertyLexemes.First().Key;
                                formulaTextWithParserValues =
                                    formulaTextWithParserValues.Remove(formulaTextWithParserValues.IndexOf(separatorLexeme),
                                        separatorLexeme.Length);

                                bool isErrorExist = false;
                                // начнем с 1, т.к. 0 будет занимать значение
                                int lexemeIndex = 1;
                                // конструкция для запуска циклов по левым и правым свойствам
                                for (int isLeftModelItemValue = 0; isLeftModelItemValue < 2; isLeftModelItemValue++)
                                {
                                    if (isErrorExist)
                                        break;
                                    bool isLeft = isLeftModelItemValue == 0;
                                    ModelItem itemLeftOrRight = isLeft ? itemLeft : itemRight;
                                    // A missing right object stops the loop without marking an
                                    // error. The formula then goes ahead with the left parameters
                                    // only.
                                    if (itemLeftOrRight == null)
                                        break;
                                    foreach (string lexemeFromList in isLeft
                                        ? savedPropertyLexemes.First().Value.Item1
                                        : savedPropertyLexemes.First().Value.Item2)
                                    {
                                        if (AddParameterToParser(ref formulaTextWithParserValues, lexemeFromList,
                                            isLeft, itemLeftOrRight, mcParser, lexemeIndex))
                                        {
                                            lexemeIndex++;
                                        }
                                        else
                                        {
                                            isErrorExist = true;
                                            break;
                                        }
                                    }
                                }

                                if (!isErrorExist)
                                {
                                    validFormulaText = formulaTextWithParserValues;
                                }
                            }
                            else
                            {
                                // With no property lexemes, the part after the operator is the
                                // expression. This assumes the formula starts with the operator,
                                // for example ">= 2*Value".
                                validFormulaText = formula.Substring(separatorLexeme.Length).TrimStart();
                            }
                        }

                        if (!String.IsNullOrWhiteSpace(validFormulaText))
                        {
                            // "Value" is replaced with the lexeme by a plain text replacement, so
                            // any other word containing "Value" is changed too.
                            if (!String.IsNullOrWhiteSpace(valueLexeme))
                            {
                                // заменим пользовательское значение value на лексему, если это не просто сравнение размеров
                                validFormulaText = validFormulaText.Replace("Value", valueLexeme);
                            }
                            else
                            if (validFormulaText.Contains("Value"))
                            {
                                // если пользователь использует value для выполнения проверки формул в св-вах исходных объеков,
                                // то ошибка
                                validFormulaText = string.Empty;
                            }

                            if (!String.IsNullOrWhiteSpace(validFormulaText))
                            {
                                if (CalculateFormula(validFormulaText, mcParser, out formulaResult))
                                {
                                    // The operator is read with the comparison value on the left.
                                    // For example, "<" with value 3 and formula result 5 gives
                                    // true.
                                    if (separatorLexeme == "==")
                                    {
                                        result = Util.FEQ(value, formulaResult, tolerance);
                                    }
                                    else if (separatorLexeme == "!=")
                                    {
                                        result = !Util.FEQ(value, formulaResult, tolerance);
                                    }
                                    else if (separatorLexeme == "<")
                                    {
                                        result = Util.FLT(value, formulaResult, tolerance);
                                    }
                                    else if (separatorLexeme == "<=")
                                    {
                                        result = Util.FLE(value, formulaResult, tolerance);
                                    }
                                    else if (separatorLexeme == ">")
                                    {
                                        result = Util.FGT(value, formulaResult, tolerance);
                                    }
                                    else if (separatorLexeme == ">=")
                                    {
                                        result = Util.FGE(value, formulaResult, tolerance);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
                if (leftLimit.Any())
            {
                // All single-limit modes use only the first limit. Range modes take the right
                // bound from rightLimit.
                if (mode == Globals.NumericCompareMode.EqualsToLeftLimit)
                {
                    result = Util.FEQ(value, leftLimit.First(), tolerance);
                }
                else if (mode == Globals.NumericCompareMode.NotEqualsToLeftLimit)
                {
                    result = !Util.FEQ(value, leftLimit.First(), tolerance);
                }
                else if (mode == Globals.NumericCompareMode.LessStrictly)
                {
                    result = Util.FLT(value, leftLimit.First(), tolerance);
                }
                else if (mode == Globals.NumericCompareMode.LessNotStrictly)
                {
                    result = Util.FLE(value, leftLimit.First(), tolerance);
                }
                else if (mode == Globals.NumericCompareMode.GreaterStrictly)
                {
                    result = Util.FGT(value, leftLimit.First(), tolerance);
                }
                else if (mode == Globals.NumericCompareMode.GreaterNotStrictly)
                {
                    result = Util.FGE(value, leftLimit.First(), tolerance);
                }
                else if (mode == Globals.NumericCompareMode.InRangeBothStrictly)
                {
                    result = Util.FGT(value, leftLimit.First(), tolerance) && Util.FLT(value, rightLimit, tolerance);
                }
                else if (mode == Globals.NumericCompareMode.InRangeBothNotStrictly)
                {
                    result = Util.FGE(value, leftLimit.First(), tolerance) && Util.FLE(value, rightLimit, tolerance);
                }
                else if (mode == Globals.NumericCompareMode.InRangeLeftStrictlyRightNotStrictly)
                {
                    result = Util.FGT(value, leftLimit.First(), tolerance) && Util.FLE(value, rightLimit, tolerance);
                }
                else if (mode == Globals.NumericCompareMode.InRangeLeftNotStrictlyRightStrictly)
                {
                    result = Util.FGE(value, leftLimit.First(), tolerance) && Util.FLT(value, rightLimit, tolerance);
                }
                else if (mode == Globals.NumericCompareMode.InList || mode == Globals.NumericCompareMode.NotInList)
                {
                    bool valuesContainLeftLimit = false;
                    foreach (var val in leftLimit)
                    {
                        if (Util.FEQ(value, val, tolerance))
                        {
                            valuesContainLeftLimit = true;
                            break;
                        }
                    }
                    result = (mode == Globals.NumericCompareMode.InList && valuesContainLeftLimit) ||
                        (mode == Globals.NumericCompareMode.NotInList && !valuesContainLeftLimit);
                }
            }
            return result;
        }
        /// <summary>
        /// Проверка строки на удовлетворение заданным условиям сравнения
        /// </summary>
        /// <param name="value">Сравниваемая строка</param>
        /// <param name="compareMode">Режим сравнения</param>
        /// <param name="values">Множество строк для сравнения</param>
        /// <param name="regex">Регулярное выражение</param>
        /// <returns>Возвращает результат попадания в заданное условие</returns>
        private static bool IsStringValueMatch(string value, Globals.StringCompareMode compareMode,
            HashSet<string> values, Regex regex)
        {
            bool result = false;
            // In Regex mode a null regex gives false. In the other modes an empty or null set
            // gives false, even for NotEquals and NotInList.
            if (compareMode == Globals.StringCompareMode.Regex)
            {
                if (regex != null)
                {
                    result = regex.IsMatch(value);
                }
            }
            else
            {
                if (values != null && values.Any())
                {
                    switch (compareMode)
                    {
                        case Globals.StringCompareMode.Equals:
                            // Equals and NotEquals compare with the first element of the set, and
                            // a HashSet does not keep insertion order.
                            result = value == values.First();
                            break;
                        case Globals.StringCompareMode.NotEquals:
                            result = value != values.First();
                            break;
                        case Globals.StringCompareMode.InList:
                            result = values.Contains(value);
                            break;
                        case Globals.StringCompareMode.NotInList:
                            result = !values.Contains(value);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Сравнивает значения MbCartPoint через N знаков после запятой указанную в tolerance
        /// </summary>
        /// <returns></returns>
        public static bool IsMbCartPointsEqual(MbCartPoint firstPoint, MbCartPoint secondPoint, double tolerance)
        {
            // Only x and y are compared; this is a 2D point.
            return Util.FEQ(firstPoint.x, secondPoint.x, tolerance) && Util.FEQ(firstPoint.y, secondPoint.y, tolerance);
        }

        /// <summary>
        /// Метод получает проекцию вектора, соединяющего два объекта на заданный вектор.
        /// Проекция будет положительной, когда левый объект ближе относительно правого по заданному вектору,
        /// и будет отрицательна, когда правый объект будет ближе относительно левого,
        /// или будет равна нулю, если расположение объектов относительно заданного вектора одинаковы,
        /// при этом оба объекта будут принадлежать одной плоскости
        /// </summary>
        /// <param name="itemLeft">Левый трехмерный объект</param>
        /// <param name="itemRight">Правый трехмерный объект</param>
        /// <param name="vect">Заданный вектор, относительного которого будет определяться,
        /// расстояние вычисленного вектора между объектов</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <param name="distance">Расстояние, полученное проекцией на заданный вектор</param>
        /// <returns>Возвращает результат истинности проекции вычисленного вектора, соединяющего объекты,
        /// относительно заданного вектора. null - если метод не смог вычислить проекцию
        /// </returns>
        private static bool? IsLeftObjNearestThanRightObjByProjVect(ModelItem itemLeft, ModelItem itemRight,
            MbVector3D vect, double tolerance, out double distance)
        {
            // Each side's bounding cube comes from its solid if it has one. Otherwise it is built
            // by merging the cubes of its 3D curves. A side with neither leaves its cube null, and
            // the result is then null.
            bool? result = null;
            distance = 0;
            MbCube cubeFirst = null;
            MbCube cubeSecond = null;
            for (int isLeftModelItemValue = 0; isLeftModelItemValue < 2; isLeftModelItemValue++)
            {
                bool isLeft = isLeftModelItemValue == 0;
                var itemLeftOrRight = isLeft ? itemLeft : itemRight;
                if (itemLeftOrRight.Solid != null)
                {
                    if (isLeft)
                    {
                        cubeFirst = itemLeftOrRight.Solid.cube;
                    }
                    else
                    {
                        cubeSecond = itemLeftOrRight.Solid.cube;
                    }
                }
                else if (IsFlatGeometry(itemLeftOrRight))  // для примитивов не работает получения куба по солиду
                {
                    var cubeItem = new MbCube();
                    foreach (var mbCurve3d in itemLeftOrRight.MbCurves3D)
                    {
                        MbCube curveItemCube = GetMbCurve3DCube(mbCurve3d);
                        if (curveItemCube != null)
                        {
                            cubeItem.Union(cubeItem, curveItemCube);
                        }
                    }
                    if (isLeft)
                    {
                        cubeFirst = cubeItem;
                    }
                    else
                    {
                        cubeSecond = cubeItem;
                    }
                }
            }

            if (cubeFirst != null && cubeSecond != null)
            {
                var pointFirst = new MbCartPoint3D();
                var pointSecond = new MbCartPoint3D();
                // If any component of the direction is negative, the minimum cube corners are
                // compared; otherwise the maximum corners are used. This means the faces being
                // compared are the ones leading along the direction.
                if (Util.FLT(vect.x, 0, tolerance) || Util.FLT(vect.y, 0, tolerance) || Util.FLT(vect.z, 0, tolerance))
                {
                    pointFirst.x = cubeFirst.xMin;
                    pointFirst.y = cubeFirst.yMin;
                    pointFirst.z = cubeFirst.zMin;
                    pointSecond.x = cubeSecond.xMin;
                    pointSecond.y = cubeSecond.yMin;
                    pointSecond.z = cubeSecond.zMin;
                }
                else
                {
                    pointFirst.x = cubeFirst.xMax;
                    pointFirst.y = cubeFirst.yMax;
                    pointFirst.z = cubeFirst.zMax;
                    pointSecond.x = cubeSecond.xMax;
                    pointSecond.y = cubeSecond.yMax;
                    pointSecond.z = cubeSecond.zMax;
                }

                var pointFpointSec = new MbVector3D(pointSecond.x - pointFirst.x, pointSecond.y - pointFirst.y,
                    pointSecond.z - pointFirst.z);
                double vectAbsVal = vect.Length();
                double fpsValAbs = pointFpointSec.Length();
                // A zero-length direction or coincident corners give null, with distance 0.
                if (Util.FEQ(vectAbsVal, 0, tolerance) || Util.FEQ(fpsValAbs, 0, tolerance))
                    return result;
                double cosPhi = (vect.x * pointFpointSec.x + vect.y * pointFpointSec.y +
                    vect.z * pointFpointSec.z) / (vectAbsVal * fpsValAbs);
                // This is the signed projection of the corner-to-corner vector onto the direction.
                // For example, direction (1,0,0) and corners 4 apart along x give a distance of 4
                // and a result of true.
                distance = fpsValAbs * cosPhi;
                // A projection within tolerance of zero leaves the result null.
                if (Util.FGT(distance, 0, tolerance))
                {
                    result = true;
                }
                else if (Util.FLT(distance, 0, tolerance))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Проверка расстояния между трехмерными объектами
        /// на удовлетворение минимальному допустимому расстоянию
        /// </summary>
        /// <param name="itemLeft">Левый трехмерный объект</param>
        /// <param name="itemRight">Правый трехмерный объект</param>
        /// <param name="minDistance">Минимальное расстояние</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <param name="isInvert">Инвертировать результат</param>
        /// <param name="outputResult">Фильтр для выходного результата</param>
        /// <param name="check">вывод данных отчета</param>
        /// <param name="ctpr">Средство передачи о состоянии прогресса для обновления хода выполнения</param>
        /// <param name="callback">Обратный вызов из Multisigma.Core API.</param>
        public static void IsDistanceBetweenObjectsValidToMinDistance(ModelItem itemLeft, ModelItem itemRight, double minDistance, double tolerance,
            bool isInvert, bool? outputResult, JsReportCheck check, CheckToolProgressReporter ctpr, McNetCallBack callback)
        {
            // The check starts as passed and fails only when a distance was measured and breaks
            // the rule. A NaN distance adds no report entry but still moves the progress bar.
            bool isCheckSucceeded = true;

            // выполняем Boolean Intersection
            var distance = GetDistanceBetweenItems(itemLeft, itemRight, tolerance);
            if (!double.IsNaN(distance))
            {
                // Fails when the distance is non-negative and below the minimum. When the minimum
                // is 0, a distance equal to 0 also fails, so touching objects break a zero
                // clearance.
                if ((Util.FEQ(minDistance, 0, tolerance) && Util.FEQ(distance, minDistance, tolerance))
                    || (Util.FGE(distance, 0, tolerance) && Util.FLT(distance, minDistance, tolerance)))
                {
                    isCheckSucceeded = false;
                }
                // The outputResult filter is applied to the raw result before isInvert. Pairs that
                // do not match the filter are skipped but still count toward progress.
                if (outputResult != null && isCheckSucceeded != outputResult)
                {
                    ProgressBarDoStep(ctpr, callback);
                    return;
                }

                string distanceStr = ConvertToString(distance);
                List<string> mainObject = new List<string>() { itemLeft.ObjectId };
                List<string> secondObject = new List<string>() { itemRight.ObjectId };

                var checkEntry = new JsReportCheckEntry(distanceStr, mainObject, secondObject)
                {
                    IsOutputPositive = isInvert ? !isCheckSucceeded : isCheckSucceeded
                };

                // Several checks may add entries at the same time, so access to the shared list is
                // locked.
                lock (check)
                {
                    check.Entries.Add(checkEntry);
                }
            }
            ProgressBarDoStep(ctpr, callback);
        }

        /// <summary>
        /// Проверка, что расстояние между трехмерными объектами
        /// не превышает заданное разрешенное максимальное расстояние
        /// </summary>
        /// <param name="itemLeft">Левый трехмерный объект</param>
        /// <param name="itemRight">Правый трехмерный объект</param>
        /// <param name="maxDistance">Максимальное расстояние</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <param name="isInvert">Инвертировать результат</param>
        /// <param name="outputResult">Фильтр для выходного результата</param>
        /// <param name="check">вывод данных отчета</param>
        /// <param name="ctpr">Средство передачи о состоянии прогресса для обновления хода выполнения</param>
        /// <param name="callback">Обратный вызов из Multisigma.Core API.</param>
        public static void IsDistanceBetweenObjectsValidToMaxDistance(ModelItem itemLeft, ModelItem itemRight, double maxDistance,
            double tolerance, bool isInvert, bool? outputResult, JsReportCheck check, CheckToolProgressReporter ctpr, McNetCallBack callback)
        {
            bool isCheckSucceeded = true;

            // выполняем Boolean Intersection
            var distance = GetDistanceBetweenItems(itemLeft, itemRight, tolerance);
            if (!double.IsNaN(distance))
            {
                // Negative distances never fail the maximum rule. Only a non-negative distance
                // above the maximum fails.
                if (Util.FGE(distance, 0, tolerance) && Util.FGT(distance, maxDistance, tolerance))
                {
                    isCheckSucceeded = false;
                }
                if (outputResult != null && isCheckSucceeded != outputResult)
                {
                    ProgressBarDoStep(ctpr, callback);
                    return;
                }

                string distanceStr = ConvertToString(distance);
                List<string> mainObject = new List<string>() { itemLeft.ObjectId };
                List<string> secondObject = new List<string>() { itemRight.ObjectId };

                var checkEntry = new JsReportCheckEntry(distanceStr, mainObject, secondObject)
                {
                    IsOutputPositive = isInvert ? !isCheckSucceeded : isCheckSucceeded
                };

                lock (check)
                {
                    check.Entries.Add(checkEntry);
                }
            }
            ProgressBarDoStep(ctpr, callback);
        }

        /// <summary> 
        /// Удостоверяется, что объект находится на заданном расстоянии от другого объекта
        /// </summary>
        /// <param name="itemLeft">Левый трехмерный объект</param>
        /// <param name="itemRight">Правый трехмерный объект</param>
        /// <param name="maxDistance">Максимальное расстояние</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <returns>Возвращает результат проверки</returns>
        public static bool IsObjectExistAtDistance(ModelItem itemLeft, ModelItem itemRight, double maxDistance, double tolerance)
        {
            bool? result = null;

            double distance = double.NaN;
            // The cube distance is a quick test. If the bounding cubes are already farther apart
            // than the maximum, the slower solid distance is skipped and the result is false.
            if (GetDistanceBetweenCubes(itemLeft.Cube, itemRight.Cube, tolerance, out distance))
            {
                if (!double.IsNaN(distance) && Util.FGT(distance, maxDistance, tolerance))
                {
                    result = false;
                }
            }

            if (result == null)
            {
                // выполняем Boolean Intersection
                result = false;
                // When the cube test cannot decide, the solid distance must be between 0 and the
                // maximum, inclusive, for a true result.
                var distanceBooleanIntersection = GetDistanceBetweenItems(itemLeft, itemRight, tolerance);
                if (!double.IsNaN(distanceBooleanIntersection) && Util.FGE(distanceBooleanIntersection, 0, tolerance)
                    && Util.FLE(distanceBooleanIntersection, maxDistance, tolerance))
                {
                    result = true;
                }
            }

            return (bool)result;
        }

        /// <summary>
        /// Проверка расстояния между трехмерными объектами
        /// на удовлетворение заданным условиям сравнения
        /// </summary>
        /// <param name="itemLeft">Левый трехмерный объект</param>
        /// <param name="itemRight">Правый трехмерный объект</param>
        /// <param name="compareMode">Условие сравнения</param>
        /// <param name="formula">Формула</param>
        /// <param name="leftLimit">Левая граница</param>
        /// <param name="rightLimit">Правая граница</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <param name="isInvert">Инвертировать результат</param>
        /// <param name="outputResult">Фильтр для выходного результата</param>
        /// <param name="check">вывод данных отчета</param>
        /// <param name="ctpr">Средство передачи о состоянии прогресса для обновления хода выполнения</param>
        /// <param name="callback">Обратный вызов из Multisigma.Core API.</param>
        public static void IsDistanceBetweenObjectsValidToComparator(ModelItem itemLeft, ModelItem itemRight, int compareMode, string formula, List<double> leftLimit, double rightLimit,
            double tolerance, bool isInvert, bool? outputResult, JsReportCheck check, CheckToolProgressReporter ctpr, McNetCallBack callback)
        {
            bool isCheckSucceeded = true;

            // The four one-sided modes may be settled from the bounding cubes alone, against the
            // first limit. In that case the pair is left out of the report and progress is not
            // advanced.
            bool isMinDistanceRange = compareMode == (int)Globals.NumericCompareMode.GreaterStrictly;
            bool isMinDistanceRangeNotStrictly = compareMode == (int)Globals.NumericCompareMode.GreaterNotStrictly;

            bool isMaxDistanceRange = compareMode == (int)Globals.NumericCompareMode.LessStrictly;
            bool isMaxDistanceRangeNotStrictly = compareMode == (int)Globals.NumericCompareMode.LessNotStrictly;


            bool isInclusiveRangeMode = isMinDistanceRange || isMinDistanceRangeNotStrictly ||
                isMaxDistanceRange || isMaxDistanceRangeNotStrictly;
            if (isInclusiveRangeMode)
            {
                if (leftLimit != null && leftLimit.Any())
                {
                    if (IsMinMaxDistanceCheckByCubesSufficient(itemLeft.Cube, itemRight.Cube,
                        isMinDistanceRange || isMaxDistanceRange,
                        isMinDistanceRange || isMinDistanceRangeNotStrictly,
                        leftLimit.First(), outputResult, tolerance)
                    )
                    {
                        return;
                    }
                }
            }

            var distance = GetDistanceBetweenItems(itemLeft, itemRight, tolerance);
            if (!double.IsNaN(distance))
            {
                double formulaResult;
                var isValueMatch = IsNumericValueMatch(distance, (Globals.NumericCompareMode)compareMode, formula, null,
                    leftLimit, rightLimit, itemLeft, itemRight, tolerance, out formulaResult);
                // A null match, which cannot be evaluated, counts as a failure.
                if (isValueMatch != true)
                {
                    isCheckSucceeded = false;
                }

                if (outputResult != null && isCheckSucceeded != outputResult)
                {
                    ProgressBarDoStep(ctpr, callback);
                    return;
                }

                string distanceStr = ConvertToString(distance);
                List<string> mainObject = new List<string>() { itemLeft.ObjectId };
                List<string> secondObject = new List<string>() { itemRight.ObjectId };

                var checkEntry = new JsReportCheckEntry(distanceStr, mainObject, secondObject)
                {
                    IsOutputPositive = isInvert ? !isCheckSucceeded : isCheckSucceeded,
                    FormulaResult = FormulaResultToString(formulaResult, compareMode)
                };

                lock (check)
                {
                    check.Entries.Add(checkEntry);
                }
            }
            ProgressBarDoStep(ctpr, callback);
        }

        /// <summary> проверка что замечание лежит на прямой строительных линий поделившихся на 2 координаты
        /// </summary>
        /// <param name="pointX">Координата точки X</param>
        /// <param name="pointY">Координата точки Y</param>
        /// <param name="pointZ">Координата точки Z</param>
        /// <param name="lineStartX">Координата точки X начала линии</param>
        /// <param name="lineStartY">Координата точки Y начала линии</param>
        /// <param name="lineStartZ">Координата точки Z начала линии</param>
        /// <param name="lineEndX">Координата точки X конца линии</param>
        /// <param name="lineEndY">Координата точки Y конца линии</param>
        /// <param name="lineEndZ">Координата точки Z конца линии</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <returns>Возвращает результат проверки</returns>
        public static bool IsPointOnLine(double pointX, double pointY, double pointZ,
            double lineStartX, double lineStartY, double lineStartZ,
            double lineEndX, double lineEndY, double lineEndZ, double tolerance)
        {
            // A point is on the segment when the two distances from it to the ends add up to the
            // segment length. For example, with ends (0,0,0) and (4,0,0), the point (1,0,0) gives
            // 1+3 = 4.
            var startEnd = Math.Sqrt(Math.Pow(lineEndX - lineStartX, 2) + Math.Pow(lineEndY - lineStartY, 2) +
                Math.Pow(lineEndZ - lineStartZ, 2));

            var startPoint = Math.Sqrt(Math.Pow(pointX - lineStartX, 2) + Math.Pow(pointY - lineStartY, 2) +
                Math.Pow(pointZ - lineStartZ, 2));

            var pointEnd = Math.Sqrt(Math.Pow(lineEndX - pointX, 2) + Math.Pow(lineEndY - pointY, 2) +
                Math.Pow(lineEndZ - pointZ, 2));

            var distanceSum = startPoint + pointEnd;

            // округляем до числа знаков после запятой, заданного точностью
            if (tolerance % 1 > 0)
            {
                string toleranceStr = ConvertToString(tolerance);
                if (toleranceStr != null)
                {
                    // The split uses the decimal separator of Globals.Culture, so it depends on
                    // ConvertToString writing the number in that culture.
                    var toleranceStrSplitted = toleranceStr.Split(Globals.Culture.NumberFormat.NumberDecimalSeparator);
                    if (toleranceStrSplitted != null && toleranceStrSplitted.Length == 2)
                    {
                        int decimalPlace = toleranceStrSplitted[1].Length;

                        startEnd = Math.Round(startEnd, decimalPlace);
                        distanceSum = Math.Round(distanceSum, decimalPlace);
                    }
                }
            }

            return Util.FEQ(startEnd, distanceSum, tolerance);
        }

        /// <summary>
        /// Проверка на плоский объект
        /// </summary>
        /// <returns>Возвращает результат проверки</returns>
        public static bool IsFlatGeometry(ModelItem modelItem)
        {
            // Any item with at least one 3D curve counts as flat geometry, whether or not it also
            // has a solid.
            return modelItem != null && modelItem.MbCurves3D != null && modelItem.MbCurves3D.Any();
        }

        /// <summary>
        /// Проверка, что это примитив, а не сложная геометрия
        /// </summary>
        public static bool IsFlatGeometryPrimitive(ModelItem modelItem)
        {
            return modelItem != null && modelItem.MbCurves3D != null && modelItem.MbCurves3D.Count == 1;
        }

        /// <summary>
        /// Проверка соответствия значения "СВОЙСТВО ОБЪЕКТА" условиям,
        /// заданным в фильтре
        /// </summary>
        /// <param name="objectValue">Значение объекта</param>
        /// <param name="replaceSeparatorPattern">Маска замены разделителя</param>
        /// <param name="comparator">Условие сравнения</param>
        /// <param name="filterConditionValue">Значение фильтра</param>
        /// <param name="rgx">Регулярное выражение</param>
        /// <param name="values">Множество значений</param>
        /// <param name="filterConditionValueDouble">Значение фильтра типа double</param>
        /// <returns>Возвращает результат проверки</returns>
        public static bool IsObjectPropertyValueMatchFilter(string objectValue, string replaceSeparatorPattern,
            Globals.Comparator comparator, string filterConditionValue, Regex rgx, HashSet<string> values, double filterConditionValueDouble)
        {
            bool result = false;
            if (objectValue != null)
            {
                // Regex and List comparators return at once. If their regex or set is null, they
                // fall through to the numeric or text path.
                if (comparator == Globals.Comparator.Regex && rgx != null)
                {
                    return rgx.IsMatch(objectValue);
                }
                if (comparator == Globals.Comparator.List && values != null)
                {
                    return values.Contains(objectValue);
                }

                // The numeric path is used only when the filter value parsed as a number. The
                // object value's separators are rewritten to the current culture's decimal
                // separator before it is parsed. An object value that cannot be parsed gives
                // false.
                if (!double.IsNaN(filterConditionValueDouble))
                {
                    double objectValueDouble;
                    string objectStringValueAlt = Regex.Replace(objectValue, replaceSeparatorPattern, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (DoubleTryParse(objectStringValueAlt, out objectValueDouble))
                    {
                        if (comparator.Equals(Globals.Comparator.Equals))
                        {
                            result = Util.FEQ(objectValueDouble, filterConditionValueDouble);
                        }
                        if (comparator.Equals(Globals.Comparator.Less))
                        {
                            result = Util.FLT(objectValueDouble, filterConditionValueDouble);
                        }
                        if (comparator.Equals(Globals.Comparator.LessOrEqual))
                        {
                            result = Util.FLE(objectValueDouble, filterConditionValueDouble);
                        }
                        if (comparator.Equals(Globals.Comparator.Greater))
                        {
                            result = Util.FGT(objectValueDouble, filterConditionValueDouble);
                        }
                        if (comparator.Equals(Globals.Comparator.GreaterOrEqual))
                        {
                            result = Util.FGE(objectValueDouble, filterConditionValueDouble);
                        }
                    }
                }
                else
                {
                    // On the text path only Equals is supported, as an exact, case-sensitive
                    // match. Every other comparator gives false.
                    if (comparator == Globals.Comparator.Equality)
                    {
                        return objectValue.Equals(filterConditionValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Удостоверяется достаточно ли совершить проверку получения мин/макс расстояния по прямоугольникам
        /// </summary>
        /// <param name="cubeLeft">Прямоугольник левого объекта</param>
        /// <param name="cubeRight">Прямоугольник правого объекта</param>
        /// <param name="isCheckStrictly">Проверка строгого сравнения</param>
        /// <param name="isMinCheck">Проверка на получения минимального значения.
        /// false - проверка на максимальное значение</param>
        /// <param name="validDistance">Допустимое значение для проверки</param>
        /// <param name="outputResult">Фильтр для выходного результата</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <returns>Возвращает результат проверки</returns>
        private static bool IsMinMaxDistanceCheckByCubesSufficient(MbCube cubeLeft, MbCube cubeRight, bool isCheckStrictly,
            bool isMinCheck, double validDistance, bool? outputResult, double tolerance)
        {
            bool result = false;
            double distance;
            // Decides whether the cube distance alone already settles the result that outputResult
            // asks for. In that case the caller can drop the pair without computing the solid
            // distance. It never decides anything when outputResult is null or the cube distance
            // cannot be obtained.
            if (outputResult != null && GetDistanceBetweenCubes(cubeLeft, cubeRight, tolerance, out distance))
            {
                // For a minimum check, a cube gap above the limit means the objects pass, so a
                // filter asking for failures can skip the pair. For a maximum check, a cube gap at
                // or past the limit means the objects fail, so a filter asking for passes can skip
                // the pair.
                if ((isCheckStrictly && isMinCheck && outputResult == false && Util.FGT(distance, validDistance, tolerance))
                    || (!isCheckStrictly && isMinCheck && outputResult == false && Util.FGE(distance, validDistance, tolerance))
                    || (isCheckStrictly && !isMinCheck && outputResult == true && Util.FGE(distance, validDistance, tolerance))
                    || (!isCheckStrictly && !isMinCheck && outputResult == true && Util.FGT(distance, validDistance, tolerance)))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает значения при пересечении прямоугольников
        /// </summary>
        /// <param name="mbCubeFirst">Прямоугольник первого объекта</param>
        /// <param name="mbCubeSecond">Прямоугольник второго объекта</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <returns>Возвращает результат</returns>
        private static bool IsCubesIntersect(MbCube mbCubeFirst, MbCube mbCubeSecond, double tolerance)
        {
            bool result = false;
            // A NaN or negative tolerance always gives false.
            if (mbCubeFirst != null && mbCubeSecond != null && !double.IsNaN(tolerance) && tolerance >= 0
                && mbCubeFirst.Intersect(mbCubeSecond, tolerance))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Удостоверяется, что прямоугольники пересекаются или 
        /// касаются с заданной точностью
        /// </summary>
        /// <param name="mbCubeFirst">Прямоугольник первого объекта</param>
        /// <param name="mbCubeSecond">Прямоугольник второго объекта</param>
        /// <param name="tolerance">Заданная точность</param>
        /// <returns>Возвращает результат</returns>
        private static bool IsTouchDistanceBetweenCubes(MbCube mbCubeFirst, MbCube mbCubeSecond, double tolerance)
        {
            bool result = false;
            double distance;
            if (mbCubeFirst != null && mbCubeSecond != null && !double.IsNaN(tolerance) && tolerance >= 0
                && GetDistanceBetweenCubes(mbCubeFirst, mbCubeSecond, tolerance, out distance)
                && Util.FLE(distance, tolerance, tolerance))
            {
                result = true;
            }
            return result;
        }
    }

    #endregion
}
