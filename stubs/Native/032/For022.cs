// Stand-in for the native entry points 022_PelviraArchitecture calls through its NativeMethods
// class: registering an entity type with its object container in the engine's local database.
// Plain: the engine's database is not here.
namespace Pelvira.Architecture
{
    public static class NativeMethods
    {
        public static void RegisterEntityObjectContainer(System.Guid entityTypeId, System.Guid managerTypeId, string path, string name) { }
    }
}
