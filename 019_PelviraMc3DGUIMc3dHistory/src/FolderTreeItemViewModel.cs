/*
 * Tree item for a named folder whose icon switches between open and closed images whenever its
 * expanded state changes.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class FolderTreeItemViewModel : TreeItemViewModel
	{
		public FolderTreeItemViewModel(string folderName)
		{
			Name = folderName;

			UpdateImageIndex();
		}

		public override bool IsExpanded
		{
			get { return base.IsExpanded; }
			set
			{
				// Only a real change refreshes the icon; the constructor sets it once for the
				// initial state.
				if (base.IsExpanded != value)
				{
					base.IsExpanded = value;

					UpdateImageIndex();
				}
			}
		}

		private void UpdateImageIndex()
		{
			ImageIndex = IsExpanded ? ImageIndex.TI_OpenedFolder : ImageIndex.TI_ClosedFolder;
		}
	}
}
