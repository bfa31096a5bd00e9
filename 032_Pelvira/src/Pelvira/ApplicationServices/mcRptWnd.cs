/*
 * McReportManager gets its native report-manager interface through GetImpObj. On the first call it
 * builds a temporary ReportManagerPtr from the object's IUnknown pointer and caches the result in
 * m_pClass. mcs_reset clears that cache before the base reset, so the next call fetches the
 * pointer again.
 */
using System;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Класс - Диспетчер окна работы с отчетом.
    /// </summary>
    public class McReportManager : McObject
    {
        /// <summary>
        /// NonSerialized keeps the native pointer out of serialized state.
        /// </summary>
        [NonSerialized()]
        internal unsafe global::IMcReportManager* m_pClass;
	
        internal unsafe global::IMcReportManager* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::ReportManagerPtr ptr = new global::ReportManagerPtr((global::IUnknown*)GetIntPtr()))
				{
					m_pClass = ptr.Pointer;
				}
			}
				
			return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal unsafe partial class ReportManagerPtr : IDisposable
{
    public IMcReportManager* Pointer;

    public static implicit operator IMcReportManager*(ReportManagerPtr ptr)
    {
        return ptr.Pointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
