/*
 * Event argument types for the system-variable UI events: a variable name with or without its
 * value, a wrapped Data object, a view mode or one of its per-aspect mode enums, and search text.
 * Each stores its constructor arguments in private fields and exposes them through read-only
 * properties, except ValueChanged, whose isChanged flag can be written by a handler. They live in
 * a nested EventArgs namespace, which is why each base class is written out as System.EventArgs.
 */
using System.Runtime.CompilerServices;

namespace SystemVariable
{
    namespace EventArgs
    {

        /// <summary>
        /// Reports a new value for a named variable; after invoking its handlers, the raiser can
        /// read isChanged to learn whether any of them set the flag.
        /// </summary>
        public class ValueChanged : System.EventArgs
        {
            private string _name;
            private string _value;
            private bool _changed;

            public ValueChanged(string name, string value)
            {
                _name = name;
                _value = value;
                // Starts false, and stays false unless something assigns isChanged.
                _changed = false;
            }

            public string Name
            {
                get { return _name; }
            }

            public string Value
            {
                get { return _value; }
            }

            public bool isChanged
            {
                get { return _changed; }
                set { _changed = value; }
            }
        }

        /// <summary>
        /// Carries only the variable name, for notices that do not include a value.
        /// </summary>
        public class StatusChanged : System.EventArgs
        {
            private string _name;

            public StatusChanged(string name)
            {
                _name = name;
            }

            public string Name
            {
                get { return _name; }
            }
        }

        /// <summary>
        /// Name and value pair for an approved edit; unlike ValueChanged, it has no flag for
        /// handlers to write back.
        /// </summary>
        public class EditingApproved : System.EventArgs
        {
            private string _name;
            private string _value;

            public EditingApproved(string name, string value)
            {
                _name = name;
                _value = value;
            }

            public string Name
            {
                get { return _name; }
            }

            public string Value
            {
                get { return _value; }
            }
        }

        /// <summary>
        /// Name-only counterpart of EditingApproved; it carries no value.
        /// </summary>
        public class EditingCanceled : System.EventArgs
        {
            private string _name;

            public EditingCanceled(string name)
            {
                _name = name;
            }

            public string Name
            {
                get { return _name; }
            }
        }

        /// <summary>
        /// Shares its name with the enclosing top-level namespace and wraps one Data instance
        /// passed to the constructor.
        /// </summary>
        public class SystemVariable : System.EventArgs
        {
            private Data _sv;

            public SystemVariable(Data sysvar)
            {
                _sv = sysvar;
            }

            public Data Data
            {
                get
                {
                    return _sv;
                }
            }
        }

        /// <summary>
        /// Carries a whole ViewMode; each class below carries the Modes enum of a single view
        /// aspect instead.
        /// </summary>
        public class ViewModeChanged : System.EventArgs
        {
            private ViewMode mode;

            public ViewModeChanged(ViewMode mode)
            {
                this.mode = mode;
            }

            public ViewMode ViewMode
            {
                get
                {
                    return this.mode;
                }
            }
        }

        public class PinViewModeChanged : System.EventArgs
        {
            private ViewModePin.Modes mode;

            public PinViewModeChanged(ViewModePin.Modes mode)
            {
                this.mode = mode;
            }

            public ViewModePin.Modes PinViewMode
            {
                get
                {
                    return this.mode;
                }
            }
        }

        public class HideViewModeChanged : System.EventArgs
        {
            private ViewModeHide.Modes mode;

            public HideViewModeChanged(ViewModeHide.Modes mode)
            {
                this.mode = mode;
            }

            public ViewModeHide.Modes HideViewMode
            {
                get
                {
                    return this.mode;
                }
            }
        }

        /// <summary>
        /// The property is named FollowViewMode, while the enum it returns belongs to
        /// ViewModeTrack.
        /// </summary>
        public class FollowViewModeChanged : System.EventArgs
        {
            private ViewModeTrack.Modes mode;

            public FollowViewModeChanged(ViewModeTrack.Modes mode)
            {
                this.mode = mode;
            }

            public ViewModeTrack.Modes FollowViewMode
            {
                get
                {
                    return this.mode;
                }
            }
        }

        public class ReadOnlyViewModeChanged : System.EventArgs
        {
            private ViewModeReadOnly.Modes mode;

            public ReadOnlyViewModeChanged(ViewModeReadOnly.Modes mode)
            {
                this.mode = mode;
            }

            public ViewModeReadOnly.Modes ReadOnlyViewMode
            {
                get
                {
                    return this.mode;
                }
            }
        }

        public class SortViewModeChanged : System.EventArgs
        {
            private ViewModeSort.Modes mode;

            public SortViewModeChanged(ViewModeSort.Modes mode)
            {
                this.mode = mode;
            }

            public ViewModeSort.Modes SortViewMode
            {
                get
                {
                    return this.mode;
                }
            }
        }

        /// <summary>
        /// Carries the search text exactly as passed, null included.
        /// </summary>
        public class SearchChanged : System.EventArgs
        {
            string text;

            public SearchChanged(string text)
            {
                this.text = text;
            }

            public string Text
            {
                get
                {
                    return this.text;
                }
            }
        }

    }
}
