/*
 * Async per-server checks that return a bool for module update or incompatibility.
 */
using System.Threading.Tasks;

namespace lanneren.Drive.CustomHttp
{
    public delegate Task<bool> ExtensionModuleHasUpdateEventHandler(string server);

    public delegate Task<bool> ExtensionModuleIncompatibleEventHandler(string server);
}
