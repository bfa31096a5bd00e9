/*
 * Wraps a native IMcStdPart as an entity with parameter collections and view-type flags. GetImpObj
 * resolves and caches the typed pointer through a StdPartHandle, and mcs_reset clears that cache
 * before the base reset. Public and Protected each create their ExValueCollection on first access
 * and return the same instance afterwards. The remaining members are overload shortcuts, a
 * serialization switch and a conversion of view flags to text.
 */
using System;
using System.Collections.Generic;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using System.Runtime.InteropServices;
using Pelvira.Symbols.Specification;
using Pelvira.Mc3D;

namespace Pelvira.Objects
{
    public partial class McParametricObject:McCdEntity, I3dQueryable 
    {
        [NonSerialized()]
        unsafe internal IMcStdPart* m_pClass;

        unsafe internal McParametricObject(IMcStdPart* p) : base((IMcCdEntity*)p)
        {
        }

        /// <summary>
        /// The first call builds a StdPartHandle over GetIntPtr, keeps its StdPartPointer and
        /// disposes the handle; the pointer is reused until mcs_reset.
        /// </summary>
        unsafe internal IMcStdPart* GetImpObj() 
        { 
            if (m_pClass == null)
                using (var p = new StdPartHandle((IUnknown*)GetIntPtr()))
                    m_pClass = p.StdPartPointer;
            return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(
	        [MarshalAs(UnmanagedType.I1)] bool bCallFromDispose )
        {
	        m_pClass = null;
	        base.mcs_reset(bCallFromDispose);
        }
        public ExValueCollection m_Public;
        /// <summary>
        /// Created once with isPublic true and cached in m_Public. Because that field is public,
        /// assigning null to it makes the next access build a fresh collection.
        /// </summary>
        public ExValueCollection Public
        {
            get
            {
                if (m_Public == null)
                    m_Public = new ExValueCollection(this, true);
                return m_Public;
            }
        }
        public ExValueCollection m_Protected;
        /// <summary>
        /// Same lazy pattern as Public, but with isPublic false and cached in m_Protected.
        /// </summary>
        public ExValueCollection Protected
        {
            get
            {
                if (m_Protected == null)
                    m_Protected = new ExValueCollection(this, false);
                return m_Protected;
            }
        }
        public SolidBody m__pCachedSolidBody;

        /// <summary>
        /// Forwards to the two-argument overload with null as the second argument.
        /// </summary>
        public Boolean CallMethod(String methodName) 
        {
            return CallMethod(methodName, null);
        }    

        /// <summary>
        /// Returning true opts this type into McStream serialization.
        /// </summary>
        public override Boolean SupportMcStreamSerialization()
        {
            return true;
        }

        /// <summary>
        /// Direction and scalable-block flags all sit inside the bits of ViewTypeFilter (0xFF0000).
        /// Masking a combined value with it keeps only these bits; for example, 0x020123 &amp;
        /// 0xFF0000 = 0x020000, which is Front.
        /// </summary>
        public enum ViewType {
            Front = 0x020000,
            Back = 0x400000,
            CodirectX = 0x040000,
            ContrDirectX = 0x080000,
            ContrDirectY = 0x200000,
            CodirectY = 0x100000,
            ViewTypeFilter = 0xFF0000
            , VIEW_SCALABLE_BLOCK = 0x010000 // a scalable block, not one of the directions
        }

        /// <summary>
        /// Dimension (0x900) contains the 0x100 bit that Hidden uses, so a mask test for Hidden
        /// also matches Dimension.
        /// </summary>
        public enum VidType {
            Simple = 0xF0,
            WithAspect = 0x200,
            Dimension = 0x900,
            Hidden = 0x100,
        }

        /// <summary>
        /// The flag is passed to the native side as an int, and the native string it produces is
        /// converted to a managed String.
        /// </summary>
        public static unsafe String ViewTypeToString(McParametricObject.ViewType viewType)
        {
            return Module1.PointerToString(Module1.GetStringBuffer(Module1.VidFlag2StringDyn((int)viewType)));
        }

        /// <summary>
        /// Default overload that passes 0 and true for the two trailing arguments.
        /// </summary>
        public static McParametricObject CreateJointInteractive(IEnumerable<double> HolesDepths)
        { return CreateJointInteractive(HolesDepths, 0, true); }
    }
}
