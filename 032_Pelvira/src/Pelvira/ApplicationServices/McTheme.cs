using System;
namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Тема отображения.
    /// </summary>
    public partial class McTheme : System.IDisposable
    {
        #region Перечисления
        /// <summary>
        /// Элемент темы.
        /// </summary>
        public enum ThemeElement
        {
            /// <summary>
            /// Фон элемента.
            /// </summary>
            ControlBackground = 1,

            /// <summary>
            /// Текст элемента, активного элемента диалога.
            /// </summary>
            ControlActiveText,

            /// <summary>
            /// Текст элемента в обычном состоянии.
            /// </summary>
            ControlText,

            /// <summary>
            /// Текст элемента, если неактивен.
            /// </summary>
            ControlInactiveText,

            /// <summary>
            /// Фон активной ячейки редактируемого текста, например, в грид-контроллере.
            /// </summary>
            EditActiveBackground,

            /// <summary>
            /// Фон ячейки редактируемого текста, если в неактивном диалоге 
            /// (например в грид-контроллере, из неактивного поля)
            /// </summary>
            EditInactiveBackground,

            /// <summary>
            /// Текст в активной ячейке редактируемого текста.
            /// </summary>
            EditActiveText,

            /// <summary>
            /// Текст в ячейке редактируемого текста, если ячейка неактивна.
            /// </summary>
            EditInactiveText,

            /// <summary>
            /// Цвет рамки выбранной ячейки.
            /// </summary>
            ActiveCellFrame,

            // Colours of the palettes (panels), which 025's Theme reads.
            PALETTE_BACKGROUND,
            PALETTE_TEXT,
            PALETTE_WINDOW_TEXT,
            PALETTE_DISABLED_TEXT,

            // Window background and foreground and the text of a field with no data (009's OneUI theme).
            WinBackColor,
            WinForeColor,
            NoDataText,
        };
        #endregion

        #region Fields
        /// <summary>
        /// Указатель на внешний объект.
        /// </summary>
        internal unsafe IMcTheme* m_pUmObj;
        #endregion
        /// <summary>
        /// Stores the pointer with no null check. Nothing is allocated or copied here.
        /// </summary>
        internal unsafe McTheme(IMcTheme* extObj)
        {
            m_pUmObj = extObj;
        }

        /// <summary>
        /// Сбросить указатель на экземпляр внешнего класса IMcTheme.
        /// </summary>
        internal unsafe void Uninit()
        {
            // Only the wrapper's pointer is cleared; no call is made on the IMcTheme object. Later
            // use of m_pUmObj sees null.
            m_pUmObj = null;
        }

        private void Destroy()
        {
            ReleaseNative();
        }

        private void ReleaseNative()
        {
            Uninit();
        }

        /// <summary>
        /// Both paths lead to Uninit, so a repeated Dispose or a later finalizer only sets the
        /// pointer to null again.
        /// </summary>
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
    }
}
