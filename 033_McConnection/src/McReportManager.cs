/*
 * Shows every path found between pairs of one network's scheme connectors and equipment,
 * highlighting the paths one at a time in the active view. ShowAllNetworkPaths gets the points
 * from the project manager, scheme point paths from the math manager and their geometry from the
 * scheme manager. It then steps through the results, waiting for a click between each. IsReady and
 * Init only pass through to the base class.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Painter;

namespace McConnection
{
    public class McReportManager : McVirtualLevelManager
    {
        #region Constructors
        public McReportManager(McTopManager TopMgr) : base(TopMgr)
        {
        }
        #endregion

        #region Common members
        public override bool IsReady()
        {
            if (!base.IsReady())
                return false;

            return true;
        }

        public override bool Init() 
        {
            if (!base.Init())
                return false;

            return true;
        }
        #endregion

        #region Pathes members
        public bool ShowAllNetworkPaths()
        {
            if (!TryReady())
                return false;

            // Network 1 is requested; the ID is passed by reference, so the calls may change it.
            uint netId = 1;
        
            // Without connectors the method fails; equipment is optional and is appended to the
            // same list.
            var points = m_TopMgr.MgrProject.GetSchemeConnectors(ref netId);
            if (null == points)
                return false;

            var arrEquip = m_TopMgr.MgrProject.GetSchemeEquipment(ref netId);
            if (null != arrEquip)
                points.AddRange(arrEquip);

            if (0 == points.Count)
                return false;

            var arrPaths = new List<List<EntityGeometry>>();
            var arrSchemeIds = new List<List<uint>>();
            var arrSegmentIds = new List<List<uint>>();

            // Every unordered pair is tried once: with 4 points, the pairs (0,1), (0,2), (0,3),
            // (1,2), (1,3) and (2,3) give 6 path queries.
            for (int i = 0; i < points.Count - 1; i++)
            {
                var s1 = points[i];
                for (int j = i + 1; j < points.Count; j++)
                {
                    var s2 = points[j];

                    var arrSchemePointIds = m_TopMgr.MgrMath.GetSchemePointsPath(s1.SchemeId,
                                                                                 s2.SchemeId);
                    List<uint>? arrSegIDsPath = null;
                    List<EntityGeometry>? geomSegments = null;
                    int nAnswer = m_TopMgr.MgrScheme.GetGeometryPath(arrSchemePointIds,
                                                                     out geomSegments,
                                                                     out arrSegIDsPath);

                    // A pair is kept only when a scheme point path exists, the geometry call
                    // answered nonzero and both outputs were filled.
                    if (null != arrSchemePointIds &&
                        0 != nAnswer && 
                        null != arrSegIDsPath && 
                        null != geomSegments)
                    {
                        arrPaths.Add(geomSegments);
                        arrSchemeIds.Add(arrSchemePointIds);
                        arrSegmentIds.Add(arrSegIDsPath);

                        // Debug line: the running count of paths, the first and last scheme point
                        // IDs, then every ID along the path.
                        string sMessage = $"{arrSchemeIds.Count} : " +
                                          $"{arrSchemePointIds[0]}-{arrSchemePointIds[arrSchemePointIds.Count - 1]} : ";
                        foreach (var id in arrSchemePointIds)
                        {
                            sMessage += $"{id}, ";
                        }
                        McContext.DebugOutputMessage(sMessage, true);
                    }
                }
            }            
            
            if (arrPaths.Count > 0)
            {
                // Draws into a scene overlay of the active document's view in normal mode.
                McPainter painter = new McPainter();               
                painter.Init(McDocumentsManager.GetActiveDoc().ActiveView, OverlayTypes.Scene,
                             DrawingModes.Normal);
                InputJig jig = new InputJig();

                for (int p = 0; p < arrPaths.Count; p++)
                {
                    var path = arrPaths[p];
                    for (int i = 0; i < path.Count; i++)
                    {
                        // The geometry objects are restyled in place, so the highlight color, line
                        // type 1 and weight 50 stay on the lists held in arrPaths.
                        var geom = path[i];
                        geom.Color = Main.ColorHL;
                        geom.LineType = 1;
                        geom.Weight = 50;
                    }

                    // Each path replaces the previous one on the overlay, so only one is visible
                    // at a time.
                    painter.RemoveAll();                    
                    painter.AddCustom(path);
                    painter.Update();

                    string sMessage = $"{p + 1} : Click to continue";
                    var answer = jig.GetPoint(sMessage);
                    // Cancel stops stepping through the remaining paths; any other answer moves on
                    // to the next one.
                    if (InputResult.ResultCode.Cancel == answer.Result)
                    {
                        break;
                    }
                }

                // The overlay is cleared and the painter disposed whether all paths were shown or
                // the loop was cancelled.
                painter.RemoveAll();
                painter.Update();
                painter.Dispose();                
            }
            // Returns true once any points were found, even when no pair produced a path.
            return true;                     
        }
        #endregion
    }
}
