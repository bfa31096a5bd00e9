/*
 * Computes a trimmed planar offset of a 3d polyline made of line and circular-arc segments by
 * overriding GetPolylineTrimmedOffset of GeomExtension. Each source segment is offset on its own.
 * Consecutive offsets are joined by extending them to their intersection, or by a bridging arc
 * around the shared source vertex, which gives an untrimmed chain. The chain is split at its
 * self-crossings, at crossings with the opposite-side offset and at crossings with circles around
 * the open ends. Pieces that lie inside helper regions or closer than the offset distance to the
 * source are rejected, the rest are linked through a point graph into polylines, and each result
 * segment is mapped back to its source segment index. For many segments, a grid of cells keyed by
 * string tags limits which pairs of curves are compared.
 */
using Pelvira;
using Pelvira.Geometry;
using System.Collections.Generic;
using System.Linq;
using System;

namespace NetGeomExt
{	

	// Класс предназначен для замены trim-алгоритма (пока только на офсет линейнопараметрических 3d - полилиниях)

    public class TrimOfsAlgoExt : GeomExtension
    {
		/// <summary>
		/// Absolute distance within which two curve end points are merged into one graph node. It
		/// does not scale with the Tolerance used elsewhere in the class, so ends 0.0000005 apart
		/// share a node, while ends 0.00001 apart become separate nodes and the chain breaks there.
		/// </summary>
		public const double CONNECTION_TOL_POINT = 0.000001;

		//=======================================================================

		public TrimOfsAlgoExt() : base()
       {
		}

        //=======================================================================

        public override hresult GetPolylineTrimmedOffset(Polyline3d polyline, Polyline3d.PolylineOffsetData offsetData)
		{
			// Для малонумерованных полилиний частичный офсет 
			// (попытка обработать запутанные случаи) - пока  отказ 
			if (polyline.Segments.HasEllipses() || polyline.Segments.HasSplines()
				|| offsetData.ExtensionType != GeOffsetCrvExtType.Extend)
			{
				// Ellipses, splines and extension types other than Extend are declined.
				return hresult.e_NotImplemented;
			}

			// Any exception from the pipeline becomes e_NotImplemented, the same answer as for
			// unsupported input. offsetData.Result is written only after GetTrimmedOffset returns,
			// but ResultAssoc is cleared and filled inside it, so it may already have changed when
			// an exception arrives.
			try
			{
				var result = GetTrimmedOffset(polyline, offsetData);
                offsetData.Result = result;
            }
			catch (Exception)
			{
				return hresult.e_NotImplemented;
			}

			// s_Ok is returned even when the result list is empty, for example when every offset
			// piece was rejected.
			return hresult.s_Ok;
		}

		/// <summary>
		/// Runs the whole pipeline and fills offsetData.ResultAssoc as a side effect. The steps
		/// must keep their order: each one reads the intersection points or rejected sub-curves
		/// that earlier steps left in the shared CurveSplitIntersectionsData records. The
		/// optimizer's m_sTmpTag must also name the right set of curves at every neighbour query.
		/// </summary>
		public static List<Polyline3d> GetTrimmedOffset(Polyline3d polyline, Polyline3d.PolylineOffsetData offsetData)
		{
			// Cleared first so that association entries from an earlier call on the same offset
			// data do not survive into this result.
			offsetData.ResultAssoc.Clear();

            var tol = offsetData.Tolerance;
            var isPlanar = polyline.IsPlanar(out var plane, tol);
            
            // With a distance below the point tolerance, or a polyline that is not planar, no
            // offset is computed. The result is one copy of the input, and each source segment i
            // maps to curve 0, sub-curve i. A three-segment input therefore yields 0→(0,0),
            // 1→(0,1) and 2→(0,2).
            if (Math.Abs(offsetData.Distance) < offsetData.Tolerance.EqualPoint 
				|| !isPlanar)
			{
				for (int i = 0; i < polyline.Segments.Count; i++)
				{
                    offsetData.ResultAssoc.Add(i, new[] { new Polyline3d.PolylineOffsetData.CurveIndex { IdxCurve = 0, IdxSubCurve = i } });
                }

				var pline = new Polyline3d(polyline);
                var backList = new List<Polyline3d>();
                backList.Add(pline);

                return backList;
			}

            var parentBB = polyline.boundBlock();
            var isParentClosed = polyline.IsClosed();
            var list = new List<Polyline3d>();
            var planeNormal = offsetData.Normal;
            var distance = offsetData.Distance;

            // One record per source segment, in segment order, with adjacent line pairs pre-marked
            // as checked. These records serve the self-crossing test on the source, and later the
            // helper regions and the distance rejection measured against the source segments.
            var fastCheckDataList = CurveFastIntersectionData.GetFromPolyline(polyline);
            const int MAX_CURVES_PER_OPTIMIZER = 150;
            // Grid divisions per axis, about one per 150 source segments. For example, 150
            // segments give ceil(1.0) = 1 and no optimizer, 151 give a 2 by 2 grid, and 400 give a
            // 3 by 3 grid.
            var iDivCount = (int)Math.Ceiling(fastCheckDataList.Count / (double)MAX_CURVES_PER_OPTIMIZER);

            SpaceOptimizer optimizer = null;
            if (iDivCount > 1)
            {
                // The grid covers the source bounds widened by the offset distance, so offset
                // curves also land in real cells. Each DistributeToCells call files its curves
                // under the tag it receives, and the neighbour queries below read whichever tag
                // m_sTmpTag holds at that moment.
                optimizer = new SpaceOptimizer(parentBB, distance, iDivCount);
                optimizer.m_sTmpTag = "pline";
                optimizer.DistributeToCells(fastCheckDataList, optimizer.m_sTmpTag);
            }

            // Must run while m_sTmpTag is still "pline", because HasSelfIntersections queries
            // neighbours under the current tag. It uses the normal of the plane found by IsPlanar,
            // while the offsets below use offsetData.Normal.
            var hasSelfIntersections = HasSelfIntersections(fastCheckDataList, plane.Normal, tol, optimizer);

			var untrimmedAssoc = new Dictionary<Curve3d, int>();
			// untrimmedAssoc maps each offset curve to the index of the source segment it came
			// from. Bridging arcs and the final open-end vertex carry index -1, so curves built
			// from them have no entry.
			var untrimmed = GetPolylineUntrimmedOffset(polyline, distance, planeNormal, tol, out untrimmedAssoc);
            // Offset pieces that degenerate to a single point are dropped before any intersection
            // work. Each remaining curve gets a record that collects split points and rejected
            // pieces for the rest of the pipeline.
            var untrimmetSegmentsCalcData = ExcludeDegeneratedToPointSegments(untrimmed, tol)
                .Select(c => new CurveSplitIntersectionsData(c))
                .ToList();

            if (optimizer != null)
            {
                optimizer.m_sTmpTag = "untrim1";
                // Filed under "untrim1", the tag read by the self-crossing pass below and by
                // SolveSelfIntersectsConnections.
                optimizer.DistributeToCells(untrimmetSegmentsCalcData, optimizer.m_sTmpTag);
            }

            // Self-crossings of the untrimmed offset. Each pair is tested once and points are
            // stored on both curves, so intPointsCache holds every split point caused by the
            // offset crossing itself, keyed by offset curve. These points later become the white
            // list.
            var intPointsCache = CheckCurvesIntersections(untrimmetSegmentsCalcData, untrimmetSegmentsCalcData, planeNormal, tol, optimizer);
            
            Dictionary<Curve3d, List<Point3dOnCurve>> opposite = null;
			// The opposite-side offset is built only for an open source or one that crosses
			// itself. Its crossings are stored as split points on the untrimmed curves, so the
			// later rejection passes can act on the pieces between them.
			if (!isParentClosed || hasSelfIntersections)
			{
				var untrimmedOpposite = GetPolylineUntrimmedOffset(polyline, -distance, planeNormal, tol);
                var opsCalcData = untrimmedOpposite.Select(c => new CurveSplitIntersectionsData(c)).ToList();
                
                if (optimizer != null)
                {
                    optimizer.m_sTmpTag = "untrim2";
                    optimizer.DistributeToCells(opsCalcData, optimizer.m_sTmpTag);
                }

                // Here m_sTmpTag is "untrim2", so each untrimmed curve is compared only with
                // nearby opposite curves. The checked sets still hold the untrimmed partners from
                // the first pass, which does not block these new partner curves.
                opposite = CheckCurvesIntersections(untrimmetSegmentsCalcData, opsCalcData, planeNormal, tol, optimizer);
			}

            if (!isParentClosed)
			{
				var lastIdx = polyline.Segments.Count - 1;
                var startCurve = polyline.Segments[0];
                var endCurve = polyline.Segments[lastIdx];
                
                // For an open source, circles of radius |distance| centred on its first and last
                // points split the untrimmed curves where they cross. Only the side effect
                // matters: the points stay on the curve records and shape the pieces seen by
                // ExcludeCurvesByDistance.
                var endCirclesList = ConstructCirclesInPolylineEndPoints(polyline, tol, planeNormal, distance);
				CheckCurvesIntersections(untrimmetSegmentsCalcData, endCirclesList, planeNormal, tol);
			}
		
			// Helper regions are built only when the offset crosses itself.
			// SolveSelfIntersectsConnections reads only the keys, so the merge adds untrimmed
			// curves that touch the opposite offset without crossing themselves. Opposite-side
			// curves have no untrimmedAssoc entry and get no region.
			if (intPointsCache.Count > 0)
			{
				var cacheDictionary = new Dictionary<Curve3d, List<Point3dOnCurve>>(intPointsCache);
				if (opposite != null)
				{
					foreach (var oppositePair in opposite)
					{
						if (!cacheDictionary.ContainsKey(oppositePair.Key))
						{
                            cacheDictionary[oppositePair.Key] = oppositePair.Value;
                        }
					}
				}

				SolveSelfIntersectsConnections(cacheDictionary, fastCheckDataList, untrimmedAssoc, untrimmetSegmentsCalcData, tol, optimizer);
			}

            // Rejects every piece closer than |distance| minus the point tolerance to any source
            // segment. With distance 5 and a tolerance of 0.000001 the limit is 4.999999, so
            // pieces lying exactly at the offset distance survive.
            ExcludeCurvesByDistance(untrimmetSegmentsCalcData, fastCheckDataList, distance, tol);

            var cacheHash = new HashSet<Point3dOnCurve>(intPointsCache.SelectMany(kvp => kvp.Value));
            // Drops split points that did not come from the offset crossing itself, unless their
            // parameter lies on a rejected piece. Dropping a point re-joins the kept pieces on
            // either side of it, while points bounding rejected pieces stay, so those pieces
            // remain cut out.
            OptimizePointsWithWhiteList(untrimmetSegmentsCalcData, cacheHash, tol);
            
            var splitAssoc = new Dictionary<Curve3d, Curve3d[]>();
            // splitAssoc maps each untrimmed curve to the pieces it kept. Curves with no surviving
            // piece are left out of both the list and the map.
            var splitSegments = SplitDataToCurves(untrimmetSegmentsCalcData, tol, out splitAssoc);
            // Pieces are linked through shared end points into polylines. For a closed source that
            // does not cross itself, open results are then dropped whenever at least one closed
            // result exists.
            var trimmedPline = FindPolylinesWithGraph(splitSegments, tol);
            trimmedPline = ExcludeIncorrectPolylines(trimmedPline, hasSelfIntersections, isParentClosed, tol);

            CreateAssocData(offsetData, trimmedPline, untrimmedAssoc, splitAssoc, tol);

            list.AddRange(trimmedPline);
            
            return list;
        }

