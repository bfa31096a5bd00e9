namespace Pelvira.Runtime
{
    /// <summary>
    /// Inherits from IExtensionApplication, to initialize UI (Menus)
    /// </summary>
    public interface IUIExtensionApplication : IExtensionApplication
    {
        /// <summary>
        /// This method is called when the CSharp module is loaded.
        /// </summary>
        void InitializeUI();
    }
}
