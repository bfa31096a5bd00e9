using Pelvira;

namespace Pelvira.Runtime
{
    /// <summary>
    /// Adds InitializeUI to the Initialize and Terminate pair inherited from IExtensionApplication.
    /// </summary>
    public interface IUIExtensionApplication : IExtensionApplication
    {
		void InitializeUI();
    }
}
