/*
 * Two commands test how 3D parts respond to a fixed displacement of (200, 200, 0): one moves the
 * part through the entity's Transform, the other through HistoryItem.TransformDependent. A third
 * command lists their names. Each test re-applies the current selection, expects a fixed part to
 * refuse the move and a free part to accept it, and writes the verdict with Common.SetTestResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;

using Pelvira.Geometry;

using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using mah = Pelvira.AplicationServices.McContext;
using tas = Pelvira.TransientServices.McTransientManager;
using mos = Pelvira.DatabaseServices.McObjectManager;

using transactionManager = Pelvira.ApplicationServices.Services.McTransactionManager;
using transactionScope = Pelvira.ApplicationServices.Services.McTransactionScope;
using Pelvira.Mc3D;

namespace Action3D
{
    [ContainsCommands]
    class Action
    {
        [CommandMethod("3DACTION_INFO", CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public void test000()
        {
            mah.ShowNotification("001 3DTRANSFORM");
            mah.ShowNotification("002 3DTRANSFORM_DEPENDENT");
        }
        [CommandMethod("3DTRANSFORM", CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public bool test_3dTransform()
        {
            // Sets the selection to itself. A zero result skips the loop, and the command then
            // passes because tst stays false.
            List<McObjectId> setObjects = mos.SelectionSet.CurrentSelection;
            int result = mos.SelectionSet.SetSelection(setObjects);

            bool tst = false;
            if (result != 0)
            {
                foreach (McObjectId id in setObjects)
                {
                    if (id.IdentifiesObjectOfType<HistoryItem>())
                    {
                        HistoryItem item = id.GetObject() as HistoryItem;
                        if ((item != null) && item.Is3dPart)
                        {
                            McDbEntity entity = item.Cast<McDbEntity>();
                            // tst is a failure flag: it is set when a fixed part moves or a free
                            // part does not. It is overwritten for every 3D part, so only the last
                            // one in the selection decides the result.
                            if (item.IsFixed == true)
                            {
                                // The displacement is applied for real, so parts that accept it
                                // are left moved 200 units in X and Y.
                                tst = entity.Transform(Matrix3d.Displacement(new Vector3d(200, 200, 0)));
                            }
                            else
                            {
                                tst = !entity.Transform(Matrix3d.Displacement(new Vector3d(200, 200, 0)));
                            }
                        }
                    }
                }
            }

            // Inverted because tst marks failure; with no 3D parts in the selection the command
            // reports success.
            Common.SetTestResult(!tst);
            return !tst;
        }

        /// <summary>
        /// Same check as 3DTRANSFORM, but the part is moved through TransformDependent on the
        /// HistoryItem.
        /// </summary>
        [CommandMethod("3DTRANSFORM_DEPENDENT", CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public bool test_TransformDependent()
        {
            List<McObjectId> setObjects = mos.SelectionSet.CurrentSelection;
            int result = mos.SelectionSet.SetSelection(setObjects);

            bool tst = false;
            if (result != 0)
            {
                foreach (McObjectId id in setObjects)
                {
                    if (id.IdentifiesObjectOfType<HistoryItem>())
                    {
                        HistoryItem item = id.GetObject() as HistoryItem;
                        if ((item != null) && item.Is3dPart)
                        {
                            McDbEntity entity = item.Cast<McDbEntity>();
                            if (item.IsFixed == true)
                            {
                                // As in 3DTRANSFORM, a refused move on a fixed part or an accepted
                                // move on a free part leaves tst false, and the last 3D part
                                // decides.
                                tst = item.TransformDependent(Matrix3d.Displacement(new Vector3d(200, 200, 0)));
                            }
                            else
                            {
                                tst = !item.TransformDependent(Matrix3d.Displacement(new Vector3d(200, 200, 0)));
                            }
                        }
                    }
                }
            }

            Common.SetTestResult(!tst);
            return (!tst);
        }
    }
}
