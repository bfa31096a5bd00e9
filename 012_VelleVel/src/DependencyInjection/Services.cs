/*
 * Resolves service types registered by a ServiceModule and creates their instances through
 * reflection. The constructor runs the module's Load and takes its own copy of the registrations.
 * TryGetService finds the entry for the exact requested type and dispatches on its lifetime. A
 * Transient entry builds a new object on every request. Singleton and Scope entries build one
 * object and keep it by swapping in a ServiceInfo that holds it. Constructor arguments come from
 * the caller's existingObject values first and from recursive resolution second.
 * DeleteInstancesOfScopeServices disposes the cached Scope instances and clears them, so the next
 * request builds them anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VelleVel.DependencyInjection
{
    /// <summary>
    /// Службы.
    /// </summary>
    public class Services
    {
        private List<ServiceInfo> m_serviceInfos;

        public Services(ServiceModule serviceModule)
        {
            serviceModule.Load();

            // The copy means later swaps of ServiceInfo entries change only this container's list,
            // not the module's collection.
            m_serviceInfos = serviceModule.ServiceCollection.ToList();
        }

        /// <summary>
        /// Удалить все сервисы с областью видимости.
        /// </summary>
        public void DeleteInstancesOfScopeServices()
        {
            var scopeServices = m_serviceInfos.Where(x => x.Lifetime == ServiceLifetime.Scope);

            foreach (var scopeService in scopeServices)
            {
                scopeService.RemoveScopeInstance();
            }
        }

        /// <summary>
        /// Получить сервис по типу.Вернет ислкючение, если тип не найдет.
        /// </summary>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        public TService GetService<TService>(params object[] existingObject) => (TService)GetService(typeof(TService), existingObject);

        /// <summary>
        /// Получить сервис по типу.Вернет ислкючение, если тип не найдет.
        /// </summary>
        /// <param name="serviceType">Тип сервиса.</param>
        public object GetService(Type serviceType, params object[] existingObject)
        {
            var service = TryGetService(serviceType, existingObject);

            if (service == null)
            {
                // A null result covers both an unregistered type and a failed creation; Transient
                // and Scope entries also return null when construction fails.
                throw new Exception(string.Format("Сервис с типом {0} не найден.", serviceType));
            }

            return service;
        }

        /// <summary>
        /// Получить сервис по типу.Ислкючения не будет, если тип не найден.
        /// </summary>
        /// <typeparam name="TService">Тип сервиса.</typeparam>
        public TService? TryGetService<TService>(params object[] existingObject) => (TService?)TryGetService(typeof(TService), existingObject);

        /// <summary>
        /// Получить сервис по типу.Ислкючения не будет, если тип не найден.
        /// </summary>
        /// <param name="serviceType">Тип сервиса.</param>
        public object? TryGetService(Type serviceType, params object?[] existingObject)
        {
            // Only an exact match on ServiceType counts, so asking for a base class or interface
            // that was not itself registered returns null.
            var serviceInfo = m_serviceInfos.FirstOrDefault(x => x.ServiceType == serviceType);

            if (serviceInfo == null)
            {
                return null;
            }
            else if (serviceInfo.Lifetime == ServiceLifetime.Transient)
            {
                return CreateTransient(serviceInfo, existingObject!);
            }
            else if (serviceInfo.Lifetime == ServiceLifetime.Singleton)
            {
                return GetSingleton(serviceInfo, existingObject!);
            }
            else if (serviceInfo.Lifetime == ServiceLifetime.Scope)
            {
                return CreateScope(serviceInfo, existingObject!);
            }

            return null;
        }

        private object? CreateTransient(ServiceInfo serviceInfo, params object[] existingObject)
        {
            var constructors = serviceInfo.ImplementationType.GetConstructors();

            // Only types with a single public constructor can be built, since the arguments are
            // matched to that one constructor's parameters.
            if (constructors.Length > 1)
            {
                Logger.LogError("Тип {0} содержит больше одного публичного конструктора", serviceInfo.ImplementationType);
                return null;
            }

            var parameterInfos = constructors[0].GetParameters();

            var args = CreateParameters(parameterInfos, existingObject);

            object? implementationInstance = null;

            try
            {
                // Any exception from the constructor is logged and turned into a null result
                // rather than thrown.
                implementationInstance = Activator.CreateInstance(serviceInfo.ImplementationType, args);
            }
            catch (Exception existingException)
            {
                Logger.LogError(existingException);

                return null;
            }

            return implementationInstance;
        }

        /// <summary>
        /// Behaves the same as GetSingleton, and the instance is reused until
        /// DeleteInstancesOfScopeServices clears it.
        /// </summary>
        private object? CreateScope(ServiceInfo serviceInfo, params object[] existingObjects)
        {
            if (serviceInfo.ImplementationInstance != null)
            {
                return serviceInfo.ImplementationInstance;
            }

            var implementationInstance = CreateTransient(serviceInfo, existingObjects);

            if (implementationInstance == null)
            {
                return null;
            }

            // ServiceInfo exposes ImplementationInstance with a private setter, so the cached
            // object is stored by replacing the entry. The new entry goes to the end of the list,
            // which does not affect the ServiceType lookup.
            var newServiceInfo = new ServiceInfo(serviceInfo.ServiceType, serviceInfo.ImplementationType, serviceInfo.Lifetime, implementationInstance);

            m_serviceInfos.Remove(serviceInfo);
            m_serviceInfos.Add(newServiceInfo);

            return implementationInstance;
        }

        private object[]? CreateParameters(ParameterInfo[] parameterInfos, params object[] existingObject)
        {
            // Each passed object must have a distinct runtime type; for example, two strings cause
            // an empty argument array to be returned.
            if (existingObject.Select(x => x.GetType()).Distinct().Count() != existingObject.Length)
            {
                Logger.LogError("Обнаружено несколько объектов с одинаковым типом.");
                return new object[0];
            }

            var list = new List<object?>(parameterInfos.Length);

            foreach (var parameterInfo in parameterInfos)
            {
                // Value-type parameters such as int or a struct are refused, because arguments can
                // come only from objects or services.
                if (!parameterInfo.ParameterType.IsInterface && !parameterInfo.ParameterType.IsClass)
                {
                    Logger.LogError("Параметр {0} не является интерфейсом или классом", parameterInfo);
                    return null;
                }

                // Arguments are matched in this order: an object whose runtime type is exactly the
                // parameter type, then the only object assignable to it, then the container. With
                // a parameter of type IFoo and existing objects [Foo] where Foo implements IFoo,
                // the exact match fails and the assignable match picks Foo. If two objects
                // implement IFoo, the value is resolved from the container instead.
                var item = existingObject.FirstOrDefault(x => x.GetType() == parameterInfo.ParameterType);

                if (item == null)
                {
                    var items = existingObject.Where(x => parameterInfo.ParameterType.IsInstanceOfType(x));

                    if (items.Count() == 1)
                    {
                        item = items.FirstOrDefault();
                    }
                }

                if (item == null)
                {
                    // Nested resolution receives the same existingObject values, so they can also
                    // fill deeper constructors.
                    item = TryGetService(parameterInfo.ParameterType, existingObject);
                }

                if (item == null)
                {
                    Logger.LogError("Тип {0} не зарегистрирован в контейнере", parameterInfo.ParameterType);
                    return null;
                }

                list.Add(item);
            }

            return list.ToArray();
        }

        private object? GetSingleton(ServiceInfo serviceInfo, params object[] existingObjects)
        {
            if (serviceInfo.ImplementationInstance != null)
            {
                return serviceInfo.ImplementationInstance;
            }

            var implementationInstance = CreateTransient(serviceInfo, existingObjects);

            if (implementationInstance == null)
            {
                return null;
            }

            var newServiceInfo = new ServiceInfo(serviceInfo.ServiceType, serviceInfo.ImplementationType, serviceInfo.Lifetime, implementationInstance);

            m_serviceInfos.Remove(serviceInfo);
            m_serviceInfos.Add(newServiceInfo);

            return implementationInstance;
        }
    }
}
