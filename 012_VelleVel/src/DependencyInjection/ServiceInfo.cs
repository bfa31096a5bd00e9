using System;

namespace VelleVel.DependencyInjection
{
    /// <summary>
    /// Объект, содержащий информацию о зависимой службе.
    /// </summary>
    public class ServiceInfo
    {
        public ServiceInfo(Type serviceType, Type implementationType, ServiceLifetime lifetime, object implementationInstance)
        {
            ImplementationType = implementationType;
            ServiceType = serviceType;
            Lifetime = lifetime;
            ImplementationInstance = implementationInstance;
        }

        /// <summary>
        /// Реализация типа службы.
        /// </summary>
        public Type ImplementationType { get; private set; }

        /// <summary>
        /// Тип службы, которая будет запрашиваться клиентами.
        /// </summary>
        public Type ServiceType { get; private set; }

        /// <summary>
        /// Время жизни зависимого сервиса.
        /// </summary>
        public ServiceLifetime Lifetime { get; private set; }

        /// <summary>
        /// Экземпляр реализации.
        /// </summary>
        public object ImplementationInstance { get; private set; }

        /// <summary>
        /// Удаляет экземпляр реализации.
        /// </summary>
        internal void RemoveScopeInstance()
        {
            // Only scoped instances are released here; singleton and transient entries keep their
            // instance value untouched.
            if (Lifetime != ServiceLifetime.Scope)
            {
                return;
            }

            (ImplementationInstance as IDisposable)?.Dispose();

            // Clearing the instance makes the next Scope request build a new object.
            ImplementationInstance = null;
        }
    }
}
