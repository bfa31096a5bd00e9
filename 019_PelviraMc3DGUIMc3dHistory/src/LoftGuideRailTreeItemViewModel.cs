/*
 * A leaf tree item for one guide rail of a loft feature, addressed by its index. It highlights and
 * unhighlights that rail on the LoftFeature reached through the parent loft feature item.
 */
using Pelvira;
using System.Collections.Generic;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a loft feature guide rail.
    /// </summary>
    public class LoftGuideRailTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        public LoftGuideRailTreeItemViewModel(int guideRailIndex)
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_LoftGuideRail;
            Name = Resources.LoftGuideRailTreeItemName;
            GuideRailIndex = guideRailIndex;
        }

        public int GuideRailIndex { get; private set; }

        /// <summary>
        /// Returns null when the parent is not a loft feature item or its object does not resolve.
        /// Highlighting calls then do nothing.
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
                loftFeature.HighlightGuideRail(GuideRailIndex);
        }

        public override void UnhighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();
            if (loftFeature == null)
                return;

            // re-highlight every highlighted guide rail that is not this one
            var indices = loftFeature.GetHighlightedGuideRailIndices();
            // Example: with rails 0, 2 and 3 highlighted and this item being 2, all are cleared
            // and then 0 and 3 are highlighted again. If this rail was not highlighted, the same
            // set is restored.
            indices.Remove(GuideRailIndex);

            loftFeature.UnhighlightGuideRails();

            foreach (var i in indices)
                loftFeature.HighlightGuideRail(i);
        }
    }
}
