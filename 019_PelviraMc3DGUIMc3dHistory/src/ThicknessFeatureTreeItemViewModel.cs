/*
 * Shows a thin-walled body feature without children. The node is hidden when the body is built on
 * a host feature, unless the tree is in debug mode.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ThicknessFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public ThicknessFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            ImageIndex = Mc3dHistory.ImageIndex.TI_ThinWalledBody;

            // no children
            CanHaveItems = false;
        }


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            TreeViewModel tree = Tree as TreeViewModel;
            bool isInDebugMode = tree != null && tree.IsInDebugMode;

            McObjectId baseFeatureId = McObjectId.Null;

            // create sketch
            ThicknessFeature thickness = GetObjectOfType<ThicknessFeature>();
            if (thickness != null)
                baseFeatureId = thickness.HostFeatureID;

            // Visible when HostFeatureID is null or debug mode is on. If the object is not a
            // ThicknessFeature, the ID stays null, so the node stays visible.
            IsVisible = baseFeatureId.IsNull | isInDebugMode;
        } // UpdateStateOverride
    } // class ThicknessFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
