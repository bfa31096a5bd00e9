/*
 * Wraps a native palette set as a WPF Window and as an ICollection of Palette objects. Members
 * that touch the native side take the pointer from GetImpObj, pass it to a Module1 function, and
 * then call GC.KeepAlive so the wrapper stays reachable until that call returns. The internal Fire
 * methods build event arguments and raise the matching events, whose handlers live in private
 * delegate fields. Palettes are not stored: the indexer, the enumerator and CopyTo make a new
 * Palette from the set and an index on each access, reading Count from the native side each time.
 * Many other members only log the call and return a fixed value.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Teigha;
using System.Windows;
using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    /// <summary>
    /// The PaletteSet class represents a collection of 
    /// palettes.  It is also a managed wrapper for the 
    /// underlying native palette set.
    /// </summary>

    public partial class PaletteSet : Window, ICollection 
    {
        #region PRIVATE MEMBER VARIABLES
        /// <summary>
        /// Reinterprets the UnmanagedObject handle as the native set pointer; a zero handle gives a
        /// null pointer, which Visible checks before it calls native code.
        /// </summary>
        unsafe internal hostMgUiPaletteSet* GetImpObj()
        {
            return (hostMgUiPaletteSet*)this.UnmanagedObject.ToPointer();
        }

        /// <summary>
        /// Logs the call and returns false; the anchored state is never read from the native set.
        /// </summary>
        public bool Anchored
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                 return false;
            }
        }

        /// <summary>
        /// The getter returns false and the setter discards its value, so setting true and then
        /// reading still yields false.
        /// </summary>
        public bool AutoRollUp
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
        
        unsafe public DockSides Dock
        {
            set
            {
                GetImpObj();
            }
        }

        /// <summary>
        /// Opacity behaves the same way: it reads back as 0 whatever was assigned.
        /// </summary>
        public int Opacity
        {
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }

            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return 0;
            }
        }
        /// <summary>
        /// RolledUp reads back as false whatever was assigned.
        /// </summary>
        public bool RolledUp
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

        unsafe public PaletteSetStyles Style
        {
            set
            {
                GetImpObj();
            }
        }

        /// <summary>
        /// TitleBarLocation reads back as Left whatever was assigned.
        /// </summary>
        public PaletteSetTitleBarLocation TitleBarLocation
        {
            set
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }

            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return PaletteSetTitleBarLocation.Left;
            }
        }
       
        /// <summary>
        /// m_visible is updated first, so the getter reflects the last assignment even when no
        /// native set is attached and nothing is shown.
        /// </summary>
        unsafe override public bool Visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
                // A null pointer means no native set is attached, and skipping the call keeps null
                // from being passed to native code.
                if (this.GetImpObj() != null)
                {
                    // The bool is passed as an int: 1 for true, 0 for false.
                    Module1.bin((hostUiPaletteSet*)this.GetImpObj(), value ? 1 : 0);
                    // Keeps this wrapper reachable until the native call that uses its raw pointer
                    // has returned.
                    GC.KeepAlive(this);
                }
            }
        }
        #endregion
   
        #region PUBLIC INTERFACE
        /// <summary>
        /// The index goes to the native side without a range check against Count.
        /// </summary>
        unsafe public void Activate(int index)
        {
            Module1.bim((hostUiPaletteSet*)this.GetImpObj(), index);
            GC.KeepAlive(this);
        }

        public bool EnableTransparency(bool value)
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        public void RecalculateDockSiteLayout()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Follows the same pattern as Activate: the index is passed through unchecked, and the
        /// wrapper is kept alive past the call.
        /// </summary>
        unsafe public void Remove(int index)
        {
            Module1.bil((hostUiPaletteSet*)this.GetImpObj(), index);
            GC.KeepAlive(this);
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Load and Save accept subscriptions only to log them; the handlers are not stored and are
        /// never raised.
        /// </summary>
        public event PalettePersistEventHandler Load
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
        /// Null until the first subscription; add and remove replace it with a new delegate, since
        /// delegates are immutable.
        /// </summary>
        PressCloseButtonEventHandler PressCloseButton_Delegate;
        public event PressCloseButtonEventHandler PressCloseButton
        {
            add
            {
                // Combine with a null field returns value itself, and Remove returns null once the
                // last handler is gone.
                PressCloseButton_Delegate = (PressCloseButtonEventHandler)Delegate.Combine(PressCloseButton_Delegate, value);
            }
            remove
            {
                PressCloseButton_Delegate = (PressCloseButtonEventHandler)Delegate.Remove(PressCloseButton_Delegate, value);
            }
        }

        /// <summary>
        /// Copies the field to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a call through null.
        /// </summary>
        protected void raise_PressCloseButton(object value0, EventArgs value1)
        {
            PressCloseButtonEventHandler handler = PressCloseButton_Delegate;
            if (handler != null) handler(value0, value1);
        }

        /// <summary>
        /// Built the same way as the close-button event: a private delegate field with Combine and
        /// Remove accessors.
        /// </summary>
        PaletteActivatedEventHandler PaletteActivated_Delegate;
        public event PaletteActivatedEventHandler PaletteActivated
        {
            add
            {
                PaletteActivated_Delegate = (PaletteActivatedEventHandler)Delegate.Combine(PaletteActivated_Delegate, value);
            }
            remove
            {
                PaletteActivated_Delegate = (PaletteActivatedEventHandler)Delegate.Remove(PaletteActivated_Delegate, value);
            }
        }

        /// <summary>
        /// Uses the same copy-then-check pattern as raise_PressCloseButton; FirePaletteActivated
        /// passes this as the sender.
        /// </summary>
        protected void raise_PaletteActivated(object value0, PaletteActivatedEventArgs value1)
        {
            PaletteActivatedEventHandler handler = PaletteActivated_Delegate;
            if (handler != null) handler(value0, value1);
        }
        
        /// <summary>
        /// Like Load, this event only logs add and remove, and handlers never run.
        /// </summary>
        public event PaletteAddContextMenuEventHandler PaletteAddContextMenu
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
        /// Raised only through FireDestroy, which sends this with empty EventArgs.
        /// </summary>
        PaletteSetDestroyEventHandler PaletteSetDestroy_Delegate;
        public event PaletteSetDestroyEventHandler PaletteSetDestroy
        {
            add
            {
                PaletteSetDestroy_Delegate = (PaletteSetDestroyEventHandler)Delegate.Combine(PaletteSetDestroy_Delegate, value);
            }
            remove
            {
                PaletteSetDestroy_Delegate = (PaletteSetDestroyEventHandler)Delegate.Remove(PaletteSetDestroy_Delegate, value);
            }
        }
        protected void raise_PaletteSetDestroy(object value0, EventArgs value1)
        {
            PaletteSetDestroyEventHandler handler = PaletteSetDestroy_Delegate;
            if (handler != null) handler(value0, value1);
        }

        /// <summary>
        /// Raised only through FireMoved with the coordinates it is given.
        /// </summary>
        PaletteSetMoveEventHandler PaletteSetMoved_Delegate;
        public event PaletteSetMoveEventHandler PaletteSetMoved
        {
            add
            {
                PaletteSetMoved_Delegate = (PaletteSetMoveEventHandler)Delegate.Combine(PaletteSetMoved_Delegate, value);
            }
            remove
            {
                    PaletteSetMoved_Delegate = (PaletteSetMoveEventHandler)Delegate.Remove(PaletteSetMoved_Delegate, value);
            }
        }

        protected void raise_PaletteSetMoved(object value0, PaletteSetMoveEventArgs value1)
        {
            PaletteSetMoveEventHandler handler = PaletteSetMoved_Delegate;
            if (handler != null) handler(value0, value1);
        }

        public event PalettePersistEventHandler Save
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
        /// Raised only through FireSizeChange.
        /// </summary>
        PaletteSetSizeEventHandler SizeChanged_Delegate;
        public event PaletteSetSizeEventHandler SizeChanged
        {
            add
            {
                SizeChanged_Delegate = (PaletteSetSizeEventHandler)Delegate.Combine(SizeChanged_Delegate, value);
            }
            remove
            {
                SizeChanged_Delegate = (PaletteSetSizeEventHandler)Delegate.Remove(SizeChanged_Delegate, value);
            }
        }

        protected void raise_SizeChanged(object value0, PaletteSetSizeEventArgs value1)
        {
            PaletteSetSizeEventHandler handler = SizeChanged_Delegate;
            if (handler != null) handler(value0, value1);
        }

        /// <summary>
        /// Raised only through FireStateChange.
        /// </summary>
        PaletteSetStateEventHandler StateChanged_Delegate;
        public event PaletteSetStateEventHandler StateChanged
        {
            add
            {
                StateChanged_Delegate = (PaletteSetStateEventHandler)Delegate.Combine(StateChanged_Delegate, value);
            }
            remove
            {
                StateChanged_Delegate = (PaletteSetStateEventHandler)Delegate.Remove(StateChanged_Delegate, value);
            }
        }

        protected void raise_StateChanged(object value0, PaletteSetStateEventArgs value1)
        {
            PaletteSetStateEventHandler handler = StateChanged_Delegate;
            if (handler != null) handler(value0, value1);
        }
        
        /// <summary>
        /// Turns the two native palette pointers into Palette wrappers; a null pointer becomes a
        /// null palette in the arguments, as when no palette was active before.
        /// </summary>
        unsafe internal void FirePaletteActivated(hostUiPalette* pActivated, 
            hostUiPalette* pDeactivated)
        {
            new Palette(this, pActivated);

            Palette deactivated = (pDeactivated == null) ? null : 
                new Palette(this, pDeactivated); 
            
            // The activated palette goes first and the deactivated one second, each resolved to an
            // index within this set.
            PaletteActivatedEventArgs e = new 
            PaletteActivatedEventArgs(((pActivated == null) ? null : 
                new Palette(this, pActivated)), deactivated);
            this.raise_PaletteActivated(this, e);
        }

        internal void FirePressCloseButton()
        {
            EventArgs e = new EventArgs();
            this.raise_PressCloseButton(this, e);
        }

        /// <summary>
        /// cx and cy are forwarded unchanged as the new size.
        /// </summary>
        internal void FireSizeChange(int cx, int cy)
        {
            PaletteSetSizeEventArgs e = new PaletteSetSizeEventArgs(0.0, cx, cy);
            this.raise_SizeChanged(this, e);
        }

        internal void FireDestroy()
        {
            EventArgs e = new EventArgs();
            this.raise_PaletteSetDestroy(this, e);
        }

        /// <summary>
        /// x and y are forwarded unchanged into the move arguments.
        /// </summary>
        internal void FireMoved(int x, int y)
        {
            PaletteSetMoveEventArgs e = new PaletteSetMoveEventArgs(x, y);
            this.raise_PaletteSetMoved(this, e);
        }

        /// <summary>
        /// The state index is wrapped and raised as StateChanged with this as the sender.
        /// </summary>
        internal void FireStateChange(StateEventIndex value)
        {
            PaletteSetStateEventArgs e = new PaletteSetStateEventArgs(value);
            this.raise_StateChanged(this, e);
        }
        #endregion


        #region ICollection Members

        /// <summary>
        /// Returns an enumerator over the palette set
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            // The enumerator starts before the first palette, so MoveNext must be called before
            // Current.
            PaletteEnumerator it = new PaletteEnumerator(this);
            it.Reset();
            return it;
        }

        /// <summary>
        /// Returns the palette at the specified index
        /// </summary>
        public Palette this[int index]
        {
            get
            {
                // Out-of-range indexes give null instead of throwing: with Count 3, both index 3
                // and index -1 return null. Each read builds a new Palette, so two reads of the
                // same index are different objects.
                return (index < 0 || index >= this.Count) ? null : new Palette(this, index);
            }
        }


        unsafe public virtual int Count
        {
            get
            {
                // Count is asked of the native set on every read, so it follows palettes added or
                // removed with no cached copy.
                int ret = Module1.bik((hostUiPaletteSet*)this.GetImpObj());
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// <summary>
        /// SyncRoot and IsSynchronized both log the call, and they return null and false.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        /// <summary>
        /// This typed overload only logs and copies nothing; the explicit ICollection.CopyTo below
        /// is the one that fills an array.
        /// </summary>
        public void CopyTo(Palette[] array, int index)
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
        #endregion

        #region ICollection Members

        /// <summary>
        /// A negative index is clamped to 0. Copying starts at slot `index` and stops after the
        /// last palette or at the end of the array. Example: Count 5, index 2 fills
        /// array[2..6].
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            // An empty set or a null array copies nothing and returns without an exception.
            if (Count != 0 && array != null)
            {
                index = (index >= 0) ? index : 0;

                IEnumerator Entity = GetEnumerator();
                // i counts palettes seen so far and starts at -1, so the first palette lands at
                // array[index + 0].
                int i = -1;
                while (Entity.MoveNext())
                {
                    i++;
                    // Stops at the array length, so a short array is never overrun.
                    if (index + i >= array.Length)
                        break;
                    // SetValue rejects an array whose element type cannot hold a Palette.
                    array.SetValue((Palette)Entity.Current, index + i);
                }
            }
        }

        #endregion
        /// <summary>
        /// Logs the call, and the rectangle is not used.
        /// </summary>
        public void InitializeFloatingPosition(System.Windows.Rect value)
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Logs the call and returns an empty Size with zero width and height.
        /// </summary>
        public System.Windows.Size PaletteSize
        {
            get
            { 
                Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return new Size();
            }
        }
    }

    /// <summary>
    /// This is a managed wrapper class around the Palette class.
    /// </summary>
    [Wrapper("hostUiPalette")]
    public sealed class Palette
    {
        #region PRIVATE MEMBER VARIABLES
        /// <summary>
        /// The palette's position in m_set, or -1 when it was built from a pointer on a set with no
        /// native object.
        /// </summary>
        private int m_index;
        private PaletteSet m_set;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Stores the index as given; the indexer calls this only after checking the index against
        /// Count.
        /// </summary>
        internal Palette(PaletteSet set, int index)
        {
            m_set = set;
            m_index = index;
        }

        unsafe internal Palette(PaletteSet set, hostUiPalette* pPal)
        {
            this.m_set = set;

            // The set pointer is checked for null first, so the native lookup never receives a
            // null set pointer.
            hostUiPaletteSet* pPalSet = (hostUiPaletteSet*)set.GetImpObj();
            if (pPalSet != null)
                m_index = Module1.bij(pPalSet, pPal);
            else
                m_index = -1;

            GC.KeepAlive(this);
        }
        #endregion

        #region PUBLIC INTERFACE

        public PaletteSet PaletteSet
        {
            get
            {
                return m_set;
            }
        }

        #endregion
    }
}
