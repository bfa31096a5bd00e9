using System;
using System.Runtime.InteropServices;
using Pelvira.DataServices;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Geometry;
namespace Pelvira.ApplicationServices
{
    public struct CameraData
    {
        public Point3d Eye;
        public Point3d Target;
        public Vector3d UpDir;
        public bool Perspective;
        public double ScaleOrAngle;

        public Vector3d LookDir
        {
            get
            {
                if (Target == Eye)
                {
                    return -Vector3d.ZAxis;
                }
                Vector3d vector3d = Target - Eye;
                return vector3d.Normal;
            }
        }
    }
    #region Pelvira.ApplicationServices.NativeView
    /// <summary>
    /// NativeView - класс для интерфейса IMcsNativeView.
    /// </summary>
    /// <remarks>
    /// <para>Класс <c>NativeView</c> используется для описания точки зрения активного вида
    /// в графическом документе.</para> 
    /// </remarks>
    public partial class NativeView : McObject
    {
        #region Native operations

        [NonSerialized]
        internal unsafe IMcsNativeView* m_pClass;

        /// <summary>
        /// Получить указатель на объект из объекта /mgd_d/
        /// </summary>
        /// <returns>Указатель на исходный объект</returns>
        internal unsafe IMcsNativeView* GetImpObj()
        {
            if (m_pClass == null)
            {
                NativeViewHandle handle = new NativeViewHandle((IUnknown*)(void*)GetIntPtr());
                bool pointerTaken = false;
                try
                {
                    m_pClass = handle.p;
                    pointerTaken = true;
                }
                finally
                {
                    if (!pointerTaken)
                    {
                        ((IDisposable)handle).Dispose();
                    }
                }
                ((IDisposable)handle).Dispose();
            }
            return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        #endregion //Native operations
    }
    #endregion //Pelvira.ApplicationServices.NativeView
}
internal partial class NativeViewHandle : IDisposable
{
    public unsafe IMcsNativeView* p;

    public static unsafe implicit operator IMcsNativeView*(NativeViewHandle n)
    {
        return n.p;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseNative();
        }
        else
        {
            ReleaseNative();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
