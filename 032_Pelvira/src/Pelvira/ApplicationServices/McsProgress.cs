using Pelvira.ApplicationServices;
using System;
using System.Security.Principal;
namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Экземпляр текущего состояния прогресса.
    /// </summary>
    public partial class McsProgress : System.IDisposable
    {
        #region Основные поля класса

        /// <summary>
        /// Указатель на объект из dll
        /// </summary>
        internal unsafe IMcsProgress* m_pUmObj;

        #endregion

        /// <summary>
        /// Leaves m_pUmObj null.
        /// </summary>
        internal McsProgress()
        {
        }

        /// <summary>
        /// Инициализация объектов Progress из Lib
        /// </summary>
        /// <param name="extObj">Объект текущего прогресса из sdk</param>
        internal unsafe McsProgress(IMcsProgress* extObj)
        {
            // A null native object is rejected, so instances built through this constructor always
            // hold a pointer.
            if (extObj == null)
            {
                throw new NullReferenceException("?arg");
            }
            m_pUmObj = extObj;
        }

        /// <summary>
        /// Disposing and finalizing take the same release path.
        /// </summary>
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
}
