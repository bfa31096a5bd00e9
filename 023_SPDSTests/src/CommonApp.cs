using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Pelvira.Runtime;

namespace SPDSTests
{
    /// <summary>
    /// Класс плагина
    /// </summary>
    class CommonApp : IExtensionApplication
    {
        /// <summary>
        /// Метод инициализации плагина
        /// </summary>
        public void Initialize()
        {
            // nameof keeps the printed name in step with the namespace if the namespace is
            // renamed.
            McContext.ShowNotification("\r" + nameof(SPDSTests) + " INITIALIZED\r\n");
        }

        /// <summary>
        /// Метод завершения плагина
        /// </summary>
        public void Terminate()
        {
        }
    }
}
