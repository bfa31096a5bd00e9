/*
 * Links a managed callback to a native query through one shared dispatch delegate. Each CdetQuery
 * gets a new native query wrapper built around that delegate's function pointer. It records itself
 * and its callback in a static dictionary keyed by the wrapper's native address. The delegate is
 * created on first use and held by a GC handle. free drops the query's entry and releases the
 * handle once the dictionary is empty.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace BelneNor
{
    public class CdetQuery
    {
        public CdetQuery(cs_delegate _delegate)
        {
            opt                       = CdetPriv.make_query_option(this);
            var keyvalue              = new KeyValuePair<object, cs_delegate>(this, _delegate);
            var ptr                   = opt.SysIntPtr;
            CdetPriv.obj_dlg_dict[ptr]  = keyvalue;
        }

        public cdet_query_wrapper get_query()
        {
            return opt;
        }

        /// <summary>
        /// Removes this query's registration and frees the shared delegate handle once no
        /// registrations remain.
        /// </summary>
        public void free()
        {
            var ptr = opt.SysIntPtr;
            KeyValuePair<object, cs_delegate> entry;
            // The ReferenceEquals check leaves alone an entry that another query now holds under
            // the same address.
            if (CdetPriv.obj_dlg_dict.TryGetValue(ptr, out entry) && ReferenceEquals(entry.Key, this))
                CdetPriv.obj_dlg_dict.Remove(ptr);
            if (CdetPriv.obj_dlg_dict.Count == 0) CdetPriv.end_work();
        }

        cdet_query_wrapper opt;
    }

    internal class CdetPriv
    {
        public static cdet_query_wrapper make_query_option(CdetQuery bs)
        {
            if (fp == null)
            {
                fp = new cli_delegate(Module1.DispatchCollisionCallback);
                // The handle keeps the delegate from being collected while native code holds its
                // function pointer.
                gch = System.Runtime.InteropServices.GCHandle.Alloc(fp);
            }

            return new
            cdet_query_wrapper(System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(fp));
        }

        public static void end_work()
        {
            if (gch.IsAllocated) gch.Free();
        }

        public static readonly Dictionary<System.IntPtr, KeyValuePair<object, cs_delegate>> obj_dlg_dict
          = new Dictionary<System.IntPtr, KeyValuePair<object, cs_delegate>>();

        private static System.Runtime.InteropServices.GCHandle gch = new System.Runtime.InteropServices.GCHandle();
        private static cli_delegate fp = null;
    }
}
