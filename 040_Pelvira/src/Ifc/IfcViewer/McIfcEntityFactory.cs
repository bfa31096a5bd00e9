using Pelvira.DatabaseServices;
using Pelvira.Ifc.IfcViewer.Tools;

namespace Pelvira.Ifc.IfcViewer
{
    /// <summary>
    /// Creates new <see cref="McIfcEntity"/> instances.
    /// </summary>
    internal class McIfcEntityFactory : IFactory<IMcIfcEntity>
    {
        /// <summary>
        /// Every call returns a new, separate entity; nothing is cached or shared.
        /// </summary>
        public IMcIfcEntity Create()
        {
            return new McIfcEntity();
        }
    }
}
