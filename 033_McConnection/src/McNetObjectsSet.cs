/*
 * Holds a group of McDynPropObject2 objects that are edited together in one McsPropertyGrid on a
 * tab of the template form, and connects the grid's icon and value-change events back to those
 * objects. AddObject fills the object list and the map of new IDs to template uids, while
 * SaveState and TestChanges keep a second snapshot and compare it with that map to decide whether
 * the tab has to be rebuilt. UpdateObjectPropGrid pushes the current objects into the grid and
 * keeps the selected row. OnContextMenu builds an erase menu item and a take-value menu item, and
 * their click handlers change the dynamic properties of the objects and then refresh the grid.
 * m_propertyGridObject and m_form must be assigned before the grid methods run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using System.Windows.Forms;
using McConnection.Properties;

namespace McConnection
{
    /// <summary>
    /// Представляет управляемый набор объектов как <see cref="McDynPropObject2"/>, сгруппированных по какому-либо признаку.
    /// Класс используется для GUI: группа /<see cref="McNetObjectsSet"/>/ может обрабатываться на отдельной вкладке (/<see cref="TabPage"/>/).
    /// </summary>
    public class McNetObjectsSet : IDisposable
    {
        public int m_DbDataType = -1;
        protected List<McDynPropObject2> m_objects = new List<McDynPropObject2>();
        public List<McDynPropObject2> Objects { get { return m_objects; } }
        /// <summary>
        /// Признак необходимости перестройки вкладки на парараметрах «по описанию типа данных» (вкладки с шаблоном).
        /// Перестройка происходит при изменении шаблона для типа данных.
        /// </summary>
        public bool m_bNeedRebuildPage = false;
        public UniversalObjectTemplateForm m_form;
        public TabPage m_page;
        public McsPropertyGrid m_propertyGridObject;
        /// <summary>
        /// The old snapshot is written by SaveState and again at the end of TestChanges. Clear
        /// leaves it untouched, so a set that is cleared and refilled is still compared against its
        /// previous content.
        /// </summary>
        protected Dictionary<McObjectId, long> m_mapOldId2T = new Dictionary<McObjectId, long>(); // Таблица старых ID объектов в соответсвие с их uid шаблонов (в McProperties)
        protected Dictionary<McObjectId, long> m_mapNewId2T = new Dictionary<McObjectId, long>(); // Таблица новых ID объектов в соответсвие с их uid шаблонов (в McProperties)

        #region Construction/Initialization/Destruction =====================================================
        public McNetObjectsSet() { }
        public void Dispose()
        {
            // The fields are nulled at the end of this method, so a second Dispose returns here
            // and does nothing.
            if (m_objects == null)
            {
                return;
            }
            // Runs only when a grid is assigned and InitObjectPropGrid has built the list.
            if (m_propertyGridObject != null && m_propertyGridObject.NotNestedPropertiesTypes != null)
            {
                // This runs only when a grid is assigned and the list has been built. Nulling the
                // list means a later InitObjectPropGrid on the same grid would configure it again
                // from scratch.
                m_propertyGridObject.NotNestedPropertiesTypes.Clear();
                m_propertyGridObject.NotNestedPropertiesTypes = null;
            }
            m_form = null;
            m_page = null;
            m_propertyGridObject = null;
            m_objects.Clear();
            m_objects = null;
            m_mapOldId2T.Clear();
            m_mapOldId2T = null;
            m_mapNewId2T.Clear();
            m_mapNewId2T = null;
        }
        #endregion

        #region extended support for McsPropertyGrid
        /// <summary>
        /// Инициализация дополнительно поддерживаемых свойств для <see cref="McsPropertyGrid"/>.
        /// </summary>
        public void InitObjectPropGrid()
        {
            // The null list marks a grid that has not been set up yet. Only the first call on a
            // grid configures it and subscribes the handlers, so repeated calls do not attach the
            // handlers twice.
            if (m_propertyGridObject.NotNestedPropertiesTypes == null)
            {
                m_propertyGridObject.NotNestedPropertiesTypes = new List<Type>();
                m_propertyGridObject.NotNestedPropertiesTypes.Add(typeof(Point3d));
                m_propertyGridObject.NotNestedPropertiesTypes.Add(typeof(Vector3d));
                m_propertyGridObject.NotNestedPropertiesTypes.Add(typeof(Guid));
                m_propertyGridObject.NotNestedPropertiesTypes.Add(typeof(McObjectId));
                m_propertyGridObject.ShowTextInBoolEditor = true;
                m_propertyGridObject.MandatoryNestedLevel = 1;
                m_propertyGridObject.ToolbarVisible = false;

                // Both handlers resolve the edited McDynPropObject2 from the grid's McProperties
                // owner, so they only react to objects that UpdateObjectPropGrid put into this
                // grid.
                m_propertyGridObject.ImageIndexQuery += new ImageIndexQueryEventHandler(ImageIndexQueryEventHandler);
                m_propertyGridObject.PropertiesValueChanged += new PropertiesValueChangedEventHandler(PropertiesValueChangedEventHandler);
            }
        }

        /// <summary>
        /// Указание <see cref="McsPropertyGrid"/> «как» рисовать иконку свойства свойство объекта.
        /// </summary>
        /// <param name="sender">Объект <see cref="McsPropertyGrid"/>, который вызвал событие.</param>
        /// <param name="e">Параметры события.</param>
        public void ImageIndexQueryEventHandler(object sender, ImageIndexEventArgs e)
        {
            // The chain goes McProperties owner, then its Source cast to McDbEntity, then Entity
            // as McDynPropObject2. If any step fails, e.Index is left as the grid set it.
            McProperties owner = e.PropertyOwner as McProperties;
            if (owner == null)
            {
                return;
            }
            McDbEntity dbEntity = owner.Source.Cast<McDbEntity>();
            if (dbEntity == null)
            {
                return;
            }
            McDynPropObject2 dynPropObj = dbEntity.Entity as McDynPropObject2;
            if (dynPropObj == null)
            {
                return;
            }

            // When the object has its own McDynPropertyImpl2 with this name, the icon comes from
            // that property's Depend type. Any other property falls through to the taker check and
            // then to Internal.
            McDynPropertyImpl2 property = dynPropObj.GetProperty(e.Descriptor.Name) as McDynPropertyImpl2;
            if (property != null)
            {
                e.Index = McDynPropertyImpl2.GetImageIndex4Depend(property.Depend);
                return;
            }

            // A property that op_offValueTaker can act on is currently taking its value from a
            // source, so it gets the Taker icon.
            if (dynPropObj.IsOperationReady(e.Descriptor, McDynPropObject2.McPropOperation.op_offValueTaker))
            {
                // ValueTaker property (destination of property take from source).
                e.Index = McDynPropertyImpl2.GetImageIndex4Depend(McDynPropertyImpl2.DependTypes.Taker);
                return;
            }
            // Internal property. Internal property of dyn object. This property does not depend of anything else. 
            e.Index = McDynPropertyImpl2.GetImageIndex4Depend(McDynPropertyImpl2.DependTypes.Internal);
        }

        /// <summary>
        /// Изменение значения свойства контрола <see cref="McsPropertyGrid"/>.
        /// </summary>
        /// <param name="sender">Объект <see cref="McsPropertyGrid"/>, который вызвал событие.</param>
        /// <param name="e">Параметры события.</param>
        public void PropertiesValueChangedEventHandler(object sender, PropertiesValueChangedEventArgs e)
        {
            // owner - McProperties
            McProperties owner = e.Owners.FirstOrDefault() as McProperties;
            // Only the first owner is used to find the dynamic object. With several objects
            // selected, that object decides whether the handler refreshes the grid at all.
            if (owner == null)
            {
                return;
            }

            // dynPropObj - McDynPropObject
            McDbEntity dbEntity = owner.Source.Cast<McDbEntity>();
            if (dbEntity == null)
            {
                return;
            }
            McDynPropObject2 dynPropObj = dbEntity.Entity as McDynPropObject2;
            if (dynPropObj == null)
            {
                return;
            }

            // After a template change, the mode of m_form decides which tree gets refreshed: the
            // object tree when editing objects, or the database template tree otherwise.
            if ("TemplateCmd" == e.ChangedItem.PropertyDescriptor.Name)
            {
                // Set new template UI

                // 1. Обновление шаблонов на вкладках и в узлах дерева объектов
                if (UniversalObjectTemplateForm.TaskModes.EditObjects == m_form.TaskMode)
                {
                    m_form.UpdateObjectTreeAfterChangeTemplate();
                }
                else
                {
                    m_form.UpdateDbTemplateTreeAfterChangeTemplate();
                }
                // 2. Обновление состояния в PropGrids (McsPropertyGrid)
                UpdateObjectPropGrid();
            }
            else if ("TemplateTrace" == e.ChangedItem.PropertyDescriptor.Name)
            {
                // Set/Unset "Template trace" flag. After flag is changed, it value is stored into the dynamic propeties
                UpdateObjectPropGrid();
            }
            else if ("CustomLT" == e.ChangedItem.PropertyDescriptor.Name)
            {
                UpdateObjectPropGrid();
            }
            else
            {
                // For ordinary properties the grid is rebuilt only when the changed property is
                // not a take source and is a sync column. Other edits leave the grid as the
                // control already shows it.
                if (!dynPropObj.IsPropertyTakeSource(e.ChangedItem.PropertyDescriptor.Name) &&
                    dynPropObj.IsPropertySyncColumn(e.ChangedItem.PropertyDescriptor.Name))
                {
                    UpdateObjectPropGrid();
                }
            }
        }

        /// <summary>
        /// Обновление состояния в PropGrids (McsPropertyGrid)
        /// </summary>
        /// <returns> Подключена ли PropertyGrid? </returns>
        public bool UpdateObjectPropGrid()
        {
            // Обновление состояния в PropGrids (McsPropertyGrid)
            string selRow = string.Empty;
            // The selected row is remembered by name, because reassigning SelectedObject(s)
            // rebuilds the grid rows and loses the selection.
            PropertyDescriptor propDescr = this.m_propertyGridObject.GetSelectedProperty();
            if (propDescr != null)
            {
                selRow = propDescr.Name;
                propDescr = null;
            }

            // The grid gets null for an empty set, a single McProperties for one object, or an
            // array of them for several, so a multi-selection edits the shared properties
            // together.
            if (this.m_objects.Count == 0)
            {
                this.m_propertyGridObject.SelectedObject = null;
            }
            else if (this.m_objects.Count == 1)
            {
                this.m_propertyGridObject.SelectedObject = this.m_objects[0].DbEntity.ObjectProperties;
            }
            else
            {
                McProperties[] props = new McProperties[m_objects.Count];
                for (int i = 0; i < m_objects.Count; i++)
                {
                    props[i] = this.m_objects[i].DbEntity.ObjectProperties;
                }
                this.m_propertyGridObject.SelectedObjects = props;
            }

            // The row is restored by name. If the new objects have no such property, the
            // SetSelectedRow call receives a name that is not there.
            if (selRow.Length > 0)
            {
                m_propertyGridObject.SetSelectedRow(selRow);                
            }
            // The result is true on every path that returns. A grid that is not assigned fails
            // earlier, on the GetSelectedProperty call.
            return true;
        }

        /// <summary>
        /// Добавление во вкладку с PropertyGrid обработчика правой кнопки мыши для PropertyGrid.
        /// </summary>
        /// <param name="propDescr">Тег: индикатор отображенного свойствв с контекстным контекстным меню.</param>
        public void OnContextMenu(PropertyDescriptor propDescr)
        {
            if (propDescr == null)
            {
                return;
            }

            // This counts the objects whose property can be erased. Erase is enabled only when
            // every object in the set allows it.
            int hasDpBcont = 0;
            foreach (McDynPropObject2 obj in m_objects)
            {
                if (obj.IsOperationReady(propDescr, McDynPropObject2.McPropOperation.op_eraseSel))
                {
                    hasDpBcont++;
                }
            }


            // The taker context collects, per object ID, the candidate client properties and the
            // source properties it could take from. It travels to the click handler through the
            // menu items' Tag.
            McTakerContext mtc = new McTakerContext();
            foreach (McDynPropObject2 obj in m_objects)
            {
                List<McDynamicProperty> props = null;
                List<McDynamicProperty> sourceProps = null;
                if (obj.IsPropertyPossibleTaker(propDescr, out props, out sourceProps))
                {
                    mtc.m_mapId2VolatileProps[obj.ID] = props;
                    mtc.m_mapId2TakeSourceProps[obj.ID] = sourceProps;
                }
            }

            ToolStripMenuItem itemErase= new ToolStripMenuItem(Resources.IDS_ERASE_ATTRIBUTE);
            // Both image indices refer to the image list that is assigned to the menu strip
            // further down.
            itemErase.ImageIndex = 584;
            itemErase.Enabled = hasDpBcont == m_objects.Count;
            itemErase.Tag = propDescr;
            itemErase.Click += new EventHandler(EraseAttribute_Click);

            ToolStripMenuItem itemTake= new ToolStripMenuItem(Resources.IDS_TAKE_VALUE_FROM);
            itemTake.ImageIndex = 112;
            // Take-value is enabled only when every object in the set has possible sources.
            itemTake.Enabled = mtc.m_mapId2TakeSourceProps.Count == this.m_objects.Count;
            itemTake.Tag = mtc;
            if (itemTake.Enabled && mtc.m_mapId2TakeSourceProps.Count > 0)
            {
                // The first object's sources seed the candidate list, and every later object
                // removes names it lacks, so the result is the intersection of source names,
                // without the clicked property itself. Example: sources {X,Y,Z} and {Y,Z,W} leave
                // {Y,Z}.
                Dictionary<McObjectId, List<McDynamicProperty>>.Enumerator it = mtc.m_mapId2TakeSourceProps.GetEnumerator();
                bool bNeedMake = true;
                while (it.MoveNext())
                {
                    if (bNeedMake)
                    {
                        foreach (McDynamicProperty prop in it.Current.Value)
                        {
                            if (propDescr.Name != prop.Name)
                            {
                                mtc.m_listResultSysNames.Add(prop.Name);
                                mtc.m_mapNamesSys2Dysplay[prop.Name] = prop.DisplayName;
                            }
                        }
                        bNeedMake = false;
                    }
                    else
                    {
                        HashSet<string> hset = new HashSet<string>();
                        foreach (McDynamicProperty prop in it.Current.Value)
                        {
                            if (propDescr.Name != prop.Name)
                            {
                                hset.Add(prop.Name);
                            }
                        }

                        // The index advances only when the name is kept, because RemoveAt shifts
                        // the following names down into position i.
                        for (int i = 0; i < mtc.m_listResultSysNames.Count; )
                        {
                            string name = mtc.m_listResultSysNames[i];
                            if (!hset.Contains(name))
                            {
                                mtc.m_listResultSysNames.RemoveAt(i);
                                mtc.m_mapNamesSys2Dysplay.Remove(name);
                            }
                            else
                            {
                                i++;
                            }
                        }

                        // Once the intersection is empty, no later object can add names back, so
                        // the scan stops.
                        if (mtc.m_listResultSysNames.Count == 0)
                        {
                            break;
                        }
                    }
                }
                // Enabled is computed again after the intersection. An empty common list disables
                // the item even though all objects had sources.
                itemTake.Enabled = mtc.m_listResultSysNames.Count > 0;

                if (itemTake.Enabled)
                {
                    itemTake.DropDownItemClicked += new ToolStripItemClickedEventHandler(itemTake_DropDownItemClicked);

                    for (int i = 0; i < mtc.m_listResultSysNames.Count; i++)
                    {
                        // Display names are taken from the first object's properties, via the map
                        // filled while seeding, and then sorted for the submenu.
                        mtc.m_listDysplayNames.Add(mtc.m_mapNamesSys2Dysplay[mtc.m_listResultSysNames[i]]);
                    }

                    mtc.m_listDysplayNames.Sort();

                    foreach (string s in mtc.m_listDysplayNames)
                    {
                        itemTake.DropDownItems.Add(s);
                    }
                    mtc.m_propDescrClient = propDescr;
                    // Every submenu item carries the same context, and the click handler reads it
                    // from the clicked item.
                    foreach (ToolStripItem item in itemTake.DropDownItems)
                    {
                        item.Tag = mtc;
                    }
                }
            }


            ContextMenuStrip cms = new ContextMenuStrip();
            cms.ImageList = McContext.GetImageList(true);
            cms.Items.Add(itemErase);
            cms.Items.Add(itemTake);

            // The menu opens at the mouse cursor, converted to the grid's client coordinates.
            cms.Show(this.m_propertyGridObject, this.m_propertyGridObject.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// Обработка вызова подменю "Вязть атрибут у источника"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void itemTake_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Each object is processed independently: find its client property, find the source
            // whose display name equals the clicked text, and bind them.
            McTakerContext mtc = e.ClickedItem.Tag as McTakerContext;
            if (mtc == null)
            {
                return;
            }

            int hasTakDynProp = 0;
            foreach (McDynPropObject2 obj in m_objects)
            {
                List<McDynamicProperty> sourceProps = null;
                if (mtc.m_mapId2TakeSourceProps.TryGetValue(obj.ID, out sourceProps))
                {
                    // A property the object does not expose yet is looked up among the volatile
                    // candidates stored when the menu was built.
                    McDynamicProperty client = obj.GetProperty(mtc.m_propDescrClient.Name);
                    if (client == null)
                    {
                        List<McDynamicProperty> volarileProps = null;
                        if (!mtc.m_mapId2VolatileProps.TryGetValue(obj.ID, out volarileProps))
                        {
                            continue;
                        }
                        foreach (McDynamicProperty prop in volarileProps)
                        {
                            if (prop.Name == mtc.m_propDescrClient.Name)
                            {
                                client = prop;
                                break;
                            }
                        }
                    }
                    if (client != null)
                    {
                        foreach (McDynamicProperty prop in sourceProps)
                        {
                            // The match is made on DisplayName, because the submenu items show
                            // display names and not system names.
                            if (prop.DisplayName == e.ClickedItem.Text)
                            {
                                if (!obj.MakeTakerProperty(client as McDynPropertyImpl2, prop as McDynPropertyImpl2))
                                {
                                    // The first matching source ends the search for this object
                                    // whether binding succeeds or not. Only successes are counted.
                                    break;
                                }
                                hasTakDynProp++;
                                break;
                            }
                        }
                    }
                }
            }

            // The grid is refreshed only when at least one object received a taker binding.
            if (hasTakDynProp > 0)
            {
                UpdateObjectPropGrid();
            }
        }

        /// <summary>
        /// Обработка вызова подменю "Очистить атрибут"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraseAttribute_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mit = sender as ToolStripMenuItem;
            if (mit == null)
            {
                return;
            }
            // The menu item's Tag holds the descriptor of the property whose row was right-clicked
            // when the menu was built.
            PropertyDescriptor propDescr = mit.Tag as PropertyDescriptor;
            if (propDescr == null)
            {
                return;
            }
            // Erase is applied to every object. The menu item was enabled only when all of them
            // reported op_eraseSel as ready.
            foreach (McDynPropObject2 obj in m_objects)
            {
                obj.OperateDynProperty(propDescr, McDynPropObject2.McPropOperation.op_eraseSel);
            }
            UpdateObjectPropGrid();
        }
        #endregion

        /// <summary>
        /// Добавть объект в набор. Метод добавляет объект в <see cref="Objects"/> и сохраняет текущее состояние объекта.
        /// </summary>
        /// <param name="obj"> Добавляемый объект <see cref="McDynPropObject2"/>.</param>
        public bool AddObject(McDynPropObject2 obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The object goes into the list before its ID goes into the map. A duplicate ID makes
            // Dictionary.Add throw and leaves the object in the list.
            this.m_objects.Add(obj);
            // The uid recorded here is the template at the moment of adding, and TestChanges
            // compares it with the old snapshot.
            m_mapNewId2T.Add(obj.ID, obj.TemplateUId);
            return true;
        }

        /// <summary>
        /// Сохранить в таблице m_mapOldId2T все состояние объектов в этом множестве объектов.
        /// </summary>
        public void SaveState()
        {
            // This rebuilds the snapshot from the objects' current template uids. Duplicate IDs in
            // the list make Add throw.
            m_mapOldId2T.Clear();
            foreach (var item in m_objects)
            {
                m_mapOldId2T.Add(item.ID, item.TemplateUId);
            }
        }

        /// <summary>
        /// Очистка объектов и таблиц
        /// </summary>
        public void Clear()
        {
            // The old snapshot is kept on purpose, so that TestChanges after refilling can detect
            // a different set of objects.
            m_mapNewId2T.Clear();
            m_objects.Clear();
        }

        /// <summary>
        /// Проверить изменение состояния объектов в этом множестве объектов <see cref="McDynPropObject2"/>.
        /// </summary>
        /// <returns></returns>
        public bool TestChanges()
        {
            // nfound counts old entries whose ID is still present with the same template uid.
            int nfound = 0;
            Dictionary<McObjectId, long>.Enumerator itId2T = m_mapOldId2T.GetEnumerator();
            while (itId2T.MoveNext())
            {
                long uIdt = 0;
                if (m_mapNewId2T.TryGetValue(itId2T.Current.Key, out uIdt))
                {
                    if (itId2T.Current.Value == uIdt)
                    {
                        nfound++;
                    }
                }
            }

            // A rebuild is needed when an old entry is missing or changed its template, or when
            // the sets differ in size. Example: old {A:1,B:2} and new {A:1,B:3} give nfound 1,
            // which is not 2, so true. Old {A:1} and new {A:1,C:5} give nfound 1, but the counts
            // are 1 and 2, so also true.
            bool bNeedRebuildPage = (m_mapOldId2T.Count != nfound) ||
                                    (m_mapOldId2T.Count != m_mapNewId2T.Count);

            // The snapshot is reset to the current state, so the next call reports only changes
            // made after this one.
            m_mapOldId2T.Clear();
            foreach (var item in m_objects)
            {
                m_mapOldId2T.Add(item.ID, item.TemplateUId);
            }

            return bNeedRebuildPage;
        }

    }
}
