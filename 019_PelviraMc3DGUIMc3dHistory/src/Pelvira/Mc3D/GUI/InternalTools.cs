/*
 * Answers shared questions for the status-info code: whether the host reports a pro version,
 * whether an object is being edited or depends on something being edited, and whether a history
 * item or 3D constraint is suppressed. The pro-version flag is fetched once in the static
 * constructor and then only read. The other two checks read live object state on every call, so
 * their results can change between calls.
 */
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI
{
    internal static class InternalTools
    {
        #region Fields

        private static bool _bProVersion = false;

        #endregion

        #region Static constructors

        static InternalTools()
        {
            object _obj = McContext.SendObject(37); // 37 - op: IsProVersion
            // Any reply that is not a boxed bool, including null, leaves the flag false.
            _bProVersion = (_obj is bool) && ((bool)_obj);
        }

        #endregion
        #region Properties

        public static bool IsProVersion
        {
            get { return _bProVersion; }
        }

        #endregion
        #region Public methods

        public static bool IsObjectInEditStateOrDependsOnEditedObject(McObjectId objectId)
        {
            // The edit set combines the object manager's editing objects with the sketch being
            // edited in the object's own host document, if there is one.
            List<McObjectId> editedObjectIds = McObjectManager.GetEditingObjects();

            McObjectId _editedSketch = Service.GetActiveEditSketchID(McDocument.GetDocument(objectId.IdHostDoc));
            if (_editedSketch != McObjectId.Null)
                editedObjectIds.Add(_editedSketch);
            if (editedObjectIds.Contains(objectId))
                return true;

            HistoryItem histItem = objectId.GetObjectOfType<HistoryItem>();
            if (histItem != null)
            {
                List<McObjectId> dependsOn = histItem.GetAllDependsOn(false);
                if (dependsOn != null)
                {
                    // True when any dependency is in the edit set; items that return no dependency
                    // list count as not affected.
                    return dependsOn.Intersect(editedObjectIds).Count() > 0;
                }
            }
            
            return false;
        }

        public static bool IsObjectSuppressed(McObjectId objectId)
        {
            if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
            {
                HistoryItem hItem = objectId.GetObjectOfType<HistoryItem>();
                // History items and constraints that can't be opened, and ids of any other type,
                // count as not suppressed.
                return hItem != null ? hItem.IsSuppressed : false;
            }
            else if (objectId.IdentifiesObjectOfTypeID(Mc3dConstraint.TypeID))
            {
                Mc3dConstraint cItem = objectId.GetObjectOfType<Mc3dConstraint>();
                return cItem != null ? cItem.Suppressed : false;
            }
            return false;
        }

        #endregion
    }
}
