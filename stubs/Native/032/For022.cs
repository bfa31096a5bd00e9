// Stand-in for the native entry points 022_PelviraArchitecture calls through its NativeMethods
// class: registering an entity type with its object container in the engine's local database.
// Plain: the engine's database is not here.
namespace Pelvira.Architecture
{
    public static class NativeMethods
    {
        public static void RegisterEntityObjectContainer(System.Guid entityTypeId, System.Guid managerTypeId, string path, string name) { }
        // Saves the object as a template in the engine's local database.
        public static void McSaveObjectAsTemplate(Pelvira.DatabaseServices.McEntity entity, string name) { }
    }
}
namespace Pelvira.DataServices
{
    public partial class Connection
    {
        // The database's element browser: no database is here, so nothing is chosen.
        public System.Collections.Generic.ICollection<Element> ShowElementBrowseDialog(ElementFilter filter, System.IntPtr parent) { return new System.Collections.Generic.List<Element>(); }
    }

    public partial class McDataBaseObjectManagerBase
    {
        // Loads the object of a database element: the engine's database is not here (null).
        public Pelvira.DatabaseServices.McDbEntity LoadObject(Element element, object context) { return null; }
    }
}
