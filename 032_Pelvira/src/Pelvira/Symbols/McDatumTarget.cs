using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    /// <summary>
    /// База в виде знака, применяемая при вычерчивании изделий и деталей.
    /// </summary>
    /// <remarks>
    /// Данный объект состоит из основной и вспомогательной тонких линий.
    /// Основная линия рисуется к сечению. 
    /// </remarks> 
    public class McDatumTarget : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcDatumTarget* m_pClass;
        /// <summary>
        /// Wraps a native datum target; the typed pointer is resolved lazily.
        /// </summary>
        internal unsafe McDatumTarget(IMcDatumTarget* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcDatumTarget* GetImpObj()
        {
            // The pointer is fetched once per native lifetime, and a reset makes it fetch again.
            if (m_pClass == null)
            {
                DatumTargetHandle pUnk =
                    new DatumTargetHandle((IUnknown*)GetIntPtr());
                using (DatumTargetHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums
        /// <summary>
        /// Undefined is 0, so a default value means no target shape is set.
        /// </summary>
        public enum Types
        {
            Undefined = 0,
            /// <summary>
            /// Точка
            /// </summary>
            Point = 1,
            /// <summary>
            /// Линия
            /// </summary>
            Line = 2,
            /// <summary>
            /// Круг
            /// </summary>
            Circle = 3,
            /// <summary>
            /// Прямоугольник
            /// </summary>
            Rect = 4
        };
        #endregion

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
            // Clearing the cache before the base reset prevents use after the native object is
            // destroyed.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class DatumTargetHandle : IDisposable
{
    public unsafe IMcDatumTarget* NativePointer;

    public static unsafe implicit operator IMcDatumTarget*(DatumTargetHandle handle)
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
