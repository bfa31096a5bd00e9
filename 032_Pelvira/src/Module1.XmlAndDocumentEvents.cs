/*
 * Lets native code hold managed objects and native COM and string data be managed from C#. A
 * GCHandle's value is stored in the first 8 bytes of each native handle struct. For each handle
 * type, Alloc writes a fresh handle into the slot, Set swaps the target, Get or Peek casts the
 * target back, and Free releases the handle and zeroes the slot, so Alloc must come first and Free
 * last. Other helpers check and move raw COM pointers, raise COM errors for failing HRESULTs, and
 * free variants, BSTRs and native rows. The rest build native RTF objects, load option bits into
 * static flags, and pass native document, command and object callbacks on to GlobalEvents.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms.Design;
using System.Xml;
using ATL;
using MSXML2;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Symbols;
using Pelvira.Symbols.Specification;

internal partial class Module1
{
	/// <summary>
	/// Rebuilds the GCHandle from the slot and replaces its target, so the slot keeps the same
	/// value and native holders of the struct see the new object. The slot must hold a handle from
	/// AllocNotebookHandle: converting a zero IntPtr to GCHandle throws InvalidOperationException.
	/// Returns the same pointer so calls can be chained.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NotebookHandle* SetNotebookHandle(NotebookHandle* handle, INetNotebook value)
	{
		// The slot is read as a signed long and passed through ulong back to long, which leaves
		// the bits unchanged; a stored value comes back as the identical IntPtr.
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Releases the handle, so the target can be collected. The slot is then set to zero, so a
	/// second Free, Get or Set on the same struct fails at the IntPtr-to-GCHandle conversion
	/// instead of reusing a released handle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeNotebookHandle(NotebookHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Allocates a Normal GCHandle with a null target, so the slot becomes nonzero and ready for
	/// SetNotebookHandle. Any value already in the slot is overwritten without being freed, so
	/// calling Alloc twice leaks the first handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NotebookHandle* AllocNotebookHandle(NotebookHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Returns the handle's target cast to the callback type: null if only Alloc has run, and
	/// InvalidCastException if a different type was stored.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe McTTRichEditControlCallback GetRichEditCallback(RichEditCallbackHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (McTTRichEditControlCallback)gchandle.Target;
	}

	/// <summary>
	/// Same slot protocol as SetNotebookHandle, applied to the rich-edit callback handle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe RichEditCallbackHandle* SetRichEditCallback(RichEditCallbackHandle* handle, McTTRichEditControlCallback value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Frees the callback handle and zeroes the slot; after this the struct must go back through
	/// AllocRichEditCallback before use.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeRichEditCallback(RichEditCallbackHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe RichEditCallbackHandle* AllocRichEditCallback(RichEditCallbackHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Reads the control back from its handle without changing or freeing it.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe INetTTRichEditControl GetNetRichEditControl(NetRichEditControlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (INetTTRichEditControl)gchandle.Target;
	}

	/// <summary>
	/// Same body as GetNetRichEditControl: it reads the target and leaves the handle and slot
	/// untouched.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe INetTTRichEditControl PeekNetRichEditControl(NetRichEditControlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (INetTTRichEditControl)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NetRichEditControlHandle* SetNetRichEditControl(NetRichEditControlHandle* handle, INetTTRichEditControl value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Releasing here drops this struct's hold on the control; the control stays alive only if
	/// other references exist.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeNetRichEditControl(NetRichEditControlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe NetRichEditControlHandle* AllocNetRichEditControl(NetRichEditControlHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// The cast throws if the stored target is not an MFC_SpecDialogWrapper and returns null when
	/// nothing was set.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe MFC_SpecDialogWrapper GetSpecDialogWrapper(SpecDialogWrapperHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (MFC_SpecDialogWrapper)gchandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe SpecDialogWrapperHandle* SetSpecDialogWrapper(SpecDialogWrapperHandle* handle, MFC_SpecDialogWrapper value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeSpecDialogWrapper(SpecDialogWrapperHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Starts with a null target; GetSpecDialogWrapper returns null until SetSpecDialogWrapper
	/// runs.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe SpecDialogWrapperHandle* AllocSpecDialogWrapper(SpecDialogWrapperHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	[SecuritySafeCritical]
	internal static unsafe ISpecObjectsTreeNetControl_NetPart GetSpecTreeNetPart(SpecTreeNetPartHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (ISpecObjectsTreeNetControl_NetPart)gchandle.Target;
	}

	/// <summary>
	/// Peek and Get share the same body; neither changes the stored tree part.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe ISpecObjectsTreeNetControl_NetPart PeekSpecTreeNetPart(SpecTreeNetPartHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (ISpecObjectsTreeNetControl_NetPart)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe SpecTreeNetPartHandle* SetSpecTreeNetPart(SpecTreeNetPartHandle* handle, ISpecObjectsTreeNetControl_NetPart value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeSpecTreeNetPart(SpecTreeNetPartHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe SpecTreeNetPartHandle* AllocSpecTreeNetPart(SpecTreeNetPartHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Reads the calculator stored either by AllocMgdCalculator or by a later SetMgdCalculator.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IMgdCalculator GetMgdCalculator(MgdCalculatorHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (IMgdCalculator)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe IMgdCalculator PeekMgdCalculator(MgdCalculatorHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (IMgdCalculator)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe MgdCalculatorHandle* SetMgdCalculator(MgdCalculatorHandle* handle, IMgdCalculator value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeMgdCalculator(MgdCalculatorHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Unlike the other Alloc methods, this one puts the given calculator into the handle at
	/// creation, so no separate Set call is needed. It also carries no security or stepping
	/// attributes.
	/// </summary>
	internal static unsafe MgdCalculatorHandle* AllocMgdCalculator(MgdCalculatorHandle* handle, IMgdCalculator value)
	{
		GCHandle gchandle = GCHandle.Alloc(value);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Casts the dialog handle's target back; null until a dialog is set.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IMgdDialog GetMgdDialog(MgdDialogHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (IMgdDialog)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe IMgdDialog PeekMgdDialog(MgdDialogHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (IMgdDialog)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe MgdDialogHandle* SetMgdDialog(MgdDialogHandle* handle, IMgdDialog value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeMgdDialog(MgdDialogHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Same empty-handle start as the other Alloc methods; pair each call with FreeMgdDialog.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe MgdDialogHandle* AllocMgdDialog(MgdDialogHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Returns the XmlElement held by the handle; a handle set to another type fails the cast.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe XmlElement GetXmlElement2(XmlElementHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (XmlElement)gchandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe XmlElementHandle* SetXmlElement(XmlElementHandle* handle, XmlElement value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeXmlElement(XmlElementHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// After this call the element handle holds null until SetXmlElement runs.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe XmlElementHandle* AllocXmlElement(XmlElementHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Casts to the concrete McNetDBElementFilterCtrl class, not an interface, so only that class
	/// or a subclass passes.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe McNetDBElementFilterCtrl GetElementFilterCtrl(ElementFilterCtrlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (McNetDBElementFilterCtrl)gchandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ElementFilterCtrlHandle* SetElementFilterCtrl(ElementFilterCtrlHandle* handle, McNetDBElementFilterCtrl value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeElementFilterCtrl(ElementFilterCtrlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ElementFilterCtrlHandle* AllocElementFilterCtrl(ElementFilterCtrlHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Returns the stored INetDbCtl; handle lifetime follows AllocNetDbCtl / FreeNetDbCtl.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe INetDbCtl GetNetDbCtl2(NetDbCtlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (INetDbCtl)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NetDbCtlHandle* SetNetDbCtl(NetDbCtlHandle* handle, INetDbCtl value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeNetDbCtl(NetDbCtlHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe NetDbCtlHandle* AllocNetDbCtl(NetDbCtlHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// GetXmlDocument and PeekXmlDocument have identical bodies that read the document without
	/// changing the handle.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe XmlDocument GetXmlDocument(XmlDocumentHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (XmlDocument)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe XmlDocument PeekXmlDocument(XmlDocumentHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (XmlDocument)gchandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe XmlDocumentHandle* SetXmlDocument(XmlDocumentHandle* handle, XmlDocument value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	/// <summary>
	/// After Free the document handle's slot is zero and must be reallocated before reuse.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeXmlDocument(XmlDocumentHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe XmlDocumentHandle* AllocXmlDocument(XmlDocumentHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Reads back the stored node list, which is null until SetXmlNodeList runs.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe XmlNodeList GetXmlNodeList(XmlNodeListHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (XmlNodeList)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe XmlNodeListHandle* SetXmlNodeList(XmlNodeListHandle* handle, XmlNodeList value)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeXmlNodeList(XmlNodeListHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe XmlNodeListHandle* AllocXmlNodeList(XmlNodeListHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		IntPtr handleValue = (IntPtr)gchandle;
		*(long*)handle = (long)handleValue.ToPointer();
		return handle;
	}

	/// <summary>
	/// Only a Get exists for the editor-service handle here; its slot must already hold a valid
	/// GCHandle.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IWindowsFormsEditorService GetEditorService(EditorServiceHandle* handle)
	{
		ulong handleValue = (ulong)(*(long*)handle);
		GCHandle gchandle = (GCHandle)new IntPtr((long)handleValue);
		return (IWindowsFormsEditorService)gchandle.Target;
	}

	/// <summary>
	/// Tests only whether the first 8 bytes are nonzero; it makes no COM call and does not check
	/// that the interface is alive.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsComPointerSet(XmlElementPtr* pointer)
	{
		return (ulong)(*(long*)pointer) != 0ul;
	}

	/// <summary>
	/// Returns the raw element interface pointer held by the smart pointer. On zero, it passes a
	/// fixed failure HRESULT to _com_issue_error.
	/// </summary>
	internal static unsafe IXMLDOMElement* ThrowIfNullElement(XmlElementPtr* pointer)
	{
		ulong interfacePointer = (ulong)(*(long*)pointer);
		if (interfacePointer == 0ul)
		{
			_com_issue_error(-2147467261);
			// This reset matters only if _com_issue_error returns rather than throws; the method
			// then returns a null interface pointer.
			interfacePointer = 0L;
		}
		return (IXMLDOMElement*)interfacePointer;
	}

	/// <summary>
	/// Moves ownership: the target gets the source's pointer and the source is zeroed, so only one
	/// holder keeps the reference. The target's previous pointer is overwritten without any
	/// release.
	/// </summary>
	internal static unsafe XmlElementPtr* TransferComPointer(XmlElementPtr* target, XmlElementPtr* source)
	{
		*(long*)target = *(long*)source;
		*(long*)source = 0L;
		return target;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNamedNodeMapSet(XmlNamedNodeMapPtr* pointer)
	{
		return (ulong)(*(long*)pointer) != 0ul;
	}

	/// <summary>
	/// Same null check as ThrowIfNullElement, for the named-node-map interface pointer.
	/// </summary>
	internal static unsafe IXMLDOMNamedNodeMap* ThrowIfNullNamedNodeMap(XmlNamedNodeMapPtr* pointer)
	{
		ulong interfacePointer = (ulong)(*(long*)pointer);
		if (interfacePointer == 0ul)
		{
			_com_issue_error(-2147467261);
			interfacePointer = 0L;
		}
		return (IXMLDOMNamedNodeMap*)interfacePointer;
	}

	/// <summary>
	/// Same null check, for the plain node interface pointer.
	/// </summary>
	internal static unsafe IXMLDOMNode* ThrowIfNullNode(XmlNodePtr* pointer)
	{
		ulong interfacePointer = (ulong)(*(long*)pointer);
		if (interfacePointer == 0ul)
		{
			_com_issue_error(-2147467261);
			interfacePointer = 0L;
		}
		return (IXMLDOMNode*)interfacePointer;
	}

	/// <summary>
	/// Returns true for any nonzero result of CompareAtlString and false only for zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TestStringResult(AtlString* text, char* other)
	{
		return CompareAtlString(text, other) != 0;
	}

	/// <summary>
	/// A null native pointer gives null; otherwise each call builds a new McUndoPoint, so two calls
	/// with one pointer give two distinct wrappers.
	/// </summary>
	internal static unsafe McUndoPoint WrapUndoPoint(IMcUndoPoint* undoPoint)
	{
		McUndoPoint result;
		if (undoPoint != null)
		{
			result = new McUndoPoint(undoPoint);
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Both row operations treat the row as a NativeBlock2 and return the target for chaining;
	/// assignment and copy construction go to different native helpers.
	/// </summary>
	[SpecialName]
	internal static unsafe CheckRow* AssignCheckRow(CheckRow* target, CheckRow* source)
	{
		NativeBlockAssign((NativeBlock2*)target, (NativeBlock2*)source);
		return target;
	}

	internal static unsafe CheckRow* CopyCheckRow(CheckRow* target, CheckRow* source)
	{
		NativeBlockCopy((NativeBlock2*)target, (NativeBlock2*)source);
		return target;
	}

	/// <summary>
	/// Always destroys the row's contents. Bit 0 of flags also frees the 24-byte storage: flags 1
	/// destroys and frees, flags 0 only destroys, which suits rows whose memory is owned elsewhere.
	/// </summary>
	internal static unsafe void* DestroyCheckRow(CheckRow* row, uint flags)
	{
		DestroyNativeBlock((NativeBlock2*)row);
		if ((flags & 1u) != 0u)
		{
			delete(row, 24uL);
		}
		return (void*)row;
	}

	/// <summary>
	/// Any negative HRESULT goes to _com_issue_error; zero and positive success codes such as 1
	/// pass silently.
	/// </summary>
	internal static void ThrowIfFailed(int hr)
	{
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
	}

	/// <summary>
	/// A null source means convert in place.
	/// </summary>
	internal static unsafe void ChangeVariantType(_variant_t* variant, ushort varType, _variant_t* source)
	{
		if (source == null)
		{
			source = variant;
		}
		// The call is skipped only for in-place conversion to the type already held, read from the
		// first 2 bytes: a variant tagged 3 asked for type 3 with no source is left alone. A
		// different source always triggers conversion.
		if (variant != source || varType != (ushort)(*(short*)variant))
		{
			// Flags 0 requests default conversion; a failing HRESULT becomes a COM error just as
			// in ThrowIfFailed.
			int hr = VariantChangeType((tagVARIANT*)variant, (tagVARIANT*)source, 0, varType);
			if (hr < 0)
			{
				_com_issue_error(hr);
			}
		}
	}

	internal static unsafe void ClearVariant(_variant_t* variant)
	{
		VariantClear((tagVARIANT*)variant);
	}

	/// <summary>
	/// Initializes the variant in place and returns it so construction can be chained.
	/// </summary>
	internal static unsafe _variant_t* InitVariant(_variant_t* variant)
	{
		VariantInit((tagVARIANT*)variant);
		return variant;
	}

	internal static unsafe void ReleaseBstrData(_bstr_t.Data_t* data)
	{
		FreeBstrData(data);
	}

	/// <summary>
	/// Frees the BSTR data, then frees the 24-byte block only when bit 0 of flags is set, the same
	/// pattern as DestroyCheckRow.
	/// </summary>
	internal static unsafe void* DestroyBstrData(_bstr_t.Data_t* data, uint flags)
	{
		FreeBstrData(data);
		if ((flags & 1u) != 0u)
		{
			delete(data, 24uL);
		}
		return (void*)data;
	}

	/// <summary>
	/// Releases the shared data only when the pointer is nonzero, then zeroes it, so a second call
	/// does nothing.
	/// </summary>
	internal static unsafe void ReleaseBstr(_bstr_t* bstr)
	{
		ulong dataPointer = (ulong)(*(long*)bstr);
		if (dataPointer != 0ul)
		{
			ReleaseBstrDataPointer(dataPointer);
			*(long*)bstr = 0L;
		}
	}

	/// <summary>
	/// Identical body to ReleaseBstr: zero-checked release followed by clearing the pointer.
	/// </summary>
	internal static unsafe void ReleaseBstrPointer(_bstr_t* bstr)
	{
		ulong dataPointer = (ulong)(*(long*)bstr);
		if (dataPointer != 0ul)
		{
			ReleaseBstrDataPointer(dataPointer);
			*(long*)bstr = 0L;
		}
	}

	internal static unsafe void* AllocateMemory(ulong size)
	{
		return @new(size);
	}

	/// <summary>
	/// Reinterprets the start of the data block as the wide-character pointer field, returning its
	/// address.
	/// </summary>
	internal static unsafe char** GetBstrChars(_bstr_t.Data_t* data)
	{
		return (char**)data;
	}

	/// <summary>
	/// Placement delete that frees nothing, because placement new below allocates nothing.
	/// </summary>
	internal static unsafe void delete(void* pointer, void* place, NativeSupport.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// Returns the caller's memory unchanged and ignores size, so construction happens in storage
	/// the caller owns.
	/// </summary>
	internal static unsafe void* PlacementNew(ulong size, void* place, NativeSupport.__clr_placement_new_t tag)
	{
		return place;
	}

	/// <summary>
	/// Each Init method calls _eds_GetArrOptions again and stores one bit as a bool. For options 6
	/// (binary 110): bit 0 is false, and bits 1 and 2 are true.
	/// </summary>
	internal static void InitHvtFlag()
	{
		arrOptionsBit1 = ((_eds_GetArrOptions() >> 1 & 1) != 0u);
	}

	internal static void InitHwwFlag()
	{
		arrOptionsBit0 = ((_eds_GetArrOptions() & 1) != 0u);
	}

	internal static void InitHwyFlag()
	{
		arrOptionsBit2 = ((_eds_GetArrOptions() >> 2 & 1) != 0u);
	}

	internal static unsafe void ReleaseHistoryPanel(CMc3DHistoryPanel* panel)
	{
		// The class pointer is reinterpreted as the interface pointer with no offset adjustment
		// before release.
		ReleaseHistoryPanelInterface((IMc3DHistoryPanel*)panel);
	}

	/// <summary>
	/// Allocates 144 bytes and constructs the filter in them. If the constructor throws,
	/// constructed stays false and the finally block frees the raw memory. If allocation returns
	/// null, ppObj gets null.
	/// </summary>
	internal static unsafe int CreateIMcRtfFilter(IMcObject** ppObj)
	{
		CMcRtfFilter* ptr = (CMcRtfFilter*)NativeAlloc(144uL);
		bool constructed = false;
		CMcRtfFilter* value;
		try
		{
			if (ptr != null)
			{
				value = ConstructRtfFilter(ptr);
				constructed = true;
			}
			else
			{
				value = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&NativeFree), ptr);
			}
		}
		*ppObj = (IMcObject*)value;
		// Returns 0 on every path that reaches here, including a null allocation, so callers must
		// also check ppObj.
		return 0;
	}

	/// <summary>
	/// Same allocate-construct-cleanup sequence as CreateIMcRtfFilter, using an 88-byte block.
	/// </summary>
	internal static unsafe int CreateIMcRtfWriter(IMcObject** ppObj)
	{
		CMcRtfWriter* ptr = (CMcRtfWriter*)NativeAlloc(88uL);
		bool constructed = false;
		CMcRtfWriter* value;
		try
		{
			if (ptr != null)
			{
				value = ConstructRtfWriter(ptr);
				constructed = true;
			}
			else
			{
				value = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&NativeFree), ptr);
			}
		}
		*ppObj = (IMcObject*)value;
		return 0;
	}

	/// <summary>
	/// Same sequence again with a 48-byte block.
	/// </summary>
	internal static unsafe int CreateIMcRtfUtils(IMcObject** ppObj)
	{
		CMcRtfUtils* ptr = (CMcRtfUtils*)NativeAlloc(48uL);
		bool constructed = false;
		CMcRtfUtils* value;
		try
		{
			if (ptr != null)
			{
				value = ConstructRtfUtils(ptr);
				constructed = true;
			}
			else
			{
				value = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&NativeFree), ptr);
			}
		}
		*ppObj = (IMcObject*)value;
		return 0;
	}

	/// <summary>
	/// Reads the same bit as InitHwwFlag into a separate field, so the two flags match only if
	/// options are unchanged between calls.
	/// </summary>
	internal static void InitItcFlag()
	{
		arrOptionsBit0Alt = ((_eds_GetArrOptions() & 1) != 0u);
	}

	internal static void InitIteFlag()
	{
		arrOptionsBit2Alt = ((_eds_GetArrOptions() >> 2 & 1) != 0u);
	}

	/// <summary>
	/// Returns the constant 500 whatever the redirector.
	/// </summary>
	internal static unsafe int GetDocumentEventOrder(McEventRedirector* redirector)
	{
		return 500;
	}

	/// <summary>
	/// isNew and isHidden are not passed on; subscribers see only the document. Like most handlers
	/// below, this always returns 0.
	/// </summary>
	internal static unsafe int OnDocumentOpened(McEventRedirector* redirector, IMcDocument* document, [MarshalAs(UnmanagedType.U1)] bool isNew, [MarshalAs(UnmanagedType.U1)] bool isHidden)
	{
		GlobalEvents.FireDocumentOpened(document);
		return 0;
	}

	/// <summary>
	/// isHidden is dropped; the document goes to the close event.
	/// </summary>
	internal static unsafe int OnCloseDocument(McEventRedirector* redirector, IMcDocument* document, [MarshalAs(UnmanagedType.U1)] bool isHidden)
	{
		GlobalEvents.FireCloseDocument(document);
		return 0;
	}

	internal static unsafe int OnActivateDocument(McEventRedirector* redirector, IMcDocument* document)
	{
		GlobalEvents.FireActivateDocument(document);
		return 0;
	}

	internal static unsafe int OnActivateSheet(McEventRedirector* redirector, IMcDocument* document)
	{
		GlobalEvents.FireActivateSheet(document);
		return 0;
	}

	internal static unsafe int OnDeactivateDocument(McEventRedirector* redirector, IMcDocument* document)
	{
		GlobalEvents.FireDeactivateDocument(document);
		return 0;
	}

	internal static unsafe int OnSaveDocument(McEventRedirector* redirector, IMcDocument* document, char* savePath)
	{
		GlobalEvents.FireSaveDocument(document, savePath);
		return 0;
	}

	/// <summary>
	/// One native callback is split into two managed events: isBefore true fires CommandStart and
	/// false fires CommandEnded.
	/// </summary>
	internal static unsafe int OnCommand(McEventRedirector* redirector, char* commandName, [MarshalAs(UnmanagedType.U1)] bool isBefore)
	{
		if (isBefore)
		{
			GlobalEvents.FireCommandStart(commandName);
		}
		else
		{
			GlobalEvents.FireCommandEnded(commandName);
		}
		return 0;
	}

	internal static unsafe int OnPreselectObject(McEventRedirector* redirector, mcsWorkID* id)
	{
		GlobalEvents.FirePreselectObject(id);
		return 0;
	}

	/// <summary>
	/// The native array pointer goes straight through.
	/// </summary>
	internal static unsafe int OnSelectionChanged(McEventRedirector* redirector, mcsWorkIDArray* selectedObjects)
	{
		GlobalEvents.FireSelectionChanged(selectedObjects);
		return 0;
	}

	internal static unsafe int OnRegenerate(McEventRedirector* redirector)
	{
		GlobalEvents.FireRegenerate();
		return 0;
	}

	internal static unsafe int OnUndo(McEventRedirector* redirector)
	{
		GlobalEvents.FireUndo();
		return 0;
	}

	internal static unsafe int OnRedo(McEventRedirector* redirector)
	{
		GlobalEvents.FireRedo();
		return 0;
	}

	internal static unsafe int OnObjectAppended(McEventRedirector* redirector, mcsWorkID* id)
	{
		GlobalEvents.FireObjectAppended(id);
		return 0;
	}

	internal static unsafe int OnObjectChanged(McEventRedirector* redirector, mcsWorkID* id)
	{
		GlobalEvents.FireObjectChanged(id);
		return 0;
	}

	internal static unsafe int OnObjectErased(McEventRedirector* redirector, mcsWorkID* id)
	{
		GlobalEvents.FireObjectErased(id);
		return 0;
	}

	/// <summary>
	/// Passes the string pointer itself, so a subscriber could modify the native string in place.
	/// </summary>
	internal static unsafe int OnResolvePath(McEventRedirector* redirector, McsStringW* value)
	{
		GlobalEvents.FireResolvePath(value);
		return 0;
	}

	internal static unsafe int OnDocumentClosed(McEventRedirector* redirector, char* path)
	{
		GlobalEvents.FireDocumentClosed(path);
		return 0;
	}

	internal static unsafe int OnDocumentSaved(McEventRedirector* redirector, IMcDocument* document, char* savedTo)
	{
		GlobalEvents.FireDocumentSaved(document, savedTo);
		return 0;
	}

	/// <summary>
	/// Returns a fixed negative, failing HRESULT and raises no managed event, unlike
	/// OnDocumentSaved.
	/// </summary>
	internal static unsafe int OnDocumentSaveNotImplemented(McEventRedirector* redirector, IMcDocument* document)
	{
		return -2147467263;
	}

	/// <summary>
	/// Calls FreeGCMem instead of raising an event, and ignores the quit subtype.
	/// </summary>
	internal static unsafe int OnQuit(McEventRedirector* redirector, McQuitEventSubTypeEnum type)
	{
		FreeGCMem();
		return 0;
	}

	internal static unsafe int OnUpdateAll(McEventRedirector* redirector)
	{
		GlobalEvents.FireUpdateAll();
		return 0;
	}

	/// <summary>
	/// Passes the document, parameter id and new value through unchanged.
	/// </summary>
	internal static unsafe int OnParamChanged(McEventRedirector* redirector, IMcDocument* document, McParamId* paramId, MCSVariant* newValue)
	{
		GlobalEvents.FireParamChanged(document, paramId, newValue);
		return 0;
	}
}
