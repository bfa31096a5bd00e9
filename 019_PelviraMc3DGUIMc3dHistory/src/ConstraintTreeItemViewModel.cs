/*
 * Tree node for a 3D constraint. UpdateStateOverride reads the constraint object and copies its
 * status, icon, display name, type, parametric flag, value, expression, document and suppression
 * flags onto the node. Each of the five constraint property setters calls
 * UpdateConstraintTextValue, which formats the value through ConvertConstraintValueToText and
 * stores the text in Value. Highlighting draws the constraint's geometry only when its document is
 * the active sheet. It places that geometry with Tfm, a transform built by walking up the parent
 * chain through document nodes that are block references.
 */
using System;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Drawing.Geometry;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Wpf.ViewModels;
using Pelvira.Units;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ConstraintTreeItemViewModel : ObjectTreeItemViewModel
    {
        #region Private fields
        private Constraint3dType _constraintType;
        private bool _constraintIsStandard;
        private bool _constraintIsParametric;
        private double _constraintValue;
        private string _constraintValueExpression;
        /// <summary>
        /// Set only in UpdateStateOverride from the constraint's DocumentID, and not announced
        /// through NotifyPropertyChanged. Highlight compares it with the active sheet, and Tfm
        /// compares it with block-reference document nodes.
        /// </summary>
        private McObjectId _documentId;
        private string _statusMessage;
        #endregion
        #region Constructors
        public ConstraintTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false;
            // All fields still hold their defaults here, so ConstraintIsParametric is false and
            // the conversion returns true with null text. Value therefore starts as null.
            UpdateConstraintTextValue();
        }
        #endregion
        #region Properties
        public Constraint3dType ConstraintType
        {
            get
            {
                return _constraintType;
            }

            set
            {
                if (_constraintType != value)
                {
                    _constraintType = value;
                    NotifyPropertyChanged("ConstraintType");
                    // The displayed text depends on type, standard flag, parametric flag and
                    // value, so every real change re-derives Value. Setting the same value again
                    // skips both the notification and the text update.
                    UpdateConstraintTextValue();
                }
            }
        }
        public bool ConstraintIsStandard
        {
            get
            {
                return _constraintIsStandard;
            }

            set
            {
                if (_constraintIsStandard != value)
                {
                    _constraintIsStandard = value;
                    NotifyPropertyChanged("ConstraintIsStandard");
                    UpdateConstraintTextValue();
                }
            }
        }
        public bool ConstraintIsParametric
        {
            get
            {
                return _constraintIsParametric;
            }

            set
            {
                if (_constraintIsParametric != value)
                {
                    _constraintIsParametric = value;
                    NotifyPropertyChanged("ConstraintIsParametric");
                    UpdateConstraintTextValue();
                }
            }
        }
        public double ConstraintValue
        {
            get
            {
                return _constraintValue;
            }

            set
            {
                if (_constraintValue != value)
                {
                    _constraintValue = value;
                    NotifyPropertyChanged("ConstraintValue");
                    UpdateConstraintTextValue();
                }
            }
        }
        public string ConstraintValueExpression
        {
            get
            {
                return _constraintValueExpression;
            }

            set
            {
                if (_constraintValueExpression != value)
                {
                    _constraintValueExpression = value;
                    NotifyPropertyChanged("ConstraintValueExpression");
                    UpdateConstraintTextValue();
                }
            }
        }
        public McObjectId DocumentId
        {
            get
            {
                return _documentId;
            }
        }
        public string StatusMessage
        {
            get
            {
                // Empty text is reported as null, so bindings see null for both "" and null. The
                // setter still stores and notifies on a change between the two.
                return !String.IsNullOrEmpty(_statusMessage) ? _statusMessage : null;
            }

            set
            {
                if (_statusMessage != value)
                {
                    _statusMessage = value;
                    NotifyPropertyChanged("StatusMessage");
                }
            }
        }
        public Matrix3d Tfm
        {
            get
            {
                // The walk goes from the direct parent up to the root and uses only document nodes
                // that are block references. The first such node whose DocumentId differs from
                // this constraint's document is skipped, and every later one is pre-multiplied in
                // whatever its document. Example with parents A (same document), B (other
                // document), C (any document): A is applied, B sets skip and is left out, and C is
                // applied.
                Matrix3d matrix = Matrix3d.Identity;
                bool skip = false;
                for (TreeItemViewModel parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (parent.IsDocumentItem)
                    {
                        var document = (DocumentTreeItemViewModel)parent;
                        if (document.ObjectIsBlockReference)
                        {
                            if (!skip && DocumentId != document.DocumentId)
                                skip = true;
                            else
                                matrix = matrix.PreMultiplyBy(((DocumentTreeItemViewModel)parent).Tfm);
                        }
                    }
                }
                return matrix;
            }
        }
        #endregion
        #region Public methods
        public override void HighlightObject()
        {
            Highlight(true);
        }

        public override void UnhighlightObject()
        {
            Highlight(false);
        }

        /// <summary>
        /// A non-parametric constraint yields true with null text, so Value is cleared. Angles go
        /// through Ang2Str with MC_KOMPAS_DIM, and every other type goes through Lin2Str with
        /// MC_STANDARD when ConstraintIsStandard is set, otherwise MC_LAST. The formatter's result
        /// is returned as is, and UpdateConstraintTextValue only assigns Value when it is true.
        /// </summary>
        public bool ConvertConstraintValueToText(double constraintValue, out string text)
        {
            if (!ConstraintIsParametric)
            {
                text = null;
                return true;
            }

            if (ConstraintType == Constraint3dType.Angle)
                return UnitUtils.Ang2Str(constraintValue, out text,
                    dim: Mc.MC_KOMPAS_DIM);
            else
            {
                Pelvira.Units.Name name = ConstraintIsStandard ? Pelvira.Units.Name.MC_STANDARD : Pelvira.Units.Name.MC_LAST;
                return UnitUtils.Lin2Str(constraintValue, out text,
                    dim: name);
            }
        }
        #endregion
        #region Protected methods
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            // If the node is not bound to a constraint, only the base state is updated and every
            // constraint-specific property keeps its previous value.
            var constraint = this.GetObjectOfType<Mc3dConstraint>();
            if (constraint == null)
                return;

            // Ok and Warn count as healthy, and every other status flags the node.
            StatusIsNotOk = constraint.Status != HistoryItemStatus.Ok &&
                constraint.Status != HistoryItemStatus.Warn;
            // Ok and any status not listed fall to default and show no status image.
            switch (constraint.Status)
            {
                case HistoryItemStatus.Unknown: StatusImageIndex = ImageIndex.TIS_Unknown; break;
                case HistoryItemStatus.Error: StatusImageIndex = ImageIndex.TIS_Error; break;
                case HistoryItemStatus.NeedUpdate: StatusImageIndex = ImageIndex.TIS_NeedUpdate; break;
                case HistoryItemStatus.Erased: StatusImageIndex = ImageIndex.TIS_Erased; break;
                case HistoryItemStatus.Warn: StatusImageIndex = ImageIndex.TIS_Warning; break;
                default: StatusImageIndex = ImageIndex.None; break;
            }

            StatusMessage = constraint.SolvingStatusDescription;

            if (InternalTools.IsProVersion)
            {
                // A constraint listed under a constraints folder belongs to the folder's parent,
                // so the folder is stepped over. The owner's id is then left out of the name.
                // Example: constraint "Mate1" under part P linking P and Q is shown as "Mate1
                // (Q)".
                TreeItemViewModel owner = Parent;
                if (owner is ConstraintsFolderTreeItemViewModel)
                    owner = owner.Parent;

                McObjectId ownerId = McObjectId.Null;
                if (owner is ObjectTreeItemViewModel) ownerId = ((ObjectTreeItemViewModel)owner).ObjectId;

                var ids = new McObjectId[] { constraint.FirstObjectId, constraint.SecondObjectId, constraint.ThirdObjectId };
                string names = String.Empty;
                foreach (var id in ids)
                    if (!(id == ownerId))
                    {
                        var name = GetName(id);
                        // Ids whose name comes back empty add nothing, so no stray ", " or "()"
                        // appears. With no names at all, the plain constraint name is used.
                        if (!String.IsNullOrEmpty(name))
                        {
                            if (!String.IsNullOrEmpty(names))
                                names += ", ";
                            names += name;
                        }
                    }

                if (!String.IsNullOrEmpty(names))
                    names = " (" + names + ")";
                Name = constraint.Name + names;
            }
            else
                Name = constraint.Name;


            // Mate picks its icon from the Codirect flag. Types without a case leave ImageIndex
            // unchanged.
            switch (constraint.ConstraintType)
            {
                case Constraint3dType.Insert: ImageIndex = ImageIndex.TI_Insert3dConstraint; break;
                case Constraint3dType.Mate:
                    if (constraint.Codirect)
                        ImageIndex = ImageIndex.TI_CodirectionalMate3dConstraint;
                    else
                        ImageIndex = ImageIndex.TI_Mate3dConstraint; break;
                case Constraint3dType.Angle: ImageIndex = ImageIndex.TI_Angle3dConstraint; break;
                case Constraint3dType.Tangent: ImageIndex = ImageIndex.TI_Tangent3dConstraint; break;
                case Constraint3dType.Symmetry: ImageIndex = ImageIndex.TI_Symmetry3dConstraint; break;
            }                      

            // These go through the setters, so each one re-derives the text. Value ends up
            // reflecting all four.
            ConstraintType = constraint.ConstraintType;
            ConstraintIsParametric = constraint.IsParametric;
            ConstraintValue = constraint.Value;
            ConstraintValueExpression = constraint.Expression;
            _documentId = constraint.DbObject.DocumentID;
            ObjectIsSuppressed = constraint.Suppressed;
            ObjectCanBeSafelyUnsuppressed = constraint.CanBeUnsuppressed;
        }

        /// <summary>
        /// The type checks run in this order and the first match decides. If an id matches a type
        /// but the object cannot be fetched, the later types are not tried and the empty string is
        /// returned. The caller skips empty names.
        /// </summary>
        private string GetName(McObjectId objectId)
        {
            if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
            {
                var blockRef = objectId.GetObjectOfType<McBlockRef>();
                if (blockRef != null)
                    return blockRef.BlockName;
            }
            else if (objectId.IdentifiesObjectOfTypeID(Mc3dSolid.TypeID))
            {
                var solid = objectId.GetObjectOfType<Mc3dSolid>();
                if (solid != null)
                    return solid.PartName;
            }
            else if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
            {
                var item = objectId.GetObjectOfType<HistoryItem>();
                if (item != null)
                    return item.Name;
            }

            return String.Empty;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Highlighting happens only when the constraint exists and its document is the active
        /// sheet. Tfm places the geometry of constraints nested in block references.
        /// </summary>
        private void Highlight(bool highlight)
        {
            var constraint = this.GetObjectOfType<Mc3dConstraint>();
            if (constraint != null &&       // just a safeguard
                McDocumentsManager.GetActiveSheet() != null &&
                DocumentId == McDocumentsManager.GetActiveSheet().ID)
            {
                constraint.HighlightGeometry(highlight, Tfm);
            }
        }

        /// <summary>
        /// The text is only replaced when conversion succeeds, so a failed format keeps the
        /// previous Value.
        /// </summary>
        private void UpdateConstraintTextValue()
        {
            string text = String.Empty;
            if (ConvertConstraintValueToText(ConstraintValue, out text))
                this.Value = text;
        }
        #endregion
    }
}
