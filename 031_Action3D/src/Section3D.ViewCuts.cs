/*
 * Two phased commands test how the drawing view with handle 1592 reacts to a local cut and to
 * moving the cutting sketch. The user enters a phase number, and each call runs only that phase. A
 * passing phase issues the same command with the next number, so one run walks 1→2→3, and on to 4
 * for the local-cut command. A phase records the view's non-point geometry, acts through test
 * commands or object properties, reads the geometry again and compares the two with
 * isGeomViewsTheSame. PtOnSketchFinder tracks the arc-sketch centre to show that the cutting line
 * moved, and the outcome colours the view green or red and is reported through
 * Common.SetTestResult.
 */
using System.Collections.Generic;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;

namespace Action3D
{
    internal partial class Section3D
    {
        /// <summary>
        ///  Установка свойства представления на компонент "Внешнее скрытие обрезанной части" 
        /// </summary>
        [CommandMethod("test_ViewOuterCut", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_ViewOuterCut()
        {
            bool bRes = true;
            bool bOK = true;
            // Handle of the drawing view every phase inspects; the same id is recoloured at the
            // end.
            long view = 1592;
            
            var id = McObjectId.FromHandle(view);
                
            List<EntityGeometry> lstTmpDV = null;
            List<EntityGeometry> lstCurrDV = null;

            Pelvira.Geometry.Point3d ptBeforeMove = new Point3d();
            Pelvira.Geometry.Point3d ptAfterMove = new Point3d();

            InputJig ij = new InputJig();
            int intNum = 0;
            // Selects the phase to run; any value other than 1–3 skips every block, and the test
            // then passes without acting.
            ij.GetIntNumber("Enter phase number", out intNum);

            try
            {
                if (intNum == 1)
                {
                    // Snapshot taken before the cut; the geometry is read again after each action
                    // because isGeomViewsTheSame empties the lists it compares.
                    lstTmpDV = GetGeometryFromDrView(view);

                    var param = " obj=" + view + " pt=400,870,0 num=10 opt=";
                    // The local cut is requested with fixed picks, so the expected outcome depends
                    // on the drawing's content around (400,870,0).
                    McContext.TestExecuteCommand("MCVIEWLOCALCUT", param);

                    lstCurrDV = GetGeometryFromDrView(view);

                    if (isGeomViewsTheSame(lstCurrDV, lstTmpDV))
                    {
                        bOK = false;
                    }
                    else
                    {
                        // Chains to phase 2 by issuing the same command with 2 appended.
                        McContext.ExecuteCommand("test_ViewOuterCut 2");
                    }
                }

                //перемещение секущей тычкой, вью меняется
                if (intNum == 2)
                {                    
                    lstTmpDV = GetGeometryFromDrView(view);

                    //определяем точку начала и конца вектора движения секущей
                    ptBeforeMove = PtOnSketchFinder();
                    // Runs 3dmove on the view between two fixed points; the phase passes only if
                    // the visible geometry stays the same while the arc-sketch centre moves.
                    var param1 = " objset=" + view + " pt=440,912,0 pt=408,1056,0 opt=";
     
                    McContext.TestExecuteCommand("3dmove", param1);
                    // UpdateAll and RaiseCurrentSession run before anything is read back, so the
                    // sketch centre and the view cache reflect the move.
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    ptAfterMove = PtOnSketchFinder();

                    //сравниваем видимую геометрию вяюизировалась/не визуализировалась
                    lstCurrDV = GetGeometryFromDrView(view);

                    // The points are compared through their ToString text, so equality follows
                    // whatever precision that text carries; equal text means the sketch did not
                    // move.
                    if ((!isGeomViewsTheSame(lstCurrDV, lstTmpDV)) || (ptBeforeMove.ToString() == ptAfterMove.ToString()))
                    {
                        bOK = false;
                    }
                    else
                    {
                        McContext.ExecuteCommand("test_ViewOuterCut 3");
                    }
                }

                //перемещение секущей в область без локального вырезания, вью меняется
                if (intNum == 3)
                {
                    //получаем точку спроецированную на секущую
                    ptBeforeMove = PtOnSketchFinder();                   

                    lstTmpDV = GetGeometryFromDrView(view);   

                    // Stays default-constructed if no sketch on the sheet starts with an arc, and
                    // that id is then written into the command string.
                    var sketchID = new McObjectId();

                    //записываем в ObjectFilter линии принадлежащие текущему листу с привязкой к карточке вида  
                    var filter2 = new ObjectFilter();
                    filter2.SetCurrentSheet();
                    filter2.AddType(PlanarSketch.TypeID);


                    //выбираем среди них только те, к которым приложена именно секущая
                    foreach (var sk in filter2.GetObjects())
                    {
                        // Takes the first planar sketch whose first cached geometry is an arc, the
                        // same test PtOnSketchFinder uses.
                        if (sk.GetObjectOfType<PlanarSketch>().GeometryCache[0].CircArc!=null)
                        {
                            sketchID = sk;
                            break;
                        }
                    }

                    // This time only the sketch is moved, so the view should change: the phase
                    // fails if the geometry is unchanged or the centre did not move, and no
                    // further phase is chained.
                    var param2 = " objset=" + sketchID + " pt=540,990,0 pt=608,1100,0 opt=";
                    McContext.TestExecuteCommand("3dmove", param2);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    //записываем обновленные геомы в коллекции
                    lstCurrDV = GetGeometryFromDrView(view);

                    //получаем точку спроецированную на секущую
                    ptAfterMove = PtOnSketchFinder();

                    //сравниваем видимую геометрию вяюизировалась/не визуализировалась
                    if ((isGeomViewsTheSame(lstCurrDV, lstTmpDV)) || (ptBeforeMove.ToString() == ptAfterMove.ToString()))
                    {
                        bOK = false;
                    }
                }
            }
            catch
            {
                // Any exception fails the phase; the view is still coloured and the result is
                // reported below.
                bOK = false;
            }

            bRes = bRes && bOK;
            // Green on a pass, red on a failure.
            SetColor(bRes, id);

            Common.SetTestResult(bRes);
            return bRes;
        }

        /// <summary>
        ///  Установка свойства представления на компонент "Локальное вырезание" 
        /// </summary>
        [CommandMethod("test_ViewLocalCut", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_ViewLocalCut()
        {
            bool bRes = true;
            bool bOK = true;
            long view = 1592;

            // One filter serves phases 3 and 4; since a call runs a single phase, it is configured
            // at most once per call.
            var filter = new ObjectFilter();

            var id = McObjectId.FromHandle(view);

            List<EntityGeometry> lstTmpDV = null;            
            List<EntityGeometry> lstCurrDV = null;

            Pelvira.Geometry.Point3d ptBeforeMove = new Point3d();
            Pelvira.Geometry.Point3d ptAfterMove = new Point3d();


            InputJig ij = new InputJig();
            int intNum = 0;
            ij.GetIntNumber("Enter phase number", out intNum);

            try
            {
                if (intNum == 1)
                {
                    lstTmpDV = GetGeometryFromDrView(view);

                    var param = " obj=" + view + " pt=400,870,0 num=10 opt=";
                    McContext.TestExecuteCommand("MCVIEWLOCALCUT", param);

                    lstCurrDV = GetGeometryFromDrView(view);

                    // Expects the cut to change the geometry, as in phase 1 of the outer-cut
                    // command.
                    if (isGeomViewsTheSame(lstTmpDV, lstCurrDV))
                    {
                        bOK = false;
                    }
                    else
                    {
                        McContext.ExecuteCommand("test_ViewLocalCut 2");
                    }
                }

                //перемещение секущей тычкой, вью меняется
                if (intNum == 2)
                {
                    lstTmpDV = GetGeometryFromDrView(view);

                    //определяем точку начала и конца вектора движения секущей
                    ptBeforeMove = PtOnSketchFinder();                    

                    var param1 = " objset=" + view + " pt=440,912,0 pt=408,1056,0 opt=";

                    McContext.TestExecuteCommand("3dmove", param1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    ptAfterMove = PtOnSketchFinder();

                    //сравниваем видимую геометрию вяюизировалась/не визуализировалась
                    lstCurrDV = GetGeometryFromDrView(view);

                    // Moving the whole view must leave its geometry unchanged while the sketch
                    // centre shifts.
                    if ((!isGeomViewsTheSame(lstTmpDV, lstCurrDV)) || (ptBeforeMove.ToString() == ptAfterMove.ToString()))
                    {
                        bOK = false;
                    }
                    else
                    {
                        McContext.ExecuteCommand("test_ViewLocalCut 3");
                    }
                }

                //перемещение секущей в область без локального вырезания, вью меняется
                if (intNum == 3)
                {
                    //получаем проекцию в рабочей плоскости
                    ptBeforeMove = PtOnSketchFinder();

                    //берем видимую геомертию и помещаем ее в коллекцию
                    lstTmpDV = GetGeometryFromDrView(view);

                    var sketchID = new McObjectId();

                    //записываем в ObjectFilter линии принадлежащие текущему листу с привязкой к карточке вида  
                    filter.SetCurrentSheet();
                    filter.AddType(PlanarSketch.TypeID);


                    //выбираем среди них только те, к которым приложена именно секущая
                    foreach (var sk in filter.GetObjects())
                    {
                        if (sk.GetObjectOfType<PlanarSketch>().GeometryCache[0].CircArc != null)
                        {
                            sketchID = sk;
                            break;
                        }
                    }

                    // Moving the arc sketch alone must change both the geometry and the centre;
                    // success chains to phase 4.
                    var param2 = " objset=" + sketchID + " pt=540,990,0 pt=608,1100,0 opt=";

                    McContext.TestExecuteCommand("3dmove", param2);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    //записываем обновленные геомы в коллекции
                    lstCurrDV = GetGeometryFromDrView(view);
          

                    //проецируем точку из перемещенной секущей на плоскость
                    ptAfterMove = PtOnSketchFinder();



                    //сравниваем видимую геометрию вяюизировалась/не визуализировалась
                    if ((isGeomViewsTheSame(lstTmpDV, lstCurrDV)) || (ptBeforeMove.ToString() == ptAfterMove.ToString()))
                    {
                        bOK = false;
                    }
                    else
                    {
                        McContext.ExecuteCommand("test_ViewLocalCut 4");
                    }
                }

                //переопределение глубины локального вырезания на значение, вью меняется
                if (intNum == 4)
                {
                    lstTmpDV = GetGeometryFromDrView(view);

                    filter.SetCurrentSheet();
                    filter.AddType(PlanarSketch.TypeID);
                    var idsLC = filter.GetObjects();
                    var LCSketch = new PlanarSketch();

                    // If no sketch is a local-cut sketch, nothing is edited, and the phase passes
                    // only if the view geometry still differs after the refresh.
                    foreach (var id2 in idsLC)
                    {
                        LCSketch = id2.GetObjectOfType<PlanarSketch>();

                        // Only the first local-cut sketch found gets a new depth; its data is
                        // fetched, edited and written back as a whole.
                        if (LCSketch.IsLocalCutSketch)
                        {
                            PlanarSketch.McLocalCutData lcdata = LCSketch.GetLocalCutData();                            
                            lcdata.DepthLocalCut = 252;
                            LCSketch.SetLocalCutData(lcdata);
                            break;
                        }
                    }

                    // Refreshes so the view regenerates with the new depth before its cache is
                    // read.
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();
                    lstCurrDV = GetGeometryFromDrView(view);

                    //сравниваем видимую геометрию вяюизировалась/не визуализировалась
                    if (isGeomViewsTheSame(lstTmpDV, lstCurrDV))
                    {
                        bOK = false;
                    }
                }
            }
            catch
            {
                // An exception clears bRes rather than bOK; either way the combined result below
                // is false.
                bRes = false;
            }

            bRes = bRes && bOK;
            SetColor(bRes, id);

            Common.SetTestResult(bRes);
            return bRes;
        }
    }
}
