/*
 * Finds and erases duplicate or degenerate points, circles, arcs, lines and lightweight polylines
 * within a selection. RunLoop opens one transaction, kept in tr, and records each selected entity
 * of those types in objectInfos with its bounds. OptimizeGeometry then compares pairs whose boxes
 * overlap, whose properties match under the ignore flags in paramsToIgnore, and whose plane
 * normals agree within tol, and hands each pair to a type-specific comparer. The comparers send
 * entities to EraseEntity, which skips entities with persistent reactors or on locked layers, and
 * either prompts the user or, once EraseAll is set, erases silently. The counts are printed and
 * the transaction committed at the end.
 */
using System;
using System.Collections.Generic;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using Teigha.Runtime;

namespace HostCSUtils
{
   class OverkillLoop
   {
      private HostMgd.EditorInput.PromptSelectionResult psResult;
      private Transaction tr;
      private TransactionManager tm;
      private HostMgd.EditorInput.Editor ed;
      /// <summary>
      /// Once true, EraseEntity stops prompting and erases each later match directly. Answering All
      /// at the prompt sets it, and RunLoop resets it to false at the start of each run.
      /// </summary>
      public bool EraseAll = false;
      /// <summary>
      /// Incremented by EraseEntity only when an erase actually happens, so matches that are
      /// skipped or on a locked layer are not counted.
      /// </summary>
      public int objectsErased = 0;
      public int objectsModified = 0;
      /// <summary>
      /// Counted in RunLoop when opening a selected object throws an exception whose message equals
      /// the OverkillParameterLocked resource string.
      /// </summary>
      public int objectsOnLockedLayer = 0;
      /// <summary>
      /// Distance tolerance shared by all comparers. It is also the fallback view size in ZoomWin
      /// and the limit for plane normals, arc angles, bulges and elevations. RunLoop sets it from
      /// the "tolerance" entry.
      /// </summary>
      public double tol = 0;
      private Database db;
      /// <summary>
      /// Sized to the selection count by RunLoop, but only the first mSelObjects slots are filled.
      /// The isErased flags let OptimizeGeometry skip entities that are already removed.
      /// </summary>
      public ObjectInfo[] objectInfos;
      /// <summary>
      /// Property names mapped to boxed bool values, where true means that property is not
      /// compared. The same dictionary also holds a boxed double under "tolerance".
      /// </summary>
      private System.Collections.Generic.Dictionary<string, object> paramsToIgnore;

      /// <summary>
      /// Number of filled objectInfos slots; it bounds both loops in OptimizeGeometry.
      /// </summary>
      public int mSelObjects = 0;

      /// <summary>
      /// Centres a view on the box from min to max and uses its XY extent as the width and height;
      /// a side with zero size falls back to tol. For min (0,0) and max (10,0), the centre is
      /// (5,0), the width is 10 and the height is tol, so a horizontal line still gets a usable
      /// view.
      /// </summary>
      private static void ZoomWin(HostMgd.EditorInput.Editor ed, Point3d min, Point3d max, double tol)
      {
         Point2d aa = new Point2d(min.X, min.Y);
         Point2d bb = new Point2d(max.X, max.Y);

         using (ViewTableRecord view = new ViewTableRecord())
         {
            view.CenterPoint = aa + ((bb - aa) / 2.0);
            if (bb.Y - aa.Y > 0.0)
               view.Height = bb.Y - aa.Y;
            else
               view.Height = tol;
            if (bb.X - aa.X > 0.0)
               view.Width = bb.X - aa.X;
            else
               view.Width = tol;

            ed.SetCurrentView(view);
         }
      }

      /// <summary>
      /// Returns 0 when the two positions lie within tolerance of each other, after passing ent1 to
      /// EraseEntity; otherwise it returns 1. The 0 result does not depend on whether EraseEntity
      /// actually erased ent1, since a locked layer, reactors or a Skip answer leave it in place.
      /// </summary>
      public int DBPointOverkill(Entity ent, Entity ent1, double tolerance, HostMgd.EditorInput.Editor ed, int iPos, int jPos)
      {
         DBPoint dbpoint = ent as DBPoint;
         DBPoint dbpoint1 = ent1 as DBPoint;
         Point3d tkPnt1 = new Point3d(dbpoint.Position.X, dbpoint.Position.Y, dbpoint.Position.Z);
         Point3d tkPnt2 = new Point3d(dbpoint1.Position.X, dbpoint1.Position.Y, dbpoint1.Position.Z);
         if (tkPnt1.DistanceTo(tkPnt2) <= tolerance)
         {
            EraseEntity(ent1, jPos);
            return 0;
         }
         else
         {
            return 1;
         }
      }

