/*
 * Offers a typed GetService that returns null when the service is unregistered.
 */
namespace System
{
    public static class IServiceProviderExtension
    {
        public static T GetService<T>(this IServiceProvider provider) where T:class
        {
            return provider.GetService(typeof(T)) as T;
        }
    }
}
