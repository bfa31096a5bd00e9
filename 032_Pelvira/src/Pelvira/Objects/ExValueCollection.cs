/*
 * Presents a native exValue array as an indexed collection. Reads, writes, Count, Add and ToList
 * all fetch the array through getArr and reach its elements through Module1 helpers. A collection
 * is built either straight over a native array or bound to an McParametricObject with a public or
 * protected flag. Each native access ends with GC.KeepAlive(this), so the wrapper stays reachable
 * until the native call has returned.
 */
using System;
using System.Collections.Generic;
using Pelvira.Geometry;
using Renlelia.Types.Generics;
namespace Pelvira.Objects
{
    public partial class ExValueCollection: CustomArrayWithSeter<ExValue>
    {
        internal McParametricObject m_obj;
        internal Boolean m_public;
        unsafe internal mcsExValueArray* m_pEvArr;
        /// <summary>
        /// Wraps an existing native array with no owning object; m_public is false.
        /// </summary>
        unsafe internal ExValueCollection(mcsExValueArray * pExtVarsArr)
        {
            m_obj = null;
            m_public = false;
            m_pEvArr = pExtVarsArr;
        }
        /// <summary>
        /// Binds to an owner and visibility flag instead of a native array pointer, which stays
        /// null here.
        /// </summary>
        unsafe internal ExValueCollection(McParametricObject obj, Boolean isPublic)
        {
            m_obj = obj;
            m_public = isPublic;
            m_pEvArr = null;
        }
        /// <summary>
        /// Valid indexes satisfy 0 &lt;= index &lt; Count. With 3 items, index 2 returns the third
        /// element, while 3 or -1 throws ArgumentOutOfRangeException. Each call builds a new
        /// ExValue over the native slot.
        /// </summary>
        protected override unsafe ExValue getValue(int index)
        {
            global::mcsExValueArray* p = this.getArr();
            if (Module1.GetArrayCount((global::NativeBlock1002*)p) > index && 0 <= index)
            {
                global::exValue* pData = Module1.GetExValueAt(p, index);
                var v = new ExValue(pData, false);
                GC.KeepAlive(this);
                return v;
            }
            throw new ArgumentOutOfRangeException("index", "index must be less than Count");
        }

        /// <summary>
        /// A read-only collection throws AccessViolationException before any bounds check.
        /// Otherwise the incoming value's native data is copied into the existing slot, so the slot
        /// count stays the same.
        /// </summary>
        protected override unsafe void setValue(int index, ExValue val)
        {
            if (this.IsReadOnly) throw new AccessViolationException();

            global::mcsExValueArray* p = this.getArr();
            if (Module1.GetArrayCount((global::NativeBlock1002*)p) > index && 0 <= index)
            {
                global::exValue* pData = Module1.GetExValueAt(p, index);
                global::exValue* vData = val.GetImpl();
                Module1.CopyExValue(pData, vData);
                GC.KeepAlive(this);
            }
            else
            {
                throw new ArgumentOutOfRangeException("index", "index must be less than Count");
            }
        }    

        public ExValue this[int idx]
        {
            get
            {
                return this.getValue(idx);
            }
            set
            {
                // Written through the base indexer, so ValueUpdated is raised.
                base[idx] = value;
            }
        }
        /// <summary>
        /// Only a getter is defined; it delegates to the string overload of getValue.
        /// </summary>
        public ExValue this[String x]
        {
            get
            {
                return this.getValue(x);
            }
        }
        /// <summary>
        /// Reads the native count on every access; nothing is cached.
        /// </summary>
        public override unsafe int Count
        {
            get
            {
                int cnt = Module1.GetArrayCount((global::NativeBlock1002*)this.getArr());
                GC.KeepAlive(this);
                return cnt;
            }
        }
        /// <summary>
        /// Appends val's native data to the end of the array, so Count grows by one.
        /// </summary>
        public unsafe void Add(ExValue val)
        {
            global::Module1.AppendArrayItem((global::NativeBlock1002*)this.getArr(), val.GetImpl());
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The list is sized to the count read once at the start. Each element wraps its slot with
        /// true as the second argument, where getValue passes false. An empty array returns an
        /// empty list.
        /// </summary>
        public unsafe List<ExValue> ToList()
        {
            var p = this.getArr();
            int n = Module1.GetArrayCount((global::NativeBlock1002*)p);
            var list = new List<ExValue>(n);
            for (int i = 0; i < n; ++i)
            {
                global::exValue* pData = Module1.GetExValueAt(p, i);
                list.Add(new ExValue(pData, true));
            }
            GC.KeepAlive(this);
            return list;
        }
    }
}
