/*
 * Wraps a native property item and its typed variants. PropertyHandleBase keeps the raw pointer
 * with an ownership flag and deletes the native object through Module1 on Dispose or finalization,
 * only when it owns it. MbProperty adds the prompt and the changeability that every item shares,
 * reading and writing native memory directly. The Bool, Int, UInt, Double, NDouble, String and
 * Version subclasses store the same base pointer and only reinterpret it as their own native type.
 * StringProperty alone adds a reader for its value.
 */
using System;

namespace BelneNor
{
    public abstract partial class PropertyHandleBase : IDisposable
    {
        private unsafe global::MbProperty* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Ownership gates the delete, not the reset: the pointer is nulled even when it is
        /// borrowed, so the wrapper reads as empty afterwards.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbProperty(m_ptr); m_ptr = null; }

        protected unsafe global::MbProperty* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbProperty* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return m_pointerOwner;
            }
        }

        protected unsafe PropertyHandleBase(global::MbProperty* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~PropertyHandleBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Also true after Dispose, since disposal clears the pointer whether or not it deleted
        /// anything.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Replaces the pointer and flag together; the current object is deleted first only when
        /// needDeleteExistingObj is set, and only if it was owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbProperty* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// The disposing flag is not consulted, so this base does the same work whether called from
        /// Dispose or from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public abstract class MbProperty : PropertyHandleBase
    {
        internal unsafe global::MbProperty* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe global::MbProperty* NRef
        {
            get
            {
                return RootNPtr;
            }
        }

        public unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                // Takes the address as borrowed without deleting the current object, so disposing
                // afterwards leaves the new native object in place.
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }

        internal unsafe MbProperty(global::MbProperty* ptr, bool pointerOwner)
            : base(ptr, pointerOwner)
        {
        }

        public unsafe MbePrompt Prompt
        {
            get
            {
                // PropertyPromptRef yields the address of the prompt field; it is read as a 32-bit
                // int and cast to the managed enum.
                int prompt = *(int*)NativeMethods.PropertyPromptRef(RootNPtr);
                GC.KeepAlive(this);
                return (MbePrompt)prompt;
            }
            // Writes straight into the native field, so the change is visible at once to native
            // code and to every wrapper over the same object.
            set
            {
                *(int*)NativeMethods.PropertyPromptRef(RootNPtr) = (int)value;
                GC.KeepAlive(this);
            }
        }

        public unsafe bool IsChangeable
        {
            get
            {
                // GC.KeepAlive after each native call keeps the wrapper from being finalized, and
                // an owned object from being deleted, before the call returns.
                bool changeable = NativeMethods.PropertyIsChangeable(RootNPtr);
                GC.KeepAlive(this);
                return changeable;
            }
        }
    }

    public partial class BoolProperty : MbProperty
    {
        /// <summary>
        /// Hands the untyped pointer to the base; the typed NPtr and NRef below only cast it, so
        /// the caller must pass an object of the matching native type.
        /// </summary>
        internal unsafe BoolProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Hides the base NPtr with a cast to the native bool type; code holding the object as
        /// MbProperty still gets the base pointer.
        /// </summary>
        internal new unsafe global::BoolProperty* NPtr
        {
            get
            {
                return (global::BoolProperty*)RootNPtr;
            }
        }

        internal new unsafe global::BoolProperty* NRef
        {
            get
            {
                return (global::BoolProperty*)RootNPtr;
            }
        }

        /// <summary>
        /// Redeclared with new but identical to the base: the getter returns the base address and
        /// the setter adopts a borrowed pointer.
        /// </summary>
        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }
    }

    public partial class IntProperty : MbProperty
    {
        /// <summary>
        /// Same pattern as BoolProperty: the stored pointer is the base one, and the typed
        /// accessors reinterpret it as the native int type.
        /// </summary>
        internal unsafe IntProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal new unsafe global::IntProperty* NPtr
        {
            get
            {
                return (global::IntProperty*)RootNPtr;
            }
        }

        internal new unsafe global::IntProperty* NRef
        {
            get
            {
                return (global::IntProperty*)RootNPtr;
            }
        }

        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }
    }

    public partial class UIntProperty : MbProperty
    {
        /// <summary>
        /// Like the other variants, keeps no pointer of its own; NPtr and NRef cast the shared base
        /// pointer to the native unsigned type.
        /// </summary>
        internal unsafe UIntProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal new unsafe global::UIntProperty* NPtr
        {
            get
            {
                return (global::UIntProperty*)RootNPtr;
            }
        }

        internal new unsafe global::UIntProperty* NRef
        {
            get
            {
                return (global::UIntProperty*)RootNPtr;
            }
        }

        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }
    }

    public partial class DoubleProperty : MbProperty
    {
        /// <summary>
        /// DoubleProperty and NDoubleProperty below follow the same pattern, each casting the base
        /// pointer to its own native type.
        /// </summary>
        internal unsafe DoubleProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal new unsafe global::DoubleProperty* NPtr
        {
            get
            {
                return (global::DoubleProperty*)RootNPtr;
            }
        }

        internal new unsafe global::DoubleProperty* NRef
        {
            get
            {
                return (global::DoubleProperty*)RootNPtr;
            }
        }

        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }
    }

    public partial class NDoubleProperty : MbProperty
    {
        internal unsafe NDoubleProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal new unsafe global::NDoubleProperty* NPtr
        {
            get
            {
                return (global::NDoubleProperty*)RootNPtr;
            }
        }

        internal new unsafe global::NDoubleProperty* NRef
        {
            get
            {
                return (global::NDoubleProperty*)RootNPtr;
            }
        }

        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }
    }

    public partial class StringProperty : MbProperty
    {
        /// <summary>
        /// Besides the usual typed casts, exposes the native string content through value.
        /// </summary>
        internal unsafe StringProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal new unsafe global::StringProperty* NPtr
        {
            get
            {
                return (global::StringProperty*)RootNPtr;
            }
        }

        internal new unsafe global::StringProperty* NRef
        {
            get
            {
                return (global::StringProperty*)RootNPtr;
            }
        }

        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }

        public unsafe string value
        {
            get
            {
                // new string copies the native characters into a managed string, so the returned
                // text stays valid after this wrapper is disposed.
                string text = new string(NativeMethods.StringPropertyValue((global::StringProperty*)RootNPtr));
                GC.KeepAlive(this);
                return text;
            }
        }
    }

    public partial class VersionProperty : MbProperty
    {
        /// <summary>
        /// Adds only the typed pointer casts and MPtr over the base pointer.
        /// </summary>
        internal unsafe VersionProperty(global::MbProperty* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal new unsafe global::VersionProperty* NPtr
        {
            get
            {
                return (global::VersionProperty*)RootNPtr;
            }
        }

        internal new unsafe global::VersionProperty* NRef
        {
            get
            {
                return (global::VersionProperty*)RootNPtr;
            }
        }

        public new unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MbProperty*)value.ToPointer(), false, false);
            }
        }
    }
}
