/*
 * Read-only view of a native vertex record held by VertexInfoWrapper. Each getter passes RootNPtr
 * to one Module1 function and returns its value, casting integer results to EnMLVertexTracingType
 * or EnMLInnerTipType where needed. GC.KeepAlive(this) follows every native call so the finalizer
 * cannot free the record while it is being read.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// Описание свойств вершин мультилинии
    sealed public class StVertexOfMultilineInfo : VertexInfoWrapper
    {
        unsafe internal global::StVertexOfMultilineInfo* NPtr { get { return RootNPtr; } }

        unsafe internal global::StVertexOfMultilineInfo* NRef { get { return RootNPtr; } }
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
                    // The pointer is attached without ownership and the earlier one is not
                    // released, so disposal never frees a record set this way.
                    ReplaceNPtr((global::StVertexOfMultilineInfo*)value.ToPointer(), false, false);
                }
            }
        }

        /// <summary>
        /// Internal constructor: code in the assembly chooses whether disposal frees the record.
        /// </summary>
        unsafe internal StVertexOfMultilineInfo(global::StVertexOfMultilineInfo* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
            : base(ptr, pointerOwner) { }

        public  EnMLVertexTracingType GetTracingType()
        {
            EnMLVertexTracingType sharpResult = default;
            unsafe
            {
                // The cast does not check the value, so an integer outside the enum's named
                // members comes back as an unnamed enum value.
                sharpResult = (EnMLVertexTracingType)Module1.lun(RootNPtr);
                GC.KeepAlive(this);
            }
            return sharpResult;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSmoothJoint()
        {
            unsafe
            {
                bool Result = default;
                Result = Module1.lum(RootNPtr);
                GC.KeepAlive(this);
        return Result;
            }
        }

        public  double GetSpecFilletRad()
        {
            double sharpResult = default;
            unsafe
            {
                // The radius is returned as native code gives it, with no check or conversion
                // here.
                sharpResult = Module1.lul(RootNPtr);
                GC.KeepAlive(this);
            }
            return sharpResult;
        }

        public  EnMLInnerTipType GetTipType()
        {
            EnMLInnerTipType sharpResult = default;
            unsafe
            {
                // As in GetTracingType, the cast does not reject an integer from luk that matches
                // no named member.
                sharpResult = (EnMLInnerTipType)Module1.luk(RootNPtr);
                GC.KeepAlive(this);
            }
            return sharpResult;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsFirstSegTip()
        {
            unsafe
            {
                bool Result = default;
                Result = Module1.luj(RootNPtr);
                GC.KeepAlive(this);
        return Result;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsFilletTracing()
        {
            unsafe
            {
                bool Result = default;
                Result = Module1.lui(RootNPtr);
                GC.KeepAlive(this);
        return Result;
            }
        }
    }
}
