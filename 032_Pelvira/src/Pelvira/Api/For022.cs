// API members 022_PelviraArchitecture calls that the API lacked.
namespace Pelvira.DatabaseServices
{
    public partial class McEntity
    {
        /// <summary>Places the object with the default insertion mode.</summary>
        public virtual hresult PlaceObject()
        {
            return PlaceObject(PlaceFlags.eNone);
        }
    }
}
