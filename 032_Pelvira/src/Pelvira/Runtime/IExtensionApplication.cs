namespace Pelvira.Runtime
{
    /// <summary>
    /// Interface for .NET based extension applications.
    /// </summary>
    public interface IExtensionApplication
    {
        /// <summary>
        /// This method is called when the CSharp module is loaded.
        /// </summary>
        void Initialize();
        /// <summary>
        /// This method is called when the CSharp module is unloaded.
        /// </summary>
        void Terminate();
    }
}
