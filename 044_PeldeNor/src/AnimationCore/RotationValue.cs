/*
 * Holds a rotation as an axis line in object coordinates, an angle and the object's transform
 * matrix without the rotation. It is serialized as a version-1 block containing the axis, the
 * angle and then the matrix, and read restores them in the same order after resetting every field.
 * Equality uses the axis and the angle, the latter within a tolerance, and the hash adds their
 * hashes.
 */
using System;

using Pelvira;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс хранения значения поворота.
    /// </summary>
    public class RotationValue : IEquatable<RotationValue>
    {
		/// <summary>
		/// Leaves the default axis and a zero angle, so NoRotate is true for values built this way.
		/// </summary>
		public RotationValue(Matrix3d objTfmMatrix_WithoutRotate)
		{
			m_ObjTfmMatrix_WithoutRotate = objTfmMatrix_WithoutRotate;
		}

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public RotationValue(Line3d axis_ObjCS, double rAngle, Matrix3d objTfmMatrix_WithoutRotate)
        {
            this.m_Axis_ObjCS = axis_ObjCS;
            this.m_rAngle = rAngle;
            this.m_ObjTfmMatrix_WithoutRotate = objTfmMatrix_WithoutRotate;
        }

        #region Переменные класса

        /// <summary>
        /// Defaults apply to any field a constructor does not set.
        /// </summary>
        private Line3d m_Axis_ObjCS = new Line3d();
        private double m_rAngle;
		private Matrix3d m_ObjTfmMatrix_WithoutRotate = Matrix3d.Identity;
        #endregion

        #region Методы (public)

        /// <summary>
        /// Ось поворота.
        /// </summary>
        public Line3d Axis_ObjCS
        {
            get { return m_Axis_ObjCS; }
        }

        /// <summary>
        /// Угол поворота.
        /// </summary>
        public double Angle
        {
            get { return m_rAngle; }
        }


		public Matrix3d ObjTfmMatrix_WithoutRotate
		{
			get { return m_ObjTfmMatrix_WithoutRotate; }
		}


		public bool NoRotate
		{
			// True when the angle equals zero in Util.FEQ's floating-point comparison, whatever
			// the axis.
			get { return Util.FEQ(this.m_rAngle, 0.0); }
		}


        #endregion


        #region Сериализация

		/// <summary>
		/// Запись в поток.
		/// </summary>
		public hresult write(McStream stream)
		{
			if (stream == null)
				return MC.E_FAIL;

			// записать версию и размер
			if (!stream.PutVersion(1, 0))
				return MC.E_FAIL;

			// записать ось
			hresult hRes = m_Axis_ObjCS.write(stream);
			// The axis writes itself first; read expects axis, angle, matrix in exactly this
			// order.
			if (hRes.IsFailure())
				return hRes;

			// записать угол
			if (!stream.PutDouble(this.m_rAngle))
				return MC.E_FAIL;

			// The matrix follows the angle inside the same version block.
			if (!stream.PutMatrix(this.m_ObjTfmMatrix_WithoutRotate))
				return MC.E_FAIL;

			if (!stream.WriteVersionBlockEnd())
				return MC.E_FAIL;

			return MC.S_OK;
		}


		/// <summary>
		/// Чтение из потока.
		/// </summary>
		public hresult read(McStream stream)
		{
			// All fields are reset first, so a read that fails part way leaves defaults rather
			// than mixed old and new data.
			this.m_Axis_ObjCS = new Line3d();
			this.m_rAngle = 0.0;
			this.m_ObjTfmMatrix_WithoutRotate = Matrix3d.Identity;

			//--------------------

			if (stream == null)
				return MC.E_INVALIDARG;

			// считать версию и размер
			short ver = 0, sizeOfData = 0;
			if (!stream.ReadVersionBlockStart(out ver, out sizeOfData))
				return MC.E_FAIL;

			// Only version 1 is understood; other versions fail with E_RCNOTMATCH.
			if (ver != 1)
				return MC.E_RCNOTMATCH;

			// считать ось
			hresult hRes = m_Axis_ObjCS.read(stream);
			if (hRes.IsFailure())
				return hRes;

			// считать угол
			if (!stream.GetDouble(out this.m_rAngle))
				return MC.E_FAIL;

			if (!stream.GetMatrix(out this.m_ObjTfmMatrix_WithoutRotate))
				return MC.E_FAIL;

			if (!stream.ReadVersionBlockEnd())
				return MC.E_FAIL;

			//--------------------

			return MC.S_OK;
		}
        #endregion

        #region IEquatable Обеспечивает еквивалентность между объектами

        /// <summary>
        /// Arguments are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // An object of another type casts to null and compares unequal.
            return Equals(obj as RotationValue);
        }

        /// <summary>
        /// The object can be compared with an object whose type is the RotationValue 
        /// </summary>
        public bool Equals(RotationValue other)
        {
            // Equality covers the axis and the angle, the angle within the Tol3d.EqualPoint
            // tolerance; ObjTfmMatrix_WithoutRotate takes no part.
            if (other == null)
                return false;

            // сравнение оси
            if (!this.m_Axis_ObjCS.Equals(other.m_Axis_ObjCS))
                return false;

            // сравнение углов
            if (Util.FNE(this.m_rAngle, other.m_rAngle, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
                return false;
                       
            return true;
        }
        #endregion

        #region Hash function Обеспечивает уникальный ключ, для хранения и поиска объекта в коллекции.

		
		/// <summary>
		/// Служит хэш-функцией для класса.
		/// </summary>
		public override int GetHashCode()
		{
			// Sum of the axis hash and the angle's exact double hash.
			return m_Axis_ObjCS.GetHashCode() + m_rAngle.GetHashCode();
		}
        #endregion
    }
}
