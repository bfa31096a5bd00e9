/*
 * McProjectCtrl holds a native project-controller pointer that starts as null and is returned
 * unchanged by GetImpObj. Dispose calls ReleaseControl and suppresses finalization.
 */
using System;
using System.Security.Permissions;

namespace Pelvira.Projects
{
    /// <summary>
    /// Класс обеспечивает исполнение запросов к диспетчеру проектов.
    /// </summary>
	public partial class McProjectCtrl : IDisposable
    {
        internal unsafe global::IMcProjectCtrl* m_pCtrl;

        public unsafe McProjectCtrl()
			{ m_pCtrl = null; }

        internal unsafe global::IMcProjectCtrl* GetImpObj() { return m_pCtrl; }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseControl();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
