/*
 * Implements the notificator window callbacks as a controller whose only active behavior is
 * handling clicks. OnClickSubwindow invokes the stored m_pMgdAction, if one is set, and returns
 * true. Every other handler returns false, and the two erasing handlers also allow deletion.
 * Dispose releases native resources before handing off to the base class.
 */
using Pelvira.DataServices;
using System.Drawing;
using System.Security.Cryptography;
using Pelvira;
using Pelvira.ApplicationServices;

using System.Security.Principal;

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Фейковый класс для окна-контроллера.
    /// </summary>
    partial class McNotificatorCtrlWindow : IMcNotificatorSysLinkWindow
    {
        #region Fields
        internal bool m_bOwned;
        internal unsafe IMcWindow* m_pNativeWnd;
        /// <summary>
        /// Runs on each subwindow click; when it is null, the click is still acknowledged but
        /// nothing else happens.
        /// </summary>
        internal System.Action m_pMgdAction;
        #endregion

        #region Methods
        public override bool OnEvent(int Event, object param1, object param2)
        {
            return false;
        }

        public override bool OnClickSubwindow(nuint idMessage, int iCode)
        {
            if (m_pMgdAction != null)
            {
                m_pMgdAction();
            }
            return true;
        }

        /// <summary>
        /// Sets bCanDelete to true, so this controller never blocks erasure.
        /// </summary>
        public override bool OnErasing(nuint idMessage, out bool bCanDelete)
        {
            bCanDelete = true;
            return false;
        }

        public override bool OnActivate(nuint idMessage)
        {
            return false;
        }

        public override bool OnMenu(nuint idMessage, Point ptMouse, nint hMsgWindow)
        {
            return false;
        }

        public override bool OnChildCreated(nuint idParent, nuint idChild)
        {
            return false;
        }

        public override bool OnChildErasing(nuint idParent, nuint idChild, out bool bCanDelete)
        {
            bCanDelete = true;
            return false;
        }

        public override bool OnCreated(nuint idMessage, nuint idCreated)
        {
            return false;
        }

        public override bool OnSelected(nuint idMessage, bool fSelection)
        {
            return false;
        }

        /// <summary>
        /// ReleaseNative runs inside try so that the base Dispose in finally still runs with the
        /// same disposing flag even if the release throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseNative();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
}
