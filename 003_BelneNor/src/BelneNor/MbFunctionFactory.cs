using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract partial class MbFunctionFactoryBase : IDisposable
    {
        /// <summary>
        /// Native pointer wrapped this wrapper
        /// </summary>
        private unsafe global::MbFunctionFactory* m_ptr;
        /// <summary>
        /// Is this wrapper owned native pointer
        /// </summary>
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbFunctionFactory(m_ptr); m_ptr = null; }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbFunctionFactory*).</returns>
        protected unsafe global::MbFunctionFactory* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbFunctionFactory*).</returns>
        protected unsafe global::MbFunctionFactory* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pointerOwner;
            }
        }

        /// <summary>
        /// Internal constructor for wrapping native root pointer: MbFunctionFactory*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        protected unsafe MbFunctionFactoryBase(global::MbFunctionFactory* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        /// <summary>
        /// Replace old native pointer. 
        /// Take ownership of native object.
        /// </summary>
        /// <param name="newPtr">New native pointer (MbFunctionFactory*)</param>
        /// <param name="needDeleteExistingObj">Is need delete old native object</param>
        /// <param name="isPointerOwner">Does wrapper own native pointer</param>
        internal unsafe void ReplaceNPtr(global::MbFunctionFactory* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // The old pointer is handled before it is overwritten, while m_ptr still refers to it.
            if (needDeleteExistingObj)
                this.TryDeleteNObj();
            m_ptr = newPtr;
            // The ownership flag always describes the new pointer.
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run the same step, so disposing and finalizing end in the same state.
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

	/// <summary>
	/// Non-owning wrapper over a native factory that builds MbFunction objects. Status() reports
	/// how the last operation ended.
	/// </summary>
	public class MbFunctionFactory : MbFunctionFactoryBase
    {
	    internal unsafe MbFunctionFactory(global::MbFunctionFactory* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbFunctionFactory* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbFunctionFactory* NRef
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// System wrapper.
        /// </summary>
        public unsafe nint MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                // Rebinds without ownership and without touching the factory held before.
                this.ReplaceNPtr((global::MbFunctionFactory*)value, false, false);
            }
        }

        /// <summary>
        /// Return last state.
        /// </summary>
        /// <returns>MbResultType</returns>
        public unsafe MbResultType Status()
        {
            // The native result type is cast to the managed enum, which assumes both enums use the
            // same values.
            global::MbResultType result = Module1.nnh(RootNPtr);
            GC.KeepAlive((object)this);
            return (MbResultType)result;
        }

        /// <summary>
        /// Create constant function.
        /// </summary>
        /// <param name="value">Constant.</param>
        /// <returns>MbFunction</returns>
        public unsafe MbFunction CreateConstFunction(double value)
        {
            // The factory maps the native result to a wrapper of its actual type. A null passes
            // through the cast, while any non-MbFunction type throws InvalidCastException.
            MbFunction result = (MbFunction)ActualTypeObjFactory.xpf(Module1.nng(RootNPtr, value));
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Create linear function.
        /// </summary>
        /// <param name="v1">Function value in t1.</param>
        /// <param name="v2">Unction value in t2.</param>
        /// <param name="t1">Start parameter.</param>
        /// <param name="t2">End parameter.</param>
        /// <returns>MbFunction</returns>
        public unsafe MbFunction CreateLineFunction(double v1, double v2, double t1, double t2)
        {
            // The function takes value v1 at t1 and v2 at t2. For example, v1 = 0, v2 = 10, t1 =
            // 0, t2 = 2 gives 5 at t = 1 when interpolated linearly.
            MbFunction result = (MbFunction)ActualTypeObjFactory.xpf(Module1.nnf(RootNPtr, v1, v2, t1, t2));
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Create cubic function.
        /// </summary>
        /// <param name="values">Array of values.</param>
        /// <param name="firsts">Array of firsts.</param>
        /// <param name="params">Array of parameters.</param>
        /// <param name="closed">Flag of closing.</param>
        /// <returns>MbFunction</returns>
        public unsafe MbFunction CreateCubicFunction(Double_SArray values, Double_SArray firsts, Double_SArray @params, [MarshalAs(UnmanagedType.U1)] bool closed)
        {
            global::MbFunctionFactory* nPtr = RootNPtr;
            // All three arrays go to native code by reference. A null array throws
            // NullReferenceException here, before the native call.
            var valuesPtr = values.Double_SArrayNRef();
            var firstsPtr = firsts.Double_SArrayNRef();
            var paramsPtr = @params.Double_SArrayNRef();
            MbFunction result = (MbFunction)ActualTypeObjFactory.xpf(Module1.nne(nPtr, valuesPtr, firstsPtr, paramsPtr, closed));
            GC.KeepAlive((object)this);
            return result;
        }
        /// <summary>
        /// Overload without first values. It uses the same native entry with fewer arguments.
        /// </summary>
        public unsafe MbFunction CreateCubicFunction(Double_SArray values, Double_SArray @params, [MarshalAs(UnmanagedType.U1)] bool closed)
        {
            global::MbFunctionFactory* nPtr = RootNPtr;
            var valuesPtr = values.Double_SArrayNRef();
            var paramsPtr = @params.Double_SArrayNRef();
            MbFunction result = (MbFunction)ActualTypeObjFactory.xpf(Module1.nne(nPtr, valuesPtr, paramsPtr, closed));
            GC.KeepAlive((object)this);
            return result;
        }
        /// <summary>
        /// Overload taking values only. Parameters are left to the native side.
        /// </summary>
        public unsafe MbFunction CreateCubicFunction(Double_SArray values, [MarshalAs(UnmanagedType.U1)] bool closed)
        {
            global::MbFunctionFactory* nPtr = RootNPtr;
            var valuesPtr = values.Double_SArrayNRef();
            MbFunction result = (MbFunction)ActualTypeObjFactory.xpf(Module1.nne(nPtr, valuesPtr, closed));
            GC.KeepAlive((object)this);
            return result;
        }
    }
}
