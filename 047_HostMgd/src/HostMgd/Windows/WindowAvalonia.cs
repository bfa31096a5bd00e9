/*
 * Base window wrapper whose unmanaged object is treated as a native window pointer. The setters
 * forward size, visibility and show state to native window calls, while the getters return fixed
 * defaults and do not query the window. Subclasses such as the palette set override Visible to
 * route it through their own native object.
 */
using System;
using System.Security;
using Teigha.Runtime;
using System.Drawing;
using System.Windows.Forms;

namespace HostMgd.Windows
{
    /// <summary>
    /// Window
    /// </summary>
    public partial class WindowAvalonia : DisposableWrapper, IWin32Window
    {
        /// <summary>
        /// Retrieves the native pointer to the unmanaged object 
        /// </summary>
        /// <returns></returns>
        unsafe internal virtual CWnd* GetWnd()
        {
            // Reinterprets UnmanagedObject without any check, so a zero pointer comes back as a
            // null CWnd*.
            return (CWnd*)this.UnmanagedObject.ToPointer();
        }

        public virtual unsafe System.Drawing.Size Size
        {
            get { return new System.Drawing.Size(); }
            set
            {
                // The no-move and no-z-order flags make the call apply only the new width and
                // height, so the zero position and the insert-after handle passed here are
                // ignored. Example: setting 300 by 200 resizes the window to 300 by 200 and keeps
                // its current position and stacking.
                AcadWindow.SetWindowPos(this.GetWnd(), IntPtr.Zero, 0, 0, value.Width, value.Height, (int)(Flags.SwpNoZOrder | Flags.SwpNoMove));
            }
        }
        public virtual bool Visible
        {
            get { return false; }
            set
            {
                unsafe
                {
                    CWnd* thisWnd = this.GetWnd();
                    if (value)
                    {
                        AcadWindow.ShowWindow(thisWnd, (int)HostMgd.Windows.ShowWindowCommandsEnum.SW_SHOW);
                    }
                    else
                    {
                        AcadWindow.ShowWindow(thisWnd, (int)HostMgd.Windows.ShowWindowCommandsEnum.SW_HIDE);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the state for this window as specified
        /// </summary>
        public virtual WindowAvalonia.State WindowState
        {
            get { return WindowAvalonia.State.Normal; }
            set
            {
                unsafe
                {
                    CWnd* thisWnd = this.GetWnd();

                    // Any value other than Maximized or Minimized, including Normal or an
                    // undefined number cast to State, restores the window with the normal show
                    // command.
                    switch (value)
                    {
                        case WindowAvalonia.State.Maximized:
                            AcadWindow.ShowWindow(thisWnd, (int)HostMgd.Windows.ShowWindowCommandsEnum.SW_MAXIMIZE);
                            break;
                        case WindowAvalonia.State.Minimized:
                            AcadWindow.ShowWindow(thisWnd, (int)HostMgd.Windows.ShowWindowCommandsEnum.SW_MINIMIZE);
                            break;
                        default:
                            AcadWindow.ShowWindow(thisWnd, (int)HostMgd.Windows.ShowWindowCommandsEnum.SW_SHOWNORMAL);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// These members match the cases in the WindowState setter. A member added without a case
        /// falls into the normal-show branch.
        /// </summary>
        public enum State
        {
            Normal = 0,
            Minimized = 1,
            Maximized = 2
        }
        public virtual System.Windows.Point DeviceIndependentLocation
        {
            get {
                return new System.Windows.Point();
            }
            set
            {
                
            }
        }
        public virtual System.Windows.Size DeviceIndependentSize
        {
            get {
                return new System.Windows.Size();
            }
            set
            {

            }
        }

        public static System.Windows.Vector GetDeviceIndependentScale(IntPtr hWnd)
        {
            return new System.Windows.Vector();
        }

        /// <summary>
        /// Deleting the unmanaged object is done by closing the window.
        /// </summary>
        protected override void DeleteUnmanagedObject()
        {
            this.Close();
        }
    }
}
