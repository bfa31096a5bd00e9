/*
 * Shared constants and helpers for weld objects. It holds property name keys and property ids,
 * tolerance-based equality for numbers, points and vectors, and geometry helpers for the view
 * direction, surface normals and orthogonal bounding boxes. All comparisons use the single static
 * Tol built from dTol. GetOrthoBounds merges the orthogonal boxes of many geometries and can pass
 * the result to AdjustDirectionOfOrthoBounds, which reorders the box directions toward the world
 * axes.
 */
namespace McNet3dCmnObjects
{
    /// <summary>
    /// Вспомогательный статический класс.
    /// </summary>
    public static class WeldUtil
    {
        /// <summary>
        /// String keys naming weld properties.
        /// </summary>
        public const string WeldStandart = "Standard";
        public const string WeldTypeOfManufacture = "TypeOfManufacture";
        public const string WeldJointType = "JointType";
        public const string WeldSymbol = "Symbol";
        public const string WeldLengthType = "LengthType";
        public const string WeldCalculatedContour = "CalculatedContour";
        public const string WeldShowGrips = "ShowGrips";
        public const string WeldShowRounding = "ShowRoundedEnds";
        public const string WeldIncludeInSpecification = "IncludeInSpecification";
        public const string WeldMass = "WeldMass";
        public const string WeldLeg = "WeldLeg";
        public const string WeldLength = "WeldLength";
        public const string WeldPitch = "WeldPitch";
        public const string InterrWeldLength = "InterrWeldLength";
        public const string WeldingMethod = "WeldingMethod";
        public const string WeldNote = "Note";
        public const string WeldNoteType = "WeldNoteType";

        public const string WeldDisplayType = "WeldDisplayType";
        public const string WeldCondType = "WeldCondType";

        public const int PID_KM_WELD_LAYER = 33401;
        public const int PID_KM_WELD_COLOR = 33402;
        public const int PID_KM_WELD_LINEWEIGHT = 33403;

        #region Math methods

        // Погрешность
        public static double dTol = 1E-5;

        /// <summary>
        /// Built once when the class is initialized, so a later change to dTol does not update Tol.
        /// </summary>
        public static Pelvira.Geometry.Tolerance Tol = new Pelvira.Geometry.Tolerance(dTol, 1E-8); 

		/// <summary>
		/// Определение равно ли два числа друг дружке
		/// </summary>
		/// <param name="dbl1"></param>
		/// <param name="dbl2"></param>
		/// <returns></returns>
        public static bool Equ(double dbl1, double dbl2)
        {
            // Plain numbers use Tol's point tolerance; the bound is strict, so a difference
            // exactly equal to it counts as unequal.
            return Math.Abs(dbl1 - dbl2) < Tol.EqualPoint;
        }

		/// <summary>
		/// Определение равно ли две точки
		/// </summary>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		/// <returns></returns>
        public static bool Equ(Pelvira.Geometry.Point3d pt1, 
            Pelvira.Geometry.Point3d pt2)
        {
            // Points and vectors are compared with the same shared Tol.
            return pt1.IsEqualTo(pt2, Tol);
        }

		/// <summary>
		/// Определение равно ли два вектора
		/// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
		/// <returns></returns>
        public static bool Equ(Pelvira.Geometry.Vector3d v1, 
            Pelvira.Geometry.Vector3d v2)
        {
            return v1.IsEqualTo(v2, Tol);
        }

        #endregion

        #region Geometry methods

        /// <summary>
        /// Определить направление взгляда.
        /// </summary>
        /// <returns></returns>
        public static Pelvira.Geometry.Vector3d GetLookDir(
            Pelvira.DatabaseServices.McDbEntity refObj)
        {
            // Fallback order: if the camera target and eye differ, the camera look direction is
            // used. Otherwise the refObj's document or the active one is tried: with an active
            // view its camera direction is used, and without one the Z axis is transformed by the
            // document UCS. With no document, -Z is returned.
            Pelvira.ApplicationServices.CameraData CameraData = new Pelvira.ApplicationServices.CameraData();
            // Если команда запущена через командную строку.
            // Устанавливаем взгляд по направлению векртора камеры.
            if (!CameraData.Target.Equals(CameraData.Eye))
                return CameraData.LookDir;

            // Если команда запущена через UI
            // определяем по текущей ПСК.
            Pelvira.Geometry.Vector3d v = -Pelvira.Geometry.Vector3d.ZAxis;
            // initial direction
            Pelvira.DatabaseServices.McDocument doc = null;

            // A null refObj falls through to the active document.
            if (refObj != null)
                doc = refObj.Document;

            if (doc == null)
                doc = Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc();
            if (doc != null)
            {
                // Определить, активно ли ПВ.
                Pelvira.ApplicationServices.NativeView nv = doc.ActiveView;
                if (nv == null)
                {
                    // Если команда запущена через кнопки в меню или ...,
                    // то спросить у документа знает ли он о каком видовом экране идет речь.
                    v = Pelvira.Geometry.Vector3d.ZAxis.TransformBy(doc.UCS);
                }
                else
                {
                    // Иначе спросить у ПВ на какой пост он смотрит.
                    v = nv.Camera.LookDir;
                }
            }
            return v;
        }

