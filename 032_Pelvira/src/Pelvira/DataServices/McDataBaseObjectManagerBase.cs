/*
 * Base class for object container managers, registered through McImplementation with a class GUID
 * and a display name. The native IDBObjectContainer pointer is fetched lazily from GetIntPtr
 * through an ObjectContainerHandle and cached. mcs_reset drops that cache. CreateTemplate and the
 * other virtual operations return E_FAIL until a derived manager overrides them. SetElementInfo
 * and ConvertDocs pass native pointers from element and document wrappers to the native module.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;

namespace Pelvira.DataServices
{
    [McImplementation("9A092BB7-18B0-4ec7-901B-C75B086268BD", 
            "Standart McDBObjectContainer",
            "Standart McDBObjectContainer")]
    public partial class McDataBaseObjectManagerBase : McObject
    {
        /// <summary>
        /// Not serialized. It stays null until the first GetImpObj call and again after mcs_reset.
        /// </summary>
        [NonSerialized] internal unsafe IDBObjectContainer* m_pClass;

        /// <summary>
        /// Appends each document's native pointer to the native block in enumeration order; an
        /// empty collection adds nothing. A null collection throws before any append.
        /// </summary>
        internal unsafe void ConvertDocs(NativeBlock26* docs,
          ICollection<Document> documents)
        {
          foreach (Document document in documents)
          {
            IDBDocument* docPtr = document.m_pDoc;
            NativeModule.AddDocument(docs, docPtr);
          }
          GC.KeepAlive(this);
        }

        /// <summary>
        /// Only the first call after construction or a reset builds a handle. The pointer is copied
        /// out inside the using block, and the handle's Dispose, which calls its Release, runs
        /// before this method returns.
        /// </summary>
        internal unsafe IDBObjectContainer* GetImpObj()
        {
            if (m_pClass == null)
            {
                using (ObjectContainerHandle pUnk = new ObjectContainerHandle((IUnknown*)GetIntPtr()))
                {
                    m_pClass = pUnk.Pointer;
                }
            }

            return m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }

    unsafe public partial class McDataBaseObjectManagerBase : McObject
    {
        /// <summary>
        /// Returns E_FAIL unless overridden, just as Place does.
        /// </summary>
        public virtual hresult CreateTemplate(Element element, IWin32Window parentForm)
        {
            return hresult.e_Fail;
        }

        /// <summary>By default an element cannot be placed: E_FAIL. Derived managers override this.</summary>
        public virtual hresult Place(Element element)
        {
            return hresult.e_Fail;
        }

        /// <summary>
        /// By default a template cannot be edited: E_FAIL. Derived managers fill changedDocuments
        /// with the documents of allDocuments they change.
        /// </summary>
        public virtual hresult EditTemplate(Element element, System.Collections.Generic.List<Document> allDocuments, System.Collections.Generic.List<Document> changedDocuments, IWin32Window parentForm)
        {
            return hresult.e_Fail;
        }

        public void SetElementInfo(Element element)
        {
          // A null element throws NullReferenceException when m_pElement is read. GetImpObj fills
          // the pointer cache if it is still empty.
          NativeModule.SetElementInfo(GetImpObj(), element.m_pElement);
          GC.KeepAlive(this);
        }
    }
}

internal unsafe partial class ObjectContainerHandle : IDisposable
{
    /// <summary>
    /// Public so that GetImpObj can read the pointer before the handle is disposed. The implicit
    /// operator returns the same field.
    /// </summary>
    public IDBObjectContainer* Pointer;
    public static implicit operator IDBObjectContainer*(ObjectContainerHandle n)
    {
        return n.Pointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Release runs for both values of disposing.
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
