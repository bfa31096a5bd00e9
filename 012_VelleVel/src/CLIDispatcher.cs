using System;

namespace VelleVel
{
    /// <summary>
    /// Класс, который отвечает за запуск по очереди интерактивных контроллеров создания объектов.
    /// </summary>
    public class CLIDispatcher
    {
        /// <summary>
        /// Флаг, показывающий, запущен ли какой-либо контроллер.
        /// </summary>
        private bool m_isRun;

        /// <summary>
        /// Текущий запущенный контроллер.
        /// </summary>
        private ICLIController m_currentController;

        /// <summary>
        /// Контроллер, который будет запущен после того, как работа текущего контроллера будет прервана.
        /// </summary>
        private ICLIController m_nextController;

        /// <summary>
        /// Запуск нового контроллера.
        /// Если в данный момент уже работает какой-либо контроллер,
        /// то работа последнего прерывается, и пользователю предлагается работа с новым контроллером.
        /// Если поступит несколько запросов на запуск контроллера,
        /// то последующие запросы будут отменять предыдущие запросы, и
        /// работа будет запущена только для последнего из запросов,
        /// причём пользователю не будет предоставлена возможность выбора данного контроллера,
        /// так как очередь на запуск данного контроллера потеряет свою актуальность.
        /// </summary>
        public void Run(ICLIController controller)
        {
            // Each request overwrites any pending one, so only the latest request is started.
            m_nextController = controller;

            // Terminating the current controller lets its Start return, and the loop then picks up
            // the pending one.
            m_currentController?.Terminate();

            // If a loop is already running further up the stack, it will start the pending
            // controller itself. Starting a second loop here would nest them.
            if (m_isRun == false)
            {
                m_isRun = true;
                RunNext();
            }
        }

        /// <summary>
        /// Прерывание работы текущего контроллера без запуска следующего.
        /// </summary>
        public void Terminate()
        {
            // The pending controller is cleared before terminating, so the loop ends instead of
            // starting it.
            m_nextController = null;
            m_currentController?.Terminate();
        }

        /// <summary>
        /// Запуск следующего контроллера.
        /// </summary>
        private void RunNext()
        {
            try
            {
                // Each controller runs synchronously inside Start. The loop ends once nothing is
                // pending.
                while (m_nextController != null)
                {
                    m_currentController = m_nextController;
                    m_nextController = null;

                    m_currentController.Start();
                    m_currentController = null;

                    doUpdateVariableFromEditor?.Invoke();
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            finally
            {
                // The flag is reset even after an exception, so the next Run starts a new loop.
                m_isRun = false;
            }
        }
        public delegate void UpdateVariableFromEditor();

        public UpdateVariableFromEditor doUpdateVariableFromEditor;
    }
}
