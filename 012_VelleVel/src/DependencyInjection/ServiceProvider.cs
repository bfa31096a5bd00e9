/*
 * Holds a single Services container for the process, built from a module chosen with SetUp. The
 * Services getter throws until SetUp has run. The first read creates the container, which runs the
 * module's Load, and later reads return that same instance. Calling SetUp again after that
 * replaces the module but not the cached container.
 */
using System;

namespace VelleVel.DependencyInjection
{
    /// <summary>
    /// Mедиатор контейнера зависимостей.
    /// </summary>
    internal static class ServiceProvider
    {
        private static ServiceModule? m_serviceModule;
        private static Services? m_services;

        /// <summary>
        /// Слуюбы.
        /// </summary>
        public static Services Services
        {
            get
            {
                if (m_serviceModule == null)
                {
                    throw new Exception("Не задан модуль для загрузки сервисов. Укажите модуль сервисов в методе SetUp<TServiceModule>");
                }

                if (m_services == null)
                {
                    m_services = new Services(m_serviceModule);
                }

                return m_services;
            }
        }

        /// <summary>
        /// Настройка модуля.
        /// </summary>
        /// <typeparam name="TServiceModule">Тип модуля, который реализован не через Initialization.</typeparam>
        public static void SetUp<TServiceModule>() where TServiceModule : ServiceModule, new()
        {
            m_serviceModule = new TServiceModule();
        }
    }
}
