/*
 * Queues tree selections for deferred execution and implements commands that turn selected solids
 * or block references into a part, assembly or catalog block, or that create assembly or explosion
 * schemes. Execute(object) adds the selected items to a static list shared by every derived
 * command and hands the command to History3dService.ExecuteCommand. The parameterless Execute
 * later runs ExecuteForItems on that list and then empties it. Part and assembly creation locks
 * undo points and gathers object ids, a block name and an insertion point. It then builds or
 * reuses a block, sets its document type and registers the block reference for 3D constraint
 * restoring.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using System.Collections.Generic;
    using System.Linq;
    using AplicationServices;
    using DatabaseServices;
    using Objects;

    /// <summary>
    /// Execution has two phases: Execute(object) queues and schedules, and Execute() performs the
    /// work. Subclasses supply either the list hooks or the per-item hooks, because
    /// MenuCommandBase.ExecuteForItems calls ExecuteForItem for each queued item.
    /// </summary>
    public abstract class CmdRequiredMenuCommandBase : MenuCommandBase
    {
        /// <summary>
        /// Static, so one list is shared by every instance of every subclass, and whichever
        /// command's Execute() runs next consumes all queued items.
        /// </summary>
        static readonly List<TreeItemViewModel> TreeItems = new List<TreeItemViewModel>();

        /// <summary>
        /// The list is cleared even when it was already empty, so each round starts from nothing;
        /// items run in the order they were queued.
        /// </summary>
        public void Execute()
        {
            if (TreeItems.Count > 0)
            {
                ExecuteForItems(TreeItems);
            }
            TreeItems.Clear();
        }

        public override void Execute(object parameter)
        {
            // A tree's selected items are queued only when CanExecuteForItems accepts all of them,
            // but the command is still scheduled below, and Execute() then finds nothing to run.
            if (parameter is TreeViewModel)
            {
                Tree = (TreeViewModel)parameter;
                var items = new List<TreeItemViewModel>(Tree.SelectedItems.OfType<TreeItemViewModel>());
                if (CanExecuteForItems(items))
                {
                    TreeItems.AddRange(items);
                }
            }
            else if (parameter == null || parameter is TreeItemViewModel)
            {
                // A single item is queued without a CanExecuteForItem check; a null parameter
                // leaves Tree unchanged and still adds an entry.
                TreeItemViewModel item = (TreeItemViewModel)parameter;
                if (item != null)
                    Tree = item.Tree as TreeViewModel;
                TreeItems.Add(item);
            }
            else
                return;
            // Reached for tree, item and null parameters; any other parameter type returns above
            // without scheduling anything.
            History3dService.ExecuteCommand(this);
        }
    }

    /// <summary>
    /// Subclasses differ only in Header and ErrorMessage. ExecuteForItems picks the document type
    /// from the concrete subclass and falls back to counting solids and block references for any
    /// other subclass.
    /// </summary>
    public abstract class CreatePartOrAssemblyCommand : CmdRequiredMenuCommandBase
    {
        protected CreatePartOrAssemblyCommand()
        {
        }

        /// <summary>
        /// Tests only the editor state and not the items, so any selection passes while no external
        /// editor is active and no command is running.
        /// </summary>
        protected override bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (McNativeGate.IsExternalEditorActive())
                return false;
            return !McObjectManager.IsInCommand;
        }

        protected abstract string ErrorMessage { get; }

        /// <summary>
        /// Scans the block references of docWhere and returns the first one whose block document id
        /// equals blkDoc's id, or null when none match.
        /// </summary>
        DatabaseServices.StandardObjects.McBlockRef FindBlkRef(DatabaseServices.McDocument docWhere, DatabaseServices.McDocument blkDoc)
        {
            var flt = new DatabaseServices.ObjectFilter();
            flt.AddDoc(docWhere);
            flt.AddType(DatabaseServices.StandardObjects.McBlockRef.TypeID);
            foreach (var bid in flt.GetObjects())
            {
                var br = bid.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                if (br != null && br.BlockDocument.ID == blkDoc.ID)
                    return br;
            }
            return null;
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // The same external-editor test as CanExecuteForItems, repeated here because the
            // queued run happens later; this time it reports ErrorMessage in a message box.
            if (McNativeGate.IsExternalEditorActive())
            {
                System.Windows.MessageBox.Show(ErrorMessage, Resources.Error, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }

            McDocument doc = McDocument.ActiveDocument;
            if (doc == null)
                return;

            // Undo points stay locked across the whole erase, create and transform sequence, and
            // the finally block unlocks them on every exit, including the early returns.
            McObjectManager._LockUndoPoints();
            try
            {
                // Doc3d_None marks a subclass other than part or assembly, and is resolved after
                // the loop from the solid and block-reference counts.
                var docType = McDocument.Doc3dType.Doc3d_None;
                if (this is CreatePartCommand)
                    docType = McDocument.Doc3dType.Doc3d_ModelPart;
                else if (this is CreateAssemblyCommand)
                    docType = McDocument.Doc3dType.Doc3d_ModelAssembly;
                var blockName = (string)null;
                var insertPointIsComputed = false;
                var objects = new List<McObjectId>();
                var solidsCount = 0;
                var blockrefCount = 0;
                var insertPoint = Geometry.Point3d.Origin;
                // Starting at MaxValue means the first entity with a readable ECS always sets
                // insertPoint; if none has one, the origin is used.
                var minDistance = double.MaxValue;
                string newBlockName = null;
                foreach (TreeItemViewModel item in items)
                {
                    // Items that are not object items are skipped entirely: they are not counted,
                    // not used for the name and not added.
                    var objItem = item as ObjectTreeItemViewModel;
                    if (objItem == null)
                        continue;
                    if (objItem.ObjectId.IdentifiesObjectOfType<Mc3dSolid>())
                        solidsCount++;
                    else if (objItem.ObjectId.IdentifiesObjectOfType<DatabaseServices.StandardObjects.McBlockRef>())
                        blockrefCount++;
                    // The name is settled by the first item for which RepairBlockName yields a
                    // non-empty name; later items no longer change it.
                    if (string.IsNullOrEmpty(blockName))
                    {
                        if (item is SolidTreeItemViewModel)
                            blockName = ((SolidTreeItemViewModel)item).Name;
                        else if (item is PartTreeItemViewModel)
                            blockName = ((PartTreeItemViewModel)item).Name;
                        // e_Abort ends the whole command. Any non-failure code replaces blockName
                        // with newBlockName, and NameReplaced also sets insertPointIsComputed,
                        // which later makes the code look for an existing block with that name.
                        var repairBlockNameCode = doc.RepairBlockName(blockName, '_', objItem.ObjectId.Handle, McDocument.BlockNameRepairMode.ReplaceInvalidName, ref newBlockName);
                        if (repairBlockNameCode == hresult.e_Abort)
                            return;
                        if (!repairBlockNameCode.IsFailure())
                        {
                            blockName = newBlockName;
                            if (repairBlockNameCode == hresult.NameReplaced)
                                insertPointIsComputed = true;
                        }
                    }
                    objects.Add(objItem.ObjectId);
                    var ent = objItem.GetObjectOfType<DatabaseServices.McEntity>();
                    if (ent != null)
                    {
                        var entityEcs = Geometry.Matrix3d.Identity;
                        // The insertion point becomes the ECS origin nearest the world origin. For
                        // example, origins at (10,0,0) and (3,4,0) have distances 10 and 5, so
                        // (3,4,0) wins.
                        if (ent.GetECS(out entityEcs))
                        {
                            var pt = Geometry.Point3d.Origin.TransformBy(entityEcs);
                            var dist = pt.GetAsVector().Length;
                            if (dist < minDistance)
                            {
                                insertPoint = pt;
                                minDistance = dist;
                            }
                        }
                    }
                }
                int objsCount = objects.Count;
                // Happens when no item was an object item; the finally block still unlocks undo
                // points.
                if (objsCount == 0)
                {
                    McContext.DebugOutputMessage("Нет объектов для создания детали/сборки.", McContext.DebugMessageTypeEnum.Error);
                    return;
                }
                // For example, two solids, or one solid plus one block reference, give an
                // assembly; a single object gives a part.
                if (docType == McDocument.Doc3dType.Doc3d_None)
                {
                    if (solidsCount + blockrefCount > 1)
                        docType = McDocument.Doc3dType.Doc3d_ModelAssembly;
                    else
                        docType = McDocument.Doc3dType.Doc3d_ModelPart;
                }
                // Used when no item supplied a usable name.
                if (string.IsNullOrEmpty(blockName))
                {
                    if (docType == McDocument.Doc3dType.Doc3d_ModelAssembly)
                        blockName = Resources.Assembly;
                    else
                        blockName = Resources.Part;
                }
                McParametricObject sparPart = null;
                // Only a lone selected object can become a catalog part; with several objects
                // sparPart stays null.
                if (objsCount == 1)
                {
                    sparPart = objects[0].GetObjectOfType<McParametricObject>();
                }
                var dislocated = false;
                var mtx = Geometry.Matrix3d.Identity;
                // The catalog object's frame is aligned to world axes at insertPoint. If that
                // moves it, the entity is transformed and dislocated is set, so that the inverse
                // can be applied to the block reference at the end.
                if (sparPart != null && sparPart.CanResideInCatalog)
                {
                    docType = McDocument.Doc3dType.Doc3d_ModelCatalog;
                    if (sparPart.GetECS(out var ecs_ent))
                    {
                        Geometry.Point3d origin = default(Geometry.Point3d);
                        Geometry.Vector3d x = default(Geometry.Vector3d), y = default(Geometry.Vector3d), z = default(Geometry.Vector3d);
                        ecs_ent.GetCoordinateSystem(ref origin, ref x, ref y, ref z);
                        mtx = Geometry.Matrix3d.AlignCoordinateSystem(origin, x, y, z, insertPoint, Geometry.Vector3d.XAxis, Geometry.Vector3d.YAxis, Geometry.Vector3d.ZAxis);
                        // The comparison uses Service.Tol3d, so a frame that already matches
                        // within tolerance is left untouched.
                        if (!mtx.IsEqualTo(Geometry.Matrix3d.Identity, Service.Tol3d))
                        {
                            dislocated = true;
                            sparPart.DbEntity.Transform(mtx);
                            sparPart.DbEntity.Update();
                        }
                    }
                }
                // Constraint data is reset and restoring is switched to the block reference's
                // extension dictionary before the objects move into a block; the new reference is
                // registered at the end.
                Service.Clear3dConstraintsData();
                Service.Set3dConstraintsRestoringMode(Restore3dCtrsMode.FromBlockrefExtdic);
                DatabaseServices.StandardObjects.McBlockRef br = null;
                var brDoc = (DatabaseServices.McDocument)null;
                // When the name was replaced and a block with that name exists, the selected
                // objects are erased. A new reference to the existing block is then added and
                // translated to insertPoint.
                if (insertPointIsComputed)
                {
                    brDoc = doc.GetBlock(blockName).GetObjectOfType<DatabaseServices.McDocument>();
                    if (brDoc != null)
                    {
                        foreach (var objId in objects)
                        {
                            McObjectManager.Erase(objId);
                        }
                        br = new DatabaseServices.StandardObjects.McBlockRef();
                        br.BlockName = blockName;
                        doc.AddObject(br.DbObject);
                        br.DbEntity.Transform(Geometry.Matrix3d.MakeTranslation(insertPoint.GetAsVector()));
                    }
                }
                // Also covers a replaced name with no matching block: insertPointIsComputed is
                // reset, and CreateBlock builds the block from the collected ids at insertPoint.
                if (brDoc == null)
                {
                    insertPointIsComputed = false;
                    brDoc = doc.CreateBlock(objects, blockName, true, insertPoint, true);
                }
                if (brDoc == null)
                {
                    McContext.DebugOutputMessage("Не удалось создать блок с именем \"" + blockName + "\"", McContext.DebugMessageTypeEnum.Error);
                    return;
                }
                // Set on both reused and newly created block documents.
                brDoc.Type3dOfDoc = docType;
                // CreateBlock returns the block document rather than its reference, so the
                // reference is found by scanning the active document.
                if (br == null)
                    br = FindBlkRef(doc, brDoc);
                if (br != null)
                {
                    // Undoes the catalog alignment on the reference, so the geometry returns to
                    // its original place while the block definition keeps the aligned frame.
                    if (dislocated)
                    {
                        br.DbEntity.Transform(mtx.Inverse());
                    }
                    Service.SetNewObjFor3dConstraintsRestoring(br.ID);
                }
            }
            finally
            {
                McObjectManager._UnlockUndoPoints();
            }
        }
    }

    public class CreatePartCommand : CreatePartOrAssemblyCommand
    {
        /// <summary>
        /// The constructor is private, so this static field is the only instance.
        /// </summary>
        public static readonly CreatePartCommand Instance = new CreatePartCommand();

        CreatePartCommand()
        {
            Header = Resources.CommandHeader_CreatePart;
        }

        protected override string ErrorMessage
        {
            get { return Resources.Message_UnableToCreatePart; }
        }
    }

    public class CreateAssemblyCommand : CreatePartOrAssemblyCommand
    {
        /// <summary>
        /// The constructor is private, so this static field is the only instance.
        /// </summary>
        public static readonly CreateAssemblyCommand Instance = new CreateAssemblyCommand();

        CreateAssemblyCommand()
        {
            Header = Resources.CommandHeader_CreateAssembly;
        }

        protected override string ErrorMessage
        {
            get { return Resources.Message_UnableToCreateAssembly; }
        }
    }

    /// <summary>
    /// The two static instances differ only in _animationType, which sets the header and tells
    /// CreateAssemblyScheme whether to build an explosion scheme.
    /// </summary>
    public class CreateAnimationCommand : CmdRequiredMenuCommandBase
    {
        public static readonly CreateAnimationCommand CreateAssemblySchemeInstance = new CreateAnimationCommand(AnimationType.AssemblyScheme);
        public static readonly CreateAnimationCommand CreateExplosionSchemeInstance = new CreateAnimationCommand(AnimationType.ExplosionScheme);

        AnimationType _animationType;

        CreateAnimationCommand(AnimationType animationType)
        {
            _animationType = animationType;
            switch (animationType)
            {
                case AnimationType.AssemblyScheme:
                    Header = Resources.CommandHeader_CreateAssemblyScheme;
                    break;
                case AnimationType.ExplosionScheme:
                    Header = Resources.CommandHeader_CreateExplosionScheme;
                    break;
            }
        }

        /// <summary>
        /// Only assembly-scheme folder items qualify while no command is running; the base list
        /// check still rejects read-only items.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;
            return item is AssemblySchemesFolderTreeItemViewModel;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (!(item is AssemblySchemesFolderTreeItemViewModel))
                return;
            Animation3D.PeldeNorManager animationManager = item.GetAnimationManager();
            if (animationManager != null)
            {
                bool isExplosionScheme = _animationType == AnimationType.ExplosionScheme;
                long handle = 0L;
                // CreateAssemblyScheme fills handle with the new scheme, which is then opened for
                // editing; a failure at either step writes a debug message and stops.
                if (animationManager.CreateAssemblyScheme(isExplosionScheme, ref handle).IsFailure())
                {
                    AplicationServices.McContext.DebugOutputMessage("Unable to create animation.", AplicationServices.McContext.DebugMessageTypeEnum.Error);
                    return;
                }
                if (animationManager.Edit(handle).IsFailure())
                {
                    AplicationServices.McContext.DebugOutputMessage("Unable to edit created animation.", AplicationServices.McContext.DebugMessageTypeEnum.Error);
                    return;
                }
            }
        }

        enum AnimationType
        {
            AssemblyScheme,
            ExplosionScheme
        }
    }
}
