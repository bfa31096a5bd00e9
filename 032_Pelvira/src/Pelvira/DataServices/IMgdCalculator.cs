/*
 * Contract for placing and editing an object under a parent window; each call reports an hresult.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.DataServices
{
    public interface IMgdCalculator
    {
        hresult PlaceObject(McEntity.PlaceFlags lInsertType, System.Windows.Forms.IWin32Window wnd);
        hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag, System.Windows.Forms.IWin32Window wnd);
    }
}