      /// <summary>
      /// Every comparer erases through this method. It reopens ent for write in tr, so it may only
      /// run inside RunLoop's transaction. When it erases, it also marks objectInfos[pos] and
      /// counts the erasure.
      /// </summary>
      public void EraseEntity(Entity ent, int pos)
      {
         //check if entity has associative connections
         if (ent.GetPersistentReactorIds().Count > 0)
         {
            return;
         }
         // check if layer is locked
         ObjectId layerId = ent.LayerId;
         using (LayerTableRecord pLayer = (layerId.GetObject(OpenMode.ForRead)) as LayerTableRecord)
         {
            if (pLayer.IsLocked)
            {
               return;
            }
         }
         ObjectId entID = ent.ObjectId;
         ent = tr.GetObject(entID, OpenMode.ForWrite, false) as Entity;

         // In prompting mode, the entity is highlighted and the view is zoomed to its extents
         // before the user chooses All, Current or Skip. The extents are converted from world to
         // UCS coordinates through the inverse UCS matrix.
         if (!EraseAll)
         {
            ent.Highlight();
            //object extents
            Extents3d ext = ent.GeometricExtents;
            ext.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
            ZoomWin(ed, ext.MinPoint, ext.MaxPoint, tol);
            ed.UpdateScreen();
            //message box
            string kytr = "_All _Current _Skip";
            var optx = new HostMgd.EditorInput.PromptKeywordOptions(HostCsUtils.Properties.Resources.OverkillEraseYN, kytr);
            optx.Keywords.Default = "_All";
            optx.AllowNone = true;
            HostMgd.EditorInput.PromptResult res = ed.GetKeywords(optx);
            // An OK or None status combined with All or Current erases the entity, while any other
            // keyword only removes the highlight. All also switches every later call to the silent
            // branch.
            if (res.Status == HostMgd.EditorInput.PromptStatus.OK || res.Status == HostMgd.EditorInput.PromptStatus.None)
            {
               if (res.StringResult == "_Current" || res.StringResult == "_All")
               {
                  if (res.StringResult == "_All")
                  {
                     EraseAll = true;
                  }
                  ent.Unhighlight();
                  ed.UpdateScreen();
                  ent.Erase(true);
                  objectInfos[pos].isErased = true;
                  objectsErased++;
                  return;
               }
               else
               {
                  ent.Unhighlight();
                  ed.UpdateScreen();
                  return;
               }
            }
            else if (res.Status == HostMgd.EditorInput.PromptStatus.Cancel)
            {
               // Cancel throws, which stops the comparison loop before RunLoop reaches Commit, so
               // disposing the transaction discards the erasures made so far.
               throw new System.Exception(HostCsUtils.Properties.Resources.OverkillParameterFillNotOK);
            }
         }
         else
         {
            // Silent mode erases without highlighting or zooming.
            ent.Erase(true);
            objectInfos[pos].isErased = true;
            objectsErased++;
            return;
         }
      }

