/*
 * Keeps one multicast delegate per plotting stage (begin and end of document, page and plot, plus
 * page and plot cancellation) and exposes each as a public event with locked add and remove
 * accessors. Subscribers attach through the events, and the matching raise_ method reads the
 * current delegate once and invokes every handler in subscription order with the sender and
 * arguments it was given. Each field changes only through its own event's accessors, and the
 * events share no state with one another. Being protected in a sealed class, the raise_ methods
 * are reachable only from inside PlotReactorManager.
 */
using System;
using System.Collections.Generic;

namespace HostMgd.PlottingServices
{
    public sealed class PlotReactorManager
    {
        /// <summary>
        /// Invocation list for BeginDocument, null while nobody subscribes; it is replaced rather
        /// than changed in place, because Delegate.Combine and Delegate.Remove always return new
        /// delegate instances.
        /// </summary>
        private BeginDocumentEventHandler beginDocumentHandler;

        public event BeginDocumentEventHandler BeginDocument
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // an update to the field; Combine on a null field simply yields the new handler, and
            // adding the same handler twice makes it run twice.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                beginDocumentHandler = (BeginDocumentEventHandler)System.Delegate.Combine(beginDocumentHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Remove takes out the last matching occurrence and yields null once the list is
                // empty; removing a handler that was never added leaves the field as it was.
                beginDocumentHandler = (BeginDocumentEventHandler)System.Delegate.Remove(beginDocumentHandler, value);
            }
        }

        protected void raise_BeginDocument(object value0, BeginDocumentEventArgs value1)
        {
            // Copying the field to a local before the null check means a concurrent remove cannot
            // make it null between the check and the call; this read takes no lock, handlers run
            // synchronously on the caller's thread, and an exception from one skips the rest and
            // reaches the caller.
            var handler = beginDocumentHandler;

            if (handler != null)
                handler(value0, value1);
        }

        /// <summary>
        /// The same pattern applies to this and every event below: locked add and remove on the
        /// instance, and a lock-free raise from a local copy.
        /// </summary>
        private BeginPageEventHandler beginPageHandler;

        public event BeginPageEventHandler BeginPage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                beginPageHandler = (BeginPageEventHandler)System.Delegate.Combine(beginPageHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                beginPageHandler = (BeginPageEventHandler)System.Delegate.Remove(beginPageHandler, value);
            }
        }

        protected void raise_BeginPage(object value0, BeginPageEventArgs value1)
        {
            // A null args value is passed through unchecked, so handlers receive exactly what the
            // caller supplied.
            var handler = beginPageHandler;

            if (handler != null)
                handler(value0, value1);
        }

        private BeginPlotEventHandler beginPlotHandler;

        public event BeginPlotEventHandler BeginPlot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                beginPlotHandler = (BeginPlotEventHandler)System.Delegate.Combine(beginPlotHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                beginPlotHandler = (BeginPlotEventHandler)System.Delegate.Remove(beginPlotHandler, value);
            }
        }

        protected void raise_BeginPlot(object value0, BeginPlotEventArgs value1)
        {
            var handler = beginPlotHandler;

            if (handler != null)
                handler(value0, value1);
        }

        private EndDocumentEventHandler endDocumentHandler;

        public event EndDocumentEventHandler EndDocument
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                endDocumentHandler = (EndDocumentEventHandler)System.Delegate.Combine(endDocumentHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                endDocumentHandler = (EndDocumentEventHandler)System.Delegate.Remove(endDocumentHandler, value);
            }
        }

        protected void raise_EndDocument(object value0, EndDocumentEventArgs value1)
        {
            var handler = endDocumentHandler;

            if (handler != null)
                handler(value0, value1);
        }

        private EndPageEventHandler endPageHandler;

        public event EndPageEventHandler EndPage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                endPageHandler = (EndPageEventHandler)System.Delegate.Combine(endPageHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                endPageHandler = (EndPageEventHandler)System.Delegate.Remove(endPageHandler, value);
            }
        }

        protected void raise_EndPage(object value0, EndPageEventArgs value1)
        {
            var handler = endPageHandler;

            if (handler != null)
                handler(value0, value1);
        }

        private EndPlotEventHandler endPlotHandler;

        public event EndPlotEventHandler EndPlot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                endPlotHandler = (EndPlotEventHandler)System.Delegate.Combine(endPlotHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                endPlotHandler = (EndPlotEventHandler)System.Delegate.Remove(endPlotHandler, value);
            }
        }

        protected void raise_EndPlot(object value0, EndPlotEventArgs value1)
        {
            var handler = endPlotHandler;

            if (handler != null)
                handler(value0, value1);
        }

        private PageCancelledEventHandler pageCancelledHandler;

        public event PageCancelledEventHandler PageCancelled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                pageCancelledHandler = (PageCancelledEventHandler)System.Delegate.Combine(pageCancelledHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                pageCancelledHandler = (PageCancelledEventHandler)System.Delegate.Remove(pageCancelledHandler, value);
            }
        }

        /// <summary>
        /// Both cancellation events carry plain EventArgs rather than a dedicated args type, so
        /// handlers get no stage-specific data.
        /// </summary>
        protected void raise_PageCancelled(object value0, EventArgs value1)
        {
            var handler = pageCancelledHandler;

            if (handler != null)
                handler(value0, value1);
        }

        private PlotCancelledEventHandler plotCancelledHandler;

        public event PlotCancelledEventHandler PlotCancelled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                plotCancelledHandler = (PlotCancelledEventHandler)System.Delegate.Combine(plotCancelledHandler, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                plotCancelledHandler = (PlotCancelledEventHandler)System.Delegate.Remove(plotCancelledHandler, value);
            }
        }

        protected void raise_PlotCancelled(object value0, EventArgs value1)
        {
            var handler = plotCancelledHandler;

            if (handler != null)
                handler(value0, value1);
        }
    }
}
