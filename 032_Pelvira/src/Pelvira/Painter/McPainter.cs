using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Pelvira.Runtime;
using Pelvira.UI;

  namespace Pelvira.Painter
  {
    /// <summary>
    /// Provide arguments for Painter custom painting.
    /// </summary>
	public class PainterEventArgs : EventArgs
	{
	  /// <summary>
	  /// The painter that sends the message.
	  /// </summary>
        protected McPainter mPainter;
		/// <summary>
		/// Default constructor
		/// </summary>
		public PainterEventArgs()
		{
			mPainter = null;
			m_hWnd = IntPtr.Zero;
			m_msgCode = 0;
			m_wParam = UIntPtr.Zero;
			m_lParam = IntPtr.Zero;
			m_bBefore = false;
			m_lResult = IntPtr.Zero;
			// Result starts as true, so default processing only happens when a handler sets it to
			// false.
			m_bResult = true;
		}
		/// <summary>
		/// Internal constructor.
		/// </summary>
		/// <param name="pPainter"></param>
		internal unsafe PainterEventArgs(McPainter pPainter, HWND__* hWnd, uint msgCode, ulong wParam, long lParam, [MarshalAs(UnmanagedType.U1)] bool fBefore, long* lResult)
		{
			// lResult must point to valid memory; its current value is copied, so a later change
			// to lResult does not reach the native result.
			mPainter = pPainter;
			m_hWnd = new IntPtr(hWnd);
			m_msgCode = msgCode;
			m_wParam = new UIntPtr(wParam);
			m_lParam = new IntPtr(lParam);
			m_bBefore = fBefore;
			m_lResult = new IntPtr(lResult[0]);
			m_bResult = true;
		}
      /// <summary>
      /// The Painter class instance to use DefaultProc method and Canvas property for accesing painter canvas glass-window.
      /// </summary>
	  public McPainter Painter
	  {
		get{	return mPainter;	}
		set{	mPainter = value;	}
	  }
      /// <summary>
      /// Painter canvas window handle.
      /// </summary>
		protected IntPtr m_hWnd;
		/// <summary>
		/// Painter canvas window handle.
		/// </summary>
		public IntPtr Handle
		{
			get {	return m_hWnd;	}
			set {	m_hWnd = value;	}
		}
      /// <summary>
      /// The window message identificator.
      /// </summary>
	  protected uint m_msgCode;
	  /// <summary>
	  /// The window message identificator.
	  /// </summary>
	  public uint MsgCode
	  {
	  	get{	return m_msgCode;	}
	  	set{	m_msgCode = value;	}
	  }
	  /// <summary>
	  /// wParam system parameter for window message.
	  /// </summary>
	  protected UIntPtr m_wParam;
	  
	  /// <summary>
	  /// wParam system parameter for window message. Must be 'UInt64' type. Use Convert.ToUInt64(wParam) to get 'valid' wParam value.
	  /// </summary>
	  public UIntPtr wParam {
	    get { return m_wParam; }
	    set { m_wParam = value; }
	  }
		/// <summary>
		/// lParam system parameter for window message.
		/// </summary>
		protected IntPtr m_lParam;
		/// <summary>
		/// lParam system parameter for window message. Must be 'Int64' type. Use Convert.ToUInt64(lParam) to get 'valid' wParam value.
		/// </summary>
		public IntPtr lParam
		{
			get {	return m_lParam;	}
			set {	 m_lParam = value;	 }
		}
      /// <summary>
      /// The flag what indicate that message body or default window behavior. If 'Before' == true Painter will call DefaultProc before message body.
      /// If 'Before' == false Painter will call DefaultProc after message body.
      /// </summary>
	  protected bool m_bBefore;
	  /// <summary>
	  /// The flag what indicate that message body or default window behavior. If 'Before' == true Painter will call DefaultProc before message body.
	  /// If 'Before' == false Painter will call DefaultProc after message body.
	  /// </summary>
	  public bool Before
	  {
        [return: MarshalAs(UnmanagedType.U1)]
	  	get{	return m_bBefore;	}
	  	[param: MarshalAs(UnmanagedType.U1)]
	  	set{	m_bBefore = value;	}
	  }
	  /// <summary>
	  /// Result of message processing from user code. If the Result is false, the Painter will call window default behavior.
	  /// </summary>
	  protected IntPtr m_lResult;
	  
	  /// <summary>
	  /// Result of message processing from user code. If the Result is false, the Painter will call window default behavior.
	  /// </summary>
	  public IntPtr lResult {
	    get { return m_lResult; }
	    set { m_lResult = value; }
	  }
      /// <summary>
      /// The flag indicating that user process message or default window behavior has been called. If false painter will call default behavior.
      /// 'True' if event handler use "args.Result |= true" assignment. 
      /// </summary>
	  protected bool m_bResult;
	  /// <summary>
	  /// The flag indicating that user process message or default window behavior has been called. If false painter will call default behavior.
	  /// 'True' if event handler use "args.Result |= true" assignment. 
	  /// </summary>
	  public bool Result
	  {
        [return: MarshalAs(UnmanagedType.U1)]
	  	get{	return m_bResult;	}
	  	[param: MarshalAs(UnmanagedType.U1)]
	  	set{	m_bResult = value;	}
	  }
	}
	/// <summary>
    /// <para>McPainter is custom painting provider.
    /// By instantiating of McPainter, the application subscribes to painting and user event notification.</para>
    /// <para>Application can use painter to access the Canvas renderer,  overriding of painting, catch of messages, and managing of messages.</para>
	/// </summary>
	public partial class McPainter : McObject
			  
	{
        [NonSerialized]
        unsafe internal global::IMcPainter *m_pClass;
		
		/// <summary>
		/// A public delegate field rather than an event, so any caller can replace or clear every
		/// subscriber.
		/// </summary>
		public System.EventHandler<PainterEventArgs> PainterHandler;
		
		internal void FirePainterHandler(PainterEventArgs e)
		{
			// Invoked on the calling thread; the field is read twice, so clearing it between the
			// check and the call can throw.
			if (PainterHandler != null)
				PainterHandler(this, e);
		}

		/// <summary>
		/// The native painter interface is fetched once and then cached.
		/// </summary>
		internal unsafe global::IMcPainter* GetImpObj()
		{
			if ((IntPtr)m_pClass == default(IntPtr))
			{
				using global::NativePainterHandle intPtr = new global::NativePainterHandle((global::IUnknown*)GetIntPtr());
					m_pClass = intPtr.Pointer;
				
			}
			return m_pClass;
		}
		
		/// <summary>
		/// Default implementation overridden mcs_reset
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			// Clearing the cache makes the next access fetch the interface again.
			m_pClass = (global::IMcPainter*)0;
			base.mcs_reset(bCallFromDispose);
		}
	}
}
internal partial class NativePainterHandle : global::System.IDisposable
{
	public unsafe IMcPainter* Pointer;
	
	private void Destroy()
	{
		ReleasePointer();
	}
	
	public static unsafe implicit operator IMcPainter*(global::NativePainterHandle handle)
	{
		return handle.Pointer;
	}
	
	/// <summary>
	/// Free all resoursers
	/// </summary>
	/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// The pointer is released whether the handle is disposed or finalized.
		if (disposing)
		{
			ReleasePointer();
		}
		else
		{
			ReleasePointer();
		}
	}
	
	public void Dispose()
	{
		Dispose(true);
		global::System.GC.SuppressFinalize(this);
	}
}
