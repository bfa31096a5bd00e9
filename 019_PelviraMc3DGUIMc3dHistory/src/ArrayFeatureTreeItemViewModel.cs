/*
 * Builds the history-tree node for array features: circular patterns, rectangular patterns and
 * mirrors. The constructor picks the icon from the feature's type. Each children refresh rebuilds
 * the list as one source folder followed by one occurrence node per array element. The source
 * folder is created once and kept across refreshes, so its state survives rebuilds. A state update
 * runs the base update first and then updates every child again.
 */
using Pelvira;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// MirrorFeature, CircularPatternFeature and RectangularPatternFeature ViewModel
    /// </summary>
    public class ArrayFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        /// <summary>
        /// Null until the first children refresh creates it, then reused on every later refresh.
        /// </summary>
        public ArraySourceFolderTreeItemViewModel SourceItemsFolder { get; private set; }


        /// <summary>
        /// Types are tested in the order circular, rectangular, mirror; a feature matching none of
        /// them keeps the base class icon.
        /// </summary>
        public ArrayFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // image index
            if (IsObjectOfType<CircularPatternFeature>())
                ImageIndex = Mc3dHistory.ImageIndex.TI_CircularPattern;
            else
                if (IsObjectOfType<RectangularPatternFeature>())
                    ImageIndex = Mc3dHistory.ImageIndex.TI_RectangularPattern;
                else
                    if (IsObjectOfType<MirrorFeature>())
                        ImageIndex = Mc3dHistory.ImageIndex.TI_Mirror;
        }


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // update occurrences
            foreach (IItemViewModel item in Items)
                ((TreeItemViewModel)item).UpdateState();
        }


        /// <summary>
        /// If the object is not an ArrayFeature, the method returns at once and the old children
        /// stay in place.
        /// </summary>
        protected override void UpdateChildrenOverride()
        {
            ArrayFeature arrFeature = GetObjectOfType<ArrayFeature>();

            if (arrFeature == null)
                return;

            RemoveAllChildren();

            // source items folder (always only first)
            if (SourceItemsFolder != null)
            {
                // Children were just cleared, so Add puts the reused folder first, just as
                // Insert(0) does on the first pass.
                if (Add(SourceItemsFolder))
                {
                    SourceItemsFolder.UpdateState();
                    SourceItemsFolder.LoadChildren();
                }
            }
            else
            { 
                SourceItemsFolder = new ArraySourceFolderTreeItemViewModel();
                if (Insert(0, SourceItemsFolder))
                {
                    SourceItemsFolder.UpdateState();
                    SourceItemsFolder.LoadChildren();
                }
            }


            // occurrences
            int size1 = arrFeature.Size1;
            int size2 = arrFeature.Size2;

            // Occurrences are added row by row. With Size1 = 2 and Size2 = 3 the order is
            // (0,0),(0,1),(0,2),(1,0),(1,1),(1,2), six nodes in all. A zero size adds none.
            for (int i = 0; i < size1; i++)
                for (int j = 0; j < size2; j++)
                {
                    OccurrenceTreeItemViewModel occurItem = 
                        new OccurrenceTreeItemViewModel(new ArrayElementIndex(i, j));

                    if (Add(occurItem))
                        occurItem.UpdateState();
                }
        } // UpdateChildrenOverride
    } // class ArrayFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
