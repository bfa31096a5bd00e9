using System;

namespace Pelvira.Bim
{
    /// <summary>
    /// Holds offset, three plane rotations and a scale for terrain objects, and records in Flags
    /// which of them a caller has actually set.
    /// </summary>
    public class JsTransform
    {
        // константы параметров (можно использовать чтобы посмотреть какие параметры были заданы)
        static uint Flag_Scale = 0x0010;
        /// <summary>
        /// Each parameter owns one bit, so Flags can carry any combination of them; the bit value
        /// 0x0010 skips 0x0008 only in name order, not in meaning.
        /// </summary>
        static uint Flag_RotationYZ = 0x0008;
        static uint Flag_RotationXZ = 0x0004;
        static uint Flag_RotationXY = 0x0002;
        static uint Flag_Offset = 0x0001;

        // параметры преобразования
        private Pelvira.Geometry.Vector3d   _Offset;     // смещение
        private float                        _RotationXY; // угол поворота XY
        private float                        _RotationXZ; // угол поворота XZ
        private float                        _RotationYZ; // угол поворота YZ
        private float                        _Scale;      // масштаб
        /// <summary>
        /// Stays zero until a property setter runs, so a freshly built transform reports no
        /// parameters set even though it holds identity values.
        /// </summary>
        private uint _Flags = 0; // какие параметры были использованы

        /// <summary>
        /// Defaults form an identity transform: no offset, no rotation and a scale of 1 rather than
        /// 0, so an unset scale does not collapse geometry.
        /// </summary>
        public JsTransform()
        {
            _Offset     = new Pelvira.Geometry.Vector3d(0,0,0);
            _RotationXY = 0;
            _RotationXZ = 0;
            _RotationYZ = 0;
            _Scale      = 1;
        }

        // СМЕЩЕНИЕ

        /// <summary>
        /// Смещение Топосов
        /// </summary>
        public Pelvira.Geometry.Vector3d Offset
        {
            get { return _Offset; }
            // Setting a value marks its flag even when the value equals the default, so assigning
            // 0 still counts as "given".
            set { _Offset = value; _Flags |= Flag_Offset; }
        }
        // ПОВОРОТ В ПЛОСКОСТИ XY
        /// <summary>
        /// Угол поворота Топосов в плоскости XY (в радианах)
        /// </summary>
        public float RotationXY
        {
            get { return _RotationXY; }
            set { _RotationXY = value; _Flags |= Flag_RotationXY; }
        }
        // ПОВОРОТ В ПЛОСКОСТИ XZ
        /// <summary>
        /// Угол поворота Топосов в плоскости XZ (в радианах)
        /// </summary>
        public float RotationXZ
        {
            get { return _RotationXZ; }
            set { _RotationXZ = value; _Flags |= Flag_RotationXZ; }
        }
        // ПОВОРОТ В ПЛОСКОСТИ YZ
        /// <summary>
        /// Угол поворота Топосов в плоскости YZ (в радианах)
        /// </summary>
        public float RotationYZ
        {
            get { return _RotationYZ; }
            set { _RotationYZ = value; _Flags |= Flag_RotationYZ; }
        }
        // МАСШТАБ
        /// <summary>
        /// Масштаб Топосов
        /// </summary>
        public float Scale
        {
            get { return _Scale; }
            set { _Scale = value; _Flags |= Flag_Scale;  }
        }

        /// <summary>
        /// Флаги заполненных параметров
        /// </summary>
        public uint Flags
        {
            get { return _Flags; }
            // Internal setter lets assembly code overwrite or clear the whole mask at once without
            // touching the stored values.
            internal set { _Flags = value; }
        }
    }
}
