/*
 * Shows thread data for an object that is either a ThreadFeature or a HoleFeature whose thread is
 * read through GetThread. The node's value shows the thread designation. Threads tied to a
 * standard part are visible only in debug mode.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ThreadFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public ThreadFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false;
            ImageIndex = Mc3dHistory.ImageIndex.TI_Thread;
        }


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            ThreadFeature feature = GetObjectOfType<ThreadFeature>();
            // hole feature
            if (feature == null)
            { 
                HoleFeature holeFeature = GetObjectOfType<HoleFeature>();
                if (holeFeature != null)
                    feature = holeFeature.GetThread();

                if (feature == null)
                    return;

                // The name is copied only in the hole case; a direct ThreadFeature keeps the base
                // name.
                Name = feature.Name;
            }

            Value = feature.Designation;

            // visible in debug mode 
            if (feature.RelatesToStdPart)
            { 
                TreeViewModel tree = Tree as TreeViewModel;
                IsVisible = tree.IsInDebugMode;
            }
        } // UpdateStateOverride
    } // class ThreadFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
