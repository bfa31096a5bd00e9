/*
 * Runs the 3D section test: it builds sections, generates drawing views from them, and checks each
 * view's geometry against template polylines already drawn in the document, found by fixed
 * handles. Pass 0 cuts with a two-point section and produces nine views. It then moves the
 * section's second vertex and checks the regenerated views against a second set of templates. Pass
 * 1 cuts with a work plane and checks a single front view. Each check first moves the generated
 * view onto its template's lower corner, and the first failed check or exception reports failure
 * via Common.SetTestResult and returns false.
 */
using System.Collections.Generic;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;

namespace Action3D
{
    internal partial class Section3D
    {
        //Sections
        [CommandMethod("test_3dSection", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public bool test_3dSection()
        {
            bool bRes = true;

            //3dSection
            for (int i = 0; i < 3; ++i)
            {
                Section section = new Section();
                List<Point3d> lSectionPts = new List<Point3d>();
                View[] views = null;
                List<DrawingView> lDrViews = new List<DrawingView>();

                if (i == 0)
                {
                    // Each entry pairs a direction with the handle of its template frame; entry 0
                    // must be Front because it is matched with the main view below.
                    views = new View[] {new View(View.ViewType.Front, 8853, "Front"),
                                        new View(View.ViewType.Top, 8848, "Top"),
                                        new View(View.ViewType.Bottom, 8859, "Bottom"),
                                        new View(View.ViewType.Left, 8851, "Left"),
                                        new View(View.ViewType.Right, 8855, "Right"),
                                        new View(View.ViewType.TopRight, 8849, "TopRight"),
                                        new View(View.ViewType.TopLeft, 8847, "TopLeft"),
                                        new View(View.ViewType.BottomRight, 8862, "BottomRight"),
                                        new View(View.ViewType.BottomLeft, 8857, "BottomLeft")};
                    try
                    {
                        //Section1
                        int hDrwView = 8885;
                        // Handle 8885 serves both as the view-placement point and as the section's
                        // first vertex, so the main view is placed at that vertex.
                        int[] hSectionPts = new int[] { 8885, 8886 };
                        lSectionPts = GetPoints3DFromHandle(hSectionPts);

                        section = CreateSection(lSectionPts);

                        //Представление1
                        //Front
                        Point3d ptDrwView = GetPoint3DFromHandle(hDrwView);

                        DrawingView drMainView = CreateMainDrawingView(ptDrwView, section.ID);

                        //Все представления с секущей 1 
                        for (int ind = 0; ind < views.Length; ++ind)
                        {
                            // Template geometry is read fresh from the frame each time, because
                            // the comparison below consumes these lists.
                            views[ind].mTemplateGeomView = GetGeometry4ViewFromHandle(views[ind].mHTmpView);

                            // lDrViews is filled in the same order as views, so lDrViews[ind]
                            // below is the view just made for views[ind].
                            if (ind == 0)
                                lDrViews.Add(drMainView);
                            else
                            {
                                //Вторичные представления 
                                DrawingView drLocVieww = CreateDrawingView(ptDrwView, drMainView, (DrawingView.ViewDirectionType)views[ind].mType, views[ind].mNameView);
                                lDrViews.Add(drLocVieww);
                            }

                            views[ind].mCreatedGeomView = GetGeometryFromDrawingView(lDrViews[ind]);
                            // Shifts the view so its bounding-box corner lands on the per-axis
                            // minimum of the template corners, placing it over its template;
                            // isGeomViewsTheSame still aligns each pair on its own.
                            Pelvira.Geometry.Matrix3d transformM = GetMatrix3dForMoveView(views[ind].mTemplateGeomView, lDrViews[ind].DbEntity.BoundingBox.MinPoint);

                            lDrViews[ind].TransformDependent(transformM);
                            lDrViews[ind].DbEntity.Update();

                            if (!isGeomViewsTheSame(views[ind].mTemplateGeomView, views[ind].mCreatedGeomView))
                            {
                                Common.SetTestResult(false);
                                return false;
                            }
                        }

                        Point3d ptForChange = GetPoint3DFromHandle(8884);
                        // The boolean result is not checked, and UpdateAll afterwards lets the
                        // views regenerate from the moved section.
                        ChangeSection(ref section, ptForChange);

                        McObjectManager.UpdateAll();

                        //шаблоны представлений для измененной секущей
                        int[] hDrViewOnSect1 = new int[] { 8871, 8865, 8877, 8869, 8873, 8867, 8864, 8879, 8875 };
                        for (int ind = 0; ind < views.Length; ++ind)
                        {
                            //Заменить представления
                            views[ind].SetHandleTmpView(hDrViewOnSect1[ind]);
                            views[ind].mTemplateGeomView = GetGeometry4ViewFromHandle(views[ind].mHTmpView);
                            // Created geometry is read again from the same, now regenerated,
                            // DrawingViews, and each view is moved again onto its new template.
                            views[ind].mCreatedGeomView = GetGeometryFromDrawingView(lDrViews[ind]);
                            Pelvira.Geometry.Matrix3d transformM = GetMatrix3dForMoveView(views[ind].mTemplateGeomView, lDrViews[ind].DbEntity.BoundingBox.MinPoint);

                            lDrViews[ind].TransformDependent(transformM);
                            lDrViews[ind].DbEntity.Update();

                            if (!isGeomViewsTheSame(views[ind].mTemplateGeomView, views[ind].mCreatedGeomView))
                            {
                                Common.SetTestResult(false);
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        // An exception anywhere in the pass becomes a failed result instead of
                        // escaping the command.
                        bRes = false;
                    }

                    if (!bRes)
                    {
                        Common.SetTestResult(false);
                        return false;
                    }
                }

                if (i == 1)
                {
                    //секущая по рабочей плоскости
                    views = new View[] { new View(View.ViewType.Front, 8895, "Front") };
                    try
                    {
                        int hDrwView = 8901;
                        int hWPlane = 9257;
                        int hPtForChange = 9193;

                        // The section follows the work plane instead of explicit vertices.
                        section = CreateSection(GetWorkPlaneFromHandle(hWPlane).ID);

                        //Front
                        DrawingView drMainView = CreateMainDrawingView(GetPoint3DFromHandle(hDrwView), section.ID);

                        int ind = 0;
                        views[ind].mTemplateGeomView = GetGeometry4ViewFromHandle(views[ind].mHTmpView);
                        views[ind].mCreatedGeomView = GetGeometryFromDrawingView(drMainView);
                        // Same placement and comparison as one step of pass 0, for the front view
                        // only.
                        Pelvira.Geometry.Matrix3d transformM = GetMatrix3dForMoveView(views[ind].mTemplateGeomView, drMainView.DbEntity.BoundingBox.MinPoint);

                        drMainView.TransformDependent(transformM);
                        drMainView.DbEntity.Update();

                        if (!isGeomViewsTheSame(views[ind].mTemplateGeomView, views[ind].mCreatedGeomView))
                        {
                            Common.SetTestResult(false);
                            return false;
                        }

                        Point3d ptForChange = GetPoint3DFromHandle(hPtForChange);
                    }
                    catch
                    {
                        bRes = false;
                    }

                    if (!bRes)
                    {
                        Common.SetTestResult(false);
                        return false;
                    }
                }
            }

            // Reached only when every check has passed, so bRes is still true here.
            Common.SetTestResult(bRes);
            return bRes;
        }
    }
}
