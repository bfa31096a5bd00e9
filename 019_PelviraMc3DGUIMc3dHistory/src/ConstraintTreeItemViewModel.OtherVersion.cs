/*
 * Shows one 3D constraint as a leaf in the build history tree and keeps a display text for its
 * value. UpdateStateOverride reads the constraint object and copies its status, name, icon and
 * values into this item. Each value setter raises a change notice and then recomputes Value
 * through UpdateConstraintTextValue and ConvertConstraintValueToText. The document id stored
 * during that update is used in two places: Tfm walks the chain of parent document items with it,
 * and Highlight draws the constrained geometry only when that document is the active sheet.
 */
using System.Collections.Generic;
using Pelvira.Geometry;
using Pelvira.Units;
using Pelvira.Wpf;
using Pelvira.Wpf.ViewModels;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Элемент дерева истории построения 3D-модели, соответствующий ограничению 3D-модели или элемента истории построения, например эскиза.
    /// </summary>
    public class ConstraintTreeItemViewModel : ObjectTreeItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Создает экземпляр класса ConstraintTreeItemViewModel.
        /// </summary>
        /// <param name="objectId">Id объекта класса Mc3dConstraint.</param>
        public ConstraintTreeItemViewModel(McObjectId objectId) : base(objectId)
        {
            // Constraint items are always leaves, so the tree offers no expander for them.
            CanHaveItems = false;
            // All fields are still at their defaults here, so ConstraintIsParametric is false and
            // the conversion gives a null text; Value therefore starts as null until the first
            // state update.
            UpdateConstraintTextValue();
        }

        #endregion

        #region Public

        #region Properties

        public Constraint3dType ConstraintType
        {
            get => _constraintType;
            set
            {
                if (_constraintType != value)
                {
                    _constraintType = value;
                    NotifyPropertyChanged("ConstraintType");
                    // Every value setter follows the same pattern: store, notify, then rebuild the
                    // display text. A value that is equal to the current one causes neither a
                    // notice nor a text rebuild.
                    UpdateConstraintTextValue();
                }
            }
        }

        public bool ConstraintIsStandard
        {
            get => _constraintIsStandard;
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
            get => _constraintIsParametric;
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

        /// <summary>
        /// Значение ограничения в базовой единице для типа значения: свойство готово к привязке.
        /// </summary>
        public double ConstraintValue
        {
            get => _constraintValue;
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

        /// <summary>
        /// Выражение для вычисления значения ограничения: свойство готово к привязке.
        /// </summary>
        public string ConstraintValueExpression
        {
            get => _constraintValueExpression;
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

        /// <summary>
        /// Id дока Mc3dConstraint: свойство готово к привязке.
        /// </summary>
        public McObjectId DocumentId
        {
            get => _documentId;
        }

        /// <summary>
        /// Текст сообщения о состоянии ограничения: свойство готово к привязке.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                // An empty message is reported as null, so bindings see a single "no message"
                // value whether the constraint gave null or "".
                return string.IsNullOrEmpty(_statusMessage)
                    ? null
                    : _statusMessage;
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

        /// <summary>
        /// Матрица трансформации из системы координат дока с Mc3dConstraint.
        /// Свойство обращается к DocumentTreeItemViewModel. Если объекты разные, то матрица Identity.
        /// </summary>
        public Matrix3d Tfm
        {
            get
            {
                // Only document items that are block references change the result, so a chain with
                // none of them gives Identity.
                var tfm = Matrix3d.Identity;
                bool objectReached = false;
                // The walk goes from the nearest parent up to the root, and each factor found
                // later is pre-multiplied onto the ones found before it.
                for (TreeItemViewModel parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (parent.IsDocumentItem)
                    {
                        var doc = (DocumentTreeItemViewModel)parent;
                        if (doc.ObjectIsBlockReference)
                        {
                            // The first block-reference document whose DocumentId differs from the
                            // constraint's document only sets the flag and adds no matrix. Each
                            // block-reference document after it, and any matching one met before
                            // it, contributes its Tfm. Example: for parents B1 (other doc), then
                            // B2, then B3, the result is B3·B2, and B1 is skipped.
                            if (!objectReached && DocumentId != doc.DocumentId)
                            {
                                objectReached = true;
                            }
                            else
                            {
                                // Pre-multiplying puts the outer document's transform on the left,
                                // so the inner transforms are applied first.
                                tfm = tfm.PreMultiplyBy(doc.Tfm);
                            }
                        }
                    }
                }
                return tfm;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Вызывает подсветку объектов, на которые действует данное ограничение.
        /// </summary>
        public override void HighlightObject()
        {
            Highlight(true);
        }

        /// <summary>
        /// Вызывает снятие подсветки объектов, на которые действует данное ограничение.
        /// </summary>
        public override void UnhighlightObject()
        {
            Highlight(false);
        }

        /// <summary>
        /// Выполняем конверсию значения ограничения в текст.
        /// </summary>
        /// <param name = "constraintValue">Числовое значение ограничения.</param>
        /// <param name = "text">Текст ограничения с размерностью.</param>
        /// <returns>Признак успешной конверсии.</returns>
        public bool ConvertConstraintValueToText(double constraintValue, out string text)
        {
            // A non-parametric constraint reports success with a null text, which
            // UpdateConstraintTextValue then writes into Value to clear the shown value.
            if (!ConstraintIsParametric)
            {
                text = null;
                return true;
            }
            bool converted;
            // Angles are formatted with the document's default base angle unit, and every other
            // type is treated as a linear value.
            if (ConstraintType == Constraint3dType.Angle)
            {
                var angleSize = DocumentDefaults.DEF_BASE_ANGLE;
                converted = constraintValue.Ang2Str(out text, angleSize);
            }
            else
            {
                // A standard constraint is shown in millimetres; otherwise the unit is left
                // undefined for Lin2Str.
                var unit = ConstraintIsStandard
                    ? Pelvira.Units.Name.LinearMillimeter
                    : Pelvira.Units.Name.Undefined;
                converted = constraintValue.Lin2Str(out text, unit);
            }
            return converted;
        }

        #endregion

        #endregion

        #region Protected

        #region Methods

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            // If the id no longer resolves to a constraint, the item keeps whatever the base
            // update set and all constraint-specific state stays as it was.
            var mc3dConstraint = GetObjectOfType<Mc3dConstraint>();
            if (mc3dConstraint == null)
            {
                return;
            }
            // Only Actual and ActualWithSolvingError count as good, so a solving error still shows
            // as OK but gets its own status icon below.
            StatusIsNotOk = mc3dConstraint.Status != HistoryItemStatus.Actual && mc3dConstraint.Status != HistoryItemStatus.ActualWithSolvingError;
            // Statuses not listed, Actual among them, map to -1, which leaves the item with no
            // status icon index.
            switch (mc3dConstraint.Status)
            {
                case HistoryItemStatus.Null:
                    StatusImageIndex = 0;
                    break;
                case HistoryItemStatus.Fail:
                    StatusImageIndex = 1;
                    break;
                case HistoryItemStatus.Rejected:
                    StatusImageIndex = 2;
                    break;
                case HistoryItemStatus.Suppressed:
                    StatusImageIndex = 4;
                    break;
                case HistoryItemStatus.ActualWithSolvingError:
                    StatusImageIndex = 5;
                    break;
                default:
                    StatusImageIndex = -1;
                    break;
            }
            StatusMessage = mc3dConstraint.SolvingStatusDescription;

            Constraint3dType constraintType = mc3dConstraint.ConstraintType;

            #region update name

            // When the IsProVersion flag is set, the name is extended with the names of the
            // constrained objects; otherwise it is the plain constraint name.
            if (InternalTools.IsProVersion)
            {
                TreeItemViewModel ownerItem = Parent;
                // A constraints folder sits between the constraint and its real owner, so the
                // owner is looked up one level higher.
                if (ownerItem is ConstraintsFolderTreeItemViewModel) // размер внешний, с csysом документа
                {
                    ownerItem = ownerItem.Parent;
                }

                // If the owner item is not an object item, the owner id stays null and no argument
                // is skipped as the owner.
                var ownerId = McObjectId.Null;
                var ownerObjectItem = ownerItem as ObjectTreeItemViewModel;
                if (ownerObjectItem != null)
                {
                    ownerId = ownerObjectItem.ObjectId;
                }
                // All three slots are listed even if some are null ids; GetName gives an empty
                // string for those, so they drop out below.
                var objects = new List<McObjectId>()
                {
                    mc3dConstraint.FirstObjectId,
                    mc3dConstraint.SecondObjectId,
                    mc3dConstraint.ThirdObjectId
                };

                string argsText = string.Empty;
                foreach (var childId in objects)
                {
                    // The owner is left out because the tree position already shows it.
                    if (childId == ownerId)
                    {
                        continue; // владелец ограничения не показывается
                    }
                    string childName = GetName(childId);
                    if (string.IsNullOrEmpty(childName))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(argsText))
                    {
                        argsText += ", ";
                    }
                    argsText += childName;
                }
                if (!string.IsNullOrEmpty(argsText))
                {
                    argsText = " (" + argsText + ")";
                }
                // Example: a constraint named "Dist1" whose objects are the owner, a block named
                // "A" and a history item "Plane1" is shown as "Dist1 (A, Plane1)". With no named
                // arguments the name has no brackets.
                Name = mc3dConstraint.Name + argsText;
            }
            else
            {
                Name = mc3dConstraint.Name;
            }

            #endregion

            #region update image

            // The switch has no default, so constraint types not listed keep their previous
            // ImageIndex.
            switch (constraintType)
            {
                case Constraint3dType.Distance:
                    ImageIndex = 40; // csys_offset_csys
                    break;
                case Constraint3dType.Parallel:
                    if (mc3dConstraint.Codirect)
                    {
                        ImageIndex = 39; // csys_angle_codirect_csys
                    }
                    else
                    {
                        ImageIndex = 38; // csys_angle_noncodirect_csys
                    }
                    break;
                case Constraint3dType.Angle:
                    ImageIndex = 41; // csys_move
                    break;
                case Constraint3dType.Concentricity:
                    ImageIndex = 43; // csys_coaxial
                    break;
                case Constraint3dType.Hole:
                    ImageIndex = 42; // hole_center
                    break;
            }

            #endregion	

            #region employ properties

            // Each of the next four setters rebuilds Value when its input changes. The text seen
            // after the last one uses the final type, parametric flag and value together.
            ConstraintType = constraintType;
            ConstraintIsParametric = mc3dConstraint.IsParametric;
            ConstraintValue = mc3dConstraint.Value;
            ConstraintValueExpression = mc3dConstraint.Expression;
            // This is the only place _documentId is set, so Tfm and Highlight compare against a
            // default id until the first state update has run.
            _documentId = mc3dConstraint.DbObject.DocumentID;

            ObjectIsSuppressed = mc3dConstraint.Suppressed;
            ObjectCanBeSafelyUnsuppressed = mc3dConstraint.CanBeUnsuppressed;

            #endregion
        }

        string GetName(McObjectId objectId)
        {
            // The branches are tried in order and the first matching type wins. An id that matches
            // more than one of these types gets the name from the earliest branch.
            if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
            {
                var blockRef = objectId.GetObjectOfType<McBlockRef>();
                if (blockRef != null)
                {
                    return blockRef.BlockName;
                }
            }
            else if (objectId.IdentifiesObjectOfTypeID(Mc3dSolid.TypeID))
            {
                var feature = objectId.GetObjectOfType<Mc3dSolid>();
                if (feature != null)
                {
                    return feature.PartName;
                }
            }
            else if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
            {
                var item = objectId.GetObjectOfType<HistoryItem>();
                if (item != null)
                {
                    return item.Name;
                }
            }
            // An empty string, not null, signals "no name", and the caller in UpdateStateOverride
            // skips it.
            return string.Empty;
        }

        void Highlight(bool highlight)
        {
            var mc3dConstraint = GetObjectOfType<Mc3dConstraint>();
            if (mc3dConstraint != null)
            {
                // Without an active sheet nothing is highlighted or unhighlighted.
                var doc = McDocumentsManager.GetActiveSheet();
                if (doc != null)
                {
                    // Geometry is highlighted only when the constraint belongs to the active
                    // sheet's document; the Tfm path then maps it into that sheet.
                    if (DocumentId == doc.ID)
                    {
                        mc3dConstraint.HighlightGeometry(highlight, Tfm);
                    }
                }
            }
        }

        void UpdateConstraintTextValue()
        {
            string constraintValue = string.Empty;
            // When the conversion reports failure, Value keeps its previous text instead of being
            // cleared.
            if (ConvertConstraintValueToText(ConstraintValue, out constraintValue))
            {
                Value = constraintValue;
            }
        }

        Constraint3dType _constraintType;

        bool _constraintIsStandard;

        bool _constraintIsParametric;

        double _constraintValue;

        string _constraintValueExpression;

        McObjectId _documentId;

        string _statusMessage;
        #endregion

        #endregion
    }
}
