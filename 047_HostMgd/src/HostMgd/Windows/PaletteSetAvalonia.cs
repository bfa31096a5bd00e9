/*
 * Wraps a native palette set as a window that holds tabbed palettes and exposes them as a
 * collection addressed by position. A call that touches the native side converts the wrapper's
 * unmanaged pointer through GetImpObj, calls the native method, then uses GC.KeepAlive so the
 * wrapper stays reachable until that call returns. Native notifications enter through the internal
 * Fire methods. These build the matching event arguments and pass them to the protected raise
 * methods, which invoke whatever handlers were attached through the public events. Count is read
 * from the native set on every use.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security;
using Teigha;
using System.Windows;

namespace HostMgd.Windows
{
    /// <summary>
    /// PaletteSet
    /// </summary>
    public partial class PaletteSetAvalonia : WindowAvalonia, ICollection
    {
        /// <summary>
        /// Backing delegates for the six events below; each is null until a handler is attached,
        /// and the raise methods test for that.
        /// </summary>
        private PressCloseButtonEventHandlerAvalonia pressCloseButton;
        private PaletteActivatedEventHandlerAvalonia paletteActivated;
        private PaletteSetDestroyEventHandlerAvalonia paletteSetDestroy;
        private PaletteSetMoveEventHandlerAvalonia paletteSetMoved;
        private PaletteSetSizeEventHandlerAvalonia sizeChanged;
        private PaletteSetStateEventHandlerAvalonia stateChanged;

        /// <summary>
        /// Reinterprets the same unmanaged address the base class exposes as a window pointer, here
        /// typed as the native palette set; callers cast it again to hostUiPaletteSet* before
        /// calling into it.
        /// </summary>
        internal unsafe hostMgUiPaletteSetAvalonia* GetImpObj()
        {
            return (hostMgUiPaletteSetAvalonia*)this.UnmanagedObject.ToPointer();
        }

        public bool Anchored { get { return false; } }
        public bool AutoRollUp   {
            get { return false; }
            set {  }
        }

        public DockSidesAvalonia Dock {
            get { return DockSidesAvalonia.None; }
            set
            {
                unsafe {
                    IntPtr ptr = this.UnmanagedObject; this.GetImpObj();
                }
            }
        }

        public int Opacity
        {
            get { return 0; }
            set {  }
        }

        public bool RolledUp
        {
            get { return false; }
            set {  }
        }

        public PaletteSetStylesAvalonia Style
        {
            get { return 0; }
            set
            {
                unsafe {
                    IntPtr ptr = this.UnmanagedObject; this.GetImpObj();
                }
            }
        }

        public PaletteSetTitleBarLocationAvalonia TitleBarLocation
        {
            get { return PaletteSetTitleBarLocationAvalonia.Left; }
            set {  }
        }

        /// <summary>
        /// Shows / Hides the PaletteSet
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                unsafe {
                    IntPtr ptr = this.UnmanagedObject; hostUiPaletteSet* unsafeSelf = (hostUiPaletteSet*)this.GetImpObj();
                    // With no native object the setter does nothing, while the getter still
                    // reports the base window value.
                    if (unsafeSelf != null)
                    {
                        // The native call takes an integer flag, so true becomes 1 and false
                        // becomes 0.
                        unsafeSelf->visible(value == true ? 1 : 0);
                    }
                    // Keeps the wrapper reachable up to this point, so it cannot be finalized and
                    // its native object released while the native call above is still running.
                    GC.KeepAlive(this);
                }
            }
        }

        public void Activate(int index)
        {
            unsafe {
                IntPtr thisPtr = this.UnmanagedObject; hostUiPaletteSet* unsafeSelf = (hostUiPaletteSet*)this.GetImpObj();
                // The index is passed to the native set as given; it uses the same zero-based
                // positions as the indexer and Count.
                unsafeSelf->activate(index);

                GC.KeepAlive(this);
            }
        }

        public bool EnableTransparency(bool value)
        {
            return false;
        }

        public void RecalculateDockSiteLayout()
        {
            return;
        }

        /// <summary>
        /// Removes a Palette from this PaletteSet
        /// </summary>
        /// <param name="index">Specifies the index to remove.</param>
        public void Remove(int index)
        {
            unsafe {
                IntPtr thisPtr = this.UnmanagedObject; hostUiPaletteSet* unsafeSelf = (hostUiPaletteSet*)this.GetImpObj();
                // Palette wrappers store a position, and wrappers created before this call are not
                // updated by it.
                unsafeSelf->removePal(index);

                GC.KeepAlive(this);
            }
        }

        #region events

        public event PressCloseButtonEventHandlerAvalonia PressCloseButton
        {
            // Synchronized locks on this instance, so adds and removes on any event of this set
            // are serialized with each other. Delegate.Combine with a null field simply yields the
            // new handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.pressCloseButton = (PressCloseButtonEventHandlerAvalonia)System.Delegate.Combine(this.pressCloseButton, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove yields null once the last handler is gone, which the raise
                // method checks for.
                this.pressCloseButton = (PressCloseButtonEventHandlerAvalonia)System.Delegate.Remove(this.pressCloseButton, value);
            }
        }
        [SpecialName]
        protected void raise_PressCloseButton(object value0, System.EventArgs value1)
        {
            PressCloseButtonEventHandlerAvalonia pressCloseButton;
            // Copying to a local first means a remove on another thread between the null test and
            // the call cannot make the call hit null; the same pattern is used in every raise
            // method below.
            pressCloseButton = this.pressCloseButton;
            if (pressCloseButton != null)
            {
                pressCloseButton(value0, value1);
            }
        }
        public event PaletteActivatedEventHandlerAvalonia PaletteActivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.paletteActivated = (PaletteActivatedEventHandlerAvalonia)System.Delegate.Combine(this.paletteActivated, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.paletteActivated = (PaletteActivatedEventHandlerAvalonia)System.Delegate.Remove(this.paletteActivated, value);
            }
        }
        [SpecialName]
        protected void raise_PaletteActivated(object value0, PaletteActivatedEventArgsAvalonia value1)
        {
            PaletteActivatedEventHandlerAvalonia paletteActivated;
            paletteActivated = this.paletteActivated;
            if (paletteActivated != null)
            {
                paletteActivated(value0, value1);
            }
        }
        public event PaletteSetDestroyEventHandlerAvalonia PaletteSetDestroy
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.paletteSetDestroy = (PaletteSetDestroyEventHandlerAvalonia)System.Delegate.Combine(this.paletteSetDestroy, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.paletteSetDestroy = (PaletteSetDestroyEventHandlerAvalonia)System.Delegate.Remove(this.paletteSetDestroy, value);
            }
        }
        [SpecialName]
        protected void raise_PaletteSetDestroy(object value0, System.EventArgs value1)
        {
            PaletteSetDestroyEventHandlerAvalonia paletteSetDestroy;
            paletteSetDestroy = this.paletteSetDestroy;
            if (paletteSetDestroy != null)
            {
                paletteSetDestroy(value0, value1);
            }
        }
        public event PaletteSetMoveEventHandlerAvalonia PaletteSetMoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.paletteSetMoved = (PaletteSetMoveEventHandlerAvalonia)System.Delegate.Combine(this.paletteSetMoved, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.paletteSetMoved = (PaletteSetMoveEventHandlerAvalonia)System.Delegate.Remove(this.paletteSetMoved, value);
            }
        }
        [SpecialName]
        protected void raise_PaletteSetMoved(object value0, PaletteSetMoveEventArgsAvalonia value1)
        {
            PaletteSetMoveEventHandlerAvalonia paletteSetMoved;
            paletteSetMoved = this.paletteSetMoved;
            if (paletteSetMoved != null)
            {
                paletteSetMoved(value0, value1);
            }
        }
        public event PaletteSetSizeEventHandlerAvalonia SizeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.sizeChanged = (PaletteSetSizeEventHandlerAvalonia)System.Delegate.Combine(this.sizeChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.sizeChanged = (PaletteSetSizeEventHandlerAvalonia)System.Delegate.Remove(this.sizeChanged, value);
            }
        }
        [SpecialName]
        protected void raise_SizeChanged(object value0, PaletteSetSizeEventArgsAvalonia value1)
        {
            PaletteSetSizeEventHandlerAvalonia sizeChanged;
            sizeChanged = this.sizeChanged;
            if (sizeChanged != null)
            {
                sizeChanged(value0, value1);
            }
        }
        public event PaletteSetStateEventHandlerAvalonia StateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.stateChanged = (PaletteSetStateEventHandlerAvalonia)System.Delegate.Combine(this.stateChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.stateChanged = (PaletteSetStateEventHandlerAvalonia)System.Delegate.Remove(this.stateChanged, value);
            }
        }
        [SpecialName]
        protected void raise_StateChanged(object value0, PaletteSetStateEventArgsAvalonia value1)
        {
            PaletteSetStateEventHandlerAvalonia stateChanged;
            stateChanged = this.stateChanged;
            if (stateChanged != null)
            {
                stateChanged(value0, value1);
            }
        }

        /// <summary>
        /// Builds wrappers only for non-null pointers, so a switch with no previous tab or no new
        /// tab reports null on that side. Each wrapper finds its position through the native set.
        /// </summary>
        internal unsafe void FirePaletteActivated(hostUiPalette* pActivated, hostUiPalette* pDeactivated)
        {
            PaletteAvalonia palette;
            if (pDeactivated != null)
                palette = new PaletteAvalonia(this, pDeactivated);
            else
                palette = null;

            PaletteAvalonia value;
            if (pActivated != null)
                value = new PaletteAvalonia(this, pActivated);
            else
                value = null;

            // The argument order is activated first, then deactivated: value comes from pActivated
            // and palette from pDeactivated.
            PaletteActivatedEventArgsAvalonia args = new PaletteActivatedEventArgsAvalonia(value, palette);

            this.raise_PaletteActivated(this, args);
        }

        internal void FirePressCloseButton()
        {
            // A new EventArgs is created for each call; handlers receive no data beyond the
            // sender.
            EventArgs args = new EventArgs();
            this.raise_PressCloseButton(this, args);
        }

        internal void FireSizeChange(int cx, int cy)
        {
            // not handled
        }

        internal void FireDestroy()
        {
            EventArgs args = new EventArgs();

            this.raise_PaletteSetDestroy(this, args);
        }

        internal void FireMoved(int x, int y)
        {
            // Coordinates pass through unchanged, so FireMoved(120, 40) gives handlers X = 120 and
            // Y = 40.
            PaletteSetMoveEventArgsAvalonia args = new PaletteSetMoveEventArgsAvalonia(x, y);

            this.raise_PaletteSetMoved(this, args);
        }

        internal void FireStateChange(StateEventIndexAvalonia value)
        {
            // The state value from the native side is wrapped as NewState without any check.
            PaletteSetStateEventArgsAvalonia args = new PaletteSetStateEventArgsAvalonia(value);

            this.raise_StateChanged(this, args);
        }

        #endregion

        #region ICollection Support

        /// <summary>
        /// Each call returns a new enumerator positioned before the first palette.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return new PaletteEnumeratorAvalonia(this);
        }

        public PaletteAvalonia this[int index]
        {
            get
            {
                // The bound comes from the live native count. With three palettes, indexes 0 to 2
                // return wrappers, while 3 or -1 return null instead of throwing.
                if (index >= 0 && index < this.Count)
                {
                    // A new wrapper is made on each access, so two reads of the same index give
                    // distinct objects with the same set and position.
                    return new PaletteAvalonia(this, index);
                }
                return null;
            }
        }

        public virtual int Count
        {
            get
            {
                unsafe {
                    // The count is stored in a local before KeepAlive, so the wrapper stays
                    // reachable through the native call that produces the value.
                    IntPtr thisPtr = this.UnmanagedObject; int count = ((hostUiPaletteSet*)this.GetImpObj())->countPals();
                    GC.KeepAlive(this);

                    return count;
                }
            }
        }

        public object SyncRoot
        {
            get
            {
                return null;
            }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public void CopyTo(PaletteAvalonia[] array, int index)
        {
        }

        /// <summary>
        /// Fills the target from the start slot through the enumerator and stops quietly when the
        /// array runs out instead of throwing. Example: four palettes, an array of length 3 and
        /// index 1 put palettes 0 and 1 into slots 1 and 2, then the loop breaks.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            if (Count == 0)
                array = new PaletteAvalonia[0];
            else
            {

                // A negative start slot is clamped to 0 instead of being rejected.
                if (index < 0)
                    index = 0;

                // i starts at -1 so the increment at the top of the loop makes the first target
                // slot exactly index.
                int i = -1;
                IEnumerator en = this.GetEnumerator();
                while (en.MoveNext())
                {
                    ++i;
                    if (index + i >= array.Length)
                        break;
                    // Array.SetValue throws if the array's element type cannot hold a
                    // PaletteAvalonia.
                    array.SetValue((PaletteAvalonia)en.Current, index + i);
                }
            }
        }

        #endregion

        public void InitializeFloatingPosition(Rect value)
        {
        }

        public Size PaletteSize
        {
            get
            {
                return new Size();
            }
        }
    }
}
