/*
 * Animation track value that holds a 64-bit group object handle. Its stream form is the base class
 * data followed by a version-1 block holding the handle as one Int64, and read consumes them in
 * the same order. Clone copies by writing into a new in-memory stream and rebuilding through
 * CreateInstance, which pairs the private constructor with read. Equality and hashing combine the
 * base state with the handle.
 */
using System;
using Pelvira;
using PeldeNor.AnimationApp;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс хранения объекта TD3DGROUP для дальнейшей анимации объектов, ссылающихся на группу.
    /// </summary>
    public class PropertyTrackValue_GroupObjectsHandle : PropertyTrackValue
    {
        #region Конструкторы класса

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public PropertyTrackValue_GroupObjectsHandle(long groupHandle)
            :
            this()
        {
            // The chained private constructor tags the base with the GroupObjectsHandle value type
            // before the handle is stored.
            this.m_GroupHandle = groupHandle;
        }

        /// <summary>
        /// Закрытый конструктор класса.
        /// </summary>
        private PropertyTrackValue_GroupObjectsHandle()
            :
            base(PropertyTrackValue.eValuetype.GroupObjectsHandle)
        {
        }
        #endregion
        #region Переменные класса

        /// <summary>
        /// NonInitializedHandle marks a value that has been neither given nor read a handle.
        /// </summary>
        private long m_GroupHandle = AnimationUtils.NonInitializedHandle;
        #endregion

        #region Методы (public)

        /// <summary>
        /// Хэндл объекта TD3DGROUP.
        /// </summary>
        public long Value
        {
            get
            {
                return m_GroupHandle;
            }
        }

        #endregion

        #region Методы (public overrides)

        /// <summary>
        /// Получить значение свойства.
        /// </summary>
        public override object GetValue()
        {
            return m_GroupHandle;
        }

        /// <summary>
        /// Создать копию объекта.
        /// </summary>
        public override PropertyTrackValue Clone()
        {
            // Copies by serialization, so the copy holds exactly what write stores; any failure
            // returns null instead of throwing.
            McStream pStream = new McStream();
            if (write(pStream) != MC.S_OK)
            {
                return null;
            }

            // Rewinds so that CreateInstance reads from the start of what write just produced.
            pStream.SeekStart();
            PropertyTrackValue_GroupObjectsHandle pPropTrValue;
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
            // Base data is written first; read must consume it in the same order before this
            // class's block.
            hresult hRes = base.write(stream);
            if (hRes.IsFailure()) return hRes;

            if (stream == null) return MC.E_FAIL;

            //--------------------

            // write version and size
            if (!stream.PutVersion(1, 0)) return MC.E_FAIL;

            //--------------------
            //--------------------

            //--------------------

            // хэндл объекта TD3DGROUP
            if (!stream.PutI64(m_GroupHandle)) return MC.E_FAIL;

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
            // Reset before reading, so a failure before the handle is reached leaves
            // NonInitializedHandle rather than the old value.
            m_GroupHandle = AnimationUtils.NonInitializedHandle;

            hresult hRes = base.read(stream);
            if (hRes.IsFailure()) return hRes;

            if (stream == null) return MC.E_INVALIDARG;

            //--------------------

            // read version and size
            short ver = 0;
            short sizeofEntity = 0;
            // The block size is read but not checked against anything.
            if (!stream.ReadVersionBlockStart(out ver, out sizeofEntity)) return MC.E_FAIL;

            // Only version 1 is accepted; any other version fails with E_RCNOTMATCH.
            if (ver != 1) return MC.E_RCNOTMATCH;

            //--------------------

            //--------------------

            //--------------------

            // хэндл объекта TD3DGROUP
            if (!stream.GetI64(out m_GroupHandle)) return MC.E_FAIL;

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
            PropertyTrackValue_GroupObjectsHandle _other = other as PropertyTrackValue_GroupObjectsHandle;
            // A track value of any other type gives null from the cast and is unequal.
            if (_other == null)
                return false;

            //-----------
            // сравнение значений

            if (!base.Equals(other))
                return false;

            //-----------

            // хэндл объекта TD3DGROUP
            if (this.m_GroupHandle != _other.m_GroupHandle) { return false; }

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
            // Built from the same two parts Equals compares: the base hash plus the handle's hash.
            return base.GetHashCode() + m_GroupHandle.GetHashCode();
        }
        #endregion
        #endregion

        #region Методы (public static)

        /// <summary>
        /// Статический метод восстановления объекта из потока.
        /// </summary>
        public static hresult CreateInstance(McStream stream, out PropertyTrackValue_GroupObjectsHandle doublePropValue)
        {
            // Cleared first so the caller gets null when the stream is null.
            doublePropValue = null;

            if (stream == null) return MC.E_FAIL;

            doublePropValue = new PropertyTrackValue_GroupObjectsHandle();

            // On failure the error is returned but the out parameter still refers to the partly
            // read object, so callers must test the result, as Clone does.
            hresult hRes = doublePropValue.read(stream);
            if (hRes.IsFailure()) return hRes;

            //--------------------

            return MC.S_OK;
        }

        #endregion
    }
}
