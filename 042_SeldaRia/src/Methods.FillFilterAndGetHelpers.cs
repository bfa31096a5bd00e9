/*
 * Builds the model items that later checks run on, filters them, and supplies attribute lookups
 * and geometric measurements for them. FillModelItemsByNotIfcObjects decodes stored geometry into
 * items and maps each solid face back to its item. FillModelItemsByFilteredObjects splits items
 * into a kept and a discarded dictionary by type and by property conditions, and it skips
 * conditions of the Formula kind. FilterByFormulas evaluates those Formula conditions per left and
 * right pair with a parser, and it removes objects from its input dictionaries when their counters
 * run out. Both filters read attributes through string, numeric and bool lookups that fall back on
 * one another, with flags that keep the fallbacks from looping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Runtime.Serialization.Json;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Runtime;


using Newtonsoft.Json;
using Pelvira.Bim;
using Util = Pelvira.Bim.Util;


using System.Globalization;


using Pelvira.Geometry;

namespace SeldaRia
{
    using BelneNor;
    /// <summary>
    /// Методы в качестве функции-приложения для Pelvira и прочие.
    /// </summary>
    public static partial class Methods
    {
        /// <summary>
        /// Создать параметрические объекты и заполнить ими словарь.
        /// </summary>
        /// <param name="modelItemsToFill">Заполняемый словарь параметрических объектов по идентификаторам.</param>
        /// <param name="notIfcObjectIds">Непустые идентификаторы непараметрических объектов.</param>
        /// <param name="allNotIfcObjects">Все непараметрические объекты по идентификаторам.</param>
        /// <param name="notIfcObjectsProperties">Словарь непараметрических свойств по объектам.</param>
        /// <param name="isCheckFlatGeometry">Признак проверки плоскостных объектов.</param>
        /// <param name="isCheckOtherObjects">Признак проверки прочих объектов.</param>
        public static void FillModelItemsByNotIfcObjects(
            Dictionary<string, ModelItem> modelItemsToFill,
            HashSet<long> notIfcObjectIds, Dictionary<long, NotIfcObject> allNotIfcObjects, Dictionary<long, Dictionary<string, string>> notIfcObjectsProperties,
            Dictionary<MbRefItemPtr, ModelItem> faceMPtrsWithModelItems,
            bool isCheckFlatGeometry, bool isCheckOtherObjects)
        {
            // Returns at once when neither geometry kind is requested, because every branch below
            // needs one of the two flags, or when a dictionary that is read or written here is
            // null.
            if (((!isCheckFlatGeometry) && (!isCheckOtherObjects)) || modelItemsToFill == null || notIfcObjectIds == null || allNotIfcObjects == null || faceMPtrsWithModelItems == null)
            {
                return;
            }

            foreach (long id in notIfcObjectIds)
            {
                // Ids of zero or below are skipped, and so are ids with no entry in
                // allNotIfcObjects. An object without a property dictionary is skipped as well, so
                // every item created here carries a properties map.
                if (id > 0 && allNotIfcObjects.ContainsKey(id))
                {
                    NotIfcObject notIfcObject = allNotIfcObjects[id];
                    if (notIfcObject != null && notIfcObjectsProperties.ContainsKey(id))
                    {
                        Dictionary<string, string> properties = notIfcObjectsProperties[id];
                        string type = notIfcObject.Type;

                        // The Solid byte array holds the serialized geometry for both wireframe
                        // and solid objects. The branch taken depends on the item type the reader
                        // produces, not on the Type string.
                        byte[] solid = notIfcObject.Solid;
                        List<string> polylines3d = notIfcObject.Polylines3d;

                        MbItem item = null;
                        MemoryStream msSolid = new MemoryStream(solid);
                        // When the reader fails, the object produces no item. A successfully read
                        // item that is neither a wireframe nor a solid is also ignored.
                        if (ReaderC3D.ReadItem(ref item, msSolid))
                        {
                            if (item is MbWireFrame)
                            {
                                if (isCheckFlatGeometry)
                                {
                                    MbWireFrame wf = item as MbWireFrame;
                                    List<MbCurve3D> curves3d = new List<MbCurve3D> { };
                                    // Edges without a curve are dropped, so curves3d can be
                                    // shorter than edgesCount or even empty.
                                    for (uint i = 0; i < wf.edgesCount; i++)
                                    {
                                        MbEdge edge = wf.GetEdge(i);
                                        if (edge != null)
                                        {
                                            MbCurve3D curve3d = edge.curve;
                                            if (curve3d != null)
                                            {
                                                curves3d.Add(curve3d);
                                            }
                                        }
                                    }

                                    List<Polyline3d> polyline3ds = new List<Polyline3d> { };
                                    if (polylines3d != null)
                                    {
                                        foreach (string plStr in polylines3d)
                                        {
                                            // Polyline strings that CreateFromString cannot turn
                                            // into a polyline are skipped without notice.
                                            Polyline3d pl = Polyline3d.CreateFromString(plStr);
                                            if (pl != null)
                                            {
                                                polyline3ds.Add(pl);
                                            }
                                        }
                                    }

                                    ModelItem modelItemWF = new ModelItem(id, type, curves3d, polyline3ds, properties);
                                    // The first item with a given ObjectId wins. Later items with
                                    // the same id are neither added nor allowed to replace it.
                                    if (modelItemWF.ObjectId != null && !modelItemsToFill.ContainsKey(modelItemWF.ObjectId))
                                    {
                                        modelItemsToFill.Add(modelItemWF.ObjectId, modelItemWF);
                                    }
                                }
                            }
                            else if (item is MbSolid)
                            {
                                if (isCheckOtherObjects)
                                {
                                    MbSolid solidSolid = item as MbSolid;

                                    ModelItem modelItem = new ModelItem(id, type, solidSolid, properties);
                                    if (modelItem.ObjectId != null && !modelItemsToFill.ContainsKey(modelItem.ObjectId))
                                    {
                                        modelItemsToFill.Add(modelItem.ObjectId, modelItem);
                                    }

                                    // Each face pointer of the solid is mapped to its model item,
                                    // so later code can go from a face back to the owning item. A
                                    // face pointer that is already mapped keeps its first owner.
                                    List<MbFace> faces = new List<MbFace> { };
                                    solidSolid.GetFaces(faces);

                                    foreach (MbFace face in faces)
                                    {
                                        if (!faceMPtrsWithModelItems.ContainsKey(face.MPtr))
                                        {
                                            faceMPtrsWithModelItems.Add(face.MPtr, modelItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Заполнить параметрическими объектами доступный и недоступный для проверки словари по объектам из фильтруемого списка.
        /// </summary>
        /// <param name="modelItemsToFill">Доступный для проверки словарь.</param>
        /// <param name="modelItemsToCheckDiscarded">Нефильтруемый недоступный для проверки словарь.</param>
        /// <param name="modelItemsToFilter">Фильтруемый список параметрических объектов.</param>
        /// <param name="isFilterByType">Признак фильтрации по типу.</param>
        /// <param name="objectTypes">Нижний регистр типов объектов.</param>
        /// <param name="isFilterByProperties">Признак фильтрации по свойствам.</param>
        /// <param name="filterSet">Комплект фильтров по свойствам.</param>
        public static void FillModelItemsByFilteredObjects(
            Dictionary<string, ModelItem> modelItemsToFill, Dictionary<string, ModelItem> modelItemsToCheckDiscarded, Dictionary<string, ModelItem> modelItemsToFilter,
            bool isFilterByType, HashSet<string> objectTypes,
            bool isFilterByProperties, FilterClasses.FilterSet filterSet)
        {
            // If modelItemsToFill or modelItemsToFilter is null, both output dictionaries stay
            // unchanged.
            if (modelItemsToFill == null || modelItemsToFilter == null)
            {
                return;
            }

            // Each item lands in one of the two output dictionaries, unless its ObjectId is
            // already there. It is kept when it passes the type test and, if enabled, the property
            // test, and it is discarded otherwise.
            foreach (ModelItem mi in modelItemsToFilter.Values)
            {
                bool isMeetConditions = true;
                // The item's lower-case type is compared with the set exactly as stored, so
                // objectTypes entries must be lower case. An item with a blank type fails. When
                // objectTypes is null, the type test is skipped.
                if (isFilterByType && objectTypes != null)
                {
                    string typeLower = mi.TypeLower;
                    if (String.IsNullOrWhiteSpace(typeLower) || !objectTypes.Contains(typeLower))
                    {
                        isMeetConditions = false;
                    }
                }

                // Filters are combined with OR, and the conditions inside one filter with AND.
                // Example: with filters {Width > 100 AND Material Regex ^conc} and {another
                // filter}, an item with Width 120 and Material Concrete passes through the first
                // filter, and the second is not evaluated. An empty Filters list lets no item
                // pass.
                if (isMeetConditions && isFilterByProperties && filterSet != null && filterSet.Filters != null)
                {
                    bool isMeetFilterCondition = false;
                    foreach (FilterClasses.Filter filter in filterSet.Filters)
                    {
                        bool isMeetSubCondition = true;
                        foreach (FilterClasses.FilterCondition fcond in filter.FilterConditions)
                        {
                            string comparatorStr = fcond.Comparator;
                            // Formula conditions are not evaluated here and count as met, because
                            // FilterByFormulas handles them. A filter made only of Formula
                            // conditions or of conditions with null values therefore passes every
                            // item.
                            if (comparatorStr == "Formula")
                            {
                                continue;
                            }

                            string valueStr = fcond.Value;
                            if (valueStr == null)
                            {
                                continue;
                            }

                            // Comparator text that matches none of the cases below keeps the
                            // Equality mode.
                            Globals.Comparator compareMode = Globals.Comparator.Equality;
                            switch (comparatorStr)
                            {
                                case "Regex":
                                    compareMode = Globals.Comparator.Regex;
                                    break;

                                case "List":
                                    compareMode = Globals.Comparator.List;
                                    break;

                                case "<":
                                    compareMode = Globals.Comparator.Less;
                                    break;

                                case "<=":
                                    compareMode = Globals.Comparator.LessOrEqual;
                                    break;

                                case ">":
                                    compareMode = Globals.Comparator.Greater;
                                    break;

                                case ">=":
                                    compareMode = Globals.Comparator.GreaterOrEqual;
                                    break;
                            }

                            Regex regex = null;
                            if (compareMode == Globals.Comparator.Regex)
                            {
                                RegexOptions regexOptions = RegexOptions.IgnoreCase;
                                // The pattern is the condition value, matched without regard to
                                // letter case. An invalid pattern makes the Regex constructor
                                // throw ArgumentException. The regex is rebuilt for every item and
                                // condition.
                                regex = new Regex(valueStr, regexOptions);
                            }

                            HashSet<string> newLinedValues = new HashSet<string> { };
                            if (compareMode == Globals.Comparator.List)
                            {
                                string tempStr;
                                // In List mode, the condition value holds one allowed value per
                                // line. Empty lines are dropped, and the set removes duplicates.
                                List<string> tempValues = GetNewLinedValuesFromString(valueStr, out tempStr);
                                foreach (string tempValue in tempValues)
                                {
                                    newLinedValues.Add(tempValue);
                                }
                            }

                            // The character class matches a dot, a comma or a vertical bar, and
                            // each one is replaced with the current culture's decimal separator.
                            // Example: under a culture that uses a comma, both 2.5 and 2,5 become
                            // 2,5 before parsing.
                            string decimalSeparatorRegex = @"[.|,]";
                            // valueDouble stays NaN in Regex and List modes and when the value
                            // does not parse. It is passed to the matcher in that state.
                            double valueDouble = Double.NaN;
                            if (compareMode != Globals.Comparator.Regex && compareMode != Globals.Comparator.List)
                            {
                                string valueEdited = System.Text.RegularExpressions.Regex.Replace(valueStr, decimalSeparatorRegex, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                                double temp;
                                if (DoubleTryParse(valueEdited, out temp))
                                {
                                    valueDouble = temp;
                                }
                            }

                            string property = fcond.Property;
                            // The property is looked up first by its full name and then by the
                            // part after the first dot, so Pset.Width can also match an attribute
                            // stored as Width.
                            string propertyNoCat = GetAttributeNameNoCat(property);

                            // When no string attribute matches, numeric and bool attributes are
                            // tried and converted to text. An attribute missing from all three
                            // makes the condition fail, and with it the whole filter.
                            string modelItemPropValue = GetAttributeStringValue(mi, property, propertyNoCat, true, true);
                            if (modelItemPropValue == null)
                            {
                                isMeetSubCondition = false;
                                break;
                            }

                            // The matcher receives every prepared form of the condition value: raw
                            // text, regex, list set and parsed number. A false result fails this
                            // filter, and its remaining conditions are skipped.
                            if (!(IsObjectPropertyValueMatchFilter(modelItemPropValue, decimalSeparatorRegex, compareMode, valueStr, regex, newLinedValues, valueDouble)))
                            {
                                isMeetSubCondition = false;
                                break;
                            }
                        }

                        // The first filter whose conditions all hold is enough, so the remaining
                        // filters are not checked.
                        if (isMeetSubCondition)
                        {
                            isMeetFilterCondition = true;
                            break;
                        }
                    }
                    if (!isMeetFilterCondition)
                    {
                        isMeetConditions = false;
                    }
                }

                if (isMeetConditions)
                {
                    if (!modelItemsToFill.ContainsKey(mi.ObjectId))
                    {
                        modelItemsToFill.Add(mi.ObjectId, mi);
                    }
                }
                else
                {
                    // Every item that fails goes to modelItemsToCheckDiscarded, under the same
                    // first-wins rule on ObjectId.
                    if (!modelItemsToCheckDiscarded.ContainsKey(mi.ObjectId))
                    {
                        modelItemsToCheckDiscarded.Add(mi.ObjectId, mi);
                    }
                }
            }
        }
        
        /// <summary>
        /// Отфильтровать комплекты объектов по наборам формул.
        /// </summary>
        /// <param name="modelItemsLeft">Левый фильтруемый доступный словарь объектов.</param>
        /// <param name="modelItemsRight">Правый фильтруемый доступный словарь объектов.</param>
        /// <param name="modelItemsDiscardedLeft">Левый фильтруемый недоступный словарь объектов.</param>
        /// <param name="modelItemsDiscardedRight">Правый фильтруемый недоступный словарь объектов.</param>
        /// <param name="jsRQ">Правило отношения из Js-файла.</param>
        /// <param name="validPairIds">Вернуть допустимые идентификаторы отфильтрованных пар объектов.</param>
        /// <returns>Вернуть результат.</returns>
        public static bool FilterByFormulas(
            Dictionary<string, ModelItem> modelItemsLeft, Dictionary<string, ModelItem> modelItemsRight,
            Dictionary<string, ModelItem> modelItemsDiscardedLeft, Dictionary<string, ModelItem> modelItemsDiscardedRight,
            RuleClasses.JsRuleQuery jsRQ, out HashSet<string> validPairIds)
        {
            // result has three states: true, false and null. It is null when a formula could not
            // be evaluated to exactly 0 or 1, or when nothing was evaluated. The method returns
            // true only when result is not null.
            bool? result = null;
            validPairIds = new HashSet<string> { };

            List<Dictionary<string, Tuple<List<string>, List<string>>>> formulaSetsLeft = new List<Dictionary<string, Tuple<List<string>, List<string>>>> { };
            List<Dictionary<string, Tuple<List<string>, List<string>>>> formulaSetsRight = new List<Dictionary<string, Tuple<List<string>, List<string>>>> { };
            // Formula sets are gathered for the left filter set and, unless the rule uses a single
            // object list, for the right one. Each list entry comes from one filter, and each key
            // in an entry is one formula with its left and right variable names.
            for (int i = 0; i < 2; i++)
            {
                bool isLeft = (i == 0);
                if (jsRQ.IsSingleObjectList == true && !isLeft)
                {
                    break;
                }
                FilterClasses.FilterSet filterSet = isLeft ? jsRQ.FilterSetLeft : jsRQ.FilterSetRight;
                List<Dictionary<string, Tuple<List<string>, List<string>>>> formulaSets = isLeft ? formulaSetsLeft : formulaSetsRight;
                FillFormulaSets(filterSet, formulaSets);
            }

            HashSet<string> allPairIds = new HashSet<string> { };
            Dictionary<string, int> unsuccessQuantityLeft = new Dictionary<string, int> { };
            Dictionary<string, int> unsuccessQuantityRight = new Dictionary<string, int> { };
            // CreateCheckPairs supplies the pairs to test and the id of every pair. It also
            // supplies, for each left and right object id, a counter that is lowered below on each
            // failed pair.
            List<Tuple<ModelItem, ModelItem>> checkPairs = CreateCheckPairs(
                modelItemsLeft, modelItemsRight, jsRQ.IsSingleObjectList,
                out allPairIds, out unsuccessQuantityLeft, out unsuccessQuantityRight);
            
            // When there are no formulas to apply, every pair id is accepted and the method
            // reports success.
            if ((jsRQ.IsSingleObjectList == true && !formulaSetsLeft.Any()) || (!formulaSetsLeft.Any() && !formulaSetsRight.Any()))
            {
                validPairIds = allPairIds;
                result = false;
            }
            else
            {
                // The left pass runs before the right pass. Objects removed during the left pass
                // remain in checkPairs, so the right pass still sees pairs that contain them.
                for (int leftRightNum = 0; leftRightNum < 2; leftRightNum++)
                {
                    bool isLeft = (leftRightNum == 0);
                    Dictionary<string, ModelItem> dict = isLeft ? modelItemsLeft : modelItemsRight;
                    List<Dictionary<string, Tuple<List<string>, List<string>>>> formulaSets = isLeft ? formulaSetsLeft : formulaSetsRight;

                    // A side without formula sets is skipped. With IsSingleObjectList, the right
                    // list stays empty, so only the left pass does any work.
                    if (formulaSets.Any())
                    {
                        foreach (Tuple<ModelItem, ModelItem> pair in checkPairs)
                        {
                            bool isPairMeetCondition = false;

                            // The formula sets of one side are combined with OR, and the formulas
                            // within a set with AND, in the same way as filters and their
                            // conditions.
                            foreach (Dictionary<string, Tuple<List<string>, List<string>>> formulaSetStr in formulaSets)
                            {
                                bool isMeetFormulaSetStr = true;
                                foreach (KeyValuePair<string, Tuple<List<string>, List<string>>> kvp in formulaSetStr)
                                {
                                    bool isBreak = false;

                                    string formula = kvp.Key;
                                    List<string> variablesLeft = kvp.Value.Item1;
                                    List<string> variablesRight = kvp.Value.Item2;
                                    
                                    // A new parser is created for each formula, so parameters
                                    // bound for one pair and formula do not carry over to the
                                    // next.
                                    Pelvira.Parser.McParser mcParser1 = new Pelvira.Parser.McParser();

                                    // Parameters are numbered from 1 across both sides in order.
                                    // Example: two left variables and one right variable get
                                    // indices 1, 2 and 3. AddParameterToParser receives the
                                    // formula text by reference.
                                    int parameterIndex = 1;
                                    for (int i = 0; i < 2; i++)
                                    {
                                        bool isLeft1 = (i == 0);
                                        if (jsRQ.IsSingleObjectList == true && !isLeft1)
                                        {
                                            break;
                                        }
                                        List<string> variables = isLeft1 ? variablesLeft : variablesRight;
                                        ModelItem modelItem = isLeft1 ? pair.Item1 : pair.Item2;
                                        foreach (string variable in variables)
                                        {
                                            // A variable that cannot be bound fails only this
                                            // formula set. result is set to false rather than
                                            // null, so evaluation goes on with the next set.
                                            if (!AddParameterToParser(ref formula, variable, isLeft1, modelItem, mcParser1, parameterIndex))
                                            {
                                                result = false;
                                                isBreak = true;
                                                break;
                                            }
                                            parameterIndex++;
                                        }
                                    }
                                    if (isBreak)
                                    {
                                        isMeetFormulaSetStr = false;
                                        break;
                                    }

                                    double resultD = -1;
                                    // result is reset before each calculation, so a value left
                                    // over from the previous formula cannot count for this one.
                                    result = null;
                                    if (CalculateFormula(formula, mcParser1, out resultD))
                                    {
                                        // Only exactly 1 or exactly 0 is accepted as a boolean
                                        // result. Any other value, or a failed calculation, leaves
                                        // result null and the check aborts.
                                        if (resultD == 1)
                                        {
                                            result = true;
                                        }
                                        else if (resultD == 0)
                                        {
                                            result = false;
                                        }
                                    }
                                    // A formula that did not evaluate to 0 or 1 aborts the whole
                                    // method. The null result is checked again after each
                                    // enclosing loop so that all of them are left.
                                    if (result == null)
                                    {
                                        break;
                                    }
                                    // One false formula fails its set, and the next set is tried.
                                    if (result == false)
                                    {
                                        isMeetFormulaSetStr = false;
                                        break;
                                    }
                                }
                                if (result == null)
                                {
                                    break;
                                }

                                if (isMeetFormulaSetStr)
                                {
                                    isPairMeetCondition = true;
                                    break;
                                }
                            }
                            if (result == null)
                            {
                                break;
                            }

                            if (isPairMeetCondition)
                            {
                                // A pair id is the two ObjectIds joined with no separator; for
                                // example, 12 and 34 give 1234. Ids are recorded only for two-list
                                // rules. Both passes add to the set, so a pair that passes one
                                // side's sets is recorded whatever the other side's outcome.
                                if (jsRQ.IsSingleObjectList == false)
                                {
                                    validPairIds.Add(pair.Item1.ObjectId + pair.Item2.ObjectId);
                                }
                            }
                            else
                            {
                                // A failed pair lowers the counter of the object on the side being
                                // checked. When the counter reaches zero, the object is removed
                                // from modelItemsLeft or modelItemsRight. Example: a left object
                                // with a counter of 2 is removed after its second failed pair.
                                // Objects without a counter are never removed.
                                string keyStr = isLeft ? pair.Item1.ObjectId : pair.Item2.ObjectId;
                                Dictionary<string, int> unsuccessQuantities = isLeft ? unsuccessQuantityLeft : unsuccessQuantityRight;
                                if (unsuccessQuantities.ContainsKey(keyStr))
                                {
                                    unsuccessQuantities[keyStr]--;
                                    if (unsuccessQuantities[keyStr] == 0)
                                    {
                                        dict.Remove(keyStr);
                                    }
                                }
                            }
                        }
                        // Also leaves the outer side loop, so the right side is not processed
                        // after an aborted left side.
                        if (result == null)
                        {
                            break;
                        }
                    }
                }
            }
            // Returns false when evaluation was aborted. It also returns false when formula sets
            // exist but checkPairs is empty, because result is then never set.
            return result != null;
        }
        
        /// <summary>
        /// Заполнить список наборов формул по набору фильтров.
        /// </summary>
        /// <param name="filterSet">Набор фильтров.</param>
        /// <param name="formulaSets">Список наборов формул.</param>
        private static void FillFormulaSets(FilterClasses.FilterSet filterSet, List<Dictionary<string, Tuple<List<string>, List<string>>>> formulaSets)
        {
            // All Formula conditions of one filter are parsed into the same dictionary, so their
            // formulas form one AND set.
            for (int nFilter = 0; nFilter < filterSet.Filters.Count; nFilter++)
            {
                FilterClasses.Filter filter = filterSet.Filters[nFilter];

                Dictionary<string, Tuple<List<string>, List<string>>> formulaSetStr = new Dictionary<string, Tuple<List<string>, List<string>>> { };
                foreach (FilterClasses.FilterCondition fcond in filter.FilterConditions)
                {
                    if (fcond.Comparator == "Formula")
                    {
                        string error;
                        // When a formula fails to parse, the sets already collected from earlier
                        // filters are cleared. The loop continues, and sets from later filters are
                        // still added.
                        if (!ParseFormula(fcond.Value, formulaSetStr, out error))
                        {
                            formulaSets.Clear();
                        }
                    }
                }

                // A filter with no formula conditions gives an empty dictionary, which is not
                // added, so formulaSets can be shorter than Filters.
                if (formulaSetStr.Any())
                {
                    formulaSets.Add(formulaSetStr);
                }
            }
        }
        
        /// <summary>
        /// Вернуть результат формулы в строковом типе.
        /// </summary>
        /// <param name="formulaResult">Результат формулы в числовом типе.</param>
        /// <param name="compareMode">Режим сравнения, при котором формула выполняется.</param>
        /// <returns>Вернуть результат.</returns>
        private static string FormulaResultToString(double formulaResult, int compareMode)
        {
            // Only the Formula mode produces text: NaN becomes an empty string, and any other
            // number goes through ConvertToString. Every other mode returns null.
            string result = null;
            switch ((Globals.Comparator)compareMode)
            {
                case Globals.Comparator.Formula:
                    result = Double.IsNaN(formulaResult) ? String.Empty : ConvertToString(formulaResult);
                    break;

                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Вернуть строковое значение атрибута параметрического объекта.
        /// </summary>
        /// <param name="modelItem">Параметрический объект.</param>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <param name="attributeNameNoCat">Имя атрибута без категории.</param>
        /// <param name="isCheckNumeric">Признак проверки числового словаря.</param>
        /// <param name="isCheckBool">Признак проверки словаря логических значений.</param>
        /// <returns>Вернуть результат.</returns>
        private static string GetAttributeStringValue(ModelItem modelItem, string attributeName, string attributeNameNoCat, bool isCheckNumeric, bool isCheckBool)
        {
            string result = null;
            if (modelItem != null && attributeName != null)
            {
                // The lookup order is the full name and then the name after the first dot in the
                // string attributes. After that, if enabled, numeric and bool attributes are tried
                // and converted to text.
                if (modelItem.AttributesString.ContainsKey(attributeName))
                {
                    result = modelItem.AttributesString[attributeName];
                }
                else if (attributeNameNoCat != null && modelItem.AttributesString.ContainsKey(attributeNameNoCat))
                {
                    result = modelItem.AttributesString[attributeNameNoCat];
                }
                else
                {
                    bool isFound = false;
                    if (isCheckNumeric)
                    {
                        double valueD;
                        string valueS;
                        bool? valueB;
                        // isCheckString is passed as false, so the numeric lookup cannot call back
                        // into this method. A numeric hit that is NaN counts as missing, and the
                        // bool dictionary is tried next.
                        if (GetAttributeNumericValue(modelItem, attributeName, attributeNameNoCat, false, true, out valueD, out valueS, out valueB))
                        {
                            if (!Double.IsNaN(valueD))
                            {
                                result = ConvertToString(valueD);
                                isFound = true;
                            }
                        }
                    }

                    if (!isFound && isCheckBool)
                    {
                        bool? valueBool = GetAttributeBoolValue(modelItem, attributeName, attributeNameNoCat, false, false);
                        if (valueBool != null)
                        {
                            // A bool value comes back as True or False, the text produced by
                            // bool.ToString.
                            result = valueBool.ToString();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Вернуть значения атрибута параметрического объекта.
        /// </summary>
        /// <param name="modelItem">Параметрический объект.</param>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <param name="attributeNameNoCat">Имя атрибута без категории.</param>
        /// <param name="isCheckString">Признак проверки словаря строкового значения.</param>
        /// <param name="isCheckBool">Признак проверки словаря логических значений.</param>
        /// <param name="resultNumeric">Числовое значение атрибута.</param>
        /// <param name="resultString">Строковое значение атрибута.</param>
        /// <param name="resultBool">Логическое значение атрибута.</param>
        /// <returns>Вернуть результат.</returns>
        private static bool GetAttributeNumericValue(ModelItem modelItem, string attributeName, string attributeNameNoCat, bool isCheckString, bool isCheckBool, out double resultNumeric, out string resultString, out bool? resultBool)
        {
            bool result = false;
            resultNumeric = Double.NaN;
            resultString = null;
            resultBool = null;
            // This follows the same order as the string lookup: the full name, then the name after
            // the first dot in the numeric dictionary, then optional fallbacks. The return value
            // says an attribute was found, not that resultNumeric holds a number, so callers check
            // resultNumeric for NaN.
            if (modelItem != null && attributeName != null)
            {
                if (modelItem.AttributesNumeric.ContainsKey(attributeName))
                {
                    resultNumeric = modelItem.AttributesNumeric[attributeName];
                    result = true;
                }
                else if (attributeNameNoCat != null && modelItem.AttributesNumeric.ContainsKey(attributeNameNoCat))
                {
                    resultNumeric = modelItem.AttributesNumeric[attributeNameNoCat];
                    result = true;
                }
                else
                {
                    bool isFound = false;
                    if (isCheckString)
                    {
                        // The string fallback is asked for bools but not numbers, so this method
                        // is not re-entered. A string hit sets result to true even if the text
                        // does not parse; resultNumeric then stays NaN and resultString is filled.
                        string valueStr = GetAttributeStringValue(modelItem, attributeName, attributeNameNoCat, false, true);
                        if (valueStr != null)
                        {
                            resultString = valueStr;
                            result = true;
                            double valueDouble;
                            if (DoubleTryParse(valueStr, out valueDouble))
                            {
                                resultNumeric = valueDouble;
                                isFound = true;
                            }
                        }
                    }

                    if (!isFound && isCheckBool)
                    {
                        // The bool lookup here uses only the bool dictionary. resultBool is set
                        // and result becomes true whatever the parse gives. resultNumeric changes
                        // only if DoubleTryParse accepts the text True or False.
                        bool? valueBool = GetAttributeBoolValue(modelItem, attributeName, attributeNameNoCat, false, false);
                        if (valueBool != null)
                        {
                            resultBool = valueBool;
                            result = true;
                            double valueDouble;
                            if (DoubleTryParse(valueBool.ToString(), out valueDouble))
                            {
                                resultNumeric = valueDouble;
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Вернуть значения атрибута параметрического объекта.
        /// </summary>
        /// <param name="modelItem">Параметрический объект.</param>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <param name="attributeNameNoCat">Имя атрибута без категории.</param>
        /// <param name="isCheckString">Признак проверки словаря строкового значения.</param>
        /// <param name="isCheckNumeric">Признак проверки числового словаря.</param>
        /// <returns>Вернуть результат.</returns>
        private static bool? GetAttributeBoolValue(ModelItem modelItem, string attributeName, string attributeNameNoCat, bool isCheckString, bool isCheckNumeric)
        {
            bool? result = null;
            if (modelItem != null && attributeName != null)
            {
                // Uses the same name order as the other lookups. The string fallback parses text
                // with Boolean.TryParse, which accepts True or False in any letter case. The
                // numeric fallback passes the number's text through the same parse.
                if (modelItem.AttributesBool.ContainsKey(attributeName))
                {
                    result = modelItem.AttributesBool[attributeName];
                }
                else if (attributeNameNoCat != null && modelItem.AttributesBool.ContainsKey(attributeNameNoCat))
                {
                    result = modelItem.AttributesBool[attributeNameNoCat];
                }
                else
                {
                    bool isFound = false;
                    if (isCheckString)
                    {
                        // The string lookup is asked for numbers but not bools. Its numeric step
                        // can still reach the bool dictionary, but that nested call has both
                        // fallbacks off, so the chain ends there.
                        string valueStr = GetAttributeStringValue(modelItem, attributeName, attributeNameNoCat, true, false);
                        if (valueStr != null)
                        {
                            bool valueBool;
                            if (Boolean.TryParse(valueStr, out valueBool))
                            {
                                result = valueBool;
                                isFound = true;
                            }
                        }
                    }

                    if (!isFound && isCheckNumeric)
                    {
                        double valueDouble;
                        string valueStr;
                        bool? valueBool;
                        if (GetAttributeNumericValue(modelItem, attributeName, attributeNameNoCat, false, false, out valueDouble, out valueStr, out valueBool))
                        {
                            if (!Double.IsNaN(valueDouble))
                            {
                                // Boolean.TryParse accepts only the words True and False, so this
                                // succeeds only when ConvertToString yields one of them.
                                if (Boolean.TryParse(ConvertToString(valueDouble), out bool valueBool2))
                                {
                                    result = valueBool2;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Получить непустые значения из строки.
        /// </summary>
        /// <param name="str">Исходная строка.</param>
        /// <param name="formattedStr">Новая строка.</param>
        /// <returns>Список значений.</returns>
        public static List<string> GetNewLinedValuesFromString(string str, out string formattedStr)
        {
            List<string> result = new List<string> { };
            formattedStr = String.Empty;
            if (!String.IsNullOrEmpty(str))
            {
                // Splits on each character of Environment.NewLine separately. With a two-character
                // newline, the empty piece between the two characters is dropped below along with
                // empty lines. Example: a, CR, LF, b gives a and b. Lines made of spaces are kept.
                string[] strSep = str.Split(Environment.NewLine.ToCharArray());
                foreach (string val in strSep)
                {
                    if (!String.IsNullOrEmpty(val))
                    {
                        result.Add(val);
                        // formattedStr rebuilds the kept values with a newline after each one,
                        // including the last.
                        formattedStr += val + Environment.NewLine;
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Вернуть габарит кривой.
        /// </summary>
        /// <param name="mbCurve3D">Кривая.</param>
        /// <returns>Вернуть результат.</returns>
        public static MbCube GetMbCurve3DCube(MbCurve3D mbCurve3D)
        {
            MbCube result = null;
            if (mbCurve3D != null)
            {
                // The curve fills the box itself. A diagonal that is NaN or not positive yields
                // null instead of a box.
                MbCube mbCube = new MbCube();
                mbCurve3D.CalculateGabarit(mbCube);
                if (mbCube != null && !Double.IsNaN(mbCube.diagonal) && mbCube.diagonal > 0)
                {
                    result = mbCube;
                }
            }
            return result;
        }

        /// <summary>
        /// Вернуть минимальное расстояние между габаритами объектов.
        /// </summary>
        /// <param name="cubeLeft">Габарит левого объекта.</param>
        /// <param name="cubeRight">Габарит правого объекта.</param>
        /// <param name="tolerance">Точность сравнения габаритов.</param>
        /// <param name="distance">Возвращаемое расстояние между габаритами.</param>
        /// <returns>Вернуть результат.</returns>
        public static bool GetDistanceBetweenCubes(MbCube cubeLeft, MbCube cubeRight, double tolerance, out double distance)
        {
            bool result = false;
            distance = Double.NaN;
            if (cubeLeft != null && cubeRight != null)
            {
                // The coordinates of both boxes are passed to McC3D.GetDistanceBetweenItemCubes
                // one by one. Success requires the call to report true and a distance that is
                // neither NaN nor negative. distance can be set even when false is returned.
                if (McC3D.GetDistanceBetweenItemCubes(
                    cubeLeft.xMin, cubeLeft.yMin, cubeLeft.zMin,
                    cubeLeft.xMax, cubeLeft.yMax, cubeLeft.zMax, false,
                    cubeRight.xMin, cubeRight.yMin, cubeRight.zMin,
                    cubeRight.xMax, cubeRight.yMax, cubeRight.zMax, false,
                    tolerance, ref distance))
                {
                    if (!Double.IsNaN(distance) && distance >= 0)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Вернуть минимальное расстояние между параметрическими объектами.
        /// </summary>
        /// <param name="modelItemLeft">Левый параметрический объект.</param>
        /// <param name="modelItemRight">Правый параметрический объект.</param>
        /// <param name="tolerance">Точность сравнения.</param>
        /// <returns>Вернуть результат.</returns>
        public static double GetDistanceBetweenItems(ModelItem modelItemLeft, ModelItem modelItemRight, double tolerance)
        {
            // Picks one of three ways to measure by geometry kind and keeps the smallest distance
            // found. NaN is returned when no case fits the two items or no distance was produced.
            double result = Double.NaN;

            if (modelItemLeft != null && modelItemRight != null)
            {
                if (modelItemLeft.Solid != null && modelItemLeft.Solid.shell != null && modelItemRight.Solid != null && modelItemRight.Solid.shell != null)
                {
                    MbFaceShell faceShell1 = modelItemLeft.Solid.shell;
                    MbFaceShell faceShell2 = modelItemRight.Solid.shell;

                    List<MbShellsDistanceData> shellDistances = new List<MbShellsDistanceData> { };
                    // Distance data is collected for the two shells, and the minimum over all
                    // entries is taken.
                    if (faceShell1.DistanceToShell(faceShell2, 0d, true, tolerance, shellDistances))
                    {
                        for (int k = 0; k < shellDistances.Count; k++)
                        {
                            double dist = shellDistances[k].GetMinDistanse();
                            // A candidate replaces the current minimum when none is held yet or
                            // when Util.FLT accepts it against the current minimum at the given
                            // tolerance.
                            if (Double.IsNaN(result) || Util.FLT(dist, result, tolerance))
                            {
                                result = dist;
                            }
                        }
                    }
                }
                else if (IsFlatGeometry(modelItemLeft) && IsFlatGeometry(modelItemRight))
                {
                    // Every curve of one item is measured against every curve of the other, so the
                    // work grows with the product of the two curve counts.
                    foreach (var curveLeft in modelItemLeft.MbCurves3D)
                    {
                        foreach (var curveRight in modelItemRight.MbCurves3D)
                        {
                            double t1 = Double.NaN, t2 = Double.NaN;
                            double dist = curveLeft.DistanceToCurve(curveRight, ref t1, ref t2);
                            if (Double.IsNaN(result) || Util.FLT(dist, result, tolerance))
                            {
                                result = dist;
                            }
                        }
                    }
                }
                else if ((modelItemLeft.Solid != null && modelItemLeft.Solid.shell != null && IsFlatGeometry(modelItemRight)) ||
                    (modelItemRight.Solid != null && modelItemRight.Solid.shell != null && IsFlatGeometry(modelItemLeft)))
                {
                    // The shell comes from whichever item has a solid, and the curves come from
                    // whichever item is flat. Each face surface is then measured against each
                    // curve.
                    MbFaceShell faceShell1 = modelItemLeft.Solid != null ? modelItemLeft.Solid.shell : modelItemRight.Solid.shell;
                    ModelItem plainModelItem = IsFlatGeometry(modelItemLeft) ? modelItemLeft : modelItemRight;
                    // facesCount and GetSurface index the faces of the shell, and faces without a
                    // surface are skipped.
                    for (SizeT i = 0; i < faceShell1.facesCount; i++)
                    {
                        MbSurface surface = faceShell1.GetSurface(i);
                        if (surface != null)
                        {
                            foreach (var curveRight in plainModelItem.MbCurves3D)
                            {
                                double t1 = Double.NaN, t2 = Double.NaN, t3 = Double.NaN;
                                double dist = surface.DistanceToCurve(curveRight, ref t1, ref t2, ref t3);
                                if (Double.IsNaN(result) || Util.FLT(dist, result, tolerance))
                                {
                                    result = dist;
                                }
                            }
                        }
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Вернуть имя атрибута без категории.
        /// </summary>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <returns>Вернуть результат.</returns>
        private static string GetAttributeNameNoCat(string attributeName)
        {
            string result = null;
            // Returns the text after the first dot: Pset.Width gives Width and A.B.C gives B.C. A
            // name without a dot, or of a single character, gives null.
            if (attributeName.Length > 1)
            {
                int dotIndex = attributeName.IndexOf('.');
                if (dotIndex > -1)
                {
                    result = attributeName.Substring(dotIndex + 1);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Вернуть точку вставки параметрического объекта.
        /// </summary>
        /// <param name="modelItem">Параметрический объект.</param>
        /// <returns>Вернуть результат.</returns>
        private static MbCartPoint3D GetOrigin(ModelItem modelItem)
        {
            // Origin sources, in order: the IFC placement origin, then the centre of the solid's
            // bounding box, then the first curve of a flat primitive.
            var result = new MbCartPoint3D();
            bool isFound = false;
            if (modelItem.IfcItem != null)
            {
                // When IfcItem is set but has no placement, the solid and curve sources are not
                // tried, and null is returned.
                if (modelItem.IfcItem.Placement != null)
                {
                    var origin3d = modelItem.IfcItem.Placement.Origin;
                    result = new MbCartPoint3D(origin3d.X, origin3d.Y, origin3d.Z);
                    isFound = true;
                }
            }
            else if (modelItem.Solid != null && modelItem.Solid.cube != null && modelItem.Solid.cube.Center != null)
            {
                result = modelItem.Solid.cube.Center;
                isFound = true;
            }
            else if (IsFlatGeometryPrimitive(modelItem))
            {
                // Takes the first curve only after IsFlatGeometryPrimitive has accepted the item.
                // A line segment uses its first point, and any other curve writes its centre into
                // result.
                var curve3d = modelItem.MbCurves3D.First();
                if (curve3d is MbLineSegment3D)
                {
                    result = (curve3d as MbLineSegment3D).point1;
                    isFound = true;
                }
                else
                {
                    curve3d.GetCentre(result);
                    isFound = true;
                }
            }
            // Returns null rather than the default-constructed point when no source applied.
            if (!isFound)
            {
                return null;
            }
            return result;
        }
    }
}
