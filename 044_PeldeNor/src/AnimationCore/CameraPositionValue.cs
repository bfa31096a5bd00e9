/*
 * Holds one camera state: eye point, target point, up vector, projection mode and either a scale
 * or an angle. All five values are set only by the constructors and exposed through read-only
 * properties, so an instance does not change after it is built. Two states are equal when the
 * points, vector and mode match exactly and the scale or angle values agree within the 3D point
 * tolerance.
 */
using Pelvira;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс предназначен для сохранения и установки значений позиции камеры
    /// </summary>
    public class CameraPositionValue : System.IEquatable<CameraPositionValue>
    {
        private Pelvira.Geometry.Point3d m_eyePnt = new Pelvira.Geometry.Point3d(0, 0, 0);
        private Pelvira.Geometry.Point3d m_targetPnt = new Pelvira.Geometry.Point3d(0, 0, 0);
        private Pelvira.Geometry.Vector3d m_upDirection = new Pelvira.Geometry.Vector3d(0, 0, 0);
        private bool m_bPerspective = false;
        private double m_rScaleOrAngle = 0;

        /// <summary>
        /// The parameterless constructor leaves every field at its initial value: points at the
        /// origin, a zero up vector, parallel projection and a scale of 0.
        /// </summary>
        public CameraPositionValue()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="eyePnt">Точка камеры</param>
        /// <param name="targetPnt">Точка цели</param>
        /// <param name="upDirection">Направление вектора вверх</param>
        /// <param name="bPerspective">true - перспективное значение камеры false - параллельная проекция</param>
        /// <param name="scaleOrAngle">Масштаб камеры для параллельного значения или угол в радианах для перспективного</param>
        public CameraPositionValue(Point3d eyePnt, Point3d targetPnt, Vector3d upDirection, bool bPerspective, double scaleOrAngle)
        {
            // The values are stored exactly as given. The up vector is not normalised and the
            // scale or angle is not range-checked.
            this.m_eyePnt = eyePnt;
            this.m_targetPnt = targetPnt;
            this.m_upDirection = upDirection;
            this.m_bPerspective = bPerspective;
            this.m_rScaleOrAngle = scaleOrAngle;
        }

        public Point3d EyePoint => m_eyePnt;
        public Point3d TargetPoint => m_targetPnt;
        public Vector3d UpDirection => m_upDirection;
        public bool Perspective => m_bPerspective;
        public double ScaleOrAngle => m_rScaleOrAngle;

        /// <summary>
        /// A null object, or one that is not a CameraPositionValue (the as cast then gives null),
        /// compares as not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return this.Equals(obj as CameraPositionValue);
        }
        public bool Equals(CameraPositionValue other)
        {
            if (other == null)
            {
                return false;
            }
            // Points and the up vector are compared with their own Equals, with no tolerance added
            // here.
            if (!(m_eyePnt.Equals(other.m_eyePnt)))
            {
                return false;
            }
            if (!(m_targetPnt.Equals(other.m_targetPnt)))
            {
                return false;
            }
            if (!(m_upDirection.Equals(other.m_upDirection)))
            {
                return false;
            }
            // A perspective camera never equals a parallel one, whatever the other values are.
            if (m_bPerspective != other.m_bPerspective)
            {
                return false;
            }
            // Only the scale or angle is compared with a tolerance: the result is false when
            // Util.FNE reports the two values as differing under Tol3d.EqualPoint.
            if (Util.FNE(m_rScaleOrAngle, other.m_rScaleOrAngle, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Adds up the five field hashes. In C#'s default unchecked context the sum wraps around on
        /// overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            return (m_eyePnt.GetHashCode() + m_targetPnt.GetHashCode()
                    + m_upDirection.GetHashCode() + m_bPerspective.GetHashCode()
                    + m_rScaleOrAngle.GetHashCode());
        }
    }
}
