using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    /// <summary>
    /// Represents a collection of <see cref="Pane" /> objects in the status bar.
    /// Do not create objects of this type directly. Use the static methods in the <see cref="StatusBar" /> class instead.
    /// </summary>
    public sealed class PaneCollection : IList
    {
        /// <summary>
        /// Internal, so instances come only from StatusBar, as with TrayItemCollection.
        /// </summary>
        internal PaneCollection()
        {
        }

        /// <summary>
        /// Copies values from an array to the collection.
        /// </summary>
        /// <param name="a">Array that contains values to be copied to the collection.</param>
        /// <param name="index">Index of the array to start copying from.</param>
        public void CopyTo(Array a, int index)
        {
            // Nothing is copied and no argument is checked, so a null array or a negative index
            // does not throw.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Copies values from an array to the collection.
        /// </summary>
        /// <param name="array">Array of values to copy to the collection.</param>
        /// <param name="index">Index of the array to start copying from.</param>
        public void CopyTo(Pane[] array, int index)
        {
            // The target array keeps its contents; no element is written.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns an enumerator that is used to iterate the collection.
        /// </summary>
        /// <returns>An enumerator that is used to iterate the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
#pragma warning disable CS8603 // Possible null reference return.
            // A foreach over this collection throws NullReferenceException, because the loop calls
            // MoveNext on the returned null.
            return null;
#pragma warning restore CS8603 // Possible null reference return.
        }
        /// <summary>
        /// Returns an integer that represents the number of values in the collection.
        /// </summary>
        public int Count { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return 0; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }
        /// <summary>
        /// Returns an object that is used to synchronize access to the collection.
        /// </summary>
        public object SyncRoot { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } }
        /// <summary>
        /// Returns a value that indicates whether the collection is synchronized.
        /// </summary>
        public bool IsSynchronized { [return: MarshalAs(UnmanagedType.U1)] get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } }
        /// <summary>
        /// Returns a value that indicates whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly { [return: MarshalAs(UnmanagedType.U1)] get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } }
        /// <summary>
        /// Returns a value that indicates whether the collection has a fixed size.
        /// </summary>
        public bool IsFixedSize { [return: MarshalAs(UnmanagedType.U1)] get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } }
        /// <summary>
        /// Returns a specific instance of a Pane object in the collection.
        /// </summary>
        /// <param name="index">Index of the object in the collection that is returned.</param>
        public Pane this[int index] { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }

        /// <summary>
        /// Clears this instance of all its contents.
        /// </summary>
        public void Clear()
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Removes a specific value from the collection.
        /// </summary>
        /// <param name="value">Pane object to remove.</param>
        public void Remove(Pane value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Removes a value from the collection at a specific position.
        /// </summary>
        public void RemoveAt(int index)
        {
            // No range check is made, so any index, negative or past the end, returns without an
            // exception.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Searches for a value in the collection.
        /// </summary>
        /// <param name="value">Pane object to locate.</param>
        /// <returns>True if the collection contains the specified value; otherwise, false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(Pane value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            // Always false, null included, which agrees with Count reporting 0.
            return default;
        }
        /// <summary>
        /// Adds a new object to the collection.
        /// </summary>
        /// <param name="value">Pane object.</param>
        /// <returns>Position in the collection where the value was inserted.</returns>
        public int Add(Pane value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            // Returns 0 although nothing is stored; Count stays 0 and Contains stays false
            // afterwards.
            return default;
        }

        /// <summary>
        /// Returns the position of a specific object in the collection.
        /// </summary>
        /// <param name="value">Pane object to locate.</param>
        /// <returns>Position where the object is in the collection.</returns>
        public int IndexOf(Pane value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            // Always 0 for any value, even one never added, so a comparison with -1 never reports
            // it as absent.
            return default;
        }

        /// <summary>
        /// Inserts an object into the collection at a specific position.
        /// </summary>
        /// <param name="index">Position in the collection where the new object is inserted.</param>
        /// <param name="value">Pane object.</param>
        public void Insert(int index, Pane value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Removes a specific value from the collection.
        /// </summary>
        /// <param name="value">Object to remove.</param>
        public void Remove(object value)
        {
            // The object overloads do no type check, so a value of any type is accepted silently,
            // unlike the IList indexer setter below.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Searches for a value in the collection.
        /// </summary>
        /// <param name="value">Object to locate.</param>
        /// <returns>True if the collection contains the specified value; otherwise, false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(object value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            return default;
        }

        /// <summary>
        /// Adds a new object to the collection.
        /// </summary>
        /// <param name="value">Object to add.</param>
        /// <returns>Position in the collection where the value was inserted.</returns>
        public int Add(object value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            return default;
        }

        /// <summary>
        /// Returns the position of a specific object in the collection.
        /// </summary>
        /// <param name="value">Object to locate.</param>
        /// <returns>Position where the object is in the collection.</returns>
        public int IndexOf(object value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            return default;
        }

        /// <summary>
        /// Inserts an object into the collection at a specific position.
        /// </summary>
        /// <param name="index">Position in the collection where the new object is inserted.</param>
        /// <param name="value">Object to insert.</param>
        public void Insert(int index, object value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Unlike TrayItemCollection, both accessors forward to the typed indexer, so the log shows
        /// the typed accessor's name.
        /// </summary>
        object IList.this[int index]
        {
            // Always null, because the typed getter returns default.
            get => this[index];
#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference type.
            // The cast runs first. A value that is not a Pane throws InvalidCastException before
            // anything is logged. Null passes the cast and reaches the typed setter, hence the
            // suppressed nullable warning.
            set => this[index] = (Pane)value;
#pragma warning restore CS8625
        }
    }
}
