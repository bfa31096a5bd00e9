/*
 * Finds which pairs of model items touch without intersecting and records them in a single report
 * check. PrepareDataSetsForCollisionCheck first splits the items. Pairs of single items go to
 * CheckModelItemSolidsCollisions. Multi items are tested here through their 3D curves, both
 * against the face surfaces of single items and against the curves of other items. A pair counts
 * as touching when some curve comes within tolerance and nothing actually intersects. Each pair
 * this method reports as touching is removed from validPairsIdsOnStart, and whatever remains there
 * at the end is reported as not touching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Bim;
using Newtonsoft.Json;
using SeldaRia.ReportClasses;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols;

namespace SeldaRia
{
    using BelneNor;
    public static partial class Methods
    {
        /// <summary>
        /// Проверяет касания слоев конструкций с количеством == 1 каждое с каждым
        /// </summary>
        /// <param name="itemsLeft">несколько слоев</param>
        /// <param name="itemsRight">несколько слоев</param>
        /// <param name="tolerance">Точность расчетов</param>
        public static void CheckTouches(JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds, bool isStopOnFirstHit, Dictionary<MbRefItemPtr,ModelItem> faceMPtrsWithModelItems, double tolerance, bool isInvert, bool? outputResult, McNetCallBack callback)
        {
            JsReportCheck check = new JsReportCheck(sysName, name, type);
            List<ModelItem> singleLeftItems = new List<ModelItem>();
            List<ModelItem> singleRightItems = new List<ModelItem>();

            List<ModelItem> multiItems = new List<ModelItem>();
            List<ModelItem> singleItems = new List<ModelItem>();

            HashSet<string> objIdsInSingleLeft = new HashSet<string>();
            HashSet<string> objIdsInSingleRight = new HashSet<string>();

            // Keyed by concatenated ids. Item1 and Item2 supply the left and right ids for the
            // final not-touching entries.
            Dictionary<string, Tuple<string, string>> validPairsIdsOnStart = new Dictionary<string, Tuple<string, string>>();
            PrepareDataSetsForCollisionCheck(itemsLeft, itemsRight, validPairIds, singleLeftItems, singleRightItems, multiItems, singleItems, objIdsInSingleLeft, objIdsInSingleRight, validPairsIdsOnStart);
            List<Tuple<ModelItem, ModelItem>> comparingModelItems = GetUniqueModelItemPairs(singleLeftItems, singleRightItems, 2, tolerance);

            // When multi items exist, they drive the outer loop and the single items are compared
            // against them. Otherwise the roles swap, and right becomes the empty multi list, so
            // the second inner loop does nothing.
            bool isLeftMulti = multiItems.Any();
            List<ModelItem> left = isLeftMulti ? multiItems : singleItems;
            List<ModelItem> right = isLeftMulti ? singleItems : multiItems;
            List<ModelItem> single = isLeftMulti ? singleRightItems : singleLeftItems;

            CheckToolProgressReporter progressReporter = new CheckToolProgressReporter();
            // The total covers all three stages. For example, 10 compared pairs, 2 left, 3 single
            // and 4 right items give 10 + 6 + 8 = 24 steps.
            progressReporter.SetRange(5, 100, comparingModelItems.Count + left.Count * single.Count + left.Count * right.Count);

            Dictionary<string, Dictionary<string, List<List<List<double>>>>> surfaceTouchVerticesDictionary = new Dictionary<string, Dictionary<string, List<List<List<double>>>>>();
            // The delegate is bound to surfaceTouchVerticesDictionary, so whatever it is called
            // with is gathered there.
            cs_delegate getFaceParams2Callback = surfaceTouchVerticesDictionary.ReportSurfaceTouch;
            CheckModelItemSolidsCollisions(comparingModelItems, null, surfaceTouchVerticesDictionary, getFaceParams2Callback, tolerance, isStopOnFirstHit, isInvert, outputResult, validPairsIdsOnStart, check, progressReporter, callback);

            // пересечения с открытыми объектами - с применением NetC3D
            HashSet<string> compared = new HashSet<string>();
            foreach (ModelItem multi in left)
            {
                foreach (ModelItem single2 in single)
                {
                    ProgressBarDoStep(progressReporter, callback);
                    // A cheap box-distance filter skips pairs too far apart before any per-surface
                    // work.
                    if (IsTouchDistanceBetweenCubes(multi.Cube, single2.Cube, tolerance))
                    {
                        List<MbSurface> surfaces = new List<MbSurface>();
                        for (uint i = 0; i < single2.Solid.shell.facesCount; i++)
                        {
                            var surface = single2.Solid.shell.GetSurface(i);
                            if (surface != null)
                            {
                                surfaces.Add(surface);
                            }
                        }

                        bool intersects = false;
                        bool tooltEnter = false;
                        foreach (var curve3D in multi.MbCurves3D)
                        {
                            // Each curve is filtered by its own box as well, so distant curves
                            // never reach the surface tests.
                            if (IsTouchDistanceBetweenCubes(GetMbCurve3DCube(curve3D), single2.Cube, tolerance))
                            {
                                foreach (var surface in surfaces)
                                {
                                    List<MbCartPoint> points = new List<MbCartPoint>();
                                    List<double> surfaceParams = new List<double>();
                                    surface.CurveIntersection(curve3D, points, surfaceParams);
                                    // Any intersection point ends the search for this pair and
                                    // clears tooltEnter. The pair is then not reported as
                                    // touching, even if an earlier curve came within tolerance.
                                    if (points.Any() || surfaceParams.Any())
                                    {
                                        intersects = true;
                                        tooltEnter = false;
                                        break;
                                    }
                                    double u = double.NaN, v = double.NaN, t = double.NaN;
                                    // A distance within tolerance marks a touch. u, v and t
                                    // receive the nearest parameters but are not used.
                                    if (Pelvira.Bim.Util.FLE(surface.DistanceToCurve(curve3D, ref u, ref v, ref t), tolerance, tolerance))
                                    {
                                        tooltEnter = true;
                                    }
                                }
                            }
                            if (intersects) { break; }
                        }
                        if (tooltEnter)
                        {
                            // The ids are put back into left/right order, since isLeftMulti may
                            // have swapped the roles of the loops.
                            string leftObjId = isLeftMulti ? multi.ObjectId : single2.ObjectId;
                            string rightObjId = isLeftMulti ? single2.ObjectId : multi.ObjectId;
                            // Touches are recorded when outputResult is null or true.
                            if (outputResult != false)
                            {
                                check.Entries.Add(new JsReportCheckEntry(true.ToString(), new List<string>() { leftObjId }, new List<string >() { rightObjId }) { IsOutputPositive = isInvert });
                            }
                            // Both orders are removed, so the pair cannot reappear among the
                            // not-touching entries whichever order its key used.
                            validPairsIdsOnStart.Remove(leftObjId + rightObjId);
                            validPairsIdsOnStart.Remove(rightObjId + leftObjId);
                        }
                    }
                }

                // два открытых объекта - обработка пересечений двух графически сложных объектов
                foreach (ModelItem single2 in right)
                {
                    ProgressBarDoStep(progressReporter, callback);
                    // An item is never compared with itself.
                    if (multi.ObjectId == single2.ObjectId) { continue;}

                    // The reversed key is stored, so the mirrored pair is skipped. Example: multi
                    // A with B stores "BA", and a later multi B with A finds "BA" and skips it.
                    string s = multi.ObjectId + single2.ObjectId;
                    if (compared.Contains(s))
                    {
                        continue;
                    }
                    else
                    {
                        compared.Add(single2.ObjectId + multi.ObjectId);
                    }

                    bool intersects = false;
                    bool tooltEnter = false;
                    foreach(MbCurve3D curve3D in multi.MbCurves3D)
                    {
                        foreach (MbCurve3D curve3D2 in single2.MbCurves3D)
                        {
                            List<double> intersectionCurveParams = new List<double>();
                            List<double> curve3DArray2Params = new List<double>();
                            // Same rule as the surface loop: an intersection rules the pair out,
                            // while a distance within tolerance without any intersection counts as
                            // a touch.
                            ActionPoint.CurveCurveIntersection(curve3D, curve3D2, intersectionCurveParams, curve3DArray2Params, tolerance, BelneNor.Math.DefaultMathVersion());
                            if (intersectionCurveParams.Any() || curve3DArray2Params.Any())
                            {
                                intersects = true;
                                tooltEnter = false;
                                break;
                            }
                            double par1 = 0, par2 = 0;
                            if (Pelvira.Bim.Util.FLE(curve3D.DistanceToCurve(curve3D2, ref par1, ref par2), tolerance, tolerance))
                            {
                                tooltEnter = true;
                            }
                        }
                        if (intersects) { break; }
                    }
                    if (tooltEnter)
                    {
                        string leftObjId = isLeftMulti ? multi.ObjectId : single2.ObjectId;
                        string rightObjId = isLeftMulti ? single2.ObjectId : multi.ObjectId;
                        if (outputResult != false)
                        {
                            check.Entries.Add(new JsReportCheckEntry(true.ToString(), new List<string>() { leftObjId }, new List<string>() { rightObjId }) { IsOutputPositive = isInvert });
                        }
                        validPairsIdsOnStart.Remove(leftObjId + rightObjId);
                        validPairsIdsOnStart.Remove(rightObjId + leftObjId);
                    }
                }
            }

            // Pairs left in validPairsIdsOnStart are reported as not touching, unless only
            // positive results were asked for. Their positive flag is the opposite of the one on
            // touch entries.
            if (outputResult != true)
            {
                foreach (Tuple<string, string> pair in validPairsIdsOnStart.Values)
                {
                    check.Entries.Add(new JsReportCheckEntry(false.ToString(), new List<string>() { pair.Item1 }, new List<string>() { pair.Item2 }) { IsOutputPositive = !isInvert });
                }
            }

            report.Checks.Add(check);
        }
    }
}
