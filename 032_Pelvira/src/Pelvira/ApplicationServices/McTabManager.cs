using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DataServices;
using System;
using System.Security.Policy;
using System.Windows.Forms;
namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Диспетчер вкладок
    /// </summary>
    public partial class McTabManager : System.IDisposable
    {
        #region Поля
        /// <summary>
        /// Указатель на внешний объект.
        /// </summary>
        internal unsafe IMcTabManager* m_pUmObj;

        /// <summary>
        /// Класс-адаптер для работы с вкладками палитр.
        /// Т.к. IMcTabManager умеет возвращать элементы только самого примитивного базового 
        /// класса, приходится ему помогать доступными методами.
        /// </summary>
        internal unsafe NativeBlock37* m_pSheetAdapters;

        #endregion

        #region .ctor
        /// <summary>
        /// Конструктор по родному классу.
        /// </summary>
        /// <param name="extObj">Объект из Pelvira.DLG</param>
        internal unsafe McTabManager(IMcTabManager* extObj)
        {
            // A null external object is rejected. extObj is only stored, while the adapter block
            // below is allocated here.
            if (extObj == null)
            {
                throw new NullReferenceException("?arg");
            }
            m_pUmObj = extObj;
            // The 24-byte adapter block is freed with ably if initialising it throws. A null
            // allocation leaves m_pSheetAdapters null.
            NativeBlock37* new2 = (NativeBlock37*)Module1.ablz(24uL);
            bool constructed = false;
            NativeBlock37* ptr;
            try
            {
                if (new2 != null)
                {
                    ptr = Module1.abxq(new2);
                    constructed = true;
                }
                else
                {
                    ptr = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.ably(new2);
                }
            }
            m_pSheetAdapters = ptr;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Destroy and ReleaseNative both end in Uninit, so disposing and finalizing behave the
        /// same.
        /// </summary>
        private void Destroy()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Освобождает ресурсы вызывая Uninit()
        /// </summary>
        private void ReleaseNative()
        {
            Uninit();
        }
        /// <summary>
        /// Показать заданный диалог modal/nomodal, с размещением вкладок палитр.
        /// </summary>
        /// <param name="pSheet">Managed враппер диалога.</param>
        public bool Show(IMgdBaseDialog pSheet)
        {
            // Passes true as the second argument of the two-argument overload.
            return Show(pSheet, true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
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
        #endregion
    }
}
