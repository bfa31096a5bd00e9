using System;
using System.ComponentModel;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Лестница
    /// </summary>
    public partial class McPTStair : McPtObject
    {
        [NonSerialized]
        internal unsafe global::IMcPTStair* m_pClass;

        /// <summary>
        /// Stair interface, fetched once and cached until mcs_reset.
        /// </summary>
        internal unsafe global::IMcPTStair* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                using (var cObj = new global::NativeStairRef((global::IUnknown*)this.GetIntPtr()))
                {
                    this.m_pClass = cObj.NativePointer;
                }
            }
            return this.m_pClass;
        }

        /// <summary>
        /// Метод сбрасывает идентификатор COM-объекта, хранящийся в C#-обертках для таких объектов. В результате идентификатор уходит в "ноль", свойство <see cref='Pelvira.DatabaseServices.SafeObject.IsNull'/> возвращает true. 
        /// </summary>
        /// <param name="bCallFromDispose">Метод был вызван из метода Dispose</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            // Cleared so that the next call fetches the interface again after a reset.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        internal enum BreakType
        {
            None,
            Curve,
            TwoCurve,
            Triangular,
            TriangularWithContour,
            TriangularWithDottedContour,
            TriangularWithDoubleContour,
            TriangularWithDoubleDottedContour,
            /// <summary>
            /// Set explicitly to 8, which also follows on from the previous member.
            /// </summary>
            TriangularSolidContour = 8
        }

        internal enum OrientingLineMode
        {
            None,
            AtWholeStair,
            AtStepsOnly,
            ExtendForManyStairs
        }
    }
}
