/*
 * Status bar tray items and their bubble windows. TrayItemBubbleWindow and StatusBarItem derive
 * from DisposableWrapper with a zero pointer, so they wrap no native object, and TrayItem adds
 * bubble window calls on top of StatusBarItem. Most properties, methods and event accessors log
 * their own name through Logger with the not-implemented message. Getters return fixed values such
 * as null, false or IconType.None, setters drop their values, and event accessors store no
 * handlers. PointToClient and PointToScreen hand back their argument, and DisplayContextMenu
 * disposes the menu it was given.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Teigha;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;


namespace HostMgd.Windows
{
    public sealed class TrayItemBubbleWindow : DisposableWrapper
    {
        /// <summary>
        /// Passes IntPtr.Zero with autoDelete true to the base wrapper, so no native object is
        /// attached.
        /// </summary>
        unsafe public TrayItemBubbleWindow():base(IntPtr.Zero,true)
        {
        }

        /// <summary>
        /// The string properties here all read back as null whatever was assigned, because their
        /// setters keep nothing.
        /// </summary>
        public string HyperLink
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public string HyperText
        {

            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }

        }

        /// <summary>
        /// Reads back as IconType.None regardless of what was set.
        /// </summary>
        public IconType IconType
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return IconType.None;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public string Text
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public string Text2
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public string Title
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Handlers passed to add are not kept, so none of them is ever called when the window
        /// closes.
        /// </summary>
        public event TrayItemBubbleWindowClosedEventHandler Closed
        {
            add
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
            remove
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Overrides the base deletion hook, but only logs, since the constructor attached no
        /// native object.
        /// </summary>
        protected sealed override void DeleteUnmanagedObject()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
     }

    public class StatusBarItem : DisposableWrapper
    {
        internal StatusBarItem() : base(System.IntPtr.Zero, true)
        {
            // The flag stays false if the body throws, so the finally block disposes the partly
            // built wrapper before the exception leaves the constructor.
            bool bCreatedUnmanaged = false;
            try
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                bCreatedUnmanaged = true;
            }
            finally
            {
                if (!bCreatedUnmanaged)
                {
                    // Runs only when construction fails; on success this branch is skipped and the
                    // wrapper stays usable.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Takes ownership of menu and disposes it exactly once on either path: in the finally
        /// block when the body throws, otherwise after the try completes. A null menu is allowed
        /// and is skipped.
        /// </summary>
        public void DisplayContextMenu(ContextMenuStrip menu, Point p)
        {
            bool succeeded = false;
            try
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    if(menu != null)
                        menu.Dispose();
                }
            }
            // Reached only on success, since a throw leaves through the finally block, which has
            // already disposed the menu.
            if(menu != null)
                menu.Dispose();
        }
            
        /// <summary>
        /// Enabled reads back as false even after true is assigned.
        /// </summary>
        public bool Enabled
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Icon reads back as null; an assigned icon is neither kept nor disposed here.
        /// </summary>
        public Icon Icon
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Returns p unchanged, so (10, 20) maps to (10, 20) with no offset applied; PointToScreen
        /// does the same.
        /// </summary>
        public Point PointToClient(Point p)
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return p;
        }

        public Point PointToScreen(Point p)
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return p;
        }

        /// <summary>
        /// ToolTipText reads back as null whatever was assigned.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Visible reads back as false even after true is assigned.
        /// </summary>
        public bool Visible
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Only logs, because the base constructor received IntPtr.Zero and there is no native
        /// object to free.
        /// </summary>
        protected override void DeleteUnmanagedObject()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Deleted and MouseDown store no handlers, so subscribers are never called.
        /// </summary>
        public event System.EventHandler Deleted
        {
            add
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
            remove
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public event StatusBarMouseDownEventHandler MouseDown
        {
            add
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
            remove
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }
    }

    public sealed class TrayItem : StatusBarItem
    {
        /// <summary>
        /// Runs the internal StatusBarItem constructor implicitly, so a TrayItem starts with no
        /// native object attached.
        /// </summary>
        public TrayItem()
        {
        }

        /// <summary>
        /// Both bubble window methods log the call; the bubble argument is neither shown nor
        /// retained.
        /// </summary>
        public void CloseBubbleWindows()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
        public void ShowBubbleWindow(TrayItemBubbleWindow bubble)
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
    }
}
