/*
 * Glue between managed code and the native drawing runtime. It frees native blocks through
 * odrxFree, converts wide strings to ANSI buffers, and keeps managed objects (types, assemblies,
 * method infos, hashtables, extension apps, audit and database-event objects) alive in native
 * pointer-sized slots through GCHandle. It also sizes native arrays with overflow checks and runs
 * destructors whose flag bits choose how memory is freed. It manages module and engine lifetime
 * through shared statics (s_pModule, s_pMgdEngine, s_pProtocolClass, s_pNetLoadCmd). A handle slot
 * must hold a handle from an Alloc or Copy helper before it is read, retargeted or freed; freeing
 * zeroes the slot.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Teigha.Runtime;
using Teigha.DatabaseServices;

internal partial class Module1 {
	internal static unsafe void RegisterAtExit() {
		// Hands the runtime's exit registration a raw function pointer to AtExitHandler, so the
		// handler runs when the native side processes its exit list.
		_atexit_m((delegate*<void>)&AtExitHandler);
	}

	internal static unsafe void FreeNative(void* p) {
		odrxFree(p);
	}

	internal static unsafe void ReleaseWideCharBuffer(WCharToChar* converter) {
		// The converter's first pointer-sized field holds the converted byte buffer, or null when
		// nothing has been converted.
		void* buffer = *(void**)converter;
		if (buffer != null) {
			FreeIfNotNull(buffer);
			*(void**)converter = null;
		}
	}

	internal static unsafe WCharToChar* AssignWideCharBuffer(WCharToChar* converter, char* rhs) {
		// Any earlier conversion is freed first, so reassigning does not leak the previous buffer;
		// the slot is null until the new one is stored.
		void* buffer = *(void**)converter;
		if (buffer != null) {
			FreeIfNotNull(buffer);
			*(void**)converter = null;
		}
		if (rhs != null) {
			// A first pass with a null output buffer only measures. Passing -1 as the input length
			// treats rhs as null-terminated, so the size includes the terminating byte. Code page
			// 0 is the system ANSI code page.
			int size = WideCharToMultiByte(0u, 0u, rhs, -1, null, 0, null, null);
			void* converted = AllocateBuffer((ulong)size);
			*(void**)converter = converted;
			// The second pass fills the buffer sized by the first pass, so the output always fits.
			// When rhs is null the slot stays null and no conversion happens.
			WideCharToMultiByte(0u, 0u, rhs, -1, (sbyte*)converted, size, null, null);
		}
		// Returning the same pointer lets callers chain the assignment the way an assignment
		// operator would.
		return converter;
	}

	internal static unsafe void ReleaseNative(void* p) {
		odrxFree(p);
	}

	internal static unsafe OdGeMatrix3d* InitMatrix3d(OdGeMatrix3d* matrix) {
		ConstructMatrix3d(matrix);
		return matrix;
	}

	internal static unsafe void ReleaseVariant(CCSVariant* variant) {
		DestroyVariant(variant);
	}

	internal static unsafe char* GetCmdDescText(ICmdDesc* desc) {
		// Yields no text; callers receive a null string pointer.
		return null;
	}

	internal static unsafe char* GetCmdDescName(ICmdDesc* desc) {
		return null;
	}

	internal static unsafe CMD_RUNSTATUS GetCmdRunStatus(ICmdRun* run) {
		// Reports the default run status without looking at the run object.
		return default;
	}

	internal static unsafe CMD_RUNSTATUS OnCmdRunStatusChanging(ICmdRun* run, CMD_STATUS_CHANGING statchanging) {
		return default;
	}

	/// <summary>
	/// Takes part in the document-manager notifications but ignores the creating document; this
	/// handler and the other document handlers below have empty bodies.
	/// </summary>
	internal static unsafe void OnDocumentCreating(HostApDocManagerReactor* reactor, HostApDocument* pDocCreating) {
	}

	internal static unsafe void OnDocumentCreated(HostApDocManagerReactor* reactor, HostApDocument* pDocCreating) {
	}

	internal static unsafe void OnDocumentFileOpening(HostApDocManagerReactor* reactor, char* fileName) {
	}

	internal static unsafe void OnDocumentCreateCancelled(HostApDocManagerReactor* reactor, HostApDocument* pDocCreateCancelled) {
	}

	internal static unsafe void OnDocumentLockModeChanged(HostApDocManagerReactor* reactor, HostApDocument* document, HostAp.DocLockMode myCurrentMode, HostAp.DocLockMode myNewMode, HostAp.DocLockMode currentMode, char* pGlobalCmdName) {
	}

	internal static unsafe void OnGlobalCommandWillEnd(HostApDocManagerReactor* reactor, HostApDocument* document, char* pGlobalCmdName) {
	}

	internal static unsafe void OnDocumentLockModeChanging(HostApDocManagerReactor* reactor, HostApDocument* document, HostAp.DocLockMode myPreviousMode, HostAp.DocLockMode myCurrentMode, HostAp.DocLockMode currentMode, char* pGlobalCmdName) {
	}

	internal static unsafe void OnDocumentToBeDestroyed(HostApDocManagerReactor* reactor, HostApDocument* document) {
	}

	internal static unsafe void OnDocumentActivating(HostApDocManagerReactor* reactor, HostApDocument* pActivatingDoc) {
	}

	internal static unsafe void OnDocumentDeactivated(HostApDocManagerReactor* reactor, HostApDocument* pDeActivatedDoc) {
	}

	internal static unsafe void OnDocumentActivationChanged(HostApDocManagerReactor* reactor, [MarshalAs(UnmanagedType.U1)] bool bActivation) {
	}

	internal static unsafe void OnDocumentActivated(HostApDocManagerReactor* reactor, HostApDocument* pActivatedDoc) {
	}

	internal static unsafe void OnDocumentSwitched(HostApDocManagerReactor* reactor, HostApDocument* pActivatedDoc) {
	}

	internal static unsafe void ReleasePlane(OdGePlane* plane) {
		DestroyEntity3d((OdGeEntity3d*)plane);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsFactoryReady(ManagedFactoryBase* factory) {
		// Reports that the factory is not ready, whatever factory is passed.
		return false;
	}

	internal static unsafe ICSUnknown* GetLangEngineObject(hostLangEngine* engine) {
		return null;
	}

	internal static unsafe CMD_RUNSTATUS ExecuteCmd(BaseCmd* cmd, IParam* pParam) {
		return default;
	}

	internal static unsafe uint GetCmdFlags(BaseCmd* cmd) {
		// Reports a fixed flag value of 1 for every command.
		return 1u;
	}

	internal static unsafe CMD_RUNSTATUS GetCmdCancelStatus(BaseCmd* cmd) {
		return default;
	}

	internal static unsafe CMD_RUNSTATUS OnCmdStatusChanging(BaseCmd* cmd, CMD_STATUS_CHANGING statchanging) {
		return default;
	}

	internal static unsafe void InitCmdServices(BaseCmd* cmd, ICSUnknown* pServiceContainer) {
	}

	internal static unsafe void ReleaseCmdServices(BaseCmd* cmd, ICSUnknown* pServiceContainer) {
	}

	internal static unsafe CSErrCode GetSinkErrorCode(CLMSink* sink) {
		// Every sink reports eNotImplemented as its error code.
		return CSErrCode.eNotImplemented;
	}

	internal static unsafe void DisposeGlobalEngine() {
		// The holder is destroyed through its engine base first, and only then is its 32-byte
		// block released.
		if (s_pMgdEngine != null) {
			MgdEngineHolder* engine = s_pMgdEngine;
			DestroyMgdEngine((MgdEngineBase*)engine);
			@delete(engine, 32ul);
		}
		// The static is cleared even when it was already null, so a second call finds nothing and
		// does no work.
		s_pMgdEngine = null;
	}

	internal static unsafe void OnAssemblyLoaded(CNetLoadCmd* cmd, object sender, AssemblyLoadEventArgs e) {
		Assembly loaded = e.LoadedAssembly;
		// Only assemblies that reference one of the host libraries are processed; any other
		// assembly loaded into the domain is ignored.
		if (ReferencesHostAssembly(cmd, loaded) != 0) {
			ProcessLoadedAssembly(cmd, loaded);
		}
	}

	internal static unsafe int ReferencesHostAssembly(CNetLoadCmd* cmd, Assembly pAsm) {
		AssemblyName[] references = pAsm.GetReferencedAssemblies();
		for (int i = 0; i < references.Length; i++) {
			// Names are lowercased and matched as substrings, so a reference whose name merely
			// contains one of the three markers also counts.
			string name = references[i].Name.ToLower();
			if (name.Contains("hostmgd") || name.Contains("hostdbmgd") || name.Contains("telvovel")) {
				return 1;
			}
		}
		// Returns an int flag (1 found, 0 not found) rather than a bool; OnAssemblyLoaded tests it
		// against 0.
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEngineEntryPresent(hostMgdEngine* engine, char* lpName) {
		return false;
	}

	internal static unsafe uint GetEngineFlags(hostMgdEngine* engine) {
		return 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasEngineFunction(hostMgdEngine* engine, char* lpfunc) {
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CheckManagedModule(hostMgdEngine* engine, char* lpName) {
		// The engine argument is unused; the answer depends only on the module name.
		return IsManagedModule(lpName);
	}

	internal static unsafe void OnEngineLoadStage(hostMgdEngine* engine, hostLangEngine.LoadStage loadStage) {
		// Only the init-complete stage triggers loading of the .NET modules; every other stage
		// passes through without effect.
		if (loadStage == hostLangEngine.LoadStage.kStageInitComplete) {
			LoadDllNet();
		}
	}

	internal static unsafe void NetLoadLISP() {
	    // Without a registered net-load command there is nothing to forward to, so the call does
	    // nothing.
	    if (s_pNetLoadCmd != null)
	      NetLoadLISP_(s_pNetLoadCmd);
    }

	internal static unsafe void ReleaseStdObject(std.StdObject* obj) {
		DestroyStdObject(obj);
	}

	[SecuritySafeCritical]
	internal static unsafe IExtensionApplication GetExtensionAppFromHandle(ExtensionAppRoot* root) {
		// The slot holds the IntPtr form of a GCHandle; turning it back and reading Target returns
		// the managed object the slot keeps alive.
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (IExtensionApplication)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeExtensionAppHandle(ExtensionAppRoot* root) {
		// Freeing releases the managed object for collection, and zeroing the slot marks it empty.
		// GCHandle.FromIntPtr throws on a zero pointer, so a second free on the same slot fails
		// instead of releasing another handle.
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	internal static unsafe ExtensionAppRoot* SetExtensionAppHandle(ExtensionAppRoot* root, IExtensionApplication t) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		return root;
	}

	[SecuritySafeCritical]
	internal static unsafe Hashtable GetHashtableFromHandle(HashtableRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (Hashtable)handle.Target;
	}

	internal static unsafe void FreeArrayBlock(NativeRecord66* array) {
		// The stored pointer points 16 bytes past the start of its allocation, so the block is
		// released from that header address, not from the data pointer.
		FreeArrayBuffer((byte*)*(void**)array - 16);
	}

	internal static unsafe void DestroyStdBuffer(std.StdBuffer* buffer) {
		DestroyStdBufferContents(buffer);
	}

	internal static unsafe void DestroyStdNode(std.StdNode* node) {
		ReleaseStdStorage(node);
	}

	[SecuritySafeCritical]
	internal static unsafe MethodInfo GetMethodInfoFromHandle(MethodInfoRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (MethodInfo)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe MethodInfo GetMethodInfoHandleCopy(MethodInfoRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		// Reads the same handle target as GetMethodInfoFromHandle; no new handle is made, so the
		// caller does not free anything.
		return (MethodInfo)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe MethodInfoRoot* SetMethodInfoHandle(MethodInfoRoot* root, MethodInfo t) {
		// The slot must already hold a handle, for example one from AllocNullMethodHandle. The
		// existing handle is retargeted rather than a new one being allocated.
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Target = t;
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeMethodInfoHandle(MethodInfoRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	internal static unsafe MethodInfoRoot* CopyMethodInfoHandle(MethodInfoRoot* root, MethodInfoRoot* source) {
		// The copy gets its own handle to the same target, so the source and the copy keep the
		// object alive independently and each slot must be freed on its own.
		GCHandle sourceHandle = GCHandle.FromIntPtr(*(IntPtr*)source);
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return root;
	}

	internal static unsafe MethodInfoRoot* AllocMethodInfoHandle(MethodInfoRoot* root, MethodInfo t) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		return root;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe MethodInfoRoot* AllocNullMethodHandle(MethodInfoRoot* root) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return root;
	}

	[SecuritySafeCritical]
	internal static unsafe Type GetTypeFromHandle(TypeRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (Type)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe Type GetTypeHandleCopy(TypeRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (Type)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeTypeHandle(TypeRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	internal static unsafe TypeRoot* CopyTypeHandle(TypeRoot* root, TypeRoot* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(*(IntPtr*)source);
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return root;
	}

	internal static unsafe TypeRoot* AllocTypeHandle(TypeRoot* root, Type t) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		return root;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe TypeRoot* AllocNullTypeHandle(TypeRoot* root) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return root;
	}

	[SecuritySafeCritical]
	internal static unsafe Assembly GetAssemblyFromHandle(AssemblyRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (Assembly)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe Assembly GetAssemblyHandleCopy(AssemblyRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (Assembly)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeAssemblyHandle(AssemblyRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	internal static unsafe AssemblyRoot* CopyAssemblyHandle(AssemblyRoot* root, AssemblyRoot* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(*(IntPtr*)source);
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return root;
	}

	internal static unsafe AssemblyRoot* AllocAssemblyHandle(AssemblyRoot* root, Assembly t) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		return root;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe AssemblyRoot* AllocNullAssemblyHandle(AssemblyRoot* root) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return root;
	}

	internal static unsafe NativeBlock120* AssignObjectPtr(NativeBlock120* target, NativeBlock120* pObject) {
		// The raw object pointer stored in pObject's first field is passed to the assignment
		// routine, and target is returned for chaining.
		AssignRawObject(target, *(void**)pObject);
		return target;
	}

	internal static unsafe void DestroyStdRange(std.EntryList* list) {
		// The same list pointer is passed both as its data and as its allocator, since the callee
		// takes both views of the one object.
		DestroyEntryRange((std.EntryListData*)list, (std.EntryAllocator*)list);
	}

	internal static unsafe void FreeStdBlock(std.StdBlock* block) {
		void* storage = *(void**)block;
		// Empty blocks with a null storage pointer are skipped, so nothing is released for them.
		if (storage != null) {
			ReleaseStdStorage(storage);
		}
	}

	internal static unsafe void* DeletePlane(OdGePlane* plane, uint flags) {
		// The geometry part is always destroyed. Bit 1 of flags then decides whether the object's
		// memory is released too, and bit 4 chooses @delete over a direct odrxFree.
		DestroyEntity3d((OdGeEntity3d*)plane);
		// Example: flags 1 destroys and frees through odrxFree; flags 5 destroys and frees through
		// @delete; flags 0 or 4 destroys only. Both freeing paths end in odrxFree, and @delete
		// adds a null check.
		if ((flags & 1u) != 0u) {
			if ((flags & 4u) == 0u) {
				odrxFree(plane);
			} else {
				@delete(plane, 8ul);
			}
		}
		// The pointer is returned even after its memory may have been freed, so callers must not
		// use it as a live object.
		return plane;
	}

	internal static unsafe void* DeleteLine3d(OdGeLine3d* line, uint flags) {
		// Same flag rules as DeletePlane: bit 1 frees the memory, and bit 4 selects @delete
		// instead of odrxFree.
		DestroyEntity3d((OdGeEntity3d*)line);
		if ((flags & 1u) != 0u) {
			if ((flags & 4u) == 0u) {
				odrxFree(line);
			} else {
				@delete(line, 8ul);
			}
		}
		return line;
	}

	internal static unsafe void* DeleteSurface(OdGeSurface* surface, uint flags) {
		// Same flag rules as DeletePlane, applied to a surface.
		DestroyEntity3d((OdGeEntity3d*)surface);
		if ((flags & 1u) != 0u) {
			if ((flags & 4u) == 0u) {
				odrxFree(surface);
			} else {
				@delete(surface, 8ul);
			}
		}
		return surface;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeHashtableHandle(HashtableRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	internal static unsafe AssemblyRoot* AllocateHandleArray(std.AssemblyRootAllocator* allocator, ulong _Count) {
		// This is the largest count whose product with the 8-byte element size still fits in a
		// ulong, so the multiplication below cannot wrap.
		if (_Count > 2305843009213693951ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 8ul;
		void* memory;
		// Sizes of 4096 bytes or more go to the large-block allocator and smaller non-zero sizes
		// go to @new. Example: 600 elements give 4800 bytes, so the large allocator is used; 10
		// elements give 80 bytes, so @new is used.
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			// A zero count returns null instead of allocating an empty block.
			memory = null;
		}
		return (AssemblyRoot*)memory;
	}

	internal static unsafe void AssignStringWRange(std.StringWAllocator* allocator, CXStringW* _Ptr, CXStringW* value) {
		AssignStringW(_Ptr, value);
	}

	internal static unsafe CXStringW* AllocateStringWArray(std.StringWAllocator* allocator, ulong _Count) {
		// The limit is the largest count that keeps count times 16 within a ulong.
		if (_Count > 1152921504606846975ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 16ul;
		void* memory;
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (CXStringW*)memory;
	}

	internal static unsafe ExtensionAppRoot* CopyExtensionAppHandle(ExtensionAppRoot* root, ExtensionAppRoot* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(*(IntPtr*)source);
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return root;
	}

	internal static unsafe std.Entry* AllocateStdLsArray(std.EntryAllocator* allocator, ulong _Count) {
		// The limit is the largest count that keeps count times 48 within a ulong. Example: 100
		// entries give 4800 bytes, which goes to the large allocator.
		if (_Count > 384307168202282325ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 48ul;
		void* memory;
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (std.Entry*)memory;
	}

	internal static unsafe std.TreeNode* AllocateStdLzArray(std.TreeNodeAllocator* allocator, ulong _Count) {
		// The limit is the largest count that keeps count times 56 within a ulong.
		if (_Count > 329406144173384850ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 56ul;
		void* memory;
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (std.TreeNode*)memory;
	}

	internal static unsafe ExtensionAppRoot* AllocateHwArray(std.ExtensionAppRootAllocator* allocator, ulong _Count) {
		if (_Count > 2305843009213693951ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 8ul;
		void* memory;
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (ExtensionAppRoot*)memory;
	}

	internal static unsafe void DestroyStdMapNode(std.MapNode* node) {
		DestroyMapNodeBase((std.MapNodeBase*)node);
	}

	internal static unsafe void DestroyStdMapHead(std.MapHead* head) {
		DestroyMapHeadBase((std.MapHeadBase*)head);
	}

	internal static unsafe HashtableRoot* CopyHashtableHandle(HashtableRoot* root, HashtableRoot* source) {
		GCHandle sourceHandle = GCHandle.FromIntPtr(*(IntPtr*)source);
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
		return root;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe HashtableRoot* AllocNullHashtableHandle(HashtableRoot* root) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return root;
	}

	internal static unsafe ulong GetMaxStdSize(std.SizeTraits* traits) {
		// Reports long.MaxValue as the largest size, well below the ulong range.
		return 9223372036854775807ul;
	}

	internal static unsafe void ReleaseStdBxty(std.StringValue._Bxty* value) {
	}

	internal static unsafe void ReleaseStdCi(std.StringStorage* storage) {
	}

	internal static unsafe OdString* TrimStartOdString(OdString* str, char* whiteChars) {
		// char and ushort are both 16-bit, so the cast passes the same characters to the
		// ushort-based overload unchanged.
		return TrimStartOdString(str, (ushort*)whiteChars);
	}

	internal static unsafe OdString* TrimEndOdString(OdString* str, char* whiteChars) {
		return TrimEndOdString(str, (ushort*)whiteChars);
	}

	internal static unsafe char* GetOdStringChars(OdString* str) {
		// Exposes the string's internal buffer directly; the pointer is not a copy, so writing
		// through it changes the string.
		return (char*)GetOdStringBuffer(str);
	}

	internal static unsafe OdRxObjectPtr* AssignRxObjectPtr(OdRxObjectPtr* target, OdRxObjectPtr* source) {
		// The raw object pointer inside source is handed to the assignment routine, and target is
		// returned for chaining.
		AssignRxObject(target, *(void**)source);
		return target;
	}

	internal static unsafe void FreeNativeBlock(void* p) {
		odrxFree(p);
	}

	internal static unsafe OdString* ReleaseOdString(OdString* str) {
		DestroyOdString(str);
		return str;
	}

	internal static unsafe void SetColorMethod(OdCmEntityColor* color, OdCmEntityColor.ColorMethod colorMethod) {
		SetColorMethod((uint*)color, colorMethod);
	}

	internal static unsafe void SetColorRgb(uint* pRGBM, byte red, byte green, byte blue) {
		// Setting the method first fills the top byte with the by-color marker. The following
		// write keeps only that byte and replaces the low 24 bits.
		SetColorMethod(pRGBM, OdCmEntityColor.ColorMethod.kByColor);
		*pRGBM = (*pRGBM & 0xFF000000u) | ((uint)red << 16) | ((uint)green << 8) | blue;
	}

	internal static unsafe void ReleaseRxIterator(OdRxIterator* iterator) {
		ReleaseRxObject((OdRxObject*)iterator);
	}

	internal static unsafe void FreeNativeMemory(void* p) {
		odrxFree(p);
	}

	internal static unsafe void ReleaseMaterialTexture(OdGiMaterialTexture* texture) {
		ReleaseRxObject((OdRxObject*)texture);
	}

	internal static unsafe void @delete(void* p) {
		if (p != null) {
			odrxFree(p);
		}
	}

	internal static unsafe void FreeIfNotNull(void* p) {
		if (p != null) {
			odrxFree(p);
		}
	}

	/// <summary>
	/// The size argument is not used; non-null pointers are freed through odrxFree just like the
	/// one-argument overload.
	/// </summary>
	internal static unsafe void @delete(void* p, ulong size) {
		if (p != null) {
			odrxFree(p);
		}
	}

	internal static unsafe void FreeIfNotNullSized(void* p, ulong size) {
		if (p != null) {
			odrxFree(p);
		}
	}

	internal static unsafe OdRxModule* odrxCreateModuleObject(HINSTANCE__** hModule) {
		if (s_pModule == null) {
			// The module object is created only once, from the caller's handle, which the caller
			// keeps; later calls return the same object.
			s_pModule = (OdRxModule*)CreateRxModule(*hModule);
		}
		return s_pModule;
	}

	internal static unsafe void odrxGetAPIVersion(int* nMajorVersion, int* nMinorVersion, int* nMajorBuildVersion, int* nMinorBuildVersion) {
		*nMajorVersion = 24;
		*nMinorVersion = 8;
		*nMajorBuildVersion = 0;
		*nMinorBuildVersion = 0;
	}

	internal static unsafe OdRxClass* GetProtocolClass() {
		// The protocol class is kept in a static, so every caller shares one class object.
		return s_pProtocolClass;
	}

	internal static unsafe OdRxClass* GetFactoryProtocolClass(ManagedFactoryBase* factory) {
		// The factory argument is ignored; every factory reports the same shared protocol class.
		return s_pProtocolClass;
	}

	internal static unsafe OdRxObject* CreateProtocolObject(ManagedFactoryBase* factory, OdRxClass* protocolClass) {
		// Creation is handed to the factory with the class the caller passes, which need not be
		// the shared one.
		return CreateFactoryObject(factory, protocolClass);
	}

	internal static unsafe void ReleaseFlatMemStream(OdFlatMemStream* stream) {
		ReleaseRxObject((OdRxObject*)stream);
	}

	internal static unsafe void ReleaseRxObjectPy(RxObjectPy* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ReleaseRxObjectPz(RxObjectPz* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ReleaseStreamBuf(OdStreamBuf* stream) {
		ReleaseRxObject((OdRxObject*)stream);
	}

	internal static unsafe void ReleaseUndoController(OdDbUndoController* controller) {
		ReleaseRxObject((OdRxObject*)controller);
	}

	internal static unsafe void ReleaseRxObjectQa(RxObjectQa* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ResetQaFirst(RxObjectQa* obj) {
	}

	internal static unsafe void ResetQaSecond(RxObjectQa* obj) {
	}

	internal static unsafe void AssignStdFactoryValue(std.FactoryVector* vector, ManagedFactoryBase** _Val) {
		AssignFactoryValue(vector, _Val);
	}

	internal static unsafe void ResetNcFirst(FactoryPair* pair) {
	}

	internal static unsafe void ResetNcSecond(FactoryPair* pair) {
	}

	internal static unsafe void DestroyStdQh(std.FactoryList* list) {
		DestroyFactoryList(list);
	}

	internal static unsafe void ReleaseNativeBlock(void* p) {
		odrxFree(p);
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeGcHandleQk(SpecialNameHandleRef* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	internal static unsafe void ReleaseRxModule(OdRxModule* module) {
		ReleaseRxObject((OdRxObject*)module);
	}

	internal static unsafe void DestroyStdJf(std.FactoryVector* vector) {
		DestroyFactoryVector(vector);
	}

	internal static unsafe std.FactoryEntry* AllocateStdAbmArray(std.FactoryEntryAllocator* allocator, ulong _Count) {
		// The limit is the largest count that keeps count times 24 within a ulong.
		if (_Count > 768614336404564650ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 24ul;
		void* memory;
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (std.FactoryEntry*)memory;
	}

	internal static unsafe void ClearStdJfRange(std.FactoryVector* vector, ManagedFactoryBase** _First, ManagedFactoryBase** _Last) {
	}

	internal static unsafe void FreeNativeMemory2(void* p) {
		odrxFree(p);
	}

	internal static unsafe void ReleaseNativeMemory(void* p) {
		odrxFree(p);
	}

	internal static unsafe void FreeRawPointer(void* p) {
		odrxFree(p);
	}

	internal static unsafe void ReleaseRawPointer(void* p) {
		odrxFree(p);
	}

	internal static unsafe void FreeUnmanagedPointer(void* p) {
		odrxFree(p);
	}

	internal static unsafe ManagedFactoryBase** AllocateStdAbnArray(std.FactoryPtrAllocator* allocator, ulong _Count) {
		// Same sizing rules as the other array allocators, with 8-byte factory pointers.
		if (_Count > 2305843009213693951ul) {
			ThrowBadArrayLength();
		}
		ulong size = _Count * 8ul;
		void* memory;
		if (size >= 4096ul) {
			memory = AllocateLargeBlock(size);
		} else if (size != 0ul) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (ManagedFactoryBase**)memory;
	}

	internal static unsafe void ReleaseRxObjectXx(RxObjectXx* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ReleaseMaterialColorNet(OdGiMaterialColorNet* color) {
		ReleaseRxObject((OdRxObject*)color);
	}

	internal static unsafe void ReleaseRxObjectXw(RxObjectXw* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ReleaseMaterialMapNet(MaterialMapNetRef* map) {
		ReleaseMaterialMap((OdGiMaterialMapNet*)map);
	}

	internal static unsafe void ReleaseRxObjectQd(RxObjectQd* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ReleaseUndoRecord(ExUndoControllerRecord* record) {
		ReleaseRxObject((OdRxObject*)record);
	}

	internal static unsafe void ReleaseRxObjectQb(RxObjectQb* obj) {
		ReleaseRxObject((OdRxObject*)obj);
	}

	internal static unsafe void ReleaseUndoIterator(ExUndoControllerIterator* iterator) {
		ReleaseRxObject((OdRxObject*)iterator);
	}

	internal static unsafe void ReleaseDbUndoRecord(OdDbUndoControllerRecord* record) {
		ReleaseRxObject((OdRxObject*)record);
	}

	internal static unsafe void FreeNativeHandle(void* p) {
		odrxFree(p);
	}

	internal static unsafe void ReleaseDbAuditInfo(OdDbAuditInfo* auditInfo) {
		DestroyAuditInfo((OdAuditInfo*)auditInfo);
	}

	[SecuritySafeCritical]
	internal static unsafe AuditInfo GetAuditInfoFromHandle(AuditInfoRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (AuditInfo)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe AuditInfoRoot* SetAuditInfoHandle(AuditInfoRoot* root, AuditInfo t) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		// Retargets the handle already in the slot, so the slot must have been filled first, for
		// example by AllocNullAuditHandle.
		handle.Target = t;
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeAuditInfoHandle(AuditInfoRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe AuditInfoRoot* AllocNullAuditHandle(AuditInfoRoot* root) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return root;
	}

	internal static unsafe void* ReleaseStdAdwBuffer(NativeRecord73* record, uint flags) {
		// The record's buffer pointer sits 16 bytes past its allocation, so the header address is
		// freed. Bit 1 of flags then also releases the record itself.
		FreeRecordBuffer((byte*)*(void**)record - 16);
		if ((flags & 1u) != 0u) {
			@delete(record, 8ul);
		}
		return record;
	}

	internal static unsafe NativeBlock* CopyKyArray(NativeBlock* array, NativeBlock* otherArray) {
		// The other array's elements are inserted at the current end, so the existing elements
		// stay and the other array's elements follow them.
		byte* end = GetArrayEnd(array);
		InsertArrayRange(array, end, GetConstBegin(otherArray), GetConstEnd(otherArray));
		return array;
	}

	internal static unsafe void ReleaseCellRange(ToOdCellRange* range) {
	}

	internal static unsafe void ReleaseDbDatabaseReactor(OdDbDatabaseReactor* reactor) {
		ReleaseRxObject((OdRxObject*)reactor);
	}

	internal static unsafe void ReleaseEditorReactor(OdEditorReactor* reactor) {
		ReleaseRxObject((OdRxObject*)reactor);
	}

	internal static unsafe void ReleaseEventReactor(OdRxEventReactor* reactor) {
		ReleaseRxObject((OdRxObject*)reactor);
	}

	[SecuritySafeCritical]
	internal static unsafe CMgdDatabaseEventImpl GetDatabaseEventFromHandle(DatabaseEventRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (CMgdDatabaseEventImpl)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe DatabaseEventRoot* SetDatabaseEventHandle(DatabaseEventRoot* root, CMgdDatabaseEventImpl t) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		// As with the other Set helpers, the existing handle is retargeted and no new handle is
		// allocated.
		handle.Target = t;
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeDatabaseEventHandle(DatabaseEventRoot* root) {
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		// The slot is zeroed after freeing, so a later Get or Free on it throws instead of
		// reaching a released handle.
		handle.Free();
		*(IntPtr*)root = IntPtr.Zero;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe DatabaseEventRoot* AllocNullDatabaseEventHandle(DatabaseEventRoot* root) {
		*(IntPtr*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		return root;
	}

	internal static unsafe void DestroyStdAevRange(std.EventRange* range) {
		DestroyEventRangeData((std.EventRangeData*)range);
	}

	internal static unsafe void FreeNativeBlockLia(void* p) {
		odrxFree(p);
	}

	internal static unsafe void FreeNativeBlockLic(void* p) {
		odrxFree(p);
	}
}
