/*
 * Fallback node for custom features: it has no children, shows the unknown icon, and displays the
 * feature's _SystemName as its name.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class UnknownFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public UnknownFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false;
            ImageIndex = Mc3dHistory.ImageIndex.TI_Unknown;
        }


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            McCustom3dFeature feature = ObjectId.GetObjectOfType<McCustom3dFeature>();
            // When the object is not a McCustom3dFeature, the base name stays.
            if (feature != null)
                Name = feature._SystemName;
        }
    }
}
