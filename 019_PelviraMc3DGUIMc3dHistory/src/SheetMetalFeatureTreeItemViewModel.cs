/*
 * Shows a sheet-metal custom feature, taking its icon from the feature's system name and listing
 * the planar sketches that own its profiles. Each state update runs the base update, which
 * rebuilds the children. It then clears CanHaveItems when the feature has no profiles and looks
 * the icon up in the name table. A children refresh keeps the old nodes, clears the list and adds
 * one sketch node per profile. An old node is reused when its ID equals the profile's parent
 * sketch.
 */
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.ApplicationServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SheetMetalFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        /// <summary>
        /// Maps a feature's _SystemName to its icon. It is filled per instance in the constructor,
        /// and names match exactly, case-sensitively.
        /// </summary>
        Dictionary<string, ImageIndex> FeatureNameToImageIndexMap;


        public SheetMetalFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            FeatureNameToImageIndexMap = new Dictionary<string, ImageIndex> {
                {"SmBead", Mc3dHistory.ImageIndex.TI_SheetBead},
                {"SmBend", Mc3dHistory.ImageIndex.TI_SheetBend},
                {"SmBendByEdges", Mc3dHistory.ImageIndex.TI_SheetBendByEdges},
                {"SmBendOverSegment", Mc3dHistory.ImageIndex.TI_SheetBendOverSegment},
                {"SmCorner", Mc3dHistory.ImageIndex.TI_SheetCorner},
                {"SmCurling", Mc3dHistory.ImageIndex.TI_SheetCurling},
                {"SmEdge", Mc3dHistory.ImageIndex.TI_SheetEdge},
                {"SmHole", Mc3dHistory.ImageIndex.TI_SheetHole},
                {"SmJalousie", Mc3dHistory.ImageIndex.TI_SheetJalousie},
                {"SmJog", Mc3dHistory.ImageIndex.TI_SheetJog},
                {"SmJointBend", Mc3dHistory.ImageIndex.TI_SheetJointBend},
                {"SmJumper", Mc3dHistory.ImageIndex.TI_SheetJumper},
                {"SmPlate", Mc3dHistory.ImageIndex.TI_SheetPlate},
                {"SmReamer", Mc3dHistory.ImageIndex.TI_SheetReamer},
                {"SmRib", Mc3dHistory.ImageIndex.TI_SheetRib},
                {"SmRuledSolid", Mc3dHistory.ImageIndex.TI_SheetRuledSolid},
                {"SmRuledLine", Mc3dHistory.ImageIndex.TI_SheetRuledLine},
                {"SmSheetSolid", Mc3dHistory.ImageIndex.TI_SheetSolid},
                {"SmStamp", Mc3dHistory.ImageIndex.TI_SheetStamp},
                {"SmUnbend", Mc3dHistory.ImageIndex.TI_SheetUnbend},
            };
            // Placeholder icon, kept until the first state update reads the system name.
            ImageIndex = Mc3dHistory.ImageIndex.TI_Unknown;
        }


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            McCustom3dFeature customFeature = ObjectId.GetObjectOfType<McCustom3dFeature>();
            if (customFeature == null)
                return;

            List<McObjectId> profilesIds = customFeature.GetProfiles();
            // A null or empty profile list means the node has no children.
            if (profilesIds == null || profilesIds.Count == 0)
                CanHaveItems = false;

            ImageIndex imageIndex;
            // A system name that is not in the map shows TI_Unknown.
            if (!FeatureNameToImageIndexMap.TryGetValue(customFeature._SystemName, out imageIndex))
                imageIndex = Mc3dHistory.ImageIndex.TI_Unknown;

            ImageIndex = imageIndex;
        } // UpdateStateOverride


        protected override void UpdateChildrenOverride()
        {
            McCustom3dFeature customFeature = ObjectId.GetObjectOfType<McCustom3dFeature>();
            if (customFeature == null)
                return;

            // remember old children
            List<IItemViewModel> oldItems = Items.ToList();
            RemoveAllChildren();


            // get profiles ids 
            List<McObjectId> profilesIds = customFeature.GetProfiles();
            // Null profiles leave the node empty after the clear above.
            if (profilesIds == null)
                return;


            // create new items
            foreach (McObjectId profileId in profilesIds)
            {
                // IDs that do not resolve to a SketchProfile are skipped.
                SketchProfile profile = profileId.GetObjectOfType<SketchProfile>();
                if (profile != null)
                {
                    McObjectId parentSketchId = profile.ParentSketchID;

                    // search old item
                    PlanarSketchTreeItemViewModel sketchItem = null;
                    // Old nodes are searched but not removed from oldItems, so profiles sharing
                    // one parent sketch all find the same node.
                    foreach (IItemViewModel item in oldItems)
                        if (item is PlanarSketchTreeItemViewModel &&
                            ((PlanarSketchTreeItemViewModel) item).ObjectId == parentSketchId)
                        {
                            sketchItem = (PlanarSketchTreeItemViewModel) item;
                            break;
                        } // if

                    // create new item
                    if (sketchItem == null)
                        sketchItem = new PlanarSketchTreeItemViewModel(parentSketchId);
                    if (Add(sketchItem))
                        sketchItem.UpdateState();
                }
            } // foreach
        } // UpdateChildrenOverride
    } // class SheetMetalFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
