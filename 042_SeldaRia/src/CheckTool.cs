/*
 * Runs one configurable geometric or attribute check over a BIM model and returns the outcome as
 * size-limited blocks of JSON text. Initialize stores the host's model access and callback,
 * enables the C3D math modules and builds a test box so the log shows whether the modules work;
 * CheckModel relies on the stored state. CheckModel parses a rule script and a model script, loads
 * items through the model access, and sorts them into left and right checkable and container sets.
 * It narrows those sets with filter formulas and optional id pairs, then dispatches on the rule's
 * check type to a Methods routine that writes into a JsReport. Progress, the rule title and a
 * closing "[done]" marker go out through the callback. GetReportJsonBlocks and CreateBlockPart
 * turn the report into blocks, and the report's CheckError field tells the caller how far the run
 * got.
 */
using Pelvira.Bim;
using System.Collections.Generic;
using SeldaRia.FilterClasses;
using SeldaRia.ReportClasses;
using SeldaRia.RuleClasses;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SeldaRia
{
    using BelneNor;
    /// <summary>
    /// Host-facing check tool. Initialize must run before CheckModel, because CheckModel reads the
    /// model access and callback stored there. CheckModel only reads those fields and never changes
    /// them, so one instance can serve several CheckModel calls.
    /// </summary>
    public class CheckTool : INetModelCheckTool, IDisposable
    {
        #region Properties

        /// <summary>
        /// Set by Initialize. While it is null, CheckModel returns at once with only the initial
        /// "Error" report and sends nothing through the callback.
        /// </summary>
        private McNetModelAccess m_ModelAccess = null;
        /// <summary>
        /// Set by Initialize. CheckModel sends it the "[title]" message, each progress step through
        /// ProgressBarDoStep and the closing "[done]" marker, and several checks also receive it.
        /// </summary>
        private McNetCallBack m_callback = null;

        #endregion

        #region Methods

        /// <summary>
        /// Stores both arguments as given, even when null, then enables the C3D modules with a
        /// fixed module string and key and runs the box self-check. The self-check's outcome only
        /// reaches the log. The return value reports only whether a model access was supplied.
        /// </summary>
        public bool Initialize(McNetModelAccess access, McNetCallBack callback)
        {
            m_ModelAccess = access;
            m_callback = callback;
            // Runs before CheckC3DCore, so the self-check's solid construction happens after the
            // modules are enabled.
            ToolEnabler.EnableMathModules(
                "ExampleVendor..[C3D][cnv][mdl][slv][cdt]",
                "<C3D_LICENSE_KEY>");

            CheckC3DCore();
            return access != null;
        }

        /// <summary>
        /// Builds an axis-aligned block centred on the origin from four points: one corner followed
        /// by the three corners one edge away along X, Y and Z. For 300, 200, 100 these are
        /// (-150,-100,-50), (150,-100,-50), (-150,100,-50) and (-150,-100,50), giving extents of
        /// 300 by 200 by 100. The solid comes back through the ref argument of ElementarySolid, so
        /// the method returns null if nothing is produced.
        /// </summary>
        public static MbSolid MakeBox(double xLen, double yLen, double zLen)
        {
            MbCartPoint3D_StdVector points = new MbCartPoint3D_StdVector();
            points.Add(new MbCartPoint3D(-xLen * 0.5, -yLen * 0.5, -zLen * 0.5));
            points.Add(new MbCartPoint3D(xLen * 0.5, -yLen * 0.5, -zLen * 0.5));
            points.Add(new MbCartPoint3D(-xLen * 0.5, yLen * 0.5, -zLen * 0.5));
            points.Add(new MbCartPoint3D(-xLen * 0.5, -yLen * 0.5, zLen * 0.5));

            MbSNameMaker names = new MbSNameMaker(0, MbSNameMaker.ESides.SideNone, 0);

            ElementaryShellType type = ElementaryShellType.et_Block;
            MbSolid result = null;

            // Both the shell type and the result are passed by ref. The result starts as null, so
            // a failed construction leaves null for the caller to test.
            ActionSolid.ElementarySolid
                (new MbElementarySolidParams(ref type, points, names), ref result);

            return result;
        }

        #region CheckC3DCore

        /// <summary>
        /// Smoke test of the C3D modules. It builds a 300 by 200 by 100 box and compares the box's
        /// bounding cube lengths with those exact numbers. Only a full match logs the OK message. A
        /// null solid or a size mismatch logs nothing, and any exception logs the failure message.
        /// Nothing is returned, so Initialize continues either way.
        /// </summary>
        private static void CheckC3DCore()
        {
            try
            {
                // The three lengths are distinct, so a box built with two axes swapped would fail
                // the comparison below.
                MbSolid solid = MakeBox(300, 200, 100);
                if (null != solid)
                {
                    MbCube cube = solid.cube;
                    // The comparison uses exact equality with no tolerance, so extents that differ
                    // by any rounding do not count as OK.
                    if (300 == cube.lengthX && 200 == cube.lengthY && 100 == cube.lengthZ)
                    {
                        Log.Message("C3D Core check - OK");
                    }
                }
            }
            catch
            {
                Log.ErrorMessage("C3D Core check - Failed");
            }
        }

        #endregion

        #region CheckModel

        /// <summary>
        /// Evaluates the first rule of sRulesScript against the model in sModelScript and always
        /// returns true; the real outcome is carried by reportBlocks. CheckError moves through
        /// "Error" until preparation finishes, then "Check parameter error" while a branch parses
        /// its parameters, and finally null once a branch has run or no branch matched. If
        /// FilterByFormulas fails, CheckError becomes "Filter formula error" instead.
        /// </summary>
        public bool CheckModel(string sModelScript, string sRulesScript, out List<string> reportBlocks)
        {
            // Upper bound on the number of characters per report block, here 16,777,216.
            // CreateBlockPart starts a new block before an added part would push the open block
            // past this bound.
            int maxBlockSymbolsCount = 16777216;

            JsReport jsReport = new JsReport(){ CheckError = "Error" };
            // The out parameter is filled before any early return, so every exit hands back at
            // least a serialized report with CheckError set to "Error".
            reportBlocks = GetReportJsonBlocks(jsReport, maxBlockSymbolsCount);

            // Without a model access nothing can be loaded. This exit sends no callback messages
            // at all.
            if (m_ModelAccess == null)
                return true;

            #region Prepare parameters

            #region Rule parameters

            JsRuleRoot jsRuleRoot = null;

            try
            {
                // A rule script that fails to parse is only logged. jsRuleRoot stays null, and the
                // next test ends the run.
                jsRuleRoot = JsonConvert.DeserializeObject<JsRuleRoot>(sRulesScript);
            }
            catch (Exception e)
            {
                Log.ErrorMessage(e.Message);
            }

            // A missing or empty rule list ends the run with the "Error" report. Like the other
            // exits before the title is sent, it sends no "[done]".
            if (jsRuleRoot == null || jsRuleRoot.rules == null || !jsRuleRoot.rules.Any())
            {
                return true;
            }

            // Only the first rule is evaluated; any further rules in the script are ignored.
            JsRuleQuery jsRuleQuery = jsRuleRoot.rules.First();

            if (jsRuleQuery == null)
            {
                return true;
            }

            // SysName selects the check type through Globals.CheckTypeLocalizations. A blank or
            // unknown name ends the run before any model work starts.
            if (string.IsNullOrWhiteSpace(jsRuleQuery.SysName) || !Globals.CheckTypeLocalizations.ContainsKey(jsRuleQuery.SysName))
            {
                return true;
            }

            Globals.CheckType checkType = Globals.CheckTypeLocalizations[jsRuleQuery.SysName];

            // The title prefers Name, falls back to Type, and stays empty when both are blank. It
            // is sent as "[title]" with the text appended.
            string title = string.Empty;

            if (!string.IsNullOrWhiteSpace(jsRuleQuery.Name))
            {
                title = jsRuleQuery.Name;
            }
            else if (!string.IsNullOrWhiteSpace(jsRuleQuery.Type))
            {
                title = jsRuleQuery.Type;
            }

            m_callback.OnCallback("[title]" + title);

            CheckToolProgressReporter progressReporter = new CheckToolProgressReporter();
            // The method makes up to ten ProgressBarDoStep calls. Three come during loading, one
            // after lower-casing, and three for each side, so there are seven when only the left
            // side is filled.
            progressReporter.SetRange(0, 5, 10);

            #endregion

            #region Load model

            // RelContainedIn and Select take the model without the rule's filtering, so needFilter
            // is false for them. The RelContainedIn flag is also passed to CreateModelItems.
            bool IsRelContainedIn = checkType == Globals.CheckType.RelContainedIn;
            bool IsSelect = checkType == Globals.CheckType.Select;

            JsModelRoot jsModel = null;

            try
            {
                // A model script that fails to parse is logged. From here on every exit sends
                // "[done]", so the host always learns that the run ended.
                jsModel = JsonConvert.DeserializeObject<JsModelRoot>(sModelScript);
            }
            catch (Exception e)
            {
                Log.ErrorMessage(e.Message);
            }

            if (jsModel == null)
            {
                m_callback.OnCallback("[done]");
                return true;
            }

            bool needFilter = !(IsRelContainedIn || IsSelect);
            // Runs before GetBimItems, which reads jsModel.models.
            Methods.UpdateModelRootByRule(jsModel, jsRuleQuery, needFilter);

            Methods.ProgressBarDoStep(progressReporter, m_callback);

            List<IfcItem> bimItems = m_ModelAccess.GetBimItems(jsModel.models);

            // A null item list from the model access also ends the run with the "Error" report.
            if (bimItems == null)
            {
                m_callback.OnCallback("[done]");
                return true;
            }

            Methods.ProgressBarDoStep(progressReporter, m_callback);

            // CreateModelItems produces four dictionaries: the left and right item dictionaries,
            // the global-id dictionary and the BIM dictionary. If any of them is null, the run
            // ends with the "Error" report.
            Methods.CreateModelItems(bimItems, IsRelContainedIn, out var LeftModelItemsDic, out var RightModelItemsDic, out var ModelItemsGlobalIdDic, out var ModelItemsBimDic);

            if (LeftModelItemsDic == null
                || RightModelItemsDic == null
                || ModelItemsGlobalIdDic == null
                || ModelItemsBimDic == null)
            {
                m_callback.OnCallback("[done]");
                return true;
            }

            Methods.ProgressBarDoStep(progressReporter, m_callback);

            #endregion

            #region Convert object type to lower

            // The rule's object types are lower-cased before the per-side filtering below reads
            // ObjectTypesLeft and ObjectTypesRight.
            Methods.ConvertRuleObjectTypesToLower(jsRuleQuery);
            Methods.ProgressBarDoStep(progressReporter, m_callback);

            #endregion

            #region Fill left and right items

            // These hold the per-side results of the filtering, keyed by global id. The checks
            // test the checkable items. The pair lookup and the Select check also read the
            // container items.
            var leftCheckableItemsById = new Dictionary<string, ModelItem>();
            var rightCheckableItemsById = new Dictionary<string, ModelItem>();

            var leftContainerItemsById = new Dictionary<string, ModelItem>();
            var rightContainerItemsById = new Dictionary<string, ModelItem>();

            // Pass 0 fills the left side and pass 1 fills the right side.
            for (int j = 0; j < 2; j++)
            {
                bool isLeft = j == 0;

                #region Get Applicate Item Collections

                // The left pass always runs. The right pass is skipped when IsSingleObjectList is
                // true, which leaves both right dictionaries empty. A null IsSingleObjectList
                // counts as false.
                if (!jsRuleQuery.IsSingleObjectList.GetValueOrDefault() || isLeft)
                {
                    // Each flag and list is taken from the rule's Left or Right member according
                    // to the pass, so both passes run the same code on different settings.
                    bool IsCheckIfcObjects = isLeft ? jsRuleQuery.IsCheckIfcObjectsLeft : jsRuleQuery.IsCheckIfcObjectsRight;
                    bool IsCheckFlatGeometry = isLeft ? jsRuleQuery.IsCheckFlatGeometryLeft : jsRuleQuery.IsCheckFlatGeometryRight;
                    bool IsCheckOtherObjects = isLeft ? jsRuleQuery.IsCheckOtherObjectsLeft : jsRuleQuery.IsCheckOtherObjectsRight;

                    var NotIfcObjectIds = isLeft ? jsRuleQuery.NotIfcObjectIdsLeft : jsRuleQuery.NotIfcObjectIdsRight;

                    bool IsNotIfcObjectsSelected = isLeft ? jsRuleQuery.IsNotIfcObjectsSelectedLeft : jsRuleQuery.IsNotIfcObjectsSelectedRight;

                    var IfcObjectIds = isLeft ? jsRuleQuery.IfcObjectIdsLeft : jsRuleQuery.IfcObjectIdsRight;

                    var ObjectTypes = isLeft ? jsRuleQuery.ObjectTypesLeft : jsRuleQuery.ObjectTypesRight;

                    // An object-type filter counts as selected whenever the list has any entry. A
                    // filter set counts only when it holds at least one filter.
                    bool IsObjectTypeSelected = ObjectTypes.Any();

                    var FilterSet = isLeft ? jsRuleQuery.FilterSetLeft : jsRuleQuery.FilterSetRight;

                    bool IsFilterSet = FilterSet != null && FilterSet.Filters != null && FilterSet.Filters.Any();

                    // This dictionary is created fresh for each pass. It collects the IFC and
                    // non-IFC candidates before they are split into checkable and container items.
                    var CurItemsDic = new Dictionary<string, ModelItem>();

                    #region Fill IfcItems

                    // Both passes draw IFC candidates from LeftModelItemsDic. The side decides
                    // only which ids, selection flag and enable flag are applied.
                    Methods.FillModelItemsByIfcObjects(CurItemsDic, IfcObjectIds, IsNotIfcObjectsSelected, LeftModelItemsDic, IsCheckIfcObjects);
                    Methods.ProgressBarDoStep(progressReporter, m_callback);

                    #endregion

                    #region Fill NotIfcItems

                    // Non-IFC candidates come from ModelItemsBimDic. This call combines the rule's
                    // shared NotIfcObjects and their properties with the side's id list and its
                    // flat-geometry and other-object flags.
                    Methods.FillModelItemsByNotIfcObjects(CurItemsDic, NotIfcObjectIds, jsRuleQuery.NotIfcObjects, jsRuleQuery.NotIfcObjectsProperties, ModelItemsBimDic, IsCheckFlatGeometry, IsCheckOtherObjects);
                    Methods.ProgressBarDoStep(progressReporter, m_callback);

                    #endregion

                    #region Fill with filter query

                    // These point at the outer dictionaries, so the filtered results outlive the
                    // loop.
                    Dictionary<string, ModelItem> CurCheckableItemsById = isLeft ? leftCheckableItemsById : rightCheckableItemsById;
                    Dictionary<string, ModelItem> CurContainerItemsById = isLeft ? leftContainerItemsById : rightContainerItemsById;

                    // Splits the candidates into the side's checkable and container dictionaries.
                    // The two flags tell it whether ObjectTypes and FilterSet are to be applied.
                    Methods.FillModelItemsByFilteredObjects(
                        CurCheckableItemsById,
                        CurContainerItemsById,
                        CurItemsDic,
                        IsObjectTypeSelected,
                        ObjectTypes,
                        IsFilterSet,
                        FilterSet);

                    Methods.ProgressBarDoStep(progressReporter, m_callback);

                    #endregion
                }

                #endregion
            }

            #endregion

            #region Get itemsGlobalIds to check

            HashSet<string> itemGlobalIdsToCheck = null;

            // Combines both sides and the rule's formulas into itemGlobalIdsToCheck, which is
            // passed on to many of the checks below.
            bool filterByFormulasResult = Methods.FilterByFormulas(leftCheckableItemsById, rightCheckableItemsById, leftContainerItemsById, rightContainerItemsById, jsRuleQuery, out itemGlobalIdsToCheck);

            // On failure, CheckError is overwritten and the blocks are rebuilt, so the caller
            // receives the formula message rather than the generic "Error".
            if (!filterByFormulasResult)
            {
                jsReport.CheckError = "Filter formula error";
                reportBlocks = GetReportJsonBlocks(jsReport, maxBlockSymbolsCount);
                m_callback.OnCallback("[done]");
                return true;
            }

            // A null set ends the run with the "Error" report. An empty set continues.
            if (itemGlobalIdsToCheck == null)
            {
                m_callback.OnCallback("[done]");
                return true;
            }

            #endregion

            #region Get expanded itemsGlbalIds (pairs)

            // Maps the left id and right id, joined together, to the pair's group key.
            Dictionary<string, string> pairsDic = new Dictionary<string, string>();

            // Maps a right id, then a group key, to the set of left items paired with that right
            // id. The group checks read this structure.
            Dictionary<string, Dictionary<string, HashSet<ModelItem>>> groupAttributePairsDic = new Dictionary<string, Dictionary<string, HashSet<ModelItem>>>();

            if (jsRuleQuery.Pairs != null && jsRuleQuery.Pairs.Any())
            {
                foreach (var curPair in jsRuleQuery.Pairs)
                {
                    // Each entry must hold exactly three strings: left global id, right global id
                    // and group key. Entries of any other length are skipped.
                    if (curPair.Length != 3)
                    {
                        continue;
                    }

                    string leftGlobalId = curPair[0];
                    string rightGlobalId = curPair[1];
                    // A null key becomes the empty string, whereas a null id skips the whole
                    // entry.
                    string key = curPair[2] ?? string.Empty;

                    if (leftGlobalId == null || rightGlobalId == null)
                    {
                        continue;
                    }

                    // The ids are joined without a separator, so left "A1" and right "B2" give
                    // "A1B2". For a repeated pair the first key is kept here, but the grouping
                    // below still adds the repeat under its own key.
                    string pairKey = leftGlobalId + rightGlobalId;

                    if (pairsDic.ContainsKey(pairKey) == false)
                    {
                        pairsDic.Add(pairKey, key);
                    }

                    // find Container item

                    ModelItem curContainerItem = null;

                    // The left item is looked up among the checkable items first and then among
                    // the container items, so an id present in both resolves to the checkable
                    // item.
                    if (leftCheckableItemsById.ContainsKey(leftGlobalId))
                    {
                        curContainerItem = leftCheckableItemsById[leftGlobalId];
                    }
                    else if (leftContainerItemsById.ContainsKey(leftGlobalId))
                    {
                        curContainerItem = leftContainerItemsById[leftGlobalId];
                    }

                    if(curContainerItem == null)
                    {
                        // A left id found on neither side returns true at once, before any check
                        // runs, with reportBlocks still holding the "Error" report.
                        return true;
                    }

                    // group

                    if(!groupAttributePairsDic.ContainsKey(rightGlobalId))
                    {
                        groupAttributePairsDic[rightGlobalId] = new Dictionary<string, HashSet<ModelItem>>();
                    }
                    if(!groupAttributePairsDic[rightGlobalId].ContainsKey(key))
                    {
                        groupAttributePairsDic[rightGlobalId].Add(key, new HashSet<ModelItem>());
                    }

                    groupAttributePairsDic[rightGlobalId][key].Add(curContainerItem);
                }
            }

            // The intersection happens only when both sets are non-empty, so a rule without pairs
            // leaves the filter result unchanged. Since pairsDic keys are joined ids, an id
            // survives only if it equals some left+right join. With a single pair ("A","B"), only
            // "AB" is kept.
            if (itemGlobalIdsToCheck.Any() && pairsDic.Any())
            {
                itemGlobalIdsToCheck = itemGlobalIdsToCheck.Intersect(pairsDic.Keys).ToHashSet();
            }

            #endregion

            // Snapshots of the dictionary values are handed to the checks in the dictionaries'
            // enumeration order.
            var leftCheckableItemList = new List<ModelItem>(leftCheckableItemsById.Values);
            var rightCheckableItemList = new List<ModelItem>(rightCheckableItemsById.Values);

            var leftObjectInverseItemList = new List<ModelItem>(leftContainerItemsById.Values);
            var rightObjectInverseItemList = new List<ModelItem>(rightContainerItemsById.Values);

            // Tolerance passed to the geometric and numeric checks.
            double eps = 0.0001;

            // From here, a branch that fails to parse its parameters returns with this message. A
            // branch that runs, or no matching branch, ends with CheckError cleared at the bottom.
            jsReport.CheckError = "Check parameter error";
            reportBlocks = GetReportJsonBlocks(jsReport, maxBlockSymbolsCount);

            #endregion

            #region Minimum distance between objects (2 axes)

            // Each branch runs only when the check type matches and, except for Condition, the
            // parameter count is exact. With any other count no branch runs, and the method still
            // ends with CheckError cleared and no check applied. This branch uses parameters [0]
            // minimum distance, [2] invert flag and [3] output filter.
            if (checkType == Globals.CheckType.MinDistance && jsRuleQuery.Parameters.Count == 4)
            {
                double minDistance;

                // Numbers go through Methods.DoubleTryParse. Flags go through bool.TryParse, which
                // accepts "true" and "false" in any letter case.
                if (!Methods.DoubleTryParse(jsRuleQuery.Parameters[0].Value, out minDistance))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                // Yields true or false only for the exact texts "True" and "False", and null
                // otherwise.
                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckMinDistance(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, minDistance, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Maximum distance between objects (2 axes)

            else if (checkType == Globals.CheckType.MaxDistance && jsRuleQuery.Parameters.Count == 4)
            {
                // Same parameter layout as the minimum-distance branch: [0] maximum distance, [2]
                // invert flag, [3] output filter.
                double maxDistance;

                if (!Methods.DoubleTryParse(jsRuleQuery.Parameters[0].Value, out maxDistance))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckMaxDistance(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, maxDistance, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Distance between closest surfaces

            else if (checkType == Globals.CheckType.DistanceBetweenObjects && jsRuleQuery.Parameters.Count == 6)
            {
                // Parameters: [0] compare-mode name, [1] distance text, [2] optional divisor, [4]
                // invert flag, [5] output filter.
                int distanceCompareMode;
                var distanceCompareModeObj = new object();
                // Enum.TryParse accepts a member name or a numeric string. The boxed result is
                // cast to int for the check call.
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[0].Value, out distanceCompareModeObj))
                {
                    distanceCompareMode = (int)distanceCompareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string distanceValue = jsRuleQuery.Parameters[1].Value;

                if (string.IsNullOrWhiteSpace(distanceValue))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                var distanceValuesList = new List<double>();
                // With NotSet the text is not parsed, and an empty list is passed along with the
                // raw string. Any other mode needs at least one parsed value, so "250" gives [250]
                // while "abc" ends the run.
                if (distanceCompareMode != (int)Globals.NumericCompareMode.NotSet)
                {
                    distanceValuesList = GetDoubleValuesFromString(distanceValue, (Globals.NumericCompareMode)distanceCompareMode);

                    if (distanceValuesList == null || !distanceValuesList.Any())
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }
                }

                double distanceDiv = 0;

                string distanceDivStr = jsRuleQuery.Parameters[2].Value;

                // A blank divisor keeps the default of 0. Only non-blank text that fails to parse
                // ends the run.
                if (!string.IsNullOrWhiteSpace(distanceDivStr) && !Methods.DoubleTryParse(distanceDivStr, out distanceDiv))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[4].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[5].Value);

                Methods.CheckDistance(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, distanceCompareMode, distanceValue, distanceValuesList, distanceDiv, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Eigen-points on the center line

            else if (checkType == Globals.CheckType.PointOnLine && jsRuleQuery.Parameters.Count == 3)
            {
                // Parameters: [1] invert flag, [2] output filter. The map from
                // ConvertNotIfcObjectsCenterLinesCoords, built from the rule, is passed in with
                // both item lists.
                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                var itemGlobalIdToCenterPoints = Methods.ConvertNotIfcObjectsCenterLinesCoords(jsRuleQuery);

                Methods.CheckIsLeftItemsOriginPointsOnRightItemsCenterLines(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, itemGlobalIdToCenterPoints, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Bounding points in elements

            else if (checkType == Globals.CheckType.ObjectPointInObject && jsRuleQuery.Parameters.Count == 3)
            {
                // Runs only when both sides have checkable items. If either side is empty, no
                // check runs and the report ends with CheckError cleared and no entries.
                // Parameters: [1] invert flag, [2] output filter.
                if (leftCheckableItemList.Any() && rightCheckableItemList.Any())
                {
                    bool IsInvert;

                    if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsInvert))
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }

                    bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                    var itemGlobalIdToCenterPoints = Methods.ConvertNotIfcObjectsCenterLinesCoords(jsRuleQuery);

                    Methods.CheckIsLeftItemOriginIncludedInRightItem(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, itemGlobalIdToCenterPoints, eps, IsInvert, outputResult, m_callback);
                }
            }

            #endregion

            #region Existence of objects

            else if (checkType == Globals.CheckType.ObjectsExist && jsRuleQuery.Parameters.Count == 4)
            {
                // Parameters: [0] distance divisor, [2] invert flag, [3] output filter. Unlike the
                // closest-surface branch, the divisor here is required and blank text fails the
                // parse.
                double distanceDiv;

                if (!Methods.DoubleTryParse(jsRuleQuery.Parameters[0].Value, out distanceDiv))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckObjectsExist(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, distanceDiv, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Existence of intersections

            else if (checkType == Globals.CheckType.ObjectsIntersection && jsRuleQuery.Parameters.Count == 4)
            {
                // Parameters: [1] order flag for IFC solids, [2] order flag for non-IFC solids,
                // [3] output filter. No invert flag is parsed, and ModelItemsBimDic is passed in
                // as well.
                bool IsIfcSolidEqualOrder;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsIfcSolidEqualOrder))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsNotIfcSolidEqualOrder;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsNotIfcSolidEqualOrder))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckIntersections(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, IsIfcSolidEqualOrder, ModelItemsBimDic, eps, IsNotIfcSolidEqualOrder, outputResult, m_callback);
            }

            #endregion

            #region Existence of touches

            else if (checkType == Globals.CheckType.ObjectsTouch && jsRuleQuery.Parameters.Count == 4)
            {
                // Same parameter layout as the intersection branch, feeding CheckTouches instead.
                bool IsIfcSolidEqualOrder;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsIfcSolidEqualOrder))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsNotIfcSolidEqualOrder;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsNotIfcSolidEqualOrder))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckTouches(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, IsIfcSolidEqualOrder, ModelItemsBimDic, eps, IsNotIfcSolidEqualOrder, outputResult, m_callback);
            }

            #endregion

            #region Full inclusion of the object

            else if (checkType == Globals.CheckType.ObjectsFullInclusion && jsRuleQuery.Parameters.Count == 3)
            {
                // Like the point-in-object branch, this runs only when both sides are non-empty.
                // Parameters: [1] invert flag, [2] output filter.
                if (leftCheckableItemList.Any() && rightCheckableItemList.Any())
                {
                    bool IsInvert;

                    if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsInvert))
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }

                    bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                    Methods.CheckIsLeftItemFullyIncludedInOneOfRightItems(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, eps, IsInvert, outputResult, m_callback);
                }
            }

            #endregion

            #region Necessity of point projection 1 object to 2nd

            else if (checkType == Globals.CheckType.ObjectPointProjectionInObjectProjection && jsRuleQuery.Parameters.Count == 4)
            {
                // Parameters: [0] axis name turned into a direction vector, [2] invert flag, [3]
                // output filter. The axis text is not checked here; whatever
                // ConvertAxisNameToVector3d returns is passed on.
                MbVector3D DirVec = Methods.ConvertAxisNameToVector3d(jsRuleQuery.Parameters[0].Value);

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckObjectPointProjectionInObjectProjection(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, DirVec, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Necessity of projection 1 object to 2nd

            else if (checkType == Globals.CheckType.ObjectProjectionsIntersection && jsRuleQuery.Parameters.Count == 4)
            {
                // Same layout as the point-projection branch, feeding
                // CheckCollisionForItemProjections.
                MbVector3D DirVec = Methods.ConvertAxisNameToVector3d(jsRuleQuery.Parameters[0].Value);

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckCollisionForItemProjections(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, DirVec, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Necessity of projection of the full inclusion of 1st object in the 2nd

            else if (checkType == Globals.CheckType.ObjectProjectionFullInclusionInObjectProjection && jsRuleQuery.Parameters.Count == 4)
            {
                // Same layout again, feeding
                // CheckIsContainerItemsProjectionFullyIncludeCheckableItemsProjection.
                MbVector3D DirVec = Methods.ConvertAxisNameToVector3d(jsRuleQuery.Parameters[0].Value);

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckIsContainerItemsProjectionFullyIncludeCheckableItemsProjection(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, DirVec, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region The sum of the values of a numerical attribute within the group

            else if (checkType == Globals.CheckType.GroupAttributeSum && jsRuleQuery.Parameters.Count == 7)
            {
                // Parameters: [0] attribute name, [1] compare mode, [2] target text, [3] optional
                // subtrahend, [5] and [6] flags. Groups come from groupAttributePairsDic, and only
                // the left checkable list is passed, so the right side and itemGlobalIdsToCheck do
                // not reach this check.
                string attributeName;

                if (jsRuleQuery.Parameters[0] != null && !string.IsNullOrWhiteSpace(jsRuleQuery.Parameters[0].Value))
                {
                    attributeName = jsRuleQuery.Parameters[0].Value;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[1].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string sumValue = jsRuleQuery.Parameters[2].Value;

                if (string.IsNullOrWhiteSpace(sumValue))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                double sumValueD = 0;

                // Unlike the distance branches, the target is parsed as one number rather than a
                // list. With NotSet it stays 0 and the raw text is still passed.
                if (compareMode != (int)Globals.NumericCompareMode.NotSet && !Methods.DoubleTryParse(sumValue, out sumValueD))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                double subtrahend = 0;

                string subtrahendStr = jsRuleQuery.Parameters[3].Value;

                // A blank subtrahend means 0. Non-blank text that fails to parse ends the run.
                if (!string.IsNullOrWhiteSpace(subtrahendStr) && !Methods.DoubleTryParse(subtrahendStr, out subtrahend))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsBucketExtraParamtersSummarized;

                if (!bool.TryParse(jsRuleQuery.Parameters[5].Value, out IsBucketExtraParamtersSummarized))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsAddOneForAllNotNullValues;

                if (!bool.TryParse(jsRuleQuery.Parameters[6].Value, out IsAddOneForAllNotNullValues))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                Methods.CheckGroupAttributeSum(
                    jsReport,
                    jsRuleQuery.SysName,
                    jsRuleQuery.Name,
                    jsRuleQuery.Type, 
                    leftCheckableItemList,
                    groupAttributePairsDic,
                    attributeName,
                    compareMode,
                    sumValue,
                    sumValueD,
                    subtrahend,
                    eps,
                    IsBucketExtraParamtersSummarized,
                    IsAddOneForAllNotNullValues,
                    m_callback);
            }

            #endregion

            #region Projection area of attribute element

            else if (checkType == Globals.CheckType.GroupArea && jsRuleQuery.Parameters.Count == 7)
            {
                // Same layout as the attribute-sum branch, except that [0] is an axis name turned
                // into a projection direction instead of an attribute name.
                MbVector3D DirVec = Methods.ConvertAxisNameToVector3d(jsRuleQuery.Parameters[0].Value);

                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[1].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string sumValue = jsRuleQuery.Parameters[2].Value;

                if (string.IsNullOrWhiteSpace(sumValue))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                double sumValueD = 0;

                if (compareMode != (int)Globals.NumericCompareMode.NotSet && !Methods.DoubleTryParse(sumValue, out sumValueD))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                double subtrahend = 0;

                string subtrahendStr = jsRuleQuery.Parameters[3].Value;

                if (!string.IsNullOrWhiteSpace(subtrahendStr) && !Methods.DoubleTryParse(subtrahendStr, out subtrahend))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsBucketExtraParamtersSummarized;

                if (!bool.TryParse(jsRuleQuery.Parameters[5].Value, out IsBucketExtraParamtersSummarized))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsAddOneForAllNotNullValues;

                if (!bool.TryParse(jsRuleQuery.Parameters[6].Value, out IsAddOneForAllNotNullValues))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                Methods.CheckGroupArea(
                    jsReport,
                    jsRuleQuery.SysName,
                    jsRuleQuery.Name,
                    jsRuleQuery.Type,
                    leftCheckableItemList,
                    groupAttributePairsDic,
                    DirVec,
                    compareMode,
                    sumValue,
                    sumValueD,
                    subtrahend,
                    eps,
                    IsBucketExtraParamtersSummarized,
                    IsAddOneForAllNotNullValues,
                    m_callback);
            }

            #endregion

            #region The number of group items

            else if (checkType == Globals.CheckType.ObjectsCountInGroup && jsRuleQuery.Parameters.Count == 5)
            {
                // There is no attribute parameter, so the indices shift down by one: [0] compare
                // mode, [1] target text, [2] subtrahend, [3] and [4] flags. This check receives no
                // tolerance, output filter or callback.
                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[0].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string sumValue = jsRuleQuery.Parameters[1].Value;

                if (string.IsNullOrWhiteSpace(sumValue))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                double sumValueD = 0;

                if (compareMode != (int)Globals.NumericCompareMode.NotSet && !Methods.DoubleTryParse(sumValue, out sumValueD))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                double subtrahend = 0;

                string subtrahendStr = jsRuleQuery.Parameters[2].Value;

                if (!string.IsNullOrWhiteSpace(subtrahendStr) && !Methods.DoubleTryParse(subtrahendStr, out subtrahend))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsBucketExtraParamtersSummarized;

                if (!bool.TryParse(jsRuleQuery.Parameters[3].Value, out IsBucketExtraParamtersSummarized))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsAddOneForAllNotNullValues;

                if (!bool.TryParse(jsRuleQuery.Parameters[4].Value, out IsAddOneForAllNotNullValues))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                Methods.ObjectsCountInGroup(
                    jsReport,
                    jsRuleQuery.SysName,
                    jsRuleQuery.Name,
                    jsRuleQuery.Type,
                    leftCheckableItemList,
                    groupAttributePairsDic,
                    compareMode,
                    sumValue,
                    sumValueD,
                    subtrahend,
                    IsBucketExtraParamtersSummarized,
                    IsAddOneForAllNotNullValues);
            }

            #endregion

            #region Value of the numerical attribute

            else if (checkType == Globals.CheckType.ValueOfNumericAttribute && jsRuleQuery.Parameters.Count == 7)
            {
                // Parameters: [0] attribute name, [1] compare mode, [2] value text, [3]
                // subtrahend, [5] flag, [6] output filter. Only the left checkable list is
                // checked.
                string attributeName = jsRuleQuery.Parameters[0].Value;

                if (string.IsNullOrWhiteSpace(attributeName))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[1].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string value = jsRuleQuery.Parameters[2].Value;

                if (string.IsNullOrWhiteSpace(value))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                var valuesList = new List<double>();
                if (compareMode != (int)Globals.NumericCompareMode.NotSet)
                {
                    // InList and NotInList read one value per line, while other modes read only
                    // the first line. An empty result ends the run.
                    valuesList = GetDoubleValuesFromString(value, (Globals.NumericCompareMode)compareMode);

                    if (valuesList == null || !valuesList.Any())
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }
                }

                double subtrahend = 0;

                string subtrahendStr = jsRuleQuery.Parameters[3].Value;

                if (!string.IsNullOrWhiteSpace(subtrahendStr) && !Methods.DoubleTryParse(subtrahendStr, out subtrahend))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsAddOneForAllNotNullValues;

                if (!bool.TryParse(jsRuleQuery.Parameters[5].Value, out IsAddOneForAllNotNullValues))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[6].Value);

                Methods.CheckValueOfNumericAttribute(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, attributeName, compareMode, value, valuesList, subtrahend, eps, IsAddOneForAllNotNullValues, outputResult, m_callback);
            }

            #endregion

            #region Value of the string attribute

            else if (checkType == Globals.CheckType.ValueOfStringAttribute && jsRuleQuery.Parameters.Count == 6)
            {
                // The compare mode is parsed from Globals.StringCompareMode here, and the value
                // text is passed without parsing. Parameters [3] and [4] are flags, and [5] is the
                // output filter.
                string attributeName = jsRuleQuery.Parameters[0].Value;

                if (string.IsNullOrWhiteSpace(attributeName))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.StringCompareMode), jsRuleQuery.Parameters[1].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string value = jsRuleQuery.Parameters[2].Value;

                if (string.IsNullOrWhiteSpace(value))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsRequiredEveryAttributeNotNull;

                if (!bool.TryParse(jsRuleQuery.Parameters[3].Value, out IsRequiredEveryAttributeNotNull))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsAddOneForAllNotNullValues;

                if (!bool.TryParse(jsRuleQuery.Parameters[4].Value, out IsAddOneForAllNotNullValues))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[5].Value);

                Methods.CheckValueOfStringAttribute(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, attributeName, compareMode, value, IsRequiredEveryAttributeNotNull, IsAddOneForAllNotNullValues, outputResult, m_callback);
            }

            #endregion

            #region  Conditional rules

            else if (checkType == Globals.CheckType.Condition)
            {
                // This branch tests for fewer than seven parameters instead of an exact count, so
                // rules with extra parameters still run. A shorter list ends the run with "Check
                // parameter error".
                if (jsRuleQuery.Parameters.Count < 7)
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string attributeName = jsRuleQuery.Parameters[0].Value;

                if (string.IsNullOrWhiteSpace(attributeName))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[1].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string value = jsRuleQuery.Parameters[2].Value;

                if (string.IsNullOrWhiteSpace(value))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                var valuesList = new List<double>();
                if (compareMode != (int)Globals.NumericCompareMode.NotSet)
                {
                    valuesList = GetDoubleValuesFromString(value, (Globals.NumericCompareMode)compareMode);

                    if (valuesList == null || !valuesList.Any())
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }
                }

                double subtrahend = 0;

                string subtrahendStr = jsRuleQuery.Parameters[3].Value;

                if (!string.IsNullOrWhiteSpace(subtrahendStr) && !Methods.DoubleTryParse(subtrahendStr, out subtrahend))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsBucketExtraParamtersSummarized;

                if (!bool.TryParse(jsRuleQuery.Parameters[5].Value, out IsBucketExtraParamtersSummarized))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[6].Value);

                // The only check that receives pairsDic, alongside both sides and the filtered id
                // set.
                Methods.CheckCondition(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, pairsDic, attributeName, compareMode, value, valuesList, subtrahend, eps, IsBucketExtraParamtersSummarized, outputResult, m_callback);
            }

            #endregion

            #region Corner between the axes of the elements

            else if (checkType == Globals.CheckType.AngleBetweenObjectsAxes && jsRuleQuery.Parameters.Count == 6)
            {
                // Parameters: [0] compare mode, [1] value text, [2] optional addendum, [4] invert
                // flag, [5] output filter. The rule's converted centre-line coordinates are passed
                // to the check.
                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[0].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string value = jsRuleQuery.Parameters[1].Value;

                if (string.IsNullOrWhiteSpace(value))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                var valuesList = new List<double>();
                if (compareMode != (int)Globals.NumericCompareMode.NotSet)
                {
                    valuesList = GetDoubleValuesFromString(value, (Globals.NumericCompareMode)compareMode);

                    if (valuesList == null || !valuesList.Any())
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }
                }

                double addendum = 0;

                string addendumStr = jsRuleQuery.Parameters[2].Value;

                if (!string.IsNullOrWhiteSpace(addendumStr) && !Methods.DoubleTryParse(addendumStr, out addendum))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[4].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[5].Value);

                var itemGlobalIdToCenterPoints = Methods.ConvertNotIfcObjectsCenterLinesCoords(jsRuleQuery);

                Methods.CheckAngleBetweenObjectsAxes(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, itemGlobalIdToCenterPoints, compareMode, value, valuesList, addendum, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region Distance between closest axes

            else if (checkType == Globals.CheckType.DistanceBetweenObjectsAxes && jsRuleQuery.Parameters.Count == 6)
            {
                // Same layout as the angle branch, feeding CheckDistanceBetweenObjectsAxes.
                int compareMode;
                var compareModeObj = new object();
                if (Enum.TryParse(typeof(Globals.NumericCompareMode), jsRuleQuery.Parameters[0].Value, out compareModeObj))
                {
                    compareMode = (int)compareModeObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                string value = jsRuleQuery.Parameters[1].Value;

                if (string.IsNullOrWhiteSpace(value))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                var valuesList = new List<double>();
                if (compareMode != (int)Globals.NumericCompareMode.NotSet)
                {
                    valuesList = GetDoubleValuesFromString(value, (Globals.NumericCompareMode)compareMode);

                    if (valuesList == null || !valuesList.Any())
                    {
                        m_callback.OnCallback("[done]");
                        return true;
                    }
                }

                double addendum = 0;

                string addendumStr = jsRuleQuery.Parameters[2].Value;

                if (!string.IsNullOrWhiteSpace(addendumStr) && !Methods.DoubleTryParse(addendumStr, out addendum))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[4].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[5].Value);

                var itemGlobalIdToCenterPoints = Methods.ConvertNotIfcObjectsCenterLinesCoords(jsRuleQuery);

                Methods.CheckDistanceBetweenObjectsAxes(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, itemGlobalIdToCenterPoints, compareMode, value, valuesList, addendum, eps, IsInvert, outputResult, m_callback);
            }

            #endregion

            #region  Object duplicate

            else if (checkType == Globals.CheckType.ObjectsDuplicate && jsRuleQuery.Parameters.Count == 3)
            {
                // Parameters: [1] level flag, [2] output filter. Only the left checkable list is
                // searched.
                bool IsCheckLevels;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsCheckLevels))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                Methods.CheckDuplicate(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, eps, IsCheckLevels, outputResult, m_callback);
            }

            #endregion

            #region Attribute numbering sequence

            else if (checkType == Globals.CheckType.AttributeNumberingSequence && jsRuleQuery.Parameters.Count == 3)
            {
                // Parameters: [0] attribute name, which must be present and non-blank, [1]
                // traversal flag, [2] output filter.
                if (jsRuleQuery.Parameters[0] == null || string.IsNullOrWhiteSpace(jsRuleQuery.Parameters[0].Value))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }
                string attributeName = jsRuleQuery.Parameters[0].Value;

                bool IsTransverseTraversal;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsTransverseTraversal))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                Methods.CheckAttributeNumberingSequence(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, attributeName, IsTransverseTraversal, outputResult, m_callback);
            }

            #endregion

            #region Inclusion of items in volume

            else if (checkType == Globals.CheckType.ObjectsInclusionInVolume && jsRuleQuery.Parameters.Count == 3)
            {
                // Parameters: [1] order flag, [2] output filter. Both item lists, the filtered ids
                // and ModelItemsBimDic are passed.
                bool IsIfcSolidEqualOrder;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsIfcSolidEqualOrder))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                Methods.CheckIntersectionWithVolume(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, ModelItemsBimDic, eps, IsIfcSolidEqualOrder, outputResult, m_callback);
            }

            #endregion

            #region Ifc rel contained in

            else if (checkType == Globals.CheckType.RelContainedIn && jsRuleQuery.Parameters.Count == 3)
            {
                // Parameters: [0] invert flag, [1] flag for ignoring the model-space container,
                // [2] output filter.
                bool IsInvert;

                if (!bool.TryParse(jsRuleQuery.Parameters[0].Value, out IsInvert))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsIgnoreModelSpaceContainer;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsIgnoreModelSpaceContainer))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[2].Value);

                // The parent structures are built only for this check. The first result feeds the
                // second, and both come from the global-id dictionary that CreateModelItems built
                // with the RelContainedIn flag set.
                var ifcItemsParentsDic = Methods.CreateIfcGuidParentStructure(ModelItemsGlobalIdDic);
                var globalIdsParentsDic = Methods.CreateGlobalIdParentStructure(ModelItemsGlobalIdDic, ifcItemsParentsDic);

                Methods.CheckRelContainedIn(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, rightCheckableItemList, itemGlobalIdsToCheck, globalIdsParentsDic, IsInvert, IsIgnoreModelSpaceContainer, outputResult, m_callback);
            }

            #endregion

            #region Selected

            else if (checkType == Globals.CheckType.Select && jsRuleQuery.Parameters.Count == 4)
            {
                // Parameters: [0] set-operation name from Globals.SetOperation, [1] which side is
                // selected, [2] join-to-container flag, [3] output filter. This is the only check
                // that receives the container lists of both sides.
                int setOperation;
                var setOperationObj = new object();
                if (Enum.TryParse(typeof(Globals.SetOperation), jsRuleQuery.Parameters[0].Value, out setOperationObj))
                {
                    setOperation = (int)setOperationObj;
                }
                else
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsLeftSelected;

                if (!bool.TryParse(jsRuleQuery.Parameters[1].Value, out IsLeftSelected))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool IsJoinToContainer;

                if (!bool.TryParse(jsRuleQuery.Parameters[2].Value, out IsJoinToContainer))
                {
                    m_callback.OnCallback("[done]");
                    return true;
                }

                bool? outputResult = GetOutputResultNullableBool(jsRuleQuery.Parameters[3].Value);

                Methods.CheckSelect(jsReport, jsRuleQuery.SysName, jsRuleQuery.Name, jsRuleQuery.Type, leftCheckableItemList, leftObjectInverseItemList, rightCheckableItemList, rightObjectInverseItemList, setOperation, IsLeftSelected, IsJoinToContainer, outputResult, m_callback);
            }

            #endregion

            // Reached after a branch has run or when no branch matched. Clearing CheckError marks
            // the report as complete, and the blocks are rebuilt so they reflect whatever the
            // check wrote into jsReport.
            jsReport.CheckError = null;
            reportBlocks = GetReportJsonBlocks(jsReport, maxBlockSymbolsCount);

            m_callback.OnCallback("[done]");
            return true;
        }

        /// <summary>
        /// Adds one serialized object to the open block, which is the last builder in sbBlocks,
        /// first closing that block into blocks if the addition would exceed the limit. The caller
        /// must seed sbBlocks with an open "[" builder, since Last() is read without a check. The
        /// object is serialized, optionally skipping the properties named in ignoreProps, and then
        /// encoded again as a JSON string, so each block is a JSON array of strings.
        /// </summary>
        private void CreateBlockPart(object obj, List<string> ignoreProps, int maxBlockSymbolsCount, List<StringBuilder> sbBlocks, List<string> blocks)
        {
            // Null input, a limit of zero or less, or a missing list adds nothing.
            if (obj == null || maxBlockSymbolsCount <= 0 || sbBlocks == null || blocks == null)
            {
                return;
            }

            string json = null;

            if (ignoreProps != null && ignoreProps.Any())
            {
                json = JsonConvert.SerializeObject(obj, new JsonSerializerSettings
                {
                    ContractResolver = new JsonIgnorePropertiesContractResolver(ignoreProps)
                });
            }
            else
            {
                json = JsonConvert.SerializeObject(obj);
            }

            // An empty serialization adds nothing, so no stray comma appears.
            if (string.IsNullOrEmpty(json))
            {
                return;
            }

            // Wrapping the text in a one-element list and serializing that list escapes the text
            // as a JSON string. Stripping the outer brackets then leaves just the quoted string,
            // so {"a":1} becomes ["{\"a\":1}"] and then "{\"a\":1}".
            var list = new List<string>();
            list.Add(json);
            var sb = new StringBuilder(JsonConvert.SerializeObject(list));
            sb.Remove(0, 1);
            sb.Remove(sb.Length - 1, 1);
 
            // The +2 reserves room for a separating comma and the closing bracket. With a limit of
            // 100, an open block of 60 characters and a 39-character part, 60+39+2 = 101 exceeds
            // the limit, so the block is closed and the part starts a new one. A part larger than
            // the limit is still appended whole to the fresh block.
            if (sbBlocks.Last().Length + sb.Length + 2 > maxBlockSymbolsCount)
            {
                sbBlocks.Last().Append("]");
                blocks.Add(sbBlocks.Last().ToString());
                sbBlocks.Add(new StringBuilder("["));
            }
            else if (sbBlocks.Last().Length > 1)
            {
                // A comma is needed only when the block already holds an element, that is, when it
                // is longer than the bare "[".
                sbBlocks.Last().Append(",");
            }

            sbBlocks.Last().Append(sb);
        }

        /// <summary>
        /// Maps the exact, case-sensitive texts "True" and "False" to true and false. Anything
        /// else, including "true", blank text or null, gives null.
        /// </summary>
        private bool? GetOutputResultNullableBool(string outputResult)
        {
            bool? outputResultBoolean = null;
            if (outputResult == "True")
            {
                outputResultBoolean = true;
            }
            else if (outputResult == "False")
            {
                outputResultBoolean = false;
            }

            return outputResultBoolean;
        }

        /// <summary>
        /// Parses the value text of a numeric rule, split on Environment.NewLine. For InList and
        /// NotInList, every non-blank line is a value and repeated text is parsed once, so lines
        /// "3", "3", "5" give [3, 5]; a single unparsable line empties the whole list, so "3", "x"
        /// gives []. For other modes only the first line is parsed, so "7" then "9" gives [7]. The
        /// callers treat an empty result as a parameter error.
        /// </summary>
        private List<double> GetDoubleValuesFromString(string str, Globals.NumericCompareMode compareMode)
        {
            var doubleValuesList = new List<double>();

            string[] strArray = str.Split(Environment.NewLine);

            if (strArray != null && strArray.Any())
            {
                if (compareMode == Globals.NumericCompareMode.InList || compareMode == Globals.NumericCompareMode.NotInList)
                {
                    var hashSet = new HashSet<string>();

                    foreach (var subStr in strArray)
                    {
                        if (string.IsNullOrWhiteSpace(subStr))
                        {
                            continue;
                        }

                        // HashSet.Add returns false for repeated text, so "2" appearing twice is
                        // parsed once. "2" and "2.0" are different texts, so both are kept.
                        if (hashSet.Add(subStr))
                        {
                            double doubleValue;
                            if (Methods.DoubleTryParse(subStr, out doubleValue))
                            {
                                doubleValuesList.Add(doubleValue);
                            }
                            else
                            {
                                // Clearing before the break makes a partly valid list come back
                                // empty rather than partial.
                                doubleValuesList.Clear();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    double doubleValue;
                    // An unparsable first line leaves the list empty.
                    if (Methods.DoubleTryParse(strArray.First(), out doubleValue))
                    {
                        doubleValuesList.Add(doubleValue);
                    }
                }
            }

            return doubleValuesList;
        }

        /// <summary>
        /// Writes the report as a flat sequence of parts spread over blocks of at most
        /// maxBlockSymbolsCount characters. The report without Checks comes first, then the first
        /// check without Entries, then each of that check's entries in order. Only the first check
        /// is written, and a null report gives an empty list.
        /// </summary>
        private List<string> GetReportJsonBlocks(JsReport report, int maxBlockSymbolsCount)
        {
            var blocksList = new List<string>();

            if (report != null)
            {
                var sbList = new List<StringBuilder>();
                sbList.Add(new StringBuilder("["));

                // Ignoring Checks here, and Entries for the check, keeps nested data out of the
                // header parts, because each entry is written as its own part below.
                CreateBlockPart(report, new List<string> { "Checks" }, maxBlockSymbolsCount, sbList, blocksList);

                if (report.Checks.Any())
                {
                    CreateBlockPart(report.Checks.First(), new List<string> { "Entries" }, maxBlockSymbolsCount, sbList, blocksList);

                    foreach (var reportCheckEntry in report.Checks.First().Entries)
                    {
                        CreateBlockPart(reportCheckEntry, new List<string>(), maxBlockSymbolsCount, sbList, blocksList);
                    }
                }

                // The open block is closed here. It is kept only if it holds more than "[]", so no
                // empty trailing block is returned.
                sbList.Last().Append("]");

                if (sbList.Last().Length > 2)
                {
                    blocksList.Add(sbList.Last().ToString());
                }
            }

            return blocksList;
        }

        #endregion

        /// <summary>
        /// Releases nothing; the stored access and callback references are left in place.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