        /// <summary>
        /// For each result segment, finds a kept piece with equal points and, through the untrimmed
        /// curve that piece came from, records (polyline index, segment index) under the source
        /// segment index. For example, if source segment 2 keeps two pieces that become segments 0
        /// and 1 of polyline 0, ResultAssoc[2] becomes {(0,0),(0,1)}.
        /// </summary>
        private static void CreateAssocData(Polyline3d.PolylineOffsetData offsetData, List<Polyline3d> plines, Dictionary<Curve3d, int> untrimmedAssoc
            , Dictionary<Curve3d, Curve3d[]> splittedAssoc, Tolerance tol)
        {  
            var resAssoc = new Dictionary<int, List<Polyline3d.PolylineOffsetData.CurveIndex>>();
            var usedCurves = new HashSet<Curve3d>();
            
            for (var plineIdx = 0; plineIdx < plines.Count; plineIdx++)
            {
                var pline = plines[plineIdx];
                var curvesList = new List<Curve3d>(pline.Segments);
                foreach (var splitted in splittedAssoc)
               {
                    for (var newSegIdx = 0; newSegIdx < curvesList.Count; newSegIdx++)
                    {
                        var newSeg = curvesList[newSegIdx];
                        // usedCurves stops a result segment or a piece from being matched twice,
                        // so two equal pieces from different source segments claim different
                        // result segments.
                        if (usedCurves.Contains(newSeg)) continue;

                        foreach (var splitValue in splitted.Value)
                        {
                            if (usedCurves.Contains(splitValue)) continue;

                            int untrimmedIdx;
                            // Pieces whose untrimmed curve has no source index, such as bridging
                            // arcs, match nothing, add no entry and are not marked used.
                            if (newSeg.IsCurvePointsEquals(splitValue, tol)
                                && untrimmedAssoc.TryGetValue(splitted.Key, out untrimmedIdx))
                            {
                                List<Polyline3d.PolylineOffsetData.CurveIndex> assocValues;
                                if (!resAssoc.TryGetValue(untrimmedIdx, out assocValues))
                                {
                                    assocValues = new List<Polyline3d.PolylineOffsetData.CurveIndex>();
                                    resAssoc[untrimmedIdx] = assocValues;
                                }

                                assocValues.Add(new Polyline3d.PolylineOffsetData.CurveIndex {  IdxCurve = plineIdx, IdxSubCurve = newSegIdx});

                                usedCurves.Add(newSeg);
                                usedCurves.Add(splitValue);
                            }

                        }
                    }
				}
			}

			// Only source indices that received at least one result segment are written. Since
			// GetTrimmedOffset cleared the map first, a source whose offset vanished entirely has
			// no entry.
			foreach (var assoc in resAssoc)
			{
                offsetData.ResultAssoc[assoc.Key] = assoc.Value.ToArray();
            }
		}

        /// <summary>
        /// For each offset curve among the keys that maps to a valid source index, builds a closed
        /// polyline from that offset curve and its source segment. Pieces of every other offset
        /// curve whose midpoint lies inside that region are then rejected. The returned map holds
        /// the regions keyed by offset curve.
        /// </summary>
        private static Dictionary<Curve3d, CurveWithBounds> SolveSelfIntersectsConnections(Dictionary<Curve3d, List<Point3dOnCurve>> selfIntPoints
			, List<CurveFastIntersectionData> plineSegmentsData, Dictionary<Curve3d, int> untrimmedAssoc, List<CurveSplitIntersectionsData> checkList
            , Tolerance tol, SpaceOptimizer optimizer)
		{
            var helpersDict = new Dictionary<Curve3d, Curve3d>();
            var numOfSegments = plineSegmentsData.Count;

            foreach (var curvePair in selfIntPoints)
			{
                var curve = curvePair.Key;
                if (helpersDict.ContainsKey(curve)) continue;

                int segmentIdx;
				// The index is also a position in plineSegmentsData, because GetFromPolyline
				// creates one record per source segment in order. Indices outside that range get
				// no region.
				if (untrimmedAssoc.TryGetValue(curve, out segmentIdx) && segmentIdx >= 0 && segmentIdx < numOfSegments)
				{
                    helpersDict[curve] = plineSegmentsData[segmentIdx].m_original;
                } 
			}
			
            var linesHelpersList= new Dictionary<Curve3d, CurveWithBounds>();
			foreach (var pair in helpersDict)
			{
				// The region runs along the offset curve, then to the source segment's end point,
				// then along the source segment, and is closed back to the offset curve's start.
				var newPline = new Polyline3d(pair.Key);
				var endPoint = pair.Value.EndPoint;
				newPline.Points.Add(endPoint);
				newPline.AddGeometry(pair.Value);
				newPline.SetClosed(true);
                
                var helper = new CurveWithBounds(newPline);
                linesHelpersList[pair.Key] = helper;
            }

            if (optimizer != null)
			{
                // With the grid, regions are filed under "hlpPlines", and only offset curves
                // sharing a cell under "untrim1" are tested. GetNeighboursFromCells clears hashSet
                // on every call, so one set serves all regions.
                optimizer.DistributeToCells(linesHelpersList.Values, "hlpPlines");

                var hashSet = new HashSet<CurveSplitIntersectionsData>();
                
                foreach (var pair in linesHelpersList)
                {
                    optimizer.GetNeighboursFromCells(pair.Value, "untrim1", hashSet);

                    foreach (var calcData in hashSet)
                    {
                        var key = pair.Key;
                        // A region never rejects pieces of the offset curve it was built from.
                        if (calcData.m_original == key) continue;
                        
                        calcData.RejectSegmentsInsidePolyline(pair.Value, tol);
                    }
                }
            }
            else
            {
                foreach (var pair in linesHelpersList)
                {
                    foreach (var calcData in checkList)
                    {
                        var key = pair.Key;
                        if (calcData.m_original == key) continue;
                        
                        calcData.RejectSegmentsInsidePolyline(pair.Value, tol);
                    }
                }
            }

            return linesHelpersList;
		}
          
		static int NumberCircle(int iNum, int iCount)
		{
			if (iNum < 0) return iCount - 1;
			if (iNum >= iCount) return 0;
			return iNum;
		}

        /// <summary>
        /// Orders results with closed polylines first. For a closed source that does not cross
        /// itself, only the closed results are returned if there are any, otherwise only the open
        /// ones. For example, one loop and two open chains give just the loop. Any other source
        /// returns everything.
        /// </summary>
        private static List<Polyline3d> ExcludeIncorrectPolylines(List<Polyline3d> plines, bool selfIntersect, bool isParentClosed, Tolerance tol)
        {
            var closedList = new List<Polyline3d>();
            var unClosedList = new List<Polyline3d>();

            foreach (var upline in plines)
            {
                if (upline.IsClosed()) closedList.Add(upline);
                else unClosedList.Add(upline);
            }

            var result = new List<Polyline3d>();
            result.AddRange(closedList);

            if (isParentClosed && !selfIntersect)
            {
                if (result.Count > 0) return result;

                return unClosedList;
            }

            result.AddRange(unClosedList);
            return result;
        }

        private static List<Polyline3d> ExcludeIncorrectPolylines(List<Polyline3d> plines, Polyline3d originalPline, Polyline3d.PolylineOffsetData offsetData, bool selfIntersect
            , bool isParentClosed, List<Point3dOnCurve> circlesIntPoints, List<Point3dOnCurve> oppositeOffsIntPoints, List<Point3dOnCurve> selfIntPoints, Tolerance tol)
		{
			var closedList = new List<Polyline3d>();
			var unClosedList = new List<Polyline3d>();

			foreach(var upline in plines)
			{
				if (upline.IsClosed()) closedList.Add(upline);
				else unClosedList.Add(upline);
			}			

			var result = new List<Polyline3d>();
			result.AddRange(closedList);

			if (isParentClosed && !selfIntersect)
			{
				return result;
            }

			unClosedList = GetPolylinesNotInClosedPolylines(closedList, unClosedList, tol);

            if (unClosedList.Count <= 1)
			{
                result.AddRange(ExcludeSingleSegmentPolylinesByDistance(unClosedList, originalPline, offsetData.Distance, tol));
                return result;
			}

			var suitablePolylines = new HashSet<Polyline3d>();

			var longestPline = FindLongestPolyline(unClosedList);
			suitablePolylines.Add(longestPline);
			unClosedList.Remove(longestPline);

			if (selfIntersect)
			{
				suitablePolylines.UnionWith(GetPolylinesOnPoints(unClosedList, selfIntPoints, tol));
			}

			if (circlesIntPoints != null)
			{
				oppositeOffsIntPoints.AddRange(circlesIntPoints);
			}

			suitablePolylines.UnionWith(GetPolylinesClosedToPoints(unClosedList, oppositeOffsIntPoints, tol));

			SaveLongestAndExcludeInnerPolylinesRecursively(suitablePolylines, result, tol);

            result = ExcludeSingleSegmentPolylinesByDistance(result, originalPline, offsetData.Distance, tol);

            return result;
		}

        /// <summary>
        /// Moves the longest remaining polyline into result, then removes every remaining polyline
        /// whose points lie inside a closed copy of it, and repeats. Recursion depth grows by one
        /// per kept polyline and ends when the set is empty.
        /// </summary>
        private static void SaveLongestAndExcludeInnerPolylinesRecursively(HashSet<Polyline3d> plines, List<Polyline3d> result, Tolerance tol)
		{
			var longest = FindLongestPolyline(plines);
			if (longest == default(Polyline3d))
				return;

			plines.Remove(longest);
			result.Add(longest);

			if (plines.Count == 0)
				return;

			var longestCopy = (Polyline3d)longest.Clone();
			longestCopy.SetClosed(true);

			foreach (var unSuitable in plines.ToArray())
			{
				if (longestCopy.IsPolylinePointsIn(unSuitable, tol))
				{
					plines.Remove(unSuitable);
				}
			}

			SaveLongestAndExcludeInnerPolylinesRecursively(plines, result, tol);
		}

		/// <summary>
		/// Keeps the open polylines whose points are not inside any of the closed ones. The result
		/// preserves input order.
		/// </summary>
		private static List<Polyline3d> GetPolylinesNotInClosedPolylines(IEnumerable<Polyline3d> closedPlines, IEnumerable<Polyline3d> unClosedPlines, Tolerance tol)
		{
			var result = new List<Polyline3d>();

			foreach(var true_pline in unClosedPlines)
			{
				var have_a_closer = false;
				foreach(var closed_pline in closedPlines)
				{
					if (closed_pline.IsPolylinePointsIn(true_pline, tol))
					{
						have_a_closer = true;
						break;
					}
				}

				if (!have_a_closer)
					result.Add(true_pline);
			}

			return result;
		}

