/*
 * Wraps a native text object in a managed geometry entity and keeps its pointer in the base class
 * field m_pUmObj. The text's settings cover position, direction, alignment, size, style, wrapping
 * and masking. Every property and method casts that pointer to mcsText and forwards the call,
 * converting points, vectors, enums and strings on the way. Each then calls GC.KeepAlive(this), so
 * the wrapper stays reachable until the native call has returned. The constructors either build a
 * new native text in unmanaged memory or adopt a pointer from the caller, and Clone uses the
 * copying constructor so the copy gets its own native object.
 */
namespace Pelvira.Geometry
{
    using Pelvira;
    using Pelvira.Bim;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using _l = System.NullReferenceException;

    [Serializable]
    public partial class TextGeom : GeEntity3d, ICloneable, IMcStreamSerializable
    {
        /// <summary>
        /// Allocates a 200-byte unmanaged block, constructs the native text in it and passes kOwnIt
        /// to the base. After a successful Construct the block stays allocated, and the pointer
        /// Construct returns becomes m_pUmObj.
        /// </summary>
        public unsafe TextGeom() : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsText* textPtr;
                mcsText* block = (mcsText*) Marshal.AllocHGlobal(200);
                bool blockConstructed = false;
                try
                {
                    textPtr = (block != null) ? block->Construct() : null;
                    blockConstructed = true;
                }
                finally
                {
                    // Reached only when Construct throws. Freeing the block here keeps it from
                    // leaking, because no wrapper holds it yet.
                    if (!blockConstructed)
                    {
                        Marshal.FreeHGlobal((IntPtr) block);
                    }
                }
                this.m_pUmObj = textPtr;
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                // Any failure before constructed is set disposes the half-built wrapper through
                // the base class, and then the exception continues.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Adopts the caller's native pointer without copying it, and hands needDelete to the base
        /// unchanged.
        /// </summary>
        internal unsafe TextGeom(mcsText* inTxt, GeEntityDelFlag needDelete) : base(needDelete)
        {
            bool constructed = false;
            try
            {
                // A null pointer throws NullReferenceException, and the finally block then
                // disposes the wrapper.
                if (inTxt == null)
                {
                    throw new _l("Исключение в конструкторе объекта типа " + base.GetType().ToString());
                }
                this.m_pUmObj = inTxt;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Builds a fresh native text exactly as the parameterless constructor does, then copies
        /// inTxt into it, so the new wrapper does not hold inTxt's pointer. A null inTxt leaves the
        /// default text.
        /// </summary>
        internal unsafe TextGeom(mcsText* inTxt) : base(GeEntityDelFlag.kOwnIt)
        {
            bool constructed = false;
            try
            {
                mcsText* textPtr;
                mcsText* block = (mcsText*) Marshal.AllocHGlobal(200);
                bool blockConstructed = false;
                try
                {
                    textPtr = (block != null) ? block->Construct() : null;
                    blockConstructed = true;
                }
                finally
                {
                    if (!blockConstructed)
                    {
                        Marshal.FreeHGlobal((IntPtr) block);
                    }
                }
                this.m_pUmObj = textPtr;
                if (inTxt != null)
                {
                    textPtr->Copy(inTxt);
                }
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Exposes the raw native pointer to code in this assembly, such as Clone and IsEqualTo.
        /// </summary>
        [SpecialName]
        internal unsafe mcsText* op_Implicit()
        {
            return (mcsText*) this.m_pUmObj;
        }

        /// <summary>
        /// Serializes through the stream's native pointer and returns the native status unchanged,
        /// and read mirrors it.
        /// </summary>
        public virtual unsafe hresult write(McStream stream)
        {
            hresult result = ((mcsText*) this.m_pUmObj)->Write((McsStream*) stream.m_pS);
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe hresult read(McStream stream)
        {
            hresult result = ((mcsText*) this.m_pUmObj)->Read((McsStream*) stream.m_pS);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Always returns true, so callers may use write and read for this type.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SupportMcStreamSerialization()
        {
            return true;
        }

        public unsafe string Text
        {
            get
            {
                // The native string is copied into a new managed string, so the result no longer
                // depends on the native buffer.
                string str = BimCvt.convert(((mcsText*) this.m_pUmObj)->Text()->c_str());
                GC.KeepAlive(this);
                return str;
            }
        }

        public unsafe string TextStyle
        {
            get
            {
                string str = BimCvt.convert(((mcsText*) this.m_pUmObj)->TextStyle()->c_str());
                GC.KeepAlive(this);
                return str;
            }
        }

        public unsafe Point3d Origin
        {
            get
            {
                // The managed Point3d is built from the native origin while the wrapper is still
                // alive. The setter converts the managed point back through op_Implicit.
                Point3d point = new Point3d(((mcsText*) this.m_pUmObj)->Origin());
                Point3d point2 = point;
                GC.KeepAlive(this);
                return point2;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetOrigin(value.op_Implicit());
                GC.KeepAlive(this);
            }
        }

        public unsafe Vector3d Direction
        {
            get
            {
                Vector3d vector = new Vector3d(((mcsText*) this.m_pUmObj)->Direction());
                Vector3d vector2 = vector;
                GC.KeepAlive(this);
                return vector2;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetDirection(value.op_Implicit());
                GC.KeepAlive(this);
            }
        }

        public unsafe HorizTextAlign HorizAlign
        {
            get
            {
                // The managed and native alignment enums are cast by number, so their member
                // values have to stay in step.
                HorizTextAlign align = (HorizTextAlign) ((mcsText*) this.m_pUmObj)->HorizAlign();
                GC.KeepAlive(this);
                return align;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetHorizAlign((McsHorizTextAlignEnum) value);
                GC.KeepAlive(this);
            }
        }

        public unsafe VertTextAlign VertAlign
        {
            get
            {
                VertTextAlign align = (VertTextAlign) ((mcsText*) this.m_pUmObj)->VertAlign();
                GC.KeepAlive(this);
                return align;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetVertAlign((McsVertTextAlignEnum) value);
                GC.KeepAlive(this);
            }
        }

        public unsafe double Width
        {
            get
            {
                // The native getter returns a pointer, which is dereferenced here so the caller
                // gets a copy of the value.
                double width = *((mcsText*) this.m_pUmObj)->Width();
                GC.KeepAlive(this);
                return width;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetWidth(value);
                GC.KeepAlive(this);
            }
        }

        public unsafe double Height
        {
            get
            {
                double height = *((mcsText*) this.m_pUmObj)->Height();
                GC.KeepAlive(this);
                return height;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetHeight(value);
                GC.KeepAlive(this);
            }
        }

        public unsafe double Oblique
        {
            get
            {
                double oblique = *((mcsText*) this.m_pUmObj)->Oblique();
                GC.KeepAlive(this);
                return oblique;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetOblique(value);
                GC.KeepAlive(this);
            }
        }

        public unsafe double Scale
        {
            get
            {
                double scale = *((mcsText*) this.m_pUmObj)->Scale();
                GC.KeepAlive(this);
                return scale;
            }
            set
            {
                ((mcsText*) this.m_pUmObj)->SetScale(value);
                GC.KeepAlive(this);
            }
        }

        public unsafe bool IsWordWrap
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool wordWrap = ((mcsText*) this.m_pUmObj)->IsWordWrap();
                GC.KeepAlive(this);
                return wordWrap;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((mcsText*) this.m_pUmObj)->SetWordWrap(value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Transforms the native text in place and returns this same instance, not a copy.
        /// </summary>
        public override unsafe object TransformBy(Matrix3d tfm)
        {
            ((mcsText*) this.m_pUmObj)->Transform(tfm.op_Implicit());
            GC.KeepAlive(this);
            return this;
        }

        /// <summary>
        /// A null boundBlock is replaced by a new BoundBlock, and because the parameter is ref, the
        /// caller's variable then refers to it.
        /// </summary>
        public unsafe void Prepare([In, Out] ref BoundBlock boundBlock)
        {
            if (boundBlock == null)
            {
                boundBlock = new BoundBlock();
            }
            ((mcsText*) this.m_pUmObj)->Prepare(boundBlock.m_pboundBlock);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Passes a null bound-block pointer to the native Prepare.
        /// </summary>
        public unsafe void Prepare()
        {
            ((mcsText*) this.m_pUmObj)->Prepare((McsBoundBlock*) 0L);
            GC.KeepAlive(this);
        }

        public unsafe bool MaskBackground
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool maskBackground = ((mcsText*) this.m_pUmObj)->GetMaskBackground();
                GC.KeepAlive(this);
                return maskBackground;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((mcsText*) this.m_pUmObj)->SetMaskBackground(value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Matches only geTextGeom itself, and no other entity id is accepted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(GeEntityId entType)
        {
            return (entType == GeEntityId.geTextGeom);
        }

        public override GeEntityId Type
        {
            get
            {
                return GeEntityId.geTextGeom;
            }
        }

        /// <summary>
        /// Goes through the copying constructor, so the clone owns a separate native text object
        /// rather than this one's pointer.
        /// </summary>
        public override unsafe object Clone()
        {
            return new TextGeom(this.op_Implicit());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool IsEqualTo(object cw, Tolerance tol)
        {
            if (cw == null)
            {
                return false;
            }
            // Requires the exact TextGeom type, so a subclass instance compares unequal even with
            // identical content.
            if (cw.GetType() != typeof(TextGeom))
            {
                GC.KeepAlive(this);
                return false;
            }
            // Otherwise the native comparison decides, using the tolerance converted to its native
            // form.
            bool equal = ((mcsText*) this.m_pUmObj)->IsEqualTo(((TextGeom) cw).op_Implicit(), tol.op_Implicit());
            GC.KeepAlive(this);
            return equal;
        }
    }
}
