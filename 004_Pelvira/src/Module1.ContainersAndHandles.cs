internal partial class Module1
{
    // delete(void*, ulong): native operator delete without a library name (an extern that stops Module1 from loading); its stand-in is in stubs/Native/004.

    // mcReleaseGCVictims: native entry point without a library name; its stand-in is in stubs/Native/004.

    // mcHasGCVictims: native entry point without a library name; its stand-in is in stubs/Native/004.

    internal static unsafe void eik(std.km* a, std.km* _Right)
    {
        // Runs eic on both pointers first and only then eij on _Right alone. Swapping the two
        // calls would change the state of _Right that eic sees.
        eic(a, _Right);
        eij(_Right);
    }

    /// <summary>
    /// The body is empty, so the chain eip → eio → ein does nothing beyond the pointer casts.
    /// </summary>
    internal static unsafe void ein(std.lh._Bxty* a)
    {
    }

    internal static unsafe void eio(std.lh* a)
    {
        // Reinterprets the same address as its _Bxty part without adding any offset. That part
        // therefore has to sit at the very start of std.lh.
        ein((std.lh._Bxty*)a);
    }

    internal static unsafe void eip(std.kt* a)
    {
        // Casts std.kt to std.lh by address only and forwards, so eip ends in the empty ein.
        eio((std.lh*)a);
    }

    internal static unsafe std.ko* hqo(std.kt* a)
    {
        // A pure reinterpretation: the std.ko pointer returned is the std.kt address, unchanged.
        return (std.ko*)a;
    }

    internal static unsafe std.ko* hqp(std.km* a)
    {
        // Together with hqo, gives the std.ko view of a std.km at the same address. That view has
        // the type eiu and eit take as their allocator argument.
        return hqo((std.kt*)a);
    }

    internal static unsafe void eir(sbyte** _Obj)
    {
    }

    internal static unsafe void eis(std.lh* a)
    {
    }

    internal static unsafe void eit(std.ko* a, sbyte* _Ptr, ulong _Count)
    {
        // The allocator argument a is never used. Only the pointer and the count reach ejg, and
        // for one-byte sbyte elements the byte count equals _Count.
        ejg(_Ptr, _Count);
    }

    internal static unsafe void eiu(std.ko* _Al, sbyte* _Old_ptr, ulong _Capacity)
    {
        // Releases one element more than the capacity. For example, a capacity of 15 passes 16 to
        // eit, and then 16 bytes to ejg. Inside unchecked, a capacity of ulong.MaxValue wraps to 0
        // instead of throwing.
        eit(_Al, _Old_ptr, _Capacity + unchecked((ulong)(1ul)));
    }

    internal static unsafe void eiv(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    internal static unsafe void eiy(std.la._Bxty* a)
    {
    }

    internal static unsafe void eiz(std.la* a)
    {
        // Same empty-destructor chain as eio/ein, here for std.la, whose _Bxty view sits at offset
        // zero.
        eiy((std.la._Bxty*)a);
    }

    internal static unsafe void eja(std.ld* a)
    {
        // Casts std.ld to std.la by address, so eja also ends in the empty eiy.
        eiz((std.la*)a);
    }

    internal static unsafe void ejb(std._Container_base0* a)
    {
    }

    internal static unsafe std.lc* hqk(std.ld* a)
    {
        // Returns the same address typed as std.lc, the type ejh and eji take as their allocator
        // argument for char buffers.
        return (std.lc*)a;
    }

    internal static unsafe std.lc* hql(std.lb* a)
    {
        // hql reaches std.lc through std.ld with no offset at any step.
        return hqk((std.ld*)a);
    }

    internal static unsafe void ejd(char** _Obj)
    {
    }

    internal static unsafe void eje(std.la* a)
    {
    }

    internal static unsafe void ejh(std.lc* a, char* _Ptr, ulong _Count)
    {
        // Converts a count of 2-byte chars to bytes: 8 chars become 16 bytes for ejg. The
        // allocator argument is ignored.
        ejg(_Ptr, _Count * (ulong)(2u));
    }

    internal static unsafe void eji(std.lc* _Al, char* _Old_ptr, ulong _Capacity)
    {
        // As with eiu, adds one element before freeing. A capacity of 7 becomes 8 chars, which ejh
        // turns into 16 bytes.
        ejh(_Al, _Old_ptr, _Capacity + unchecked((ulong)(1ul)));
    }

    internal static unsafe void ejj(char* _Left, char* _Right)
    {
        *((ushort*)_Left) = *((ushort*)_Right);
    }

    internal static unsafe lo* ejn(lo* a)
    {
        // Runs ejm on the storage and returns the same pointer, so the call can be used as an
        // expression.
        ejm(a);
        return a;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ejp(lo* a, char* wstrMessage, sbyte* FileName, int Line, uint format, uint color)
    {
        // A pure forwarder to ejo. The U1 attribute makes the bool marshal as a single byte.
        return ejo(a, wstrMessage, FileName, Line, format, color);
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ad.__clr_placement_new_t __unnamed002)
    {
        // Placement form of new: nothing is allocated, the size is ignored, and the caller's
        // storage _Where comes back unchanged. The tag type only selects this overload.
        return _Where;
    }

    internal static void ejr()
    {
        // Keeps only bit 0 of the options value. Options 5 (binary 101) sets bdl true; options 4
        // (100) sets it false.
        bdl = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ejs()
    {
        // Tests bit 2 after shifting right by two. Options 4 or 5 give true; options 3 (binary
        // 011) gives false.
        bdn = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ay.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ejt()
    {
        // Same bit-0 test as ejr, stored in bob.
        bob = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eju()
    {
        // Same bit-2 test as ejs, stored in bod.
        bod = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ejv(gd* a)
    {
        // Reads the first eight bytes of gd as one 64-bit value and returns true only when it is
        // zero.
        return ((*((long*)a)) == 0L);
    }

    /// <summary>
    /// Empty partner of the placement new for af: that new took no memory, so there is nothing to
    /// release.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, af.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, af.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ejx()
    {
        bok = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ejy()
    {
        bom = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe int* ejz(gp* a, int nIndex)
    {
        // Widens the int index to long before ekb. Sign extension keeps -1 as -1L instead of
        // turning it into a large positive value.
        return ekb(a, ((long)(nIndex)));
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, aa.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ekd()
    {
        bou = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eke()
    {
        bow = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe mcsGeomEntArray* dxr(mcsGeomEntArray* a, mcsGeomEntArray* source)
    {
        // Casts both arrays to gm, copies through dxq and returns the destination, so the call can
        // be chained like an assignment.
        dxq(((gm*)(a)), ((gm*)(source)));
        return a;
    }

    internal static unsafe mcsGeomEntArray* hpk(mcsGeomEntArray* a, mcsGeomEntArray* source)
    {
        // Same shape as dxr, but delegates to dpw instead of dxq.
        dpw(((gm*)(a)), ((gm*)(source)));
        return a;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ag.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ag.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ekm()
    {
        bpg = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ekn()
    {
        bpi = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSupportedEntityType(Pelvira.Geometry.GeEntityId id)
    {
        // Only the twenty entity kinds listed below return true. Every other GeEntityId value,
        // including any not named here, falls to default and returns false.
        switch (id)
        {
            case Pelvira.Geometry.GeEntityId.geNurbSurface:
            case Pelvira.Geometry.GeEntityId.geSphere:
            case Pelvira.Geometry.GeEntityId.geCircArc3d:
            case Pelvira.Geometry.GeEntityId.geEllipArc3d:
            case Pelvira.Geometry.GeEntityId.geLine3d:
            case Pelvira.Geometry.GeEntityId.geLineSeg3d:
            case Pelvira.Geometry.GeEntityId.gePlane:
            case Pelvira.Geometry.GeEntityId.geCylinder:
            case Pelvira.Geometry.GeEntityId.geTorus:
            case Pelvira.Geometry.GeEntityId.geCone:
            case Pelvira.Geometry.GeEntityId.geNurbCurve3d:
            case Pelvira.Geometry.GeEntityId.geHatch:
            case Pelvira.Geometry.GeEntityId.geRepeatedShape:
            case Pelvira.Geometry.GeEntityId.geDimArrow:
            case Pelvira.Geometry.GeEntityId.geArrow:
            case Pelvira.Geometry.GeEntityId.geTextGeom:
            case Pelvira.Geometry.GeEntityId.geTriangle:
            case Pelvira.Geometry.GeEntityId.geMesh:
            case Pelvira.Geometry.GeEntityId.geObjGeomRef:
            case Pelvira.Geometry.GeEntityId.geMcPolyline:
            {
                return true;
            }

            default:
            {
                return false;
            }
        }
    }

    internal static unsafe void delete(void* A_0, void* A_1, l.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, l.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ekp()
    {
        // Same bit-0 extraction from _eds_GetArrOptions, stored in bqa.
        bqa = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ekq()
    {
        // Same bit-2 extraction, stored in bqc.
        bqc = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, be.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, be.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eks()
    {
        bqk = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ekt()
    {
        bqm = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, bb.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bb.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ekv()
    {
        bqt = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ekw()
    {
        bqv = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ar.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ar.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eky()
    {
        brd = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ekz()
    {
        brf = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ah.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ah.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ela()
    {
        brj = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void elb()
    {
        brl = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe uint* elc(lt* a, int nIndex)
    {
        // Unlike its neighbours, passes the int index straight to elh without widening it to long.
        return elh(a, nIndex);
    }

    internal static unsafe McGeVector3d* hpl(gc* a, int nIndex)
    {
        // Widens nIndex to long before hpu, the same pattern as ejz.
        return hpu(a, ((long)(nIndex)));
    }

    internal static unsafe McGePoint3d* hpp(gn* a, int nIndex)
    {
        return hpv(a, ((long)(nIndex)));
    }

    internal static unsafe int* hqq(gp* a, int nIndex)
    {
        return hqr(a, ((long)(nIndex)));
    }

    internal static unsafe void delete(void* A_0, void* A_1, bj.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bj.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void elr()
    {
        brs = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void els()
    {
        bru = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe int elt(IMcGeomAlgoExtension* a, McGeCompositeCurve3d* contour, McGeCurve3dOffsetData* ofsData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStoreAsTestSample)
    {
        // Ignores every argument and returns a fixed negative status, so this offset entry point
        // fails on every call.
        return (unchecked((int)(-2147467263)));
    }

    internal static unsafe int elu(IMcGeomAlgoExtension* a)
    {
        // Always returns 0 and never reads the interface pointer.
        return (0);
    }

    internal static unsafe int elv(IMcGeomAlgoExtension* a, int idxSample)
    {
        // Returns the same fixed negative status as elt, whatever the sample index.
        return (unchecked((int)(-2147467263)));
    }

    internal static unsafe int elw(IMcGeomAlgoExtension* a, McGeOffsetCurve3d* ofsCrv, McGeNurbCurve3d** pApproxSpline, double dtol)
    {
        // Returns the fixed negative status and never writes *pApproxSpline, so a caller must not
        // read that output after this call.
        return (unchecked((int)(-2147467263)));
    }

    internal static unsafe void initGeomExt()
    {
        // Gets 16 raw bytes from the sized operator new; the cast requires CNetGeomAlgoExt to fit
        // in that block.
        CNetGeomAlgoExt* pAlloc = ((CNetGeomAlgoExt*)(@new(((ulong)(16u)))));
        bool bConstructed = false;
        CNetGeomAlgoExt* pGeomExt;
        try
        {
            // When the allocation gives null, construction is skipped and the global receives null
            // instead of an exception.
            if ((null != pAlloc))
            {
                pGeomExt = elx(pAlloc);
            }
            else
            {
                pGeomExt = null;
            }

            // Set only after elx returns. If elx throws, the finally block still sees false and
            // frees the raw block, so it is not lost.
            bConstructed = true;
        }
        finally
        {
            if ((!bConstructed))
            {
                // The size passed back must match the 16 given to @new, because the sized delete
                // is used.
                delete(pAlloc, ((ulong)(16u)));
            }
        }

        // The global is written only after construction succeeded, so it never points at a
        // half-built object.
        gpNativeGeomAlgoExt = pGeomExt;
    }

    internal static unsafe McGeCurveIndex* emf(lu* a, int nIndex)
    {
        return eml(a, ((long)(nIndex)));
    }

    internal static unsafe ga* emg(ga* a, void* newElement)
    {
        // Appends the element through emj and returns the same array pointer, operator-style.
        emj(a, newElement);
        return a;
    }

    internal static unsafe lv* emh(lv* a, McGeCurve3d** newElement)
    {
        // Same append-and-return pattern, through emm, for the McGeCurve3d* array.
        emm(a, newElement);
        return a;
    }

    internal static unsafe gp* emi(gp* a, int newElement)
    {
        // Same pattern for the int array, through dpi.
        dpi(a, newElement);
        return a;
    }

    internal static unsafe void** emz(void** objref)
    {
        // Identity helper: returns its argument unchanged, as do the other objref helpers below.
        return objref;
    }

    internal static unsafe McGeCurve3d** enb(McGeCurve3d** objref)
    {
        return objref;
    }

    internal static unsafe lu* enc(lu* objref)
    {
        return objref;
    }

    internal static uint enq(int key)
    {
        // Reinterprets the bits without range checks. A key of -1 becomes 4294967295, and
        // non-negative keys keep their value.
        return unchecked((uint)(key));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool enr(int* pElement1, int* pElement2)
    {
        // Compares the pointed-to ints, not the addresses: two different pointers that both hold 7
        // compare equal.
        return ((byte)((((*pElement1) == (*pElement2)) ? 1 : 0)) != 0);
    }

    internal static unsafe int** enz(int** objref)
    {
        return objref;
    }

    internal static unsafe lu** eoa(lu** objref)
    {
        return objref;
    }

    internal static unsafe void delete(void* A_0, void* A_1, w.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, w.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eok()
    {
        btl = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eol()
    {
        btn = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ax.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ax.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eon()
    {
        bwk = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eoo()
    {
        bwm = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ai.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eop()
    {
        bwq = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eoq()
    {
        bws = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, av.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, av.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eos()
    {
        bwz = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eot()
    {
        bxb = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe McGeCurveIndex* hqs(lu* a, int nIndex)
    {
        // Widens the index to long before hqt, matching hqs's sibling emf, which calls eml.
        return hqt(a, ((long)(nIndex)));
    }

    /// <summary>
    /// The slot epe returns for key is reinterpreted as a double and overwritten, so that slot must
    /// be eight bytes wide and hold a double.
    /// </summary>
    internal static unsafe void eow(lz* a, int key, double newValue)
    {
        *((double*)(epe(a, key))) = newValue;
    }

    internal static unsafe void epf(lx* a)
    {
        // Start 0 with count -1 makes enx cover every element. epl runs only after that pass.
        enx(a, 0L, (-1L));
        epl(a);
    }

    internal static unsafe int** epg(lx* a)
    {
        // Reads the first pointer-sized field of lx as its int* buffer.
        return (*((int***)(a)));
    }

    internal static unsafe void eph(ma* a)
    {
        // Same two-step teardown as epf: first the full range 0..-1 through epm, then epn.
        epm(a, 0L, (-1L));
        epn(a);
    }

    internal static unsafe lu** epi(ly* a)
    {
        // Reads the first pointer-sized field of ly as its lu* buffer.
        return (*((lu***)(a)));
    }

    internal static unsafe double** eqa(double** objref)
    {
        return objref;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool eqc(mapidx* a, int i)
    {
        // Compares the first int stored in mapidx with i, strictly. A stored 3 with i = 5 gives
        // true; with i = 3 it gives false.
        return ((byte)((((*((int*)(a))) < i) ? 1 : 0)) != 0);
    }

    internal static unsafe void eqh(mapidx* a)
    {
        // A thin wrapper that hands the whole mapidx to eqg.
        eqg(a);
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bg.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eqj()
    {
        bxi = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eqk()
    {
        bxk = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool Equ(double r1, double r2, double rTolerance)
    {
        // The tolerance bound is inclusive and the order of r1 and r2 does not matter. Equ(1.0,
        // 1.5, 0.5) is true, a negative tolerance is always false, and a NaN argument gives false.
        return (System.Math.Abs(((double)((r2 - r1)))) <= rTolerance);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool erf(McsStringW* s1, char* s2)
    {
        // Returns true when dtk returns anything other than 0, and false only when dtk returns 0.
        return (!(((0) == (dtk(s1, s2)))));
    }

    internal static unsafe McsStringW* erh(mcsText* a)
    {
        // Treats the start of mcsText as its McsStringW, with no offset.
        return ((McsStringW*)(a));
    }

    internal static unsafe void delete(void* A_0, void* A_1, aw.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, aw.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void erj()
    {
        bzi = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void erk()
    {
        bzk = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bd.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void erm()
    {
        // Bit 0 of the options again, stored in cap.
        cap = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ern()
    {
        // Bit 2 of the options again, stored in car.
        car = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, bk.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bk.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void erq()
    {
        cay = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void err()
    {
        cba = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ab.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ab.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void ert()
    {
        cbi = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eru()
    {
        cbk = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ac.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, ac.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void erv()
    {
        cbo = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void erw()
    {
        cbq = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe IMcHash* erx(std.mb* a)
    {
        // erx reaches the IMcHash pointer by viewing the same address as std.mc.
        return ery(((std.mc*)(a)));
    }

    internal static unsafe IMcHash* ery(std.mc* a)
    {
        // Reads the first pointer-sized field as the IMcHash pointer; nothing is reference-counted
        // here.
        return (*((IMcHash**)(a)));
    }

    // delete: built from 032's Module1 (same helper).

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, az.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void erz()
    {
        cbv = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void esa()
    {
        cbx = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, m.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, m.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void esb()
    {
        cce = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void esc()
    {
        ccg = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe long* esd(me* a, int nIndex)
    {
        // Widens the index to long before esh; hqu below does the same with hqx.
        return esh(a, ((long)(nIndex)));
    }

    internal static unsafe byte* esf(md* a, int nIndex)
    {
        return esg(a, ((long)(nIndex)));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool esj(mg* a, char* wstrMessage, sbyte* FileName, int Line, uint format, uint color)
    {
        // Forwards all six arguments unchanged to esl, like ejp does for lo.
        return esl(a, wstrMessage, FileName, Line, format, color);
    }

    internal static unsafe mg* esk(mg* a)
    {
        // Runs esm on the storage and returns it, in the same style as ejn.
        esm(a);
        return a;
    }

    internal static unsafe long* hqu(me* a, int nIndex)
    {
        return hqx(a, ((long)(nIndex)));
    }

    internal static unsafe byte* hqv(md* a, int nIndex)
    {
        return hqw(a, ((long)(nIndex)));
    }

    internal static unsafe mcsWorkID* ess(gr* a, int nIndex)
    {
        // Widens the index to long before esr.
        return esr(a, ((long)(nIndex)));
    }

    internal static unsafe double* hqd(go* a, int nIndex)
    {
        return hqc(a, ((long)(nIndex)));
    }

    internal static unsafe mcsWorkID* esv(mcsWorkID* objref)
    {
        return objref;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe mcsWorkID* dtv(mcsWorkID* a, mcsWorkID* SrcID)
    {
        // Assignment-style helper: copies SrcID into a through dzo and returns a for chaining.
        dzo(a, SrcID);
        return a;
    }

    internal static unsafe char** esy(char** objref)
    {
        return objref;
    }

    internal static unsafe void delete(void* A_0, void* A_1, an.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, an.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void etb()
    {
        cco = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void etc()
    {
        ccq = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool etg(string assemblyFullName, ref System.Reflection.Assembly loadedAssembly)
    {
        // Checks that the file exists first, so a missing path returns false and leaves
        // loadedAssembly unchanged. Other failures inside LoadFrom still throw.
        if (System.IO.File.Exists(assemblyFullName))
        {
            System.Reflection.Assembly res = System.Reflection.Assembly.LoadFrom(assemblyFullName);
            loadedAssembly = res;
            return (res != null);
        }
        return false;
    }

    internal static string eth(string sMainPath, string sSubDirPath, int nLevelsUp)
    {
        // Returns null for a null main path, a null subpath, or fewer than one level.
        if ((((null == sMainPath) || (null == sSubDirPath)) || ((nLevelsUp < (1)))))
        {
            return (null);
        }
        else
        {
            string sSubDir = sMainPath;
            if (0 < nLevelsUp)
            {
                int nReduce = nLevelsUp;
                do
                {
                    // Each pass cuts the last backslash and everything after it. "C:\a\b\c" with 2
                    // levels becomes "C:\a".
                    int nBackSlash = sSubDir.LastIndexOf('\\');
                    // If there is no backslash, or the only one is at index 0, nothing is cut, yet
                    // the level still counts. Extra levels therefore stop at the root instead of
                    // failing.
                    if ((0 < nBackSlash))
                    {
                        sSubDir = sSubDir.Remove(nBackSlash);
                    }

                    nReduce = (nReduce - 1);
                } while ((0 < nReduce));
            }

            // The subpath is appended as given, so it has to begin with a backslash. For example,
            // "C:\a" plus "\Sub\" gives "C:\a\Sub\".
            sSubDir = (sSubDir + sSubDirPath);
            // A path that does not exist on disk becomes null, which lets eti try the next level.
            if ((System.IO.Directory.Exists(sSubDir)))
            {
                return sSubDir;
            }
            else
            {
                return (null);
            }
        }
    }

    internal static string eti()
    {
        // Reads the main assembly path from app-domain data. When nothing was stored there, the
        // result is "" rather than null.
        object data = System.AppDomain.CurrentDomain.GetData("MCS_MAIN_ASSEMBLY_PATH");
        if ((null == data))
        {
            return "";
        }
        else
        {
            string sMainPath = data.ToString();
            string sExternDir;
            int nLevelUp = 1;
            // Tries one, then two, then three levels above the main path, and stops at the first
            // level where the subdirectory exists.
            do
            {
                sExternDir = eth(sMainPath, "\\Xbim\\", nLevelUp);
                if ((null != sExternDir))
                {
                    break;
                }

                nLevelUp = (nLevelUp + 1);
            } while ((nLevelUp <= 3));
            if ((sExternDir == null))
            {
                // If no level matched, falls back to the nested extern subdirectory, checked
                // exactly three levels up.
                sExternDir = eth(sMainPath, "\\Extern\\Xbim\\", 3);
            }

            if ((sExternDir == null))
            {
                sExternDir = "";
            }

            // The result is never null: "" means no candidate directory exists.
            return sExternDir;
        }
    }

    // OnAssemblyLoad: built from 032's Module1 (same helper).

    // FreeGCMem: built from 032's Module1 (same helper).

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool etk(mt* a)
    {
        // True when the stored interface pointer is zero, the state that etn and etm leave.
        return ((*((long*)a)) == 0L);
    }

    internal static unsafe IMcPropertySource* etl(mt* a)
    {
        return (*((IMcPropertySource**)a));
    }

    internal static unsafe void etm(mt* a)
    {
        // Releases the interface through eto, then zeroes the slot, so etk reports empty and etl
        // returns null afterwards.
        eto((*((IMcPropertySource**)a)));
        *((long*)a) = 0L;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsControlHasExclusiveValues(MCS_CTRL ctl)
    {
        // The three listed control types return false; every other MCS_CTRL value returns true.
        switch (ctl)
        {
            case MCS_CTRL.CTRL_CHECKLIST:
            case MCS_CTRL.CTRL_RADIO:
            case MCS_CTRL.CTRL_COMBOBOX:
            {
                return (false);
            }

            default:
            {
                return (true);
            }
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsControlHasValues(MCS_CTRL ctl)
    {
        // Only the ten listed types return true; any other control falls to default and returns
        // false.
        switch (ctl)
        {
            case MCS_CTRL.CTRL_COMBOBOX:
            case MCS_CTRL.CTRL_CHECKBOX:
            case MCS_CTRL.CTRL_COMBOBOX_DIGIT:
            case MCS_CTRL.CTRL_COMBOBOX_IND:
            case MCS_CTRL.CTRL_COMBOBOX_DIGIT_IND:
            case MCS_CTRL.CTRL_CHECKLIST:
            case MCS_CTRL.CTRL_RADIO:
            case MCS_CTRL.CTRL_LISTBOX:
            case MCS_CTRL.CTRL_LISTBOX_DIGIT:
            case MCS_CTRL.CTRL_LISTBOX_IND:
            {
                return (true);
            }

            default:
            {
                return (false);
            }
        }
    }

    internal static unsafe void delete(void* A_0, void* A_1, au.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, au.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void etu()
    {
        cfb = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void etv()
    {
        cfd = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, bf.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bf.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void etx()
    {
        cgh = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void ety()
    {
        cgj = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void delete(void* A_0, void* A_1, o.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, o.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void eue()
    {
        cgq = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void euf()
    {
        cgs = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    /// <summary>
    /// Zeroes the pointer slot and returns it, putting mt into the empty state that etk tests for.
    /// </summary>
    internal static unsafe mt* etn(mt* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe McsStringDataW* euj(McsStringW* a)
    {
        // Reads the first eight bytes of the string as the character buffer address; an address of
        // zero yields null.
        ulong nAddress = ((ulong)((*((long*)a))));
        if ((nAddress == 0))
        {
            return null;
        }
        else
        {
            // The data header lies 12 bytes before the buffer. A buffer at address 4108 gives a
            // header at 4096.
            return ((McsStringDataW*)((nAddress - (12))));
        }
    }

    internal static unsafe void delete(void* A_0, void* A_1, bi.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(ulong __unnamed000, void* _Where, bi.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }
    
    internal static void eum()
    {
        chh = (((byte)(_eds_GetArrOptions())) & 1) != 0;
    }

    internal static void eun()
    {
        // Bit 2 of the options, stored in chj, like every other ...n helper in this file.
        chj = ((((uint)(_eds_GetArrOptions())) >> 2) & 1) != 0;
    }

    internal static unsafe void eux(IMcModelCheckTool* a)
    {
    }

    internal static unsafe void evi(IMcExecScriptParser* a)
    {
    }

    internal static unsafe void evq(IMcIfcPureImporter* a)
    {
    }

    internal static unsafe McBimIfcItem** evx(mx* a, int nIndex)
    {
        // Passes nIndex to exj as an int, without widening.
        return exj(a, nIndex);
    }

    internal static unsafe McJsLayer* evy(mv* a, int nIndex)
    {
        return exf(a, nIndex);
    }

    internal static unsafe McBimIfcItem* evz(my* a, int nIndex)
    {
        return exa(a, nIndex);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Pelvira.Bim.INetIfcPureImporter ewb(mz* a)
    {
        // The slot holds a GCHandle as a 64-bit value. Converting it back and reading Target gives
        // the importer, or null if none was assigned.
        System.IntPtr hpAddress = new System.IntPtr((*((long*)a)));
        System.Runtime.InteropServices.GCHandle hp = ((System.Runtime.InteropServices.GCHandle)(hpAddress));
        return ((Pelvira.Bim.INetIfcPureImporter)(hp.Target));
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Pelvira.Bim.INetIfcPureImporter ewc(mz* a)
    {
        // Identical to ewb: the same handle is read and cast to the same interface.
        System.IntPtr hpAddress = new System.IntPtr((*((long*)a)));
        System.Runtime.InteropServices.GCHandle hp = ((System.Runtime.InteropServices.GCHandle)(hpAddress));
        return ((Pelvira.Bim.INetIfcPureImporter)(hp.Target));
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe mz* ewd(mz* a, Pelvira.Bim.INetIfcPureImporter t)
    {
        // Retargets the existing handle without allocating a new one, so the slot must already
        // hold a handle from ewf.
        System.IntPtr hpAddress = new System.IntPtr((*((long*)a)));
        System.Runtime.InteropServices.GCHandle hp = ((System.Runtime.InteropServices.GCHandle)(hpAddress));
        hp.Target = t;
        return a;
    }

    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void ewe(mz* a)
    {
        System.IntPtr hpAddress = new System.IntPtr((*((long*)a)));
        System.Runtime.InteropServices.GCHandle hp = ((System.Runtime.InteropServices.GCHandle)(hpAddress));
        // Frees the handle, then zeroes the slot. Converting IntPtr.Zero back to a GCHandle throws
        // InvalidOperationException, so ewb, ewd and ewe need a fresh ewf first.
        hp.Free();
        *((long*)a) = 0L;
    }

    [System.Security.SecuritySafeCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe mz* ewf(mz* a)
    {
        // Allocates a normal (unpinned) handle with a null target, so ewd can set it later. Each
        // ewf needs a matching ewe to free the handle.
        System.IntPtr hpAddress = ((System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((long*)a) = (long)hpAddress.ToPointer();
        return a;
    }
}
