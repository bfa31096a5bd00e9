// Members of the object API that 001 (the drawing-symbol tests) calls and no file held.

namespace Pelvira.DatabaseServices
{
    public partial class McDbObject
    {
        /// <summary>Hands the object's changes to its document.</summary>
        public void Update() => McObjectManager.UpdateObject(this);
    }
}
