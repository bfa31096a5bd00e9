/*
 * Declares five thin MbItem subclasses, each of which accepts a native MbRefItem either as an
 * MbRefItemPtr or as a raw pointer and hands it straight to the MbItem base. None of them adds its
 * own state. Each overrides Dispose with the same pattern, forwarding the disposing flag unchanged
 * to MbItem, so releasing the native item is entirely the base's job. Within this file the five
 * classes have identical bodies apart from their names.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary>
    /// Adds no fields, so native access and any ownership state live in MbItem; which base
    /// constructor runs depends only on whether the argument is an MbRefItemPtr or a raw pointer.
    /// </summary>
    public class MbAssembly : MbItem
    {
        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public MbAssembly(MbRefItemPtr ptr) : 
            base(ptr)
        {
        }

        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">MbRefItem*</param>
        public unsafe MbAssembly(global::MbRefItem* ptr) :
            base(ptr)
		{
		}

        /// <summary>
        /// The try block is empty, so the finally only guarantees that base.Dispose(true) runs on
        /// the explicit path; the early return keeps the base.Dispose(false) call below from also
        /// running.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }

    /// <summary>
    /// Same shape as MbAssembly: construction and release are delegated to MbItem.
    /// </summary>
    public class MbAssistingItem : MbItem
    {
        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public MbAssistingItem(MbRefItemPtr ptr) : 
            base(ptr)
        {
        }

        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">MbRefItem*</param>
        public unsafe MbAssistingItem(global::MbRefItem* ptr) :
            base(ptr)
		{
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Forwards true inside finally and returns, otherwise forwards false; MbItem alone
            // decides what is freed in each case.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }

    public partial class MbPlaneInstance : MbItem
    {
        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public MbPlaneInstance(MbRefItemPtr ptr) : 
            base(ptr)
        {
        }

        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">MbRefItem*</param>
        public unsafe MbPlaneInstance(global::MbRefItem* ptr) :
            base(ptr)
		{
		}

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets this method observe corrupted-state
        /// exceptions on .NET Framework; on .NET Core and later the attribute has no effect.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }

    /// <summary>
    /// The raw-pointer constructor is unsafe because it takes a global::MbRefItem* directly instead
    /// of the MbRefItemPtr wrapper.
    /// </summary>
    public class MbPointFrame : MbItem
    {
        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public MbPointFrame(MbRefItemPtr ptr) : 
            base(ptr)
        {
        }

        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">MbRefItem*</param>
        public unsafe MbPointFrame(global::MbRefItem* ptr) :
            base(ptr)
		{
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }

    public class MbSpaceInstance : MbItem
    {
        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public MbSpaceInstance(MbRefItemPtr ptr) : 
            base(ptr)
        {
        }

        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">MbRefItem*</param>
        public unsafe MbSpaceInstance(global::MbRefItem* ptr) :
            base(ptr)
		{
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false, the call goes straight to base.Dispose(false) without
            // passing through the try/finally.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }
}
