using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Bim;
using SeldaRia.ReportClasses;

namespace SeldaRia
{
    using BelneNor;
    public static partial class Methods
    {
        /// <summary>Фильтрация IFC-классов моделей по найденным идентификаторам.
        /// Список словарь из идентификаторов скриптов и IFC-классов.</summary>
        public static Dictionary<string, HashSet<int>> ModelScriptFilterByIds(RuleClasses.JsRuleQuery jsRQ)
        {
            // Keys are model file paths; each value is the set of IFC ids selected in that file.
            // An empty dictionary is returned when the required id lists are null or empty.
            var dictIfcItemFilter = new Dictionary<string, HashSet<int>>();

            // A single-list rule needs only the left ids; a two-list rule needs both left and
            // right non-empty, otherwise nothing is collected.
            if (jsRQ.IsSingleObjectList == true && jsRQ.IfcObjectIdsLeft != null && jsRQ.IfcObjectIdsLeft.Any() ||
                jsRQ.IsSingleObjectList == false && jsRQ.IfcObjectIdsLeft != null && jsRQ.IfcObjectIdsLeft.Any() &&
                jsRQ.IfcObjectIdsRight != null && jsRQ.IfcObjectIdsRight.Any())
            {
                // One pass for a single list, two passes (left then right) otherwise, so ids of
                // the same file from both sides merge into one set.
                for (int indRQ = 0; indRQ < (jsRQ.IsSingleObjectList == true ? 1 : 2); indRQ++)
                {                    
                    var ifcObjectironmentFile = indRQ == 0 ? jsRQ.IfcObjectIdsLeft : jsRQ.IfcObjectIdsRight;
                    foreach (var ifcObject in ifcObjectironmentFile)
                    {
                        var ironmentFileName = ifcObject.Key;
                        var ironmentFile = ifcObject.Value;
                        if (!dictIfcItemFilter.ContainsKey(ironmentFileName))
                            dictIfcItemFilter.Add(ironmentFileName, new HashSet<int>());

                        // The set is shared across passes, so duplicate ids from the left and
                        // right lists collapse into one entry.
                        var hashSet = dictIfcItemFilter[ironmentFileName];
                        foreach (var objectIfc in ironmentFile)
                        {
                            hashSet.Add(objectIfc.IfcId);
                        }
                    }
                }
            }            
            return dictIfcItemFilter;
        }
        /// <summary>Добавление информации о найденом объекте в заполняемый отчет по проверке</summary>
        /// <param name="report">Заполняемый отчет по проверке.</param>
        /// <param name="sysName">Имя проверки.</param>
        /// <param name="name">Название.</param>
        /// <param name="type">Тип проверки.</param>
        /// <param name="modelItems">Множество найденных IFC объектов.</param>
        /// <param name="groupsByIdByValue">Множество групп объектов для проверки в формате: Имя группы - < множество уникальных значений - < множество всех IFC объектов >>.</param>
        /// <param name="compareMode">Режим числового сравнения: 0 - равно; 1 - не равно; 2 - больше; 3 - больше, либо равно; 4 - меньше; 5 - меньше, либо равно; 6 - между строго; 7 - между включительно; 8 - вне строго; 9 - вне включительно.</param>
        /// <param name="formula">Формула сравнения.</param>
        /// <param name="leftLimit">Левая граница для диапазонов.</param>
        /// <param name="rightLimit">Правая граница для диапазонов.</param>
        /// <param name="isGroup">Группировать ответ.</param>
        /// <param name="isInvert">Инвентировать результат выполнения.</param>
        public static void ObjectsCountInGroup(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> modelItems,
            Dictionary<string, Dictionary<string, HashSet<ModelItem>>> groupsByIdByValue,
            int compareMode,
            string formula,
            double leftLimit,
            double rightLimit,
            bool isGroup,
            bool isInvert)
        {
            // A null grouping produces no check at all, not even an empty one in the report.
            if (groupsByIdByValue == null)
                return;
            // With no groups, all found items become one unnamed group with one unnamed value, so
            // the count is still evaluated once. This mutates the caller's dictionary.
            if (!groupsByIdByValue.Any())
                groupsByIdByValue.Add(string.Empty, new Dictionary<string, HashSet<ModelItem>> { { string.Empty, new HashSet<ModelItem>(modelItems) } });
            // The check is added to the report before any entry, so it appears even when every
            // comparison yields null.
            var jsRC = new JsReportCheck(sysName, name, type);
            report.Checks.Add(jsRC);

            foreach (var item in groupsByIdByValue)
            {
                if (item.Value == null)
                    continue;
                foreach (var hs in item.Value.Values)
                {
                    if (hs == null)
                        continue;
                    string group = null;
                    HashSet<string> ids = new HashSet<string>();
                    // When grouping, each value set is counted on its own and tagged with its
                    // group name; otherwise the ids of every set in every group are pooled into
                    // one count.
                    if (isGroup)
                    {
                        group = item.Key;
                        foreach (var mi in hs)
                            ids.Add(mi.ObjectId);
                    }
                    else
                        foreach (var groupSets in groupsByIdByValue.Values)
                            foreach (var idSets in groupSets.Values)
                                foreach (var id in idSets)
                                    ids.Add(id.ObjectId);
                    // Ids are deduplicated by ObjectId, so an item present under several values is
                    // counted once. Example: sets {A,B} and {B,C} without grouping give count 3.
                    int count = ids.Count;
                    // Only the left limit is passed, wrapped in a one-element list; the right
                    // limit covers the range modes 6 to 9.
                    bool? isBoolValueMatch = IsNumericValueMatch((double)count, (Globals.NumericCompareMode)compareMode, formula, null, new List<double> { leftLimit }, rightLimit,
                        null, null, 0d, out double formulaResult);
                    // A null match result adds no entry for this set.
                    if (isBoolValueMatch != null)
                    {
                        jsRC.Entries.Add(new JsReportCheckEntry(count.ToString(), ids.ToList(), new List<string> { group })
                        {
                            // Inversion flips only a definite result; the value is never null
                            // here.
                            IsOutputPositive = isInvert ? (bool?)!isBoolValueMatch : isBoolValueMatch,
                            FormulaResult = FormulaResultToString(formulaResult, compareMode),
                        }); 
                    }
                    // Without grouping, the pooled count is already complete after the first set,
                    // so both loops stop after one entry.
                    if (!isGroup)
                        break;
                }
                if (!isGroup)
                    break;
            }
        }
        /// <summary>
        /// Делиться формулу на необходимые параметры для объектов пар.
        /// </summary>
        /// <param name="formula">Строка с формулой для разделения.</param>
        /// <param name="formulaParams">Словарь с формулами и их набором параметров для Object1 и Object2.</param>
        /// <param name="comparator">Строка сравнения, выделенная из формулы.</param>
        /// <returns>Признак корректности формулы.</returns>
        static bool ParseFormula(string formula, Dictionary<string, Tuple<List<string>, List<string>>> formulaParams, out string comparator)
        {
            // The comparator is the run of '=', '!', '>', '<' characters found before the first
            // attribute reference.
            comparator = string.Empty;
            bool bRes = true;
            if (!string.IsNullOrWhiteSpace(formula) && formulaParams != null)
            {
                // Attribute references have the form Object1."Name" or Object2."Name"; the
                // recogniser matches this prefix one character at a time.
                var comparatorChars = new HashSet<char>() { '=', '!', '>', '<' };
                var sampleAttribute1 = "Object1.\"";
                var sampleAttribute2 = "Object2.\"";
                var objectPrefix = "Object";
                int lengthOfObjectPrefix = objectPrefix.Length;
                int lengthSampleAttribute1 = sampleAttribute1.Length;
                List<string> lstAttributeName = new List<string>();
                bool bStartAttributeName = false;

                var currAttrName = string.Empty;
                foreach (var symbol in formula)
                {
                    // Inside a reference every character, including the closing quote, is appended
                    // until that quote ends the name.
                    if (bStartAttributeName)
                    {
                        lstAttributeName[lstAttributeName.Count - 1] = lstAttributeName[lstAttributeName.Count - 1] + symbol;
                        if (symbol == '\"')
                        {
                            currAttrName = string.Empty;
                            bStartAttributeName = false;
                        }
                    }
                    else
                    {
                        // Comparator characters count only before any reference; after one they
                        // fall through to prefix matching.
                        if (!lstAttributeName.Any() && comparatorChars.Contains(symbol))
                        {
                            comparator = comparator + symbol;
                            continue;
                        }
                        int lengthAttrName = currAttrName.Length;
                        // Before the digit position both samples agree, so sample 2 is used; past
                        // it sample 1 is used, since the two differ only in the digit.
                        char sampleSymbol = lengthAttrName < lengthOfObjectPrefix ? sampleAttribute2[lengthAttrName] : sampleAttribute1[lengthAttrName];
                        // At the digit position either '1' or '2' is accepted. A mismatched
                        // character is skipped without resetting the partial prefix.
                        if (lengthAttrName != lengthOfObjectPrefix && symbol == sampleSymbol ||
                            lengthAttrName == lengthOfObjectPrefix && (symbol == '1' || symbol == '2'))
                        {
                            currAttrName += symbol;
                            // Example: after Object1." (9 chars) the name starts; for
                            // Object1."Height" the stored entry is Object1."Height".
                            if (currAttrName.Length == lengthSampleAttribute1)
                            {
                                lstAttributeName.Add(currAttrName);
                                bStartAttributeName = true;
                            }
                        }
                    }
                }
                // A formula already parsed keeps its earlier parameter lists; each formula is
                // parsed into the dictionary at most once.
                if (lstAttributeName.Any() && !formulaParams.ContainsKey(formula))
                {
                    formulaParams.Add(formula, new Tuple<List<string>, List<string>>(new List<string>(), new List<string>()));
                    foreach (var attrName in lstAttributeName)
                    {
                        bool bObj1 = false;
                        if (attrName.StartsWith(sampleAttribute1))
                            bObj1 = true;
                        else if (!attrName.StartsWith(sampleAttribute2))
                            return false;
                        // Drops the prefix and the closing quote: Object1."Height" gives Height.
                        // An unclosed final name loses its last character instead.
                        var attr = attrName.Substring(lengthSampleAttribute1, attrName.Length - lengthSampleAttribute1 - 1);
                        if (bObj1)
                            formulaParams[formula].Item1.Add(attr);
                        else
                            formulaParams[formula].Item2.Add(attr);
                    }
                }
            }
            return bRes;
        }
        /// <summary>
        /// Подготовить наборы данных для поиска коллизий.
        /// </summary>
        /// <param name="modelItemsLeft">Множество найденных IFC-объектов левой группы.</param>
        /// <param name="modelItemsRight">Множество найденных IFC-объектов правой группы.</param>
        /// <param name="validPairIds">Множество проверяемых пар идентификаторов объектов.</param>
        /// <param name="miSolidsLeft">Множество найденных IFC-объектов с твердотельным представлением левой группы.</param>
        /// <param name="miSolidsRight">Множество найденных IFC-объектов с твердотельным представлением правой группы.</param>
        /// <param name="miCurvesLeft">Множество найденных IFC-объектов с кривыми левой группы.</param>
        /// <param name="miCurvesRight">Множество найденных IFC-объектов с кривыми правой группы.</param>
        /// <param name="objectIdsLeft">Множество найденных GlobalID IFC-объектов левой группы.</param>
        /// <param name="objectIdsRight">Множество найденных GlobalID IFC-объектов правой группы.</param>
        /// <param name="objectIdPairsWithoutCollisions">Словарь с парами GlobalID IFC-объектов.</param>
        static void PrepareDataSetsForCollisionCheck(
            List<ModelItem> modelItemsLeft,
            List<ModelItem> modelItemsRight,
            HashSet<string> validPairIds,
            List<ModelItem> miSolidsLeft,
            List<ModelItem> miSolidsRight,
            List<ModelItem> miCurvesLeft,
            List<ModelItem> miCurvesRight,
            HashSet<string> objectIdsLeft,
            HashSet<string> objectIdsRight,
            Dictionary<string, Tuple<string, string>> objectIdPairsWithoutCollisions)
        {
            // Any null collection makes the method do nothing; validPairIds is not checked here.
            if (modelItemsLeft == null || modelItemsRight == null || miSolidsLeft == null || miSolidsRight == null || miCurvesLeft == null || miCurvesRight == null
                || objectIdsLeft == null || objectIdsRight == null || objectIdPairsWithoutCollisions == null)
                return;
            for (int i = 0; i < 2; i++)
            {
                var left = i == 0;
                var modelItems = i == 0 ? modelItemsLeft : modelItemsRight;
                var miSolids = left ? miSolidsLeft : miSolidsRight;
                var miCurves = left ? miCurvesLeft : miCurvesRight;
                var objectIds = left ? objectIdsLeft : objectIdsRight;

                foreach (var mi in modelItems)
                {
                    // An item with a solid goes only to the solid list; curves are used only when
                    // there is no solid. Ids are recorded either way.
                    if (mi.Solid != null)
                        miSolids.Add(mi);
                    else if (mi.MbCurves3D != null && mi.MbCurves3D.Any())
                        miCurves.Add(mi);
                    objectIds.Add(mi.ObjectId);
                }
            }
            // Pair keys are the two ids concatenated. A pair is added only if listed as valid and
            // its reverse order is not already present, so each unordered pair is kept once.
            foreach (var leftPair in objectIdsLeft)
                foreach (var rightPair in objectIdsRight)
                    if (leftPair != rightPair)
                    {
                        var pair1 = leftPair + rightPair;
                        var pair2 = rightPair + leftPair;
                        if (validPairIds.Contains(pair1) && !objectIdPairsWithoutCollisions.ContainsKey(pair2))
                            objectIdPairsWithoutCollisions.Add(pair1, new Tuple<string, string>(leftPair, rightPair));
                    }
        }
        /// <summary>Метод вызова сообщения для строки с прогресс баром свойства задача.</summary>
        /// <param name="ctpr">Ссылка на прогресс бар.</param>
        /// <param name="callback">Ссылка на строку состояния.</param>
        public static void ProgressBarDoStep(CheckToolProgressReporter ctpr, McNetCallBack callback)
        {
            // Both locks are taken in the same order, progress reporter first, to serialise step
            // and message from parallel workers.
            lock (ctpr)
                lock (callback)
                    if (ctpr.DoStep())
                        callback.OnCallback("[progress]" + ctpr.GetPercent());
        }
        /// <summary>Вычесть один твердотельный объект из другого.</summary>
        /// <param name="decreasingSolid">Существующий объект уменьшаемый; при успехе заменяется результатом вычитания.</param>
        /// <param name="subtractedSolid">Объект вычитаемый.</param>
        /// <returns>Признак успешности выполнения.</returns>
        static MbResultType SubtractObject(ref MbSolid decreasingSolid, MbSolid subtractedSolid)
        {
            // Both operands are passed in copy mode, so the input solids are not consumed by the
            // operation; the decreased solid is then replaced by the result.
            MbSolid ownSection = null;
            MbResultType resultType = ActionSolid.BooleanResult(
                decreasingSolid, MbeCopyMode.cm_Copy,
                subtractedSolid, MbeCopyMode.cm_Copy,
                new MbBooleanOperationParams(OperationType.bo_Difference, true, new MbSNameMaker(null, null, null)),
                ref ownSection);
            if (resultType == MbResultType.rt_Success)
                decreasingSolid = ownSection;
            return resultType;
        }
        /// <summary>Обновить правила проверки объектов в зависимости от найденых моделей и настроек проверки.</summary>
        /// <param name="jsModelRoot">Ссылка на объект, содержащий информацию об открытых моделях и их объемах.</param>
        /// <param name="jsRQ">Ссылка на правило проверки.</param>
        /// <param name="isNeedFilterByTypes">Флаг необходимости фильтрации объектов проверки по типам в принципе выполнения.</param>
        public static void UpdateModelRootByRule(JsModelRoot jsModelRoot, RuleClasses.JsRuleQuery jsRQ, bool isNeedFilterByTypes)
        {
            // Types and ids are added only when the rule asks for checking objects on the side or
            // sides it uses.
            if (jsModelRoot == null || jsRQ == null)
                return;
            if (jsRQ.IsSingleObjectList == true && jsRQ.IsCheckIfcObjectsLeft ||
                jsRQ.IsSingleObjectList == false && (jsRQ.IsCheckIfcObjectsLeft || jsRQ.IsCheckIfcObjectsRight))
            {
                var hashSetTypes = new HashSet<string>();
                if (isNeedFilterByTypes)
                    CreateModelScriptFilterByType(jsRQ, hashSetTypes);

                var modelScriptFilterByIds = ModelScriptFilterByIds(jsRQ);
                foreach (var jsModelQuery in jsModelRoot.models)
                {
                    // Добавляем типы поиска заранее установленные в настройках проекта.
                    if (jsModelQuery != null)
                        jsModelQuery.IfcTypes.AddRange(hashSetTypes);

                    string fileName = jsModelQuery?.FilePath;
                    // Ids are added only to models whose file path matches a key of the id filter.
                    if (fileName != null && modelScriptFilterByIds.ContainsKey(fileName))
                    {
                        HashSet<int> hashSet = modelScriptFilterByIds[fileName];
                        jsModelQuery.IfcIds.AddRange(hashSet);
                    }
                }
            }
        }
    }
}
