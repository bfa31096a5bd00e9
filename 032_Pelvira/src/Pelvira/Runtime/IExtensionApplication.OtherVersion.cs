using Pelvira;

namespace Pelvira.Runtime
{
    /// <summary>
    /// Declares a pair of calls, Initialize and Terminate, that take no arguments and return
    /// nothing.
    /// </summary>
    public interface IExtensionApplication
    {
		void Initialize();

		void Terminate();
    }
}
