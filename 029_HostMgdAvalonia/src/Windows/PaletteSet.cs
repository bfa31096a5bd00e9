/*
 * Window subclass that fronts a host-native palette set. Each public constructor creates the
 * native set, and the internal constructor passes it to the Window base constructor and stores it
 * for every other member. Palettes are added from Avalonia windows by native handle, and can be
 * indexed, removed, activated, counted and enumerated, each result wrapped in a fresh Palette.
 * Native events are exposed through adapter lambdas that convert argument types, with a list that
 * pairs each caller handler to its lambda so remove can detach the right one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Avalonia.Controls;

namespace HostMgdAvalonia.Windows
{
    public class PaletteSet : Window, ICollection, IEnumerable
    {
        /// <summary>
        /// The native set every member forwards to; IsClosed treats a null value as closed, and
        /// PaletteEnumerator reads this field directly.
        /// </summary>
        internal HostMgd.Windows.PaletteSetAvalonia _paletteSetNative;

        internal bool IsClosed
        {
            // True when there is no native set or the base window reports closed; guarded members
            // then return null or zero, or do nothing.
            get { return _paletteSetNative == null || IsClosed(); } 
        }

        #region Constructors

        private static HostMgd.Windows.PaletteSetAvalonia CreatePaletteSetNative(string name, string cmd, Guid toolID,
                                                                      out HostMgd.Windows.PaletteSetAvalonia paletteSetNative)
        {
            // The helpers return the new native set and also expose it through out; the
            // constructors below discard the out value and chain on the return value.
            paletteSetNative = new HostMgd.Windows.PaletteSetAvalonia(name, cmd, toolID);
            return paletteSetNative;
        }

        private static HostMgd.Windows.PaletteSetAvalonia CreatePaletteSetNative(string name, Guid toolID,
                                                                      out HostMgd.Windows.PaletteSetAvalonia paletteSetNative)
        {
            paletteSetNative = new HostMgd.Windows.PaletteSetAvalonia(name, toolID);
            return paletteSetNative;
        }

        private static HostMgd.Windows.PaletteSetAvalonia CreatePaletteSetNative(string name,
                                                                      out HostMgd.Windows.PaletteSetAvalonia paletteSetNative)
        {
            paletteSetNative = new HostMgd.Windows.PaletteSetAvalonia(name);
            return paletteSetNative;
        }

        public PaletteSet(string name, string cmd, Guid toolID) : this(CreatePaletteSetNative(name, cmd, toolID, out _)) { }

        public PaletteSet(string name, Guid toolID) : this(CreatePaletteSetNative(name, toolID, out _)) { }

        public PaletteSet(string name) : this(CreatePaletteSetNative(name, out _)) { }

        /// <summary>
        /// Every public constructor ends here, so the base window and the field share one native
        /// instance.
        /// </summary>
        internal PaletteSet(HostMgd.Windows.PaletteSetAvalonia paletteSetNative)
            : base(paletteSetNative)
        {
            _paletteSetNative = paletteSetNative;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Marked unsafe because the platform handle is converted with ToPointer.
        /// </summary>
        public unsafe Palette Add(string name, Avalonia.Controls.Window control)
        {
            if (IsClosed)
                return null;

            // The window is shown, then its platform handle is passed as a raw pointer to the
            // native set, which returns the native palette wrapped here.
            control.Show();
            return new Palette(_paletteSetNative.AddPaletteAvalonia(name, control.TryGetPlatformHandle().Handle.ToPointer()));
        }

        #endregion

        #region Properties

        public bool Visible
        {
            // Unlike the guarded members, these pass-through properties read and write the native
            // set with no closed check.
            get => _paletteSetNative.Visible; 
            set => _paletteSetNative.Visible = value; 
        }

        public Palette this[int index]
        {
            get
            {
                if (IsClosed)
                    return null;

                // The index goes to the native set unchanged; a null native palette becomes a null
                // result rather than a wrapper.
                var paletteNative =
                    _paletteSetNative[index];

                if (paletteNative != null)
                    return new Palette(paletteNative);

                return null;
            }
        }

        public PaletteSetHostMgdStyles HostMgdStyles
        {
            get { return _paletteSetNative.HostMgdStyle; }
            set { _paletteSetNative.HostMgdStyle = value; }
        }

        public string Name
        {
            get { return _paletteSetNative.Name; }
            set { _paletteSetNative.Name = value; }
        }

        public Size MinimumSize
        {
            get { return _paletteSetNative.MinimumSize; }
            set { _paletteSetNative.MinimumSize = value; }
        }

        public bool KeepFocus
        {
            get { return _paletteSetNative.KeepFocus; }
            set { _paletteSetNative.KeepFocus = value; }
        }

        public DockSides DockEnabled
        {
            get { return _paletteSetNative.DockEnabled; }
            set { _paletteSetNative.DockEnabled = value; }
        }

        //
        // Summary:
        //     Remove the palette at specified index
        //
        // Parameters:
        //   index:
        //     Index of the palette to remove
        public void Remove(int index)
        {
            if (IsClosed)
                return;

            _paletteSetNative.Remove(index);
        }

        //
        // Summary:
        //     Activate the palette at the specified index
        //
        // Parameters:
        //   index:
        //     Index of the palette in the PaletteSet to activate
        public void Activate(int index)
        {
            if (IsClosed)
                return;

            _paletteSetNative.Activate(index);
        }

        #endregion

        #region Events

        /// <summary>
        /// Each handler added with the native handler made for it, so removing the handler takes
        /// that same native handler off.
        /// </summary>
        private readonly List<KeyValuePair<Delegate, Delegate>> _nativeHandlers = new List<KeyValuePair<Delegate, Delegate>>();

        /// <summary>
        /// Records the pair and hands the native handler back, so the add accessor can subscribe it
        /// in one expression.
        /// </summary>
        private T AddNativeHandler<T>(Delegate value, T nativeHandler) where T : Delegate
        {
            _nativeHandlers.Add(new KeyValuePair<Delegate, Delegate>(value, nativeHandler));
            return nativeHandler;
        }

        /// <summary>
        /// Takes off the list the native handler last made for an equal handler, as the native
        /// event removes the last equal one; null when there is none.
        /// </summary>
        private T RemoveNativeHandler<T>(Delegate value) where T : Delegate
        {
            // The h.Value is T test keeps events apart: a caller delegate added to two events has
            // two entries, and only the entry of this event's native type matches. With H added
            // twice to StateChanged, one removal detaches the second lambda and leaves the first.
            int index = _nativeHandlers.FindLastIndex(h => Equals(h.Key, value) && h.Value is T);
            // No entry means the handler was never added here or was already removed; the accessor
            // then passes null to the native remove.
            if (index == -1)
                return null;

            T nativeHandler = (T)_nativeHandlers[index].Value;
            _nativeHandlers.RemoveAt(index);
            return nativeHandler;
        }

        public event PaletteSetStateEventHandler StateChanged
        {
            add
            {
                // Each add wraps the handler in a new lambda that converts the native arguments on
                // every raise; remove takes the lambda made for the handler. A null handler is
                // tolerated.
                _paletteSetNative.StateChanged += AddNativeHandler<HostMgd.Windows.PaletteSetStateEventHandlerAvalonia>(value,
                    (sender, args) => {
                        // The native new-state value goes into the public event data unchanged.
                        value?.Invoke(sender, new PaletteSetStateEventArgs(args.NewState));
                    });
            }

            remove
            {
                _paletteSetNative.StateChanged -= RemoveNativeHandler<HostMgd.Windows.PaletteSetStateEventHandlerAvalonia>(value);
            }
        }

        public event PaletteSetSizeEventHandler SizeChanged
        {
            add
            {
                _paletteSetNative.SizeChanged += AddNativeHandler<HostMgd.Windows.PaletteSetSizeEventHandlerAvalonia>(value,
                    (sender, args) => {
                        // Argument order follows the internal constructor: device-independent
                        // height, then pixel height, then pixel width.
                        value?.Invoke(sender, new PaletteSetSizeEventArgs(args.DeviceIndependentHeight, args.Height, args.Width));
                    });
            }

            remove
            {
                _paletteSetNative.SizeChanged -= RemoveNativeHandler<HostMgd.Windows.PaletteSetSizeEventHandlerAvalonia>(value);
            }
        }

        public event PaletteSetMoveEventHandler PaletteSetMoved
        {
            add
            {
                _paletteSetNative.PaletteSetMoved += AddNativeHandler<HostMgd.Windows.PaletteSetMoveEventHandlerAvalonia>(value,
                    (sender, args) => {
                        value?.Invoke(sender, new PaletteSetMoveEventArgs(args.X, args.Y));
                    });
            }

            remove
            {
                _paletteSetNative.PaletteSetMoved -= RemoveNativeHandler<HostMgd.Windows.PaletteSetMoveEventHandlerAvalonia>(value);
            }
        }

        //
        // Summary:
        //     Event raised when the Palette Set is about to be destroyed
        public event PaletteSetDestroyEventHandler PaletteSetDestroy
        {
            add
            {
                _paletteSetNative.PaletteSetDestroy += AddNativeHandler<HostMgd.Windows.PaletteSetDestroyEventHandlerAvalonia>(value,
                    (sender, args) => {
                        // The native arguments are dropped; handlers receive a fresh empty
                        // EventArgs.
                        value?.Invoke(sender, new EventArgs());
                    });
            }

            remove
            {
                _paletteSetNative.PaletteSetDestroy -= RemoveNativeHandler<HostMgd.Windows.PaletteSetDestroyEventHandlerAvalonia>(value);
            }
        }

        //
        // Summary:
        //     Event raised when one of the palettes in the PaletteSet has changed
        //     their activated state
        public event PaletteActivatedEventHandler PaletteActivated
        {
            add
            {
                _paletteSetNative.PaletteActivated += AddNativeHandler<HostMgd.Windows.PaletteActivatedEventHandlerAvalonia>(value,
                    ( sender, args ) => {
                        // The native activated and deactivated palettes are passed on and only
                        // wrapped when the handler reads them.
                        value?.Invoke(sender, new PaletteActivatedEventArgs(args.Activated, args.Deactivated));
                    });
            }

            remove
            {
                _paletteSetNative.PaletteActivated -= RemoveNativeHandler<HostMgd.Windows.PaletteActivatedEventHandlerAvalonia>(value);
            }
        }

        //
        // Summary:
        //     Event raised when the Palette Set close button is pressed
        public event PressCloseButtonEventHandler PressCloseButton
        {
            add
            {
                // Same pattern as PaletteSetDestroy: the handler sees a new EventArgs, not the
                // native arguments.
                _paletteSetNative.PressCloseButton += AddNativeHandler<HostMgd.Windows.PressCloseButtonEventHandlerAvalonia>(value, ( sender, args ) => {
                    value?.Invoke(sender, new EventArgs());
                });
            }

            remove
            {
                _paletteSetNative.PressCloseButton -= RemoveNativeHandler<HostMgd.Windows.PressCloseButtonEventHandlerAvalonia>(value);
            }
        }

        #endregion

        #region ICollection Interface
        public void CopyTo(Palette[] array, int index)
        {
            if (IsClosed)
                return;

            // The typed overload only adds the closed check and defers to the Array version.
            CopyTo((Array)array, index);
        }

        public void CopyTo(Array array, int index)
        {
            if (IsClosed || array == null)
                return;

            // A negative start index is clamped to 0 instead of throwing.
            if (index < 0)
                index = 0;

            int i = index;
            foreach (HostMgd.Windows.PaletteAvalonia paletteNative in _paletteSetNative)
            {
                // Copying stops silently when the array is full: three palettes copied into a
                // length-4 array at index 2 fill slots 2 and 3, and the third palette is dropped.
                if (i >= array.Length)
                    return;

                array.SetValue(new Palette(paletteNative), i++);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // The enumerator checks only for a missing native set, not for the base window being
            // closed.
            return new PaletteEnumerator(this);
        }

        /// <summary>
        /// Total number of palettes in PaletteSet
        /// </summary>
        public int Count
        {
            get 
            {
                // A closed set reports 0 palettes.
                if (IsClosed)
                    return 0;

                return _paletteSetNative.Count;
            }
        }

        /// <summary>
        /// Synchronization behaviour is whatever the native set provides.
        /// </summary>
        public bool IsSynchronized => _paletteSetNative.IsSynchronized;

        public object SyncRoot => _paletteSetNative.SyncRoot;
        #endregion

        public bool Anchored => _paletteSetNative.Anchored;

        public bool EnableTransparency(bool value)
        {
            return _paletteSetNative.EnableTransparency(value);
        }

        public void RecalculateDockSiteLayout()
        {
            _paletteSetNative.RecalculateDockSiteLayout();
        }

        public bool AutoRollUp
        {
            get { return _paletteSetNative.AutoRollUp; }
            set { _paletteSetNative.AutoRollUp = value; }
        }

        public PaletteSetTitleBarLocation TitleBarLocation
        {
            get { return _paletteSetNative.TitleBarLocation; }
            set { _paletteSetNative.TitleBarLocation = value; }
        }

        public PaletteSetStyles Style
        {
            get { return _paletteSetNative.Style; }
            set { _paletteSetNative.Style = value; }
        }

        public DockSides Dock
        {
            get { return _paletteSetNative.Dock; }
            set { _paletteSetNative.Dock = value; }
        }

        public bool RolledUp
        {
            get { return _paletteSetNative.RolledUp; }
            set { _paletteSetNative.RolledUp = value; }
        }

        public int Opacity
        {
            // An integer passed through as is; its range is left to the native set.
            get { return _paletteSetNative.Opacity; }
            set { _paletteSetNative.Opacity = value; }
        }

        /// <summary>
        /// Reads the native set's Size directly, apart from the inherited Size, which goes through
        /// the window wrapper.
        /// </summary>
        public Size PaletteSize => _paletteSetNative.Size;
        
    }
}
