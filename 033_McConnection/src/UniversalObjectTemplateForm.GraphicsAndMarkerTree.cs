/*
 * Lets the user pick drawing entities as the graphics of configurable objects or templates, and
 * manages preview painters, the marker tree and the template tree. SelectGraphics first collects
 * the target objects: checked objects in EditObjects mode, checked templates otherwise. It then
 * asks for a selection and explodes every plain picked entity into geometry. When scanning is
 * enabled, it also turns picked dynamic sub-objects into virtual clones and binds them to
 * equipment. It centres and scales the geometry, renumbers it, asks for an insertion point and
 * assigns the result. The marker tree handlers share m_hsetCheckedMarkerNodes and the lock flag
 * m_bLockMarkerAfterCheckHandler, and TreeViewTemplate_SaveState rewrites the template tree state
 * into the registry through the recursive SaveTreeState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Netmap;
using Pelvira.Painter;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    /// <summary>
    /// Форма «Настраиваемые объекты»
    /// </summary>
    public partial class UniversalObjectTemplateForm : Form
    {
        /// <summary>
        /// Обработка выбора графики объекта
        /// </summary>
        /// <param name="bSelectSucceded"></param>
        /// <returns></returns>
        bool SelectGraphics(out bool bSelectSucceded)
        {
            // bSelectSucceded only reports that the user picked something, while the return value
            // reports that graphics were applied. The two differ when every picked entity is a
            // dynamic object or one of its markers: listGeom then stays empty and the method
            // returns false with bSelectSucceded true.
            bSelectSucceded = false;

            // In EditObjects mode the targets are the checked objects of the form; in every other
            // mode they are the checked templates.
            List<McDynPropObject2> listObjects = null;
            if (m_TaskMode == TaskModes.EditObjects)
                listObjects = GetCheckedObjects();
            else
                listObjects = GetCheckedTemplates();
            if ((listObjects == null) || (listObjects.Count == 0))
            {
                // When creating a template with no owner form and nothing checked, the objects
                // passed into the form in m_listInputObjects become the targets.
                if (m_TaskMode == TaskModes.CreateTemplate && Owner == null)
                {
                    // A new list is built and filled, so the targets do not share the
                    // m_listInputObjects list itself.
                    listObjects = new List<McDynPropObject2>();
                    listObjects.AddRange(m_listInputObjects); // Редактирование от ЭМ
                }
            }
            // With no targets the method returns before any selection prompt, so bSelectSucceded
            // stays false as well.
            if ((listObjects == null) || (listObjects.Count == 0))
                return false;

            // *** Запоминаем текущие масшабы каркаса и подписи
            double dCurSheleScale  = McObjectManager.CurrentStyle.Scale;
            // Both scales are read before selection starts. Further down, non-equipment graphics
            // are scaled by 1/Scale and equipment graphics by MeasureScale; for example, a style
            // Scale of 2 gives a factor of 0.5.
            double dCurMeasureScale = McObjectManager.CurrentStyle.MeasureScale;

            // *** Проверяем запрос на выбор скрытых линий объектов (например, для выбора подземных коммуникаций из нескольких)
            bool bScan = IsEnableScanSubObjects();

            // bSucceded becomes true only at the very end, after the geometry has been assigned to
            // the targets.
            bool bSucceded = false;
            List<McObjectId> listIds = new List<McObjectId>();
            // SelectObjects fills listIds with the user's pick, using the prompt text from
            // resources.
            McObjectManager.SelectObjects(Properties.Resources.IDS_SELECT_GRAPHICS_FOR_OBJECT, listIds);
            bSelectSucceded = listIds.Count > 0;
            if (bSelectSucceded && listIds.Count > 0)
            {

                // When scanning, the virtual sub-objects from any earlier pick are discarded, so
                // the list only reflects this selection.
                if (bScan)
                    ClearVirtualSubObjects();
                // *** Обработка доборов объектов с заменой объекта
                List<McObjectId> listMCR1 = new List<McObjectId>();
                // hsetIdsDyn collects the IDs of picked dynamic objects and of all their marker
                // objects. The geometry pass below skips these IDs, so only ordinary entities end
                // up in the template graphics.
                HashSet<McObjectId> hsetIdsDyn = new HashSet<McObjectId>();
                foreach (McObjectId idObj in listIds)
                {
                    if (idObj.GetObject() is McDynPropObject2 dynObject2)
                    {
                        hsetIdsDyn.Add(idObj);

                        foreach (McObjectId id in dynObject2.Markers.Values)
                            hsetIdsDyn.Add(id);

                        // A picked connector needs a host geometry parameter before it can be
                        // cloned and rebound below.
                        if (dynObject2 is McConnectorObj2 c2)
                        {
                            // A connector whose Param ID is null has no host. A polyline with two
                            // identical vertices at the connector origin is built, updated and
                            // added to the container as a temporary host.
                            if (c2.Param.ID.IsNull)
                            {
                                // *** надо создать примитив в контейнере
                                Polyline3d poly = new Polyline3d();
                                poly.Vertices.AddVertex(c2.ucsOrigin);
                                poly.Vertices.AddVertex(c2.ucsOrigin);
                                DbPolyline polyline = new DbPolyline();
                                polyline.Polyline = poly;
                                polyline.DbEntity.Update();
                                McObjectManager.Add2Container(polyline.DbEntity);
                                // The temporary host IDs are kept in listMCR1. They are appended
                                // to listIds so they pass through the geometry loop, and they are
                                // removed from the container once graphics have been applied.
                                listMCR1.Add(polyline.DbEntity.ID);


                                // Data 0 on the new parameter means none of the four direction
                                // codes assigned below. The binding code after the scan treats it
                                // as a free orientation.
                                McGeomParam gp1 = polyline.DbEntity.GetParamAtPoint(c2.ucsOrigin);
                                if (gp1 != null)
                                {
                                    gp1.Data = 0;
                                    c2.Param = gp1;
                                }
                            }
                        }
                    }
                }
                // This runs after the first loop, so the temporary polylines are not themselves
                // checked for dynamic objects.
                if (listMCR1.Count > 0)
                    listIds.AddRange(listMCR1);
                // *******************************************

                List<EntityGeometry> listGeom = new List<EntityGeometry>();
                // Second pass over the pick. When scanning, it creates the virtual sub-objects; in
                // every case, it explodes the plain entities into listGeom.
                foreach (McObjectId idObj in listIds)
                {
                    // *** Получаем информацию о добавляемой графике объекта каркаса
                    McObject mcObj = idObj.GetObject();
                    if (bScan)
                    {
                        // *** Используется специализированный класс диалога (получение скрытых линий каркаса или других объектов из графики)
                        if (mcObj is McDynPropObject2 dynPropObject2)
                        {
                            // Only dynamic objects whose default class filter is one of the
                            // template subtypes become virtual sub-objects. Others are neither
                            // cloned nor exploded, since they are in hsetIdsDyn.
                            int iCFDynPropObject = dynPropObject2.GetDefaultClassFilter();
                            if (m_hsetDbTemplateSubTypes.Contains(iCFDynPropObject))
                            {
                                // *** Клонирование с возможно существующим родителем
                                McDbEntity mcDbTempClone     = dynPropObject2.DbEntity.Clone() as McDbEntity;
                                McConnectorObj2 c1           = dynPropObject2 as McConnectorObj2;
                                McConnectorObj2 c2           = mcDbTempClone.Entity as McConnectorObj2;

                                // For connectors, the clone takes the original's Param. That
                                // parameter is then refreshed from the host entity at the
                                // connector origin, so its Param value and GSMarker match the
                                // host's current geometry.
                                if ( (c2 is not null) && (c1 is not null) )
                                {
                                    c2.Param = c1.Param;

                                    McObject       mco = c2.Param.ID.GetObject();
                                    if (mco is not null)
                                    {
                                        McDbEntity mdbEnt = mco.Cast<McDbEntity>();
                                        if (mdbEnt is not null)
                                        {
                                            McGeomParam mcgp = mdbEnt.GetParamAtPoint(c2.ucsOrigin);
                                            if (mcgp is not null)
                                            {
                                                // Each field is overwritten only when it differs
                                                // from the value the host reports at the connector
                                                // origin.
                                                if (Util.FNE(mcgp.Param, c2.Param.Param))
                                                    c2.Param.Param = mcgp.Param;
                                                if (mcgp.GSMarker != c2.Param.GSMarker)
                                                    c2.Param.GSMarker = mcgp.GSMarker;
                                            }

                                            // The direction code is the first match in this order:
                                            // parallel forward 1, parallel backward 2,
                                            // perpendicular forward 3, perpendicular backward 4,
                                            // otherwise 0. A direction counts only if it is
                                            // non-zero and codirectional with the connector X
                                            // axis; for example, an X axis along the curve's
                                            // forward tangent gives 1.
                                            EntityGeometry g = c2.Param.GetGeometry();
                                            Vector3d parallelForward = Main.GetGeomParamDirection(g, c2.ucsOrigin, Main.GeomDirectionModes.Parallel_Forward);
                                            Vector3d parallelBackward = Main.GetGeomParamDirection(g, c2.ucsOrigin, Main.GeomDirectionModes.Parallel_Backward);

                                            Vector3d perpendicularForward = Main.GetGeomParamDirection(g, c2.ucsOrigin, Main.GeomDirectionModes.Perpendicular_Forward);
                                            Vector3d perpendicularBackward = Main.GetGeomParamDirection(g, c2.ucsOrigin, Main.GeomDirectionModes.Perpendicular_Backward);
                                            if (!parallelForward.IsZeroLength(Main.tol) && c2.ucsX.IsCodirectionalTo(parallelForward))
                                            {
                                                c2.Param.Data = 1;
                                            }
                                            else if (!parallelBackward.IsZeroLength(Main.tol) && c2.ucsX.IsCodirectionalTo(parallelBackward))
                                            {
                                                c2.Param.Data = 2;
                                            }
                                            else if (!perpendicularForward.IsZeroLength(Main.tol) && c2.ucsX.IsCodirectionalTo(perpendicularForward))
                                            {
                                                c2.Param.Data = 3;
                                            }
                                            else if (!perpendicularBackward.IsZeroLength(Main.tol) && c2.ucsX.IsCodirectionalTo(perpendicularBackward))
                                            {
                                                c2.Param.Data = 4;
                                            }
                                            else
                                            {
                                                c2.Param.Data = 0;
                                            }

                                        }
                                                
                                    }
                                }

                                // Every matching picked dynamic object is added here, connector or
                                // not, and the list is used after geometry collection.
                                McDynPropObject2 dynPropObjectClone = mcDbTempClone.Entity as McDynPropObject2;

                                m_listVirtualSubObjects.Add(dynPropObjectClone);
                            }
                        }
                    }
                    {
                        // *** Обрабатываем графику объектов каркаса (включая виртуальные подобъекты)
                        if (!hsetIdsDyn.Contains(idObj)) // Выбранный динамический объект не добавляем в графику
                        {
                            // Explode splits the entity into EntityGeometry pieces, which are all
                            // appended; entities that do not cast to McDbEntity add nothing.
                            McDbEntity mcDbEntity = mcObj.Cast<McDbEntity>();
                            if (mcDbEntity != null)
                                listGeom.AddRange(mcDbEntity.Explode());
                        }
                    }
                }
                // If no plain geometry was picked, nothing is changed and the method returns
                // false.
                if (listGeom.Count != 0)
                {
                    // Добавление виртуальным объектам инфо из добавленных объектов каркаса
                    if (bScan && m_listVirtualSubObjects.Count > 0)
                    {
                        // удаление ECS
                        Dictionary<McObjectId, List<Object>> dictChange = new Dictionary<McObjectId, List<object>>();

                        // Each equipment target temporarily receives the raw geometry at unit
                        // scales, so connector parameters can be looked up on its entity. A
                        // non-identity ECS is also reset to the world origin and axes while the
                        // connectors are bound, so parameters and angles are taken in the object's
                        // local frame.
                        for (int i = 0; i < listObjects.Count; i++)
                        {
                            if (listObjects[i] is McEquipmentObj2 dynObj2)
                            {
                                dynObj2.TemplateGraphics = listGeom;
                                dynObj2.DbEntity.Scale = 1.0;
                                dynObj2.DbEntity.DScale = 1.0;

                                // если ecs не равно единичной - обнулить, добавить в Dictionary и удалить егг после самого конца цикла
                                dynObj2.GetECS(out Pelvira.Geometry.Matrix3d ecs);
                                if (!ecs.IsIdentity(Main.tol))
                                {
                                    List<Object> l2 = new List<object>();
                                    // Four values are saved in a fixed order: insert point, UCS
                                    // origin, X axis, Y axis. The restore loop reads them back by
                                    // the same indices.
                                    l2.Add(dynObj2.InsertPoint); l2.Add(dynObj2.ucsOrigin); l2.Add(dynObj2.ucsX); l2.Add(dynObj2.ucsY); 
                                    dictChange.Add( ((McObject)dynObj2).ID, l2);

                                    // The placement is reset before Update so that GetParamAtPoint
                                    // below sees the entity at the origin.
                                    dynObj2.InsertPoint = Point3d.Origin;
                                    dynObj2.ucsOrigin = Point3d.Origin;
                                    dynObj2.ucsX = Vector3d.XAxis;
                                    dynObj2.ucsY = Vector3d.YAxis;
                                }

                                ((McDbObject)dynObj2.DbEntity).Update();

                                // Every virtual connector with a non-null parameter is rebound to
                                // the parameter of the equipment entity found at the connector
                                // origin. The direction code it had is copied over.
                                foreach (McDynPropObject2 dynObj22 in m_listVirtualSubObjects)
                                {
                                    if (dynObj22 is McConnectorObj2 conn && !conn.Param.IsNull)
                                    {

                                        McGeomParam gp1 = dynObj2.DbEntity.GetParamAtPoint(conn.ucsOrigin);
                                        if (gp1 != null)
                                        {
                                            gp1.Data = conn.Param.Data; // направление осталось прежним, но относительный параметр уже может быть другим
                                            conn.Param = gp1;
                                        }

                                        // Code 0 means no fixed direction, so angles are stored
                                        // instead. AssocFreeXAngle is the angle from the equipment
                                        // X axis to the connector X axis about the equipment
                                        // normal (X×Y). For example, a connector X axis turned a
                                        // quarter turn in the equipment plane gives π/2.
                                        if (conn.Param.Data == 0)
                                        {
                                            Vector3d normal = dynObj2.ucsX.CrossProduct(dynObj2.ucsY);

                                            conn.AssocFreeXAngle = dynObj2.ucsX.GetAngleTo(conn.ucsX, normal);

                                            // Only when the connector X axis is not perpendicular
                                            // to the normal, meaning it has an out-of-plane part,
                                            // is the angle also measured about the normal of the
                                            // plane through the connector origin spanned by its X
                                            // axis and the equipment normal.
                                            if (Util.FNE(conn.ucsX.GetAngleTo(normal), Math.PI * 0.5))
                                            {
                                                Plane3d pl = new Plane3d(conn.ucsOrigin, conn.ucsOrigin + conn.ucsX, conn.ucsOrigin + normal);
                                                // что в найденном угле нет учёта Z-компоненты коннектора

                                                // ecs должна быть тоже уже нужной - нормализованной

                                                conn.AssocFreeNormalAngle = dynObj2.ucsX.GetAngleTo(conn.ucsX, pl.Normal);
                                            }
                                        }

                                    }
                                }



                            }
                        }


                        // Обрабаотка: if ecs не равно единичной - обнулить, добавить в Dictionary и после цикла обработки всех объектов каркаса добернуть ecs
                        if (dictChange.Count > 0)
                        {
                            // Restoring happens only after all targets and connectors are
                            // processed, so every binding above is computed with the reset
                            // placement.
                            for (int i = 0; i < listObjects.Count; i++)
                            {
                                if (listObjects[i] is McEquipmentObj2 dynObj2)
                                {
                                    if (dictChange.TryGetValue(((McObject)dynObj2).ID, out List<object> savedPlacement))
                                    {
                                        // The count check matches the four values stored for each
                                        // object.
                                        if (savedPlacement.Count == 4)
                                        {
                                            dynObj2.InsertPoint = (Point3d)savedPlacement[0];
                                            dynObj2.ucsOrigin = (Point3d)savedPlacement[1];
                                            dynObj2.ucsX = (Vector3d)savedPlacement[2];
                                            dynObj2.ucsY = (Vector3d)savedPlacement[3];

                                            ((McDbObject)dynObj2.DbEntity).Update();
                                        }
                                    }
                                }
                            }
                            // The dictionary is local and is dropped at method end; the clear only
                            // empties it early.
                            dictChange.Clear();
                        }

                    }


                    // *** Определяем габаритный размер каркаса 
                    BoundBlock bb = new BoundBlock();
                    // The merged bounding box of all pieces gives the centre that moves to the
                    // origin. For example, a box from (10,0,0) to (20,4,0) has centre (15,2,0), so
                    // the displacement is (-15,-2,0).
                    foreach (EntityGeometry eg in listGeom)
                        bb.MergeWith(eg.BndBlock);
                    Point3d ptCentr = bb.Center;
                    Matrix3d mtDisp = Matrix3d.Displacement(Point3d.Origin - bb.Center);

                    // The default factor is 1/Scale. The first template type in the set decides
                    // equipment scaling; FirstOrDefault yields 0 for an empty set.
                    double dScale = 1.0 / dCurSheleScale;
                    int iDbClassFilter = m_hsetDbTemplateTypes.FirstOrDefault();
                    // With several template types and a non-equipment first one, any equipment
                    // object among the targets switches the factor to the measure scale.
                    if (iDbClassFilter != DataTypeEquipment && m_hsetDbTemplateTypes.Count > 1)
                    {
                        foreach (McDynPropObject2 dynObject2 in listObjects)
                        {
                            // *** Проверяем объект создаваемых объектов - необходимо ли масштабирование подписи
                            if (dynObject2 is McEquipmentObj2)
                            {
                                iDbClassFilter = DataTypeEquipment;
                                break;
                            }
                        }
                    }
                    switch (iDbClassFilter)
                    {
                        case DataTypeEquipment:
                            {
                                dScale = dCurMeasureScale;
                                break;
                            }
                    }
                    // The scaling is about the origin, which after displacement is the bounding
                    // box centre, so the graphics keep that centre.
                    Matrix3d scale = Matrix3d.Scaling(dScale, Point3d.Origin);
                    // mtDisp now holds both the centring and the scaling. The same matrix is
                    // applied to all geometry and to the picked insertion point.
                    mtDisp = mtDisp.PreMultiplyBy(scale);

                    // *** Переводим всю графику в новую СК
                    foreach (EntityGeometry eg in listGeom)
                        eg.TransformBy(mtDisp);

                    // *** Устанавливаем номер графики, используемый для привязки
                    int iUniqGeomId = 1;
                    // Each piece gets a distinct GSMarker 1, 2, 3 and so on in list order, which
                    // is what connector bindings use as a graphics number. Layer-, block- and
                    // default-dependent weight, colour and linetype are all turned into ByObject.
                    foreach (EntityGeometry eg in listGeom)
                    {
                        if (eg.Weight == LineWeights.ByLayer ||
                            eg.Weight == LineWeights.ByBlock ||
                            eg.Weight == LineWeights.Default)
                        {
                            eg.Weight = LineWeights.ByObject;
                        }
                        if (eg.Color == Colors.ByLayer ||
                            eg.Color == Colors.ByBlock)
                        {
                            eg.Color = Colors.ByObject;
                        }
                        if (eg.LineType == LineTypes.ByLayer ||
                            eg.LineType == LineTypes.ByBlock)
                        {
                            eg.LineType = LineTypes.ByObject;
                        }
                        eg.GSMarker = iUniqGeomId++;
                    }

                    // *** Запрашиваем точку установки графики
                    Point3d ptInsert = Point3d.Origin;
                    // If the point prompt does not return Normal, the insertion stays at the new
                    // origin, which is the original bounding box centre.
                    InputResult ir = new InputJig().GetPoint(Properties.Resources.IDS_SPECIFY_INSERT_POINT);
                    if (ir.Result == InputResult.ResultCode.Normal)
                        ptInsert = ir.Point.TransformBy(mtDisp);

                    // listVirtualClone gathers only the clones made below, so they can be appended
                    // to m_listVirtualSubObjects after the loop without changing that list while
                    // it is being iterated.
                    List<McDynPropObject2> listVirtualClone = new List<McDynPropObject2>();
                    // *** Добавляем графику активным объектам
                    for (int i = 0; i < listObjects.Count; i++)
                    {
                        // Equipment targets get the final graphics and insertion point. Their
                        // existing child dynamic objects are erased before the virtual sub-objects
                        // are inserted as new children.
                        if (listObjects[i] is McEquipmentObj2 dynObject2)
                        {
                            dynObject2.TemplateGraphics = listGeom;
                            dynObject2.InsertPoint = ptInsert;
                            dynObject2.DbEntity.Update();
                            dynObject2.EraseChildrenDynPropObjects();
                            // *** Вставляем клоны вирт. объектов доборов обнаруженных ранее
                            if (bScan && m_listVirtualSubObjects.Count != 0)
                            {
                                foreach (McDynPropObject2 dynPropObject2 in m_listVirtualSubObjects)
                                {
                                    // A virtual object that has no parent is inserted itself; one
                                    // that has a parent is replaced by a fresh clone.
                                    McDynPropObject2 dynPropObject2Clone = dynPropObject2;
                                    // *** Проверяем не является ли данный объект дочерним
                                    if (!dynPropObject2.DbEntity.ParentId.IsNull)
                                    {
                                        // *** Дочерние объекты вставлять нельзя иначе не корректно запишется топологический индекс, поэтому клонируем их и вставляем клонов
                                        McDbEntity mcDbTempClone = dynPropObject2.DbEntity.Clone() as McDbEntity;
                                        // If cloning fails to yield an McDbEntity, the original
                                        // object is inserted instead.
                                        if (mcDbTempClone != null)
                                        {
                                            dynPropObject2Clone = mcDbTempClone.Entity as McDynPropObject2;

                                            // *** Кэшируем результаты клонирования для возможного их удаления, в случае отмены команды, если коннектор уже установлен
                                            listVirtualClone.Add(dynPropObject2Clone);
                                        }
                                    }
                                    // Every inserted object is re-parented to the current
                                    // equipment. Its net IDs are refreshed, and its net ID becomes
                                    // its CustomId and is registered as a temporary child with the
                                    // physical manager.
                                    McObjectManager.Add2Container(dynPropObject2Clone);

                                    dynPropObject2Clone.DbEntity.ParentId = dynObject2.ID;
                                    dynPropObject2Clone.UpdateNetIDs();
                                    
                                    // *** Инициализация виртуального объекта для использования обычным образом
                                    dynPropObject2Clone.CustomId = dynPropObject2Clone.ObjNetId;
                                    Main.NetSwitcher.ActiveManager.MgrPhys.AddChildTempId(dynPropObject2Clone.ObjNetId);
                                }
                            }
                        }
                        else
                        {
                            // Connector targets receive graphics only while they have no parent;
                            // child connectors are left unchanged.
                            if (listObjects[i] is McConnectorObj2 connectorObj2)
                            {
                                if (connectorObj2.DbEntity.ParentId.IsNull)
                                {
                                    connectorObj2.TemplateGraphics = listGeom;
                                    connectorObj2.InsertPoint = ptInsert;
                                    connectorObj2.DbEntity.Update();
                                }
                            }
                        }
                    }
                    // The clones are appended to m_listVirtualSubObjects.
                    if (listVirtualClone.Count > 0)
                        m_listVirtualSubObjects.AddRange(listVirtualClone);

                    // The temporary host polylines made for unbound connectors are removed from
                    // the container here.
                    if (listMCR1.Count > 0)
                    {
                        foreach (McObjectId idObj in listMCR1)
                        {
                            // *** Удаляем контейнер
                            McObjectManager.RemoveFromContainer(idObj);
                        }
                        listMCR1.Clear();
                    }

                    bSucceded = true;
                }
            }
            return bSucceded;
        }

        /// <summary>
        /// Применение выбранного шаблона к задаче
        /// </summary>
        /// <param name="Node">Узел с элементом</param>
        /// <returns>true - если успешно применили</returns>
        private bool ApplyTemplate(TreeNode Node)
        {
            // Only a null node or, in EditObjects mode, a node without a template element gives
            // false. CreateTemplate and other modes return true without touching any object.
            if (Node is null)
                return false;
            // *** Загружаем информацию о шаблоне в создаваемый объект
            if (TaskModes.CreateTemplate != m_TaskMode)
            {
                if (TaskModes.EditObjects == m_TaskMode)
                {
                    // *** Получаем информацию о шаблоне и графике в виде элемента
                    Element eTemplate = m_MgrDbTemplates.GetNodeElement(Node);
                    if (eTemplate is null)
                        return false;

                    // In EditObjects mode every checked object loads the same template element.
                    foreach (McDynPropObject2 dynPropObject in GetCheckedObjects())
                    {
                        dynPropObject.LoadFromXmlTemplate(eTemplate);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Инициализация панели для отображения графики шаблона
        /// </summary>
        bool InitPainterTemplate()
        {
            // The field is assigned before Init, so after a failed Init it still holds the painter
            // instance.
            m_painterTemplate = new McPainter();
            // The painter draws into the labelTemplateGeometry control in world mode with all
            // overlays on a silver background.
            if (!m_painterTemplate.Init(labelTemplateGeometry, OverlayTypes.All, DrawingModes.WorldMode, true))
                return false;
            m_painterTemplate.SetBkColor(System.Drawing.Color.Silver);
            return true;
        }

        /// <summary>
        /// Отображение графики шаблона на панели
        /// </summary>
        /// <param name="Node">Узел с элементом</param>
        bool UpdatePainterTemplatePicture(TreeNode Node)
        {
            // The previous picture is always cleared first, so a node without geometry leaves an
            // empty panel. The method returns false on every path.
            if (m_painterTemplate is null)
                return false;
            m_painterTemplate.RemoveAll();
            // FitAll runs only when the node has geometry, to frame all of it in the panel.
            List<EntityGeometry> listGeom = m_MgrDbTemplates.GetNodeGeometry(Node);
            if (listGeom != null)
            {
                m_painterTemplate.AddCustom(listGeom);
                m_painterTemplate.FitAll();
            }
            m_painterTemplate.Update();
            return false;
        }

        /// <summary>
        /// Обработка изменения размера панели просмотра
        /// </summary>
        private void labelTemplateGeometry_Resize(object sender, EventArgs e)
        {
            // The check covers resizes that arrive while the painter has not been created.
            if (m_painterTemplate != null)
                m_painterTemplate.SyncPositionBy(labelTemplateGeometry.Handle);
        }

        /// <summary>
        /// Обработка выбора страницы свойств для объекта (TabePageSelected)
        /// </summary>
        void tabControlObjects_Selected(object sender, TabControlEventArgs e)
        {
            // *** Обрабатываем событие установки страницы для объекта, когда список объектов сформирован

            // *** Проверяем блокировку обработчика
            if (m_bLockTabPageAfterSelectHandler)
                return;

            // *** Проверяем действие генерирующее это событие
            if (e.Action == TabControlAction.Selected)
            {
                // *** Позиционируем указатель m_ObjSetActive на необходимую групп администрирования
                foreach (McNetObjectsSet objSet in m_listObjSet)
                {
                    // Tags are compared as objects, so the match requires the same tag instance.
                    // If no page matches, m_ObjSetActive keeps its previous value.
                    if (objSet.m_page.Tag == e.TabPage.Tag)
                    {
                        m_ObjSetActive = objSet;
                        break;
                    }
                }

                // *** Проверяем, не была ли страница свойств помечена как не актуальная 
                if (m_ObjSetActive != null && m_ObjSetActive.m_bNeedRebuildPage)
                {
                    // Pages flagged as out of date are rebuilt lazily on selection. The page is
                    // made visible, the flag is cleared, and the grid is initialised before being
                    // filled.
                    if (!m_ObjSetActive.m_page.Visible)
                        m_ObjSetActive.m_page.Visible = true;
                    m_ObjSetActive.m_bNeedRebuildPage = false;
                    m_ObjSetActive.InitObjectPropGrid();
                    m_ObjSetActive.UpdateObjectPropGrid();
                }
            }
        }

        /// <summary>
        /// Инициализация панели для отображения графики маркера
        /// </summary>
        bool InitPainterLabel()
        {
            // The marker preview painter is set up exactly like the template one, but on
            // labelMarkerGeometry.
            m_painterMarker = new McPainter();

            // *** Инициализация механизма отображения графики на панели просмотра
            if (!m_painterMarker.Init(labelMarkerGeometry, OverlayTypes.All, DrawingModes.WorldMode, true))
                return false;
            m_painterMarker.SetBkColor(System.Drawing.Color.Silver);
            return true;
        }

        /// <summary>
        /// Отображение графики маркера на панели
        /// </summary>
        /// <param name="Node">Узел с элементом</param>
        bool UpdatePainterMarkerPicture(TreeNode Node)
        {
            // The same clear, add and fit sequence as the template preview, with geometry from the
            // marker manager; it also returns false on every path.
            if (m_painterMarker is null)
                return false;
            m_painterMarker.RemoveAll();
            List<EntityGeometry> listGeom = m_MgrDbMarkers.GetNodeGeometry(Node);
            if (listGeom != null)
            {
                m_painterMarker.AddCustom(listGeom);
                m_painterMarker.FitAll();
            }
            m_painterMarker.Update();
            return false;
        }

        /// <summary>
        /// Обработка изменения размера панели просмотра маркеров
        /// </summary>
        private void labelMarkerGeometry_Resize(object sender, EventArgs e)
        {
            // The check covers resizes that arrive while the marker painter has not been created.
            if (m_painterMarker != null)
                m_painterMarker.SyncPositionBy(labelMarkerGeometry.Handle);
        }

        /// <summary>
        /// Инициализация шаблонов фильтра маркеров
        /// </summary>
        protected void InitDbMarkerTree()
        {
            // When IsValidTask fails, the tree is left as it is.
            if (!IsValidTask())
                return;

            // The marker tree covers the union of template types and subtypes, and duplicates
            // collapse in the set. The tree is loaded, then sorted and fully expanded.
            HashSet<int> hsetMarkerClasses = new HashSet<int>();
            foreach (int iClass in m_hsetDbTemplateTypes)
                hsetMarkerClasses.Add(iClass);
            foreach (int iClass in m_hsetDbTemplateSubTypes)
                hsetMarkerClasses.Add(iClass);
            m_MgrDbMarkers.Init(treeViewMarker, hsetMarkerClasses);
            m_MgrDbMarkers.LoadFromDatabase();
            treeViewMarker.Sort();
            treeViewMarker.ExpandAll();
        }

        /// <summary>
        /// Обработчик изменения состояния чекбокса маркера
        /// </summary>
        void treeViewMarker_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // *** Обрабатываем только события иницированные пользователем
            if (m_bLockMarkerAfterCheckHandler)
                return;

            // *** Поддерживаем кол-во отмеченных маркеров
            if (e.Node.Checked)
                m_hsetCheckedMarkerNodes.Add(e.Node);
            else
                m_hsetCheckedMarkerNodes.Remove(e.Node);

            // *** Добавляем управляющий номер ключевого слова (обработка только шаблонов)
            if (e.Node.Name.StartsWith(m_MgrDbMarkers.ObjectNodeSymbol))
            {
                // Checked marker nodes are kept in m_hsetCheckedMarkerNodes. For marker-object
                // nodes, the node's long Tag is then added to or removed from every target object.
                // UpdateMarkerTreeView sets the lock flag, so its programmatic changes skip all of
                // this.
                List<McDynPropObject2> dynPropObjects = null;
                if (TaskModes.EditObjects == m_TaskMode)
                    dynPropObjects = GetCheckedObjects();
                else
                    dynPropObjects = GetCheckedTemplates(); 
                if (dynPropObjects != null)
                {
                    long lMarkTag = (long)e.Node.Tag;
                    foreach (McDynPropObject2 dynPropObject in dynPropObjects)
                    {
                        if (e.Node.Checked)
                            dynPropObject.AddMarker(lMarkTag);
                        else
                            dynPropObject.RemoveMarker(lMarkTag);
                    }
                }
            }
        }

        /// <summary>
        /// Обработка выбора в панели просмотра
        /// </summary>
        void treeViewMarker_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only selections that leave the node selected are handled.
            if (!e.Node.IsSelected)
                return;

            // *** Определяем на какую иконку отметки был произведён щелчек
            System.Drawing.Point ptCurPos = treeViewMarker.PointToClient(Cursor.Position);
            // The hit test uses the current cursor position, so only clicks on the label or icon
            // simulate a check; keyboard selection still updates the preview.
            TreeViewHitTestInfo HitTest = treeViewMarker.HitTest(ptCurPos);
            if (m_bEnableSimulateCheckAfterSelect && HitTest != null)
            {
                if (HitTest.Node != null)
                {
                    if (HitTest.Location == TreeViewHitTestLocations.Label ||
                        HitTest.Location == TreeViewHitTestLocations.Image)
                    {
                        List<McDynPropObject2> dynPropObjects = null;
                        if (TaskModes.EditObjects == m_TaskMode)
                            dynPropObjects = GetCheckedObjects();
                        else
                            dynPropObjects = GetCheckedTemplates();

                        // hset11 snapshots the nodes that were checked before the click.
                        HashSet<TreeNode> hset11 = new HashSet<TreeNode>();
                        foreach (TreeNode n in m_hsetCheckedMarkerNodes) 
                            hset11.Add(n);

                        m_hsetCheckedMarkerNodes.Clear();
                        // The set is cleared and the clicked node checked, and RecursiveCheckNodes
                        // is called on it with the set and true. Nodes from the snapshot that are
                        // not in the set afterwards are unchecked. Each check change goes through
                        // AfterCheck, which updates the target objects' markers unless the lock
                        // flag is set.
                        HitTest.Node.Checked = true;
                        RecursiveCheckNodes(HitTest.Node, m_hsetCheckedMarkerNodes, HitTest.Node.Checked);
                        foreach (TreeNode n in hset11)
                        {
                            if (!m_hsetCheckedMarkerNodes.Contains(n))
                                n.Checked = false;
                        }
                    }
                }
            }
            // *** Отображаем в панели просмотра графику выбранного маркера
            UpdatePainterMarkerPicture(e.Node);
        }

        /// <summary>
        /// Обновляем состояние чекбоксов маркеров
        /// </summary>
        public int UpdateMarkerTreeView()
        {
            // The targets are chosen the same way as in SelectGraphics: checked objects in
            // EditObjects mode, checked templates otherwise.
            List<McDynPropObject2> dynObjects = null;
            if (TaskModes.EditObjects == m_TaskMode)
                dynObjects = GetCheckedObjects();
            else
                dynObjects = GetCheckedTemplates();

            // hset1 is the union of marker tags over all targets. For example, targets with
            // markers {5,7} and {7,9} give {5,7,9}.
            HashSet<long> hset1 = new HashSet<long>();
            if (dynObjects != null)
            {
                foreach (McDynPropObject2 dynPropObject in dynObjects)
                {
                    foreach (long lTag in dynPropObject.Markers.Keys)
                        hset1.Add(lTag);
                }
            }
            // When nothing is marked and nothing is checked, the tree is left untouched.
            if (hset1.Count == 0 && m_hsetCheckedMarkerNodes.Count == 0)
                return 0;
            // The lock stops AfterCheck from pushing these programmatic check changes back into
            // the objects.
            m_bLockMarkerAfterCheckHandler = true;
            foreach (TreeNode node in m_hsetCheckedMarkerNodes)
            {
                //  *** Можно добраться до недоступных (нужно будет проверять)
                node.Checked = false;
            }
            m_hsetCheckedMarkerNodes.Clear();
            // Tags without a tree node are skipped, so the return value counts only the nodes
            // actually checked. In the example above, a missing node for 9 would give 2.
            foreach (long lTag in hset1)
            {
                TreeNode node2 = m_MgrDbMarkers.GetTemplateNode(lTag);
                if (node2 != null)
                {
                    //  *** Можно добраться до недоступных (нужно будет проверять)
                    node2.Checked = true;
                    m_hsetCheckedMarkerNodes.Add(node2);
                }
            }
            // The lock is released only on this normal path.
            m_bLockMarkerAfterCheckHandler = false;
            return m_hsetCheckedMarkerNodes.Count;
        }

        /// <summary>
        /// Main.ProcessCmdKey gets the key first; when it returns true, the form's own handling is
        /// skipped.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Main.ProcessCmdKey(msg, this))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Перед редактированием
        /// </summary>
        void treeViewTemplate_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // *** Снимаем редактирование для категорий объектов и объектов (шаблонов) доступ к которым запрещён
            if (TaskModes.EditTemplates != m_TaskMode || e.Node.Name.StartsWith(m_MgrDbTemplates.CategoryNodeSymbol))
            {
                // Editing is allowed only in EditTemplates mode and never on category nodes.
                e.CancelEdit = true;
                return;
            }
        }

        /// <summary>
        /// После окончания редактирования
        /// </summary>
        void treeViewTemplate_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // LabelEdit is switched off again here, after the F2 handler switched it on. Edits are
            // cancelled outside EditTemplates mode, on non-object nodes, and on nodes whose Tag is
            // not a long.
            treeViewTemplate.LabelEdit = false;
            // *** Снимаем редактирование для категорий объектов и объектов (шаблонов) доступ к которым запрещён
            if (TaskModes.EditTemplates != m_TaskMode || !e.Node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol) || !(e.Node.Tag is long))
            {
                e.CancelEdit = true;
                return;
            }

            // A null Label means the edit produced no new text, and an unchanged label needs no
            // rename.
            if (e.Label is null || e.Label == e.Node.Text)
                return;

            // *** Получаем указатели на необходимые объекты
            long mcObjectidTag = (long)e.Node.Tag;
            // Both the template object and its element must exist; the rename itself only sets
            // TemplateName on the object.
            McDynPropObject2 dynPropObject = m_MgrDbTemplates.GetTemplateObject(mcObjectidTag) as McDynPropObject2;
            Element elementTemplate = m_MgrDbTemplates.GetTemplateElement(mcObjectidTag);
            if (dynPropObject is null || elementTemplate is null)
            {
                e.CancelEdit = true;
                return;
            }

            // *** Переименовываем шаблон в базе данных
            dynPropObject.TemplateName = e.Label;
        }

        /// <summary>
        /// Обработчик нажатия на клавиатуру
        /// </summary>
        void treeViewTemplate_KeyDown(object sender, KeyEventArgs e)
        {
            //  *** Нажатие клавиши <F2> - переименование выбранного шаблона
            if (Keys.F2 == e.KeyCode && treeViewTemplate.SelectedNode != null && m_TaskMode == TaskModes.EditTemplates)
            {
                // Only template object nodes can be renamed. LabelEdit must be on before
                // BeginEdit, or the tree does not start editing.
                if (treeViewTemplate.SelectedNode.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol))
                {
                    treeViewTemplate.LabelEdit = true;
                    treeViewTemplate.SelectedNode.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Сохранение состояния дерева для задачи редактирования шаблонов
        /// </summary>
        /// <returns>Успех отработки</returns>
        bool TreeViewTemplate_SaveState()
        {
            // *** Для задачи отличной от EditTemplates состояние дерева не запоминается
            if (m_TaskMode != TaskModes.EditTemplates)
                return false;

            // *** Строим имя ключа раздела
            string sTaskType = McParamManager.GetStringParam(9); // Строка параметра McStringParam_Task
            // A backslash separates registry key levels, so it is replaced to keep the task name
            // as one key name. For example, "Lib\Task" becomes "Lib:Task".
            sTaskType = sTaskType.Replace('\\', ':');// Необходимо избавиться от '\' (может быть в имени библиотеки)
            // The final key name is the template tree key name, a colon, and the adjusted task
            // name.
            string sOwnRegKey = sRegistryKeyTemplateTreeName + ":" + sTaskType; // Конечный результат

            // *** По имени раздела строчный параметр
            RegistryKey rkMain = Main.RegGetModuleKey(true);
            if (rkMain != null)
            {
                try
                {
                    // The old subtree is deleted first, so entries for removed nodes do not
                    // survive. If deletion throws, the exception is logged and nothing is saved.
                    rkMain.DeleteSubKeyTree(sOwnRegKey, false);
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                    return false;
                }
            }
            RegistryKey rkParent = Main.RegGetSubKey(rkMain, sOwnRegKey, true);

            // *** Перекладываем состояшие дерева в реестр
            foreach (TreeNode node in treeViewTemplate.Nodes)
            {
                // Top-level nodes are keyed by their Tag as a string. The default value records
                // the check and expand state, for example "c1;e0" for checked and collapsed.
                string name = Util.ObjectToString(node.Tag);
                string sData = String.Format(McContext.GetCulture(), "c{0};e{1}", node.Checked ? 1 : 0, node.IsExpanded ? 1 : 0);
                RegistryKey rkObject = Main.RegGetSubKey(rkParent, name, true);
                Main.RegPutKeyValue(rkObject, "", sData);
                SaveTreeState(rkObject, node);
                // Each child key is closed after its subtree is written, then the parent and
                // module keys are closed last.
                Main.RegCloseKey(rkObject);
            }
            Main.RegCloseKey(rkParent);
            Main.RegCloseKey(rkMain);

            return true;
        }

        /// <summary>
        /// Сохранение состояния дерева для задачи редактирования шаблонов
        /// </summary>
        /// <param name="keyParent">Указатель на раздел реестра - родитель узла NodeParent</param>
        /// <param name="NodeParent">Узел дерева шаблонов, родител для записи в реестре</param>
        bool SaveTreeState(RegistryKey keyParent, TreeNode NodeParent)
        {
            if (keyParent is null || NodeParent is null)
                return false;

            // *** Проверяем принадлежность запоминаемой ноды к разнообразным категориям
            foreach (TreeNode node in NodeParent.Nodes)
            {
                // Only folder and template object nodes are written; any other kind of child node
                // is skipped.
                if (node.Name.StartsWith(m_MgrDbTemplates.FolderNodeSymbol))
                {
                    // *** Папка
                    string name = node.Text;
                    // Folders are keyed by their display text, so two sibling folders with the
                    // same text share one registry key.
                    string sData = String.Format(McContext.GetCulture(), "c{0};e{1}", node.Checked ? 1 : 0, node.IsExpanded ? 1 : 0);
                    RegistryKey rkFolder = Main.RegGetSubKey(keyParent, name, true);
                    Main.RegPutKeyValue(rkFolder, "", sData);
                    SaveTreeState(rkFolder, node); // рекурсия
                    Main.RegCloseKey(rkFolder);
                }
                else if (node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol))
                {
                    // *** Шаблон
                    string name = String.Format(McContext.GetCulture(), "{0:X}", (long)node.Tag);
                    string sData = String.Format(McContext.GetCulture(), "c{0};e{1}", node.Checked ? 1 : 0, node.IsExpanded ? 1 : 0);
                    RegistryKey rkObject = Main.RegGetSubKey(keyParent, name, true);
                    Main.RegPutKeyValue(rkObject, "", sData);
                    // *** Сохраняем только отмеченные маркеры
                    foreach (TreeNode nodeM in node.Nodes)
                    {
                        // Only checked markers are written, so their data is always "c1". Each
                        // marker is stored as a value of the template key, named by its int Tag in
                        // decimal.
                        if (nodeM.Checked)
                        {
                            string nameM = String.Format(McContext.GetCulture(), "{0}", (int)nodeM.Tag);
                            string sDataM = String.Format(McContext.GetCulture(), "c{0}", nodeM.Checked ? 1 : 0);
                            Main.RegPutKeyValue(rkObject, nameM, sDataM);
                        }
                    }
                    Main.RegCloseKey(rkObject);
                }
            }
            return true;
        }

    }

}
