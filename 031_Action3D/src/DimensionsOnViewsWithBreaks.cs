/*
 * Runs a three-phase check that dimensions on a drawing view keep their measured value and move
 * with the view as a 2D break is added, then removed, and the view is moved. A number read from
 * the user picks the phase. Each phase drives existing commands through
 * McContext.TestExecuteCommand and finds the resulting dimension with DimFinder. Phases 1 and 2
 * end by starting the next phase as a new command, so one run of phase 1 walks through all three.
 * At the end of each run SetColor paints a fixed object green or red, and the outcome is stored
 * with Common.SetTestResult.
 */
using System;
using System.Linq;
using System.Drawing;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira;
using Pelvira.Constants;
using Pelvira.Dimensions;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;

namespace Action3D
{
    class DimensionsOnViewsWithBreaks
    {
        public void SetColor(bool bOk, McObjectId id)
        {
            SetColor(bOk, id.GetObjectOfType<McDbEntity>() as McObject);
        }

        /// <summary>
        /// Colors an object green on success and red on failure. It accepts a database entity or an
        /// object that wraps one through DbEntity, and returns unchanged when the object is
        /// neither, because failed casts are swallowed.
        /// </summary>
        public void SetColor(bool bOk, McObject obj)
        {
            McDbEntity entity = null;
            try
            {
                entity = obj.Cast<McDbEntity>();
            }
            catch
            {
            }

            if (entity == null)
            {
                McEntity dict = null;
                try
                {
                    dict = obj.Cast<McEntity>();
                }
                catch
                {
                }

                if (dict == null)
                    return;

                entity = dict.DbEntity;
            }

            entity.Color = bOk ? Color.FromArgb(0, 255, 0) : Color.Red;
            entity.Update();
        }

        /// <summary>
        /// Returns the first object on the current sheet that resolves to a McDimension, or null
        /// when there is none. Callers read ActualValue at once, so a missing dimension throws
        /// inside the test's try block and ends as a failure.
        /// </summary>
        public static McDimension DimFinder()
        {
            McDimension dim = null;

            ObjectFilter filter = new ObjectFilter();
            filter.SetCurrentSheet();
            filter.AddType(McDimension.TypeID);

            foreach (var id in filter.GetObjects())
                if (id.GetObjectOfType<McDimension>() != null)
                {
                    dim = id.GetObjectOfType<McDimension>();
                    break;
                }

            return dim;
        }

        [CommandMethod("test_DimOnViewsWithBreaks", CommandFlags.Session | CommandFlags.NoUndoMarker | CommandFlags.InteractionUnallowed)]
        public bool test_ViewsWithBreaks()
        {
            bool bOk = true;
            bool cascad = true;

            // _id is the handle of the drawing view that is dimensioned, broken and moved; main_id
            // is the handle of the object recolored with the result.
            long _id  = 1806;
            long main_id  = 1625;

            double val1 = 0;
            double val2 = 0;

            InputJig jig = new InputJig();
            int phase = 0;
            // The phase number picks which block below runs; any value other than 1, 2 or 3 runs
            // nothing, and the test passes.
            jig.GetIntNumber("Enter phase number", out phase);

            try
            {
                if (1 == phase)
                {
                    //1. ручной разрыв на горизонтальном плане
                    // Измерение по разрезу
                    string dim = " opt=Горизонтальный " + "obj=" + _id + ",gsm=4" + " obj=" + _id + ",gsm=2" + " pt=45,360" + " opt=";
                    McContext.TestExecuteCommand("MDIM", dim);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    if (100 != DimFinder().ActualValue)
                        throw new InvalidOperationException();

                    string brk = " objset=" + _id + " pt=100,350" + " pt=0,350" + " pt=45,330";
                    McContext.TestExecuteCommand("2DBREAK", brk);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    var dimProtoType = DimFinder();
                    double x1 = dimProtoType.DbEntity.BoundingBox.Center.X;
                    val1 = dimProtoType.ActualValue;

                    // Adding the break must leave the measured value at 100.
                    if (100 != dimProtoType.ActualValue)
                        throw new InvalidOperationException();



                    string move = " objset=" + _id + " pt=40,320,0" + " pt=170,420,0" + " opt=";
                    McContext.TestExecuteCommand("3dmove", move);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    var dimProtoType2 = DimFinder();
                    double x2 = dimProtoType2.DbEntity.BoundingBox.Center.X;
                    val2 = dimProtoType2.ActualValue;

                    // After the move the value must stay the same while the dimension's center X
                    // must change, which shows the dimension followed the view.
                    if (val1 != val2 || x1 == x2)
                        throw new InvalidOperationException();

                    // Erasing this dimension lets DimFinder return the vertical one created in
                    // phase 2.
                    DimFinder().DbObject.Erase();
               
                    if(cascad)
                        McContext.ExecuteCommand("test_DimOnViewsWithBreaks 2");
                    
                }

                if (2 == phase)
                {
                    // Измерение по виду
                    string dim = " opt=Вертикальный " + "obj=" + _id + ",gsm=1" + " obj=" + _id + ",gsm=5" + " pt=100,388" + " opt=";
                    McContext.TestExecuteCommand("MDIM", dim);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    if (100 != DimFinder().ActualValue)
                        throw new InvalidOperationException();



                    McObjectId id = McObjectId.FromHandle(_id);

                    // Removing the view's first attached 2D break sets up phase 3, which moves the
                    // view without it.
                    id = id.GetObjectOfType<DrawingView>().Attached2dBreaks.FirstOrDefault();

                    id.GetObjectOfType<McDbEntity>()?.Erase();

                    if (cascad)
                        McContext.ExecuteCommand("test_DimOnViewsWithBreaks 3");

                }

                if (3 == phase)
                {
                    // The phase 2 dimension is measured before the second move; it must keep its
                    // value while its center X changes.
                    var dimProtoType = DimFinder();
                    double x1 = dimProtoType.DbEntity.BoundingBox.Center.X;
                    val1 = dimProtoType.ActualValue;

                    string move = " objset=" + _id + " pt=170,420,0" + " pt=250,480,0" + " opt=";
                    McContext.TestExecuteCommand("3dmove", move);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    var dimProtoType2 = DimFinder();
                    double x2 = dimProtoType2.DbEntity.BoundingBox.Center.X;
                    val2 = dimProtoType2.ActualValue;

                    if (val1 != val2 || x1 == x2)
                        throw new InvalidOperationException();
                }
            }
            catch
            {
                // Any exception lands here, whether from a failed check, a null dimension or a
                // failed command, and bOk &= cascad then turns the result into a failure.
                cascad = false;
            }

            bOk &= cascad;

            McObjectId ob = McObjectId.FromHandle(main_id);
            SetColor(bOk, ob);
            Common.SetTestResult(bOk);

            return bOk;
        }
    }
}
