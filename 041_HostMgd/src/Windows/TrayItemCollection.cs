using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    /// <summary>
    /// Represents a collection of <see cref="TrayItem" /> objects.
    /// Do not create objects of this type directly. Use the static methods in the <see cref="StatusBar" /> class instead.
    /// </summary>
    public sealed class TrayItemCollection : IList
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot construct one and gets instances only
        /// from StatusBar.
        /// </summary>
        internal TrayItemCollection()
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
        /// Returns an enumerator that is used to iterate the collection.
        /// </summary>
        /// <returns>An enumerator that is used to iterate the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // Only the method name is logged, so overloads such as Add(TrayItem) and Add(object)
            // leave identical entries.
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
        /// Returns a specific instance of a TrayItem object in the collection.
        /// </summary>
        /// <param name="index">Index of the object in the collection that is returned.</param>
        public TrayItem this[int index] { get { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); return default; } set { Logger.ReportNIE(MethodBase.GetCurrentMethod().Name); } }
        /// <summary>
        /// Clears this instance of all its contents.
        /// </summary>
        public void Clear()
        {
            // Nothing is removed; Count reports 0 before and after.
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Removes a specific value from the collection.
        /// </summary>
        /// <param name="value">TrayItem object to remove.</param>
        public void Remove(TrayItem value)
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
        /// <param name="value">TrayItem object to locate.</param>
        /// <returns>True if the collection contains the specified value; otherwise, false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(TrayItem value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            // Always false, null included, which agrees with Count reporting 0.
            return default;
        }

        /// <summary>
        /// Adds a new object to the collection.
        /// </summary>
        /// <param name="value">TrayItem object to add.</param>
        /// <returns>Position in the collection where the value was inserted.</returns>
        public int Add(TrayItem value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            // Returns 0 although nothing is stored; a following Contains still returns false and
            // Count still 0.
            return default;
        }

        /// <summary>
        /// Returns the position of a specific object in the collection.
        /// </summary>
        /// <param name="value">TrayItem object to locate in the collection.</param>
        /// <returns>Position where the object is in the collection.</returns>
        public int IndexOf(TrayItem value)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            // Always 0 for any value, even one never added, so a test against -1 never reports it
            // as absent.
            return default;
        }

        /// <summary>
        /// Inserts an object into the collection at a specific position.
        /// </summary>
        /// <param name="index">Position in the collection where the new object is inserted.</param>
        /// <param name="value">TrayItem object to insert.</param>
        public void Insert(int index, TrayItem value)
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
            // unlike the IList indexer setter.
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
        /// <param name="value">Object to locate in the collection.</param>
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
        /// Reached only through an IList reference; calls made on the class itself go to the typed
        /// indexer.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
#pragma warning disable CS8603 // Possible null reference return.
                // Returns null directly instead of calling the typed indexer, so only this
                // accessor's name is logged.
                return null;
#pragma warning restore CS8603 // Possible null reference return.
            }
            set
            {
                // The cast runs before logging. A value that is not a TrayItem throws
                // InvalidCastException and nothing is logged. Null passes the cast.
                _ = (TrayItem)value;
                Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Copies values from an array to the collection.
        /// </summary>
        /// <param name="array">Array of values to copy to the collection.</param>
        /// <param name="index">Index of the array to start copying from.</param>
        public void CopyTo(TrayItem[] array, int index)
        {
            Logger.ReportNIE(MethodBase.GetCurrentMethod().Name);
        }
    }
}
