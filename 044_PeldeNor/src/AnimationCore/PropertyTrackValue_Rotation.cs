/*
 * Animation track value holding a RotationValue for animating an object's rotation in a placement.
 * Serialization nests blocks: the base class data, then a version-1 block that contains the
 * RotationValue's own versioned block. Because read always builds a fresh RotationValue, Clone's
 * write-and-read round trip gives the copy its own rotation object instead of sharing the
 * original's. Equality defers to RotationValue.Equals after the type and base checks.
 */
using System;
using Pelvira;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс хранения значения поворота в плэйсменте, для дальнейшей анимации объекта в сцене.
    /// </summary>
    public class PropertyTrackValue_Rotation : PropertyTrackValue
    {
        #region Конструкторы класса

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public PropertyTrackValue_Rotation(RotationValue rotation)
            : this()
        {
            // The chained private constructor tags the base with the Rotation value type; the
            // passed object is stored as is, not copied.
            this.m_Rotation = rotation;
        }

        /// <summary>
        /// Закрытый конструктор класса.
        /// </summary>
        private PropertyTrackValue_Rotation()
            : base(PropertyTrackValue.eValuetype.Rotation)
        {
        }

        #endregion

        #region Переменные класса

        /// <summary>
        /// Default rotation: default axis, zero angle and identity matrix.
        /// </summary>
        private RotationValue m_Rotation = new RotationValue(Pelvira.Geometry.Matrix3d.Identity);

        #endregion

        #region Методы (public)

        /// <summary>
        /// Значение поворота.
        /// </summary>
        public RotationValue Value
        {
            get
            {
                return m_Rotation;
            }
        }

        #endregion

        #region Методы (public overrides)

        /// <summary>
        /// Получить значение свойства.
        /// </summary>
        public override object GetValue()
        {
            return m_Rotation;
        }

        /// <summary>
        /// Создать копию объекта.
        /// </summary>
        public override PropertyTrackValue Clone()
        {
            // Returns null when either the write or the rebuild fails.
            McStream pStream = new McStream();
            if (write(pStream) != MC.S_OK)
            {
                return null;
            }

            // Rewinds so CreateInstance reads the bytes just written from their start.
            pStream.SeekStart();
            PropertyTrackValue_Rotation pPropTrValue;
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
            hresult hRes = base.write(stream);
            if (hRes.IsFailure()) return hRes;

            if (stream == null) return MC.E_FAIL;

            // A null rotation fails the write with E_FAIL.
            if (m_Rotation == null) { return MC.E_FAIL; }

            //--------------------

            // write version and size
            if (!stream.PutVersion(1, 0)) return MC.E_FAIL;

            //--------------------
            //--------------------
            //--------------------

            // поворот
            hRes = m_Rotation.write(stream);
            // The rotation writes its own versioned block inside this one, so the inner and outer
            // block ends must balance.
            if (hRes.IsFailure()) return hRes;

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
            // A fresh object is created before reading, so the instance previously held, possibly
            // shared with others, is never modified.
            m_Rotation = new RotationValue(Pelvira.Geometry.Matrix3d.Identity);

            hresult hRes = base.read(stream);
            if (hRes.IsFailure()) return hRes;

            if (stream == null) return MC.E_INVALIDARG;

            //--------------------

            // read version and size
            short ver = 0;
            short sizeofEntity = 0;
            // The block size is read but not checked.
            if (!stream.ReadVersionBlockStart(out ver, out sizeofEntity)) return MC.E_FAIL;

            // Only version 1 of the outer block is accepted; RotationValue checks its own version
            // separately.
            if (ver != 1) return MC.E_RCNOTMATCH;

            //--------------------

            //--------------------

            //--------------------

            // поворот
            hRes = m_Rotation.read(stream);
            // Errors from the inner read, including its own version mismatch, are passed back
            // unchanged.
            if (hRes.IsFailure()) return hRes;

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
            PropertyTrackValue_Rotation _other = other as PropertyTrackValue_Rotation;
            // Values of other track types are unequal regardless of base state.
            if (_other == null)
                return false;

            //-----------
            // сравнение значений

            if (!base.Equals(other))
                return false;

            //-----------

            // поворот
            if (!this.m_Rotation.Equals(_other.m_Rotation)) { return false; }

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
            // The rotation's hash itself adds the axis and angle hashes.
            return base.GetHashCode() + m_Rotation.GetHashCode();
        }
        #endregion
        #endregion

        #region Методы (public static)

        /// <summary>
        /// Статический метод восстановления объекта из потока.
        /// </summary>
        public static hresult CreateInstance(McStream stream, out PropertyTrackValue_Rotation rotationPropValue)
        {
            // Null is returned through the out parameter when the stream is null.
            rotationPropValue = null;

            if (stream == null) return MC.E_FAIL;

            rotationPropValue = new PropertyTrackValue_Rotation();

            // On failure the error is returned but the out parameter still points at the partly
            // read instance.
            hresult hRes = rotationPropValue.read(stream);
            if (hRes.IsFailure()) return hRes;

            //--------------------

            return MC.S_OK;
        }

        #endregion
    }
}
