/*
 * Sealed MbRegDuplicate wrapper whose public constructor starts it empty, with a null non-owning
 * pointer, so IsEmptyWrapper stays true until MPtr is assigned.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// Стандартный регистратор
    sealed public class MbRegDuplicate : RegDuplicateWrapper
    {
        unsafe internal global::MbRegDuplicate* NPtr { get { return RootNPtr; } }

        unsafe internal global::MbRegDuplicate* NRef { get { return RootNPtr; } }

        public IntPtr MPtr
        {
            get
            {
                unsafe
                {
                    return (IntPtr)(void*)RootNPtr;
                }                
            }
            set
            {
                unsafe
                {
                    // Setting MPtr attaches a non-owning pointer without releasing the earlier
                    // one; the base release step only nulls the pointer in any case.
                    ReplaceNPtr((global::MbRegDuplicate*)value.ToPointer(), false, false);
                }
            }
        }

        /// Конструктор
        unsafe public MbRegDuplicate()
            : base(null, false) { }
    }
}
