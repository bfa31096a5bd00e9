/*
 * Holds display filter and sort settings as six small wrapper classes, each carrying one enum
 * value, and gathers them in ViewMode. ToggleValue on every wrapper steps to the next enum member
 * and wraps back to the first, so one control can cycle a setting. ViewMode can be built with one
 * setting changed from its defaults, copied value by value into separate wrappers, and compared
 * field by field.
 */
using System;
using System.Windows.Forms;
using SysVarMngr;
using HostMgd.EditorInput;
using HostMgd.ApplicationServices;

namespace SystemVariable {
    public class ViewModePin {
        public enum Modes { None,NotPinned,Pinned }
        public Modes Value;
        public ViewModePin() {
            Value=Modes.None;
        }
        /// <summary>
        /// Cycles None, NotPinned, Pinned, then back to None. The arithmetic relies on members
        /// keeping their declaration order, as in every wrapper below.
        /// </summary>
        public void ToggleValue() {
            if(Value == Modes.Pinned) Value=Modes.None;
            else Value=(Modes)(Value+1);
        }
    }

    public class ViewModeHide {
        public enum Modes { None,NotHidden,Hidden };
        public Modes Value;
        public ViewModeHide() {
            Value=Modes.None;
        }
        public void ToggleValue() {
            if(Value == Modes.Hidden) Value=Modes.None;
            else Value=(Modes)(Value+1);
        }
    }

    public class ViewModeTrack {
        public enum Modes { None,NotTracked,Tracked,TrackedActive };
        public Modes Value;
        public ViewModeTrack() {
            Value=Modes.None;
        }
        /// <summary>
        /// Cycles four states: None, NotTracked, Tracked, TrackedActive, then None again.
        /// </summary>
        public void ToggleValue() {
            if(Value == Modes.TrackedActive) Value=Modes.None;
            else Value=(Modes)(Value+1);
        }
    }
    
    public class ViewModeReadOnly {
        public enum Modes { None,NotReadOnly,ReadOnly };
        public Modes Value;
        public ViewModeReadOnly() {
            Value=Modes.None;
        }
        public void ToggleValue() {
            if(Value == Modes.ReadOnly) Value=Modes.None;
            else Value=(Modes)(Value+1);
        }
    }

    public class ViewModeStorage {
        public enum Modes { None,NoStorage,Session,Registry,Drawing };
        public Modes Value;
        public ViewModeStorage() {
            Value=Modes.None;
        }
        /// <summary>
        /// Cycles None, NoStorage, Session, Registry, Drawing and back to None.
        /// </summary>
        public void ToggleValue() {
            if(Value == Modes.Drawing) Value=Modes.None;
            else Value=(Modes)(Value+1);
        }
    }

    public class ViewModeSort {
        public enum Modes {
            AtoZ,ZtoA,
            MostPopular,LeastPopular,
            MostRecent,LeastRecent,
            PinFirst,UnPinFirst,
            TrackedFirst, TrackedActiveFirst, NotTrackedFirst,
            ShownFirst,HiddenFirst,
            NotReadOnlyFirst,ReadOnlyFirst,
            Storage,StorageReverse,StorageRegistry,StorageSession
        };
        public Modes Value;
        public ViewModeSort() {
            Value=Modes.AtoZ;
        }
        /// <summary>
        /// The cycle wraps after StorageReverse, so StorageRegistry and StorageSession are never
        /// reached by toggling and come only from direct assignment.
        /// </summary>
        public void ToggleValue() {
            if(Value == Modes.StorageReverse) Value=Modes.AtoZ;
            else Value=(Modes)(Value+1);
        }
    }

    public class ViewMode {
        #region fields
        public ViewModePin Pin;
        public ViewModeHide Hide;
        public ViewModeTrack Track;
        public ViewModeReadOnly ReadOnly;
        public ViewModeStorage Storage;
        public ViewModeSort Sort;
        #endregion

        public ViewMode() {
            Pin=new ViewModePin();
            Hide=new ViewModeHide();
            Track=new ViewModeTrack();
            ReadOnly=new ViewModeReadOnly();
            Storage=new ViewModeStorage();
            Sort=new ViewModeSort();
        }
        /// <summary>
        /// Each single-argument constructor starts from the defaults (None for the flags, AtoZ for
        /// sort) and changes only the setting whose enum type it takes.
        /// </summary>
        public ViewMode(ViewModePin.Modes pin):this() {
            Pin.Value=pin;
        }
        public ViewMode(ViewModeHide.Modes hide):this() {
            Hide.Value=hide;
        }
        public ViewMode(ViewModeTrack.Modes track) : this() {
            Track.Value=track;
        }
        public ViewMode(ViewModeReadOnly.Modes reado) : this() {
            ReadOnly.Value=reado;
        }
        public ViewMode(ViewModeStorage.Modes storage) : this() {
            Storage.Value=storage;
        }
        public ViewMode(ViewModeSort.Modes sort):this() {
            Sort.Value=sort;
        }

        /// <summary>
        /// Copies values into the fresh wrappers made by this(), so the copy shares no wrapper
        /// objects with mode.
        /// </summary>
        public ViewMode(ViewMode mode) : this() {
            Pin.Value=mode.Pin.Value;
            Hide.Value=mode.Hide.Value;
            Track.Value=mode.Track.Value;
            ReadOnly.Value=mode.ReadOnly.Value;
            Storage.Value=mode.Storage.Value;
            Sort.Value=mode.Sort.Value;
        }

        /// <summary>
        /// Compares all six values. Both operands must be non-null, since their members are read
        /// without a check.
        /// </summary>
        public static bool operator ==(ViewMode a,ViewMode b) {
            if(a.Pin.Value==b.Pin.Value &&
                a.Hide.Value==b.Hide.Value &&
                a.Track.Value==b.Track.Value &&
                a.ReadOnly.Value==b.ReadOnly.Value &&
                a.Storage.Value==b.Storage.Value &&
                a.Sort.Value==b.Sort.Value) {
                return true;
            }
            return false;
        }
        public static bool operator !=(ViewMode a,ViewMode b) {
            return !(a==b);
        }
        /// <summary>
        /// Equals and GetHashCode keep reference identity. Two separate instances with equal
        /// settings are == but not Equals, and they count as different dictionary keys.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals(obj);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Writes the values into vm's existing wrappers and returns vm so the call can be chained.
        /// </summary>
        public ViewMode CopyTo(ViewMode vm) {
            vm.Pin.Value=Pin.Value;
            vm.Hide.Value=Hide.Value;
            vm.Track.Value=Track.Value;
            vm.ReadOnly.Value=ReadOnly.Value;
            vm.Storage.Value=Storage.Value;
            vm.Sort.Value=Sort.Value;
            return vm;
        }
    }
}
