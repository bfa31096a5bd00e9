/*
 * Holds small helpers that work on raw native memory. Disposal routines run a per-type call, then
 * read flag bits to decide whether and how to release the object. Index helpers forward to array
 * accessors. Holders of a single 64-bit pointer slot are read, detached, released or zeroed.
 * String and allocator helpers find inline or heap character buffers, size allocations and copy
 * bytes. The state these methods write lives in the memory the caller passes, apart from the
 * static fields ahw and ail, which are set from an options word.
 */
#pragma warning disable


internal unsafe static partial class Module1
{

    /// <summary>
    /// Runs gbn on the object first, then reads two flag bits. With bit 0x1 clear, nothing is
    /// released. With bit 0x1 set and bit 4 clear, the pointer goes to eak. With both bits set,
    /// delete gets the byte count 72. For example, flags 1 reaches eak, flags 5 reaches delete and
    /// flags 4 releases nothing. The same pointer is returned in every case, so callers must not
    /// use its contents after a releasing call.
    /// </summary>
    internal static void* dmv(mcsArrow* a,  uint flags)
    {
        gbn(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eak((void*)a);
            }
            else
            {
                delete((void*)a, 72ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the same flag scheme as dmv, using gbm, eaj and a 80-byte delete. Flags 0 or 4 only
    /// run gbm.
    /// </summary>
    internal static void* dmw(mcsDimArrow* a,  uint flags)
    {
        gbm(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eaj((void*)a);
            }
            else
            {
                delete((void*)a, 80ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbl and eai; the sized delete gets 8 bytes.
    /// </summary>
    internal static void* dmx(mcsCone* a,  uint flags)
    {
        gbl(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eai((void*)a);
            }
            else
            {
                delete((void*)a, 8ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbk and eah; the sized delete gets 8 bytes.
    /// </summary>
    internal static void* dmy(mcsCylinder* a,  uint flags)
    {
        gbk(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eah((void*)a);
            }
            else
            {
                delete((void*)a, 8ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbj and eag; the sized delete gets 192 bytes.
    /// </summary>
    internal static void* dmz(mcsHatch* a,  uint flags)
    {
        gbj(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eag((void*)a);
            }
            else
            {
                delete((void*)a, 192ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme, but the first call is dnh and the bit-4-clear path goes to eaf;
    /// the sized delete gets 112 bytes.
    /// </summary>
    internal static void* dna(mcsRepeatedShape* a,  uint flags)
    {
        dnh(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eaf((void*)a);
            }
            else
            {
                delete((void*)a, 112ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbi and eae; the sized delete gets 8 bytes.
    /// </summary>
    internal static void* dnb(mcsSphere* a,  uint flags)
    {
        gbi(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eae((void*)a);
            }
            else
            {
                delete((void*)a, 8ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbh and ead; the sized delete gets 200 bytes.
    /// </summary>
    internal static void* dnc(mcsText* a,  uint flags)
    {
        gbh(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                ead((void*)a);
            }
            else
            {
                delete((void*)a, 200ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbg and eac; the sized delete gets 8 bytes.
    /// </summary>
    internal static void* dnd(mcsTorus* a,  uint flags)
    {
        gbg(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eac((void*)a);
            }
            else
            {
                delete((void*)a, 8ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Calls eab first, which has an empty body below, so only the flag bits decide what happens.
    /// Bit 0x1 with bit 4 clear goes to eaa, and both bits give a 72-byte delete.
    /// </summary>
    internal static void* dne(mcsTriangle* a,  uint flags)
    {
        eab(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                eaa((void*)a);
            }
            else
            {
                delete((void*)a, 72ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbf and dzz; the sized delete gets 88 bytes.
    /// </summary>
    internal static void* dnf(mcsMesh* a,  uint flags)
    {
        gbf(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                dzz((void*)a);
            }
            else
            {
                delete((void*)a, 88ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Unlike the routines above, bit 4 is not examined here. Any flags value with bit 0x1 set goes
    /// straight to the 168-byte delete, so flags 1 and 5 behave the same.
    /// </summary>
    internal static void* dng(mcsObjGeomRef* a,  uint flags)
    {
        gbe(a);

        if ((flags & 0x1) != 0u)
        {
            delete((void*)a, 168ul);
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with gai and dzi; the sized delete is given 251 bytes.
    /// </summary>
    internal static void* dnj(mcsBoundBlock* a,  uint flags)
    {
        gai(a);
        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                dzi((void*)a);
            }
            else
            {
                delete((void*)a, 251ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Only bit 0x1 is checked; when it is set, the 32-byte delete follows fyv.
    /// </summary>
    internal static void* dnl(McGeKnotVector* a,  uint flags)
    {
        fyv(a);
        if ((flags & 0x1) != 0u)
        {
            delete((void*)a, 32ul);
        }

        return (void*)a;
    }


    /// <summary>
    /// Follows the dmv flag scheme with fxd and fxp; the sized delete gets 136 bytes.
    /// </summary>
    internal static void* dnm(mcsPline3dVertex* a,  uint flags)
    {
        fxd(a);
        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                fxp((void*)a);
            }
            else
            {
                delete((void*)a, 136ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Reinterprets the polyline array as gl so that dqa can act on it, then returns the same
    /// pointer for chaining.
    /// </summary>
    internal static mcsPolylineArray* dnn(mcsPolylineArray* a)
    {
        dqa((gl*)a);
        return a;
    }


    internal static void dno(mcsPolylineArray* a)
    {
        dqb((gl*)a);
    }


    /// <summary>
    /// Copies through dqf with both sides cast to gl, and returns the destination pointer, which
    /// makes it usable as an assignment result.
    /// </summary>
    internal static mcsPolylineArray* dns(mcsPolylineArray* a,  mcsPolylineArray* source)
    {
        dqf((gl*)a, (gl*)source);
        return a;
    }


    internal static mcsGeomEntArray* dnu(mcsGeomEntArray* a, mcsGeomEntArray* source)
    {
        dpw((gm*)a, (gm*)source);
        return a;
    }

    /// <summary>
    /// Thin index forwards follow, each passing the index unchanged to its typed accessor. Range
    /// checking, if any, happens in the callee.
    /// </summary>
    internal static void** dnx(ga* a,  int nIndex)
    {
        return dpg(a, nIndex);
    }


    internal static mcsPline3dVertex* dnz(gb* a,  int nIndex)
    {
        return dpz(a, nIndex);
    }


    internal static McGeVector3d* dob(gc* a,  int nIndex)
    {
        return dpq(a, nIndex);
    }


    /// <summary>
    /// Detaches the stored pointer: the first 64-bit value is read, the slot is zeroed, and the old
    /// value is returned. A later dog on the same holder then passes 0 to dqt rather than the
    /// detached pointer.
    /// </summary>
    internal static IMcsStream* dod(gd* a)
    {
        var output = *((long*)a);
        *((long*)a) = 0;
        return (IMcsStream*)output;
    }


    /// <summary>
    /// Reads the slot without clearing it, so the holder keeps its pointer; dof below does the
    /// same.
    /// </summary>
    internal static IMcsStream* doe(gd* a)
    {
        return *((IMcsStream**)a);
    }


    internal static IMcsStream* dof(gd* a)
    {
        return *((IMcsStream**)a);
    }


    /// <summary>
    /// Passes the stored value to dqt and then zeroes the slot. Because of the zeroing, a second
    /// dog call passes 0 instead of repeating the old pointer.
    /// </summary>
    internal static void dog(gd* a)
    {
        dqt(*((long*)a));
        *((long*)a) = 0;
    }


    /// <summary>
    /// Zero-initializes the holder so that the later doe, dod and dog calls see an empty slot.
    /// </summary>
    internal static gd* doh(gd* a)
    {
        *((long*)a) = 0;
        return a;
    }


    internal static McJsSelect* doi(ge* a,  int nIndex)
    {
        return dqr(a, nIndex);
    }


    internal static McBimMesh* dok(gf* a,  int nIndex)
    {
        return dqj(a, nIndex);
    }


    internal static McBimProperty* dom(gg* a,  int nIndex)
    {
        return dqg(a, nIndex);
    }


    internal static _GUID* doo(gh* a,  int nIndex)
    {
        return dpk(a, nIndex);
    }


    internal static McArchMaterial* doq(gi* a,  int nIndex)
    {
        return dqm(a, nIndex);
    }


    /// <summary>
    /// Forwards the position and out-pointers unchanged to hpn; the caller's position variable is
    /// handed through by address.
    /// </summary>
    internal static void dos(gj* a,  __MCSPOSITION** rNextPosition, McsStringW** pKey, MCSVariant** pValue)
    {
        hpn(a, rNextPosition, pKey, pValue);
    }


    /// <summary>
    /// The unsigned index is cast to int in an unchecked context unless the project enables checked
    /// arithmetic. Values above int.MaxValue then become negative; for example 4294967295u reaches
    /// dqd as -1.
    /// </summary>
    internal static mcsPline3d* dou(gl* a,  uint nIndex)
    {
        return dqd(a, (int)nIndex);
    }


    internal static mcsPline3d* dou(gl* a,  int nIndex)
    {
        return dqd(a, nIndex);
    }


    /// <summary>
    /// The uint overload of dow goes to dpu, while the int overload further down goes to hpw, so
    /// the two overloads reach different accessors.
    /// </summary>
    internal static McsEntityGeometry* dow(gm* a,  uint nIndex)
    {
        return dpu(a, (int)nIndex);
    }


    internal static McGePoint3d* doy(gn* a,  uint nIndex)
    {
        return dps(a, (int)nIndex);
    }


    internal static McGePoint3d* doy(gn* a,  int nIndex)
    {
        return dps(a, nIndex);
    }


    internal static McsStringW* dpa(fz* a,  int nIndex)
    {
        return dpn(a, nIndex);
    }


    /// <summary>
    /// Returns the first pointer-sized field of the gp object as the int buffer; hpr below reads
    /// the same field.
    /// </summary>
    internal static int* dph(gp* a)
    {
        return *((int**)a);
    }


    /// <summary>
    /// Calls dqz with 0 and -1 and then dra, always in that order. The same 0, -1 pattern followed
    /// by a second call appears in dqc, duj, dut, dvp and dwf.
    /// </summary>
    internal static void dpt(gm* a)
    {
        dqz(a, 0, -1);
        dra(a);
    }


    internal static void dqc(gl* a)
    {
        drc(a, 0, -1);
        drd(a);
    }


    /// <summary>
    /// Looks up the slot for key through dri and hands that result together with the new value to
    /// fmp. The lookup must return a usable target before fmp runs.
    /// </summary>
    internal static void dqp(gj* a,  char* key, MCSVariant* newValue)
    {
        fmp(dri(a, key), newValue);
    }


    /// <summary>
    /// These identity helpers return their argument unchanged; they only fix the pointer type at
    /// call sites.
    /// </summary>
    internal static int* dsk(int* objref) { return objref; }


    internal static double* dsl(double* objref) { return objref; }


    internal static _GUID* dsm(_GUID* objref) { return objref; }

    internal static McsEntityGeometry* dsq(McsEntityGeometry* objref) { return objref; }


    internal static mcsPline3d* dss(mcsPline3d* objref) { return objref; }

    internal static McBimProperty* dst(McBimProperty* objref) { return objref; }

    internal static McBimMesh* dsu(McBimMesh* objref) { return objref; }

    internal static McArchMaterial* dsv(McArchMaterial* objref) { return objref; }

    internal static McJsSelect* dsw(McJsSelect* objref) { return objref; }


    /// <summary>
    /// Uses the same flag scheme as dmv. dto runs first, bit 4 clear goes to dsy, and the sized
    /// delete gets 24 bytes.
    /// </summary>
    internal static void* dsx(mcsWorkIDArray* a,  uint flags)
    {
        dto(a);
        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                dsy((void*)a);
            }
            else
            {
                delete((void*)a, 24ul);
            }
        }

        return (void*)a;
    }


    /// <summary>
    /// Only bit 0x1 is examined; when it is set, the 112-byte delete follows dnw.
    /// </summary>
    internal static void* dtf(McJsSelect* a,  uint flags)
    {
        dnw(a);
        if ((flags & 0x1) != 0u)
        {
            delete((void*)a, 112ul);
        }

        return (void*)a;
    }


    /// <summary>
    /// Dereferences pElement2 to get the character pointer and compares it through dtl. The result
    /// is true only when dtk reports 0.
    /// </summary>
    internal static bool dti(McsStringW* pElement1,  char** pElement2)
    {
        return dtl(pElement1, *pElement2);
    }


    internal static bool dtl(McsStringW* s1,  char* s2)
    {
        return dtk(s1, s2) == 0;
    }


    internal static void dto(mcsWorkIDArray* a)
    {
        dtq((gr*)a);
    }


    internal static mcsWorkIDArray* dtr(mcsWorkIDArray* a)
    {
        dtp((gr*)a);
        return a;
    }


    internal static mcsWorkID* dtv(mcsWorkID* a)
    {
        dtu(a);
        return a;
    }


    internal static mcsWorkIDArray* dtz(mcsWorkIDArray* a,  mcsWorkIDArray* source)
    {
        dty((gr*)a, (gr*)source);
        return a;
    }


    /// <summary>
    /// IsEqualGUID returns nonzero for matching GUIDs, and that result is turned into a bool here.
    /// </summary>
    internal static bool dtl(_GUID* guidOne,  _GUID* guidOther)
    {
        bool result = IsEqualGUID(guidOne, guidOther) != 0;

        return (result);
    }


    internal static void duj(gh* a)
    {
        duh(a, 0, -1);
        dui(a);
    }


    /// <summary>
    /// Runs dun and, if bit 0x1 is set, calls the 56-byte delete; bit 4 is ignored.
    /// </summary>
    internal static void* duo(McBimProperty* a,  uint flags)
    {
        dun(a);
        if ((flags & 0x1) != 0u)
        {
            delete(a, 56ul);
        }

        return (void*)a;
    }


    internal static void dut(gg* a)
    {
        dur(a, 0, -1);
        dus(a);
    }


    /// <summary>
    /// The allocator stubs below do no work. duu returns its own pointer and ignores A_0, both dvd
    /// overloads return null, and dve returns false.
    /// </summary>
    internal static IMcAllocable* duu(IMcAllocable* a, IMcAllocable* A_0) { return a; }


    /// <summary>
    /// Runs dva and, if bit 0x1 is set, calls the 208-byte delete.
    /// </summary>
    internal static void* dvb(McBimMesh* a,  uint flags)
    {
        dva(a);
        if ((flags & 0x1) != 0u)
        {
            delete(a, 208ul);
        }

        return (void*)a;
    }


    internal static void* dvd(IMcAllocable* a,  uint uiItemCount,  AllocTypeEnum typeAlloc) { return null; }


    internal static bool dve(IMcAllocable* a) { return false; }



    internal static byte* dvd(IMcAllocable* a,  ulong szBytesCount) { return null; }


    internal static int* hpr(gp* a)
    {
        return *((int**)a);
    }


    /// <summary>
    /// Returns the constant 24 for any mesh, including a null pointer, since a is never read.
    /// </summary>
    internal static uint dvl(McBimMesh* a)
    {
        return 24;
    }


    internal static void dvp(gf* a)
    {
        dvn(a, 0, -1);
        dvo(a);
    }


    /// <summary>
    /// Runs fmv and, if bit 0x1 is set, calls the 36-byte delete; bit 4 is not consulted.
    /// </summary>
    internal static void* dvq(MCSVariant* a,  uint flags)
    {
        fmv(a);
        if ((flags & 0x1) != 0u)
        {
            delete((void*)a, 36ul);
        }

        return (void*)a;
    }


    internal static MCSVariant* dvs(MCSVariant* objref) { return objref; }


    internal static McsStringW* dvt(McsStringW* objref) { return objref; }


    /// <summary>
    /// Treats the material's start as a McsStringW and hands it to fpi, so that string must sit at
    /// offset 0.
    /// </summary>
    internal static void dvz(McArchMaterial* a)
    {
        fpi((McsStringW*)a);
    }


    /// <summary>
    /// Runs dvz and, if bit 0x1 is set, calls the 24-byte delete.
    /// </summary>
    internal static void* dwa(McArchMaterial* a,  uint flags)
    {
        dvz(a);
        if ((flags & 0x1) != 0u)
        {
            delete(a, 24ul);
        }

        return (void*)a;
    }

    /// <summary>
    /// The placement new returns the given pointer without allocating, and the matching delete
    /// overloads do nothing; no memory changes hands through them.
    /// </summary>
    internal static void* @new(ulong __unnamed000, void* ptr, __MCS_NEW_PLUG* __unnamed002)
    {
        return ptr;
    }
    internal static void delete(void* ptr, void* __unnamed001, __MCS_NEW_PLUG* __unnamed002)
    {
    }

    internal static void dwf(gi* a)
    {
        dwd(a, 0, -1);
        dwe(a);
    }


    /// <summary>
    /// Returns the first field of the go object as its double buffer; hpy below reads the same
    /// field.
    /// </summary>
    internal static double* dwj(go* a)
    {
        return *((double**)a);
    }


    internal static McsStringW* hpq(fz* a,  int nIndex)
    {
        return hpt(a, nIndex);
    }


    /// <summary>
    /// Copies the first 64-bit value of the shared empty string into a. After this, a holds the
    /// same pointer as the empty string, and nothing else in a is changed.
    /// </summary>
    internal static void dwn(McsStringW* a)
    {
        McsStringW* emptyString = McsGetEmptyStringW();
        *(long*)a = *(long*)emptyString;
    }


    internal static McsStringW* dwo(McsStringW* a)
    {
        dwn(a);
        return a;
    }


    internal static McGePoint3d* dxd(gn* a)
    {
        return *((McGePoint3d**)a);
    }


    /// <summary>
    /// Returns the first 32-bit field of the mesh.
    /// </summary>
    internal static int dxi(mcsMesh* a)
    {
        return *((int*)a);
    }


    internal static mcsGeomEntArray* dxr(mcsGeomEntArray* a)
    {
        dxq((gm*)a);
        return a;
    }


    internal static McGeSurface* dyk(McsEntityGeometry* a)
    {
        return hpz(a);
    }


    internal static McGeCurve3d* dyl(McsEntityGeometry* a)
    {
        return hqa(a);
    }


    internal static void delete(void* A_0, void* A_1, al.__clr_placement_new_t A_2)
    {
    }

    internal static void* @new(ulong __unnamed000, void* _Where, al.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    internal static double* hpy(go* a)
    {
        return *((double**)a);
    }


    internal static double* dyo(go* a)
    {
        return hpy(a);
    }


    /// <summary>
    /// Casts the knot vector to go and reaches hpy through dyo, so the knot data pointer is the
    /// first field of the vector.
    /// </summary>
    internal static double* dyp(McGeKnotVector* a)
    {
        return dyo((go*)a);
    }


    /// <summary>
    /// The index is forwarded through dzl to dzk without change.
    /// </summary>
    internal static double* dys(McGeKnotVector* a,  int A_0)
    {
        return dzl((go*)a, A_0);
    }


    // GetPrivateProfileInt: built from 032's Module1 (same helper).


    internal static void dyx()
    {
        // Sets ahw from bit 0 of the array options. For example, options 5 (binary 101) make ahw
        // true, and options 4 make it false.
        ahw = ((uint)_eds_GetArrOptions() & 1u) != 0;
    }


    // wcsrchr: built from 032's Module1 (same helper).


    internal static hx* dza(hx* a)
    {
        // Runs dyz on the object and returns the same pointer.
        dyz(a);
        return a;
    }


    // SendMessage: built from 032's Module1 (same helper).


    internal static bool dzd(hx* a, sbyte* strMessage, sbyte* FileName,  int Line,  uint format,  uint color)
    {
        // Passes every argument unchanged to dzc and returns its result.
        return dzc(a, strMessage, FileName, Line, format, color);
    }


    internal static double* dzl(go* a,  int nIndex)
    {
        return dzk(a, nIndex);
    }


    /// <summary>
    /// Follows the dmv flag scheme with gbs and dzt; the sized delete gets 64 bytes.
    /// </summary>
    internal static void* dzu(McsEntityGeometry* a,  uint flags)
    {
        gbs(a);

        if ((flags & 0x1) != 0u)
        {
            if ((flags & 4) == 0)
            {
                dzt((void*)a);
            }
            else
            {
                delete((void*)a, 64ul);
            }
        }

        return (void*)a;
    }

    internal static void dzv()
    {
        // Sets ail from bit 2 of the options, since 2 & 63 is 2. Options 5 (binary 101) make ail
        // true, and options 3 make it false.
        ail = (_eds_GetArrOptions() >> (2 & 63) & 1) != 0;
    }

    internal static void dzy(mcsGeomEntArray* a)
    {
        dzx((gm*)a);
    }

    internal static void eab(mcsTriangle* a)
    {
    }

    /// <summary>
    /// Calls the two-argument dqa, as the two-argument dnn overload below does; the one-argument
    /// dnn calls dqa with only the target.
    /// </summary>
    internal static mcsPolylineArray* hqf(mcsPolylineArray* a, mcsPolylineArray* source)
    {
        dqa((gl*)a, (gl*)source);
        return a;
    }

    internal static void eat(CHoledAreaArray* a)
    {
        ebj((jb*)a);
    }

    /// <summary>
    /// Reports whether the holder's 64-bit slot is zero; eax below does the same for ja.
    /// </summary>
    internal static bool eau(iz* a)
    {
        return *((ulong*)a) == 0;
    }

    /// <summary>
    /// Passes the stored value to ebn, then zeroes the slot so that eau reports empty afterwards.
    /// </summary>
    internal static void eav(iz* a)
    {
        ebn(*((long*)a));
        *((long*)a) = 0;
    }

    internal static bool eax(ja* a)
    {
        return *((ulong*)a) == 0;
    }

    /// <summary>
    /// Passes the stored value to ebp and then clears the slot; eax reports true after this.
    /// </summary>
    internal static void eay(ja* a)
    {
        ebp(*((long*)a));
        *((long*)a) = 0;
    }

    internal static CHoledArea* eba(jb* a,  int nIndex)
    {
        return ebk(a, nIndex);
    }

    /// <summary>
    /// Reinterprets the stored 64-bit value as a GCHandle and returns its target as a
    /// WeakReference. A zero handle value is rejected by the GCHandle conversion with an exception,
    /// and a target of another type makes the cast throw.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal static global::System.WeakReference ebe(jc* a)
    {
        nint handleValue = new global::System.IntPtr(*((long*)a));
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)handleValue;
        return (global::System.WeakReference)handle.Target;
    }

    internal static IMcObject* ebf(gk* a)
    {
        return *((IMcObject**)a);
    }

    /// <summary>
    /// Passes the stored pointer to drs, then zeroes the slot so the pointer cannot be passed again
    /// through this holder.
    /// </summary>
    internal static void ebg(gk* a)
    {
        drs(*((long*)a));
        *((long*)a) = 0;
    }

    /// <summary>
    /// Clears the destination first, then copies the source pointer only when drq accepts it. As a
    /// result, a rejected source leaves a null holder rather than the destination's previous
    /// contents.
    /// </summary>
    internal static gk* ebh(gk* a, gk* lp)
    {
        *((long*)a) = 0;
        if (drq(*((long*)lp)))
        {
            *((long*)a) = *((long*)lp);
        }

        return a;
    }

    internal static gk* ebh(gk* a)
    {
        *((long*)a) = 0;
        return a;
    }

    internal static mcsPline3d* hpo(gl* a,  int nIndex)
    {
        return hpx(a, nIndex);
    }

    /// <summary>
    /// Delegates to the five-argument ebm with 0 and the value ebd returns for the source as its
    /// last two arguments.
    /// </summary>
    internal static void ebm(jb* a, long nIdxTo, jb* ArrayFrom)
    {
        ebm(a, nIdxTo, ArrayFrom, 0, ebd(ArrayFrom));
    }

    internal static McsEntityGeometry* dow(gm* a,  int nIndex)
    {
        return hpw(a, nIndex);
    }


    internal static McsEntityGeometry* hqi(gm* a,  int nIndex)
    {
        return dpu(a, nIndex);
    }


    internal static mcsPolylineArray* dnn(mcsPolylineArray* a, mcsPolylineArray* source)
    {
        dqa((gl*)a, (gl*)source);
        return a;
    }


    /// <summary>
    /// Runs ear and, if bit 0x1 is set, calls the 48-byte delete.
    /// </summary>
    internal static void* ebu(CHoledArea* a,  uint flags)
    {
        ear(a);
        if ((flags & 0x1) != 0u)
        {
            delete((void*)a, 48ul);
        }

        return (void*)a;
    }


    internal static CHoledArea* hqg(jb* a,  int nIndex)
    {
        return hqh(a, nIndex);
    }


    internal static CHoledArea* ebx(CHoledArea* objref) { return objref; }

    /// <summary>
    /// Returns the first field of jb as its element buffer.
    /// </summary>
    internal static CHoledArea* ebz(jb* a)
    {
        return *((CHoledArea**)a);
    }

    /// <summary>
    /// The exception cleanup helpers cast down step by step to std.exception and end in ehd. For
    /// example, eef goes through eei, eel and eeo before reaching ehd.
    /// </summary>
    internal static void ecf(std.bad_cast* a)
    {
        ehd((std.exception*)a);
    }


    internal static std.jy* ecj(std.jy* _Val) { return _Val; }


    /// <summary>
    /// Maps mode bits to another flag set. Bit 0x1 clear starts from 4, otherwise from 0. Bit 0x2
    /// clear adds 2, bit 0x8 adds 8, and bit 0x4 adds 16. Traced: mode 0 gives 6, mode 1 gives 2,
    /// mode 3 gives 0, and mode 0xC gives 4|2|8|16 = 30.
    /// </summary>
    internal static int eck(int _Mode)
    {
        int flags = 0;
        int baseFlags;
        if ((_Mode & 0x1) != 0)
        {
            baseFlags = flags;
        }
        else
        {
            baseFlags = 4;
        }

        flags = baseFlags;
        if ((_Mode & 0x2) == 0)
        {
            flags |= 2;
        }

        if ((_Mode & 0x8) != 0)
        {
            flags |= 8;
        }

        if ((_Mode & 0x4) != 0)
        {
            flags |= 16;
        }

        return flags;
    }


    internal static bool ecr(sbyte _Left,  sbyte _Right)
    {
        return _Left == _Right;
    }


    /// <summary>
    /// Leaves any value other than edz's -1 unchanged. For -1, the result is edz()==0 ? 1 : 0,
    /// which gives 0 since edz returns -1. For example, 5 stays 5 and -1 becomes 0.
    /// </summary>
    internal static int ecs(int _Meta)
    {
        int result;
        if (_Meta != edz())
        {
            result = _Meta;
        }
        else
        {
            result = edz() == 0 ? 1 : 0;
        }

        return result;
    }

    /// <summary>
    /// Truncates to a signed byte; 200 becomes -56.
    /// </summary>
    internal static sbyte ecv(int _Meta)
    {
        return (sbyte)_Meta;
    }

    internal static sbyte* eda(sbyte* _Val) { return _Val; }


    internal static sbyte* edb(sbyte* _Val)
    {
        return eda(_Val);
    }

    internal static sbyte* edi(std.km* a)
    {
        return (sbyte*)egg((std.lh*)a);
    }


    /// <summary>
    /// Hands edg the string's character pointer from edi and the second value from edh.
    /// </summary>
    internal static std.jw* edj(std.jw* _Ostr, std.km* _Str)
    {
        return edg(_Ostr, edi(_Str), edh(_Str));
    }


    internal static void edm(sbyte** _First, sbyte** _Last)
    {
    }

    internal static sbyte* edn(sbyte** _It) { return *_It; }

    internal static bool edx(int _Left,  int _Right)
    {
        return _Left == _Right;
    }


    /// <summary>
    /// Goes through byte so that negative characters become 0 to 255; for example, -1 yields 255,
    /// which can never equal edz's -1.
    /// </summary>
    internal static int edy(sbyte _Ch)
    {
        return (byte)_Ch;
    }


    internal static int edz()
    {
        return -1;
    }


    internal static std.ko* eea(std.ko* a, std.ko* _Al) { return a; }


    internal static std.ko* eed(std.ko* a) { return a; }


    internal static void eef(std.ios_base.failure* a)
    {
        eei((std.system_error*)a);
    }


    internal static void eei(std.system_error* a)
    {
        eel((std._System_error*)a);
    }


    internal static void eel(std._System_error* a)
    {
        eeo((std.runtime_error*)a);
    }


    internal static void eeo(std.runtime_error* a)
    {
        ehd((std.exception*)a);
    }


    internal static IMcBimServiceLog* ees(std.ky* a)
    {
        return *(IMcBimServiceLog**)a;
    }

    internal static IMcBimServiceLog* eet(std.kz* a)
    {
        return ees((std.ky*)a);
    }

    /// <summary>
    /// When ejc reports true, the first field holds the character pointer and that pointer is
    /// returned. Otherwise the object's own address serves as the character buffer. egg and hqn
    /// apply the same rule to byte strings through eiq.
    /// </summary>
    internal static char* eeu(std.la* a)
    {
        std.la* ptr = a;
        if (ejc(a))
        {
            ptr = (std.la*)efl(*(char**)a);
        }

        return (char*)ptr;
    }

    internal static char* eev(std.lb* a)
    {
        return eeu((std.la*)a);
    }


    internal static std.lc* eex(std.lc* a)
    {
        return a;
    }


    /// <summary>
    /// Calls eft on the object after the identity step on the allocator part, then returns the
    /// object.
    /// </summary>
    internal static std.ld* eey(std.ld* a, std._Zero_then_variadic_args_t A_0)
    {
        eex((std.lc*)a);
        eft((std.la*)a);
        return a;
    }


    internal static std._Fake_proxy_ptr_impl* eez(std._Fake_proxy_ptr_impl* a,  std._Fake_allocator* A_0,  std._Container_base0* A_1)
    {
        return a;
    }


    /// <summary>
    /// Reports long.MaxValue as the size limit, whatever argument is passed.
    /// </summary>
    internal static ulong efb(std.lc* __unnamed001)
    {
        return 9223372036854775807;
    }


    internal static std.lc* efc(std.ld* a)
    {
        return (std.lc*)a;
    }


    internal static std.lc* efd(std.lb* a)
    {
        return efc((std.ld*)a);
    }

    /// <summary>
    /// Converts a character count to bytes at two bytes each. Counts above long.MaxValue reach ehg
    /// first, which keeps the doubled value within 64 bits: long.MaxValue * 2 is 2^64 - 2. For
    /// example, 16 characters become 32 bytes.
    /// </summary>
    internal static ulong eff(ulong _Count)
    {
        if (_Count > 9223372036854775807)
        {
            ehg();
        }

        return _Count * 2;
    }

    internal static char* efg(std.lc* a, ulong _Count)
    {
        return (char*)ehj(eff(_Count));
    }


    internal static char* efh(std.lc* _Al,  ulong* _Count)
    {
        return efg(_Al, *(ulong*)_Count);
    }


    /// <summary>
    /// Temporarily adds one to the caller's capacity so the buffer gets room for one more
    /// character, then restores the value. For example, capacity 15 requests 16 characters, and eff
    /// turns that into 32 bytes for ehj.
    /// </summary>
    internal static char* efi(std.lc* _Al, ulong* _Capacity)
    {
        *((long*)_Capacity) = *((long*)_Capacity) + 1;
        char* buffer = efh(_Al, _Capacity);
        *((long*)_Capacity) = *((long*)_Capacity) + -1;
        return buffer;
    }


    internal static char** efj(char** _Arg) { return _Arg; }


    /// <summary>
    /// Constructs 8 bytes in place at _Obj and copies the pointer value from a, so afterwards *_Obj
    /// equals *a. egb, ehr and eif follow the same steps.
    /// </summary>
    internal static void efk(char** _Obj,  char** a)
    {
        void* target = @new(8ul, (void*)efz(_Obj));
        char** source = efj(a);
        *(long*)target = *(long*)source;
    }


    internal static char* efl(char* _Ptr)
    {
        return _Ptr;
    }


    internal static void efm(std._Fake_proxy_ptr_impl* a)
    {
    }


    internal static ulong efo(ulong _Len)
    {
        return _Len;
    }


    internal static std.lc* efr(std.lc* _Arg)
    {
        return _Arg;
    }


    internal static std.ld* efu(std.ld* a, std._One_then_variadic_args_t __unnamed000, std.lc* _Val1)
    {
        efr(_Val1);
        eft((std.la*)a);
        return a;
    }


    internal static std.lc* efv(std.lc* _Arg) { return _Arg; }


    internal static std.la* efw(std.la* _Val) { return _Val; }

    internal static std.la* efx(std.la* _Val) { return _Val; }


    internal static char** efz(char** _Val) { return _Val; }


    internal static char** ega(char** _Arg)
    {
        return _Arg;
    }


    internal static void egb(char** _Obj,  char** a)
    {
        void* target = @new(8ul, (void*)efz(_Obj));
        char** source = ega(a);
        *(long*)target = *(long*)source;
    }


    internal static void egc(std.lb* a,  std.lb* _Right)
    {
        eig((std._Container_base0*)a, (std._Container_base0*)_Right);
    }


    /// <summary>
    /// Runs efy with both objects before ege on _Right, so _Right is acted on only after the
    /// two-object step.
    /// </summary>
    internal static void egf(std.lb* a, std.lb* _Right)
    {
        efy(a, _Right);
        ege(_Right);
    }

    internal static sbyte* egg(std.lh* a)
    {
        std.lh* ptr = a;
        if (eiq(a))
        {
            ptr = (std.lh*)ehp(*((sbyte**)a));
        }

        return (sbyte*)ptr;
    }

    internal static sbyte* egh(std.km* a)
    {
        return (sbyte*)egg((std.lh*)a);
    }


    internal static std.ko* egi(std.ko* _Arg) { return _Arg; }


    internal static std.kt* egj(std.kt* a, std._One_then_variadic_args_t __unnamed000, std.ko* _Val1)
    {
        egi(_Val1);
        ehw((std.lh*)a);
        return a;
    }


    /// <summary>
    /// Returns a pointer to the larger value, comparing as unsigned 64-bit numbers; on a tie, _Left
    /// wins. egs below uses the same rule for ulong values.
    /// </summary>
    internal static sbyte** egk(sbyte** _Left, sbyte** _Right)
    {
        sbyte** result;
        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }

        return result;
    }

    internal static sbyte* hqn(std.lh* a)
    {
        std.lh* ptr = a;
        if (eiq(a))
        {
            ptr = (std.lh*)ehp(*((sbyte**)a));
        }

        return (sbyte*)ptr;
    }

    /// <summary>
    /// memmove copies correctly even when the two ranges overlap; the destination pointer is
    /// returned.
    /// </summary>
    internal static sbyte* egm(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        memmove(_First1, _First2, (nuint)_Count);
        return _First1;
    }


    /// <summary>
    /// Reports ulong.MaxValue as the byte-allocator size limit, regardless of the argument.
    /// </summary>
    internal static ulong egp(std.ko* __unnamed000)
    {
        return ulong.MaxValue;
    }


    internal static std.ko* egq(std.kt* a)
    {
        return (std.ko*)a;
    }


    internal static std.ko* egr(std.km* a)
    {
        return egq((std.kt*)a);
    }


    internal static ulong* egs(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }

        return result;
    }


    /// <summary>
    /// Returns a pointer to the smaller value, and to _Left on a tie. With values 3 and 5 it
    /// returns _Left; with 5 and 3 it returns _Right.
    /// </summary>
    internal static ulong* egt(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if ((ulong)(*(long*)_Right) >= (ulong)(*(long*)_Left))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }

        return result;
    }


    internal static long egu()
    {
        return long.MaxValue;
    }


    internal static void egz(std.bad_array_new_length* a)
    {
        ehb((std.bad_alloc*)a);
    }


    internal static void ehb(std.bad_alloc* a)
    {
        ehd((std.exception*)a);
    }


    internal static void* ehi(ulong _Bytes)
    {
        return @new(_Bytes);
    }

    /// <summary>
    /// Picks an allocation path by size: 4096 bytes or more go to ehh, any other nonzero size goes
    /// to ehi and the one-argument new, and 0 returns null without allocating. For example, 32 goes
    /// to ehi and 5000 goes to ehh.
    /// </summary>
    internal static void* ehj(ulong _Bytes)
    {
        if (_Bytes >= 4096)
        {
            return ehh(_Bytes);
        }

        if (_Bytes != 0)
        {
            return ehi(_Bytes);
        }

        return null;
    }


    internal static ulong ehk(ulong _Count)
    {
        return _Count;
    }

    internal static sbyte* ehl(std.ko* a, ulong _Count)
    {
        return (sbyte*)ehj(ehk(_Count));
    }


    internal static sbyte* ehm(std.ko* _Al, ulong* _Count)
    {
        return ehl(_Al, *(ulong*)_Count);
    }


    /// <summary>
    /// Like efi, asks for one byte more than the stored capacity and restores the value afterwards;
    /// capacity 15 requests 16 bytes from ehj.
    /// </summary>
    internal static sbyte* ehn(std.ko* _Al, ulong* _Capacity)
    {
        *((long*)_Capacity) = *((long*)_Capacity) + 1;
        sbyte* buffer = ehm(_Al, _Capacity);
        *((long*)_Capacity) = *((long*)_Capacity) + -1;
        return buffer;
    }


    internal static sbyte* ehp(sbyte* _Ptr)
    {
        return _Ptr;
    }


    internal static sbyte** ehq(sbyte** _Arg) { return _Arg; }


    internal static void ehr(sbyte** _Obj,  sbyte** a)
    {
        void* target = @new(8ul, (void*)eid(_Obj));
        sbyte** source = ehq(a);
        *(long*)target = *(long*)source;
    }


    internal static std.ko* ehu(std.ko* _Arg) { return _Arg; }


    internal static std.kt* ehx(std.kt* a, std._One_then_variadic_args_t __unnamed000, std.ko* _Val1)
    {
        ehu(_Val1);
        ehw((std.lh*)a);
        return a;
    }


    internal static std.ko* ehy(std.ko* _Arg) { return _Arg; }


    internal static void ehz(std._Container_base0* __unnamed000, std._Fake_allocator* __unnamed001)
    {
    }


    internal static std.lh* eia(std.lh* _Val) { return _Val; }

    internal static std.lh* eib(std.lh* _Val) { return _Val; }

    /// <summary>
    /// This placement overload returns the given address without allocating; the copy helpers
    /// construct their 8-byte values through it.
    /// </summary>
    internal static void* @new(ulong _Size, void* _Where)
    {
        return _Where;
    }


    internal static sbyte** eid(sbyte** _Val) { return _Val; }


    internal static sbyte** eie(sbyte** _Arg)
    {
        return _Arg;
    }


    internal static void eif(sbyte** _Obj,  sbyte** a)
    {
        void* target = @new(8ul, (void*)eid(_Obj));
        sbyte** source = eie(a);
        *(long*)target = *(long*)source;
    }


    internal static void eig(std._Container_base0* a,  std._Container_base0* __unnamed001)
    {
    }


    /// <summary>
    /// Forwards to eig, whose body is empty, so no container bookkeeping takes place.
    /// </summary>
    internal static void eih(std.km* a, std.km* _Right)
    {
        eig((std._Container_base0*)a, (std._Container_base0*)_Right);
    }
}