      /// <summary>
      /// Compares two circles or two arcs. It returns -1 when ent itself is degenerate and was sent
      /// to EraseEntity, 0 when ent1 was sent there, and 1 when both stay, which includes the case
      /// where ent's layer is locked. Circles keep their length at -1, so only arcs take part in
      /// the length tests.
      /// </summary>
      public int CircleOverkill(Entity ent, Entity ent1, double tolerance, HostMgd.EditorInput.Editor ed, int iPos, int jPos, bool isEntPolylineSegment)
      {
         double test_Length1 = -1;
         double startAngle = 0, endAngle = 0, test_Radius = 0, test_Length = -1;
         double startAngle1 = 0, endAngle1 = 0;
         double test_Radius1 = 0;
         double test_x1 = 0, test_y1 = 0, test_z1 = 0;
         Point3d startPoint, endPoint;
         double test_x = 0, test_y = 0, test_z = 0;
         double totalAngle1 = 0;
         bool isCircle = false;
         bool isCircle1 = false;
         
         // determine type and parameters for ent
         if (ent.GetType() == typeof(Circle))
         {
            Circle objectCircle = ent as Circle;
            isCircle = true;
            test_Radius = objectCircle.Radius;
            test_x = objectCircle.Center.X;
            test_y = objectCircle.Center.Y;
            test_z = objectCircle.Center.Z;
         }
         else if (ent.GetType() == typeof(Arc))
         {
            // For ent, the arc length goes into test_Length1, while ent1's arc length goes into
            // test_Length further down.
            Arc objectArc = ent as Arc;
            startAngle = objectArc.StartAngle;
            endAngle = objectArc.EndAngle;
            test_Length1 = objectArc.Length;
            test_Radius = objectArc.Radius;
            double totalAngle = objectArc.TotalAngle;
            test_x = objectArc.Center.X;
            test_y = objectArc.Center.Y;
            test_z = objectArc.Center.Z;
         }
         // determine type and parameters for ent1
         if (ent1.GetType() == typeof(Circle))
         {
            Circle objectCircle1 = ent1 as Circle;
            isCircle1 = true;
            test_Radius1 = objectCircle1.Radius;
            test_x1 = objectCircle1.Center.X;
            test_y1 = objectCircle1.Center.Y;
            test_z1 = objectCircle1.Center.Z;
         }
         else if (ent1.GetType() == typeof(Arc))
         {
            Arc objectArc1 = ent1 as Arc;
            startAngle1 = objectArc1.StartAngle;
            endAngle1 = objectArc1.EndAngle;
            totalAngle1 = objectArc1.TotalAngle;
            test_Length = objectArc1.Length;
            test_Radius1 = objectArc1.Radius;
            test_x1 = objectArc1.Center.X;
            test_y1 = objectArc1.Center.Y;
            test_z1 = objectArc1.Center.Z;
         }
         endPoint = new Point3d(test_x1, test_y1, test_z1);
         startPoint = new Point3d(test_x, test_y, test_z);
         //if ent has a radius or arc length below tolerance, mark for deletion AND skip inner "for J" loop
         if (test_Radius <= tolerance || (test_Length1 >= 0 && test_Length1 <= tolerance && iPos >= 0))
         {
            // check if layer is locked
            ObjectId layerId = ent.LayerId;
            // A locked layer on ent returns 1, so the caller treats the pair as distinct and goes
            // on comparing ent with later slots.
            using (LayerTableRecord pLayer = (layerId.GetObject(OpenMode.ForRead)) as LayerTableRecord)
            {
               if (pLayer.IsLocked)
               {
                  return 1;
               }
            }
            // ent is opened for write here, and EraseEntity reopens it again from its ObjectId.
            ObjectId entID = ent.ObjectId;
            ent = tr.GetObject(entID, OpenMode.ForWrite, false) as Entity;
            
            EraseEntity(ent, iPos);
            return -1;
         }
         //if ent1 has a radius or arc length below tolerance, mark for deletion AND don't process ent
         if (test_Radius1 <= tolerance || (test_Length >= 0 && test_Length <= tolerance))
         {
            EraseEntity(ent1, jPos);
            return 0;
         }
         //if both ent and ent1 are circles, with center below tolerance, and radii below tolerance, mark for deletion
         if (endPoint.DistanceTo(startPoint) <= tolerance && System.Math.Abs(test_Radius - test_Radius1) <= tolerance)
         {
            // Worked example with tolerance 0.001: centres (0,0,0) and (0,0.0005,0) with radii 5
            // and 5.0002 give a centre distance of 0.0005 and a radius gap of 0.0002, so ent1 is
            // erased.
            if (isCircle && isCircle1)
            {
               EraseEntity(ent1, jPos);
               return 0;
            }
            else if (!isCircle && !isCircle1 && System.Math.Abs(startAngle1 - startAngle) <= tol && System.Math.Abs(endAngle1 - endAngle) <= tol)
            {
               EraseEntity(ent1, jPos);
               return 0;
            } 
         }
         return 1;
      }

