/*
 * Models a selection as plain managed data with no native backing. SelectionSet keeps
 * SelectedObject entries in an ArrayList; each SelectedObject carries an ObjectId, a
 * SelectionMethod, a graphics-system marker and an array of SelectedSubObject, each of which
 * carries a boxed path and its own SelectionDetails. Sets start empty from every constructor and
 * are filled by FromObjectIds or the internal AddObject, searched by the FindObject overloads and
 * trimmed by RemoteObject. Readers use the indexer, the enumerator, CopyTo or GetObjectIds, all of
 * which follow insertion order.
 */
namespace HostMgd.EditorInput
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using HostMgd.Internal.API;
    using Teigha.DatabaseServices;
    using Teigha.Geometry;

    public class SelectionDetails
    {
        private ArrayList m_Containers;
        private Matrix3d m_martix;

        public SelectionDetails()
        {
            this.m_Containers = new ArrayList();
        }

        /// <summary>
        /// Returns a new empty array on each call, so a caller may change it without affecting this
        /// object.
        /// </summary>
        public ObjectId[] GetContainers()
        {
            return new ObjectId[0];
        }

        public string ToString(IFormatProvider provider)
        {
            object[] args = new object[0];
            // ToString() supplies the format string, so a brace in it would make string.Format
            // throw FormatException with no arguments given; since it returns an empty string, the
            // result is empty.
            return string.Format(provider, this.ToString(), args);
        }

        public override string ToString()
        {
            return "";
        }

        public Matrix3d Transform
        {
            get
            {
                return this.m_martix;
            }
        }
    }

    public class SelectedSubObject
    {
        /// <summary>
        /// Holds a FullSubentityPath boxed as ValueType; the constructor accepts any struct, and
        /// the FullSubentityPath getter unboxes it.
        /// </summary>
        private ValueType m_path;
        private int m_gsMarker;
        private SelectionMethod m_method;
        private SelectionDetails m_optionalDetails;

        public SelectedSubObject(ValueType path, SelectionMethod method, int gsMarker)
        {
            this.m_path = path;
            this.m_method = method;
            this.m_gsMarker = gsMarker;
            // Each instance gets its own SelectionDetails, so OptionalDetails is not null unless a
            // caller assigns null.
            this.m_optionalDetails = new SelectionDetails();
        }

        public string ToString(IFormatProvider provider)
        {
            object[] args = new object[0];
            return string.Format(provider, this.ToString(), args);
        }

        public override string ToString()
        {
            return "";
        }

        public FullSubentityPath FullSubentityPath
        {
            get
            {
                // Unboxing throws InvalidCastException if m_path holds another struct type, and
                // NullReferenceException if it is null.
                return (FullSubentityPath) this.m_path;
            }
            set
            {
                this.m_path = value;
            }
        }

        public int GraphicsSystemMarker
        {
            get
            {
                return this.m_gsMarker;
            }
            set
            {
                this.m_gsMarker = value;
            }
        }

        public SelectionDetails OptionalDetails
        {
            get
            {
                return this.m_optionalDetails;
            }
            set
            {
                this.m_optionalDetails = value;
            }
        }

        public SelectionMethod SelectionMethod
        {
            get
            {
                return this.m_method;
            }
            set
            {
                this.m_method = value;
            }
        }

        /// <summary>
        /// Logs an error and returns IntPtr.Zero; it does not reflect m_gsMarker, which
        /// GraphicsSystemMarker returns.
        /// </summary>
        public IntPtr GraphicsSystemMarkerPtr
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return IntPtr.Zero;
            }
        }
    }

    public class SelectedObject
    {
        private ObjectId m_id;
        private SelectionMethod m_method;
        private int m_gsMarker;
        private SelectedSubObject[] m_subSelections;
        private SelectionDetails m_optionalDetails;

        /// <summary>
        /// Subentity form: the method is SubEntity and the marker 0, and the array reference is
        /// stored as given, so later changes to that array show through GetSubentities.
        /// </summary>
        public SelectedObject(ObjectId id, SelectedSubObject[] subSelections)
        {
            this.m_id = id;
            this.m_method = SelectionMethod.SubEntity;
            this.m_gsMarker = 0;
            this.m_subSelections = subSelections;
            this.m_optionalDetails = new SelectionDetails();
        }

        /// <summary>
        /// Whole-object form: the sub-selection array starts empty rather than null, so
        /// GetSubentities on such an object returns a zero-length array.
        /// </summary>
        public SelectedObject(ObjectId id, SelectionMethod method, int gsMarker)
        {
            this.m_id = id;
            this.m_method = method;
            this.m_gsMarker = gsMarker;
            this.m_subSelections = new SelectedSubObject[0];
            this.m_optionalDetails = new SelectionDetails();
        }

        public SelectedSubObject[] GetSubentities()
        {
            return this.m_subSelections;
        }

        public string ToString(IFormatProvider provider)
        {
            // Same layout as ToString() but formatted with provider; an id that prints as X, with
            // method Unavailable and marker 0, gives ((X),Unavailable,0).
            return string.Format(provider, "(({0}),{1},{2})", new object[] { this.m_id, this.m_method, this.m_gsMarker });
        }

        public override string ToString()
        {
            return string.Format("(({0}),{1},{2})", this.m_id, this.m_method, this.m_gsMarker);
        }

        public int GraphicsSystemMarker
        {
            get
            {
                return this.m_gsMarker;
            }
        }

        public ObjectId ObjectId
        {
            get
            {
                return this.m_id;
            }
        }

        public SelectionDetails OptionalDetails
        {
            get
            {
                return this.m_optionalDetails;
            }
        }

        public SelectionMethod SelectionMethod
        {
            get
            {
                return this.m_method;
            }
        }

        public IntPtr GraphicsSystemMarkerPtr
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return IntPtr.Zero;
            }
        }
    }

    public class SelectionSet : ICollection
    {
        /// <summary>
        /// Protected so subclasses can fill it; every cast in this class assumes each element is a
        /// SelectedObject.
        /// </summary>
        protected ArrayList m_listObject;

        public SelectionSet()
        {
            this.m_listObject = new ArrayList();
        }

        /// <summary>
        /// Over a native selection set: the console host's selections are made in managed code, so
        /// a native set holds nothing.
        /// </summary>
        internal unsafe SelectionSet(OpaqueBlock29* setOd, SelectionMethod method) : this()
        {
        }

        /// <summary>
        /// As with the constructor above, only this() runs, so the set starts empty and ss is not
        /// read.
        /// </summary>
        internal unsafe SelectionSet(OpaqueBlock04* ss) : this()
        {
        }

        /// <summary>
        /// Writes Count entries from index onward; if the array is too short, the write at i +
        /// index past its end throws IndexOutOfRangeException after the earlier entries are already
        /// written.
        /// </summary>
        public virtual void CopyTo(SelectedObject[] array, int index)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array[i + index] = (SelectedObject) this.m_listObject[i];
            }
        }

        /// <summary>
        /// Explicit ICollection form; Array.SetValue lets it fill any array able to hold a
        /// SelectedObject, such as object[], and throws InvalidCastException for other element
        /// types.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array.SetValue((SelectedObject) this.m_listObject[i], i + index);
            }
        }

        /// <summary>
        /// Null ids gives null, not an empty set, while an empty array gives an empty set. Each id
        /// becomes a SelectedObject with method Unavailable and marker 0, in array order, with
        /// duplicates kept.
        /// </summary>
        public static SelectionSet FromObjectIds(ObjectId[] ids)
        {
            if (ids != null)
            {
                SelectionSet set = new SelectionSet();
                for (int i = 0; i < ids.GetLength(0); i++)
                {
                    set.m_listObject.Add(new SelectedObject(ids[i], SelectionMethod.Unavailable, 0));
                }
                return set;
            }
            return null;
        }

        /// <summary>
        /// Enumerates m_listObject directly, so adding or removing entries during a foreach makes
        /// the enumerator throw InvalidOperationException.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return this.m_listObject.GetEnumerator();
        }

        public virtual ObjectId[] GetObjectIds()
        {
            // Sized from Count up front and filled in set order, so a set built from [a, b, a]
            // returns [a, b, a].
            ObjectId[] idArray = new ObjectId[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                idArray[i] = ((SelectedObject) this.m_listObject[i]).ObjectId;
            }
            return idArray;
        }

        public string ToString(IFormatProvider provider)
        {
            // Entries are joined with no separator inside one pair of parentheses: an empty set
            // gives "()", and one entry gives "(((X),Unavailable,0))".
            string str = "(";
            for (int i = 0; i < this.Count; i++)
            {
                str = str + ((SelectedObject) this.m_listObject[i]).ToString(provider);
            }
            return (str + ")");
        }

        public override string ToString()
        {
            // A null provider makes each string.Format call fall back to the current culture.
            return this.ToString(null);
        }

        public virtual int Count
        {
            get
            {
                return this.m_listObject.Count;
            }
        }

        /// <summary>
        /// False and, with SyncRoot null below, there is no object to lock on, so callers sharing a
        /// set across threads need their own lock.
        /// </summary>
        public virtual bool IsSynchronized
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        public virtual object SyncRoot
        {
            get
            {
                return null;
            }
        }

        public virtual SelectedObject this[int index]
        {
            get
            {
                // ArrayList throws ArgumentOutOfRangeException for an index below 0 or at or above
                // Count.
                return (SelectedObject) this.m_listObject[index];
            }
        }

        /// <summary>
        /// With isFind true, an entry whose ObjectId is already present is rejected with false,
        /// whatever its method or marker; otherwise ArrayList.Add returns the new index, which is
        /// never negative, so the result is true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal bool AddObject(SelectedObject newObject, [MarshalAs(UnmanagedType.U1)] bool isFind)
        {
            if (isFind && (this.FindObject(newObject) >= 0))
            {
                return false;
            }
            return this.m_listObject.Add(newObject) >= 0;
        }

        /// <summary>
        /// Linear search by ObjectId that returns the first matching index or -1, so when
        /// duplicates exist the later copies are never found.
        /// </summary>
        internal int FindObject(ObjectId id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ObjectId == id)
                {
                    return i;
                }
            }
            return -1;
        }

        internal int FindObject(SelectedObject @object)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ObjectId objectId = @object.ObjectId;
                if (this[i].ObjectId == objectId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes the entry at nPP when 0 &lt;= nPP &lt; Count and returns true, and later entries
        /// shift down by one. With Count 3, nPP 2 removes the last entry, while 3 or -1 returns
        /// false and leaves the set unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal bool RemoteObject(int nPP)
        {
            if ((nPP >= 0) && ((this.m_listObject != null) && (nPP < this.m_listObject.Count)))
            {
                this.m_listObject.RemoveAt(nPP);
                return true;
            }
            return false;
        }
    }
}
