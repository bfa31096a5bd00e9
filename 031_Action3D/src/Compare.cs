/*
 * Provides test commands that compare the 3D parts in the pick set, store the outcome with
 * Common.SetTestResult and return the same boolean. 3DCOMPARE_VOLUME compares solid volumes,
 * 3DCOMPARE_BOUND compares the volume of each part's bounding box, and 3DCOMPARE_STATUS checks
 * that every history operation under each selected body is Ok. All three take CurrentSelection and
 * pass it back to SetSelection. When that returns zero they skip every check, which leaves the
 * result as a pass. The comparison tests measure each part against the first qualifying part, so
 * any mismatch fails whatever the selection order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;

namespace Action3D
{
    [ContainsCommands]
    class Compare
    {
        /// <summary>
        /// Fails when the selected 3D parts do not all share one volume at three decimals, or when
        /// any of them rounds to zero volume.
        /// </summary>
        [CommandMethod("3DCOMPARE_VOLUME",CommandFlags.Session | CommandFlags.UsePickSet)]
        public bool test_3DCOMPARE_VOLUME()
        {
            List<McObjectId> selectedIds = McObjectManager.SelectionSet.CurrentSelection;
            int result = McObjectManager.SelectionSet.SetSelection(selectedIds);
            // vol_prev holds the reference volume; -1 means no part has been measured yet.
            double vol_prev = -1;
            bool bFail = false;

            if (result != 0)
            {
                foreach (McObjectId item in selectedIds)
                {
                    if (item.IdentifiesObjectOfType<HistoryItem>())
                    {
                        HistoryItem historyItem = item.GetObject() as HistoryItem;
                        // Objects that are not 3D parts, or whose HostSolid is null, are skipped
                        // and do not change the result.
                        if (historyItem != null && historyItem.Is3dPart)
                        {
                            Mc3dSolid solid = historyItem.HostSolid;
                            if (solid != null)
                            {
                                if (vol_prev == -1)
                                {
                                    vol_prev = Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero);
                                }
                                // Values are compared after rounding to three decimals, so 2.0004
                                // and 1.9996 both give 2.000 and count as equal.
                                if (vol_prev != Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero))
                                {
                                    bFail = true;
                                    double vol = Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero);
                                }
                                if (0.0 == Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero))
                                {
                                    bFail = true;
                                }
                            }
                        }
                    }
                }
            }

            Common.SetTestResult(!bFail);
            return !bFail;
        }
        /// <summary>
        /// Works like the volume test, but the measured value is the product of the X, Y and Z
        /// extents of the bounding box diagonal.
        /// </summary>
        [CommandMethod("3DCOMPARE_BOUND", CommandFlags.Session | CommandFlags.UsePickSet)]
        public bool test_3DCOMPARE_BOUND()
        {
            List<McObjectId> selectedIds = McObjectManager.SelectionSet.CurrentSelection;
            int result = McObjectManager.SelectionSet.SetSelection(selectedIds);
            double vol_prev = -1;
            // lx, ly and lz are overwritten for every part before use, so their -1 start values
            // never reach a product.
            double lx=-1, ly=-1, lz=-1;
            bool bFail = false;

            if (result != 0)
            {
                foreach (McObjectId item in selectedIds)
                {
                    if (item.IdentifiesObjectOfType<McDbEntity>() && item.IdentifiesObjectOfType<HistoryItem>())
                    {
                        HistoryItem historyItem = item.GetObject() as HistoryItem;
                        if (historyItem != null && historyItem.Is3dPart)
                        {
                            McDbEntity dbEntity = item.GetObject().Cast<McDbEntity>();
                            if (dbEntity != null)
                            {
                                BoundBlock bound = dbEntity.BoundingBox;
                                if (bound != null)
                                {
                                    Vector3d diagonal = bound.Diagonal;
                                    lx = Math.Round(diagonal.X, 3, MidpointRounding.AwayFromZero); ly = Math.Round(diagonal.Y, 3, MidpointRounding.AwayFromZero); lz = Math.Round(diagonal.Z, 3, MidpointRounding.AwayFromZero);
                                    // Each zero extent becomes 1, so a planar part with diagonal
                                    // (4, 5, 0) yields 4 * 5 * 1 = 20 rather than 0 and can still
                                    // be compared.
                                    lx = (lx) == 0? 1 : lx; ly = (ly) == 0 ? 1 : ly; lz = (lz) == 0 ? 1 : lz;
                                    if (vol_prev == -1)
                                        vol_prev = Math.Round(lx * ly * lz, 3, MidpointRounding.AwayFromZero);
                                    if (vol_prev != Math.Round(lx * ly * lz, 3, MidpointRounding.AwayFromZero))
                                    {
                                        bFail = true;
                                        double vol = Math.Round(lx * ly * lz, 3, MidpointRounding.AwayFromZero);
                                    }
                                    // The product can still round to 0 when extents are tiny: 0.01
                                    // * 0.01 * 0.01 = 0.000001.
                                    if (0.0 == Math.Round(lx * ly * lz, 3, MidpointRounding.AwayFromZero))
                                    {
                                        bFail = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            Common.SetTestResult(!bFail);
            return !bFail;
        }
        [CommandMethod("3DCOMPARE_STATUS", CommandFlags.Session | CommandFlags.UsePickSet)]
        public bool test_3DCOMPARE_STATUS()
        {
            List<McObjectId> selectedIds = McObjectManager.SelectionSet.CurrentSelection;
            int result = McObjectManager.SelectionSet.SetSelection(selectedIds);
            bool bFail = false;
            // The history of the active sheet is fetched once before the loop; when it is null no
            // item is checked and the test passes.
            DocHistory history =  McDocumentsManager.GetActiveSheet().Get3dHistory();

            if (history!=null && result != 0)
            {

                foreach (McObjectId item in selectedIds)
                {
                    if (item.IdentifiesObjectOfType<HistoryItem>())
                    {
                        HistoryItem historyItem = item.GetObject() as HistoryItem;
                        // The item is replaced by its host solid, and the operations read below
                        // are that solid's children in the sheet history.
                        historyItem=historyItem.HostSolid;
                        if (historyItem!=null)
                        {
                            foreach (McObjectId operation in history.GetChildrenForItem(historyItem.ID, true))
                            {
                              HistoryItem operation_item = operation.GetObject()as HistoryItem;
                              string str = operation_item.Name + "(" + operation_item.Status.ToString() + ")";
                             
                              // One operation with a status other than Ok fails the whole test,
                              // but the loop still visits the remaining operations.
                              if(  operation_item.Status != HistoryItemStatus.Ok )
                              {
                                bFail = true;
                              }
                            }
                        }
                    }
                }
            }
            Common.SetTestResult(!bFail);
            return !bFail;
        }
        /// <summary>
        /// Prints the numbered test names as notifications and does not touch the selection or the
        /// test result.
        /// </summary>
        [CommandMethod("3DCOMPARE_INFO", CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.PickFirstModal | CommandFlags.TransparentCmd)]
        public void test000()
        {
             McContext.ShowNotification("001 3DCOMPARE_VOLUME");
             McContext.ShowNotification("002 3DCOMPARE_BOUND");
             McContext.ShowNotification("003 3DCOMPARE_STATUS_OK");
        }
    }
}
