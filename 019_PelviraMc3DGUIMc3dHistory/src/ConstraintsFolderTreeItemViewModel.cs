/*
 * A constraints folder, hidden while empty, whose caption depends on whether it is private and on
 * where it sits in the tree. A private folder uses the plain constraints caption. A public folder
 * looks at its parent and possibly its grandparent for the TreeViewModel root, and is named after
 * the top host document's file. Otherwise it is named after the ancestor it reached, or gets the
 * plain caption when it has no parent.
 */
using System.ComponentModel;
using System.IO;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ConstraintsFolderTreeItemViewModel : FolderTreeItemViewModel 
    {
        #region Constructors
        /// <summary>
        /// The private flag is fixed here. The caption stays empty until UpdateStateOverride sets
        /// it.
        /// </summary>
        public ConstraintsFolderTreeItemViewModel(bool bPrivate)
            : base(string.Empty)
        {
            _bPrivate = bPrivate;
            IsVisible = false;
            ((INotifyPropertyChanged)Items).PropertyChanged += Items_PropertyChanged;
        }
        #endregion

        #region Public properties
        public bool IsPrivate
        {
            get
            {
                return _bPrivate;
            }
        }

        public bool IsPublic
        {
            get
            {
                return !_bPrivate;
            }
        }
        #endregion

        #region Protected methods
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            if (_bPrivate)
            {
                Name = Resources.ConstraintsFolderTreeItemName;
                return;
            }

            // Climbs at most one extra level. If Parent is the root, it is used directly;
            // otherwise Parent.Parent is tried. For example, with this folder under a component
            // under the root, self becomes the root. With deeper nesting, self ends up as the
            // grandparent, and its Name is used in the caption.
            TreeItemViewModel self = Parent;
            if (self != null && !(self is TreeViewModel))
            {
                self = self.Parent;
            }
            if (self is TreeViewModel)
            {
                string docName = string.Empty;
                {
                    McDocument doc;
                    McObjectId id = ((TreeViewModel)self).DocumentId;
                    // IdHostTopDoc is used so that a folder inside a nested document shows the
                    // topmost document's name. GetFileNameWithoutExtension drops both the
                    // directory and the extension.
                    id = id.IdHostTopDoc;
                    doc = id.GetObjectOfType<McDocument>();
                    if( doc != null ) docName = Path.GetFileNameWithoutExtension( doc.Name );
                }

                if (!string.IsNullOrEmpty(docName))
                {
                    Name = Resources.ConstraintsInFolderTreeItemName + ' ' + docName;
                }
                else
                {
                    // If no McDocument is found or its name is empty, the generic assembly caption
                    // is used.
                    Name = Resources.ConstraintsInAssemblyFolderTreeItemName;
                }
            }
            else if(self != null)
            {
                Name = Resources.ConstraintsInFolderTreeItemName + ' ' + self.Name;
            }
            else
            {
                Name = Resources.ConstraintsFolderTreeItemName;
            }
        }
        #endregion

        #region Auxiliary methods
        private void Items_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEmpty")
            {
                IsVisible = !Items.IsEmpty;
            }
        }
        #endregion

        #region Data
        private bool _bPrivate;
        #endregion
    }
}
