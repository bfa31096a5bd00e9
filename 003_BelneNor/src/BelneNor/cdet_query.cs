/*
 * Defines the managed base for native collision queries and the nested types that go with it.
 * cdet_query holds the native query address in the inherited MPtr and exposes it only as a typed
 * pointer. Its constructors are protected, so instances come only from subclasses such as
 * cdet_query_wrapper, cdet_first_collided and cdet_query_result. The nested geom_element and
 * cback_data wrap native objects the same way, and two int-backed enums name integer codes.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public class cdet_query : WrappedObject
    {
        /// <summary>
        /// Exposes a native geom_element at the inherited MPtr address as typed pointers; both
        /// constructors are public and pass the address and autodelete flag to WrappedObject.
        /// </summary>
        public class geom_element : WrappedObject
        {
            internal unsafe global::cdet_query.geom_element*       NPtr
            {
                get
                {
                    IntPtr nativePointer    = MPtr;
                    return (global::cdet_query.geom_element*) nativePointer.ToPointer();
                }
            }
            internal unsafe global::cdet_query.geom_element*       NRef
            {
                get
                {
                    IntPtr nativePointer    = MPtr;
                    return (global::cdet_query.geom_element*) nativePointer.ToPointer();
                }
            }
            internal override        nint              SysIntPtr
            {
                get
                {
                    return MPtr;
                }
            }
            /// <summary>
            /// Installs a different native element; the base class applies the ownership and delete
            /// flags.
            /// </summary>
            internal unsafe            void              ReplaceNPtr(global::cdet_query.geom_element* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
            {
                nint                      @new         = new IntPtr(ptr);
                base.ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
            }
            public geom_element(nint ptr, [MarshalAs(UnmanagedType.U1)]bool autodelete) : base(ptr, autodelete)
            {
            }
            
            public geom_element(nint ptr) : base(ptr)
            {

            }

            }
            
        /// <summary>
        /// Exposes a native cback_data object at the inherited MPtr address through NPtr and NRef,
        /// both of which return the same typed pointer.
        /// </summary>
        public class cback_data : WrappedObject
        {
            internal unsafe global::cdet_query.cback_data*       NPtr
            {
                get
                {
                    IntPtr nativePointer    = MPtr;
                    return (global::cdet_query.cback_data*) nativePointer.ToPointer();
                }
            }
            internal unsafe global::cdet_query.cback_data*       NRef
            {
                get
                {
                    IntPtr nativePointer    = MPtr;
                    return (global::cdet_query.cback_data*) nativePointer.ToPointer();
                }
            }
            internal override        nint              SysIntPtr
            {
                get
                {
                    return MPtr;
                }
            }
            internal unsafe            void              ReplaceNPtr(global::cdet_query.cback_data* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
            {
                nint                      @new         = new IntPtr(ptr);
                base.ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
            }
            public cback_data(nint ptr, [MarshalAs(UnmanagedType.U1)]bool autodelete) : base(ptr, autodelete)
            {
            }
            
            public cback_data(nint ptr) : base(ptr)
            {

            }

            }
            
        /// <summary>
        /// Int-backed codes. Because enum values are plain integers, a native int outside 0 to 4
        /// still converts to this type without error.
        /// </summary>
        public enum cback_res : int
        {
            CBACK_VOID       = 0,
            CBACK_SUFFICIENT = 1,
            CBACK_SKIP       = 2,
            CBACK_NEED       = 3,
            CBACK_BREAK      = 4,
            /// <summary>
            /// Shares value 0 with CBACK_VOID, so the two compare equal and formatting 0 as text
            /// may print either name.
            /// </summary>
            CBACK_SEARCH_MORE = 0
        }
        
        /// <summary>
        /// Codes 0 to 7 in declaration order, with each name having its own value.
        /// </summary>
        public enum message : int
        {
            CDET_NONE                      = 0,
            CDET_QUERY_STARTED             = 1,
            CDET_STARTED                   = 2,
            CDET_FINISHED                  = 3,
            CDET_NO_INTERSECTION           = 4,
            CDET_TOUCHED                   = 5,
            CDET_INTERSECTED               = 6,
            CDET_INCLUDED                  = 7
        }
        
        /// <summary>
        /// NRef and NPtr return the same pointer, read from MPtr at the time of the call.
        /// </summary>
        internal unsafe global::cdet_query*       NRef
        {
            get
            {
                IntPtr nativePointer    = MPtr;
                return (global::cdet_query*) nativePointer.ToPointer();
            }
        }
        
        internal unsafe global::cdet_query*       NPtr
        {
            get
            {
                IntPtr nativePointer    = MPtr;
                return (global::cdet_query*) nativePointer.ToPointer();
            }
        }
        
        internal override        nint              SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        /// <summary>
        /// Installs a different native query; the base class uses the flags to decide ownership of
        /// the new pointer and whether to delete the old one.
        /// </summary>
        internal unsafe            void              ReplaceNPtr(global::cdet_query* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            nint                      @new         = new IntPtr(ptr);
            base.ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        
        /// <summary>
        /// Protected, so only subclasses can wrap an address as a cdet_query.
        /// </summary>
        protected cdet_query(nint ptr, [MarshalAs(UnmanagedType.U1)]bool autodelete) : base(ptr, autodelete)
        {
        }
            
        protected cdet_query(nint ptr) : base(ptr)
        {

        }
    }
}
