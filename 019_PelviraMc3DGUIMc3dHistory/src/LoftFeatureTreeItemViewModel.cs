/*
 * Shows a loft feature with one child per section, followed by either a path node or guide-rail
 * nodes depending on the loft type. Every children refresh discards the old nodes and builds new
 * ones.
 */
using Pelvira;
using Pelvira.ApplicationServices;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class LoftFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public LoftFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_Loft;
        } // ctor


        protected override void UpdateChildrenOverride()
        {
            LoftFeature feature = GetObjectOfType<LoftFeature>();

            if (feature == null)
                return;

            RemoveAllChildren();

            // sections
            LoftSectionTreeItemViewModel section;

            // base
            section = new LoftSectionTreeItemViewModel(LoftFeature.BaseSectionIndex);
            // The base section uses LoftFeature.BaseSectionIndex, while the tool sections below
            // are numbered from zero.
            if (Add(section))
                section.UpdateState();

            // tool sections
            for (int sectCount = feature.SectionsCount - 1, i = 0; i < sectCount; i++)
            {
                // SectionsCount includes the base section. With 4 sections, the node gets the base
                // plus tool sections 0, 1 and 2; a count of 0 or 1 adds no tool sections.
                section = new LoftSectionTreeItemViewModel(i);
                if (Add(section))
                    section.UpdateState();
            }


            // -- path and rails ---------------------------------------------
            if (feature.LoftType == LoftType.WithCenterLine)
            {
                // path
                LoftPathTreeItemViewModel pathItem = new LoftPathTreeItemViewModel();
                // Only a WithCenterLine loft gets this path node.
                if (Add(pathItem))
                    pathItem.UpdateState();
            }

            // Only a WithRails loft gets rail nodes, one for each of GuideRailsCount, indexed from
            // zero. Other loft types get neither a path nor rails.
            if (feature.LoftType == LoftType.WithRails)
            {
                // guide rails
                for (int railsCount = feature.GuideRailsCount, i = 0; i < railsCount; i++)
                {
                    LoftGuideRailTreeItemViewModel railsItem = new LoftGuideRailTreeItemViewModel(i);
                    if (Add(railsItem))
                        railsItem.UpdateState();
                }
            } // rails and path
        } // UpdateChildrenOverride
    } // class LoftFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
