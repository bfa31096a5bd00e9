/*
 * Connects native overrule and related objects to their managed counterparts, and runs the load
 * and unload sequence of the mixed module. Most overrule methods only reinterpret self as a native
 * base pointer and forward to a short-named helper. Several native structs keep a GCHandle in
 * their first 8 bytes. For each such struct, Allocate creates the handle with a null target, Set
 * and Get replace and read the target, and Free releases it and zeroes the slot, so calls must
 * follow that order. LoadNativeModule counts loads in moduleLoadCount, and OnProcessExit or
 * HandleUnloadFailure undo that count, calling pvj when it returns to zero.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Security;
internal partial class Module1 {
    /// <summary>
    /// Reinterprets self as an OdDbSubentityOverrule* and hands every other argument unchanged to
    /// vjm, returning its OdResult; the methods down to SetSubentityGripStatus follow the same
    /// pattern with their own helpers.
    /// </summary>
    internal static unsafe OdResult GetSubentityGripPoints(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, NativeRecord41* paths, NativeProbe* gripAppData, OdGeVector3d* offset, uint bitflags) {
        return vjm((OdDbSubentityOverrule*)self, pSubject, paths, gripAppData, offset, bitflags);
    }
    internal static unsafe OdResult GetSubentityPathsAtPoint(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, OdDb.SubentType t, long gsMark, OdGePoint3d* pickPoint, OdGeMatrix3d* viewXform, NativeRecord41* subentPaths, NativeRecord45* pEntAndInsertStack) {
        return vjl((OdDbSubentityOverrule*)self, pSubject, t, gsMark, pickPoint, viewXform, subentPaths, pEntAndInsertStack);
    }
    internal static unsafe OdResult GetSubentityGsMarkers(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, OdDbFullSubentPath* subPath, NativeCursor* gsMarkers) {
        return vjk((OdDbSubentityOverrule*)self, pSubject, subPath, gsMarkers);
    }
    internal static unsafe OdResult TransformSubentity(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, OdGeMatrix3d* xMat) {
        return vji((OdDbSubentityOverrule*)self, pSubject, xMat);
    }
    internal static unsafe OdResult GetSubentityExtents(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, OdDbFullSubentPath* path, OdGeExtents3d* extents) {
        return vjh((OdDbSubentityOverrule*)self, pSubject, path, extents);
    }
    internal static unsafe OdResult QuerySubentityInterface(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, OdDbFullSubentPath* path, void* clsId) {
        return vjg((OdDbSubentityOverrule*)self, pSubject, path, clsId);
    }
    /// <summary>
    /// Same forwarding, but nothing is returned, so the outcome of vjf is not reported to the
    /// caller.
    /// </summary>
    internal static unsafe void SetSubentityGripStatus(Teigha.DatabaseServices.MgSubentityOverrule* self, OdDbEntity* pSubject, OdDb.GripStat status, OdDbFullSubentPath* subentity) {
        vjf((OdDbSubentityOverrule*)self, pSubject, status, subentity);
    }
    /// <summary>
    /// Reads the GCHandle value stored in the first 8 bytes at self and casts its target. A null
    /// target gives null, and a target of another type throws InvalidCastException. A slot zeroed
    /// by FreeManagedSubentityHandle makes GCHandle.FromIntPtr throw InvalidOperationException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.SubentityOverrule GetManagedSubentityOverrule(auy* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        return (Teigha.DatabaseServices.SubentityOverrule)GCHandle.FromIntPtr(handlePtr).Target;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe auy* SetManagedSubentityOverrule(auy* self, Teigha.DatabaseServices.SubentityOverrule t) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        // GCHandle is a struct, but assigning Target on this local copy still changes the shared
        // handle entry, so nothing has to be written back into the slot at self.
        handle.Target = t;
        return self;
    }
    /// <summary>
    /// Hands p to odrxFree; FreeNativeBuffer, FreeNativeStorage and FreeNativeHandle2 are identical
    /// one-line wrappers.
    /// </summary>
    internal static unsafe void FreeNativeBlock2(void* p) {
        odrxFree(p);
    }
    /// <summary>
    /// Both release methods take a different pointer type but pass the same address, cast to auz*,
    /// to pkw.
    /// </summary>
    internal static unsafe void ReleaseSubentityOverrule(aux* self) {
        pkw((auz*)self);
    }
    internal static unsafe void ReleaseSubentityOverruleWrapper(Teigha.DatabaseServices.MgSubentityOverrule* self) {
        pkw((auz*)self);
    }
    /// <summary>
    /// Goes to tel through the OdRxOverrule* view rather than to pkw like the release methods
    /// above.
    /// </summary>
    internal static unsafe void DeleteSubentityOverrule(OdDbSubentityOverrule* self) {
        tel((OdRxOverrule*)self);
    }
    /// <summary>
    /// Frees the handle and writes 0 into the slot, so a second free or any later Get or Set on
    /// this slot fails in GCHandle.FromIntPtr with InvalidOperationException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeManagedSubentityHandle(auy* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle.FromIntPtr(handlePtr).Free();
        *(long*)self = 0L;
    }
    /// <summary>
    /// Allocates a normal, unpinned handle with a null target and overwrites whatever the slot
    /// held. Call it once before Set or Get, because a second call replaces the stored value
    /// without freeing the earlier handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe auy* AllocateManagedSubentityHandle(auy* self) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)self = (long)handlePtr;
        return self;
    }
    /// <summary>
    /// Same forwarding pattern as the subentity methods: self becomes an OdDbTransformOverrule* and
    /// the call returns whatever vjv returns.
    /// </summary>
    internal static unsafe OdResult TransformEntity(Teigha.DatabaseServices.MgTransformOverrule* self, OdDbEntity* pSubject, OdGeMatrix3d* xform) {
        return vjv((OdDbTransformOverrule*)self, pSubject, xform);
    }
    internal static unsafe OdResult TransformEntityWithResult(Teigha.DatabaseServices.MgTransformOverrule* self, OdDbEntity* pSubject, OdGeMatrix3d* xform, EightByteRecord065* pEnt) {
        return vju((OdDbTransformOverrule*)self, pSubject, xform, pEnt);
    }
    internal static unsafe OdResult TransformEntitySet(Teigha.DatabaseServices.MgTransformOverrule* self, OdDbEntity* pSubject, NativeRecord66* entitySet) {
        return vjt((OdDbTransformOverrule*)self, pSubject, entitySet);
    }
    /// <summary>
    /// Returns the bool from vjs unchanged; IsTransformAllowed does the same through vjr.
    /// </summary>
    internal static unsafe bool CanTransformEntity(Teigha.DatabaseServices.MgTransformOverrule* self, OdDbEntity* pSubject) {
        return vjs((OdDbTransformOverrule*)self, pSubject);
    }
    internal static unsafe bool IsTransformAllowed(Teigha.DatabaseServices.MgTransformOverrule* self, OdDbEntity* pSubject) {
        return vjr((OdDbTransformOverrule*)self, pSubject);
    }
    /// <summary>
    /// Same slot layout and failure cases as GetManagedSubentityOverrule, here with a
    /// TransformOverrule target.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.TransformOverrule GetManagedTransformOverrule(avc* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        return (Teigha.DatabaseServices.TransformOverrule)GCHandle.FromIntPtr(handlePtr).Target;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe avc* SetManagedTransformOverrule(avc* self, Teigha.DatabaseServices.TransformOverrule t) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        handle.Target = t;
        return self;
    }
    internal static unsafe void FreeNativeBuffer(void* p) {
        odrxFree(p);
    }
    /// <summary>
    /// DeleteTransformOverrule and DeleteTransformOverruleWrapper both pass self, recast to avd*,
    /// to pmc; DeleteTransformOverruleBase goes to tel through OdRxOverrule* instead.
    /// </summary>
    internal static unsafe void DeleteTransformOverrule(avb* self) {
        pmc((avd*)self);
    }
    internal static unsafe void DeleteTransformOverruleWrapper(Teigha.DatabaseServices.MgTransformOverrule* self) {
        pmc((avd*)self);
    }
    internal static unsafe void DeleteTransformOverruleBase(OdDbTransformOverrule* self) {
        tel((OdRxOverrule*)self);
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeManagedTransformHandle(avc* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle.FromIntPtr(handlePtr).Free();
        *(long*)self = 0L;
    }
    /// <summary>
    /// Must run before SetManagedTransformOverrule; the slot rules are the same as for
    /// AllocateManagedSubentityHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe avc* AllocateManagedTransformHandle(avc* self) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)self = (long)handlePtr;
        return self;
    }
    /// <summary>
    /// pmj runs on every call, while delete with a size of 32 is reached only when bit 0 of flags
    /// is set. For example, flags 1 or 3 reach delete and flags 0 or 2 do not. self is returned in
    /// both cases.
    /// </summary>
    internal static unsafe void* DeleteXrefSubentPath(OdDbXrefFullSubentPath* self, uint flags) {
        pmj(self);
        if ((flags & 1u) != 0u) {
            delete(self, 32ul);
        }
        return self;
    }
    /// <summary>
    /// Third copy of the GCHandle slot pattern, here holding a LayoutPaperPE; use Allocate, Set,
    /// Get and Free in that order.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Teigha.DatabaseServices.LayoutPaperPE GetManagedPaperPE(avg* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        return (Teigha.DatabaseServices.LayoutPaperPE)GCHandle.FromIntPtr(handlePtr).Target;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe avg* SetManagedPaperPE(avg* self, Teigha.DatabaseServices.LayoutPaperPE t) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        handle.Target = t;
        return self;
    }
    internal static unsafe void FreeNativeStorage(void* p) {
        odrxFree(p);
    }
    /// <summary>
    /// Releases through qgv after viewing the object as an OdRxObject*; ReleaseImageTexture and
    /// ReleaseRxObject do the same for their own types.
    /// </summary>
    internal static unsafe void ReleaseLayoutPaperPE(OdDbLayoutPaperPE* self) {
        qgv((OdRxObject*)self);
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeManagedPaperHandle(avg* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle.FromIntPtr(handlePtr).Free();
        *(long*)self = 0L;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe avg* AllocateManagedPaperHandle(avg* self) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)self = (long)handlePtr;
        return self;
    }
    /// <summary>
    /// Reads the 64-bit value stored at self and passes that value minus 16 to pnk, so a stored
    /// 0x2010 becomes 0x2000. DeleteAssocBlock, DeleteCallbackBlock, DeleteVariableBlock,
    /// DeleteDependencyBlock and DeleteConstraintBlock apply the same offset before calling their
    /// own helpers.
    /// </summary>
    internal static unsafe void DeleteObjectBlock(NativeRecord71* self) {
        pnk(*(long*)self - 16L);
    }
    /// <summary>
    /// Empty body: this overload is selected only by its placement tag type and does nothing with
    /// either pointer; the aa overload below behaves the same.
    /// </summary>
    internal static unsafe void delete(void* memory, void* place, ab.__clr_placement_new_t tag) {
    }
    internal static unsafe void DeleteAssocBlock(avi* self) {
        pnw(*(long*)self - 16L);
    }
    internal static unsafe void delete(void* memory, void* place, aa.__clr_placement_new_t tag) {
    }
    /// <summary>
    /// Reports false for every constraint; neither argument is read.
    /// </summary>
    internal static unsafe bool IsConstraintSuppressed(OdDbAssoc2dConstraintCallback* self, OdExplicitConstraint* constraint) {
        return false;
    }
    internal static unsafe void SetConstraintEnabled(OdDbAssoc2dConstraintCallback* self, OdExplicitConstraint* constraint, bool enabled) {
    }
    internal static unsafe void DeleteCallbackBlock(NativeRecord40* self) {
        ppt(*(long*)self - 16L);
    }
    internal static unsafe void DeleteVariableBlock(NativeRecord59* self) {
        pps(*(long*)self - 16L);
    }
    internal static unsafe void DeleteDependencyBlock(NativeRecord44* self) {
        pqq(*(long*)self - 16L);
    }
    /// <summary>
    /// qfg writes the id into the caller-supplied b, and the method returns that same pointer, not
    /// a copy.
    /// </summary>
    internal static unsafe OdDbObjectId* GetDependencyObjectId(OdDbAssocDependency* self, OdDbObjectId* b) {
        qfg((OdDbObject*)self, b);
        return b;
    }
    /// <summary>
    /// Returns the OdResult from yro unchanged; ReleaseCompoundId passes the same pair to yrp and
    /// reports nothing.
    /// </summary>
    internal static unsafe OdResult ResolveCompoundId(OdDbAssocDependency* self, OdDbCompoundObjectId* compoundId) {
        return yro(self, compoundId);
    }
    internal static unsafe void ReleaseCompoundId(OdDbAssocDependency* self, OdDbCompoundObjectId* compoundId) {
        yrp(self, compoundId);
    }
    internal static unsafe void DeleteConstraintBlock(NativeRecord75* self) {
        psf(*(long*)self - 16L);
    }
    internal static unsafe bool ValidateVariable(Teigha.DatabaseServices.AssocVariableCallbackMgd* self, OdDbAssocVariable* pVariable) {
        throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.NotImplementedYet);
    }
    internal static unsafe OdResult ValidateVariableExpression(Teigha.DatabaseServices.AssocVariableCallbackMgd* self, OdDbAssocVariable* pVariable, OdString* nameToValidate, OdString* expressionToValidate, OdString* errorMessage) {
        throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.NotImplementedYet);
    }
    internal static unsafe void ReleaseImageTexture(OdGiImageTexture* self) {
        qgv((OdRxObject*)self);
    }
    internal static unsafe void FreeNativeHandle2(void* p) {
        odrxFree(p);
    }
    internal static unsafe void ReleaseRxObject(avx* self) {
        qgv((OdRxObject*)self);
    }
    /// <summary>
    /// Returns the handle stored in iwd, boxed as a GCHandle, or null when iwd is null; a caller
    /// must unbox it as GCHandle to reach the target.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ValueType GetInitStateValue() {
        if (iwd != default(void*)) {
            IntPtr ptr = new IntPtr(iwd);
            return GCHandle.FromIntPtr(ptr);
        }
        return null;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void SetInitStateValue(object value) {
        // iwd is cleared first, so GetInitStateValue returns null after this call until iwd is set
        // again; value itself goes only to ptu.
        iwd = null;
        ptu(value);
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static bool HasInitState() {
        bool hasState;
        if (ptv() != null) {
            hasState = true;
        }
        else {
            hasState = false;
        }
        return hasState;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EnterInitScope() {
        // The first entry creates the lock object and restarts the nesting count. After that,
        // initScopeDepth counts nested entries.
        if (HasInitState() == false) {
            SetInitStateValue(new object());
            initScopeDepth = 0;
        }
        initScopeDepth++;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ExitInitScope() {
        initScopeDepth--;
        // ptw is reached only when the last matching ExitInitScope brings initScopeDepth back to 0.
        if (initScopeDepth == 0) {
            ptw();
        }
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void LockInitState() {
        // Monitor.Enter throws ArgumentNullException when ptv returns null, so call this only when
        // HasInitState is true, as TryLockInitState does; each Enter needs an UnlockInitState on
        // the same thread.
        Monitor.Enter(ptv());
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void UnlockInitState() {
        // Monitor.Exit throws SynchronizationLockException if the current thread does not hold the
        // lock taken by LockInitState.
        Monitor.Exit(ptv());
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static bool TryLockInitState() {
        bool locked;
        if (HasInitState() == true) {
            LockInitState();
            locked = true;
        }
        else {
            locked = false;
        }
        return locked;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static bool TryUnlockInitState() {
        bool unlocked;
        if (HasInitState() == true) {
            UnlockInitState();
            unlocked = true;
        }
        else {
            unlocked = false;
        }
        return unlocked;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static bool BeginInitState() {
        EnterInitScope();
        return HasInitState();
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EndInitState() {
        ExitInitScope();
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_m() {
        bool expected = true;
        int result = 0;
        if (BeginInitState() == expected) {
            // Marshal.AllocHGlobal throws OutOfMemoryException instead of returning zero, so block
            // is never null below.
            IntPtr memory = Marshal.AllocHGlobal(256);
            void* block = memory.ToPointer();
            // Only the EncodePointer form is stored, so the table address must be decoded before
            // anything uses it.
            iwb = (delegate*<void>*)EncodePointer(block);
            iwf = iwb;
            iwc = 32u;
            result = 1;
        }
        return result;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain() {
        bool expected = true;
        bool started = BeginInitState() == expected;
        if (started) {
            IntPtr memory = Marshal.AllocHGlobal(256);
            void* block = memory.ToPointer();
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }
    /// <summary>
    /// Always throws, and the exception carries both the failure that started the unload and the
    /// one raised while handling it.
    /// </summary>
    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException) {
        throw new q.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    /// <summary>
    /// Both overloads always throw, so a caller never continues past them.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage) {
        throw new q.ModuleLoadException(errorMessage);
    }
    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException) {
        throw new q.ModuleLoadException(errorMessage, innerException);
    }
    /// <summary>
    /// Adds handler to the module uninitializer; RegisterUnloadEvents uses it for OnProcessExit.
    /// </summary>
    internal static void RegisterUnloadHandler(EventHandler handler) {
        q.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static bool __scrt_is_safe_for_managed_code() {
        uint reason = __scrt_native_dllmain_reason;
        bool result;
        // Because the subtraction is unsigned, the test is false only for reason 0 and reason 1.
        // For example, reason 2 gives true and reason 1 gives false.
        if (reason - 0u > 1u) {
            result = true;
        }
        else {
            result = false;
        }
        return result;
    }
    [System.Security.SecuritySafeCritical]
    internal unsafe static int KeepCookieAlive(void* cookie) {
        GC.KeepAlive(2147483647);
        return 0;
    }
    [System.Security.SecuritySafeCritical]
    internal static bool IsNativeStartupPending() {
        bool pending;
        // Pending when puo() holds and iwn is still false, or when pup() holds, iwt is false and
        // the native startup state is 0. RunExitCallback clears iwn and iwt, which can make this
        // true again.
        if ((puo() && iwn == false) || (pup() && iwt == false && __scrt_current_native_startup_state == 0)) {
            pending = true;
        }
        else {
            pending = false;
        }
        return pending;
    }
    internal static bool GetStartupFlag() {
        return iwl;
    }
    /// <summary>
    /// With iwp at 0, OnProcessExit returns at once without touching the exit guard or the load
    /// count.
    /// </summary>
    internal static void ResetInitCounter() {
        iwp = 0;
    }
    /// <summary>
    /// Setting exitHandled to 0 lets the next OnProcessExit call pass its Interlocked.Exchange and
    /// run the exit sequence again.
    /// </summary>
    internal static void ResetExitGuard() {
        exitHandled = 0;
    }
    internal static void ClearUnloadRequested() {
        iwr = false;
    }
    internal static void ResetShutdownProgress() {
        iws = 0;
    }
    internal static void ResetStartupProgress() {
        iwi = 0;
    }
    internal static void ResetAppExitProgress() {
        iwu = 0;
    }
    internal static void ResetLoadProgress() {
        iwk = 0;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe void OnDefaultDomainInitFailed(q.LanguageSupport* self) {
        // The message goes into the error slot before pus runs; LoadNativeModule's catch blocks
        // report whatever text the slot holds when an exception escapes.
        SetModuleErrorMessage((avy*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        pus();
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(q.LanguageSupport* self) {
        // The message is set before registration, so a failure while registering OnProcessExit is
        // reported with this text if it reaches LoadNativeModule's handlers.
        SetModuleErrorMessage((avy*)self, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(OnProcessExit);
    }
    [System.Security.SecurityCritical]
    internal static void RunAppExitCallback() {
        // Called from both OnProcessExit and HandleUnloadFailure, each time after moduleLoadCount
        // has been decremented.
        _app_exit_callback();
    }
    /// <summary>
    /// _exit_callback always runs first. _cexit and the reset of the startup state run only when
    /// iwq was true, and iwq is then cleared so a later call skips them.
    /// </summary>
    [System.Security.SecurityCritical]
    internal unsafe static int RunExitCallback(void* cookie) {
        _exit_callback();
        iwn = false;
        if (iwq == true) {
            _cexit();
            __scrt_current_native_startup_state = 0;
            iwq = false;
        }
        iwt = false;
        return 0;
    }
    /// <summary>
    /// Handler registered by RegisterUnloadEvents; it balances the increment made in
    /// LoadNativeModule.
    /// </summary>
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static void OnProcessExit(object sender, EventArgs e) {
        // Nothing runs unless iwp is nonzero. The Exchange lets only the first caller through
        // until ResetExitGuard sets exitHandled back to 0.
        if (iwp != 0) {
            if (Interlocked.Exchange(ref exitHandled, 1) == 0) {
                // The decrement happens before the app-exit callback, and pvj runs only when this
                // call drops moduleLoadCount to 0.
                bool countReachedZero = Interlocked.Decrement(ref moduleLoadCount) == 0;
                RunAppExitCallback();
                if (countReachedZero) {
                    pvj();
                }
            }
        }
    }
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void HandleUnloadFailure(q.LanguageSupport* self, Exception innerException) {
        // Undoes the load count the same way OnProcessExit does, but without the exitHandled
        // guard. An exception from the callback or pvj is wrapped together with innerException in
        // the nested-load exception, and a throw that is not an Exception is wrapped with a null
        // nested exception.
        try {
            bool countReachedZero = Interlocked.Decrement(ref moduleLoadCount) == 0;
            RunAppExitCallback();
            if (countReachedZero) {
                pvj();
            }
        }
        catch (Exception nestedException) {
            ThrowNestedLoadException(innerException, nestedException);
        }
        catch {
            ThrowNestedLoadException(innerException, null);
        }
    }
    [System.Security.SecurityCritical]
    internal unsafe static q.LanguageSupport* AllocateLanguageSupport(q.LanguageSupport* self) {
        AllocateModuleErrorHandle((avy*)self);
        return self;
    }
    [System.Security.SecurityCritical]
    internal unsafe static void ReleaseLanguageSupport(q.LanguageSupport* self) {
        FreeModuleErrorHandle((avy*)self);
    }
    /// <summary>
    /// Sets the generic failure text, counts the load, then calls pvg. If anything escapes, the
    /// count is undone only if it was taken, and a ModuleLoadException is thrown with the text then
    /// in the slot. That text is the generic message unless it was replaced in the meantime.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void LoadNativeModule(q.LanguageSupport* self) {
        bool counted = false;
        // Prepares the code in the following catch and finally blocks in advance, so the increment
        // below runs inside a constrained region.
        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            SetModuleErrorMessage((avy*)self, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in the finally of an empty try, so moduleLoadCount and counted are
            // set together. The catch blocks undo the count only when counted is true.
            try {
            }
            finally {
                Interlocked.Increment(ref moduleLoadCount);
                counted = true;
            }
            // Any exception from pvg reaches the catch blocks after the count was taken, so
            // counted is true there.
            pvg(self);
        }
        catch (Exception ex) {
            if (counted) {
                HandleUnloadFailure(self, ex);
            }
            // If HandleUnloadFailure throws its nested exception, that exception propagates and
            // this line is not reached.
            ThrowModuleLoadException(GetModuleErrorMessage((avy*)self), ex);
        }
        catch {
            if (counted) {
                HandleUnloadFailure(self, null);
            }
            ThrowModuleLoadException(GetModuleErrorMessage((avy*)self), (Exception)null);
        }
    }
    /// <summary>
    /// Returns the string target of the error slot, or null if no message has been set since
    /// allocation.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe string GetModuleErrorMessage(avy* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        return (string)GCHandle.FromIntPtr(handlePtr).Target;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe avy* SetModuleErrorMessage(avy* self, string t) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        handle.Target = t;
        return self;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeModuleErrorHandle(avy* self) {
        IntPtr handlePtr = new IntPtr(*(long*)self);
        GCHandle.FromIntPtr(handlePtr).Free();
        *(long*)self = 0L;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe avy* AllocateModuleErrorHandle(avy* self) {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)self = (long)handlePtr;
        return self;
    }
    /// <summary>
    /// Handle of the module that defines q.ThisModule, which ResolveFunctionPointer uses to resolve
    /// method tokens.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle() {
        return typeof(q.ThisModule).Module.ModuleHandle;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken) {
        // The pointer value is reused as a metadata token, and only its low 32 bits survive the
        // int conversion. ResolveMethodHandle throws if those bits do not name a method in this
        // module.
        IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
