/*
 * Runs extrusion regression tests inside the CAD host and provides helpers that check the
 * resulting 3D solids. Each test builds a profile curve as a DbGeometry in the active sheet and
 * snapshots the existing solid ids. It then runs the "extrude" command through
 * McContext.TestExecuteCommand, diffs the solid ids to find what the command created, and compares
 * each new solid with a reference solid fetched by handle. The _3DSELECTIONMODE system variable is
 * saved, set to 0 for the run and then restored, and every test reports its outcome through
 * Common.SetTestResult. Other helpers compare solids by rounded volume and by bounding boxes taken
 * from the system, from edge sample points or from per-edge projected boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.Mc3D;
using Pelvira.ExchangeServices;
using Pelvira.ExchangeServices.Ifc;

namespace Action3D
{
    partial class Acad3dModeling
    {
        /// <summary>Создать графический объект по геометрии и добавить его в документ</summary>
        private DbGeometry CreateGeomObject(EntityGeometry geom)
        {
            // Wraps the geometry in a new DbGeometry and adds its entity to the document so it
            // gets an ID; the tests put that ID into the extrude command string, so the add must
            // happen before the string is built.
            DbGeometry geomDb = new DbGeometry() { Geometry = geom };
            McObjectManager.Add2Document(geomDb.DbEntity);
            return geomDb;
        }
        /// <summary>Найти идентификаторы графических объектов</summary>
        private List<McObjectId> GetGeomIds()
        {
            // Collects every DbGeometry in the active sheet; GetAddedGeomIds diffs this list
            // against an earlier snapshot.
            ObjectFilter fil = new ObjectFilter();
            fil.AddType(Pelvira.DatabaseServices.StandardObjects.DbGeometry.TypeID);
            fil.AddDoc(McDocumentsManager.GetActiveSheet());
            return fil.GetObjects();
        }
        /// <summary>Get the IDs of 3d solids</summary>
        public static List<McObjectId> Get3dSolidsIds()
        {
            // Both regular and alien solid types are gathered, so the before/after diff in the
            // tests counts either kind as a new result.
            Pelvira.DatabaseServices.ObjectFilter fil = new Pelvira.DatabaseServices.ObjectFilter();
            fil.AddType(Pelvira.Mc3D.Mc3dSolid.TypeID);
            fil.AddType(Mc3dAlienSolid.TypeID);
            fil.AddDoc(McDocumentsManager.GetActiveSheet());
            fil.SysFlags = 1024;
            return fil.GetObjects();
        }
        /// <summary>Найти добавленные идентификаторы графических объектов </summary>
        private List<McObjectId> GetAddedGeomIds(List<McObjectId> idsBefore)
        {
            // The earlier ids go into a HashSet so each lookup is constant time; the result keeps
            // the order of the current list and holds only ids absent from the snapshot. Example:
            // before {A,B} and after {A,B,C} give {C}; an empty snapshot returns the whole current
            // list.
            var before = new HashSet<McObjectId>(idsBefore);
            List<McObjectId> after = GetGeomIds();
            var added = new List<McObjectId>();
            foreach (var id in after)
                if (!before.Contains(id))
                    added.Add(id);
            return added;
        }
        /// <summary>Найти идентификаторы добавленных 3d тел</summary>
        public static List<McObjectId> GetAdded3dSolidsIds(List<McObjectId> idsBefore)
        {
            // Same set difference as GetAddedGeomIds but over solid ids; the tests call
            // Get3dSolidsIds right before a command and this right after, so only solids the
            // command produced come back.
            var before = new HashSet<McObjectId>(idsBefore);
            List<McObjectId> after = Get3dSolidsIds();
            var added = new List<McObjectId>();
            foreach (var id in after)
                if (!before.Contains(id))
                    added.Add(id);
            return added;
        }
        /// <summary>Проверить равенство объема и BoundBox 3d тела заданным</summary>
        bool CheckVolAndBoxForSolid(McObjectId idSol, double vol, Point3d minBoxPt, Point3d maxBoxPt)
        {
            // Returns false rather than throwing when the id does not resolve to an Mc3dSolid.
            Mc3dSolid sol = idSol.GetObjectOfType<Mc3dSolid>();
            if (sol == null)
                return false;
            //проверить Volume
            double VolIdSol = Math.Round(sol.Volume);
            double volRound = Math.Round(vol);
            // Volumes are compared after rounding to whole units, so 1000.4 and 999.6 both become
            // 1000 and pass, while 1000.4 and 1000.6 become 1000 and 1001 and fail.
            if (VolIdSol != volRound)
                return false;
            //проверить BoundBox
            BoundBlock solidBox = sol.DbEntity.BoundingBox;

            // An absent or invalid box fails the check before its corner points are read.
            if (solidBox == null || !solidBox.IsValid)
                return false;
            // Index 0 is used as the minimum corner and index 1 as the maximum; each must equal
            // the expected corner within the class tolerance Tol.
            Point3d[] pts = solidBox.GetMinMaxPoints();

            if (!minBoxPt.IsEqualTo(pts[0], Tol))
                return false;
            if (!maxBoxPt.IsEqualTo(pts[1], Tol))
                return false;
            return true;
        }
        /// <summary>
        /// Like CheckVolAndBoxForSolid, but it checks only the box dimensions, so a solid of the
        /// right size passes wherever it sits in space.
        /// </summary>
        bool CheckVolAndBoxSizeForSolid(McObjectId idSol, double vol, double LX, double LY, double LZ, double dTol)
        {
            Mc3dSolid sol = idSol.GetObjectOfType<Mc3dSolid>();
            if (sol == null)
                return false;
            //проверить Volume
            double VolIdSol = Math.Round(sol.Volume);
            double volRound = Math.Round(vol);
            if (VolIdSol != volRound)
                return false;
            //проверить BoundBox
            BoundBlock solidBox = sol.DbEntity.BoundingBox;

            if (solidBox == null || !solidBox.IsValid)
                return false;
            Point3d[] pts = solidBox.GetMinMaxPoints();
            // Размеры тела
            double SizeX = pts[1].X - pts[0].X;
            double SizeY = pts[1].Y - pts[0].Y;
            double SizeZ = pts[1].Z - pts[0].Z;
            // Each extent is max minus min, e.g. corners (10,20,0) and (310,220,50) give 300, 200
            // and 50; all three must match LX, LY and LZ within dTol through Util.FEQ, and any
            // single mismatch fails.
            if (!Util.FEQ(SizeX, LX, dTol) || !Util.FEQ(SizeY, LY, dTol) || !Util.FEQ(SizeZ, LZ, dTol))
                return false;
            return true;
        }
        /// <summary>Тестирование операции Выдавливания вдоль куртевого линейного профиля до плоскости</summary>
        /// <remarks> Создается прямоугольный контур от точки 12291.2769 и выдавливается до объекта 12291.4370,
        /// результат сравнивается с телом 12291.4073.</remarks>
        [CommandMethod("test_Extrude1", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude1()
        {
            //запись системной переменной
            // _3DSELECTIONMODE зависит от нее не найти явно Solid
            Object oldVar = McNativeGate.GetSystemVariable(SystemVariable._3DSELECTIONMODE);
            //изменить значение _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, 0);
            //Тестирование операции
            bool res = false;
            // Any exception from fetching the handles, building the contour or running the command
            // lands in the catch and becomes a failed result, so the system variable below is
            // still restored.
            try
            {
                // Construct input.
                int nLength = 300, nWidth = 200;
                // The profile's start corner is taken from the point object with handle 2769.
                Point3d pt = McObjectId.FromHandle(2769).GetObjectOfType<DbPoint>().Position;
                // Five points close the rectangle by repeating the first: for pt (0,0,0) the
                // corners are (0,0,0), (300,0,0), (300,200,0), (0,200,0) and back to (0,0,0).
                Point3d[] pts = new Point3d[]{pt,
                    new Point3d(pt.X + nLength, pt.Y, pt.Z),
                    new Point3d(pt.X + nLength, pt.Y + nWidth, pt.Z),
                    new Point3d(pt.X, pt.Y + nWidth, pt.Z), pt};
                var polyLine3d = new Polyline3d(pts);
                DbGeometry geomSol = CreateGeomObject(polyLine3d);
                // The object with handle 4370 is passed to the command as the obj= argument.
                DbGeometry geomToSet = McObjectId.FromHandle(4370).GetObjectOfType<DbGeometry>(); // точка 3d назначения

                // The snapshot is taken after the contour exists but before the command, so the
                // later diff sees only solids the command created.
                List<McObjectId> before = Get3dSolidsIds();

                // The arguments are space-separated key=value pairs: the profile id in objset,
                // cmdid=3, and the target id in obj.
                var commandLocal = "objset=" + geomSol.ID.ToString() + " cmdid=3" +
                     " obj=" + geomToSet.ID.ToString() as string;
                McContext.TestExecuteCommand("extrude", commandLocal);

                List<McObjectId> after = GetAdded3dSolidsIds(before);

                McObjectId idSol = McObjectId.FromHandle(4073); //3d solid на 3d виде, требуемый результат
                // res stays false unless exactly one new solid appears; zero or several results
                // fail without any comparison.
                if (after.Count == 1)
                {
                    res = Service.Compare3dEntities(idSol, after[0], Tol);
                    // SetColor receives the comparison outcome together with the new solid.
                    SetColor(res, after[0]);
                }
            }
            catch
            {
                res = false;
            }
            // восстановление системной переменной _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, oldVar);

            // Called on failure as well, so every run records an outcome.
            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Тестирование операции Выдавливания вдоль куртевого линейного профиля до плоскости</summary>
        /// <remarks> Создаются два прямоугольных контура от точки 12291.2770 и выдавливаются до объекта 12291.4370,
        /// результаты сравниваются с телами 12291.4445 и 12291.4482.</remarks>
        [CommandMethod("test_Extrude2", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude2()
        {
            //запись системной переменной
            // _3DSELECTIONMODE зависит от нее не найти явно Solid
            Object oldVar = McNativeGate.GetSystemVariable(SystemVariable._3DSELECTIONMODE);
            //изменить значение _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, 0);
            //Тестирование операции
            bool res = true;
            try
            {
                // Construct input.
                int nLength = 300, nWidth = 200;
                Point3d pt = McObjectId.FromHandle(2770).GetObjectOfType<DbPoint>().Position;
                Point3d[] pts = new Point3d[]{pt,
                    new Point3d(pt.X + nLength, pt.Y, pt.Z),
                    new Point3d(pt.X + nLength, pt.Y + nWidth, pt.Z),
                    new Point3d(pt.X, pt.Y + nWidth, pt.Z), pt};
                var polyLine3d = new Polyline3d(pts);
                DbGeometry geomSol1 = CreateGeomObject(polyLine3d);

                // The second profile is a clone of the first entity, cast back to DbGeometry and
                // added to the document as a separate object.
                DbGeometry geomSol2 = (geomSol1.DbEntity.Clone() as McDbEntity).Entity.Cast<DbGeometry>();
                McObjectManager.Add2Document(geomSol2.DbEntity);
                // The copy moves nWidth*2 = 400 along X; the rectangles are 300 long, so the first
                // spans X 0..300 and the copy 400..700 relative to pt, leaving a 100 gap.
                geomSol2.DbEntity.Transform(Matrix3d.Displacement(new Vector3d(nWidth * 2, 0, 0)));
                geomSol2.DbEntity.Update();

                DbGeometry geomToSet = McObjectId.FromHandle(4370).GetObjectOfType<DbGeometry>(); // точка 3d назначения

                List<McObjectId> before = Get3dSolidsIds();

                // Both profile ids go into objset separated by a comma, so one command run
                // extrudes both.
                var commandLocal = "objset=" + geomSol1.ID.ToString() + "," + geomSol2.ID.ToString() + " cmdid=3" +
                     " obj=" + geomToSet.ID.ToString();
                McContext.TestExecuteCommand("extrude", commandLocal);

                List<McObjectId> after = GetAdded3dSolidsIds(before);

                // res starts as the count check, so a wrong number of new solids fails even though
                // no comparison runs.
                res = after.Count == 2;
                if (after.Count == 2)
                {
                    McObjectId idSol = McObjectId.FromHandle(4445);
                    // Results are paired by position, after[0] with handle 4445 and after[1] with
                    // 4482. Each comparison is ANDed with the running result, so the first
                    // SetColor gets the count check plus its own comparison, and the second gets
                    // the combined outcome of both.
                    res = Service.Compare3dEntities(idSol, after[0], Tol) && res;
                    SetColor(res, after[0]);

                    idSol = McObjectId.FromHandle(4482);
                    res = Service.Compare3dEntities(idSol, after[1], Tol) && res;
                    SetColor(res, after[1]);
                }
            }
            catch
            {
                res = false;
            }
            // восстановление системной переменной _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, oldVar);

            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Тестирование операции Выдавливания вдоль куртевой линии до точки</summary>
        /// <remarks> Создается эллиптическая дуга в точке 12291.2771 и выдавливается до объекта 12291.4370,
        /// результат сравнивается с телом 12291.4134 со смещением от точки 12291.1551.</remarks>
        [CommandMethod("test_Extrude3", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude3()
        {
            //запись системной переменной
            // _3DSELECTIONMODE зависит от нее не найти явно Solid
            Object oldVar = McNativeGate.GetSystemVariable(SystemVariable._3DSELECTIONMODE);
            //изменить значение _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, 0);
            //Тестирование операции
            bool res = true;
            try
            {
                // Construct input.
                Point3d pt = McObjectId.FromHandle(2771).GetObjectOfType<DbPoint>().Position;
                // The profile is an elliptic arc built from pt, the Y and X axis vectors and the
                // values 200 and 100.
                var circArc3d = new EllipArc3d(pt, Vector3d.YAxis, Vector3d.XAxis, 200, 100);
                DbGeometry geomSol = CreateGeomObject(circArc3d);

                DbGeometry geomToSet = McObjectId.FromHandle(4370).GetObjectOfType<DbGeometry>();  // точка назначения

                List<McObjectId> before = Get3dSolidsIds();

                var commandLocal = "objset=" + geomSol.ID.ToString() + " cmdid=3" +
                     " obj=" + geomToSet.ID.ToString();
                McContext.TestExecuteCommand("extrude", commandLocal);

                List<McObjectId> after = GetAdded3dSolidsIds(before);

                res = after.Count == 1;
                if (after.Count == 1)
                {
                    // The reference solid sits elsewhere in the drawing, so a displacement from pt
                    // to the point with handle 1551 goes to the matrix overload of
                    // Compare3dEntities; for pt (0,0,0) and that point at (1000,0,0) the
                    // displacement is (1000,0,0).
                    Matrix3d m = Matrix3d.Displacement(McObjectId.FromHandle(1551).GetObjectOfType<DbPoint>().Position - pt);
                    McObjectId idSol = McObjectId.FromHandle(4134);
                    res = Service.Compare3dEntities(idSol, after[0], m, Tol);
                    SetColor(res, after[0]);
                }
            }
            catch
            {
                res = false;
            }
            // восстановление системной переменной _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, oldVar);

            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Тестирование операции Выдавливания вдоль куртевой линии до точки</summary>
        /// <remarks> Создаются две окружности от точки 12291.2772 и выдавливаются до объекта 12291.4370,
        /// результаты сравниваются с телами 12291.4175 и 12291.4176.</remarks>
        [CommandMethod("test_Extrude4", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude4()
        {
            //запись системной переменной
            // _3DSELECTIONMODE зависит от нее не найти явно Solid
            Object oldVar = McNativeGate.GetSystemVariable(SystemVariable._3DSELECTIONMODE);
            //изменить значение _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, 0);
            //Тестирование операции
            bool res = true;
            try
            {
                // Construct input.
                Point3d pt = McObjectId.FromHandle(2772).GetObjectOfType<DbPoint>().Position;
                // A circle of radius 150 around pt with its normal along Z.
                var circArc3d = new CircArc3d(pt, Vector3d.ZAxis, 150);
                DbGeometry geomSol1 = CreateGeomObject(circArc3d);
                DbGeometry geomToSet = McObjectId.FromHandle(4370).GetObjectOfType<DbGeometry>();  // точка назначения
                DbGeometry geomSol2 = (geomSol1.DbEntity.Clone() as McDbEntity).Entity.Cast<DbGeometry>();
                McObjectManager.Add2Document(geomSol2.DbEntity);
                // The copy moves 400 along X; with both radii 150 the circles are 100 apart, so
                // the two extrusions stay separate.
                geomSol2.DbEntity.Transform(Matrix3d.Displacement(new Vector3d(400, 0, 0)));
                geomSol2.DbEntity.Update();

                List<McObjectId> before = Get3dSolidsIds();
                // As in the rectangle pair test, both ids share one objset so a single run
                // produces two solids.
                var commandLocal = "objset=" + geomSol1.ID.ToString() + "," + geomSol2.ID.ToString() + " cmdid=3" +
                     " obj=" + geomToSet.ID.ToString();
                McContext.TestExecuteCommand("extrude", commandLocal);

                List<McObjectId> after = GetAdded3dSolidsIds(before);

                res = after.Count == 2;
                if (after.Count == 2)
                {
                    McObjectId idSol;
                    idSol = McObjectId.FromHandle(4175);
                    // Paired by position, after[0] with 4175 and after[1] with 4176, with the same
                    // running AND as the other two-solid test.
                    res = Service.Compare3dEntities(idSol, after[0], Tol) && res;
                    SetColor(res, after[0]);

                    idSol = McObjectId.FromHandle(4176);
                    res = Service.Compare3dEntities(idSol, after[1], Tol) && res;
                    SetColor(res, after[1]);
                }
            }
            catch
            {
                res = false;
            }
            // восстановление системной переменной _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, oldVar);

            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Тестирование операции Выдавливания вдоль куртевой линии до точки</summary>
        /// <remarks> Создается окружность в точке 12291.2773 и выдавливается до объекта 12291.4370,
        /// результат сравнивается с телом 12291.4199.</remarks>
        [CommandMethod("test_Extrude5", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude5()
        {
            //запись системной переменной
            // _3DSELECTIONMODE зависит от нее не найти явно Solid
            Object oldVar = McNativeGate.GetSystemVariable(SystemVariable._3DSELECTIONMODE);
            //изменить значение _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, 0);
            //Тестирование операции
            bool res = false;
            try
            {
                // Construct input.
                Point3d pt = McObjectId.FromHandle(2773).GetObjectOfType<DbPoint>().Position;
                var circArc3d = new CircArc3d(pt, Vector3d.ZAxis, 150);
                DbGeometry geomSol = CreateGeomObject(circArc3d);
                DbGeometry geomToSet = McObjectId.FromHandle(4370).GetObjectOfType<DbGeometry>(); // точка назначения

                List<McObjectId> before = Get3dSolidsIds();

                var commandLocal = "objset=" + geomSol.ID.ToString() + " cmdid=3" +
                     " obj=" + geomToSet.ID.ToString();
                McContext.TestExecuteCommand("extrude", commandLocal);

                List<McObjectId> after = GetAdded3dSolidsIds(before);

                // res starts false here, so only a single new solid can make it true.
                if (after.Count == 1)
                {
                    McObjectId idSol = McObjectId.FromHandle(4199);
                    res = Service.Compare3dEntities(idSol, after[0], Tol);
                    SetColor(res, after[0]);
                }
            }
            catch
            {
                res = false;
            }
            // восстановление системной переменной _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, oldVar);

            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Тестирование операции Выдавливания вдоль куртевой линии до точки</summary>
        /// <remarks> Создается замкнутый сплайн от точки 12291.2774 и выдавливается до объекта 12291.4370,
        /// результат сравнивается с телом 12291.4222.</remarks>
        [CommandMethod("test_Extrude6", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude6()
        {
            //запись системной переменной
            // _3DSELECTIONMODE зависит от нее не найти явно Solid
            Object oldVar = McNativeGate.GetSystemVariable(SystemVariable._3DSELECTIONMODE);
            //изменить значение _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, 0);
            //Тестирование операции
            bool res = false;
            try
            {
                // Construct input.
                Point3d pt = McObjectId.FromHandle(2774).GetObjectOfType<DbPoint>().Position;
                // A NURBS curve through pt, pt+(50,50) and pt+(100,0), constructed with the Y axis
                // and its negation as the two vector arguments.
                var spline3d = new NurbCurve3d(new List<Point3d>() { pt, new Point3d(pt.X + 50, pt.Y + 50, pt.Z), new Point3d(pt.X + 100, pt.Y, pt.Z) },
                    Vector3d.YAxis, -Vector3d.YAxis);
                spline3d.MakeClosed(); // Это печатется линия без обрыва
                // MakeClosed runs before the object is created, so the DbGeometry already holds
                // the closed curve.
                DbGeometry geomSol = CreateGeomObject(spline3d);
                DbGeometry geomToSet = McObjectId.FromHandle(4370).GetObjectOfType<DbGeometry>(); // точка назначения

                List<McObjectId> before = Get3dSolidsIds();

                var commandLocal = "objset=" + geomSol.ID.ToString() + " cmdid=3" +
                     " obj=" + geomToSet.ID.ToString();
                McContext.TestExecuteCommand("extrude", commandLocal);

                List<McObjectId> after = GetAdded3dSolidsIds(before);

                if (after.Count == 1)
                {
                    McObjectId idSol = McObjectId.FromHandle(4222);
                    res = Service.Compare3dEntities(idSol, after[0], Tol);
                    SetColor(res, after[0]);
                }
            }
            catch
            {
                res = false;
            }
            // восстановление системной переменной _3DSELECTIONMODE
            McNativeGate.SetSystemVariable(SystemVariable._3DSELECTIONMODE, oldVar);

            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Тестирование операций Выдавливания вдоль криволинейного профиля до плоскости и до точки</summary>
        [CommandMethod("test_Extrude_1_6", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public bool test_a3dm_Extrude1_6()
        {
            bool res = true;
            // Each test is called before the &&, so every one runs even after an earlier failure;
            // with res first, short-circuiting would skip the remaining tests once res became
            // false.
            res = test_a3dm_Extrude1() && res;
            res = test_a3dm_Extrude2() && res;
            res = test_a3dm_Extrude3() && res;
            res = test_a3dm_Extrude4() && res;
            res = test_a3dm_Extrude5() && res;
            res = test_a3dm_Extrude6() && res;
            // Each test has already recorded its own result; this records the combined one.
            Common.SetTestResult(res);     // запись результата в таблицу
            return res;
        }
        /// <summary>Метод определяет габаритный бокс кривой</summary>
        /// <remarks>Перебираются все грани куба,
        /// вычисляются проекции кривой на плоскости,
        /// ко всем проекциям применятся метод получения габаритного бокса со сдвигом базовой точки,
        /// в результате получается параллелепипед полностью содержащий точки кривой</remarks>
        private BoundBlock getCurveExactBoundBox(Curve3d curve)
        {
            // Проверка наличия объекта
            if (curve == null)
                return new BoundBlock();
            // Определение ортоганального бокса
            BoundBlock orb = curve.OrthoBoundBlock();
            // Формирование набора точек для определения итогового бокса
            List<Point3d> pnts = new List<Point3d>();
            // Формирование набора плоскостей для генерации проекций
            List<Plane3d> planes = new List<Plane3d>();
            // Six planes are built from the curve's oriented box: each pair takes one box
            // direction as its normal, one plane through the base point and one through base point
            // plus that direction.
            planes.Add(new Plane3d(orb.BasePoint, orb.Direction1));
            planes.Add(new Plane3d(orb.BasePoint + orb.Direction1, orb.Direction1));
            planes.Add(new Plane3d(orb.BasePoint, orb.Direction2));
            planes.Add(new Plane3d(orb.BasePoint + orb.Direction2, orb.Direction2));
            planes.Add(new Plane3d(orb.BasePoint, orb.Direction3));
            planes.Add(new Plane3d(orb.BasePoint + orb.Direction3, orb.Direction3));
            // Перебираем плоскости и вычисляем проекции
            foreach (Plane3d plane in planes)
            {
                // pln passes through the same point, but its normal is perpendicular to the face
                // normal, so pln stands at right angles to the face plane.
                Plane3d pln = new Plane3d(plane.PointOnPlane, plane.Normal.GetPerpendicularVector());
                // Projecting onto pln can collapse the curve to a single point, which is kept as
                // it is, or give a curve; any other result type is skipped.
                var res = curve.OrthoProject(pln, Service.Tol3d);
                if (res is Position3d)
                {
                    Position3d pos = res as Position3d;
                    pnts.Add(pos.Pnt3d);
                }
                else if (res is Curve3d)
                {
                    Curve3d crv = res as Curve3d;
                    // определяем ближайшую к линии точку проекции
                    Line3d line = new Line3d(plane.PointOnPlane, plane.Normal.CrossProduct(pln.Normal));
                    double param = 0;
                    Point3d pS = crv.ClosestPointTo(line, ref param);
                    // добавляем ее координаты, в качестве экстремального значения
                    pnts.Add(pS);
                }
                else
                    continue;
            }
            // Осуществляем слияние
            return BoundBlock.Merge(pnts.ToArray(), true);
        }
        /// <summary>Метод возвращает габаритный бокс тела по Br-представлению</summary>
        private BoundBlock getBoundBoxByBrep(Mc3dSolid sol, bool bUseApproxPointsOnEdges)
        {
            // An empty BoundBlock is returned when the solid has no body or no edge list.
            BoundBlock res = new BoundBlock();
            // Получение тела по бр-представлениию
            SolidBody body = sol.GetSolidBody();
            if (body == null)
            {
                return res;
            }
            // Получение всех ребер тела
            long[] edgesIds = body.GetEdges();
            // Проверка наличия ребер
            if (edgesIds == null)
            {
                return res;
            }
            List<BoundBlock> edgesBoxes = new List<BoundBlock>();
            List<Point3d> pVertices = new List<Point3d>();
            // Edges whose geometry is missing or is not a curve are skipped, so a solid with only
            // such edges merges an empty list.
            for (int i = 0; i < edgesIds.Length; i++)
            {
                EntityGeometry geom = body.GetSubentGeometry(edgesIds[i]);
                if (geom == null)
                {
                    continue;
                }
                Curve3d edge = geom.AsCurve();
                if (edge == null)
                {
                    continue;
                }
                if (bUseApproxPointsOnEdges)
                {
                    // In approximate mode a straight edge adds only its two endpoints, which bound
                    // it fully, while any other edge adds 10 sample points, so a curved edge's
                    // bulge between samples can fall outside the result.
                    if (edge.Type == GeEntityId.geLineSeg3d)
                    {
                        LineSeg3d line = (edge as LineSeg3d);
                        pVertices.Add(line.StartPoint);
                        pVertices.Add(line.EndPoint);
                    }
                    else
                    {
                        List<Point3d> pts = null;
                        edge.GetSamplePoints(10, ref pts);
                        pVertices.AddRange(pts);
                    }
                }
                else
                {
                    // In exact mode each edge gets its own projected box from
                    // getCurveExactBoundBox, and invalid boxes are dropped.
                    BoundBlock localres = getCurveExactBoundBox(edge);
                    if (localres == null || !localres.IsValid)
                    {
                        continue;
                    }
                    edgesBoxes.Add(localres);
                }
            }
            // The result is merged from points or from boxes, depending on the mode.
            if (bUseApproxPointsOnEdges)
            {
                res = BoundBlock.Merge(pVertices.ToArray(), true);
            }
            else
            {
                res = BoundBlock.Merge(edgesBoxes.ToArray(), true);
            }
            return res;
        }
        /// <summary>Проверка тел:сравнение объемов и габаритных боксов</summary>
        bool CheckSolidsAreTheSame(McObjectId idBuiltSol, long hContour, long hTemplateSol, long hTemplateContour )
        {
            // Tries the edge-based comparison first and falls back to the system bounding boxes
            // only when it returns false; || stops at the first success.
            return CheckSolidsAreTheSame(idBuiltSol, hContour, hTemplateSol, hTemplateContour, Acad3dModeling.SolidsBoundType.FromEdges)
                || CheckSolidsAreTheSame(idBuiltSol, hContour, hTemplateSol, hTemplateContour,Acad3dModeling.SolidsBoundType.FromSystem);
        }
        /// <summary>
        /// Compares a built solid with a template solid. Rounded volumes must match first, then the
        /// box sizes from the chosen source, and then, when both contour handles are nonzero, the
        /// sizes of each solid's box merged with its contour's box.
        /// </summary>
        bool CheckSolidsAreTheSame(McObjectId idBuiltSol, long hContour, long hTemplateSol, long hTemplateContour, Acad3dModeling.SolidsBoundType BoundSourceType)
        {
            // Box sizes may differ by up to this value, as judged by Util.FEQ.
            double dTol = 0.01;

            Mc3dSolid BuiltSol = idBuiltSol.GetObjectOfType<Mc3dSolid>();
            // The template solid and both contours are looked up by handle in the built solid's
            // document; the method expects idBuiltSol and hTemplateSol both to resolve to
            // Mc3dSolid.
            McObjectId docId = ((McDbObject)BuiltSol.DbEntity).DocumentID;
            Mc3dSolid tempSol = (McObjectId.FromHandle(hTemplateSol,docId)).GetObjectOfType<Mc3dSolid>();

            // Uses the same whole-unit volume rounding as CheckVolAndBoxForSolid.
            double BuiltVolume = Math.Round(BuiltSol.Volume);
            double tempVolume = Math.Round(tempSol.Volume);
            if (BuiltVolume != tempVolume)
                return false;
            // проверить BoundBox
            BoundBlock BuiltSolidBox = null;
            BoundBlock tempSolidBox = null;

            // bExit becomes true only when the sampled edge boxes already agree, and that skips
            // the system-box check.
            bool bExit = false;
            if (BoundSourceType == Acad3dModeling.SolidsBoundType.FromEdges || BoundSourceType == Acad3dModeling.SolidsBoundType.Auto)
            {
                // The sampled-point boxes are tried first; with FromEdges, a mismatch gets a
                // second check with the per-edge projected boxes, and only a mismatch there fails.
                BuiltSolidBox = getBoundBoxByBrep(BuiltSol, true);
                tempSolidBox = getBoundBoxByBrep(tempSol, true);
                if (!Util.FEQ(BuiltSolidBox.SizeByX, tempSolidBox.SizeByX, dTol) 
                    || !Util.FEQ(BuiltSolidBox.SizeByY, tempSolidBox.SizeByY, dTol) 
                    || !Util.FEQ(BuiltSolidBox.SizeByZ, tempSolidBox.SizeByZ, dTol))
                {
                    // With Auto, a mismatch of the sampled boxes is not rechecked with exact
                    // boxes; bExit stays false, so the system boxes decide.
                    if (BoundSourceType == Acad3dModeling.SolidsBoundType.FromEdges)
                    {
                        BuiltSolidBox = getBoundBoxByBrep(BuiltSol, false);
                        tempSolidBox = getBoundBoxByBrep(tempSol, false);
                        if(!Util.FEQ(BuiltSolidBox.SizeByX, tempSolidBox.SizeByX, dTol)
                            || !Util.FEQ(BuiltSolidBox.SizeByY, tempSolidBox.SizeByY, dTol)
                            || !Util.FEQ(BuiltSolidBox.SizeByZ, tempSolidBox.SizeByZ, dTol))
                        {
                            return false;
                        }

                    }
                } else { bExit = true; }
            }
            if(!bExit){
                // Reached with FromSystem, or with Auto after the sampled boxes disagreed; with
                // FromEdges this block is skipped even when the exact boxes were needed.
                if (BoundSourceType == Acad3dModeling.SolidsBoundType.FromSystem || BoundSourceType == Acad3dModeling.SolidsBoundType.Auto)
                {
                    BuiltSolidBox = BuiltSol.DbEntity.BoundingBox;
                    tempSolidBox = tempSol.DbEntity.BoundingBox;

                    if (!Util.FEQ(BuiltSolidBox.SizeByX, tempSolidBox.SizeByX, dTol)
                        || !Util.FEQ(BuiltSolidBox.SizeByY, tempSolidBox.SizeByY, dTol)
                        || !Util.FEQ(BuiltSolidBox.SizeByZ, tempSolidBox.SizeByZ, dTol))
                    {
                        return false;
                    }
                }
            }
            // The combined box uses whichever solid boxes were last computed above, so the contour
            // check depends on the path taken; a zero handle on either side skips it.
            if (hTemplateContour != 0 && hContour != 0)
            {
                DbGeometry BuiltContour = (McObjectId.FromHandle(hContour, docId)).GetObjectOfType<DbGeometry>();
                DbGeometry tempContour = (McObjectId.FromHandle(hTemplateContour, docId)).GetObjectOfType<DbGeometry>();

                BoundBlock BuiltContourBox = BuiltContour.Geometry.BndBlock;
                BoundBlock tempContourBox = tempContour.Geometry.BndBlock;

                // Merging each solid box with its contour box compares the overall extent of solid
                // plus profile, which also reflects where the solid sits relative to its contour.
                BoundBlock BuiltCommonBox = BoundBlock.Merge(new[] { BuiltSolidBox, BuiltContourBox }, true);
                BoundBlock tempCommonBox = BoundBlock.Merge(new[] { tempSolidBox, tempContourBox }, true);

                if (!Util.FEQ(tempCommonBox.SizeByX, BuiltCommonBox.SizeByX, dTol)
                    || !Util.FEQ(tempCommonBox.SizeByY, BuiltCommonBox.SizeByY, dTol)
                    || !Util.FEQ(tempCommonBox.SizeByZ, BuiltCommonBox.SizeByZ, dTol))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
