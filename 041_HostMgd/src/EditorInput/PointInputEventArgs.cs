/*
 * Event data for point input, with properties for the input context, a graphics marker, a Handled
 * flag and a filter result. Each getter passes its own accessor name, taken from
 * MethodInfo.GetCurrentMethod().Name, to Logger.Report with DataType.TYPE and
 * Logger.MsgNotImplemented. It then returns a fixed value: null for Context and Result,
 * IntPtr.Zero for GraphicsSystemMarker, and false for Handled. No field stores anything, so no
 * value set on one property can show up in another.
 */
using System;
using HostMgd.Internal.API;

namespace HostMgd.EditorInput
{
    public sealed class PointInputEventArgs : EventArgs
    {
        public PointInputEventArgs()
        {
        }

        public InputPointContext Context
        {
            get
            {
                // GetCurrentMethod().Name gives the accessor's name, here "get_Context", so the
                // log entry names the exact getter that was read.
                HostMgd.Internal.API.Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                {
                    return null;
                }
            }
        }

        public IntPtr GraphicsSystemMarker
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                {
                    return IntPtr.Zero;
                }
            }
        }

        public bool Handled
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                {
                    return false;
                }
            }

            // The assigned value is not stored anywhere, so setting Handled to true still leaves
            // the getter returning false.
            set
            {
                HostMgd.Internal.API.Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            }
        }

        public PointFilterResult Result
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                {
                    return null;
                }
            }
        }
    }
}
