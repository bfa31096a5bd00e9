/*
 * A settable visibility flag; IMcIfcEntity inherits it.
 */
namespace Pelvira.Ifc.IfcViewer
{
    public interface IVisible
    {
        bool IsVisible { get; set; }
    }
}
