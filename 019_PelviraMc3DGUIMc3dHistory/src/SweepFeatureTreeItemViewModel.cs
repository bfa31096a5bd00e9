/*
 * Shows a sweep (extrude-along-path) feature with up to two children: the sketch that owns the
 * profile and a node for the sweep path. The sketch node is reused across refreshes when it still
 * refers to the same sketch. The path node is always created anew from the current path geometry.
 */
using System.Collections.Generic;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SweepFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public SweepFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_Sweep;
        }


        protected override void UpdateChildrenOverride()
        {
            ExtrudeAlongPathFeature sweepFeature = GetObjectOfType<ExtrudeAlongPathFeature>();

            if (sweepFeature == null)
                return;

            // there can be only two children!
            PlanarSketchTreeItemViewModel oldSketchItem = null;

            // Takes the first sketch node among the children, whatever its position, because the
            // path node may sit beside it.
            foreach (TreeItemViewModel item in Items)
                if (item is PlanarSketchTreeItemViewModel)
                { 
                    // re-use old item
                    oldSketchItem = (PlanarSketchTreeItemViewModel) item;
                    break;
                }

            RemoveAllChildren();


            SketchProfile profile = sweepFeature.Profile;

            if (profile != null)
            { 
                // re-use old item
                if (oldSketchItem != null && oldSketchItem.ObjectId == profile.ParentSketchID)
                {
                    if (Add(oldSketchItem))
                        oldSketchItem.UpdateState();
                }
                else
                {
                    oldSketchItem = new PlanarSketchTreeItemViewModel(profile.ParentSketchID);
                    if (Add(oldSketchItem))
                        oldSketchItem.UpdateState();
                }
            }


            // is path added
            List<McGeomParam> pathGeoms = sweepFeature.GetPath();

            // A null or empty path adds no path node.
            if (pathGeoms != null && pathGeoms.Count > 0)
            {
                List<McObjectId> pathIds = new List<McObjectId>();

                // Null entries are skipped. For example, a path of three params with one null
                // gives a path node holding two IDs.
                foreach (McGeomParam param in pathGeoms)
                    if (param != null)
                        pathIds.Add(param.ID);

                SweepPathTreeItemViewModel pathItem = new SweepPathTreeItemViewModel(pathIds.ToArray());

                if (Add(pathItem))
                    pathItem.UpdateState();
            }
        }
    }
}
