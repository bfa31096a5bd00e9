using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Условное обозначение допусков формы и расположения поверхностей в соответствии с ГОСТ 2.308-79.
    /// </summary>
    /// <remarks>
    /// Объект размещается в трехмерной или двумерной системе координат. 
    /// <p>Понятие «Допуск формы» и «Допуск расположения поверхностей» вводится для обеспечения требуемого качества (и соответственно для уменьшения затрат на обработку) деталей, ориентированных относительно друг друга.</p>
    /// Для этого указывается базовая поверхность, относительно которой задается данный параметр, и допустимое отклонение реальной детали по этому параметру. Этот допуск формы или расположения поверхностей изображается в специальной рамке, которая размещается на чертеже или эскизе относительно детали и соединяется с поверхностью, для которой задается данный параметр, выносной линией. В конце выносной линии указывается стрелка.<br/>
    /// Если допуск носит симметричный характер, до стрелка заменяется треугольником.<br/>
    /// Если допуск проводится непосредственно через контур поверхности (ребра), выносная линия не применяется.
    /// </remarks> 
    /// <category>Высокоуровневые аннотации</category>
    /// <icon>Допуски_формы_и_расположения_поверхностей</icon>
    public partial class McTolerance : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityTolerance* m_pClass;
        internal unsafe McTolerance(IMcEntityTolerance* p) : base((IMcCdEntity*)p)
        {
        }


        /// <summary>
        /// Each unit wrapper is created on first access and then reused, so repeated reads of Unit1
        /// return the same object.
        /// </summary>
        internal McTolerance.TToleranceUnit firstUnit = null;
        ///<summary>
        ///Ссылка на объект Pelvira.Symbols.McTolerance.TToleranceUnit, соответствующий первому условному обозначению геометрических характеристик и баз.
        ///<see cref="TToleranceUnit"></see>.
        ///</summary>	
        public McTolerance.TToleranceUnit Unit1
        {
            get
            {
                // Index 0 is the first unit; Unit2 and Unit3 use 1 and 2.
                if(firstUnit == null) firstUnit = new TToleranceUnit(this, 0);
                return firstUnit;
            }
        }

        internal McTolerance.TToleranceUnit secondUnit = null;
        ///<summary>
        ///Ссылка на объект Pelvira.Symbols.McTolerance.TToleranceUnit, соответствующий второму условному обозначению геометрических характеристик и баз.
        ///<see cref="TToleranceUnit"></see>.
        ///</summary>	
        public McTolerance.TToleranceUnit Unit2
        {
            get
            {
                if (secondUnit == null) secondUnit = new TToleranceUnit(this, 1);
                return secondUnit;
            }
        }

        internal McTolerance.TToleranceUnit thirdUnit = null;
        ///<summary>
        ///Ссылка на объект Pelvira.Symbols.McTolerance.TToleranceUnit, соответствующий третьему условному обозначению геометрических характеристик и баз.
        ///<see cref="TToleranceUnit"></see>.
        ///</summary>	
        public McTolerance.TToleranceUnit Unit3
        {
            get
            {
                // Index 2 is the last of the three units exposed here.
                if (thirdUnit == null) thirdUnit = new TToleranceUnit(this, 2);
                return thirdUnit;
            }
        }	
        /// <summary>
        /// Refers to one of the owner's units by its zero-based index; it keeps a reference to the
        /// owner rather than a native pointer.
        /// </summary>
        public partial class TToleranceUnit
        {
            private McTolerance m_owner;
            private int m_Index;
            internal TToleranceUnit(McTolerance owner, int index)
            {
                m_owner = owner;
                m_Index = index;
            }


        }

        /// <summary>
        /// Перечисление, хранящее геометрические допуски<br/>
        /// </summary>
        /// 
        [Flags]
        public enum TolType
        {
            /// <summary>
            /// Zero is the value when no flag is set.
            /// </summary>
            Undefined = 0,    // Зависит от ГОСТа и номера условного обозначения
            Linear = 1,
            Planar = 2,
            Round = 4,
            Cylindrical = 8,
            Profile = 16,
            Parallel = 32,
            Perpendicular = 64,
            Tilt = 128,
            Coaxiality = 256,
            Symmetry = 512,
            Position = 1024,
            Cross = 2048,
            Beat = 4096,
            FullBeat = 8192,
            FormProfile = 16384,
            FormSurface = 32768,
        };


        #region Реализация методов IMcEntity

        /// <summary>
        /// Internal method returns native implementation object.
        /// </summary>
        internal unsafe IMcEntityTolerance* GetImpObj()
        {
            // Same lazy lookup as in the other wrappers; the result is cached until mcs_reset.
            if (m_pClass == null)
            {
                ToleranceHandle pUnk =
                    new ToleranceHandle((IUnknown*)GetIntPtr());
                using (ToleranceHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }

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
            // The unit wrappers are not cleared here, but they hold only the owner and an index,
            // not a native pointer.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class ToleranceHandle : IDisposable
{
    public unsafe IMcEntityTolerance* NativePointer;

    public static unsafe implicit operator IMcEntityTolerance*(ToleranceHandle handle)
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
