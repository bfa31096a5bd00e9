/*
 * Static application services, kept as static state shared by every caller. Some objects, the
 * document collection and the user configuration manager, are created the first time they are
 * used. Events call reactorAddRef when they get their first handler and reactorRelease when their
 * last handler is removed, each event using its own flag value. Helpers show WinForms and WPF
 * dialogs with an owner window and can attach load and close handlers. Those handlers save
 * "ViewMode" and "Bounds" to a per-dialog configuration section when the dialog closes and read
 * them back when it next loads. Every ShowModalWindow and ShowModelessWindow overload ends in the
 * IntPtr-owner version, which falls back to MainWindow when the owner handle is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;
using Rectangle = System.Drawing.Rectangle;

namespace HostMgd.ApplicationServices
{
	public sealed partial class Application
	{
		private static unsafe HostEditor* m_editor;

		private static unsafe CApplicationReactorImpl* m_appReactor;

		/// <summary>
		/// Backing delegate for BeginQuit. It is null while no handler is attached, and its
		/// null/non-null transitions drive reactorAddRef and reactorRelease. The other m_p...Event
		/// fields below follow the same rule, each with its own flag value.
		/// </summary>
		private static EventHandler m_pBeginQuitEvent;

		private static EventHandler m_pQuitAbortedEvent;

		private static EventHandler m_pQuitWillStartEvent;

		private static EventHandler m_pIdleEvent;

		private static SystemVariableChangedEventHandler m_pSystemVariableChangedEvent;

		private static SystemVariableChangingEventHandler m_pSystemVariableChangingEvent;

		private static BeginDoubleClickEventHandler m_pBeginDoubleClickEvent;

		/// <summary>
		/// Shared by the public UserConfigurationManager property and all four persistence
		/// handlers. Whichever runs first creates it through UserConfigurationManager.Create, so
		/// they all read and write the same configuration store.
		/// </summary>
		private static UserConfigurationManager m_userConfigMan;

		/// <summary>
		/// Holds the default context menu extensions registered through
		/// AddDefaultContextMenuExtension. It is created on first use by either the add or the
		/// remove method.
		/// </summary>
		private static ArrayList m_defaultContextMenuExts;

		private static ArrayList m_objectContextMenuExts;

		private static DocumentCollection m_documentManager;

		public static object AcadApplication => HostApplication;

		/// <summary>
		/// Created on first access and then returned on every later call, so all callers share one
		/// DocumentCollection instance.
		/// </summary>
		public static DocumentCollection DocumentManager
		{
			get
			{
				if (m_documentManager == null)
				{
					m_documentManager = new DocumentCollection();
				}
				return m_documentManager;
			}
		}

		/// <summary>
		/// Unlike DocumentManager, this builds a new DocumentWindowCollection on every access and
		/// keeps no reference to it.
		/// </summary>
		public static DocumentWindowCollection DocumentWindowCollection => new DocumentWindowCollection();

		public static bool DisplayTextScreen
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public static event EventHandler BeginQuit
		{
			// Only the first handler calls reactorAddRef(2). A handler equal to one already in the
			// invocation list (same target and method) is ignored, so each handler runs at most
			// once per raise and the reference count is not bumped again.
			add
			{
				// A null field means no handlers, so this is the transition from zero to one
				// handler. The value 2 must match the one passed to reactorRelease below.
				if (m_pBeginQuitEvent == null)
				{
					reactorAddRef(2);
				}
				else
				{
					// Linear scan of the current invocation list. For example, adding handler H
					// twice leaves the list as [H], not [H, H].
					for (int i = 0; i < m_pBeginQuitEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pBeginQuitEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pBeginQuitEvent = (EventHandler)Delegate.Combine(m_pBeginQuitEvent, value);
			}
			remove
			{
				// Delegate.Remove returns null once the last handler is gone. That null result is
				// what triggers reactorRelease with the same flag used in add.
				m_pBeginQuitEvent = (EventHandler)Delegate.Remove(m_pBeginQuitEvent, value);
				if (m_pBeginQuitEvent == null)
				{
					reactorRelease(2);
				}
			}
		}

		/// <summary>
		/// Invokes the handlers with a null sender; the sender argument is not forwarded. When no
		/// handler is attached, nothing happens. The other raise_ methods below behave the same
		/// way.
		/// </summary>
		[SpecialName]
		public static void raise_BeginQuit(object sender, EventArgs value)
		{
			if (m_pBeginQuitEvent != null)
			{
				m_pBeginQuitEvent(null, value);
			}
		}

		/// <summary>
		/// Same subscription pattern as BeginQuit, using flag 4 for both reactorAddRef and
		/// reactorRelease.
		/// </summary>
		public static event EventHandler QuitAborted
		{
			add
			{
				if (m_pQuitAbortedEvent == null)
				{
					reactorAddRef(4);
				}
				else
				{
					for (int i = 0; i < m_pQuitAbortedEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pQuitAbortedEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pQuitAbortedEvent = (EventHandler)Delegate.Combine(m_pQuitAbortedEvent, value);
			}
			remove
			{
				m_pQuitAbortedEvent = (EventHandler)Delegate.Remove(m_pQuitAbortedEvent, value);
				if (m_pQuitAbortedEvent == null)
				{
					reactorRelease(4);
				}
			}
		}

		[SpecialName]
		public static void raise_QuitAborted(object sender, EventArgs value)
		{
			if (m_pQuitAbortedEvent != null)
			{
				m_pQuitAbortedEvent(null, value);
			}
		}

		/// <summary>
		/// Same subscription pattern as BeginQuit, using flag 8.
		/// </summary>
		public static event EventHandler QuitWillStart
		{
			add
			{
				if (m_pQuitWillStartEvent == null)
				{
					reactorAddRef(8);
				}
				else
				{
					for (int i = 0; i < m_pQuitWillStartEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pQuitWillStartEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pQuitWillStartEvent = (EventHandler)Delegate.Combine(m_pQuitWillStartEvent, value);
			}
			remove
			{
				m_pQuitWillStartEvent = (EventHandler)Delegate.Remove(m_pQuitWillStartEvent, value);
				if (m_pQuitWillStartEvent == null)
				{
					reactorRelease(8);
				}
			}
		}

		[SpecialName]
		public static void raise_QuitWillStart(object sender, EventArgs value)
		{
			if (m_pQuitWillStartEvent != null)
			{
				m_pQuitWillStartEvent(null, value);
			}
		}

		/// <summary>
		/// Same subscription pattern as BeginQuit, using flag 16. The flag values used by the
		/// events are 2, 4, 8, 16, 32, 64 and 128, one distinct power of two per event.
		/// </summary>
		public static event SystemVariableChangedEventHandler SystemVariableChanged
		{
			add
			{
				if (m_pSystemVariableChangedEvent == null)
				{
					reactorAddRef(16);
				}
				else
				{
					for (int i = 0; i < m_pSystemVariableChangedEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pSystemVariableChangedEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pSystemVariableChangedEvent = (SystemVariableChangedEventHandler)Delegate.Combine(m_pSystemVariableChangedEvent, value);
			}
			remove
			{
				m_pSystemVariableChangedEvent = (SystemVariableChangedEventHandler)Delegate.Remove(m_pSystemVariableChangedEvent, value);
				if (m_pSystemVariableChangedEvent == null)
				{
					reactorRelease(16);
				}
			}
		}

		[SpecialName]
		public static void raise_SystemVariableChanged(object sender, SystemVariableChangedEventArgs value)
		{
			if (m_pSystemVariableChangedEvent != null)
			{
				m_pSystemVariableChangedEvent(null, value);
			}
		}

		/// <summary>
		/// Same subscription pattern as BeginQuit, using flag 32.
		/// </summary>
		public static event SystemVariableChangingEventHandler SystemVariableChanging
		{
			add
			{
				if (m_pSystemVariableChangingEvent == null)
				{
					reactorAddRef(32);
				}
				else
				{
					for (int i = 0; i < m_pSystemVariableChangingEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pSystemVariableChangingEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pSystemVariableChangingEvent = (SystemVariableChangingEventHandler)Delegate.Combine(m_pSystemVariableChangingEvent, value);
			}
			remove
			{
				m_pSystemVariableChangingEvent = (SystemVariableChangingEventHandler)Delegate.Remove(m_pSystemVariableChangingEvent, value);
				if (m_pSystemVariableChangingEvent == null)
				{
					reactorRelease(32);
				}
			}
		}

		[SpecialName]
		public static void raise_SystemVariableChanging(object sender, SystemVariableChangingEventArgs value)
		{
			if (m_pSystemVariableChangingEvent != null)
			{
				m_pSystemVariableChangingEvent(null, value);
			}
		}

		/// <summary>
		/// Same subscription pattern as BeginQuit, using flag 64.
		/// </summary>
		public static event BeginDoubleClickEventHandler BeginDoubleClick
		{
			add
			{
				if (m_pBeginDoubleClickEvent == null)
				{
					reactorAddRef(64);
				}
				else
				{
					for (int i = 0; i < m_pBeginDoubleClickEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pBeginDoubleClickEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pBeginDoubleClickEvent = (BeginDoubleClickEventHandler)Delegate.Combine(m_pBeginDoubleClickEvent, value);
			}
			remove
			{
				m_pBeginDoubleClickEvent = (BeginDoubleClickEventHandler)Delegate.Remove(m_pBeginDoubleClickEvent, value);
				if (m_pBeginDoubleClickEvent == null)
				{
					reactorRelease(64);
				}
			}
		}

		[SpecialName]
		public static void raise_BeginDoubleClick(object sender, BeginDoubleClickEventArgs value)
		{
			if (m_pBeginDoubleClickEvent != null)
			{
				m_pBeginDoubleClickEvent(null, value);
			}
		}

		/// <summary>
		/// Same subscription pattern as BeginQuit, using flag 128.
		/// </summary>
		public static event EventHandler Idle
		{
			add
			{
				if (m_pIdleEvent == null)
				{
					reactorAddRef(128);
				}
				else
				{
					for (int i = 0; i < m_pIdleEvent.GetInvocationList().Length; i++)
					{
						if ((Delegate)value == m_pIdleEvent.GetInvocationList()[i])
						{
							return;
						}
					}
				}
				m_pIdleEvent = (EventHandler)Delegate.Combine(m_pIdleEvent, value);
			}
			remove
			{
				m_pIdleEvent = (EventHandler)Delegate.Remove(m_pIdleEvent, value);
				if (m_pIdleEvent == null)
				{
					reactorRelease(128);
				}
			}
		}

		[SpecialName]
		public static void raise_Idle(object sender, EventArgs value)
		{
			if (m_pIdleEvent != null)
			{
				m_pIdleEvent(null, value);
			}
		}

		/// <summary>
		/// Rejects null, then adds the extension only if ArrayList.Contains (Equals-based) does not
		/// already find it. Register is therefore called once per distinct extension, not once per
		/// call.
		/// </summary>
		public static void AddDefaultContextMenuExtension(Windows.ContextMenuExtension menuExtension)
		{
			if (menuExtension == null)
			{
				throw new ArgumentNullException("menuExtension");
			}
			if (m_defaultContextMenuExts == null)
			{
				m_defaultContextMenuExts = new ArrayList();
			}
			// Register is called only after the extension is stored, so a repeated add neither
			// duplicates the entry nor registers the extension twice.
			if (!m_defaultContextMenuExts.Contains(menuExtension))
			{
				m_defaultContextMenuExts.Add(menuExtension);
				menuExtension.Register();
			}
		}

		/// <summary>
		/// Mirrors the add method: throws on null, and calls Unregister only when the extension was
		/// in the list. Removing an extension that was never added does nothing beyond creating the
		/// empty list.
		/// </summary>
		public static void RemoveDefaultContextMenuExtension(Windows.ContextMenuExtension menuExtension)
		{
			if (menuExtension == null)
			{
				throw new ArgumentNullException("menuExtension");
			}
			if (m_defaultContextMenuExts == null)
			{
				m_defaultContextMenuExts = new ArrayList();
			}
			if (m_defaultContextMenuExts.Contains(menuExtension))
			{
				m_defaultContextMenuExts.Remove(menuExtension);
				menuExtension.Unregister();
			}
		}

		public static void DoDragDrop(DependencyObject dragSource, object data, DragDropEffects allowedEffects, Windows.DropTarget target)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static string EvaluateDiesel(string dieselCmd)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		public static WhoHasInfo GetWhoHasInfo(string pathname)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		/// <summary>
		/// WinForms Closed handler, attached by ShowModalDialog and ShowModelessDialog. It writes
		/// the window state as an integer under "ViewMode" and the bounds as "left top width
		/// height" under "Bounds". Both go into the section the configuration manager opens for
		/// this dialog.
		/// </summary>
		private static void OnFormClosed_Persistence(object sender, EventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			if (m_userConfigMan == null)
			{
				m_userConfigMan = UserConfigurationManager.Create();
			}
			Rectangle restoreBounds = default(Rectangle);
			System.Windows.Forms.FormWindowState windowState = ((System.Windows.Forms.Form)sender).WindowState;
			IConfigurationSection configurationSection = m_userConfigMan.OpenDialogSection(sender);
			configurationSection.WriteProperty("ViewMode", ((int)windowState).ToString());
			restoreBounds = default(Rectangle);
			// A Normal window uses its live Bounds. A minimized or maximized window uses
			// RestoreBounds, the normal-state rectangle, so reopening does not store a maximized
			// size. For example, a normal form at 100,50 with size 400x300 stores "100 50 400
			// 300".
			if (windowState == System.Windows.Forms.FormWindowState.Normal)
			{
				restoreBounds = ((System.Windows.Forms.Control)sender).Bounds;
			}
			else
			{
				restoreBounds = ((System.Windows.Forms.Form)sender).RestoreBounds;
			}
			int height = restoreBounds.Height; int width = restoreBounds.Width; int top = restoreBounds.Top; int left = restoreBounds.Left;
			configurationSection.WriteProperty("Bounds", left.ToString() + " " + top.ToString() + " " + width.ToString() + " " + height.ToString());
		}

		/// <summary>
		/// WinForms Load handler that reverses OnFormClosed_Persistence. If either "ViewMode" or
		/// "Bounds" is absent, for example on the very first show, the form keeps its designed
		/// position and size.
		/// </summary>
		private static void OnFormLoad_Persistence(object sender, EventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			if (m_userConfigMan == null)
			{
				m_userConfigMan = UserConfigurationManager.Create();
			}
			IConfigurationSection configurationSection = m_userConfigMan.OpenDialogSection(sender);
			string viewMode = (string)configurationSection.ReadProperty("ViewMode", null);
			string bounds = (string)configurationSection.ReadProperty("Bounds", null);
			if (!(viewMode != null) || !(bounds != null))
			{
				return;
			}
			// The stored string is expected to have at least four space-separated parts, as
			// written by the closed handler; fewer parts make the indexing below throw.
			// int.TryParse leaves 0 in any part it cannot parse.
			string[] boundsParts = bounds.Split(new char[1] { ' ' });
			int savedLeft = 0;
			int.TryParse(boundsParts[0], out savedLeft);
			int savedTop = 0;
			int.TryParse(boundsParts[1], out savedTop);
			int savedWidth = 0;
			int.TryParse(boundsParts[2], out savedWidth);
			int savedHeight = 0;
			int.TryParse(boundsParts[3], out savedHeight);
			int savedState = 0;
			int.TryParse(viewMode, out savedState);
			// A form without a sizable border gets only its location restored, so its designed
			// size is kept. Sizable forms get the full rectangle.
			if (((System.Windows.Forms.Form)sender).FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable && ((System.Windows.Forms.Form)sender).FormBorderStyle != System.Windows.Forms.FormBorderStyle.SizableToolWindow)
			{
				System.Drawing.Point location = new System.Drawing.Point(savedLeft, savedTop);
				((System.Windows.Forms.Form)sender).Location = location;
			}
			else
			{
				// The window state is applied after the bounds. A form saved as maximized
				// therefore gets the saved normal rectangle as its restore size, then maximizes.
				Rectangle rectangle = new Rectangle(savedLeft, savedTop, savedWidth, savedHeight);
				((System.Windows.Forms.Control)sender).Bounds = rectangle;
			}
			((System.Windows.Forms.Form)sender).WindowState = (System.Windows.Forms.FormWindowState)savedState;
		}

		/// <summary>
		/// WPF Closing handler. It runs before the window is torn down, so Left, Top, Width, Height
		/// and RestoreBounds still hold live values. It writes the same "ViewMode" and "Bounds"
		/// keys as the WinForms version.
		/// </summary>
		private static void OnWpfFormClosed_Persistence(object sender, CancelEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			if (m_userConfigMan == null)
			{
				m_userConfigMan = UserConfigurationManager.Create();
			}
			WindowState windowState = ((Window)sender).WindowState;
			IConfigurationSection configurationSection = m_userConfigMan.OpenDialogSection(sender);
			configurationSection.WriteProperty("ViewMode", ((int)windowState).ToString());
			Rect restoreBounds = new Rect(0.0, 0.0, 0.0, 0.0);
			// In Normal state the width and height are recorded only for resizable windows;
			// otherwise they stay 0. The load handler applies size only to resizable windows, so
			// those zeros are never used as a size.
			if (windowState == WindowState.Normal)
			{
				restoreBounds.X = ((Window)sender).Left;
				restoreBounds.Y = ((Window)sender).Top;
				if (((Window)sender).ResizeMode == ResizeMode.CanResizeWithGrip || ((Window)sender).ResizeMode == ResizeMode.CanResize)
				{
					restoreBounds.Width = ((Window)sender).Width;
					restoreBounds.Height = ((Window)sender).Height;
				}
			}
			else
			{
				restoreBounds = ((Window)sender).RestoreBounds;
			}
			// The double coordinates are truncated to int when stored. For example, Left 100.7 is
			// saved as 100.
			int left = (int)restoreBounds.X;
			int top = (int)restoreBounds.Y;
			int width = (int)restoreBounds.Width;
			int height = (int)restoreBounds.Height;
			configurationSection.WriteProperty("Bounds", left.ToString() + " " + top.ToString() + " " + width.ToString() + " " + height.ToString());
		}

		/// <summary>
		/// WPF handler attached to SourceInitialized, which fires after the window handle exists
		/// but before the window is shown. The restored position therefore applies before the first
		/// paint.
		/// </summary>
		private static void OnWpfFormLoad_Persistence(object sender, EventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			if (m_userConfigMan == null)
			{
				m_userConfigMan = UserConfigurationManager.Create();
			}
			IConfigurationSection configurationSection = m_userConfigMan.OpenDialogSection(sender);
			string viewMode = (string)configurationSection.ReadProperty("ViewMode", null);
			string bounds = (string)configurationSection.ReadProperty("Bounds", null);
			if (!(viewMode != null) || !(bounds != null))
			{
				return;
			}
			string[] boundsParts = bounds.Split(new char[1] { ' ' });
			int savedLeft = 0;
			int.TryParse(boundsParts[0], out savedLeft);
			int savedTop = 0;
			int.TryParse(boundsParts[1], out savedTop);
			int savedWidth = 0;
			int.TryParse(boundsParts[2], out savedWidth);
			int savedHeight = 0;
			int.TryParse(boundsParts[3], out savedHeight);
			int savedState = 0;
			int.TryParse(viewMode, out savedState);
			// Size is applied only when the window can be resized. This matches the closed
			// handler, which leaves width and height as 0 for fixed-size windows.
			if (((Window)sender).ResizeMode == ResizeMode.CanResizeWithGrip || ((Window)sender).ResizeMode == ResizeMode.CanResize)
			{
				((FrameworkElement)sender).Width = savedWidth;
				((FrameworkElement)sender).Height = savedHeight;
			}
			((Window)sender).Left = savedLeft;
			((Window)sender).Top = savedTop;
			// The window is pulled back inside the virtual screen, the union of all monitors, so a
			// position saved on a monitor that is no longer attached does not leave the window
			// off-screen.
			double virtualScreenLeft = SystemParameters.VirtualScreenLeft;
			double virtualScreenTop = SystemParameters.VirtualScreenTop;
			double virtualScreenWidth = SystemParameters.VirtualScreenWidth;
			double virtualScreenHeight = SystemParameters.VirtualScreenHeight;
			if (((Window)sender).Left < virtualScreenLeft)
			{
				((Window)sender).Left = virtualScreenLeft;
			}
			if (((Window)sender).Top < virtualScreenTop)
			{
				((Window)sender).Top = virtualScreenTop;
			}
			double width = ((FrameworkElement)sender).Width;
			// The right edge is compared with VirtualScreenWidth. For example, with width 1920,
			// window Width 400 and Left 1700, 2100 > 1920 gives Left = 1920 - 401 = 1519. If Width
			// is NaN (not set), the comparison is false and Left is left alone.
			if (((Window)sender).Left + width > virtualScreenWidth)
			{
				((Window)sender).Left = virtualScreenWidth - (((FrameworkElement)sender).Width + 1.0);
			}
			double height = ((FrameworkElement)sender).Height;
			if (((Window)sender).Top + height > virtualScreenHeight)
			{
				((Window)sender).Top = virtualScreenHeight - (((FrameworkElement)sender).Height + 1.0);
			}
			((Window)sender).WindowState = (WindowState)savedState;
		}

		public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return System.Windows.Forms.DialogResult.None;
		}

		public static System.Windows.Forms.DialogResult ShowModalDialog(IntPtr owner, System.Windows.Forms.Form formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return System.Windows.Forms.DialogResult.None;
		}

		public static System.Windows.Forms.DialogResult ShowModalDialog(IntPtr owner, System.Windows.Forms.Form formToShow)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return System.Windows.Forms.DialogResult.None;
		}

		/// <summary>
		/// Attaches the persistence handlers, hides the dialog from the taskbar and blocks in
		/// ShowDialog until the dialog closes. It then detaches both handlers so that showing the
		/// same form again does not stack duplicate handlers.
		/// </summary>
		public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form formToShow)
		{
			formToShow.Load += OnFormLoad_Persistence;
			formToShow.Closed += OnFormClosed_Persistence;
			formToShow.ShowInTaskbar = false;
			System.Windows.Forms.DialogResult result = formToShow.ShowDialog(owner);
			formToShow.Load -= OnFormLoad_Persistence;
			formToShow.Closed -= OnFormClosed_Persistence;
			return result;
		}

		/// <summary>
		/// Same flow as the overload above, with the application's MainWindow cast to IWin32Window
		/// as the owner.
		/// </summary>
		public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.Form formToShow)
		{
			Windows.Window mainWindow = MainWindow;
			formToShow.Load += OnFormLoad_Persistence;
			formToShow.Closed += OnFormClosed_Persistence;
			formToShow.ShowInTaskbar = false;
			System.Windows.Forms.DialogResult result = formToShow.ShowDialog((System.Windows.Forms.IWin32Window)mainWindow);
			formToShow.Load -= OnFormLoad_Persistence;
			formToShow.Closed -= OnFormClosed_Persistence;
			return result;
		}

		public static void ShowModelessDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static void ShowModelessDialog(IntPtr owner, System.Windows.Forms.Form formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static void ShowModelessDialog(IntPtr owner, System.Windows.Forms.Form formToShow)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// Sets the dialog's Win32 owner through SetWindowLongPtrW with index -8 (GWLP_HWNDPARENT),
		/// then shows it without blocking. Reading formToShow.Handle creates the native window
		/// before Show. Because Show returns at once, the persistence handlers stay attached to the
		/// form.
		/// </summary>
		public unsafe static void ShowModelessDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form formToShow)
		{
			IntPtr ownerHandle = owner.Handle;
			IntPtr formHandle = formToShow.Handle;
			SetWindowLongPtrW((HWND__*)formHandle.ToPointer(), -8, (int)(nint)ownerHandle.ToPointer());
			formToShow.Load += OnFormLoad_Persistence;
			formToShow.Closed += OnFormClosed_Persistence;
			formToShow.Show();
		}

		/// <summary>
		/// Same as the overload above, with MainWindow's handle as the owner.
		/// </summary>
		public unsafe static void ShowModelessDialog(System.Windows.Forms.Form formToShow)
		{
			Windows.Window mainWindow = MainWindow;
			IntPtr ownerHandle = mainWindow.Handle;
			IntPtr formHandle = formToShow.Handle;
			SetWindowLongPtrW((HWND__*)formHandle.ToPointer(), -8, (int)(nint)ownerHandle.ToPointer());
			formToShow.Load += OnFormLoad_Persistence;
			formToShow.Closed += OnFormClosed_Persistence;
			formToShow.Show();
		}

		/// <summary>
		/// Unboxes persistSizeAndPosition to bool, which throws InvalidCastException unless it
		/// holds a boxed bool. A null owner becomes IntPtr.Zero, which the core overload replaces
		/// with MainWindow's handle.
		/// </summary>
		public static bool? ShowModalWindow(Window owner, Window formToShow, ValueType persistSizeAndPosition)
		{
			bool bPersistSizeAndPosition = (bool)persistSizeAndPosition;
			IntPtr ownerHande;
			if (owner == null)
			{
				ownerHande = IntPtr.Zero;
			}
			else
			{
				ownerHande = new WindowInteropHelper(owner).Handle;
			}
			return ShowModalWindow(ownerHande, formToShow, bPersistSizeAndPosition);
		}

		public static bool? ShowModalWindow(Window owner, Window formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			IntPtr ownerHande;
			if (owner == null)
			{
				ownerHande = IntPtr.Zero;
			}
			else
			{
				ownerHande = new WindowInteropHelper(owner).Handle;
			}
			return ShowModalWindow(ownerHande, formToShow, persistSizeAndPosition);
		}

		/// <summary>
		/// Both arguments must be boxed values of the exact types, IntPtr and bool; any other boxed
		/// type makes the unboxing casts throw.
		/// </summary>
		public static bool? ShowModalWindow(ValueType owner, Window formToShow, ValueType persistSizeAndPosition)
		{
			bool bPersistSizeAndPosition = (bool)persistSizeAndPosition;
			IntPtr ownerHwnd = (IntPtr)owner;
			return ShowModalWindow(ownerHwnd, formToShow, bPersistSizeAndPosition);
		}

		/// <summary>
		/// Core modal path that every ShowModalWindow overload reaches. It returns the nullable
		/// result of Window.ShowDialog, or false if ShowDialog never completes normally before an
		/// exception.
		/// </summary>
		public static bool? ShowModalWindow(IntPtr owner, Window formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			bool? result = false;
			// The handlers are attached only when persistence is requested. The matching removal
			// in the finally block checks the same flag, so the adds and removes stay paired.
			if (persistSizeAndPosition)
			{
				formToShow.SourceInitialized += OnWpfFormLoad_Persistence;
				formToShow.Closing += OnWpfFormClosed_Persistence;
			}
			try
			{
				IntPtr ownerHande;
				// A zero owner falls back to MainWindow. When that main window is maximized, a
				// CenterOwner dialog is switched to CenterScreen.
				if (owner == IntPtr.Zero)
				{
					ownerHande = MainWindow.Handle;
					if (MainWindow.WindowState == HostMgd.Windows.Window.State.Maximized && formToShow.WindowStartupLocation == WindowStartupLocation.CenterOwner)
					{
						formToShow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
					}
				}
				else
				{
					ownerHande = owner;
				}
				// Setting the owner through WindowInteropHelper links the WPF dialog to a Win32
				// handle, which also allows a non-WPF main window as owner.
				new WindowInteropHelper(formToShow).Owner = ownerHande;
				result = formToShow.ShowDialog();
			}
			finally
			{
				if (persistSizeAndPosition)
				{
					formToShow.SourceInitialized -= OnWpfFormLoad_Persistence;
					formToShow.Closing -= OnWpfFormClosed_Persistence;
				}
			}
			return result;
		}

		/// <summary>
		/// The overloads without a persistSizeAndPosition argument all pass true, so size and
		/// position are persisted by default.
		/// </summary>
		public static bool? ShowModalWindow(Window owner, Window formToShow)
		{
			IntPtr ownerHande;
			if (owner == null)
			{
				ownerHande = IntPtr.Zero;
			}
			else
			{
				ownerHande = new WindowInteropHelper(owner).Handle;
			}
			return ShowModalWindow(ownerHande, formToShow, persistSizeAndPosition: true);
		}

		public static bool? ShowModalWindow(ValueType owner, Window formToShow)
		{
			IntPtr ownerHwnd = (IntPtr)owner;
			return ShowModalWindow(ownerHwnd, formToShow, persistSizeAndPosition: true);
		}

		public static bool? ShowModalWindow(IntPtr owner, Window formToShow)
		{
			return ShowModalWindow(owner, formToShow, persistSizeAndPosition: true);
		}

		public static bool? ShowModalWindow(Window formToShow)
		{
			return ShowModalWindow(IntPtr.Zero, formToShow, persistSizeAndPosition: true);
		}

		public static void ShowModelessWindow(Window owner, Window formToShow, ValueType persistSizeAndPosition)
		{
			bool bPersistSizeAndPosition = (bool)persistSizeAndPosition;
			IntPtr ownerHande;
			if (owner == null)
			{
				ownerHande = IntPtr.Zero;
			}
			else
			{
				ownerHande = new WindowInteropHelper(owner).Handle;
			}
			ShowModelessWindow(ownerHande, formToShow, bPersistSizeAndPosition);
		}

		public static void ShowModelessWindow(Window owner, Window formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			IntPtr ownerHande;
			if (owner == null)
			{
				ownerHande = IntPtr.Zero;
			}
			else
			{
				ownerHande = new WindowInteropHelper(owner).Handle;
			}
			ShowModelessWindow(ownerHande, formToShow, persistSizeAndPosition);
		}

		public static void ShowModelessWindow(ValueType owner, Window formToShow, ValueType persistSizeAndPosition)
		{
			bool bPersistSizeAndPosition = (bool)persistSizeAndPosition;
			IntPtr ownerHwnd = (IntPtr)owner;
			ShowModelessWindow(ownerHwnd, formToShow, bPersistSizeAndPosition);
		}

		/// <summary>
		/// Core modeless path. It attaches the persistence handlers when requested, resolves a zero
		/// owner to MainWindow's handle, sets the Win32 owner and returns immediately after Show.
		/// The handlers stay subscribed to the window, and the Closing handler saves its state when
		/// it closes.
		/// </summary>
		public static void ShowModelessWindow(IntPtr owner, Window formToShow, [MarshalAs(UnmanagedType.U1)] bool persistSizeAndPosition)
		{
			if (persistSizeAndPosition)
			{
				formToShow.SourceInitialized += OnWpfFormLoad_Persistence;
				formToShow.Closing += OnWpfFormClosed_Persistence;
			}
			IntPtr ownerHande;
			if (owner == IntPtr.Zero)
			{
				ownerHande = MainWindow.Handle;
			}
			else
			{
				ownerHande = owner;
			}
			new WindowInteropHelper(formToShow).Owner = ownerHande;
			formToShow.Show();
		}

		/// <summary>
		/// The modeless overloads without a persist flag pass true, the same default as the modal
		/// ones.
		/// </summary>
		public static void ShowModelessWindow(Window owner, Window formToShow)
		{
			IntPtr ownerHande;
			if (owner == null)
			{
				ownerHande = IntPtr.Zero;
			}
			else
			{
				ownerHande = new WindowInteropHelper(owner).Handle;
			}
			ShowModelessWindow(ownerHande, formToShow, persistSizeAndPosition: true);
		}

		public static void ShowModelessWindow(ValueType owner, Window formToShow)
		{
			IntPtr ownerHwnd = (IntPtr)owner;
			ShowModelessWindow(ownerHwnd, formToShow, persistSizeAndPosition: true);
		}

		public static void ShowModelessWindow(IntPtr owner, Window formToShow)
		{
			ShowModelessWindow(owner, formToShow, persistSizeAndPosition: true);
		}

		public static void ShowModelessWindow(Window formToShow)
		{
			ShowModelessWindow(IntPtr.Zero, formToShow, persistSizeAndPosition: true);
		}

		public static void UpdateScreen()
		{
			HostUpdateDisplay();
		}

		public static HostMgd.Windows.InfoCenter InfoCenter
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static Teigha.DatabaseServices.ResultBuffer Invoke(Teigha.DatabaseServices.ResultBuffer args)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		public static void InvokeContextHelp(IntPtr window, int contextId, string helpPrefix, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static void InvokeContextHelp(IntPtr window, int contextId, string helpPrefix)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static void InvokeContextHelp(IntPtr window, int contextId)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool InvokeHelpForExternal(string functionName)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsConnectEnabled()
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsFileLocked(string pathname)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		public static bool IsInBackgroundMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public static bool IsInCustomizationMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public static bool IsInPlaceServer
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool LoadMainMenu(string filename)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool LoadPartialMenu(string filename)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		public static LongTransactionManager LongTransactionManager
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static object MenuBar
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static object MenuGroups
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static Windows.Window NonInPlaceMainWindow
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static void PostSearchQuery(string searchString)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static object Preferences
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static void ReloadAllMenus()
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool SetCurrentWorkspace(string workspacename)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		public static void ShowConnectHomepage()
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public static HostMgd.Windows.StatusBar StatusBar
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static object TryGetSystemVariable(string name)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool UnloadPartialMenu(string filename)
		{
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}

		/// <summary>
		/// Shares the m_userConfigMan field with the persistence handlers. Whichever runs first
		/// creates the manager, and later calls return that same instance.
		/// </summary>
		public static UserConfigurationManager UserConfigurationManager
		{
			get
			{
				if (m_userConfigMan == null)
				{
					m_userConfigMan = HostMgd.ApplicationServices.UserConfigurationManager.Create();
				}
				return m_userConfigMan;
			}
		}

		public static HostMgd.Publishing.Publisher Publisher
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public static IEnumerable<RecentDocument> RecentDocuments
		{
			get
			{
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}
	}
}
