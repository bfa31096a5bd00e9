/*
 * Holds the options that the MText overload of InplaceTextEditor.Invoke takes, as a
 * DisposableWrapper built over IntPtr.Zero that wraps no native object. Each accessor logs an
 * error and returns a fixed value: 0 for DefinedHeight, SelectAll for Flags, false for both bools
 * and Default for Type. Setters keep nothing, so a read after a write gives that same value.
 * DeleteUnmanagedObject is empty because nothing native is held.
 */
using System;
using System.Reflection;
using Teigha.Runtime;
using Teigha.Geometry;
using Teigha.DatabaseServices;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;

namespace HostMgd.ApplicationServices
{
    public class InplaceTextEditorSettings : DisposableWrapper
    {
        /// <summary>
        /// IntPtr.Zero goes to the base, so no native pointer stands behind this object.
        /// </summary>
        public InplaceTextEditorSettings() : base(IntPtr.Zero, true)
        {
        }

        public double DefinedHeight
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return 0d;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public EditFlags Flags
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                // The fixed value is SelectAll, which is 2 and not 0, so a test such as (Flags &
                // EditFlags.CursorAtEnd) gives 2 & 4 = 0 and reads the flag as off.
                return EditFlags.SelectAll;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public bool SimpleMText
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public bool TabSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public EntityType Type
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return EntityType.Default;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Each value is a distinct power of two, so values combine with |; SelectAll | CursorAtEnd
        /// is 6, and (6 &amp; 4) != 0 picks out CursorAtEnd.
        /// </summary>
        public enum EditFlags
        {
            ForceOpaqueBackground = 1,
            SelectAll = 2,
            CursorAtEnd = 4,
        }

        /// <summary>
        /// Plain values 0 to 2, not bits to combine; Default is 0, so it is also what an unset
        /// EntityType holds.
        /// </summary>
        public enum EntityType
        {
            Default = 0,
            TableCell = 1,
            MultiAttribute = 2,
        }

        protected override void DeleteUnmanagedObject()
        {
        }
    }
}
