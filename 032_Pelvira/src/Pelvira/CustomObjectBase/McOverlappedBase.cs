using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices.PropertyEditorHint;

namespace Pelvira.CustomObjectBase {
    /// <summary>
    /// Расширение класса McCustomBase для объектов пересекающихся с другими объектами
    /// </summary>
    [Serializable()]
    public partial class McOverlappedBase : McCustomBase, IMcOverlay{
        /// <summary>
        /// This field hides the base m_pClass and caches a separate interface pointer of the
        /// overlap type; both are cleared on reset.
        /// </summary>
        [NonSerialized()] internal unsafe IMcNetMcCdEntity* m_pClass;
        internal unsafe IMcNetMcCdEntity* GetImpObj() {
            if (m_pClass == null)
            {
                // The overlap interface is looked up once and cached; the temporary reference is
                // disposed right after its pointer is taken.
                NativeCdEntityRef icc = new NativeCdEntityRef((IUnknown*)this.GetIntPtr());
                m_pClass = icc.CdEntityPointer;
                icc.Dispose();
            }
            return m_pClass;
        }

        /// <summary>
        /// Сброс указателя на COM объект
        /// </summary>
        /// <param name="bCallFromDispose"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAsAttribute(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Only the pointer of this class is cleared here; base reset clears the base pointer
            // and the cached DbEntity.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        /// <summary>
        /// Контуры для пересечения (Список из 1)
        /// </summary>
        [Browsable(false)]
        public virtual OverlayContoursList Contours 
        { 
            get
            {
                // Each getter builds a new list on every call, with 1 as the argument for plain
                // overlap contours, 25 for self contours and 30 for outer self contours.
                return new OverlayContoursList(this, 1);
            }
        }
        
        /// <summary>
        /// Контуры для самопересечения (Список из 25)
        /// </summary>
        [Browsable(false)]
        public virtual OverlayContoursList SelfContours 
        { 
            get
            {
                return new OverlayContoursList(this, 25);
            }
        }

        /// <summary>
        /// Внешние контуры для самопересечения (Список из 30)
        /// </summary>
        [Browsable(false)]
        public virtual OverlayContoursList SelfOutsideContours 
        { 
            get
            {
                return new OverlayContoursList(this, 30);
            }
        }

        /// <summary>
        /// Разбить объект на части для пересечения
        /// </summary>
        /// <returns>List of Bound Blocks</returns>
        public virtual List<BoundBlock> GetSplitedBounds()
        {
            // Null from the base means the object is not split into parts.
            return null;
        }

        /// <summary>
        /// Переопределение поведения объекта при пересечении с другими объектами
        /// </summary>
        /// <param name="pCrossed">пересекаемый объект</param>
        /// <param name="contours">плоские контуры</param>
        public virtual hresult CustomOverlap(McEntity pCrossed, ref List<Polyline3d> contours)
        {
            // eNotImpl leaves overlap handling to the default behaviour.
            return hresult.eNotImpl;
        }
    }
}

internal partial class NativeCdEntityRef : IDisposable {
    public unsafe IMcNetMcCdEntity* CdEntityPointer;

    private void FinalizePointer() {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcNetMcCdEntity*(NativeCdEntityRef n) {
        return n.CdEntityPointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            ReleasePointer();
        }
        else {
            ReleasePointer();
        }

    }

    public void Dispose() {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
