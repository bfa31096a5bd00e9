using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.DependencyInjection
{
    /// <summary>
    /// Модуль сервиса.
    /// </summary>
    public abstract class ServiceModule
    {
        private List<ServiceInfo> m_serviceInfos = new List<ServiceInfo>();

        /// <summary>
        /// Загрузить.
        /// </summary>
        public abstract void Load();

        /// <summary>
        /// Коллекция сервисов.
        /// </summary>
        public IEnumerable<ServiceInfo> ServiceCollection => m_serviceInfos;

        /// <summary>
        /// Returns null and logs instead of throwing on every rejected registration, so a bad
        /// registration only shows up later as a failed lookup.
        /// </summary>
        protected ServiceInfo AddService(Type serviceType, Type implementationType, ServiceLifetime lifetime, object instance)
        {
            if (serviceType == null)
            {
                Logger.LogError("Тип сервиса не может быть Null");
                return null;
            }

            // Each service type may be registered once; a second registration of the same type is
            // refused, not replaced.
            var service = m_serviceInfos.Any(x => x.ServiceType == serviceType);

            if (service)
            {
                Logger.LogError("Сервис с типом {0} уже добавлен в контейнер.", serviceType);
                return null;
            }

            if (implementationType == null)
            {
                Logger.LogError("Тип реализации не может быть Null");
                return null;
            }

            if (IsAbstract(implementationType))
            {
                return null;
            }

            // The interface is looked up by full name; a class registered under one of its base
            // classes is accepted as well.
            var interfaceType = implementationType.GetInterface(serviceType.FullName!);

            if (interfaceType == null && !serviceType.IsAssignableFrom(implementationType))
            {
                Logger.LogError("Тип {0} не входит в иерархию наследования типа {1}", implementationType, serviceType);
                return null;
            }

            var serviceInfo = new ServiceInfo(serviceType, implementationType, lifetime, instance);

            // This is always null after the duplicate check above, so the new entry is always
            // added.
            var existingServiceInfo = m_serviceInfos.FirstOrDefault(x => x.ServiceType == serviceType);

            if (existingServiceInfo == null)
            {
                m_serviceInfos.Add(serviceInfo);
            }

            return serviceInfo;
        }

        /// <summary>
        /// Добавить зависимость в контейнер с заданной областью видимости.
        /// </summary>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        protected void AddScope<TService>() where TService : class => AddService(typeof(TService), typeof(TService), ServiceLifetime.Scope, null!);

        /// <summary>
        /// Добавить зависимость в контейнер с заданной областью видимости.
        /// </summary>
        /// <typeparam name="TImplementation">Тип реализации.</typeparam>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        protected void AddScope<TService, TImplementation>() where TService : class where TImplementation : class =>
            AddService(typeof(TService), typeof(TImplementation), ServiceLifetime.Scope, null!);

        /// <summary>
        /// Добавить зависимость в контейнер c временем жизни Transient.
        /// </summary>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        protected void AddTransient<TService>() where TService : class => AddService(typeof(TService), typeof(TService), ServiceLifetime.Transient, null!);

        /// <summary>
        /// Добавить зависимость в контейнер c временем жизни Transient.
        /// </summary>
        /// <typeparam name="TImplementation">Тип реализации.</typeparam>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        protected void AddTransient<TService, TImplementation>() where TService : class where TImplementation : class =>
            AddService(typeof(TService), typeof(TImplementation), ServiceLifetime.Transient, null!);

        /// <summary>
        /// Добавить зависимость в контейнер c временем жизни Sinlgleton.
        /// </summary>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        protected void AddSingleton<TService>() where TService : class => AddService(typeof(TService), typeof(TService), ServiceLifetime.Singleton, null!);

        /// <summary>
        /// Добавить зависимость в контейнер c временем жизни Sinlgleton.
        /// </summary>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        protected void AddSingleton<TService>(TService service) where TService : class =>
            AddService(typeof(TService), typeof(TService), ServiceLifetime.Singleton, service);

        /// <summary>
        /// Interfaces and abstract classes are refused because they cannot be created through
        /// Activator.
        /// </summary>
        private bool IsAbstract(Type type)
        {
            if (type.IsInterface)
            {
                Logger.LogError("Тип {0} является интерфейсом", type);
                return true;
            }

            if (type.IsAbstract)
            {
                Logger.LogError("Тип {0} является абстрактным класса", type);
                return true;
            }

            return false;
        }
    }
}
