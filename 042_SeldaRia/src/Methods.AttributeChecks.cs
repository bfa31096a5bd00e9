/*
 * Runs model checks and records their outcomes in a JsReport. Each public method builds one
 * JsReportCheck, adds it to report.Checks and fills it with JsReportCheckEntry objects naming the
 * affected ObjectIds; if an int mode or the operator is rejected first, nothing is added. The
 * methods share conventions: outputResult null keeps every entry, while true or false keeps only
 * entries whose raw result equals it, and isInvert flips only IsOutputPositive, never the entry
 * text. Pair-based checks look up validPairIds with keys made by joining the two ObjectIds in
 * left-then-right order. The numeric, string and condition checks queue one closure per item or
 * pair and run them with Parallel.Invoke between the ParallelRegion enter and exit calls, locking
 * the shared check while adding entries. AddParameterToParser puts an attribute value into a
 * parser variable and rewrites the formula text to refer to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Geometry;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.Runtime;
using Pelvira.Bim;
using System.Threading.Tasks;
using SeldaRia.ReportClasses;
using System.Text.RegularExpressions;

namespace SeldaRia
{
    using BelneNor;
    using Action = System.Action;
    public static partial class Methods
    {
        /// <summary>
        /// метод проверки нумерации
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="items">Элементы моделей</param>
        /// <param name="attributeName">Наименование атрибута с номером</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        public static void CheckAttributeNumberingSequence(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> items,
            string attributeName,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null
            )
        {
            // The check is added to the report before the loop, so it appears even when nothing is
            // numbered; at most one entry is added to it, at the very end.
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            // The progress range is sized by the item count because ProgressBarDoStep is called
            // once per item at the end of the loop body.
            ctpr.SetRange(5, 100, items.Count);
            // objectNumbers collects the trailing integer of each usable value, while objectIds
            // collects the ObjectId of every item whatever its value; both feed the single entry.
            List<int> objectNumbers = new List<int>();
            List<string> objectIds = new List<string>();
            // The full attributeName is looked up first, and this second name only when it is not
            // blank and the full name is absent.
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);
            // Once set, this flag stays true for the rest of the loop, so numbers from later items
            // are no longer collected.
            bool isNotNumericValueExists = false;
            for (int i = 0; i < items.Count; i++)
            {
                ModelItem itemCurrent = items[i];

                // Stays empty when neither key is present, which sends the item to the else branch
                // below like a blank value.
                string attributeValueNumber = "";
                // проверяем 
                if (itemCurrent.AttributesString.ContainsKey(attributeName))
                {
                    attributeValueNumber = itemCurrent.AttributesString[attributeName];
                }
                else if (!string.IsNullOrWhiteSpace(attributeNameNoCat)
                    && itemCurrent.AttributesString.ContainsKey(attributeNameNoCat))
                {
                    attributeValueNumber = itemCurrent.AttributesString[attributeNameNoCat];
                }

                // отбираем числовые элементы
                if (!isNotNumericValueExists && !string.IsNullOrWhiteSpace(attributeValueNumber))
                {
                    // формируем цифровые строки с конца первоначальной строки
                    string tempString = "";
                    // Only the trailing run of digits is used: scanning backwards from the last
                    // character and stopping at the first non-digit, "Floor-12" yields "12".
                    char[] stringChars = attributeValueNumber.ToCharArray();
                    for (int charIter = attributeValueNumber.Length - 1; charIter >= 0; charIter--)
                    {
                        char charCurrent = stringChars[charIter];
                        if (!char.IsDigit(charCurrent))
                        {
                            // Stopping here keeps only the trailing digits; if the last character
                            // is not a digit the string stays empty, int.TryParse fails and the
                            // item adds no number without stopping the check, and a digit run too
                            // long for int is skipped the same way.
                            break;
                        }
                        // формируем цифровые строки с конца первоначальной строки
                        tempString = charCurrent + tempString;
                    }

                    // преобразуем в целое число
                    if (int.TryParse(tempString, out int numberDigit))
                    {
                        // добавляем в список меток объектов
                        objectNumbers.Add(numberDigit);
                    }
                }
                // если хоть один элемент не числовой,
                else
                {
                    // A blank or missing value on any item discards the numbers gathered so far,
                    // and the flag sends every later item here too, so the list ends empty and the
                    // result becomes "Error - numbering is empty" even if other items are
                    // numbered.
                    objectNumbers.Clear();

                    isNotNumericValueExists = true;
                }

                // добавляем id-и всех элементов
                objectIds.Add(itemCurrent.ObjectId);
                // The progress step runs for every item, including items whose value was skipped.
                ProgressBarDoStep(ctpr, callback);
            }

            // Starts as a pass; only the tests below can turn it into an error message.
            string outputString = "Numbering is correct";
            bool isOutputPositive = true;

            // Sorting makes the order of the items irrelevant: values 3, 1, 2 become 1, 2, 3 and
            // pass.
            objectNumbers = objectNumbers
                .OrderBy(x => x)
                .ToList();
            if (objectNumbers.Any())
            {
                // Numbering must start at exactly 1; a smallest number of 2 gives "Error - first
                // number is 2".
                if (objectNumbers.First() == 1)
                {
                    // A single number 1 passes with no further test.
                    if (objectNumbers.Count > 1)
                    {
                        for (int i = 0; i < objectNumbers.Count - 1; i++)
                        {
                            // Each neighbour must be exactly one larger: for 1, 2, 4 the test
                            // fails at index 1 and reports 2 as the last correct number, and a
                            // duplicate such as 1, 1, 2 fails at index 0 and reports 1.
                            if (objectNumbers[i] != objectNumbers[i + 1] - 1)
                            {
                                outputString = "Error - last correct number is" + " " + objectNumbers[i];
                                isOutputPositive = false;
                                // Only the first gap is reported.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    outputString = "Error - first number is" + " " + objectNumbers.First();
                    isOutputPositive = false;
                }
            }
            else
            {
                outputString = "Error - numbering is empty";
                isOutputPositive = false;
            }

            // The filter compares the raw pass or fail, before isInvert is applied to
            // IsOutputPositive.
            if (outputResult == null || outputResult == isOutputPositive)
            {
                // The single entry lists the ObjectId of every item, not only the numbered ones,
                // with the outcome message as its text and no second id list.
                check.Entries.Add(new JsReportCheckEntry(outputString, objectIds, null)
                {
                    IsOutputPositive = isInvert ? !isOutputPositive : isOutputPositive
                });
            }
        }
        /// <summary>
        /// Метод проверки положения элемента в пределах другого элемента
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="checkableItems">проверяемые объекты</param>
        /// <param name="boundingItems">ограничивающие объекты</param>
        /// <param name="validPairIds">набор пар id-ов для проверки</param>
        /// <param name="tolerance">абсолютная величина на которую записывается пересечение сделать частью второго</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        public static void CheckIntersectionWithVolume(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> checkableItems,
            List<ModelItem> boundingItems,
            HashSet<string> validPairIds,
            Dictionary<MbRefItemPtr, ModelItem> faceMPtrsWithModelItems,
            double tolerance,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null)
        {
            // Unlike the other checks here, this check is added to report.Checks only after all
            // pairs have been tested.
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            // Progress is sized by the full cross product because a step is taken for every
            // checkable and bounding combination, including pairs that are skipped.
            ctpr.SetRange(5, 100, checkableItems.Count * boundingItems.Count);
            // resultSorted groups outcomes by bounding ObjectId, then by true or false, then as
            // the list of checkable ObjectIds with that outcome; it later becomes one entry per
            // bounding item and outcome.
            Dictionary<string, Dictionary<bool, List<string>>> resultSorted = new();
            foreach (ModelItem checkableItem in checkableItems)
            {
                // повторять
                foreach (ModelItem boundingItem in boundingItems)
                {
                    ProgressBarDoStep(ctpr, callback);
                    // элементы разные и они есть в списке пар
                    if ((checkableItem.ObjectId != boundingItem.ObjectId)
                        && (validPairIds.Contains(checkableItem.ObjectId + boundingItem.ObjectId)))
                    {
                        // result stays null while the outcome is unknown; a pair whose tests all
                        // leave it null gets no entry at all.
                        bool? result = null;
                        double separateDistance = double.NaN;
                        // First a cheap test on the two Cube values: when GetDistanceBetweenCubes
                        // returns true with a positive distance, the pair is marked false without
                        // any geometry work.
                        if (GetDistanceBetweenCubes(checkableItem.Cube, boundingItem.Cube, tolerance, out separateDistance))
                        {
                            if (separateDistance > 0 && !double.IsNaN(separateDistance))
                            {
                                result = false;
                            }
                        }
                        // если не выходит, то пробуем через пересечние геометрии
                        if (result == null)
                        {
                            // Next CheckIsItemFullyIncludeInItem may decide the outcome; a null
                            // answer leaves result unset.
                            var tempResult = CheckIsItemFullyIncludeInItem(checkableItem, boundingItem, tolerance);
                            if (tempResult != null)
                            {
                                result = (bool)tempResult;
                            }
                            // проверяемый объект целиком внутри ограничивающего
                            if (result != true)
                            {
                                // report0 is a throwaway report used only to read the outcome of
                                // CheckIntersections on this single pair; it is never added to the
                                // caller's report, and a fresh McNetCallBack is passed instead of
                                // the caller's callback.
                                JsReport report0 = new();
                                // The pair goes in as two one-item lists with its own pair key,
                                // stopping on the first hit, with isInvert true and outputResult
                                // true.
                                CheckIntersections(report: report0, sysName: "", name: "", type: "",
                                    itemsLeft: new() { checkableItem }, itemsRight: new() { boundingItem },
                                    validPairIds: new() { checkableItem.ObjectId + boundingItem.ObjectId },
                                    isStopOnFirstHit: true,
                                    faceMPtrsWithModelItems: faceMPtrsWithModelItems,
                                    tolerance: tolerance, isInvert: true,
                                    outputResult: true, callback: new McNetCallBack());
                                // Only a first entry whose IsOutputPositive is true turns the
                                // result to true; no entry, or an entry that is not positive,
                                // leaves the earlier false or null unchanged.
                                if (report0.Checks.Any() && report0.Checks.First().Entries.Any())
                                {
                                    var tempp = report0.Checks.First().Entries.First().IsOutputPositive;
                                    if (tempp == true)
                                    {
                                        result = true;
                                    }
                                }
                            }
                        }
                        if (result != null)
                        {
                            // args holds the checkable id and item the bounding id, so one entry
                            // can list every checkable item with the same outcome against that
                            // bounding item.
                            string args = checkableItem.ObjectId;
                            string item = boundingItem.ObjectId;
                            bool value = (bool)result;

                            // The three branches create the outer key, create the inner true or
                            // false list, or append to the existing list; a checkable item that
                            // pairs with several bounding items appears under each of them.
                            if (!resultSorted.ContainsKey(item))
                            {
                                resultSorted.Add(item, new() { { value, new() { args } } });
                            }
                            else if (!resultSorted[item].ContainsKey(value))
                            {
                                resultSorted[item].Add(value, new() { args });
                            }
                            else
                            {
                                resultSorted[item][value].Add(args);
                            }

                        }
                    }
                }
            }

            // The entry text is the outcome as "True" or "False", the second argument lists the
            // checkable ids and the third holds the bounding id.
            foreach (var boundingElement in resultSorted.Keys)
            {
                foreach (var isSettlement in resultSorted[boundingElement].Keys)
                {
                    if (outputResult == null || outputResult == isSettlement)
                    {
                        check.Entries.Add(new JsReportCheckEntry(
                                    isSettlement.ToString(), resultSorted[boundingElement][isSettlement], new() { boundingElement })
                        {
                            IsOutputPositive = isInvert
                                ? !isSettlement
                                : isSettlement
                        });
                    }
                }
            }
            // Added last, so the report still gets this check, with no entries, when no pair
            // produced a result.
            report.Checks.Add(check);
        }
        /// <summary>
        /// метод проверки на числовое значение атрибута
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="modelItems">Элементы</param>
        /// <param name="attributeName">Атрибут</param>
        /// <param name="compareMode">Режим сравнения значения</param>
        /// <param name="formula">Формула</param>
        /// <param name="leftLimit">Левый предел в формуле</param>
        /// <param name="rightLimit">Правый предел</param>
        /// <param name="tolerance">допуск</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        public static void CheckValueOfNumericAttribute(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> modelItems,
            string attributeName,
            int compareMode,
            string formula,
            List<double> leftLimit,
            double rightLimit,
            double tolerance,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null)
        {
            // An int outside the defined NumericCompareMode values ends the method before any
            // check is created, so the report gets nothing for this call.
            if (!Enum.IsDefined(typeof(Globals.NumericCompareMode), compareMode))
            {
                return;
            }
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            // Each item's work is captured as a closure so the whole list can be handed to
            // Parallel.Invoke; the foreach variable is a fresh variable per iteration, so each
            // closure tests its own item.
            List<Action> actions = new List<Action>();
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);

            foreach (ModelItem modelItem in modelItems)
            {
                actions.Add(() =>
                {
                    // result defaults to false, so an item with no value, a NaN value or a null
                    // answer from IsNumericValueMatch is reported as failing.
                    bool result = false;
                    double numericValue = double.NaN;
                    string stringValue = null;
                    bool? boolValue = null;
                    double resultOutNumeric = double.NaN;
                    // Both the full name and the second name are passed; only numericValue is used
                    // here, and the string and bool outputs are ignored.
                    bool isValueFound = GetAttributeNumericValue(modelItem, attributeName, attributeNameNoCat,
                        true, true, out numericValue, out stringValue, out boolValue);
                    if (isValueFound && !double.IsNaN(numericValue))
                    {
                        // null is passed for the pair value and for the second item;
                        // resultOutNumeric is kept to fill the entry's FormulaResult.
                        bool? booloutNumeric = IsNumericValueMatch(numericValue, (Globals.NumericCompareMode)compareMode,
                            formula, null, leftLimit, rightLimit, modelItem, null, tolerance, out resultOutNumeric);

                        if (booloutNumeric != null)
                        {
                            result = (bool)booloutNumeric;
                        }
                    }

                    if (outputResult == null || outputResult == result)
                    {
                        // Entries is one list written from several threads, so adds are serialized
                        // on the check object; the order of entries depends on scheduling, not on
                        // the order of modelItems.
                        lock (check)
                        {
                            // The entry text is the value found, or an empty string when none was
                            // found, so a missing attribute still gives an entry when failures are
                            // kept.
                            check.Entries.Add(new JsReportCheckEntry(
                                double.IsNaN(numericValue) ? string.Empty : ConvertToString(numericValue), new() { modelItem.ObjectId }, null)
                            {
                                IsOutputPositive = isInvert ? !result : result,
                                FormulaResult = FormulaResultToString(resultOutNumeric, compareMode)
                            });
                        }
                    }
                    ProgressBarDoStep(ctpr, callback);
                });
            }

            // The range is set only after all closures are queued, since their count is the number
            // of progress steps; the enter and exit calls bracket the parallel run.
            ctpr.SetRange(5, 100, actions.Count);
            ParallelRegion.EnterParallelRegion();
            Parallel.Invoke(actions.ToArray());
            ParallelRegion.ExitParallelRegion();
        }

        /// <summary>
        /// метод проверки на строковое значение атрибута
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="modelItems">Элементы</param>
        /// <param name="attributeName">Атрибут</param>
        /// <param name="compareMode">Режим сравнения значения</param>
        /// <param name="value">Строковое значение</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        /// <param name="isIgnoreCase">Игнорирование регистра</param>
        public static void CheckValueOfStringAttribute(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> modelItems,
            string attributeName,
            int compareMode,
            string value,
            bool isIgnoreCase,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null)
        {
            // An undefined compareMode ends the method before any check is added to the report.
            if (!Enum.IsDefined(typeof(Globals.StringCompareMode), compareMode))
            {
                return;
            }

            // Plain values are lowercased; a regexp pattern is kept as is and matched with the
            // IgnoreCase option, so classes such as \D or \W keep their meaning.
            if (isIgnoreCase && compareMode != (int)Globals.StringCompareMode.Regex)
            {
                // ToLower uses the current culture, and the attribute value is lowered the same
                // way below, so both sides of a plain comparison match.
                value = value.ToLower();
            }
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> actions = new List<Action>();
            // Only one of regex and values is set: Regex mode builds one Regex from value, and the
            // other modes compare against a set of strings.
            Regex regex = null;
            HashSet<string> values = null;
            if (compareMode == (int)Globals.StringCompareMode.Regex)
            {
                // The pattern is compiled once, outside the per-item closures; an invalid pattern
                // makes the Regex constructor throw here, after the check has already been added
                // to the report.
                regex = new Regex(value, isIgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
            }
            else if (value.Contains(Environment.NewLine))
            {
                // A value containing Environment.NewLine is turned into a set by
                // GetNewLinedValuesFromString, so the test depends on the line separator of the
                // running platform.
                values = GetNewLinedValuesFromString(value);
            }
            else
            {
                // A single-line value becomes a one-element set, so IsStringValueMatch receives a
                // set in both cases.
                values = new HashSet<string> { value };
            }
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);

            foreach (ModelItem modelItem in modelItems)
            {
                actions.Add(() =>
                {
                    // A null return is treated as no value: the item fails and its entry text is
                    // empty.
                    string attributeValue = GetAttributeStringValue(modelItem, attributeName, attributeNameNoCat,
                        true, true);

                    bool result = false;

                    if (attributeValue != null)
                    {
                        string valueToCompare = attributeValue;

                        // The lowered copy is used only for matching, also in Regex mode where the
                        // pattern carries IgnoreCase; the entry text keeps the original
                        // attributeValue.
                        if (isIgnoreCase)
                        {
                            valueToCompare = valueToCompare.ToLower();
                        }

                        result = IsStringValueMatch(valueToCompare, (Globals.StringCompareMode)compareMode, values, regex);
                    }

                    if (outputResult == null || outputResult == result)
                    {
                        // Entries are added under a lock on the check because the closures run
                        // concurrently.
                        lock (check)
                        {
                            check.Entries.Add(new JsReportCheckEntry(
                                attributeValue == null ? string.Empty : attributeValue, new() { modelItem.ObjectId }, null)
                            {
                                IsOutputPositive = isInvert ? !result : result
                            });
                        }
                    }
                    ProgressBarDoStep(ctpr, callback);
                });
            }

            // As in the numeric check, the range equals the number of queued closures, one step
            // each.
            ctpr.SetRange(5, 100, actions.Count);
            ParallelRegion.EnterParallelRegion();
            Parallel.Invoke(actions.ToArray());
            ParallelRegion.ExitParallelRegion();
        }

        /// <summary>
        /// метод проверки на наличие отношения содержимое находится в
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="itemsLeft">Список элементов левой группы</param>
        /// <param name="itemsRight">Список элементов правой группы</param>
        /// <param name="validPairIds">набор пар id-ов для проверки</param>
        /// <param name="ifcGlobalIdParentStructure">структура иерархии элементов: параетн - список дочерних</param>
        /// <param name="isExchange">поменять элементы местами</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        public static void CheckRelContainedIn(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            HashSet<string> validPairIds,
            Dictionary<string, HashSet<string>> ifcGlobalIdParentStructure,
            bool isExchange = false,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null)
        {
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            // isExchange swaps the roles: the primary list gives the items that get entries, and
            // the second list gives the candidates tested against them.
            List<ModelItem> itemsPrimary = isExchange ? itemsRight : itemsLeft;
            List<ModelItem> itemsSecond = isExchange ? itemsLeft : itemsRight;
            foreach (ModelItem modelItem in itemsPrimary)
            {
                // The two result lists are rebuilt for every primary item, so each primary item
                // gets at most one "True" and one "False" entry.
                string modelItemObjectId = modelItem.ObjectId;
                List<string> positiveComparsions = new List<string>();
                List<string> negativeComparsions = new List<string>();
                foreach (ModelItem compare in itemsSecond)
                {
                    // если элементы разные и они в списке на сопоставление
                    string secondItemObjectId = compare.ObjectId;
                    // The pair key is primary id followed by second id, so with isExchange the
                    // lookup uses the reverse order of the caller's lists.
                    if ((modelItemObjectId != secondItemObjectId)
                        && (validPairIds.Contains(modelItemObjectId + secondItemObjectId)))
                    {
                        // если вложенные объекты в заген  проверки
                        if (ifcGlobalIdParentStructure.ContainsKey(secondItemObjectId))
                        {
                            // с отрицательным результатом или отчет по всем результатам, добавить элемент в положительное или отрицательное значение
                            if (ifcGlobalIdParentStructure[secondItemObjectId].Contains(modelItemObjectId))
                            {
                                // Reached when the second item's id is a key whose set holds the
                                // primary id; the match is collected unless outputResult asks only
                                // for failures.
                                if (outputResult != false)
                                {
                                    positiveComparsions.Add(secondItemObjectId);
                                }
                            }
                            // с положительные или отчета по всем результатам результатом, добавить элемент в отрицательное значение
                            else if (outputResult != true)
                            {
                                // A second item that is a key but whose set lacks this primary id
                                // is a failure, collected unless outputResult asks only for
                                // passes.
                                negativeComparsions.Add(secondItemObjectId);
                            }
                        }
                        // если нет вложенных объекто и в загенер проверке, то добавить элемент в отрицательное значение
                        else if (outputResult != true)
                        {
                            // A second item with no key in the structure is also a failure for
                            // this primary item.
                            negativeComparsions.Add(secondItemObjectId);
                        }
                    }
                }
                // если заген не пуст, то добавить результат в отчет
                if (positiveComparsions.Any())
                {
                    // The primary id goes in the entry's second argument and the matching second
                    // ids in the third; with isInvert the "True" entry is marked not positive.
                    check.Entries.Add(new JsReportCheckEntry(true.ToString(), new() { modelItemObjectId }, positiveComparsions)
                    {
                        IsOutputPositive = !isInvert
                    });
                }

                if (negativeComparsions.Any())
                {
                    // Example: a primary item W with candidates S1, whose set holds W, and S2,
                    // whose set does not, gives a "True" entry for W listing S1 and a "False"
                    // entry for W listing S2.
                    check.Entries.Add(new JsReportCheckEntry(false.ToString(), new() { modelItemObjectId }, negativeComparsions)
                    {
                        IsOutputPositive = isInvert
                    });
                }
            }
        }

        /// <summary>
        /// метод проверки на наличие отношения наборов объектов
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="modelItemsLeft">Список элементов левой группы</param>
        /// <param name="modelItemsDiscardedLeft">Список элементов из списка модели левой группы</param>
        /// <param name="modelItemsRight">Список элементов правой группы</param>
        /// <param name="modelItemsDiscardedRight">Список элементов из списка модели правой группы</param>
        /// <param name="isExchange">поменять элементы местами</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        public static void CheckSelect(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> modelItemsLeft,
            List<ModelItem> modelItemsDiscardedLeft,
            List<ModelItem> modelItemsRight,
            List<ModelItem> modelItemsDiscardedRight,
            int setOperation,
            bool isExchange = false,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null)
        {
            // An undefined setOperation ends the method before any check is added to the report.
            if (!Enum.IsDefined(typeof(Globals.SetOperation), setOperation))
            {
                return;
            }
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            // isExchange swaps left and right, so OnlyLeft with exchange returns the right list
            // and Difference becomes right minus left.
            List<ModelItem> primaryItems = !isExchange ? modelItemsLeft : modelItemsRight;
            List<ModelItem> primaryDiscardedItems = !isExchange ? modelItemsDiscardedLeft : modelItemsDiscardedRight;
            List<ModelItem> sideItems = !isExchange ? modelItemsRight : modelItemsLeft;
            List<ModelItem> sideDiscardedItems = !isExchange ? modelItemsDiscardedRight : modelItemsDiscardedLeft;
            // Both start as empty lists, which is what remains if none of the branches below
            // matches.
            IEnumerable<ModelItem> resultItems = new List<ModelItem>();
            IEnumerable<ModelItem> resultDiscardedItems = new List<ModelItem>();
            // The item lists and the discarded lists go through the same operation; the first
            // result becomes positive entries and the second negative ones.
            if (setOperation == (int)Globals.SetOperation.OnlyLeft)
            {
                resultItems = new List<ModelItem>(primaryItems);
                resultDiscardedItems = new List<ModelItem>(primaryDiscardedItems);
            }
            else if (setOperation == (int)Globals.SetOperation.OnlyRight)
            {
                resultItems = new List<ModelItem>(sideItems);
                resultDiscardedItems = new List<ModelItem>(sideDiscardedItems);
            }
            else if (setOperation == (int)Globals.SetOperation.Union)
            {
                // Union, Intersect and Except use the default equality of ModelItem and drop
                // duplicates; with primary {A, B} and side {B, C}, Union gives {A, B, C},
                // Intersection {B}, Difference {A} and SecondExceptFirst {C}.
                resultItems = primaryItems.Union(sideItems);
                resultDiscardedItems = primaryDiscardedItems.Union(sideDiscardedItems);
            }
            else if (setOperation == (int)Globals.SetOperation.Intersection)
            {
                resultItems = primaryItems.Intersect(sideItems);
                resultDiscardedItems = primaryDiscardedItems.Intersect(sideDiscardedItems);
            }
            else if (setOperation == (int)Globals.SetOperation.Difference)
            {
                resultItems = primaryItems.Except(sideItems);
                resultDiscardedItems = primaryDiscardedItems.Except(sideDiscardedItems);
            }
            else if (setOperation == (int)Globals.SetOperation.SymmetricDifference)
            {
                // SymmetricExceptWith works in place on a HashSet copy of the primary list,
                // keeping items found in only one of the two lists; for {A, B} and {B, C} it
                // leaves {A, C}.
                HashSet<ModelItem> temp = new HashSet<ModelItem>(primaryItems);
                temp.SymmetricExceptWith(sideItems);
                resultItems = temp;

                HashSet<ModelItem> tempDiscarded = new HashSet<ModelItem>(primaryDiscardedItems);
                tempDiscarded.SymmetricExceptWith(sideDiscardedItems);
                resultDiscardedItems = tempDiscarded;
            }
            else if (setOperation == (int)Globals.SetOperation.SecondExceptFirst)
            {
                resultItems = sideItems.Except(primaryItems);
                resultDiscardedItems = sideDiscardedItems.Except(primaryDiscardedItems);
            }
            // The lazy LINQ results are materialized once here, so the counts and the loop below
            // read the same items.
            List<ModelItem> positiveResult = resultItems.ToList();
            List<ModelItem> negativeResult = resultDiscardedItems.ToList();
            int countPositive = positiveResult.Count;
            int countNegative = negativeResult.Count;
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            int outputsCount = 0;
            // The progress range counts only the entries that will be written, following the same
            // outputResult filter as the loop below.
            if (outputResult == true)
            {
                outputsCount += countPositive;
            }
            else if (outputResult == false)
            {
                outputsCount += countNegative;
            }
            else
            {
                outputsCount += countPositive + countNegative;
            }
            ctpr.SetRange(5, 100, outputsCount);
            // Pass 0 writes positive entries and pass 1 negative ones, so all positives come
            // before all negatives; a pass is skipped when outputResult asks for the other
            // outcome.
            for (int outputsType = 0; outputsType < 2; outputsType++)
            {
                bool isPositive = outputsType == 0;
                if (outputResult != null && outputResult != isPositive)
                {
                    continue;
                }

                foreach (ModelItem modelItem in isPositive ? positiveResult : negativeResult)
                {
                    // One entry per item, with text "True" or "False", the item's id and no second
                    // id list.
                    check.Entries.Add(new JsReportCheckEntry(isPositive.ToString(), new() { modelItem.ObjectId }, null)
                    {
                        IsOutputPositive = isInvert ? !isPositive : isPositive
                    });
                }
            }
        }

        /// <summary>
        /// Meтод проверки на наличие заданной численной взаимосвязи между двумя наборами объектов 
        /// </summary>
        /// <param name="report">объект кода отчета Json</param>
        /// <param name="sysName">Системное имя проверки</param>
        /// <param name="name">Имя проверки</param>
        /// <param name="type">Тип проверки</param>
        /// <param name="itemsLeft">первый список объектов модели</param>
        /// <param name="itemsRight">второй список объектов модели</param>
        /// <param name="validPairIds">набор пар id-ов для проверки</param>
        /// <param name="validPairIdsValues">платоформа: набор пар id-ов для проверки: значение атрибута</param>
        /// <param name="opr">строковое обозначение бинарной операции в формуле</param>
        /// <param name="compareMode">Режим сравнения: формула или значение</param>
        /// <param name="formula">формула вычисления</param>
        /// <param name="leftLimit">Левый предел в формуле</param>
        /// <param name="rightLimit">Правый предел</param>
        /// <param name="tolerance">допуск при вычислении</param>
        /// <param name="isInvert">проверять на отсутствие соответствия условиям (умолчание false)</param>
        /// <param name="outputResult">вывод результата (умолчание все результаты)</param>
        /// <param name="callback">обратный вызов</param>
        public static void CheckCondition(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            HashSet<string> validPairIds,
            Dictionary<string, string> validPairIdsValues,
            string opr,
            int compareMode,
            string formula,
            List<double> leftLimit,
            double rightLimit,
            double tolerance,
            bool isInvert = false,
            bool? outputResult = null,
            McNetCallBack callback = null
            )
        {
            // A blank operator or an undefined compareMode ends the method before the check is
            // added to the report.
            if (string.IsNullOrWhiteSpace(opr))
            {
                return;
            }
            if (!Enum.IsDefined(typeof(Globals.NumericCompareMode), compareMode))
            {
                return;
            }
            // The operator is prefixed with "==" and passed as the formula of the first
            // IsNumericValueMatch call; for opr "-" the formula text is "==-".
            string comparatorWithOpr = "==" + opr;
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> actions = new List<Action>();

            // The closures capture itemLeft, itemRight and pairValue, and all three are fresh per
            // iteration, so each queued action works on its own pair.
            foreach (ModelItem itemLeft in itemsLeft)
            {
                foreach (ModelItem itemRight in itemsRight)
                {
                    // если элементы разные и они есть в списке пар
                    if ((itemLeft.ObjectId != itemRight.ObjectId)
                        && (validPairIds.Contains(itemLeft.ObjectId + itemRight.ObjectId)))
                    {
                        // изключение для сценариев с необходимостью в условиях со средствами подсчетов с листков спецификации
                        string pairValue = null;
                        // validPairIdsValues may be null; when it holds the pair key, that string
                        // is passed to both IsNumericValueMatch calls as the pair value.
                        if (validPairIdsValues != null && validPairIdsValues.ContainsKey(itemLeft.ObjectId + itemRight.ObjectId))
                        {
                            pairValue = validPairIdsValues[itemLeft.ObjectId + itemRight.ObjectId];
                        }
                        actions.Add(() =>
                        {
                            // результат сравнения оператора
                            double resultComparator = double.NaN;
                            // The first call is used only for its out value, the number produced
                            // for this pair from the operator; a null return or a NaN value skips
                            // the pair with no entry, though its progress step still runs.
                            if (IsNumericValueMatch(0, Globals.NumericCompareMode.Formula, comparatorWithOpr, pairValue, leftLimit, rightLimit, itemLeft, itemRight, tolerance,
                                    out resultComparator) != null
                                && !double.IsNaN(resultComparator))
                            {
                                // результат сравнения собственнго значения oператора
                                double resultCompareValue = double.NaN;
                                // The second call tests resultComparator against the caller's
                                // compareMode, formula and limits; a null answer also produces no
                                // entry.
                                bool? result = IsNumericValueMatch(resultComparator, (Globals.NumericCompareMode)compareMode, formula, pairValue, leftLimit, rightLimit, itemLeft, itemRight, tolerance,
                                out resultCompareValue);
                                if (result != null)
                                {
                                    if (outputResult == null || outputResult == result)
                                    {
                                        lock (check)
                                        {
                                            // The entry text is resultComparator, with the left id
                                            // as the second argument and the right id as the
                                            // third; FormulaResult comes from the second call's
                                            // out value.
                                            check.Entries.Add(new JsReportCheckEntry(ConvertToString(resultComparator), new() { itemLeft.ObjectId }, new() { itemRight.ObjectId })
                                            {
                                                IsOutputPositive = isInvert ? !result : result,
                                                FormulaResult = FormulaResultToString(resultCompareValue, compareMode)
                                            });
                                        }
                                    }
                                }
                            }
                            ProgressBarDoStep(ctpr, callback);
                        });
                    }
                }
            }

            // The range equals the number of valid pairs, since one closure was queued per pair.
            ctpr.SetRange(5, 100, actions.Count);
            ParallelRegion.EnterParallelRegion();
            Parallel.Invoke(actions.ToArray());
            ParallelRegion.ExitParallelRegion();
        }

        /// <summary>
        /// метод замены имени параметра в формуле на значение параметра
        /// </summary>
        /// <param name="formula">Формула</param>
        /// <param name="parameter">проверяемый параметр</param>
        /// <param name="isLeft">Находится ли в левой части формулы</param>
        /// <param name="modelItem">Объект модели</param>
        /// <param name="parser">Парсер</param>
        /// <param name="varIndex">Индекс параметра в формуле</param>
        /// <returns>есть ли параметр в формуле</returns>
        private static bool AddParameterToParser(ref string formula, string parameter,
            bool isLeft, ModelItem modelItem, Pelvira.Parser.McParser parser, int varIndex)
        {
            // result stays false unless a value is found and set, and the formula is rewritten
            // only in that case.
            bool result = false;
            double valueNumberic = 0;
            string valueString = null;
            bool? valueBool = null;
            // The out values are taken in order of preference below: a non-NaN number, then a
            // string, then a bool.
            if (GetAttributeNumericValue(modelItem, parameter,
                GetAttributeNameNoCat(parameter), true, true, out valueNumberic, out valueString, out valueBool))
            {
                object value = null;
                if (!double.IsNaN(valueNumberic))
                {
                    value = valueNumberic;
                }
                else if (valueString != null)
                {
                    value = valueString;
                }
                else if (valueBool != null)
                {
                    value = valueBool;
                }

                if (value != null)
                {
                    // Variables are named by index, so index 3 gives "V3".
                    string variable = "V" + varIndex.ToString();
                    parser.SetVariableValue(variable, value);
                    string uno = isLeft ? "1" : "2";
                    // The text replaced is Object1."name" for the left item or Object2."name" for
                    // the right; with parameter Width, isLeft true and index 0, the formula
                    // Object1."Width" * 2 becomes V0 * 2. Every occurrence is replaced, and true
                    // is returned even when the text does not occur.
                    formula = formula.Replace(string.Format("{0}{1}.\"{2}\"", "Object", uno, parameter), variable);
                    result = true;
                }
            }
            return result;
        }
    }
}
