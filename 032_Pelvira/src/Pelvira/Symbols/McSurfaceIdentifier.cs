using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Ссылка на описание поверхности. Состоит из литеры, точки и линии взгляда к поверхности, 
	///выносной линии, сноски и знака указателя-полочки.
	/// </summary> 
	/// <category>Высокоуровневые аннотации</category>
	/// <icon>СсылкаНаОписаниеПоверхности</icon>
	public class McSurfaceIdentifier : McCdEntity
	{
        [NonSerialized]
        internal unsafe IMcFeatureIdentifier* m_pClass;
        /// <summary>
        /// Wraps a native feature identifier under the surface identifier name.
        /// </summary>
        internal unsafe McSurfaceIdentifier(IMcFeatureIdentifier* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcFeatureIdentifier* GetImpObj()
        {
            // The cache is filled on first use and emptied by mcs_reset.
            if (m_pClass == null)
            {
                FeatureIdentifierHandle pUnk =
                    new FeatureIdentifierHandle((IUnknown*)GetIntPtr());
                using (FeatureIdentifierHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums

        /// <summary>
        /// Cleared in mcs_reset together with the native pointer.
        /// </summary>
        internal McGeomParam geomParam = null;

        #endregion Расширение ограничений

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
            // Clears the native pointer and the cached geometry parameter.
            m_pClass = null;
            geomParam = null;
            base.mcs_reset(bCallFromDispose);
        }
	}
}

internal partial class FeatureIdentifierHandle : IDisposable
{
    public unsafe IMcFeatureIdentifier* NativePointer;

    public static unsafe implicit operator IMcFeatureIdentifier*(FeatureIdentifierHandle handle)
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