      /// <summary>
      /// Returns -1 when ent's layer is locked, or when ent is no longer than tol and was sent to
      /// EraseEntity. It returns 0 when ent1 was sent to EraseEntity, and 1 when both lines stay.
      /// The caller reads -1 as the end of comparisons for ent.
      /// </summary>
      private int CompareLineSegments(ref Entity ent, ref Entity ent1, int i, int j, int nSelObjects)
      {
         ObjectId layerId = ent.LayerId;
         using (LayerTableRecord pLayer = (layerId.GetObject(OpenMode.ForRead)) as LayerTableRecord)
         {
            if (pLayer.IsLocked)
            {
               return -1;
            }
         }
         ObjectId entID = ent.ObjectId;
         ent = tr.GetObject(entID, OpenMode.ForWrite, false) as Entity;

         Line lineA = ent as Line;
         Line lineB = ent1 as Line;

         if (lineA.Length <= tol)
         {
            EraseEntity(ent, i);
            return -1;
         }
         if (lineB.Length <= tol)
         {
            EraseEntity(ent1, j);
            return 0;
         }
         // Endpoints are matched in either direction, so (0,0)-(10,0) and (10,0)-(0,0) count as
         // the same line.
         if ((lineA.StartPoint.DistanceTo(lineB.StartPoint) <= tol && lineA.EndPoint.DistanceTo(lineB.EndPoint) <= tol)
            || (lineA.StartPoint.DistanceTo(lineB.EndPoint) <= tol && lineA.EndPoint.DistanceTo(lineB.StartPoint) <= tol))
         {
            EraseEntity(ent1, j);
            return 0;
         }
         return 1;
      }

