/*
 * Bridges native interface pointers and managed Pelvira objects for dimensions, tables, formats,
 * Gantt charts and notebooks. Enum converters cast between parallel native and managed enums. Wrap
 * and To…List helpers turn native pointers and arrays into managed objects and lists. Release and
 * Destroy helpers hand native objects back to native calls. Slot helpers keep a managed object
 * reachable from native memory by storing a GCHandle in a slot's first eight bytes: Alloc must run
 * first, Set and Get then use that handle, and Free releases it and zeroes the slot. Factory
 * methods build native controls in raw blocks, and several notebook and area-entity entry points
 * return a fixed HRESULT or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

internal partial class Module1
{
    /// <summary>
    /// The literal 0x80004001 is larger than int.MaxValue, so unchecked keeps its bits as a
    /// negative int. This is the COM E_NOTIMPL HRESULT, which the notebook, table and area-entity
    /// setters below return.
    /// </summary>
    private const int ENotImpl = unchecked((int)0x80004001);

    /// <summary>
    /// A plain cast, so it relies on both enums sharing numeric values. No range check is made, and
    /// a value with no named member passes through unchanged.
    /// </summary>
    internal static Pelvira.Dimensions.McDimensionSymbol ToDimensionSymbol(McDimSymbolEnum v)
    {
        return (Pelvira.Dimensions.McDimensionSymbol)v;
    }

    /// <summary>
    /// Inverse cast of ToDimensionSymbol, so a round trip gives back the original numeric value.
    /// </summary>
    internal static McDimSymbolEnum ToDimSymbolEnum(Pelvira.Dimensions.McDimensionSymbol v)
    {
        return (McDimSymbolEnum)v;
    }

    /// <summary>
    /// Same value-preserving cast as the symbol converters, for tolerance views;
    /// ToToleranceViewEnum below reverses it.
    /// </summary>
    internal static Pelvira.Dimensions.McDimensionToleranceView ToToleranceView(McDimToleranceViewEnum v)
    {
        return (Pelvira.Dimensions.McDimensionToleranceView)v;
    }

    internal static McDimToleranceViewEnum ToToleranceViewEnum(Pelvira.Dimensions.McDimensionToleranceView v)
    {
        return (McDimToleranceViewEnum)v;
    }

    /// <summary>
    /// Bracket values cross between the two enums by number alone, in both directions.
    /// </summary>
    internal static Pelvira.Dimensions.McDimensionBracket ToDimensionBracket(McDimBracketEnum v)
    {
        return (Pelvira.Dimensions.McDimensionBracket)v;
    }

    internal static McDimBracketEnum ToDimBracketEnum(Pelvira.Dimensions.McDimensionBracket v)
    {
        return (McDimBracketEnum)v;
    }

    /// <summary>
    /// The native and managed enums share the name McLinearDimensionType, so the managed one is
    /// always written with its Pelvira.Dimensions namespace.
    /// </summary>
    internal static Pelvira.Dimensions.McLinearDimensionType ToLinearDimensionType(McLinearDimensionType v)
    {
        return (Pelvira.Dimensions.McLinearDimensionType)v;
    }

    internal static McLinearDimensionType ToLinearDimensionTypeEnum(Pelvira.Dimensions.McLinearDimensionType v)
    {
        return (McLinearDimensionType)v;
    }

    /// <summary>
    /// A null native pointer gives null instead of a wrapper around an empty pointer, so callers
    /// can test the result for null.
    /// </summary>
    internal static unsafe Pelvira.Dimensions.McDimension WrapDimension(IMcDimension* v)
    {
        return v != null ? new Pelvira.Dimensions.McDimension(v) : null;
    }

    /// <summary>
    /// The first eight bytes at handle hold a GCHandle stored as a long. The method rebinds that
    /// handle's target to the Type that vcv produces from source, then returns the same pointer.
    /// The slot must already hold an allocated handle, because converting a zero value to GCHandle
    /// throws InvalidOperationException.
    /// </summary>
    internal static unsafe TypeHandle* SetHandleTargetType(TypeHandle* handle, TypeHandle* source)
    {
        IntPtr handleValue;

        Type type = vcv(source);

        handleValue = new IntPtr(*((long*)((handle))));
        var gch = (GCHandle)handleValue;
        gch.Target = type;
        return (handle);
    }

    /// <summary>
    /// Runs acbw on param, then frees the 208-byte block only when bit 0 of flags is set. With
    /// flags 0 the memory stays allocated for the caller. With flags 1 the returned pointer no
    /// longer refers to live memory.
    /// </summary>
    internal static unsafe void* DestroyGeometryParam(McGeometryParam* param, uint flags)
    {
        acbw(param);
        if (((flags & 1) != 0)) { @delete((void*)(param), (ulong)(208)); }
        return (void*)(param);
    }

    /// <summary>
    /// Paired with the PlacementNew overload of the same tag type below. That memory belongs to the
    /// caller, so nothing is freed here.
    /// </summary>
    internal static unsafe void @delete(void* block, void* where, ca.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Ignores size and allocates nothing; it returns the caller's buffer so construction happens
    /// in place. The tag parameter only selects the overload.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* where, ca.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of _eds_GetArrOptions in gft; options 6 (binary 110) sets gft to true. Each
    /// ReadOption method calls _eds_GetArrOptions again, so each field reflects the options at the
    /// time of its own call.
    /// </summary>
    internal static void ReadOptionBitOne()
    {
        gft = ((((_eds_GetArrOptions() >> 1)) & 1) != 0);
    }

    /// <summary>
    /// The byte cast keeps the low eight bits, which still include bit 0. Options 6 gives gfw false
    /// and options 5 gives true.
    /// </summary>
    internal static void ReadOptionBitZero()
    {
        gfw = ((((byte)_eds_GetArrOptions() & 1)) != 0);
    }

    /// <summary>
    /// Bit 2: options 5 (binary 101) gives gfy true, options 3 (binary 011) gives false.
    /// </summary>
    internal static void ReadOptionBitTwo()
    {
        gfy = ((((_eds_GetArrOptions() >> 2)) & 1) != 0);
    }

    /// <summary>
    /// Hands the copy to vgu and returns target, so the call can be chained like an assignment.
    /// </summary>
    internal static unsafe McMAnchorData* AssignAnchorData(McMAnchorData* target, McMAnchorData* src)
    {
        vgu(target, src);
        return target;
    }

    /// <summary>
    /// The unit is passed to acdu as a McsStringW pointer, so it must begin with that string's
    /// layout. The unit's own memory is not freed here.
    /// </summary>
    internal static unsafe void ClearNoteUnit(McTNoteUnit* unit)
    {
        acdu((McsStringW*)unit);
    }

    /// <summary>
    /// Passes the column and row to the Cell constructor unchecked; any range check is left to
    /// Cell.
    /// </summary>
    internal static Pelvira.Symbols.Tables.Cell CreateTableCell(int ownCol, int ownRow, Pelvira.Symbols.Tables.McTable table)
    {
        return new Pelvira.Symbols.Tables.Cell(ownCol, ownRow, table);
    }

    /// <summary>
    /// Same null-to-null wrapping as WrapDimension, for formats.
    /// </summary>
    internal static unsafe Pelvira.Symbols.McFormat WrapFormat(IMcFormat* v)
    {
        return v != null ? new Pelvira.Symbols.McFormat(v) : null;
    }

    /// <summary>
    /// Sizes the list from adso(arr), then wraps each element obtained through adsn and adrb. A
    /// null element becomes a null entry instead of being skipped, so list index i matches native
    /// index i. An empty array gives an empty list.
    /// </summary>
    internal static unsafe System.Collections.Generic.List<Pelvira.Symbols.McFormat> ToFormatList(NativeBlock14* arr)
    {
        List<Pelvira.Symbols.McFormat> list = new System.Collections.Generic.List<Pelvira.Symbols.McFormat>(adso(arr));
        for (int i = 0; i < adso(arr); i = i + 1)
        {
            Pelvira.Symbols.McFormat t;

            IMcFormat* v = adrb(adsn(arr, i));

            t = v != null ? new Pelvira.Symbols.McFormat(v) : null;
            list.Add(t);
        }

        return list;
    }

    /// <summary>
    /// Same destroy-then-optionally-free sequence as DestroyGeometryParam, using adrc and an 8-byte
    /// block.
    /// </summary>
    internal static unsafe void* DestroyNativeBuffer(NativeBlock078* block, uint flags)
    {
        adrc(block);
        if (((flags & 1) != 0)) { @delete((void*)(block), (ulong)(8)); }
        return (void*)(block);
    }

    /// <summary>
    /// Clears the unit through acdu as ClearNoteUnit does, then frees its 16-byte block only when
    /// flags bit 0 is set.
    /// </summary>
    internal static unsafe void* DestroyNoteUnit(McTNoteUnit* unit, uint flags)
    {
        acdu((McsStringW*)unit);
        if (((flags & 1) != 0)) { @delete((void*)(unit), (ulong)(16)); }
        return (void*)(unit);
    }

    /// <summary>
    /// Another in-place new/delete pair, chosen by the ae tag type, with the same do-nothing
    /// delete.
    /// </summary>
    internal static unsafe void @delete(void* block, void* where, ae.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, ae.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Same bit 1, bit 0 and bit 2 decoding as the first set, written into gmz, gnc and gne.
    /// </summary>
    internal static void ReadOptionBitOneB()
    {
        gmz = ((((_eds_GetArrOptions() >> 1)) & 1) != 0);
    }

    internal static void ReadOptionBitZeroB()
    {
        gnc = ((((byte)_eds_GetArrOptions() & 1)) != 0);
    }

    internal static void ReadOptionBitTwoB()
    {
        gne = ((((_eds_GetArrOptions() >> 2)) & 1) != 0);
    }

    internal static unsafe void @delete(void* block, void* where, cf.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, cf.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Third copy of the decoding, filling gqw, gqz and grb.
    /// </summary>
    internal static void ReadOptionBitOneC()
    {
        gqw = ((((_eds_GetArrOptions() >> 1)) & 1) != 0);
    }

    internal static void ReadOptionBitZeroC()
    {
        gqz = ((((byte)_eds_GetArrOptions() & 1)) != 0);
    }

    internal static void ReadOptionBitTwoC()
    {
        grb = ((((_eds_GetArrOptions() >> 2)) & 1) != 0);
    }

    /// <summary>
    /// This set reads only bit 0 and bit 2, into gsb and gsd; options 4 gives gsb false and gsd
    /// true.
    /// </summary>
    internal static void ReadOptionBitZeroD()
    {
        gsb = ((((byte)_eds_GetArrOptions() & 1)) != 0);
    }

    internal static void ReadOptionBitTwoD()
    {
        gsd = ((((_eds_GetArrOptions() >> 2)) & 1) != 0);
    }

    internal static unsafe ATL.IAtlStringMgr* GetStringManager()
    {
        return AfxGetStringManager();
    }

    internal static unsafe void @delete(void* block, void* where, aa.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, aa.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Each Release helper upcasts to IMcObject and passes the pointer to aclc, so every interface
    /// type ends its lifetime through the same call.
    /// </summary>
    internal static unsafe void ReleaseGanttChart(IMcGanttChart* chart)
    {
        aclc((IMcObject*)chart);
    }

    internal static unsafe void ReleaseGanttCalendar(IMcGanttCalendar* calendar)
    {
        aclc((IMcObject*)calendar);
    }

    internal static unsafe void ReleaseGanttBase(IMcGanttBase* gantt)
    {
        aclc((IMcObject*)gantt);
    }

    /// <summary>
    /// Each element from adtw is dereferenced and cast to uint; a native array holding 3 and 7
    /// gives [3, 7]. The count from adty is read again on every loop test, and an empty array gives
    /// an empty list.
    /// </summary>
    internal static unsafe System.Collections.Generic.List<uint> ToUintList(NativeBlock122* iSelectedArray)
    {
        List<uint> list = (new System.Collections.Generic.List<uint>());
        for (int i = 0; i < adty(iSelectedArray); i = i + 1)
        {
            list.Add((uint)(*adtw(iSelectedArray, i)));
        }

        return list;
    }

    /// <summary>
    /// Converts each element from adtk through vke, in order. Unlike ToFormatList, no null check is
    /// made, so whatever vke returns is added as it is.
    /// </summary>
    internal static unsafe System.Collections.Generic.List<Pelvira.GanttChart.McNetScheduleCalendar> ToCalendarList(NativeBlock56* calendarArray)
    {
        List<Pelvira.GanttChart.McNetScheduleCalendar> list = new System.Collections.Generic.List<Pelvira.GanttChart.McNetScheduleCalendar>(
            );
        for (int i = 0; i < adtl(calendarArray); i = i + 1)
        {
            list.Add(vke(adtk(calendarArray, i)));
        }

        return list;
    }

    /// <summary>
    /// Reads the GCHandle in the slot's first eight bytes and casts its target to the callback
    /// type. A slot that was allocated but never set gives null, and a target of another type
    /// throws InvalidCastException. A zeroed slot, freed or never allocated, throws
    /// InvalidOperationException.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.GanttChart.McNetCalendarPanelCallBack GetCalendarPanelCallBack(alf* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        return (Pelvira.GanttChart.McNetCalendarPanelCallBack)gch.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle instead of allocating a new one, so
    /// AllocCalendarPanelCallBack must have run on this slot first. Returns the slot pointer for
    /// chaining.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe alf* SetCalendarPanelCallBack(alf* slot, Pelvira.GanttChart.McNetCalendarPanelCallBack t)
    {
        IntPtr handleValue;
        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Target = t;
        return (slot);
    }

    /// <summary>
    /// Frees the handle and writes zero back into the slot. The callback can then be collected, and
    /// a later Get or Set on the slot fails instead of using a freed handle. A second Free throws
    /// because the slot holds zero.
    /// </summary>
    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeCalendarPanelCallBack(alf* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Free();
        *((long*)((slot))) = (long)(0);
    }

    /// <summary>
    /// Allocates a normal, strong GCHandle with a null target and stores it as a long in the slot.
    /// This must come before Set and Get. Each Alloc needs a matching Free, or the handle stays
    /// allocated.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe alf* AllocCalendarPanelCallBack(alf* slot)
    {
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *((long*)((slot))) = (long)handleValue;
        return (slot);
    }

    /// <summary>
    /// Same Alloc, Set, Get, Free order as the calendar panel slot, holding a
    /// McNetGanttChartCallBack in an alg slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.GanttChart.McNetGanttChartCallBack GetGanttChartCallBack(alg* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.GanttChart.McNetGanttChartCallBack)gch.Target;
    }

    /// <summary>
    /// Requires an allocated handle in the slot; only its target changes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe alg* SetGanttChartCallBack(alg* slot, Pelvira.GanttChart.McNetGanttChartCallBack t)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Target = t;
        return (slot);
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void FreeGanttChartCallBack(alg* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Free();
        *((long*)((slot))) = (long)(0);
    }

    /// <summary>
    /// Starts the alg slot with an empty target, so a Get before any Set returns null.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe alg* AllocGanttChartCallBack(alg* slot)
    {
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *((long*)((slot))) = (long)handleValue;
        return (slot);
    }

    /// <summary>
    /// The WPF control slot follows the same handle lifecycle. The Copy variant below returns the
    /// same target object.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.GanttChart.IWpfNetBaseCtrl GetWpfNetBaseCtrl(alh* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.GanttChart.IWpfNetBaseCtrl)gch.Target;
    }

    /// <summary>
    /// Reads the same handle as GetWpfNetBaseCtrl and returns the identical reference; no clone of
    /// the control is made.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.GanttChart.IWpfNetBaseCtrl GetWpfNetBaseCtrlCopy(alh* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.GanttChart.IWpfNetBaseCtrl)gch.Target;
    }

    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe alh* SetWpfNetBaseCtrl(alh* slot, Pelvira.GanttChart.IWpfNetBaseCtrl t)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Target = t;
        return (slot);
    }

    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeWpfNetBaseCtrl(alh* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Free();
        *((long*)((slot))) = (long)(0);
    }

    /// <summary>
    /// Any handle already in the slot is overwritten without being freed, so Alloc runs once per
    /// slot before Free.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecuritySafeCritical()]
    internal static unsafe alh* AllocWpfNetBaseCtrl(alh* slot)
    {
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *((long*)((slot))) = (long)handleValue;
        return (slot);
    }

    /// <summary>
    /// In-place pair for the br tag type; delete again releases nothing.
    /// </summary>
    internal static unsafe void @delete(void* block, void* where, br.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, br.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Fourth copy of the three-bit decoding, into gxj, gyi and gyk.
    /// </summary>
    internal static void ReadOptionBitOneE()
    {
        gxj = ((((_eds_GetArrOptions() >> 1)) & 1) != 0);
    }

    internal static void ReadOptionBitZeroE()
    {
        gyi = ((((byte)_eds_GetArrOptions() & 1)) != 0);
    }

    internal static void ReadOptionBitTwoE()
    {
        gyk = ((((_eds_GetArrOptions() >> 2)) & 1) != 0);
    }

    /// <summary>
    /// Passes images to aduy as a NativeBlock23, so Mc3dImages must begin with that block's layout.
    /// Returns the same pointer.
    /// </summary>
    internal static unsafe Mc3dImages* InitImages(Mc3dImages* images)
    {
        aduy((NativeBlock23*)images);
        return images;
    }

    /// <summary>
    /// Releases the block through aduz; the Mc3dImages memory itself is not freed here.
    /// </summary>
    internal static unsafe void ReleaseImages(Mc3dImages* images)
    {
        aduz((NativeBlock23*)images);
    }

    /// <summary>
    /// Both copy helpers call the two-argument aduy with the target first and the source second,
    /// then return the target. CopyImagesFrom does exactly the same work.
    /// </summary>
    internal static unsafe Mc3dImages* CopyImages(Mc3dImages* images, Mc3dImages* source)
    {
        aduy((NativeBlock23*)images, (NativeBlock23*)(source));
        return images;
    }

    internal static unsafe Mc3dImages* CopyImagesFrom(Mc3dImages* images, Mc3dImages* source)
    {
        aduy((NativeBlock23*)images, (NativeBlock23*)(source));
        return images;
    }

    /// <summary>
    /// Destroys through advb and frees the 8-byte block only when flags bit 0 is set.
    /// </summary>
    internal static unsafe void* DestroyAlnBuffer(NativeSlot74* slot, uint flags)
    {
        advb(slot);
        if (((flags & 1) != 0)) { @delete((void*)(slot), (ulong)(8)); }
        return (void*)(slot);
    }

    internal static unsafe void @delete(void* block, void* where, ad.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, ad.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Last copy of the decoding, into hez, hfc and hfe.
    /// </summary>
    internal static void ReadOptionBitOneF()
    {
        hez = ((((_eds_GetArrOptions() >> 1)) & 1) != 0);
    }

    internal static void ReadOptionBitZeroF()
    {
        hfc = ((((byte)_eds_GetArrOptions() & 1)) != 0);
    }

    internal static void ReadOptionBitTwoF()
    {
        hfe = ((((_eds_GetArrOptions() >> 2)) & 1) != 0);
    }

    /// <summary>
    /// Fills uid from the string through abyp. If the first 64 bits of the result are zero, it then
    /// calls adnc on uid with the constant -0.12345. Returns the same pointer either way.
    /// </summary>
    internal static unsafe MCSUID* StrUIDToMCSUID(MCSUID* uid, char* strUID)
    {
        abyp(uid, strUID);
        if ((((*((long*)((uid))))) == (long)(0)))
        {
            adnc(uid, -0.12345);
        }

        return uid;
    }

    internal static unsafe void ReleaseElementFilterCtrl(IMcDBElementFilterCtrl* control)
    {
        aclc((IMcObject*)control);
    }

    /// <summary>
    /// Returns ENotImpl without reading entity or contours. Callers must treat this negative
    /// HRESULT as meaning no contours were set; the next three setters behave the same.
    /// </summary>
    internal static unsafe int SetPolylineContours(IMcAreaEntity* entity, mcsPolylineArray* contours)
    {
        return ENotImpl;
    }

    internal static unsafe int SetHoledAreaContours(IMcAreaEntity* entity, CHoledAreaArray* contours)
    {
        return ENotImpl;
    }

    internal static unsafe int SetWorkIds(IMcAreaEntity* entity, mcsWorkIDArray* ids)
    {
        return ENotImpl;
    }

    internal static unsafe int SetContourInside(IMcAreaEntity* entity, mcsPline3d* contour, [MarshalAs(UnmanagedType.U1)] bool bInside)
    {
        return ENotImpl;
    }

    /// <summary>
    /// Has no body, so nothing on entity changes. ResetGearGostCalculator, ResetPathEntity and
    /// ResetPointEntity below also do nothing.
    /// </summary>
    internal static unsafe void ResetAreaEntity(IMcAreaEntity* entity)
    {
    }

    /// <summary>
    /// Returns true for every calculator, including a null pointer, without reading it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCalculatorReady(IMcCalculator* calculator)
    {
        return true;
    }

    internal static unsafe void ReleaseCalculator(IMcCalculator* calculator)
    {
        aclc((IMcObject*)calculator);
    }

    internal static unsafe void ReleaseNetCalculator(IMcNetCalculator* calculator)
    {
        aclc((IMcObject*)calculator);
    }

    internal static unsafe void ResetGearGostCalculator(IMcGearGOSTCalculator* calculator)
    {
    }

    internal static unsafe void ResetPathEntity(IMcPathEntity* entity)
    {
    }

    internal static unsafe void ResetPointEntity(IMcPointEntity* entity)
    {
    }

    internal static unsafe void ReleaseSpecObjectsTreeControl(IMcSpecObjectsTreeControl_NativePart* control)
    {
        aclc((IMcObject*)control);
    }

    /// <summary>
    /// The IMcNotebook entry points from here to SetNotebookTables return ENotImpl, or null for the
    /// two window getters, and none of them reads its arguments.
    /// </summary>
    internal static unsafe int SetDictionaryCallback(IMcNotebook* notebook, IDictionaryCallback* pNtBook)
    {
        return ENotImpl;
    }

    internal static unsafe int SetNotebookFilename(IMcNotebook* notebook, char* szFilename)
    {
        return ENotImpl;
    }

    internal static unsafe int SetReturnType(IMcNotebook* notebook, int iRetType)
    {
        return ENotImpl;
    }

    internal static unsafe int GetNotebookStringValue(IMcNotebook* notebook, ATL.vi* strVal)
    {
        return ENotImpl;
    }

    internal static unsafe int EnableNotebook(IMcNotebook* notebook, int bEnable)
    {
        return ENotImpl;
    }

    internal static unsafe int CloseNotebook(IMcNotebook* notebook, int bClose)
    {
        return ENotImpl;
    }

    /// <summary>
    /// hParent is ignored; the result is null for any input.
    /// </summary>
    internal static unsafe HWND__* GetParentWindow(IMcNotebook* notebook, HWND__* hParent)
    {
        return null;
    }

    internal static unsafe int SetParentWindow(IMcNotebook* notebook, HWND__* hParent)
    {
        return ENotImpl;
    }

    internal static unsafe HWND__* GetWindowHandle(IMcNotebook* notebook)
    {
        return null;
    }

    /// <summary>
    /// Does nothing with notebook.
    /// </summary>
    internal static unsafe void ResetNotebook(IMcNotebook* notebook)
    {
    }

    internal static unsafe int SetNotebookTables(IMcNotebook* notebook, NativeBlock54* tables)
    {
        return ENotImpl;
    }

    internal static unsafe void ReleaseRichEditControl(IMcTTRichEditControl* control)
    {
        aclc((IMcObject*)control);
    }

    internal static unsafe int SetNotebookTableCallback(IMcNotebookTableControl* control, IDictionaryCallback* pNtBook)
    {
        return ENotImpl;
    }

    internal static unsafe void ReleaseNotebookTableControl(IMcNotebookTableControl* control)
    {
        aclc((IMcObject*)control);
    }

    /// <summary>
    /// Releases through adkn after casting to IMcPropertySource, unlike the other Release helpers,
    /// which use aclc.
    /// </summary>
    internal static unsafe void ReleasePropertySource(IMcMgdXmlPropertySrc* source)
    {
        adkn((IMcPropertySource*)source);
    }

    /// <summary>
    /// Looks up the member named by prName on pObj's runtime type. It first tries a property, using
    /// GetProperty's default public instance-or-static binding, then a public instance field. The
    /// result is the member's value, or null when no member matches. A null pObj throws
    /// NullReferenceException at GetType. An indexed property throws because no index arguments are
    /// passed.
    /// </summary>
    internal static unsafe object GetPropertyValue(CMcNetCalculator* calculator, McsStringW* prName, object pObj)
    {
        System.Reflection.MemberInfo mi;

        object mp = null;

        Type currentType = pObj.GetType();
        // The name is converted from the native string separately for each lookup. With pObj "abc"
        // and prName "Length", the property is found and the result is 3.
        mi = currentType.GetProperty(PointerToString(acdk(prName)));

        if (mi == null)
        {
            mi = currentType.GetField(PointerToString(acdk(prName)),
                System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public);
        }

        if (mi != null)
        {
            if ((mi is System.Reflection.PropertyInfo))
                mp = ((System.Reflection.PropertyInfo)mi).GetValue(pObj, null);

            else if ((mi is System.Reflection.FieldInfo))
                mp = ((System.Reflection.FieldInfo)mi).GetValue(pObj);
        }
        return mp;
    }

    /// <summary>
    /// Returns 1 for every index and leaves vValue unwritten.
    /// </summary>
    internal static unsafe int GetGearAnlValue(CMcGearAnlNetCalculator* calculator, MCSVariant* vValue, int iIndex)
    {
        return (int)(1);
    }

    internal static unsafe int SetNetNotebookFilename(Pelvira.DataServices.CMcNetNotebook* notebook, char* szFilename)
    {
        return ENotImpl;
    }

    /// <summary>
    /// Returns null when the node, the name pointer or the name's first character is missing. It
    /// also returns null when the node has no attribute collection (XmlNode.Attributes is null for
    /// non-element nodes such as text) or no attribute matches. Otherwise it returns the
    /// attribute's value, which can be empty; for &lt;row width="12"/&gt; and name "width" it gives
    /// "12".
    /// </summary>
    internal static unsafe string GetAttributeValue_Net(XmlNode pEl, char* pszName)
    {
        if (null == pEl || null == pszName || '\0' == (*(pszName)))
        {
            return null;
        }

        XmlNode attr;

        XmlAttributeCollection pEls = pEl.Attributes;
        if (null == pEls)
        {
            return null;
        }

        string szName = PointerToString(pszName);

        // GetNamedItem matches the qualified name exactly and case-sensitively, so "Width" would
        // not find width.
        attr = pEls.GetNamedItem(szName);
        if (null == attr)
        {
            return null;
        }

        return attr.Value;
    }

    /// <summary>
    /// Writes zero to the first eight bytes and frees nothing they held before. A GCHandle
    /// previously stored there is not released by this call.
    /// </summary>
    internal static unsafe alu* ResetAluHandle(alu* handle)
    {
        *((long*)((handle))) = (long)(0);
        return handle;
    }

    /// <summary>
    /// Same zeroing as ResetAluHandle, for an alv slot.
    /// </summary>
    internal static unsafe alv* ResetAlvHandle(alv* handle)
    {
        *((long*)((handle))) = (long)(0);
        return handle;
    }

    /// <summary>
    /// Falls back to def when the attribute is missing or int.TryParse rejects it. "42" gives 42,
    /// and " -7 " gives -7 because surrounding white space and a leading sign are allowed. "4.5",
    /// "abc" and "3000000000" (beyond int range) all give def.
    /// </summary>
    internal static unsafe int varReadAttributeInt(XmlNode pEl, char* pszName, int def)
    {
        string strVal = GetAttributeValue_Net(pEl, pszName);
        if (null == strVal)
        {
            return def;
        }

        int tempint;

        return !int.TryParse(strVal, out tempint) ? def : tempint;
    }

    /// <summary>
    /// Released through acaa as an IMObject, not through aclc.
    /// </summary>
    internal static unsafe void ReleaseProgress(IMcsProgress* progress)
    {
        acaa((IMObject*)(progress));
    }

    /// <summary>
    /// Rows of different length are unequal at once. Otherwise cells are compared in order, and the
    /// first pair for which adxx returns true gives false. Two empty rows are equal. Cells of row
    /// are read with akfm and cells of rowin with adwh.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreRowsEqual(CheckRow* row, CheckRow* rowin)
    {
        if (adwj((NativeBlock2*)row) != adwj((NativeBlock2*)rowin))
        {
            return false;
        }

        for (int i = 0; i < adwj((NativeBlock2*)row); ++i)
        {
            MCSVariant* v1 = akfm((NativeBlock2*)row, i);
            MCSVariant* v2 = adwh((NativeBlock2*)rowin, i);
            if (adxx(v1, v2))
            {
                return false;
            }
        }

        return true;
    }

    internal static unsafe void ReleaseYm(ym* list)
    {
        adww((amj*)(list));
    }

    /// <summary>
    /// Calls adxl on the row itself and returns the same pointer; no second row is produced.
    /// </summary>
    internal static unsafe CheckRow* CopyCheckRow(CheckRow* row)
    {
        adxl((NativeBlock2*)row);
        return row;
    }

    /// <summary>
    /// Hands the row to adyg; the CheckRow memory itself is not freed here.
    /// </summary>
    internal static unsafe void ReleaseCheckRow(CheckRow* row)
    {
        adyg((NativeBlock2*)row);
    }

    /// <summary>
    /// Allocates a raw 224-byte block with acjg and constructs the filter control in it through
    /// vtp. If construction throws, constructed is still false, so the finally block hands the
    /// block to ___CxxCallUnwindDelDtor; the exception then propagates and ppObj is not written. If
    /// acjg returns null, *ppObj becomes null and the result is still 0.
    /// </summary>
    internal static unsafe int CreateIMcDBElementFilterCtrl(IMcObject** ppObj)
    {
        Pelvira.DataServices.McDBElementFilterCtrl* tmp = (Pelvira.DataServices.McDBElementFilterCtrl*)acjg(224);
        bool constructed = false;
        Pelvira.DataServices.McDBElementFilterCtrl* obj;
        try
        {
            obj = (tmp != null) ? vtp(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Same allocate, construct or unwind sequence, with a 120-byte block and vkk.
    /// </summary>
    internal static unsafe int CreateIMcGanttBase(IMcObject** ppObj)
    {
        Pelvira.GanttChart.McGanttBase* tmp = (Pelvira.GanttChart.McGanttBase*)acjg(120);
        bool constructed = false;
        Pelvira.GanttChart.McGanttBase* obj;
        try
        {
            obj = (tmp != null) ? vkk(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Same sequence with a 64-byte block constructed by vkr.
    /// </summary>
    internal static unsafe int CreateIMcGanttChart(IMcObject** ppObj)
    {
        Pelvira.GanttChart.McGanttChart* tmp = (Pelvira.GanttChart.McGanttChart*)acjg(64);
        bool constructed = false;
        Pelvira.GanttChart.McGanttChart* obj;
        try
        {
            obj = (tmp != null) ? vkr(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Same sequence with a 64-byte block constructed by vln.
    /// </summary>
    internal static unsafe int CreateIMcGanttCalendar(IMcObject** ppObj)
    {
        Pelvira.GanttChart.McGanttCalendar* tmp = (Pelvira.GanttChart.McGanttCalendar*)acjg(64);
        bool constructed = false;
        Pelvira.GanttChart.McGanttCalendar* obj;
        try
        {
            obj = (tmp != null) ? vln(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Same sequence with an 80-byte block constructed by txz.
    /// </summary>
    internal static unsafe int CreateIMcBimTreeView(IMcObject** ppObj)
    {
        Pelvira.BimControls.McBimTreeViewCtrl* tmp = (Pelvira.BimControls.McBimTreeViewCtrl*)acjg(80);
        bool constructed = false;
        Pelvira.BimControls.McBimTreeViewCtrl* obj;
        try
        {
            obj = (tmp != null) ? txz(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Same sequence with an 80-byte block constructed by vxd.
    /// </summary>
    internal static unsafe int CreateIMcSpecObjectsTreeControl(IMcObject** ppObj)
    {
        Pelvira.Symbols.Specification.McSpecObjectsTreeControl_NativePart* tmp = (Pelvira.Symbols.Specification.McSpecObjectsTreeControl_NativePart*)
            acjg(80);
        bool constructed = false;
        Pelvira.Symbols.Specification.McSpecObjectsTreeControl_NativePart* obj;
        try
        {
            obj = (tmp != null) ? vxd(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Same sequence with an 80-byte block constructed by vxp.
    /// </summary>
    internal static unsafe int CreateMcTTRichEditControl(IMcObject** ppObj)
    {
        Pelvira.Symbols.McTTRichEditControl* tmp = (Pelvira.Symbols.McTTRichEditControl*)acjg(80);
        bool constructed = false;
        Pelvira.Symbols.McTTRichEditControl* obj;
        try
        {
            obj = (tmp != null) ? vxp(tmp) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(&acku, (void*)tmp);
            }
        }

        *(ppObj) = (IMcObject*)obj;
        return 0;
    }

    /// <summary>
    /// Has no body, so the notebook pointer is left as it is.
    /// </summary>
    internal static unsafe void ReleaseNotebook(IMcNotebook* notebook)
    {
    }

    /// <summary>
    /// The notebook table service slot uses the same handle lifecycle. Get and GetCopy return the
    /// same target reference.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.McNetNotebookTableService GetNotebookTableService(aly* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.McNetNotebookTableService)gch.Target;
    }

    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.McNetNotebookTableService GetNotebookTableServiceCopy(aly* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.McNetNotebookTableService)gch.Target;
    }

    /// <summary>
    /// Only retargets the handle already in the slot, so AllocNotebookTableService must run first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe aly* SetNotebookTableService(aly* slot, Pelvira.DataServices.McNetNotebookTableService t)
    {
        IntPtr handleValue;
        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Target = t;
        return (slot);
    }

    /// <summary>
    /// Zeroing the slot after Free makes a second Free or a later Get fail with
    /// InvalidOperationException instead of touching a freed handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void FreeNotebookTableService(aly* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Free();
        *((long*)((slot))) = (long)(0);
    }

    [System.Security.SecuritySafeCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe aly* AllocNotebookTableService(aly* slot)
    {
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *((long*)((slot))) = (long)handleValue;
        return (slot);
    }

    /// <summary>
    /// Same lifecycle for INetNotebookTableControl objects held in alz slots.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.INetNotebookTableControl GetNotebookTableControl(alz* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.INetNotebookTableControl)gch.Target;
    }

    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.INetNotebookTableControl GetNotebookTableControlCopy(alz* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.INetNotebookTableControl)gch.Target;
    }

    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe alz* SetNotebookTableControl(alz* slot, Pelvira.DataServices.INetNotebookTableControl t)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Target = t;
        return (slot);
    }

    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeNotebookTableControl(alz* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Free();
        *((long*)((slot))) = (long)(0);
    }

    [System.Security.SecuritySafeCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe alz* AllocNotebookTableControl(alz* slot)
    {
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *((long*)((slot))) = (long)handleValue;
        return (slot);
    }

    /// <summary>
    /// Same lifecycle for McNetNotebookService objects held in ama slots.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.McNetNotebookService GetNotebookService(ama* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.McNetNotebookService)gch.Target;
    }

    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.McNetNotebookService GetNotebookServiceCopy(ama* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.McNetNotebookService)gch.Target;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe ama* SetNotebookService(ama* slot, Pelvira.DataServices.McNetNotebookService t)
    {
        IntPtr handleValue;
        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Target = t;
        return (slot);
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void FreeNotebookService(ama* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;
        gch.Free();
        *((long*)((slot))) = (long)(0);
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecuritySafeCritical()]
    internal static unsafe ama* AllocNotebookService(ama* slot)
    {
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *((long*)((slot))) = (long)handleValue;
        return (slot);
    }

    /// <summary>
    /// Returns the target of the handle in the amb slot as INetNotebook. A zero slot throws
    /// InvalidOperationException, and a target of another type throws InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.INetNotebook GetNetNotebook(amb* slot)
    {
        IntPtr handleValue;
        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.INetNotebook)gch.Target;
    }

    /// <summary>
    /// Reads the same handle as GetNetNotebook and returns the same reference, not a copy.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Pelvira.DataServices.INetNotebook GetNetNotebookCopy(amb* slot)
    {
        IntPtr handleValue;

        handleValue = new IntPtr(*((long*)(slot)));
        var gch = (GCHandle)handleValue;

        return (Pelvira.DataServices.INetNotebook)gch.Target;
    }
}
