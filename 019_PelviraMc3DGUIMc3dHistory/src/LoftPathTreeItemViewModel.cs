/*
 * A leaf tree item for the single path of a loft feature. It toggles the path highlight on the
 * LoftFeature reached through its parent loft feature item; there is no index, so unhighlighting
 * just clears the path highlight.
 */
using Pelvira;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a loft feature path.
    /// </summary>
    public class LoftPathTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        public LoftPathTreeItemViewModel()
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_ExtrudePath;
            Name = Resources.LoftPathTreeItemName;
        }

        /// <summary>
        /// Returns null when the parent is not a loft feature item or its object does not resolve.
        /// Both highlight overrides then do nothing.
        /// </summary>
        public LoftFeature GetLoftFeature()
        {
            LoftFeatureTreeItemViewModel loftItem = Parent as LoftFeatureTreeItemViewModel;
            if (loftItem == null)
                return null;

            return loftItem.GetObjectOfType<LoftFeature>();
        }

        public override void HighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();
            if (loftFeature != null)
                loftFeature.HighlightPath();
        }

        public override void UnhighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();
            if (loftFeature != null)
                loftFeature.UnhighlightPath();
        }
    }
}