      /// <summary>
      /// Returns false at the first differing property that paramsToIgnore does not flag as
      /// ignored. Every key read here must exist and hold a boxed bool, or the lookup or the cast
      /// throws. Linetype scale and thickness are compared exactly, without tol.
      /// </summary>
      public bool CompareParams(Entity ent, Entity ent1)
      {
         // compare settings
         if (!(bool)paramsToIgnore["color"])
         {
            if (ent.Color != ent1.Color)
            {
               return false;
            }
         }
         // compare layers
         if (!(bool)paramsToIgnore["layer"])
         {
            if (ent.Layer != ent1.Layer)
            {
               return false;
            }
         }
         // linetype
         if (!(bool)paramsToIgnore["linetype"])
         {
            if (ent.Linetype != ent1.Linetype)
            {
               return false;
            }
         }
         // linetype scale
         if (!(bool)paramsToIgnore["linetypescale"])
         {
            if (ent.LinetypeScale != ent1.LinetypeScale)
            {
               return false;
            }
         }
         // lineweight
         if (!(bool)paramsToIgnore["lineweight"])
         {
            if (ent.LineWeight != ent1.LineWeight)
            {
               return false;
            }
         }
         // compare thickness
         if (!(bool)paramsToIgnore["heigth"])
         {
            // Each side reads the thickness of its own type, and a type not listed here keeps 0.
            // This runs before any type check, so two entities of different types can be compared
            // here.
            double thick1 = 0, thick2 = 0;
            // thickness is compared only if both entities are of the same type.
            // this means that this parameter is compared only in an unimportant subset of comparisons
            if (ent.GetType() == typeof(Polyline))
            {
               thick1 = ((Polyline)(ent)).Thickness;
            }
            if (ent1.GetType() == typeof(Polyline))
            {
               thick2 = ((Polyline)(ent1)).Thickness;
            }
            if (ent.GetType() == typeof(Arc))
            {
               thick1 = ((Arc)(ent)).Thickness;
            }
            if (ent1.GetType() == typeof(Arc))
            {
               thick2 = ((Arc)(ent1)).Thickness;
            }
            if (ent.GetType() == typeof(Circle))
            {
               thick1 = ((Circle)(ent)).Thickness;
            }
            if (ent1.GetType() == typeof(Circle))
            {
               thick2 = ((Circle)(ent1)).Thickness;
            }
            if (ent.GetType() == typeof(DBPoint))
            {
               thick1 = ((DBPoint)(ent)).Thickness;
            }
            if (ent1.GetType() == typeof(DBPoint))
            {
               thick2 = ((DBPoint)(ent1)).Thickness;
            }
            if (ent.GetType() == typeof(Line))
            {
               thick1 = ((Line)(ent)).Thickness;
            }
            if (ent1.GetType() == typeof(Line))
            {
               thick2 = ((Line)(ent1)).Thickness;
            }
            if (thick1 != thick2)
            {
               return false;
            }
         }
         // compare transparency
         if (!(bool)paramsToIgnore["transparency"])
         {
            if (ent.Transparency != ent1.Transparency)
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Walks every ordered pair of filled slots using RunLoop's transaction. A pair must pass
      /// these filters in order: both slots accessible and not erased, bounding boxes overlapping
      /// in either direction, matching properties, and parallel plane normals. Only then, and only
      /// when j is greater than i, is a type-specific comparer chosen.
      /// </summary>
      public void OptimizeGeometry()
      {
         for (int i = 0; i < mSelObjects; i++)
         {
            if (objectInfos[i].isAccessible)
            {
               if (!objectInfos[i].isErased)
               {
                  // checking for duplicates
                  for (int j = 0; j < mSelObjects; j++)
                  {
                     if (i != j && objectInfos[j].isAccessible)
                     {
                        if (!objectInfos[j].isErased)
                        {
                           //check if objects bounding boxes intersect
                           if (objectInfos[i].IsInBBounds(objectInfos[j].minPoint, objectInfos[j].maxPoint) ||
                               objectInfos[j].IsInBBounds(objectInfos[i].minPoint, objectInfos[i].maxPoint))
                           {
                              //open entities i and j
                              Entity ent = (Entity)tr.GetObject(objectInfos[i].objID, OpenMode.ForRead, false);
                              Entity ent1 = (Entity)tr.GetObject(objectInfos[j].objID, OpenMode.ForRead, false);
                              //check if objects IDs of objects i and j are different
                              if (!(objectInfos[j].objID.Equals(objectInfos[i].objID)))
                              {
                                 if (CompareParams(ent, ent1))
                                 {
                                    // Normals are compared component by component against tol, and
                                    // a difference on any axis skips this j. An exception from
                                    // GetPlane is swallowed, so such a pair goes on to the type
                                    // comparison.
                                    if (ent.IsPlanar && ent1.IsPlanar)
                                    {
                                       try
                                       {
                                          Plane planeA = ent.GetPlane();
                                          Plane planeB = ent1.GetPlane();
                                          if (Math.Abs(planeA.Normal.X - planeB.Normal.X) > tol ||
                                              Math.Abs(planeA.Normal.Y - planeB.Normal.Y) > tol ||
                                              Math.Abs(planeA.Normal.Z - planeB.Normal.Z) > tol)
                                          {
                                             planeA.Dispose();
                                             planeB.Dispose();
                                             continue;
                                          }
                                          else
                                          {
                                             planeA.Dispose();
                                             planeB.Dispose();
                                          }
                                       }
                                       catch { }
                                    }
                                    // Together with i != j, this sends only pairs with j greater
                                    // than i to a comparer, so each unordered pair is handled
                                    // once, with ent in the earlier slot.
                                    if (j >= i)
                                    {
                                       if (ent.GetType() == typeof(DBPoint) && ent1.GetType() == typeof(DBPoint))
                                       {
                                          if (DBPointOverkill(ent, ent1, tol, ed, i, j) == 0)
                                          {
                                             // Slot j is marked erased even if EraseEntity left
                                             // the point in place, so that point is not compared
                                             // again in this run.
                                             objectInfos[j].isErased = true;
                                          }
                                       }
                                       else if ((ent.GetType() == typeof(Circle) && ent1.GetType() == typeof(Circle))
                                          || (ent.GetType() == typeof(Arc) && ent1.GetType() == typeof(Arc)))
                                       {
                                          int result = CircleOverkill(ent, ent1, tol, ed, i, j, false);
                                          // On -1, slot i is marked erased, and setting j to
                                          // mSelObjects ends the inner loop so ent takes part in
                                          // no further pairs.
                                          if (result == -1)
                                          {
                                             j = mSelObjects;
                                             objectInfos[i].isErased = true;
                                          }
                                          else if (result == 0)
                                          {
                                             objectInfos[j].isErased = true;
                                          }
                                       }
                                       else if ((ent.GetType() == typeof(Line) && ent1.GetType() == typeof(Line)) ||
                                          (ent.GetType() == typeof(Polyline) && ent1.GetType() == typeof(Polyline)))
                                       {
                                          if (ent.GetType() == typeof(Line) && ent1.GetType() == typeof(Line))
                                          {
                                             int result = CompareLineSegments(ref ent, ref ent1, i, j, mSelObjects);
                                             // Unlike the circle branch, -1 here does not mark
                                             // slot i; EraseEntity sets that only on an actual
                                             // erase. Moving j to the end still stops all
                                             // comparisons for ent.
                                             if (result == -1)
                                             {
                                                j = mSelObjects;
                                             }
                                          }
                                          else if ((ent.GetType() == typeof(Polyline) && ent1.GetType() == typeof(Polyline)))
                                          {
                                             Polyline lwa = ent as Polyline;
                                             Polyline lwb = ent1 as Polyline;
                                             // Polylines match only when they have equal vertex
                                             // counts, the same closed flag, elevations within
                                             // tol, and each vertex position and bulge within tol
                                             // at the same index. Because vertices are compared
                                             // index by index, a polyline drawn in reverse order
                                             // does not match.
                                             if (lwa.NumberOfVertices == lwb.NumberOfVertices)
                                             {
                                                bool compareResult = lwa.Closed == lwb.Closed &&
                                                    Math.Abs(lwa.Elevation - lwb.Elevation) <= tol;
                                                for (int k = 0; k < lwa.NumberOfVertices; k++)
                                                {
                                                   if (lwa.GetPoint2dAt(k).GetDistanceTo(lwb.GetPoint2dAt(k)) > tol ||
                                                       Math.Abs(lwa.GetBulgeAt(k) - lwb.GetBulgeAt(k)) > tol)
                                                   {
                                                      compareResult = false;
                                                      break;
                                                   }
                                                }
                                                if (compareResult)
                                                {
                                                   // Slot j is not marked erased here, so the erased
                                                   // polyline can still be opened in later iterations.
                                                   // EraseEntity sets objectInfos[pos].isErased itself
                                                   // when an erase happens.
                                                   EraseEntity(ent1, j);
                                                }
                                             }
                                          }
                                       }
                                    }
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// prm must supply the flags read by CompareParams and a boxed double under "tolerance". The
      /// counters and EraseAll are reset, then the selection is recorded and compared inside one
      /// transaction, the three counts are printed, and the transaction is committed. An empty
      /// selection does nothing and prints nothing.
      /// </summary>
      public void RunLoop(Dictionary<string, object> prm, HostMgd.EditorInput.PromptSelectionResult psr)
      {
         db = HostApplicationServices.WorkingDatabase;
         ed = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
         tm = db.TransactionManager;

         psResult = psr;

         paramsToIgnore = prm;
         tol = (double)paramsToIgnore["tolerance"];

         int nSelObjects = psResult.Value.Count;

         EraseAll = false;
         objectsErased = 0;
         objectsModified = 0;
         objectsOnLockedLayer = 0;

         if (nSelObjects > 0)
         {
            // tr stays in this field for OptimizeGeometry and EraseEntity to use, and no erasure
            // is permanent until Commit below.
            using (tr = tm.StartTransaction()) //Start transaction
            {
               // begin the loop
               objectInfos = new ObjectInfo[nSelObjects];
               int k = 0; //k is index of objects for processing
               foreach (HostMgd.EditorInput.SelectedObject selection in psResult.Value)
               {
                  try
                  {
                     Entity ent = (Entity)tr.GetObject(selection.ObjectId, OpenMode.ForRead);
                     objectInfos[k].isAccessible = true;
                     ent.Unhighlight();
                     // Entities of other types are not recorded and k does not advance, so the
                     // next selection entry reuses that slot.
                     if (ent.GetType() == typeof(DBPoint) || ent.GetType() == typeof(Circle) || ent.GetType() == typeof(Arc) || ent.GetType() == typeof(Line) || ent.GetType() == typeof(Polyline))
                     {
                        objectInfos[k].isErased = false;
                        objectInfos[k].isModified = false;
                        objectInfos[k].objID = selection.ObjectId;
                        objectInfos[k].hasBounds = ent.Bounds.HasValue;
                        if (objectInfos[k].hasBounds)
                        {
                           objectInfos[k].minPoint = ent.Bounds.Value.MinPoint;
                           objectInfos[k].maxPoint = ent.Bounds.Value.MaxPoint;
                        }
                        k++;
                     }
                  }
                  catch (System.Exception exception)
                  {
                     // A failed open still uses up slot k, marked inaccessible so OptimizeGeometry
                     // skips it. Its other fields keep their default values.
                     if (exception.Message.Equals(HostCsUtils.Properties.Resources.OverkillParameterLocked))
                        objectsOnLockedLayer++;
                     objectInfos[k].isAccessible = false;
                     k++;
                     continue;
                  }
               }
               // k counts both recorded and failed entries, so it can be smaller than nSelObjects.
               mSelObjects = k;
               OptimizeGeometry();
               //object killing loop - end
               ed.WriteMessage(string.Format("{0} {1}", HostCsUtils.Properties.Resources.OverkillObjectsDeleted, objectsErased));
               ed.WriteMessage(string.Format("{0} {1}", HostCsUtils.Properties.Resources.OverkillObjectsModified, objectsModified));
               ed.WriteMessage(string.Format("{0} {1}", HostCsUtils.Properties.Resources.OverkillOnLockedLayer, objectsOnLockedLayer));
               tr.Commit();
            }
            tm.Dispose();
         }
      }
   }
}
