/*
 * Leaf node for a weld that derives from ObjectTreeItemViewModel rather than the history item
 * base. On every state update it resets its name to the Weld resource and its icon to the weld
 * image.
 */
using System;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class Weld3dTreeItemViewModel : ObjectTreeItemViewModel
    {
        public static readonly Guid KmWeld3dClassId = new Guid("{5EB67E57-4431-4E2A-85A1-24DE7BB3B89d}");

        public Weld3dTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            CanHaveItems = false;
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            Name = Resources.Weld;

            this.ImageIndex = ImageIndex.TI_Weld;
        }
    }
}