		/// <summary>
		/// Strict comparison keeps the first of equal-length polylines. An empty input returns
		/// null, because no length exceeds the starting value of -1.
		/// </summary>
		private static Polyline3d FindLongestPolyline(IEnumerable<Polyline3d> plines)
		{
			double maxLength = -1;
			Polyline3d res = null;

			foreach(var p in plines)
			{
				if (p.Length > maxLength)
				{
					maxLength = p.Length;
					res = p;
				}
			}

			return res;
		}

		/// <summary>
		/// Each polyline is listed at most once: the scan stops at the first point that passes the
		/// test. Output follows input order.
		/// </summary>
		private static List<Polyline3d> GetPolylinesClosedToPoints(IEnumerable<Polyline3d> plines, IEnumerable<Point3dOnCurve> pointsList, Tolerance tol)
		{
			var result = new List<Polyline3d>();

			foreach (var pline in plines)
			{
				foreach (var point in pointsList)
				{
					if (pline.IsPointCloseToPolylinePoints(point.Pnt3d, tol))
					{
						result.Add(pline);
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same scan as GetPolylinesClosedToPoints but with the IsOn test: one entry per polyline,
		/// in input order.
		/// </summary>
		private static List<Polyline3d> GetPolylinesOnPoints(IEnumerable<Polyline3d> plines, IEnumerable<Point3dOnCurve> pointsList, Tolerance tol)
		{
			var result = new List<Polyline3d>();

			foreach(var pline in plines)
			{
				foreach(var point in pointsList)
				{
					if (pline.IsOn(point.Pnt3d, tol))
					{
						result.Add(pline);
						break;
					}
				}
			}

			return result;
		}

        /// <summary>
        /// Only single-segment polylines are tested. One is dropped when it comes closer to
        /// distToPline than |minDist| minus the point tolerance, while multi-segment polylines
        /// always pass.
        /// </summary>
        private static List<Polyline3d> ExcludeSingleSegmentPolylinesByDistance(IEnumerable<Polyline3d> plines, Polyline3d distToPline, double minDist, Tolerance tol)
        {
            var result = new List<Polyline3d>();
            minDist = Math.Abs(minDist) - tol.EqualPoint;

            foreach (var pline in plines)
            {
                if (pline.Segments.Count != 1)
                {
                    result.Add(pline);
                }
                else
                {
                    if (pline.DistanceTo(distToPline) < minDist)
                        continue;

                    result.Add(pline);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true at the first pair of source segments with a real crossing, one that is not
        /// at the first curve's own start or end point. Pairs already tested in one direction are
        /// skipped in the other, because CheckFastIntersection marks both records.
        /// </summary>
        private static bool HasSelfIntersections(List<CurveFastIntersectionData> plineSegmentsData, Vector3d normal, Tolerance tol
            , SpaceOptimizer optimizer)
        {
            var hashSet = new HashSet<CurveFastIntersectionData>();

            foreach (var segData1 in plineSegmentsData)
            {
                if (optimizer != null)
                {
                    optimizer.GetNeighboursFromCells(segData1, optimizer.m_sTmpTag, hashSet);
                    foreach (var segData2 in hashSet)
                    {
                        if (segData1.CheckFastIntersection(segData2, normal, tol))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    foreach (var segData2 in plineSegmentsData)
                    {
                        if (segData1.CheckFastIntersection(segData2, normal, tol))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
		}

		/// <summary>
		/// A curve is kept unless it degenerates to a position. Curves that are not degenerate, or
		/// degenerate into another entity type, pass through.
		/// </summary>
		private static List<Curve3d> ExcludeDegeneratedToPointSegments(IEnumerable<Curve3d> curves, Tolerance tol)
		{
			var res = new List<Curve3d>();
            GeEntityId degenerateType = default(GeEntityId);

            foreach (var curve in curves)
			{
                var is_degenerated = curve.IsDegenerate(ref degenerateType, tol);
                if (!is_degenerated || degenerateType != GeEntityId.gePosition3d)
				{
					res.Add(curve);
				}
			}

			return res;
		}

        private static void ExcludeCurvesIntersectsWith(List<CurveSplitIntersectionsData> dataList, IEnumerable<Curve3d> intersectsWithList
            , Vector3d planeNormal, Tolerance tol)
        {
            var addData = new Dictionary<CurveSplitIntersectionsData, List<Curve3d>>();
            var preparedCheckList = new List<CurveWithBounds>();
            foreach (var curve in intersectsWithList)
            {
                preparedCheckList.Add(new CurveWithBounds(curve));
            }

			foreach (var segData in dataList)
			{
                var intersections = new List<Curve3d>();

                foreach (var check in preparedCheckList)
                {
                    if (segData.m_bVolume.IsSphereIntersect(check.m_bVolume, tol))                    
                        intersections.Add(check.m_original);
                }

                if (intersections.Count > 0)
				{
                   addData.Add(segData, intersections);
                }
			}

			foreach (var pair in addData)
			{
                pair.Key.RejectSegmentsIntersectsWith(pair.Value, planeNormal, tol);
			}
		}

        private static void ExcludeCurvesByDistance(List<CurveSplitIntersectionsData> dataList, IEnumerable<CurveFastIntersectionData> distanceToList
            , double maxDist, Tolerance tol)
        {
            // The tolerance is subtracted so that pieces lying exactly at the offset distance from
            // their own source segment are not rejected.
            maxDist = Math.Abs(maxDist) - tol.EqualPoint;

            foreach (var segData in dataList)
            {
                segData.RejectSegmentsByDistance(distanceToList, maxDist, tol);
            }
        }

        /// <summary>
        /// Builds circles of radius |radius| around the polyline's first and last points, in the
        /// plane given by normal. Positive and negative distances therefore give the same circles.
        /// </summary>
        public static List<Curve3d> ConstructCirclesInPolylineEndPoints(Polyline3d polyline, Tolerance tol, Vector3d normal, double radius)
		{
            var list = new List<Curve3d>();
            
            radius = Math.Abs(radius);

            var startCircle = new CircArc3d(polyline.Points.FirstPoint, normal, radius);
            var endCircle = new CircArc3d(polyline.Points.LastPoint, normal, radius);
            
            list.Add(startCircle);
			list.Add(endCircle);

			return list;
		}

		public static List<CircArc3d> ConstructGCPPCircles(Polyline3d pline, IEnumerable<Curve3d> curvesList, double radius, Tolerance tol)
		{
			Plane3d plane;
			if (!pline.IsPlanar(out plane, tol))
			{
				throw new System.Exception("pline is not planar");
			}
		
			var rMin = Math.Abs(radius) - tol.EqualPoint;
			var rMax = Math.Abs(radius) + tol.EqualPoint;

			var res = new List<CircArc3d>();
			Point3d onParent = default(Point3d);
			foreach (var curve in curvesList)
			{
				var onCurve = pline.ClosestPointTo(curve, ref onParent, tol);
				var dist = onCurve.DistanceTo(onParent);

				if (dist < rMin)
				{
					res.Add(new CircArc3d(onCurve, plane.Normal, rMax));
				}
			}

			return res;
        }

        private static void OptimizePointsWithWhiteList(List<CurveSplitIntersectionsData> curveDatas, HashSet<Point3dOnCurve> whiteList, Tolerance tol)
        {
            foreach (var curveData in curveDatas)
            {
                curveData.OptimizeintersectionPoints(whiteList, tol);
            }
        }

        /// <summary>
        /// Variant for plain curves without the grid. Each check curve is wrapped for its bounds,
        /// and only the record side receives points and checked marks, so the plain curves
        /// themselves are never split.
        /// </summary>
        private static Dictionary<Curve3d, List<Point3dOnCurve>> CheckCurvesIntersections(List<CurveSplitIntersectionsData> curveDatas
            , IEnumerable<Curve3d> checkByList, Vector3d planeNormal, Tolerance tol)
        {
            var intPointsCache = new Dictionary<Curve3d, List<Point3dOnCurve>>();
            var checkDataList = new List<CurveWithBounds>();
            foreach (var curve in checkByList)
            {
                checkDataList.Add(new CurveWithBounds(curve));
            }

            foreach (var curveData in curveDatas)
            {
                foreach (var checkData in checkDataList)
                {
                    curveData.CheckIntersection(checkData, planeNormal, tol, intPointsCache);
                }
            }

            return intPointsCache;
        }

        /// <summary>
        /// With a grid, each record is compared with its neighbours under the current m_sTmpTag.
        /// Otherwise it is compared with every entry of checkByList. Both sides of a pair receive
        /// the points found.
        /// </summary>
        private static Dictionary<Curve3d, List<Point3dOnCurve>> CheckCurvesIntersections(List<CurveSplitIntersectionsData> dataList
            , List<CurveSplitIntersectionsData> checkByList, Vector3d planeNormal, Tolerance tol, SpaceOptimizer optimizer)
		{
			var intPointsCache = new Dictionary<Curve3d, List<Point3dOnCurve>>();
            var hashSet = new HashSet<CurveSplitIntersectionsData>();

            foreach (var segData in dataList)
            {
                if (optimizer != null)
                {
                    optimizer.GetNeighboursFromCells(segData, optimizer.m_sTmpTag, hashSet);
                    foreach (var segData2 in hashSet)
                    {
                        segData.CheckIntersection(segData2, planeNormal, tol, intPointsCache);
                    }
                }
                else
                {
                    foreach (var segData2 in checkByList)
                    {
                        segData.CheckIntersection(segData2, planeNormal, tol, intPointsCache);
                    }
                }
            }
            
			return intPointsCache;
		}

		/// <summary>
		/// Collects the kept pieces of every record, in record order, and maps each untrimmed curve
		/// to its kept pieces.
		/// </summary>
		private static List<Curve3d> SplitDataToCurves(List<CurveSplitIntersectionsData> dataList, Tolerance tol, out Dictionary<Curve3d, Curve3d[]> splittedAssoc)
		{
			var result = new List<Curve3d>();
            splittedAssoc = new Dictionary<Curve3d, Curve3d[]>();

			foreach (var curveData in dataList)
			{
				var splittedCurves = curveData.SplitByParameters(tol);
                if (splittedCurves.Length == 0) continue;
                
                var cCurve = new Curve3d[splittedCurves.Length];
                for (int i = 0; i < splittedCurves.Length; i++)
                {
                    cCurve[i] = splittedCurves[i].m_original;
                }

                result.AddRange(cCurve);
                splittedAssoc[curveData.m_original] = cCurve;
			}

			return result;
		}

		public static List<Curve3d> GetPolylineUntrimmedOffset(Polyline3d polyline, double distance, Vector3d planeNormal, Tolerance tol)
		{
            Dictionary<Curve3d, int> segmentAssoc;
			return GetPolylineUntrimmedOffset(polyline, distance, planeNormal, tol, out segmentAssoc);
        }

        /// <summary>
        /// Vertex i produces the curve from its own point to the point of vertex i+1, so N vertices
        /// give at most N-1 curves. Empty vertices and degenerate arc vertices return null and
        /// leave a gap that is later bridged or left open.
        /// </summary>
        public static List<Curve3d> GetPolylineUntrimmedOffset(Polyline3d polyline, double distance, Vector3d planeNormal, Tolerance tol, out Dictionary<Curve3d, int> segmentAssoc)
		{
			var providers = GetPolylineUntrimmedOffsetVertices(polyline, distance, planeNormal, tol);
            segmentAssoc = new Dictionary<Curve3d, int>();
            var result = new List<Curve3d>();

            var cnt = providers.Count - 1;
            for (int i = 0; i < cnt; i++)
			{
				var vertex = providers[i];
				var curve = vertex.CreateSegment(providers[i + 1].m_startPoint);
				if (curve != default(Curve3d))
				{
                    result.Add(curve);
                    if (vertex.m_polylineSegmentId > -1)
                    {
                        segmentAssoc[curve] = vertex.m_polylineSegmentId;
                    }
				}
			}

			return result;
		}

		private static List<IntersectionVertexBase> GetPolylineUntrimmedOffsetVertices(Polyline3d polyline, double distance, Vector3d planeNormal, Tolerance tol)
		{
            var parser = PrepareOffsetedIntersectionHelpers(polyline.Segments, distance, planeNormal, tol);
            var intPoints = new List<IntersectionVertexBase>();

            // Closure is judged with the tolerance, so a source whose ends meet within it is
            // treated as a closed loop.
            var isClosed = polyline.IsClosed(tol);
            // No helpers means no segment gave a line or arc offset, and the result is empty.
            if (parser.Count == 0) return intPoints;

            var lastIndex = parser.Count - 1;
            for (int i = 0; i < lastIndex; i++)
			{
				var helper = parser[i];
				var nextHelper = parser[i + 1];

				var result = helper.SolveIntersection(nextHelper);
				intPoints.AddRange(result);
			}

			if (isClosed)
			{
				var result = parser[lastIndex].SolveIntersection(parser[0]);
				intPoints.AddRange(result);

				// The first vertex is repeated at the end so the last junction's vertex has a
				// successor and the loop closes. For example, three segments meeting cleanly give
				// 3 vertices plus the copy, which makes 3 curves.
				intPoints.Add(intPoints[0]);
			}
			else
			{
				// For an open source, the start vertex of the first offset comes first, and the
				// end vertex of the last offset, with index -1, comes last.
				intPoints.Insert(0, parser[0].GetStartVertex());
				intPoints.Add(parser[lastIndex].GetEndVertex());
             }

            return intPoints;
		}
		
        /// <summary>
        /// Builds one intersection helper per source segment whose offset is a line or an arc. Each
        /// helper carries the segment's position and the source vertex it shares with the next
        /// segment.
        /// </summary>
        private static List<ExtendedIntersectionHelperBase> PrepareOffsetedIntersectionHelpers(IEnumerable<Curve3d> curves, double distance, Vector3d planeNormal
            , Tolerance tol)
        {
			var result = new List<ExtendedIntersectionHelperBase>();
			Point3d startPoint = default(Point3d);
            int iSegment = 0;

			foreach (var segment in curves)
			{
                // startPoint receives the source segment's end point, the vertex shared with the
                // next segment. It becomes the helper's m_untrimmedEndPoint, the centre of
                // bridging arcs and the reference for choosing between two intersection points.
                segment.HasEndPoint(ref startPoint);
                var uncurve = segment.GetUntrimmedOffset(distance, planeNormal, tol);

                var isDegenerated = uncurve == default(Curve3d); 
                // When the normal offset of an arc fails, the arc-specific overload is used and
                // the helper is marked degenerate. Its start vertex then produces no curve, and
                // junctions with it are bridged by arcs.
                if (isDegenerated && segment is CircArc3d)
                {
                    uncurve = ((CircArc3d)segment).GetUntrimmedOffset(distance, tol);
                }

                if (uncurve is CircArc3d)
				{
					result.Add(new CircArcExtendedIntersectionHelper((CircArc3d)uncurve, tol, startPoint, isDegenerated, iSegment));
				}
				else if (uncurve is LineSeg3d)
				{
					result.Add(new LineSegExtendedIntersectionHelper((LineSeg3d)uncurve, tol, startPoint, iSegment));
                }

                // iSegment increments even when no helper is added, so helper ids always equal
                // positions in the source segment list.
                iSegment++;
			}

			
			return result;
		}
		
        private abstract class ExtendedIntersectionHelperBase
		{
			/// <summary>
			/// Bit values are TIP = 1, FIP = 2, PFIP = 6 and NFIP = 10. HasPointFlag requires all
			/// bits of the flag, so both PFIP and NFIP pass a FIP test, but NFIP fails a PFIP test
			/// because 10 &amp; 6 = 2.
			/// </summary>
			[Flags]
			public enum PointType
			{
				TIP = 1, // точка на сегменте
				FIP = 2, // свободная точка - за границей дуги
				PFIP = 0x2 | 0x4, // якорная свободная точка - за границой дуги
				NFIP = 0x2 | 0x8  // несвободная точта - за оффсетами, но внутри дуг
			}

            public readonly Tolerance m_tol;
            public readonly Point3d m_untrimmedEndPoint;
            public readonly int m_polylineSegmentId;

			public ExtendedIntersectionHelperBase(Tolerance tol, Point3d untrimmedEndPoint, int polylineSegmentId)
			{
				m_tol = tol;
                m_polylineSegmentId = polylineSegmentId;
				m_untrimmedEndPoint = untrimmedEndPoint;
			}

			public abstract List<IntersectionVertexBase> SolveIntersection(ExtendedIntersectionHelperBase other);
			public abstract IntersectionVertexBase GetStartVertex();
			public abstract IntersectionVertexBase GetEndVertex();

            /// <summary>
            /// With one intersection p1 is used. With two, the point nearer the source vertex wins.
            /// For example, for a vertex at (0,0) and candidates (3,0) and (-10,0), the result is
            /// (3,0).
            /// </summary>
            protected Point3d GetClosestIntPoint(int intn, Point3d p1, Point3d p2)
			{
				if (intn == 1)
					return p1;

				var dist1 = p1.DistanceTo(m_untrimmedEndPoint);
				var dist2 = p2.DistanceTo(m_untrimmedEndPoint);

				if (dist1 < dist2)
					return p1;

				return p2;
            }

            /// <summary>
            /// Arc points are only TIP or FIP. Unlike lines, they never get PFIP or NFIP.
            /// </summary>
            public static PointType GetArcPointType(Point3d point, CircArc3d arc, Tolerance tol)
            {
                if (arc.IsOn(point, tol))
                    return PointType.TIP;

                return PointType.FIP;
            }

            /// <summary>
            /// For a segment from (0,0) to (10,0): (5,0) is TIP, (-2,0) is NFIP because it lies
            /// before the start, and (12,0) is PFIP because it lies beyond the end.
            /// </summary>
            public static PointType GetLinePointType(Point3d point, LineSeg3d seg, Tolerance tol)
            {
                if (seg.IsOn(point, tol))
                    return PointType.TIP;

                if (seg.Direction.DotProduct(point - seg.StartPoint) < 0)
                    return PointType.NFIP;

                return PointType.PFIP;
            }

			/// <summary>
			/// Normal of the plane through the source vertex and the two points, taken from the
			/// cross product of the vectors from the vertex. It orients a bridging arc centred on
			/// the vertex so that the arc turns from startPoint towards endPoint.
			/// </summary>
			protected Vector3d GetConnectArcNormal(Point3d startPoint, Point3d endPoint)
			{
				var v1 = m_untrimmedEndPoint - startPoint;
				var v2 = m_untrimmedEndPoint - endPoint;
				var v3 = v1.CrossProduct(v2);
				return v3.GetNormal(m_tol);
			}

			internal static bool HasPointFlag(PointType mask, PointType flag)
			{
				return (mask & flag) == flag;
			}
		}

		/// <summary>
		/// m_line is the unbounded line through the offset segment, so intersections beyond the
		/// segment's ends can still be found and then classified with GetLinePointType.
		/// </summary>
		private class LineSegExtendedIntersectionHelper : ExtendedIntersectionHelperBase
		{
			public readonly LineSeg3d m_original;
			public readonly Line3d m_line;

			public LineSegExtendedIntersectionHelper(LineSeg3d seg, Tolerance tol, Point3d untrimmedEndPoint, int polylineSegmentId) : base(tol, untrimmedEndPoint, polylineSegmentId) 
			{
				m_original = seg;
				m_line = new Line3d(seg.StartPoint, seg.EndPoint);
			}

			public override IntersectionVertexBase GetStartVertex()
			{
                return new LineIntersectionVertex(m_original.StartPoint, m_polylineSegmentId);
			}

			public override IntersectionVertexBase GetEndVertex()
			{
                // The end vertex is always placed last, so its CreateSegment is never called; only
                // its point, as the end of the previous curve, matters. Index -1 keeps it out of
                // the association map.
                return new LineIntersectionVertex(m_original.EndPoint, -1);
			}

			public override List<IntersectionVertexBase> SolveIntersection(ExtendedIntersectionHelperBase other)
			{
				if (other is LineSegExtendedIntersectionHelper)
				{
					return SolveLineLineIntersection((LineSegExtendedIntersectionHelper)other, m_tol);
				}
				else if (other is CircArcExtendedIntersectionHelper)
				{
					return SolveLineArcIntersection((CircArcExtendedIntersectionHelper)other, m_tol);
				}

				return null;
			}
		
			public List<IntersectionVertexBase> SolveLineLineIntersection(LineSegExtendedIntersectionHelper other, Tolerance tol)
			{
				var result = new List<IntersectionVertexBase>();

				// Collinear neighbours meet at this offset's end point. The single vertex there
				// carries the next source index, so the next offset line starts where this one
				// ends.
				if (m_line.IsColinearTo(other.m_line, tol))
				{
					result.Add(new LineIntersectionVertex(m_original.EndPoint, other.m_polylineSegmentId));
					return result;
				}

				Point3d ip = default(Point3d);
				// Parallel but separate offsets are joined by an arc around the source vertex from
				// this end point, followed by the next offset's own start vertex.
				if (!m_line.IntersectWith(other.m_line, ref ip, tol))
				{
					var arcNormal = GetConnectArcNormal(other.m_original.StartPoint);
                    result.Add(new CircArcIntersectionVertex(m_original.EndPoint, m_untrimmedEndPoint, arcNormal, tol, -1));
					result.Add(other.GetStartVertex());
					return result;
				}

				var thisType = GetLinePointType(ip, m_original, tol);
				var otherType = GetLinePointType(ip, other.m_original, tol);

				// Both points on their segments means the offsets cross, and the vertex at ip
				// trims both of them.
				if (HasPointFlag(thisType, PointType.TIP)
					&& HasPointFlag(otherType, PointType.TIP))
				{
                    result.Add(new LineIntersectionVertex(ip, other.m_polylineSegmentId));
                }
				else if (HasPointFlag(thisType, PointType.FIP) && HasPointFlag(otherType, PointType.FIP))
				{
					// Both points outside their segments: only when ip lies beyond this segment's
					// end are both lines extended to meet. Otherwise this line stops at its end,
					// and the next line starts at its own start with a gap between them.
					if(HasPointFlag(thisType, PointType.PFIP))
						result.Add(new LineIntersectionVertex(ip, other.m_polylineSegmentId));
					else
					{
						result.Add(new EmptyIntersectionVertex(m_original.EndPoint));
                        result.Add(new LineIntersectionVertex(other.m_original.StartPoint, other.m_polylineSegmentId));
                    }
				}
				else
				{
					// Mixed cases leave the same gap: an empty vertex at this end, then a line
					// vertex at the next offset's start.
					result.Add(new EmptyIntersectionVertex(m_original.EndPoint));
                    result.Add(new LineIntersectionVertex(other.m_original.StartPoint, other.m_polylineSegmentId));
                }

				return result;
			}

			public List<IntersectionVertexBase> SolveLineArcIntersection(CircArcExtendedIntersectionHelper other, Tolerance tol)
			{
				var result = new List<IntersectionVertexBase>();

				int intn = 0;
				Point3d ip1 = default(Point3d), ip2 = default(Point3d);
				if (other.m_circle.IntersectWith(m_line, ref intn, ref ip1, ref ip2, tol))
				{
					var ip = GetClosestIntPoint(intn, ip1, ip2);
                    var thisType = GetLinePointType(ip, m_original, tol);
					var otherType = GetArcPointType(ip, other.m_original, tol);

					if (HasPointFlag(thisType, PointType.TIP) && HasPointFlag(otherType, PointType.TIP))
					{
                        // In the TIP case the arc is passed as original, so CreateSegment can flip
                        // the sweep direction. The FIP case below passes no arc.
                        result.Add(new CircArcIntersectionVertex(ip, other.m_original.Center, other.m_original.Normal, tol, other.m_original, other.m_polylineSegmentId));
                    }
					else if (HasPointFlag(thisType, PointType.FIP) && HasPointFlag(otherType, PointType.FIP))
					{
                        result.Add(new CircArcIntersectionVertex(ip, other.m_original.Center, other.m_original.Normal, tol, other.m_polylineSegmentId));
                    }
					else
					{
						result.Add(new EmptyIntersectionVertex(m_original.EndPoint));
						result.Add(other.GetStartVertex());
					}
				}
				else
				{
					// No line and circle intersection: the gap is bridged by an arc around the
					// source vertex from this end to the next arc's start.
					var arcNormal = GetConnectArcNormal(m_original.EndPoint, other.m_original.StartPoint);
                    result.Add(new CircArcIntersectionVertex(m_original.EndPoint, m_untrimmedEndPoint, arcNormal, tol, -1));
					result.Add(other.GetStartVertex());
				}

				return result;
			}

			private Vector3d GetConnectArcNormal(Point3d otherPoint)
			{
				var direction = m_original.Direction;
				direction = direction.CrossProduct(otherPoint - m_original.EndPoint);
				return direction.GetNormal();
			}
		}

		private class CircArcExtendedIntersectionHelper : ExtendedIntersectionHelperBase
		{
			public readonly CircArc3d m_original;
			public readonly CircArc3d m_circle;
			public readonly bool m_isDegenrated;

			public CircArcExtendedIntersectionHelper(CircArc3d circArc, Tolerance tol, Point3d untrimmedEndPoint, bool isDegenerated, int polylineSegmentId) : base(tol, untrimmedEndPoint, polylineSegmentId)
			{
				m_original = circArc;
				m_isDegenrated = isDegenerated;
				// m_circle is the full circle of the offset arc, so intersections outside the
				// arc's own sweep can still be found.
				m_circle = new CircArc3d(circArc.Center, circArc.Normal, circArc.Radius);
			}

			public override IntersectionVertexBase GetStartVertex()
			{
                // The start vertex carries the degenerate flag, so a degenerate arc contributes no
                // curve of its own.
                return new CircArcIntersectionVertex(m_original.StartPoint, m_original.Center, m_original.Normal, m_tol, m_isDegenrated, null, m_polylineSegmentId);
			}

			public override IntersectionVertexBase GetEndVertex()
			{
                return new LineIntersectionVertex(m_original.EndPoint, -1);
			}

			public override List<IntersectionVertexBase> SolveIntersection(ExtendedIntersectionHelperBase other)
			{
				if (other is LineSegExtendedIntersectionHelper)
				{
					return SolveArcLineIntersection((LineSegExtendedIntersectionHelper)other, m_tol);
				}
				else if (other is CircArcExtendedIntersectionHelper)
				{
					return SolveArcArcIntersection((CircArcExtendedIntersectionHelper)other, m_tol);
				}

				return null;
			}

			private List<IntersectionVertexBase> SolveArcLineIntersection(LineSegExtendedIntersectionHelper other, Tolerance tol)
			{
				var result = new List<IntersectionVertexBase>();

				int intn = 0;
				Point3d ip1 = default(Point3d), ip2 = default(Point3d);
				if (m_circle.IntersectWith(other.m_line, ref intn, ref ip1, ref ip2, tol))
				{
					var ip = GetClosestIntPoint(intn, ip1, ip2);
					var thisType = GetArcPointType(ip, m_original, tol);
					var otherType = GetLinePointType(ip, other.m_original, tol);

					if (HasPointFlag(thisType, PointType.TIP) && HasPointFlag(otherType, PointType.TIP))
					{
                        result.Add(new LineIntersectionVertex(ip, other.m_polylineSegmentId));
                    }
					else if (HasPointFlag(thisType, PointType.FIP) && HasPointFlag(otherType, PointType.FIP))
					{
                        result.Add(new LineIntersectionVertex(ip, other.m_polylineSegmentId));
                    }
					else
					{
						// Mixed case: this arc stops at its end and the next line starts at its
						// own start, with no bridge between them.
						result.Add(new EmptyIntersectionVertex(m_original.EndPoint));
						result.Add(other.GetStartVertex());
					}
				}
				else
				{
                    ConnectWithArc(result, other, other.m_original.StartPoint, tol);
				}

				return result;
			}

			private List<IntersectionVertexBase> SolveArcArcIntersection(CircArcExtendedIntersectionHelper other, Tolerance tol)
			{
				var result = new List<IntersectionVertexBase>();

				// A degenerate arc on either side skips the intersection and is always bridged by
				// an arc around the source vertex.
				if (other.m_isDegenrated || m_isDegenrated)
				{
					// заметим вырожденными дуги соответствующие  линии
					// и будем обрабатывать как линию поэтому у них не соблюдено кол-во точек для центра
					ConnectWithArc(result, other, other.m_original.StartPoint, tol);
					return result;
				}

				int intn = 0;
				Point3d ip1 = default(Point3d), ip2 = default(Point3d);
				if (m_circle.IntersectWith(other.m_circle, ref intn, ref ip1, ref ip2, tol))
				{
					var ip = GetClosestIntPoint(intn, ip1, ip2);
					var thisType = GetArcPointType(ip, m_original, tol);
					var otherType = GetArcPointType(ip, other.m_original, tol);

					if (HasPointFlag(thisType, PointType.TIP) && HasPointFlag(otherType, PointType.TIP))
					{
                        // Both points on their arcs: the vertex at ip continues along the next
                        // arc. It keeps this helper's degenerate flag, which is false here because
                        // the flag was checked above.
                        result.Add(new CircArcIntersectionVertex(ip, other.m_original.Center, other.m_original.Normal, tol, m_isDegenrated, other.m_original, other.m_polylineSegmentId));
                    }
					else if (HasPointFlag(thisType, PointType.FIP) && HasPointFlag(otherType, PointType.FIP))
					{
                        result.Add(new CircArcIntersectionVertex(ip, other.m_original.Center, other.m_original.Normal, tol, m_isDegenrated, null, other.m_polylineSegmentId));
                    }
					else
					{
						ConnectWithArc(result, other, other.m_original.StartPoint, tol);
					}
				}
				else
				{
					ConnectWithArc(result, other, other.m_original.StartPoint, tol);
				}

				return result;
			}

			/// <summary>
			/// Appends a bridging arc vertex at this arc's end, centred on the source vertex with
			/// index -1, then the next helper's start vertex. The arc runs from this end to the
			/// start of the next offset.
			/// </summary>
			private void ConnectWithArc(List<IntersectionVertexBase> r, ExtendedIntersectionHelperBase other, Point3d nextPoint, Tolerance tol)
			{
				var arcNormal = GetConnectArcNormal(nextPoint);
                r.Add(new CircArcIntersectionVertex(m_original.EndPoint, m_untrimmedEndPoint, arcNormal, tol, -1));
				r.Add(other.GetStartVertex());
			}

			private Vector3d GetConnectArcNormal(Point3d endPoint)
			{
				return GetConnectArcNormal(m_original.EndPoint, endPoint);
			}
		}

		/// <summary>
		/// A vertex knows only its own start; the curve it produces runs to the next vertex's
		/// start, supplied by GetPolylineUntrimmedOffset.
		/// </summary>
		private abstract class IntersectionVertexBase
		{
			public Point3d m_startPoint;
            public readonly int m_polylineSegmentId;

            public IntersectionVertexBase(Point3d point, int polylineSegmentId)
			{
                m_polylineSegmentId = polylineSegmentId;
				m_startPoint = point;
			}

			public abstract Curve3d CreateSegment(Point3d endPoint);
		}

        /// <summary>
        /// Marks a point where the chain is interrupted: the previous curve ends here, and nothing
        /// is drawn from here to the next vertex.
        /// </summary>
        private class EmptyIntersectionVertex : IntersectionVertexBase
        {
            public EmptyIntersectionVertex(Point3d point) : base(point, -1)
            {
            }

            public override Curve3d CreateSegment(Point3d endPoint)
            {
                return null;
            }

        }

        private class LineIntersectionVertex : IntersectionVertexBase
		{
			public LineIntersectionVertex(Point3d point, int polylineSegmentId) : base(point, polylineSegmentId)
			{
			}

			public override Curve3d CreateSegment(Point3d endPoint)
			{
				return new LineSeg3d(m_startPoint, endPoint);
			}

		}

		private class CircArcIntersectionVertex : IntersectionVertexBase
		{
			public readonly Point3d m_center;
			public readonly Tolerance m_tol;
			public readonly Vector3d m_normal;
			public readonly bool m_degenerated;
			public readonly CircArc3d m_original;

			public CircArcIntersectionVertex(Point3d startPoint, Point3d center, Vector3d normal, Tolerance tol, int polylineSegmentId) 
				: this(startPoint, center, normal, tol, false, null, polylineSegmentId)
			{
			}

			public CircArcIntersectionVertex(Point3d startPoint, Point3d center, Vector3d normal, Tolerance tol, CircArc3d original, int polylineSegmentId) 
				: this(startPoint, center, normal, tol, false, original, polylineSegmentId)
			{
			}

			public CircArcIntersectionVertex(Point3d startPoint, Point3d center, Vector3d normal, Tolerance tol, bool degenerated, CircArc3d original, int polylineSegmentId) : base(startPoint, polylineSegmentId)
            {
                m_center = center;
                m_tol = tol;
                m_normal = normal;
                m_degenerated = degenerated;
                m_original = original;
            }

            /// <summary>
            /// The sweep is the signed angle from centre-to-start to centre-to-end about the
            /// normal, and bulge = tan(angle / 4). For example, a quarter turn of π/2 gives
            /// tan(π/8), about 0.4142, and a half turn of π gives 1.
            /// </summary>
            public override Curve3d CreateSegment(Point3d endPoint)
			{
				if (m_degenerated)
					return null;

				var v1 = m_startPoint - m_center;
                var v2 = endPoint - m_center;
                var norm = m_normal;

                if (m_original != default(CircArc3d) && IsInversed(m_startPoint, endPoint))
                {
                    norm = -m_normal;
                }

                var ang = v1.GetAngleTo(v2, norm);
                var bulge = Math.Tan(ang / 4);

                return CircArc3d.MakeArcWithBulge(m_startPoint, endPoint, norm, bulge, m_tol);
			}

            /// <summary>
            /// True when the end point lies nearer the original arc's start than the start point
            /// does, meaning the new piece runs against the original arc's direction; the normal is
            /// then flipped.
            /// </summary>
            private bool IsInversed(Point3d startPoint, Point3d endPoint)
            {
                var dist = startPoint.DistanceTo(m_original.StartPoint);
                var toEndDist = endPoint.DistanceTo(m_original.StartPoint);

                return toEndDist < dist;
            }
        }

		/// <summary>
		/// Splits the XY plane into an iDivCount by iDivCount grid of square cells, plus a
		/// catch-all cell. Queries return only curves that share a cell with the key curve. Z is
		/// ignored, which matches the planar input.
		/// </summary>
		private class SpaceOptimizer
		{
			public readonly double m_maxCellSize;

			public SpaceOptimizer(BoundBlock bound, double rOffsDist, int iDivCount)
			{
                m_cellsList = new List<Cell>();
                m_sTmpTag = "";

				var innerBBCenter = bound.Center;
				// Half size is half the bound diagonal plus |offset|. For example, a diagonal of
				// 100 and an offset of 5 give a half size of 55 and a total of 110, so a 3 by 3
				// grid has cells of about 36.67.
				var innerBBDiagLength = bound.Diagonal.Length * 0.5 + Math.Abs(rOffsDist);

                var totalSize = innerBBDiagLength * 2;

				m_maxCellSize = totalSize / iDivCount;
								
                var startPoint = new Vector3d(innerBBCenter.X - innerBBDiagLength, innerBBCenter.Y - innerBBDiagLength, 0);
                var deltaSize = new Vector3d(m_maxCellSize, m_maxCellSize, 0);
                // The catch-all cell has infinite XY bounds. It receives curves that fit no grid
                // cell and is searched only when it holds something.
                var defaultBB = new BoundBlock(new Point3d(Double.NegativeInfinity, Double.NegativeInfinity, 0), new Point3d(Double.PositiveInfinity, Double.PositiveInfinity, 0));
                m_defaultCell = new Cell(defaultBB);

                for (int i = 0; i < iDivCount; i++)
				{
					for (int j = 0; j < iDivCount; j++)
					{
                        var start = new Point3d(startPoint.X + i * m_maxCellSize, startPoint.Y + j * m_maxCellSize, 0);
                        var end = start + deltaSize;

						var next_cell = new Cell(new BoundBlock(start, end));
                        m_cellsList.Add(next_cell);
                    }
				}
			}

            private List<Cell> m_cellsList;
            public string m_sTmpTag;
            private Cell m_defaultCell;

            /// <summary>
            /// A curve is filed in every grid cell its bounds overlap, and in the catch-all cell
            /// only when it overlaps none.
            /// </summary>
            public void DistributeToCells<T>(IEnumerable<T> curvesList, string sTag) where T : CurveWithBounds
            {
                int iNonInnerCount = 0;
                foreach (var curve in curvesList)
                {
                    // переместим все внеящичные кривые в список вне ящика
                    int iPutCount = 0;
                    foreach (var cell in m_cellsList)
                    {
                        if (cell.TryAddCurve(curve, sTag, false))
                            iPutCount++;
                    }

                    if (iPutCount == 0)
                    {
                        m_defaultCell.TryAddCurve(curve, sTag, true);
                        iNonInnerCount++;
                    }
                }
            }

            /// <summary>
            /// The key curve must itself have been distributed: a cell answers only if it holds the
            /// key under any tag. The result set is cleared first and then gathers every curve of
            /// type T filed under sTag in those cells.
            /// </summary>
            public void GetNeighboursFromCells<T>(CurveWithBounds keyCurve, string sTag, HashSet<T> resSet) where T : CurveWithBounds
			{
                resSet.Clear();
                foreach (var cell in m_cellsList)
                {
                    cell.TryGetNeighbours(keyCurve, sTag, resSet);
                }

				if (m_defaultCell.ContainsCount > 0)
				{
					m_defaultCell.TryGetNeighbours(keyCurve, sTag, resSet);
				}
			}

            /// <summary>
            /// m_allCurvesSet records every curve in the cell whatever its tag, while m_curvesMap
            /// groups the same curves by tag.
            /// </summary>
            public class Cell
            {
                public readonly BoundVolume m_bbVolume;

                private HashSet<CurveWithBounds> m_allCurvesSet = new HashSet<CurveWithBounds>();
                private Dictionary<string, HashSet<CurveWithBounds>> m_curvesMap = new Dictionary<string, HashSet<CurveWithBounds>>();

                public int ContainsCount { get { return m_allCurvesSet.Count; } }
                public Cell(BoundBlock bbLock)
                {
                    m_bbVolume = new BoundVolume(bbLock);
                }

                public bool TryGetNeighbours<T>(CurveWithBounds keyCurve, string sTag, HashSet<T> resSet) where T : CurveWithBounds
                {
                    if (!m_allCurvesSet.Contains(keyCurve)) return false;

                    HashSet<CurveWithBounds> curves;
                    if (!m_curvesMap.TryGetValue(sTag, out curves)) return false;

                    foreach (var curve in curves)
                    {
                        var otherCurve = curve as T;
                        if (otherCurve != default(T))
                        {
                            resSet.Add(otherCurve);
                        }
                    }

                    return true;
                }

                /// <summary>
                /// A curve already in the cell under any tag is refused, so a curve object can
                /// belong to only one tag per cell. bForce skips the bounds test for the catch-all
                /// cell.
                /// </summary>
                public bool TryAddCurve(CurveWithBounds curve, string sTag, bool bForce)
                {
                    if (!bForce)
                    {
                        if (!curve.m_bVolume.IsBoundIntersect(m_bbVolume))
                            return false;
                    }

                    if (!m_allCurvesSet.Add(curve)) return false;

                    HashSet<CurveWithBounds> curves;
                    if (!m_curvesMap.TryGetValue(sTag, out curves))
                    {
                        curves = new HashSet<CurveWithBounds>();
                        m_curvesMap.Add(sTag, curves);
                    }

                    return curves.Add(curve);
                }
            }
        }
		
		/// <summary>
		/// An axis-aligned box stored as centre plus half extents, with the bounding sphere of that
		/// box, whose radius is the half diagonal length.
		/// </summary>
		public struct BoundVolume
		{
			public Point3d m_center;
			public double m_radius;
            public Vector3d m_extents;

			public BoundVolume(BoundBlock bb)
			{
				m_center = bb.Center;
                m_extents = bb.Diagonal * 0.5;
                m_radius = m_extents.Length;
            }

			/// <summary>
			/// Only X and Y are compared; points on the box edge count as inside.
			/// </summary>
			public bool IsInBound(Point3d pt)
			{
				var maxPt = (m_center + m_extents);
				var minPt = (m_center - m_extents);

				if (pt.X < minPt.X)
					return false;

				if (pt.Y < minPt.Y)
					return false;

				if (pt.X > maxPt.X)
					return false;

				if (pt.Y > maxPt.Y)
					return false;

				return true;
			}

			public bool IsInSphere(Point3d pt, Tolerance tol)
			{
				var dist = (pt - m_center).Length;
				return dist < m_radius - tol.EqualPoint;
			}

			/// <summary>
			/// Boxes are disjoint when one lies entirely left of, right of, below or above the
			/// other in XY. Touching edges still count as intersecting.
			/// </summary>
			public bool IsBoundIntersect(BoundVolume other)
			{
				var maxPt = (m_center + m_extents);
				var minPt = (m_center - m_extents);
                
                var maxPtOther = (other.m_center + other.m_extents);
                var minPtOther = (other.m_center - other.m_extents);

                if (maxPt.X < minPtOther.X && minPt.X < minPtOther.X)
					return false;

				if (maxPt.X > maxPtOther.X && minPt.X > maxPtOther.X)
					return false;

				if (maxPt.Y < minPtOther.Y && minPt.Y < minPtOther.Y)
					return false;

				if (maxPt.Y > maxPtOther.Y && minPt.Y > maxPtOther.Y)
					return false;

				return true;
			}

			/// <summary>
			/// Tangent spheres do not count: the centre distance must be below the radius sum minus
			/// the point tolerance.
			/// </summary>
			public bool IsSphereIntersect(BoundVolume other, Tolerance tol)
			{
				var dist = (other.m_center - m_center).Length;
				return dist < m_radius + other.m_radius - tol.EqualPoint;
			}

            /// <summary>
            /// Gap between the two spheres, or 0 when they overlap. For example, centres 10 apart
            /// with radii 3 and 4 give 3.
            /// </summary>
            public double DistanceToSphere(BoundVolume other)
            {
                var vDistance = other.m_center - m_center;
                var distance = vDistance.Length;

                var rd = m_radius + other.m_radius;

                var rDistance = distance - rd;
                if (rDistance <= 0) return 0;

                return rDistance;
            }
        }

        private class CurveWithBounds
        {
            public readonly Curve3d m_original;
            public readonly BoundVolume m_bVolume;
            public readonly BoundBlock m_orthoBB;

            /// <summary>
            /// The bounds are taken once, when the wrapper is created.
            /// </summary>
            public CurveWithBounds(Curve3d curve)
            {
                m_original = curve;
                m_orthoBB = m_original.OrthoBoundBlock();
                m_bVolume = new BoundVolume(m_orthoBB);
            }
        }

        private class CurveFastIntersectionData : CurveWithBounds
        {
            /// <summary>
            /// Holds the curves this record has already been tested against, starting with itself,
            /// so self pairs and repeated pairs are skipped.
            /// </summary>
            protected readonly HashSet<Curve3d> m_checkedIntersections = new HashSet<Curve3d>();

            public CurveFastIntersectionData(Curve3d curve) : base(curve)
            {
                m_checkedIntersections.Add(curve);
            } 

            /// <summary>
            /// Adjacent line segments are pre-marked as tested, so their shared vertex is never
            /// reported as a crossing. Adjacent pairs involving an arc are still tested.
            /// </summary>
            public static List<CurveFastIntersectionData> GetFromPolyline(Polyline3d pline)
            {
                var resList = new List<CurveFastIntersectionData>();

                foreach (var segment in pline.Segments)
                {
                    var segData = new CurveFastIntersectionData(segment);
                    resList.Add(segData);
                }

                // отметим соседние лайнсеги как непроверяемые 
                for (int i = 1; i < resList.Count; i++)
                {
                    var prevDat = resList[i - 1];
                    var curDat = resList[i];

                    if (prevDat.m_original is LineSeg3d && curDat.m_original is LineSeg3d)
                    {
                        prevDat.m_checkedIntersections.Add(curDat.m_original);
                        curDat.m_checkedIntersections.Add(prevDat.m_original);
                    }
                }
                
                return resList;
            }

            /// <summary>
            /// The pair is marked on both records before any geometry is tested, so each unordered
            /// pair is tested once whatever the result. The sphere test then cheaply rules out
            /// distant pairs.
            /// </summary>
            public bool CheckFastIntersection(CurveFastIntersectionData other, Vector3d planeNormal, Tolerance tol)
            {
                if (!m_checkedIntersections.Add(other.m_original)) return false;
                if (!other.m_checkedIntersections.Add(this.m_original)) return false;

                if (!m_bVolume.IsSphereIntersect(other.m_bVolume, tol)) return false;

                List<Point3dOnCurve> pLocs;
                bool bRes = m_original.IntersectsWith(other.m_original, out pLocs, planeNormal, tol);
                if (!bRes) return false;

                // A crossing counts only when it is not at this curve's start or end point, so two
                // segments meeting end to end do not count.
                var iRealIntersections = 0;
                for (int i = 0; i < pLocs.Count; i++)
                {
                    var pnt = pLocs[i].Point();
                    if (!pnt.IsEqualTo(m_original.StartPoint, tol) && !pnt.IsEqualTo(m_original.EndPoint, tol))
                    {
                        iRealIntersections++;
                    }
                }

                return iRealIntersections > 0;
            }
        }

		/// <summary>
		/// Extends the pairwise record with split points, rejected pieces and a cache of the pieces
		/// between split points. Points and rejections can arrive in any order across the
		/// pipeline's passes.
		/// </summary>
		private class CurveSplitIntersectionsData : CurveFastIntersectionData
        {
			// остальные данные
			private readonly Interval m_interval;

			private readonly List<Point3dOnCurve> m_intPoints = new List<Point3dOnCurve>();
			private readonly HashSet<Curve3d> m_rejectedSubCurves = new HashSet<Curve3d>();
            private readonly List<CurveWithBounds> m_splitCurvesCache = new List<CurveWithBounds>();

            /// <summary>
            /// Set by every change to the split points or the rejected pieces, so the next
            /// SplitByParameters rebuilds its cache instead of returning stale pieces.
            /// </summary>
            private bool m_bRebuildSplitCache = true;
			
			public CurveSplitIntersectionsData(Curve3d curve) : base(curve)
			{
				m_interval = curve.GetInterval();
			}

            /// <summary>
            /// Iterates over a copy because points are removed during the loop.
            /// </summary>
            public void OptimizeintersectionPoints(HashSet<Point3dOnCurve> whiteList, Tolerance tol)
            {
                foreach (var point in m_intPoints.ToArray())
                {
                    if (whiteList.Contains(point)) continue;
                    if (IsPointOnRejectedCurve(point, tol)) continue;

                    m_intPoints.Remove(point);
                    m_bRebuildSplitCache = true;
                }
            }

            /// <summary>
            /// Without a pending change the cached pieces are returned. Otherwise the curve is cut
            /// at its sorted split points and every piece whose middle parameter falls on a
            /// rejected piece is left out. Each call returns a new array.
            /// </summary>
            public CurveWithBounds[] SplitByParameters(Tolerance tol)
            {
                if (m_bRebuildSplitCache)
                {
                    m_splitCurvesCache.Clear();
                    m_bRebuildSplitCache = false;
                }
                else
                {
                    return m_splitCurvesCache.ToArray();
                }

                // A fully rejected curve yields no pieces.
                if (m_rejectedSubCurves.Contains(m_original)) return m_splitCurvesCache.ToArray();

				if (m_intPoints.Count == 0)
				{
                    m_splitCurvesCache.Add(new CurveWithBounds(m_original));
				}
				else
				{
					// For example, on interval 0..10 with points at 7 and 3, sorting gives 3 then
					// 7. The remaining part is cut at 3 and then at 7, which yields the pieces
					// 0..3, 3..7 and 7..10.
					var pLocs = m_intPoints.OrderBy(p => p.Parameter);

                    Curve3d firstPart = null, secondPart = m_original;
                    var currentStartParam = m_interval.Lower;

					foreach (var pLoc in pLocs)
					{
						secondPart.GetSplitCurves(pLoc.Parameter, ref firstPart, ref secondPart);

                        if (firstPart != default(Curve3d) && !IsCurveOnRejectedCurve(firstPart, tol))
                        {
                            m_splitCurvesCache.Add(new CurveWithBounds(firstPart));
                        }
						
						// If no second part remains, the later points are not used and nothing is
						// added after the loop.
						if (secondPart == default(Curve3d)) break;
                    }
					
					if (secondPart != default(Curve3d) && !IsCurveOnRejectedCurve(secondPart, tol))
					{
						m_splitCurvesCache.Add(new CurveWithBounds(secondPart));
					} 
				}
                
                return m_splitCurvesCache.ToArray();
            }

            /// <summary>
            /// One-sided variant for plain curves: only this record is marked and only points on
            /// this curve are stored. When the sphere test passes, the count of new real points is
            /// returned.
            /// </summary>
            public bool CheckIntersection(CurveWithBounds other, Vector3d planeNormal, Tolerance tol, Dictionary<Curve3d, List<Point3dOnCurve>> intPointsCache)
            {
                if (!m_checkedIntersections.Add(other.m_original)) return false;
                if (!m_bVolume.IsSphereIntersect(other.m_bVolume, tol)) return false;
                
                var intObj = new CurveCurveInt3d(m_original, other.m_original, planeNormal, tol);
                var numPoints = intObj.NumIntPoints;
                
                // подсчет реальных пересечений
                int iRealIntersections = 0;
                for (int pCurrent = 0; pCurrent < numPoints; pCurrent++)
                {
                    var pLoc1 = intObj.GetPointOnCurve1(pCurrent);

                    if (TryAddintersectionPoint(pLoc1, tol, intPointsCache))
                        iRealIntersections++;
                }

                return iRealIntersections > 0;
            }

            public bool CheckIntersection(CurveSplitIntersectionsData other, Vector3d planeNormal, Tolerance tol)
            {
                return CheckIntersection(other, planeNormal, tol, null);
            }

            /// <summary>
            /// Two-sided variant: the pair is marked on both records, and each point is added to
            /// the curve it lies on, so both curves get split. The shared cache gathers points
            /// under each curve.
            /// </summary>
            public bool CheckIntersection(CurveSplitIntersectionsData other, Vector3d planeNormal, Tolerance tol, Dictionary<Curve3d, List<Point3dOnCurve>> intPointsCache)
            {
                if (!m_checkedIntersections.Add(other.m_original)) return false;
                if (!other.m_checkedIntersections.Add(m_original)) return false;

                if (!m_bVolume.IsSphereIntersect(other.m_bVolume, tol)) return false;
                
                var intObj = new CurveCurveInt3d(m_original, other.m_original, planeNormal, tol);
                var numPoints = intObj.NumIntPoints;
                if (numPoints <= 0) return false;

                // подсчет реальных пересечений
                int iRealIntersections = 0;
                for (int pCurrent = 0; pCurrent < numPoints; pCurrent++)
                {
                    var pLoc1 = intObj.GetPointOnCurve1(pCurrent);
                    var pLoc2 = intObj.GetPointOnCurve2(pCurrent);

                    if (TryAddintersectionPoint(pLoc1, tol, intPointsCache))
                        iRealIntersections++;

                    if (other.TryAddintersectionPoint(pLoc2, tol, intPointsCache))
                        iRealIntersections++;
                }

                return iRealIntersections > 0;
            }

            /// <summary>
            /// A point is refused when it sits at the curve ends, repeats an existing parameter, or
            /// lies on a rejected piece. An accepted point goes into the optional cache and onto
            /// this record, and it invalidates the split cache.
            /// </summary>
            private bool TryAddintersectionPoint(Point3dOnCurve p, Tolerance tol, Dictionary<Curve3d, List<Point3dOnCurve>> intPointsCache)
            {
                if (!IsRealIntersectionPoint(p, tol)) return false;
                if (IsPointOnRejectedCurve(p, tol)) return false;

                if (intPointsCache != null)
                {
                    List<Point3dOnCurve> cache;
                    if (!intPointsCache.TryGetValue(m_original, out cache))
                    {
                        cache = new List<Point3dOnCurve>();
                        intPointsCache[m_original] = cache;
                    }
                    cache.Add(p);
                }

                m_intPoints.Add(p);
                m_bRebuildSplitCache = true;

                return true;
            }

            private bool IsPointOnRejectedCurve(Point3dOnCurve point, Tolerance tol)
            {
                return IsParameterOnRejectedCurve(point.Parameter, tol);
            }

            private bool IsCurveOnRejectedCurve(Curve3d curve, Tolerance tol)
            {
                var param = curve.GetInterval().GetMiddleParameter();
                return IsParameterOnRejectedCurve(param, tol);
            }

            /// <summary>
            /// Parameters are compared with each rejected piece's own IsOn test, so a rejection is
            /// found by parameter rather than by position.
            /// </summary>
            private bool IsParameterOnRejectedCurve(double param, Tolerance tol)
            {
                foreach (var rejectedCurve in m_rejectedSubCurves)
                {
                    if (rejectedCurve.IsOn(param, tol))
                    {
                        return true;
                    }
                }

                return false;
            }
            
            /// <summary>
            /// For example, on interval 0..10 with a tolerance of 0.000001, parameters 0 and 10 are
            /// refused as ends. With 4 already stored, 4.0000001 is refused as a duplicate, while
            /// 4.1 is accepted.
            /// </summary>
            private bool IsRealIntersectionPoint(Point3dOnCurve point, Tolerance tol)
            {
				var newParam = point.Parameter;

				if (Math.Abs(newParam - m_interval.Upper) < tol.EqualPoint)
					return false;

				if (Math.Abs(newParam - m_interval.Lower) < tol.EqualPoint)
					return false;

				foreach(var param in m_intPoints.Select(p=>p.Parameter).ToList())
				{
					if (Math.Abs(param - newParam) < tol.EqualPoint)
					{
						return false;
					}
				}

				return true;
            }
                        
            // пометить интересующие сегменты 
            internal void RejectSegmentsIntersectsWith(IEnumerable<Curve3d> intersectsWithList, Vector3d planeNormal, Tolerance tol)
            {
                // Pieces are computed from the current split points, so points must be added
                // before this call for rejection to act on the right pieces. A piece is rejected
                // at its first intersecting curve.
                var splittedSubCurves = SplitByParameters(tol);
				if (splittedSubCurves.Length == 0)
					return;
                                
                foreach (var subCurve in splittedSubCurves)
                {
                    foreach (var otherCurve in intersectsWithList)
                    {
                        if (subCurve.m_original.IntersectsWith(otherCurve, tol))
                        {
                            m_rejectedSubCurves.Add(subCurve.m_original);
                            m_bRebuildSplitCache = true;
                            break;
                        }
                    }
                }
            }

			/// <summary>
			/// Rejects each current piece whose midpoint lies strictly inside the region's bounding
			/// sphere and inside the region itself. Records whose sphere misses the region's sphere
			/// are skipped without splitting.
			/// </summary>
			internal void RejectSegmentsInsidePolyline(CurveWithBounds plineBounds, Tolerance tol)
			{
				if (!m_bVolume.IsSphereIntersect(plineBounds.m_bVolume, tol))
				{
					return;
				}

				var innerPLine = plineBounds.m_original as Polyline3d;
				if (innerPLine == default(Polyline3d))
					return;

				var splittedSubCurves = SplitByParameters(tol);
				if (splittedSubCurves.Length == 0)
					return;

				foreach(var subCurve in splittedSubCurves)
				{
					var middlePoint = subCurve.m_original.MidPoint;
					// A piece without a known midpoint is kept.
					if (middlePoint.IsUnknown)
					{
						continue;
					}

					// 1 ) предварительно проверяем на попадание в ограничивающую сферу, 
					// 2 ) только после этого проверяем close

					if (plineBounds.m_bVolume.IsInSphere(middlePoint, tol)
						&& innerPLine.IsIn(middlePoint, tol))
					{
						m_rejectedSubCurves.Add(subCurve.m_original);	
						m_bRebuildSplitCache = true;
					}
				}
			}

            /// <summary>
            /// Rejects each current piece lying closer than maxDist to any source segment. A piece
            /// is rejected at the first such segment.
            /// </summary>
            internal void RejectSegmentsByDistance(IEnumerable<CurveFastIntersectionData> distanceToList, double maxDist, Tolerance tol)
            {
                var splittedSubCurves = SplitByParameters(tol);
                if (splittedSubCurves.Length == 0)
                    return;
                
                foreach (var subCurve in splittedSubCurves)
                {
                    foreach (var distToCurve in distanceToList)
                    {
                        // для производительности
                        if (distToCurve.m_bVolume.DistanceToSphere(subCurve.m_bVolume) >= maxDist) continue;

                        // проверка расстояния своеобразный признак пересечения с сегментами полученными "из-за границы"
                        // проверим - может ли объем сег. полилинии до сегментов  полученных "из-за границы" быть < либо = maxDist
                        if (distToCurve.m_original.DistanceTo(subCurve.m_original) < maxDist)
                        {
                            m_rejectedSubCurves.Add(subCurve.m_original);
                            m_bRebuildSplitCache = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A node is a point where curve ends meet. It holds each connection once per curve, so a
        /// curve whose two ends fall on this node counts once.
        /// </summary>
        private class GraphNode
        {
            public readonly Point3d m_point;
            public int ConnectionsCount { get { return m_connections.Count; } }
            public IEnumerable<GraphNodeConnection> Connections { get { return m_connections.Values; } }

            private readonly Dictionary<Curve3d, GraphNodeConnection> m_connections = new Dictionary<Curve3d, GraphNodeConnection>();

            public GraphNode(Point3d point)
            {
                m_point = point;
            }

            public IEnumerable<GraphNode> GetNeighbourNodes()
			{
                var res = new HashSet<GraphNode>();
                foreach (var cnt in m_connections.Values)
                {
                    res.UnionWith(cnt.Nodes.Where(n => n != this));
                }

				return res;
			}

            public void AddConnection(GraphNodeConnection gnc)
            {
                if (m_connections.ContainsKey(gnc.m_curve)) return;

                m_connections.Add(gnc.m_curve, gnc);
            }

            internal bool RemoveConnection(GraphNodeConnection gnc)
            {
                return m_connections.Remove(gnc.m_curve);
            }

            /// <summary>
            /// First match wins: the nodes are scanned in creation order and the first within tol
            /// is returned, so the check is linear in the number of nodes.
            /// </summary>
            internal static GraphNode GetNodeInPosition(Point3d pos, List<GraphNode> nodes, double tol)
            {
                foreach (var node in nodes)
                {
                    var dist = pos.DistanceTo(node.m_point);
                    if (dist <= tol)
                    {
                        return node;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// An edge of the graph: one curve plus the nodes at its start and end. A closed curve
        /// whose ends meet has a single node.
        /// </summary>
        private class GraphNodeConnection
        {
            public readonly Curve3d m_curve;
            private readonly Tolerance m_tol;

            public IEnumerable<GraphNode> Nodes { get { return m_nodes; } }
            public bool HasNodes { get { return m_nodes.Count > 0; } }

            private readonly HashSet<GraphNode> m_nodes = new HashSet<GraphNode>();

            public GraphNodeConnection(Curve3d curve, Tolerance tol)
            {
                m_curve = curve;
                m_tol = tol;
            }

            /// <summary>
            /// Every other connection sharing any of this edge's nodes, each listed once.
            /// </summary>
            public IEnumerable<GraphNodeConnection> GetNeighbourConnections()
            {
                return new HashSet<GraphNodeConnection>(m_nodes.SelectMany(n => n.Connections.Where(c => c != this)));
            }

            /// <summary>
            /// The passed tol is not used for the merge: ends are joined to an existing node within
            /// CONNECTION_TOL_POINT, or else a new node is created.
            /// </summary>
            public GraphNode ConnectNodeAtPoint(Point3d pos, List<GraphNode> nodes, Tolerance tol)
            {
				var node = GraphNode.GetNodeInPosition(pos, nodes, CONNECTION_TOL_POINT);
				if (node == null)
				{
					node = new GraphNode(pos);
					nodes.Add(node);
				}

				node.AddConnection(this);
				AddNode(node);

				return node;
            }

            private bool AddNode(GraphNode n)
            {
                return m_nodes.Add(n);
            }

            private void BreakNodeConnections()
            {
                foreach(var node in m_nodes)
                {
                    node.RemoveConnection(this);
                }

                m_nodes.Clear();
            }

            /// <summary>
            /// Depth-first walk over neighbouring edges. An edge is marked walked only after
            /// AddGeometry accepts its curve, so a rejected edge can still be taken later by this
            /// or another polyline. Recursion depth can reach the number of edges in one chain.
            /// </summary>
            internal void AttachToPolylineRecursively(HashSet<GraphNodeConnection> walked, Polyline3d polyline)
            {
                 if (walked.Contains(this))
                {
                    return;
                }

                if (!polyline.AddGeometry(m_curve))
                    return;

                walked.Add(this);

                foreach (var neighbour in GetNeighbourConnections())
                {
                    neighbour.AttachToPolylineRecursively(walked, polyline);
                }
            }

            internal void BreakSelfClosedConnections(HashSet<GraphNodeConnection> walked)
            {
                if (!walked.Add(this))
                    return;

                var neighbour_connections = GetNeighbourConnections().ToArray();

                if (neighbour_connections.Length < 3)
                    return;

                foreach (var con in neighbour_connections)
                {
                    var common_points_count = 0;
                    foreach (var node in con.Nodes)
                    {
                        if (m_nodes.Contains(node))
                            common_points_count++;
                    }

                    if (common_points_count > 2)
                    {
                        con.BreakNodeConnections();
                        walked.Add(con);
                        return;
                    }
                }

                return;
            }

            /// <summary>
            /// For a line with at least three neighbouring edges, the first neighbouring line that
            /// overlaps it within tolerance is cut from all its nodes and marked walked. At most
            /// one neighbour is removed per edge.
            /// </summary>
            internal void BreakOverlapedConnections(HashSet<GraphNodeConnection> walked)
            {
                if (!walked.Add(this))
                    return;

                var seg = m_curve as LineSeg3d;
                if (seg == default(LineSeg3d))
                    return;

                var neighbour_connections = GetNeighbourConnections().ToArray();

                if (neighbour_connections.Length < 3)
                    return;

                foreach (var con in neighbour_connections)
                {
                    var other_seg = con.m_curve as LineSeg3d;
                    if (other_seg == default(LineSeg3d))
                        continue;

                    if (TrimOfsAlgoExtensionsMethods.TolerancedOverlap(seg, other_seg, m_tol))
                    {
                        con.BreakNodeConnections();
                        walked.Add(con);
                        return;
                    }
                }

                return;
            }
        }

		/// <summary>
		/// Edges are visited in creation order. An edge cut off by an earlier one is already walked
		/// and is not processed itself.
		/// </summary>
		private static void BreakOverlappedConnections(List<GraphNodeConnection> connections)
		{
            var walked = new HashSet<GraphNodeConnection>();

			foreach (var con in connections)
			{
				if (walked.Contains(con))
					continue;

				con.BreakOverlapedConnections(walked);
			}
		}

		private static void BreakSelfClosedConnections(List<GraphNodeConnection> connections)
		{
			var walked = new HashSet<GraphNodeConnection>();

			foreach (var con in connections)
			{
				con.BreakSelfClosedConnections(walked);
			}
		}

		// функция создает  графиковое представление связей кривых (на основе общих точек и tol) 
		private static List<GraphNode> ConnectByNodes(IEnumerable<Curve3d> curvesList, Tolerance tol, out List<GraphNodeConnection> connections)
		{
			// Each curve becomes an edge with nodes at its start and end points. Curves without a
			// start or end point get fewer nodes and may stay unconnected.
			var nodes = new List<GraphNode>();
			connections = new List<GraphNodeConnection>();
			Point3d op = default(Point3d);

			foreach (var curve in curvesList)
			{
				var conn = new GraphNodeConnection(curve, tol);
				connections.Add(conn);

				if (curve.HasStartPoint(ref op))
					conn.ConnectNodeAtPoint(op, nodes, tol);

				if (curve.HasEndPoint(ref op))
					conn.ConnectNodeAtPoint(op, nodes, tol);
			}

			return nodes;
        }
		
        /// <summary>
        /// Overlapping lines at busy junctions are cut before the polylines are traced. The node
        /// list is needed only to build the edges.
        /// </summary>
        private static List<Polyline3d> FindPolylinesWithGraph(IEnumerable<Curve3d> curves, Tolerance tol)
        {
            var nodes = ConnectByNodes(curves, tol, out var conns);

            BreakOverlappedConnections(conns);

            return FindPolylines(conns);
        }

        /// <summary>
        /// Each edge still attached to a node that no earlier polyline took starts a new polyline.
        /// Edges cut off by the overlap pass have no nodes and are skipped.
        /// </summary>
        private static List<Polyline3d> FindPolylines(List<GraphNodeConnection> connections)
        {
            var polylinesList = new List<Polyline3d>();

            if (connections.Count == 0)
                return polylinesList;

            var walked = new HashSet<GraphNodeConnection>();

            foreach (var conn in connections)
            {
                if (!conn.HasNodes) continue;
                if (walked.Contains(conn)) continue;

                var pline = new Polyline3d();

                conn.AttachToPolylineRecursively(walked, pline);
                // A walk whose first curve is refused by AddGeometry leaves the polyline empty,
                // and it is not returned.
                if (pline.Segments.Count > 0)
                {
                    polylinesList.Add(pline);
                }
            }

            return polylinesList;
        }
    }
}
