/*
 * A constraints folder that stays hidden until it holds a child and whose caption depends on its
 * privacy and position in the tree. A private folder always uses the plain constraints caption. A
 * public folder looks at its parent, or at its grandparent when the parent is not the tree root.
 * At the tree root it names itself after the top host document's file name; elsewhere it names
 * itself after that ancestor.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using System.ComponentModel;
using System.IO;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a folder containing constraints.
    /// </summary>
    public class ConstraintsFolderTreeItemViewModel : FolderTreeItemViewModel
    {
        /// <summary>
        /// Set once in the constructor; it selects the caption rule in UpdateStateOverride.
        /// </summary>
        private bool _bPrivate;

        public ConstraintsFolderTreeItemViewModel(bool bPrivate) : base(string.Empty)
        {
            _bPrivate = bPrivate;
            IsVisible = false;
            Items.PropertyChanged += new PropertyChangedEventHandler(Items_PropertyChanged);
        }

        public bool IsPrivate {  get { return _bPrivate;} }
        public bool IsPublic { get { return !_bPrivate; } }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            if(_bPrivate)
            {
                Name = Resources.ConstraintsFolderTreeItemName;
                return;
            }

            // Climbs at most one extra level, so a tree root three or more levels up is never
            // found.
            TreeItemViewModel parent = Parent;
            if (parent != null && !(parent is TreeViewModel))
                parent = parent.Parent;

            if(parent is TreeViewModel)
            {
                string docName = string.Empty;
                McObjectId docId = ((TreeViewModel)parent).DocumentId;
                // The top host document of the tree's document supplies the name. For a document
                // named Gearbox.xyz, the caption gets " Gearbox" after the resource text.
                docId = docId.IdHostTopDoc;

                McDocument doc = docId.GetObjectOfType<McDocument>();
                if (doc != null)
                    docName = System.IO.Path.GetFileNameWithoutExtension(doc.Name);

                // An empty file name, or a missing document, falls back to the assembly-level
                // caption.
                if(!string.IsNullOrEmpty(docName))
                    Name = Resources.ConstraintsInFolderTreeItemName+" "+docName;
                else
                    Name = Resources.ConstraintsInAssemblyFolderTreeItemName;
            }
            else if(parent != null)
            {
                // This ancestor is the grandparent; if the grandparent is null, the next branch
                // uses the plain caption instead.
                Name = Resources.ConstraintsInFolderTreeItemName + " " + parent.Name;
            }
            else
                Name = Resources.ConstraintsFolderTreeItemName;
        }

        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(Items.IsEmpty))
            {
                IsVisible = !Items.IsEmpty;
            }
        }
    }
}
