/*
 * A leaf tree item for one section of a loft feature, addressed by its index. Highlighting goes
 * through the LoftFeature reached via the parent loft feature item.
 */
using Pelvira;
using System.Collections.Generic;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a loft feature section.
    /// </summary>
    public class LoftSectionTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        public LoftSectionTreeItemViewModel(int sectionIndex)
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_LoftSection;
            Name = Resources.LoftSectionTreeItemName;
            SectionIndex = sectionIndex;
        }

        public int SectionIndex { get; private set; }

        /// <summary>
        /// Returns null when the parent is not a loft feature item or its object does not resolve.
        /// Highlighting is then skipped.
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
                loftFeature.HighlightSection(SectionIndex);
        }

        public override void UnhighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();
            if (loftFeature == null)
                return;

            // re-highlight every highlighted section that is not this one
            var indices = loftFeature.GetHighlightedSectionIndices();
            // Example: with sections 1, 4 and 5 highlighted and this item being 4, all are cleared
            // and 1 and 5 are highlighted again. An index that was not highlighted leaves the set
            // unchanged.
            indices.Remove(SectionIndex);

            loftFeature.UnhighlightSections();

            foreach (var i in indices)
                loftFeature.HighlightSection(i);
        }
    }
}
