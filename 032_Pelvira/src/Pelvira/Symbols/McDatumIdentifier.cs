using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
	/// <summary>
	/// База представляет собой выносную линию, заканчивающуюся знаком базы:
	/// <ul>
    /// <li> * - треугольник (контурный, заполнный);</li>
    /// <li> * - зачерненный контурный прямоугольник; </li>
    /// <li> * - перемычку со знаком базы.</li>
    /// </ul>
    /// </summary>
	/// <remarks>
	/// Треугольник с перемычкой применятся при выполнении точных графических измерений, 
	/// к примеру, для привязки определенных размеров к ранее заданным. \n \n
	/// В качестве базовой линии рекомендуется принимать следующие поверхности детали:<br />
	/// - опорную поверхность, которая определяет положение детали в специальном приспособлении или на рабочем месте при изготовлении или контроле;<br />
	/// - поверхность, обладающую геометрической формой с наибольшим количеством степеней свободы;<br />
	/// - габаритную поверхность (решетку, стенку коробчатой детали и т.п.);<br />
	/// - ось симметрии детали;<br />       
	/// - плоскость симметрии детали и т.п.<br />   
	/// </remarks>	
	/// <category>Высокоуровневые аннотации</category>
	/// <icon>База</icon>
	public partial class McDatumIdentifier : McCdEntity
	{
        [NonSerialized]
        internal unsafe IMcDatumIdentifier* m_pClass;
        internal unsafe McDatumIdentifier(IMcDatumIdentifier* p) : base((IMcCdEntity*)p)
        {
        }


        /// <summary>
        /// Wraps a native datum identifier; the typed pointer is resolved on demand.
        /// </summary>
        internal unsafe IMcDatumIdentifier* GetImpObj()
        {
            // Queried lazily and cached; a reset sets it back to null.
            if (m_pClass == null)
            {
                DatumIdentifierHandle pUnk =
                    new DatumIdentifierHandle((IUnknown*)GetIntPtr());
                using (DatumIdentifierHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums
        /// <summary> 
        /// Перечисление, определяющее типы заполнения стрелки
        /// </summary>
        public enum ARROW
        {
            /// <summary>
            /// The values are not contiguous: 7 is skipped and ArrUnknown is -1, so do not treat
            /// them as array indexes or ranges.
            /// </summary>
            ArrNone = 0,
            ArrArrow = 1,
            ArrDotsmall = 2,
            ArrOblique = 3,
            ArrDatumFilled = 4,
            ArrOpen = 5,
            ArrHalf = 6,
            ArrOpen90 = 8,
            ArrInverseHalf = 9,
            ArrClosedBlank = 10,
            ArrDatumBlank = 11,
            ArrDotBlank = 12,
            ArrThickLine = 13,
            ArrUnknown = -1
        };

        #endregion

        /// <summary>
        /// Cleared in mcs_reset together with the native pointer.
        /// </summary>
        internal McGeomParam geomParam = null;

        #region Расширение ограничений

        /// <summary>
        /// Вызывается только из Dispose(...), чтобы обнулить все поля-объекты
        /// данного класса. Если эти объекты унаследованы от McObject, то тогда из
        /// их Dispose(...) не происходит вызов Dispose(...) наследованных объектов.
        /// 
        /// Нестандартная схема Dispose() реализована потому, что фактически .Net 
        /// и C++ объекты существуют независимо друг от друга и имеют разные 
        /// жизненные циклы. Грубо говоря, объект .Net может существовать, а объект 
        /// C++ - нет. Соответственно, если объект C++ был удалён, то при обращении 
        /// к объекту .Net может произойти необратимое разрушение приложения. 
        /// Поэтому при любом удалении объекта C++ мы обязаны пройтись по объектам .Net и обнулить 
        /// все указатели,связанные с объектом C++.
        /// </summary>
        /// <param name="bCallFromDispose">false, если вызывающий DestroyObject(). 
        /// 
        /// Вызывается перед удалением объекта C++ (IMcObject::DestroyMcObject())</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        override public unsafe void mcs_reset(
            [MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Must be cleared before the native object is deleted so that no call can reach freed
            // memory.
            m_pClass = null;
            geomParam = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class DatumIdentifierHandle : IDisposable
{
    public unsafe IMcDatumIdentifier* NativePointer;

    public static unsafe implicit operator IMcDatumIdentifier*(DatumIdentifierHandle handle)
    {
        return handle.NativePointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
