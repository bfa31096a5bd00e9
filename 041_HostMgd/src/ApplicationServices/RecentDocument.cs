/*
 * Describes one entry of a recent-documents list as a sealed DisposableWrapper built over
 * IntPtr.Zero. Each getter logs an error through Logger.Report and returns a fixed value: null for
 * the strings, LastOpenedTime and Preview, and false for IsPinned. The IsPinned setter keeps
 * nothing, and DeleteUnmanagedObject is empty since no native object is held.
 */
using HostMgd.Internal.API;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Teigha.Runtime;


namespace HostMgd.ApplicationServices
{
    public sealed class RecentDocument : DisposableWrapper
    {
        public RecentDocument() : base(IntPtr.Zero, true)
        {

        }

        protected sealed override void DeleteUnmanagedObject()
        {
        }

        /// <summary>
        /// Null here, like LastSavedBy, Path and Version, so string methods called on the result
        /// throw NullReferenceException unless checked first.
        /// </summary>
        public string CurrentlyOpenBy
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public bool IsPinned
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            // Pinning is dropped: after IsPinned = true the getter still returns false.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Typed as ValueType, so any value is boxed and may be null; unboxing the null returned
        /// here to a struct type throws NullReferenceException, so test it before casting.
        /// </summary>
        public ValueType LastOpenedTime
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public string LastSavedBy
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public string Path
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        /// <summary>
        /// BitmapSource is the WPF image type; the null returned means there is no image to bind or
        /// draw.
        /// </summary>
        public BitmapSource Preview
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public string Version
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }
    }
}