        /// <summary>
        /// Получить нормаль к поверхности.
        /// </summary>
        /// <param name="pntOnSurf"></param>
        /// <param name="surfEnt"></param>
        /// <returns></returns>
        public static Pelvira.Geometry.Vector3d GetSurfNormal(
            Pelvira.Geometry.Point3d pntOnSurf,
            Pelvira.Geometry.EntityGeometry surfEnt)
        {
            // initial direction
            Pelvira.Geometry.Vector3d NormSurf = Pelvira.Geometry.Vector3d.Identity;

            // Получить поверхность.
            Pelvira.Geometry.SurfaceEnt3d surf = null;
            // Cylinder surfaces are wrapped as GeCylinder and other types go through AsSurface; if
            // neither yields a surface, the initial Vector3d.Identity is returned.
            if (surfEnt.GeometryType == Pelvira.Geometry.EntityGeometry.Type.CylinderSurf)
            {
                surf = new Pelvira.Geometry.GeCylinder(surfEnt.GetCylinderSurf());
            }
            if (surf == null)
            {
                surf = surfEnt.AsSurface();
            }
            if (surf == null) 
                return NormSurf;

            // Получить нормаль поверхности в эой точке.
            Pelvira.Geometry.Point2d param = surf.ParamOf(pntOnSurf);
            List<Pelvira.Geometry.Vector3d> derieve = null;
            
            // The surface is evaluated at the parameter of the given point, and the normal comes
            // back through the ref argument NormSurf.
            surf.EvalPoint(param, 2, ref derieve, ref NormSurf);
            return NormSurf;
        }

        /// <summary>
        /// Определить охватывающий блок заданной массы объектров.
        /// </summary>
        /// <param name="arrGeoms"></param>
        /// <param name="bAdjustDirection"></param>
        internal static Pelvira.Geometry.BoundBlock GetOrthoBounds(List<Pelvira.Geometry.EntityGeometry> arrGeoms,
            bool bAdjustDirection = false)
        {
            // Returned unchanged, apart from the optional adjustment, when arrGeoms is null.
            Pelvira.Geometry.BoundBlock bounds_lcs = new Pelvira.Geometry.BoundBlock(true);
            if (arrGeoms != null)
            {
                int iCount = arrGeoms.Count;
                Pelvira.Geometry.BoundBlock[] bndarr = new Pelvira.Geometry.BoundBlock[iCount];
                for (int i = 0; i < iCount; i++)
                {
                    bndarr[i] = arrGeoms[i].OrthoBndBlock;
                }

                // Merges the OrthoBndBlock of each geometry into one box.
                bounds_lcs = Pelvira.Geometry.BoundBlock.Merge(bndarr, true);
            }

            if (bAdjustDirection)
                AdjustDirectionOfOrthoBounds(bounds_lcs);

            return bounds_lcs;
        }

        /// <summary>
        /// Проверить ортогональный блок на правильность ориентации.
        /// </summary>
        /// <param name="bounds_lcs"></param>
        public static void AdjustDirectionOfOrthoBounds(Pelvira.Geometry.BoundBlock bounds_lcs)
        {
            // Null or invalid boxes are left untouched.
            if (bounds_lcs == null || !bounds_lcs.IsValid)
                return;

            // For each axis, a box direction not codirectional with the matching world axis is
            // replaced by whichever other direction is. Tests read the original directions, so (Y,
            // X, Z) becomes (X, Y, Z). If no direction matches, the old one stays.
            Pelvira.Geometry.Vector3d Direction1 = bounds_lcs.Direction1;
            Pelvira.Geometry.Vector3d Direction2 = bounds_lcs.Direction2;
            Pelvira.Geometry.Vector3d Direction3 = bounds_lcs.Direction3;

            if (!bounds_lcs.Direction1.IsCodirectionalTo(Pelvira.Geometry.Vector3d.XAxis, Tol))
            {
                if (bounds_lcs.Direction2.IsCodirectionalTo(Pelvira.Geometry.Vector3d.XAxis, Tol))
                    Direction1 = bounds_lcs.Direction2;
                else if (bounds_lcs.Direction3.IsCodirectionalTo(Pelvira.Geometry.Vector3d.XAxis, Tol))
                    Direction1 = bounds_lcs.Direction3;
            }

            if (!bounds_lcs.Direction2.IsCodirectionalTo(Pelvira.Geometry.Vector3d.YAxis, Tol))
            {
                if (bounds_lcs.Direction1.IsCodirectionalTo(Pelvira.Geometry.Vector3d.YAxis, Tol))
                    Direction2 = bounds_lcs.Direction1;
                else if (bounds_lcs.Direction3.IsCodirectionalTo(Pelvira.Geometry.Vector3d.YAxis, Tol))
                    Direction2 = bounds_lcs.Direction3;
            }

            if (!bounds_lcs.Direction3.IsCodirectionalTo(Pelvira.Geometry.Vector3d.ZAxis, Tol))
            {
                if (bounds_lcs.Direction1.IsCodirectionalTo(Pelvira.Geometry.Vector3d.ZAxis, Tol))
                    Direction3 = bounds_lcs.Direction1;
                else if (bounds_lcs.Direction2.IsCodirectionalTo(Pelvira.Geometry.Vector3d.ZAxis, Tol))
                    Direction3 = bounds_lcs.Direction2;
            }

            // All three directions are written back together, after every test has used the
            // original values.
            bounds_lcs.SetDirections(Direction1, Direction2, Direction3);
        }

        #endregion

    }
}
