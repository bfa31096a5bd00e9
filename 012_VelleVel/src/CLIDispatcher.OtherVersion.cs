/*
 * Runs one ICLIController at a time. Run queues a controller as next and asks the current one to
 * Terminate. Only when no loop is active does it start RunNext, which starts each queued
 * controller in turn until none is left.
 */
using Pelvira;
using System;

namespace VelleVel
{
	public class CLIDispatcher
	{
		public delegate void UpdateVariableFromEditor();

		public UpdateVariableFromEditor doUpdateVariableFromEditor;

		public void Run(ICLIController controller)
		{
			m_nextController = controller;
			
			if(m_currentController != null)
			{
				m_currentController.Terminate();
			}

			// Example: Run(A) while B is executing makes A next and calls B.Terminate. m_isRun is
			// already true, so no nested loop starts, and A runs once B.Start returns.
			if(m_isRun == false)
			{
				m_isRun = true;
				RunNext();
			}
		}

		public void Terminate()
		{
			m_nextController = null;

			if(m_currentController != null)
			{
				m_currentController.Terminate();
			}
		}

		private void RunNext()
		{
			try
			{
				while(m_nextController != null)
				{
					m_currentController = m_nextController;
					m_nextController = null;
					m_currentController.Start();
					m_currentController = null;
					// Fires after every finished controller, before the next queued one is taken.
					doUpdateVariableFromEditor?.Invoke();
				}
			}
			catch(Exception ex)
			{
				Logger.LogError(ex);
			}
			finally
			{
				m_isRun = false;
			}
		}
		
		private bool m_isRun = false;
		private ICLIController m_currentController = null;
		private ICLIController m_nextController = null;
	}
}
