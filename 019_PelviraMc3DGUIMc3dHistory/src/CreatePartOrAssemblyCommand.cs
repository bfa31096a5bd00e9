namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System;
  using System.Windows;

  using Pelvira.ApplicationServices;
  using Pelvira.DatabaseServices;
  using Pelvira.DatabaseServices.StandardObjects;
  using Pelvira.Mc3D;
  using Pelvira.Objects;
  using Pelvira.Geometry;
  using System.Collections.Generic;

  /// <summary>
  /// Moves the selected objects into a block document typed as a part, assembly or detail. The
  /// block is based at the entity origin nearest the world origin.
  /// </summary>
  public abstract class CreatePartOrAssemblyCommand : CmdRequiredMenuCommandBase
  {
    protected abstract string ErrorMessage { get; }

    protected CreatePartOrAssemblyCommand() : base()
    {
    }

    #region Generic methods

    /// <summary>
    /// Replaces the base checks entirely: read-only state and per-item support are not examined
    /// here.
    /// </summary>
    protected override bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
    {
      // Запрещено создавать сборки и детали через контекстное меню во время активации внешнего редактора:
      if (McNativeGate.IsExternalEditorActive())
        return false;

      // Не разрешается создавать из отраженных деталей/сборок:
      foreach (var itemVm in items)
      {
        var objVmItem = itemVm as ObjectTreeItemViewModel;
        if (objVmItem != null)
        {
          var prObj = objVmItem.ObjectId.GetObjectOfType<McParametricObject>();
          if (prObj != null && prObj.IsReflection)
            return false;
        }
      }

      // Также запрещено выполнение во время работы с определением какой-либо команды:
      return !DatabaseServices.McObjectManager.IsInCommand;

    }

    #endregion
    #region Block methods

    /// <summary>
    /// Поиск блок-референса на блок blkDoc в документе docWhere.
    /// </summary>
    /// <param name="docWhere">Искомый документ.</param>
    /// <param name="blkDoc">Блок, на который ищется блок-референс в документе.</param>
    /// <returns>Найденный блок-референс или нуль.</returns>
    private Pelvira.DatabaseServices.StandardObjects.McBlockRef FindBlkRef(
      McDocument docWhere, McDocument blkDoc)
    {
      // Scans every block reference in docWhere and returns the first one whose block is blkDoc.
      var filter = new ObjectFilter();
      filter.AddDoc(docWhere);
      filter.AddType(McBlockRef.TypeID);
      foreach (var blkRefObjId in filter.GetObjects())
      {
        var blkRef = blkRefObjId.GetObjectOfType<McBlockRef>();
        if (blkRef != null)
        {
          if (blkRef.BlockDocument.ID == blkDoc.ID)
            return blkRef;
        }
      }
      return null;
    }

    #endregion Block methods

    protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
    {
      // Checked again at run time with a message, because the check at menu time may be out of
      // date.
      if (McNativeGate.IsExternalEditorActive())
      {
        MessageBox.Show(ErrorMessage, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        return;
      }

      var doc = McDocument.ActiveDocument;
      if (doc == null)
        return;

      // Undo points stay locked for the whole operation. They are always unlocked in finally,
      // including on early returns.
      McObjectManager._LockUndoPoints();
      try
      {
        var doc3dType = McDocument.Doc3dType.Unk;
        // The type comes from the concrete subclass. UNKNOWN is resolved below by counting solids
        // and block references.
        if (this is CreatePartCommand)
          doc3dType = McDocument.Doc3dType.Part;
        else if (this is CreateAssemblyCommand)
          doc3dType = McDocument.Doc3dType.Asm;

        string name = null;
        var nameWasDublicated = false;

        var objectsToMove = new List<McObjectId>();

        int solidCount = 0;
        int blkCount = 0;
        string repairedName = null;

        // Фиксируем координаты начала основной детали для начала своего блока:
        Point3d point = Point3d.Origin;
        double dist = Double.MaxValue;
        foreach (var itemVm in items)
        {
          // В каждом множестве объектов следует извлечь только док.объекты, остальное игнорируем:
          ObjectTreeItemViewModel objItemVm = itemVm as ObjectTreeItemViewModel;
          if (objItemVm != null)
          {
            if (objItemVm.ObjectId.IdentifiesObjectOfType<Mc3dSolid>())
              solidCount++;
            else if (objItemVm.ObjectId.IdentifiesObjectOfType<McBlockRef>())
              blkCount++;

            // Если название детали/сборки не задано, то берем какое найдем:
            if (String.IsNullOrEmpty(name))
            {
              // The name comes from the first solid or part item that has one. Other item kinds
              // leave it null, but the repair call still runs for them.
              if (itemVm is SolidTreeItemViewModel)
                name = ((SolidTreeItemViewModel)itemVm).Name;
              else if (itemVm is PartTreeItemViewModel)
                name = ((PartTreeItemViewModel)itemVm).Name;

              // Проверяем допустимость имени:
              var res = (hresult)doc.RepairBlockName(
                name, '_', objItemVm.ObjectId.Handle, McDocument.BlockNameRepairMode.rm_CORRECT_ERASED_COPY, out repairedName);

              // This result code ends the whole command before anything is moved.
              if ((int)res == unchecked((int)0x80004004))
                return;

              if (!res.IsFailure())
              {
                name = repairedName;

                // This success code means an existing block already has the name. That block is
                // then reused instead of creating a new one.
                if ((int)res == 0x0004BA0D)
                  nameWasDublicated = true;
              }
            }

            // Добавляем в список для перемещения:
            objectsToMove.Add(objItemVm.ObjectId);

            // Также следует фиксировать точку с минимальными координатами начала системы координат:
            var ent = objItemVm.GetObjectOfType<McEntity>();
            if (ent != null)
            {
              Matrix3d ecs = Matrix3d.Identity;
              if (ent.GetECS(out ecs))
              {
                // World position of each entity's ECS origin. The nearest to the world origin
                // becomes the base point. Example: origins (10,0,0) and (0,3,4) give lengths 10
                // and 5, so (0,3,4) is used.
                var newPoint = Point3d.Origin.TransformBy(ecs);
                var length = newPoint.GetAsVector().Length;
                if (length < dist)
                {
                  point = newPoint;
                  dist = length;
                }
              }
            }
          }
        }

        int count = objectsToMove.Count;
        if (count == 0)
        {
          McContext.DebugOutputMessage("Нет объектов для создания детали/сборки.");
          return;
        }

        // Определяем тип документа если он не задан:
        if (doc3dType == McDocument.Doc3dType.Unk)
        {
          // More than one solid or block reference makes an assembly. Otherwise it is a part.
          if (solidCount + blkCount > 1)
            doc3dType = McDocument.Doc3dType.Asm;
          else
            doc3dType = McDocument.Doc3dType.Part;
        }

        if (String.IsNullOrEmpty(name))
        {
          if (doc3dType == McDocument.Doc3dType.Asm)
            name = Resources.Assembly;
          else
            name = Resources.Part;
        }

        // Если выделено не более одного объекта, то запоминаем его, чтобы при необходимости
        // переориентировать ЛСК этого объекта по завершении создания детали/сборки:
        var mainParametricObj = count == 1 ? objectsToMove[0].GetObjectOfType<Pelvira.Objects.McParametricObject>() : null;
        bool systemOriginChanged = false;
        var ori = Matrix3d.Identity;

        // КЭ для переориентации
        if (mainParametricObj != null && mainParametricObj.CanResideInCatalog)
        {
          // A single object that can reside in the catalog always yields a DETAIL document,
          // overriding the choice above.
          doc3dType = McDocument.Doc3dType.Std;
          
          // Делаем исправление для каталожных объектов:
          Matrix3d ecs = Matrix3d.Identity;
          if (mainParametricObj.GetECS(out ecs))
          {
            Matrix3d mc = Matrix3d.MakeTranslation(point.GetAsVector());
            Point3d org = Point3d.Origin;
            Vector3d vx = Vector3d.XAxis;
            Vector3d vy = Vector3d.YAxis, vz = Vector3d.ZAxis;
            ecs.GetCoordinateSystem(ref org, ref vx, ref vy, ref vz);

            // ori maps the object's coordinate system onto the world axes at the base point. It is
            // applied before the block is built, and its inverse is applied to the block reference
            // afterwards.
            ori = Matrix3d.AlignCoordinateSystem(org, vx, vy, vz, point, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
            // An identity result within Service.Tol3d moves nothing, and no inverse is applied
            // later.
            if (!ori.IsEqualTo(Matrix3d.Identity, Service.Tol3d))
            {
              systemOriginChanged = true;
              mainParametricObj.DbEntity.Transform(ori);
              mainParametricObj.DbEntity.Update();
            }
          }
        }

        // Constraint data is reset and the restore mode is set before any object is moved into a
        // block.
        Service.Clear3dConstraintsData();
        Service.Set3dConstraintsRestoringMode(Restore3dCtrsMode.BlockCreation);

        McBlockRef blkRef = null;

        // Был найден блок с заданным названием:
        McDocument destBlockDoc = null;
        if (nameWasDublicated)
        {
          // The matching block is reused: the selected objects are erased, and a new reference to
          // that block is inserted and moved to the base point.
          destBlockDoc = doc.GetBlock(name).GetObjectOfType<McDocument>();
          if (destBlockDoc != null)
          {
            // Удаление слитых объектов:
            foreach (var objId in objectsToMove)
              McObjectManager.Erase(objId);

            // Установка необходимого блока:
            blkRef = new McBlockRef();
            blkRef.BlockName = name;
            doc.AddObject(blkRef.DbObject);

            // Устанавливаем блок-референс в требуемую точку:
            blkRef.DbEntity.Transform(Matrix3d.MakeTranslation(point.GetAsVector()));
          }
        }

        // Если не был найден существующий со слитыми объектами блок, то создаем новый:
        if (destBlockDoc == null)
        {
          // If the named block cannot be loaded, a new block is created from the objects instead.
          nameWasDublicated = false;
          destBlockDoc = doc.CreateBlock(objectsToMove, name, true, point, true);
        }

        if (destBlockDoc == null)
        {
          McContext.DebugOutputMessage("Не удалось создать блок с именем \"" + name + "\"");
          return;
        }

        // Applies to both reused and newly created blocks.
        destBlockDoc.Type3dOfDoc = doc3dType;

        // Если не был задействован найденный существующий блок, то ищем хоть какой существует:
        if (blkRef == null)
          blkRef = FindBlkRef(doc, destBlockDoc);

        // For a new block, the reference comes from a document scan. Without any reference, the
        // orientation is not undone and constraints are not redirected.
        if (blkRef != null)
        {
          if (systemOriginChanged)
            blkRef.DbEntity.Transform(ori.Inverse());

          // Constraints are restored onto the block reference.
          Service.SetNewObjFor3dConstraintsRestoring(blkRef.ID);
        }
      }
      finally
      {
        McObjectManager._UnlockUndoPoints();
      }
    }
  }
}
