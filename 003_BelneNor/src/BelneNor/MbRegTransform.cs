/*
 * Wraps a native MbRegTransform pointer held by RegTransformWrapper and exposes it as typed
 * internal properties and a public IntPtr.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    public class MbRegTransform : RegTransformWrapper
    {
        unsafe internal global::MbRegTransform* NPtr { get { return RootNPtr; } }

        unsafe internal global::MbRegTransform* NRef { get { return RootNPtr; } }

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
                    // The pointer is attached without ownership, and the previous one is simply
                    // replaced.
                    ReplaceNPtr((global::MbRegTransform*)value.ToPointer(), false, false);
                }
            }
        }

        /// <summary>
        /// Starts with a null, non-owning pointer, so the wrapper is empty until MPtr is set.
        /// </summary>
        unsafe public MbRegTransform()
            : base(null, false) { }
    }
}
