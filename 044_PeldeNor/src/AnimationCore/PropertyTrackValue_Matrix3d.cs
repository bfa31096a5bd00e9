/*
 * Animation track value that holds a placement matrix for animating a scene object. It is
 * serialized as the base class data followed by a version-1 block with the matrix, and read
 * restores them in that order after resetting the matrix to identity. Clone makes a separate copy
 * by writing into a new in-memory stream, seeking back and rebuilding through CreateInstance.
 * Equals compares type, base state and matrix, and the hash adds the base and matrix hashes.
 */
using System;
using Pelvira;
using Pelvira.Geometry;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс хранения значения матрицы в плэйсменте, для дальнейшей анимации объекта в сцене.
    /// </summary>
    public class PropertyTrackValue_Matrix3d : PropertyTrackValue
    {
        #region Конструкторы класса

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public PropertyTrackValue_Matrix3d(Matrix3d matrix)
            : this()
        {
            // The chained private constructor tags the base with the Matrix3d value type before
            // the matrix is stored.
            this.m_Matrix = matrix;
        }

        /// <summary>
        /// Закрытый конструктор класса.
        /// </summary>
        private PropertyTrackValue_Matrix3d()
            : base(PropertyTrackValue.eValuetype.Matrix3d)
        {
        }

        #endregion

        #region Переменные класса

        /// <summary>
        /// Identity until a constructor argument or a read replaces it.
        /// </summary>
        private Matrix3d m_Matrix = Matrix3d.Identity;

        #endregion

        #region Методы (public)

        /// <summary>
        /// Значение матрицы.
        /// </summary>
        public Matrix3d Value
        {
            get
            {
                return m_Matrix;
            }
        }

        #endregion

        #region Методы (public overrides)

        /// <summary>
        /// Получить значение свойства.
        /// </summary>
        public override object GetValue()
        {
            return m_Matrix;
        }

        /// <summary>
        /// Создать копию объекта.
        /// </summary>
        public override PropertyTrackValue Clone()
        {
            // Any failure in writing or rebuilding yields null instead of an exception.
            McStream pStream = new McStream();
            if (write(pStream) != MC.S_OK)
            {
                return null;
            }

            // Reading must begin where the write began, so the stream is rewound before
            // CreateInstance.
            pStream.SeekStart();
            PropertyTrackValue_Matrix3d pPropTrValue;
            if (CreateInstance(pStream, out pPropTrValue) == MC.S_OK)
            {
                return pPropTrValue;
            }
            return null;
        }

        /// <summary>
        /// write object to stream
        /// </summary>
        /// <returns></returns>
        public override hresult write(McStream stream)
        {
            // Base data precedes this class's block; read relies on the same order.
            hresult hRes = base.write(stream);
            if (hRes.IsFailure()) return hRes;

            if (stream == null) return MC.E_FAIL;

            //--------------------

            // write version and size
            if (!stream.PutVersion(1, 0)) return MC.E_FAIL;

            //--------------------
            //--------------------

            //--------------------

            // матрица
            if (!stream.PutMatrix(m_Matrix)) return MC.E_FAIL;

            //--------------------

            if (!stream.WriteVersionBlockEnd()) return MC.E_FAIL;

            return MC.S_OK;
        }

        /// <summary>
        /// read object from stream
        /// </summary>
        /// <returns></returns>
        protected override hresult read(McStream stream)
        {
            // Reset before reading, so a failure before the matrix is reached leaves identity
            // instead of the previous matrix.
            m_Matrix = Matrix3d.Identity;

            hresult hRes = base.read(stream);
            if (hRes.IsFailure()) return hRes;

            if (stream == null) return MC.E_INVALIDARG;

            //--------------------

            // read version and size
            short ver = 0;
            short sizeofEntity = 0;
            // The block size is read but not used.
            if (!stream.ReadVersionBlockStart(out ver, out sizeofEntity)) return MC.E_FAIL;

            // Version 1 is the only layout understood; others fail with E_RCNOTMATCH.
            if (ver != 1) return MC.E_RCNOTMATCH;

            //--------------------

            //--------------------

            //--------------------

            // матрица
            if (!stream.GetMatrix(out m_Matrix)) return MC.E_FAIL;

            //--------------------

            if (!stream.ReadVersionBlockEnd()) return MC.E_FAIL;

            return MC.S_OK;
        }

        #region IEquatable Обеспечивает еквивалентность между объектами

        /// <summary>
        /// Arguments are equal.
        /// </summary>
        public override bool Equals(PropertyTrackValue other)
        {
            if (other == null)
                return false;

            // сравнение типа   
            PropertyTrackValue_Matrix3d _other = other as PropertyTrackValue_Matrix3d;
            // A value of any other track type is unequal even when the base parts match.
            if (_other == null)
                return false;

            //-----------
            // сравнение значений

            if (!base.Equals(other))
                return false;

            //-----------

            // матрица
            if (!this.m_Matrix.Equals(_other.m_Matrix)) { return false; }

            //-----------

            return true;
        }

        #endregion

        #region Hash function Обеспечивает уникальный ключ, для хранения и поиска объекта в коллекции.

        /// <summary>
        /// Служит хэш-функцией для класса.
        /// </summary>
        public override int GetHashCode()
        {
            // Sum of the base hash and the matrix hash, the same parts Equals compares.
            return base.GetHashCode() + m_Matrix.GetHashCode();
        }
        #endregion
        #endregion

        #region Методы (public static)

        /// <summary>
        /// Статический метод восстановления объекта из потока.
        /// </summary>
        public static hresult CreateInstance(McStream stream, out PropertyTrackValue_Matrix3d matrix3dPropValue)
        {
            // Null is the out value when the stream is null.
            matrix3dPropValue = null;

            if (stream == null) return MC.E_FAIL;

            matrix3dPropValue = new PropertyTrackValue_Matrix3d();

            // A failed read returns its error while the out parameter still holds the partly read
            // instance; callers test the result.
            hresult hRes = matrix3dPropValue.read(stream);
            if (hRes.IsFailure()) return hRes;

            //--------------------

            return MC.S_OK;
        }

        #endregion
    }
}
