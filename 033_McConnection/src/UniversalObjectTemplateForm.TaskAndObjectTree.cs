using McChangeJournal;
using McConnection.Properties;
using McDynPropHelp;
using Renlelia.GUI.Controls.McsPropertyGrid;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.DynamicProperties;
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    public partial class UniversalObjectTemplateForm : System.Windows.Forms.Form
    {
        // логически панели выбора графики задача разделяется на три обязательные панели,
        // если есть активные объекты то есть панель их отбора и пицнель редактирования для активного объекта
        // панель шаблонов всегда присутствует
        #region PInterface
        /// <summary>
        /// Формирует заголовок формы.
        /// </summary>
        ///
        private void UpdateCaption4Task()
        {
            // Every branch below reads m_listInputObjects[0]. In CreateTemplate and single-object
            // EditObjects mode the list must not be empty, or the cast and index throw.
            if (!IsValidTask()) { return; }
            if (m_TaskMode == TaskModes.CreateTemplate)
            {
                Text = McConnection.Properties.Resources.IDS_TEMPLATE_CREATION + " : ";
                Text += McDynPropObject2.GetObjectLocalName(((McObject)m_listInputObjects[0]).ClassID);
            }
            else if (m_TaskMode == UniversalObjectTemplateForm.TaskModes.EditObjects)
            {
                // With several objects the caption shows a count instead of a type name, because
                // the objects may be of different classes. For three objects it reads "<edition
                // text> (3)".
                if (m_listInputObjects.Count > 1)
                {
                    Text = McConnection.Properties.Resources.IDS_OBJECTS_EDITION;
                    Text += string.Format(McContext.GetCulture(), " ({0})", m_listInputObjects.Count);
                }
                else
                {
                    Text = McConnection.Properties.Resources.IDS_OBJECT_EDITION + " : ";
                    Text += McDynPropObject2.GetObjectLocalName(((McObject)m_listInputObjects[0]).ClassID);
                }
            }
            else if (m_TaskMode == UniversalObjectTemplateForm.TaskModes.EditTemplates)
            {
                Text = McConnection.Properties.Resources.IDS_TEMPLATES_EDITION;
            }
        }

        /// <summary>
        /// Выполняет деинициализацию задачи, если результат диалога еще не установлен, и возвращает true.
        /// Если результат диалога уже установлен, ничего не делает и возвращает false.
        /// </summary>
        /// 
        public bool UnInitTask()
        {
            // A set DialogResult means the OK, Cancel or Options path has already chosen to close,
            // and FormClosed will run OnStopTask. Returning false here keeps that work from
            // running twice.
            if (DialogResult != DialogResult.None) { return false; }

            OnStopTask();
            return true;
        }

        /// <summary>
        /// Выполняет деинициализацию для модально/немодального диалога задачи при его закрытии.
        /// Выполняется автоматически из события closed, а также при программном вызове UnInitTask.
        /// </summary>
        /// 
        private void OnStopTask()
        {
            // The template tree state is saved before any OK or cancel handling, so it is kept
            // whatever the dialog result.
            if (TaskModes.EditTemplates == m_TaskMode)
            {
                TreeViewTemplate_SaveState();
            }
            if (DialogResult == DialogResult.OK) // редактирование шаблонов применить
            {
                if (TaskModes.CreateTemplate == m_TaskMode || TaskModes.EditTemplates == m_TaskMode)
                {   
                    //сохранение в шаблонах если были изменения через обозреватель свойств объекта-шаблона
                    foreach (McDynPropObject2 dynObject in m_MgrDbTemplates.TemplateObjects)
                    {
                        if (dynObject != null)
                        {
                            Element element = m_MgrDbTemplates.GetTemplateElement(dynObject.TemplateUId);
                            if (element != null)
                            {
                                DateTime dtimeFileCreation = m_MgrDbTemplates.GetTemplateCreationTime(dynObject.TemplateUId);
                                // A template is written back only when its object changed after
                                // the template file was created. An equal or earlier time leaves
                                // the stored element untouched.
                                if (DateTime.Compare(dynObject.LastModifyTime, dtimeFileCreation) > 0) // объект менялся после создания шаблона
                                {
                                    // The last argument is false here and true in SaveAsTemplate.
                                    // This call updates an existing template rather than creating
                                    // a new one.
                                    dynObject.Save2Element(m_MgrDbTemplates.Connection, element, false);
                                }
                                
                            }
                        }
                    }
                }
                if (TaskModes.EditObjects == m_TaskMode)
                {
                    // применить изменения объекта
                    foreach (McDynPropObject2 dynObject in m_listInputObjects)
                    {
                        // The saved-as-last template is recorded for each edited object before its
                        // markers and sub-objects are rebuilt.
                        dynObject.RegSaveTemplateAsLast();
                        // удаляем объекты-маркеры у которых изменился тип объекта к которому они принадлежат
                        Dictionary<long, McObjectId> dictMarkers;
                        // m_mapInputObjMarkers holds each object's markers as they were when the
                        // task began, keyed by object ID. Any marker key that the object no longer
                        // has in Markers is erased from the drawing. Null ids are skipped.
                        if (m_mapInputObjMarkers.TryGetValue(((McObject)dynObject).ID, out dictMarkers))
                        {
                            Dictionary<long, McObjectId>.Enumerator enumerator = dictMarkers.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                if (!enumerator.Current.Value.IsNull)
                                {
                                    if (!dynObject.Markers.ContainsKey(enumerator.Current.Key))
                                    {
                                        McObjectManager.Erase(enumerator.Current.Value);
                                    }
                                }
                            }
                        }
                        // Sub-objects are rebuilt only after stale markers are erased, and the
                        // object ID is queued in Objects4RebuildMarkers for a later marker
                        // rebuild.
                        dynObject.RebuildSubObjects();
                        Main.Objects4RebuildMarkers.Add(((McObject)dynObject).ID);
                    }
                    // One UpdateAll after the loop redraws all edited objects at once instead of
                    // once per object.
                    McObjectManager.UpdateAll();
                }
            }
            else if (TaskModes.CreateTemplate == m_TaskMode) // если сделан запуск на создания шаблона, а мы его не присоединили к объектам - нужно удалить
            {   
                // When a template is created but the dialog is not confirmed, every template
                // element made during the task is deleted from the template database. Update is
                // called so the deletion is stored.
                foreach (McDynPropObject2 dynObject in m_MgrDbTemplates.TemplateObjects)
                {
                    if (dynObject != null)
                    {
                        Element element = m_MgrDbTemplates.GetTemplateElement(dynObject.TemplateUId);
                        if (element != null)
                        {
                            element.Delete();
                            element.Update();
                            element = null;
                        }
                    }
                }
            }
            // Virtual sub-objects are removed before the input list is cleared below, because both
            // lists can refer to the same screen objects.
            ClearVirtualSubObjects();

            if (m_TaskMode == TaskModes.CreateTemplate)
            {
                // In CreateTemplate mode the single input object is a temporary one. Removing it
                // from the container also removes its screen sub-objects. The list is then cleared
                // without erasing anything from the drawing.
                if (1 == m_listInputObjects.Count)     // если удалить - удалится за собой все экранные подобъекты
                {
                    McObjectManager.RemoveFromContainer(((McObject)m_listInputObjects[0]).ID);
                }
                m_listInputObjects.Clear(); // объект в чертеже удалять нельзя.
            }

            m_mapInputObjMarkers.Clear();
            
            // Temporary child ids are always released here, whatever the mode or dialog result.
            // Scheme link information is uninitialised only for EditObjects.
            Main.NetSwitcher.ActiveManager.MgrPhys.RemoveAllChildrenTempIds();
            if (TaskModes.EditObjects == m_TaskMode)
            {
                Main.NetSwitcher.ActiveManager.MgrScheme.adUnInitLinksInformation();
            }
        }

        /// <summary>
        /// Деинициализировать динамические подобъекты, без ссылок, созданные при формировании панели выбора графики шаблона объекта
        /// </summary>
        private void ClearVirtualSubObjects()
        {
            if (m_listVirtualSubObjects.Count == 0) { return; }
            foreach (McDynPropObject2 dynObj in m_listVirtualSubObjects)
            {
                // Only sub-objects with no document (a null DocumentID) are removed. Objects that
                // already belong to a drawing are left in place; the list forgets them either way.
                if (dynObj.DbEntity.DocumentID.IsNull)
                {
                    McObjectManager.RemoveFromContainer(((McObject)dynObj).ID);
                }
            }
            m_listVirtualSubObjects.Clear();
        }

        private void UniversalObjectTemplateForm_Load(object sender, EventArgs e)
        {
            if (!IsValidTask()) { return; }
            // The width of 270 keeps the library panel usable once it is expanded.
            splitContainerProp.Panel2MinSize = 270;
            m_bEnableSimulateCheckAfterSelect = false;
            // The undo mark is opened before any tree or object is touched, so that on a result
            // other than OK FormClosed can roll back every change made during the task.
            m_Undo.Start();
            // The result is reset to None so that UnInitTask, called from code, can tell whether
            // the dialog has already been closed.
            DialogResult = System.Windows.Forms.DialogResult.None;

            InitIcons();

            // Both tree timers stay off until OnStartTask has restored the saved tree states.
            // Otherwise a timer could simulate a check on a tree that is not yet filled.
            timerTreeviewObject.Enabled = false; // инициализировать таймер simulateInit можно только после инициализации дерева сохраненными состояниями
            timerTreeviewTemplate.Enabled = false;

            // сбросить на время инициализации форм период запуска обработчика события деревьев
            timerTreeviewObject.Interval = 100;
            timerTreeviewTemplate.Interval = 100;

            // The trees are filled before the object handles are updated and before OnStartTask.
            // OnStartTask works from the nodes these calls create.
            InitObjectTree();
            InitDbTemplateTree();
            InitDbMarkerTree();
            InitLibraryPropTree();

            // обновление объектов необходимо для схемных функциональных блоков (инфо-объектов), т.к. в них динамические подобъекты инициализация выполняется после задачи не МОД
            UpdateObjectsHandle(m_listInputObjects, Handle);

            OnStartTask();                      // параметры инициализации получены из диалогового окна

            // Simulated checking after select is switched off for the whole of initialisation, so
            // that filling the trees does not act as user selection.
            m_bEnableSimulateCheckAfterSelect = true;
        }

        /// <summary>
        /// Предварительная инициализация панелей просмотра шаблонов и маркеров
        /// </summary>
        private void onPreLoad(object sender, EventArgs e)
        {
            // Each tab is selected in turn so that its painter and panel layout are created.
            // Templates are selected last so that this tab is the one shown.
            tabControlTemplatesMarkers.SelectedTab = tabPageTemplates;
            InitPainterTemplate();
            tabControlTemplatesMarkers.SelectedTab = tabPageMarkers;
            InitPainterLabel();
            tabControlTemplatesMarkers.SelectedTab = tabPageTemplates; // загрузить первые вкладки - чтобы сформировалось и загрузилось состояние панели
            if (m_bFirstRun)
            {
                // The preview and library panels start collapsed only when no saved layout exists
                // yet.
                splitContainerProp.Panel2Collapsed = true;  // второе свернуть, если состояние первый раз создается
                splitContainerTemplate2View.Panel2Collapsed = true;
                splitContainerMarker2View.Panel2Collapsed = true;
            }
        }

        /// <summary>
        /// Снять отметку с кнопок, панели которых свернуты.
        /// </summary>
        private void onPostLoad(object sender, EventArgs e)
        {
            // A saved layout can restore a collapsed panel while its toggle button is still
            // checked. These checks bring the buttons back in line with the panels.
            if (splitContainerProp.Panel2Collapsed)
            {
                if (toolStripButtonLibrary.Checked)
                {
                    toolStripButtonLibrary.CheckState = CheckState.Unchecked;
                    toolStripButtonLibrary.Checked = false;
                }
            }
            if (splitContainerTemplate2View.Panel2Collapsed)
            {
                if (toolStripButtonTemplatePreview.Checked)
                {
                    toolStripButtonTemplatePreview.CheckState = CheckState.Unchecked;
                    toolStripButtonTemplatePreview.Checked = false;
                }
            }
            if (splitContainerMarker2View.Panel2Collapsed)
            {
                if (toolStripButtonMarkerPreview.Checked)
                {
                    toolStripButtonMarkerPreview.CheckState = CheckState.Unchecked;
                    toolStripButtonMarkerPreview.Checked = false;
                }
            }
        }

        /// <summary>
        /// Обновить дескриптор окна объектов на новый для объектов в списке
        /// </summary>
        /// 
        private bool UpdateObjectsHandle(ICollection<McDynPropObject2> objects, IntPtr handle)
        {
            if (objects == null) { return false; }
            foreach (McDynPropObject2 dynObj in objects)
            {
                UpdateObjectHandle(dynObj, handle);
            }
            return true;
        }
        /// <summary>
        /// Обновить дескриптор окна объекта на новый
        /// </summary>
        /// 
        private bool UpdateObjectHandle(McDynPropObject2 obj, IntPtr handle)
        {
            if (obj == null) { return false; }
            // The same window handle is given to the object and to each of its direct children
            // that is a McDynPropObject2. Children of other types are skipped. FormClosed passes
            // IntPtr.Zero here to detach them.
            obj.Handle = handle; // назначить дескриптор окна (задача не МОД), родительский для объектов задачи
            foreach (McObjectId id in obj.DbEntity.ChildrenIds) // обновить дескрипторы объектам
            {
                McDynPropObject2 dynObjChild = id.GetObject() as McDynPropObject2;
                if (dynObjChild != null)
                {
                    dynObjChild.Handle = handle; // назначить дескриптор окна (задача не МОД), родительский для объектов задачи
                }
            }
            return true;
        }
        /// <summary>
        /// Назначить иконки для графических кнопок, меню и других иконироуемых элементов
        /// </summary>
        /// 
        private void InitIcons()
        {
            Icon = McContext.MainIcon;
            ImageList imlTools = McContext.GetImageList(true);
            toolStripBottom.ImageList = imlTools;
            // Each ImageIndex is a position in the shared image list from
            // McContext.GetImageList(true). The indices only hold for that list, so the list must
            // be assigned to a toolbar before its buttons use them.
            toolStripButtonHelp.ImageIndex = 0;
            toolStripButtonOptions.ImageIndex = 72;
            toolStripButtonLibrary.ImageIndex = 343;
            toolStripFind.ImageList = imlTools;
            toolStripButtonBackResult.ImageIndex = 258;
            toolStripButtonNextResult.ImageIndex = 259;
            toolStripButtonEditLibrary.ImageIndex = 101;
            toolStripTemplateTop.ImageList = imlTools;
            toolStripButtonNewTemplate.ImageIndex = 2;
            toolStripButtonEraseTemplate.ImageIndex = 584;
            toolStripButtonSelectTemplateGraphics.ImageIndex = 163;
            toolStripButtonTemplatePreview.ImageIndex = 24;
            toolStripObjectTop.ImageList = imlTools;
            toolStripButtonObjSaveAsTemplate.ImageIndex = 165;
            toolStripButtonSelectObjectGraphics.ImageIndex = 163;
            toolStripButtonEraseObject.ImageIndex = 584;
            toolStripMarkerTop.ImageList = imlTools;
            toolStripButtonMarkerPreview.ImageIndex = 24;
            propertyGridConnector.ImageList = imlTools;
            propertyGridTrace.ImageList = imlTools;
            propertyGridEquipment.ImageList = imlTools;
            treeViewLibrary.ImageList = imlTools;
            treeViewTemplate.ImageList = imlTools;
            treeViewObject.ImageList = imlTools;
            treeViewMarker.ImageList = imlTools;
        }

        /// <summary>
        /// Деинициализация задачи.
        /// </summary>
        private void UniversalObjectTemplateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!IsValidTask()) { return; }
            // OnStopTask runs first, while the trees, painters and object sets still exist. The
            // rest of this method takes those apart.
            OnStopTask();
            Icon = null;

            // The nodes are cleared here so that the later teardown does not raise
            // TreeViewLibrary_AfterSelect.
            treeViewLibrary.Nodes.Clear(); // не вызывается TreeViewLibrary_AfterSelect
            treeViewTemplate.Nodes.Clear();

            treeViewObject.Nodes.Clear();

            treeViewMarker.Nodes.Clear();
            if (m_painterTemplate != null)
            {
                m_painterTemplate.RemoveAll();
                m_painterTemplate.Update();
                m_painterTemplate = null;
            }
            if (m_painterMarker != null)
            {
                m_painterMarker.RemoveAll();
                m_painterMarker.Update();
                m_painterMarker = null;
            }

            foreach (McNetObjectsSet objtab in m_listObjSet)
            {
                if (objtab != null)
                {
                    objtab.Dispose();
                }
            }
            m_listObjSet.Clear();
            m_listObjTabPages.Clear();

            UpdateObjectsHandle(m_listInputObjects, IntPtr.Zero);

            // Any result other than OK, including closing from the window frame, rolls back every
            // change since m_Undo.Start. The undo mark is stopped on both paths.
            if (System.Windows.Forms.DialogResult.OK != DialogResult)
            {
                m_Undo.Undo();                              // операция пользователя, возможно сложно реализуемая вручную.                
            }
            m_Undo.Stop();
        }

        // кнопки диалога
        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// Вызов помощи по задаче по функциональной клавише F1
        /// </summary>
        private void UniversalObjectTemplateForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The event is marked handled so that the default help handling does not run as well
            // as the task's own help.
            hlpevent.Handled = true;
            toolStripButtonHelp_Click(null, null);
        }
        /// <summary>
        /// Вывод справки.
        /// </summary>
        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            if (m_TaskMode == UniversalObjectTemplateForm.TaskModes.CreateTemplate)  //"Создание шаблона"
            {
                McContext.CallHelp("MCS_HELP_ENGINEER_NETS_CREATE_TEMPLATE");
            }
            else if (m_TaskMode == UniversalObjectTemplateForm.TaskModes.EditObjects)  //Редактирование объектов
            {
                McContext.CallHelp("MCS_HELP_ENGINEER_NETS_EDIT_OBJECTS");
            }
            else if (m_TaskMode == UniversalObjectTemplateForm.TaskModes.EditTemplates)
            {
                McContext.CallHelp("MCS_HELP_ENGINEER_NETS_EDIT_TEMPLATES");
            }
            else
            {
                // A mode that is none of the three known ones falls back to help with an empty
                // key.
                McContext.CallHelp(string.Empty);
            }
        }

        /// <summary>
        /// Вызов диалога параметров.
        /// </summary>
        private void toolStripButtonOptions_Click(object sender, EventArgs e)
        {
            // The database path and time are read before the options dialog opens, so a change
            // made inside it can be detected.
            DateTime time = McConnection.Main.LibraryData.Time;
            string path = McConnection.Main.LibraryData.PathDb;

            McParamManager.CallOptions("32000", this);

            // If the template database path or its time changed in the options, the current trees
            // no longer match it. The dialog is then cancelled, which also rolls back the changes
            // through undo.
            if (path.CompareTo(McConnection.Main.LibraryData.PathDb) != 0 || time.CompareTo(McConnection.Main.LibraryData.Time) != 0) // путь к базе или ее время изменились
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Сохранить как шаблон.
        /// </summary>
        private void toolStripButtonSaveAsTemplate_Click(object sender, EventArgs e)
        {
            //Сформировать список выбранных объектов
            List<McDynPropObject2> listObjects = GetCheckedObjects();
            if (listObjects == null) { return; }
            // Saving as a template works only when exactly one object is checked. None, or several
            // that may be of different types, simply returns.
            if (1 != listObjects.Count) { return; } // пока можно присоединить только один шаблон для нескольких - разные типы объектов

            McDynPropObject2 dynObj = listObjects[0];
            if (dynObj == null) { return; }

            int iDataType = dynObj.GetDefaultClassFilter();
            string strDataTypeName = McDynPropObject2.GetObjectLocalName(iDataType);
            string strFolder = McDynPropObject2.GetDbFolder4Template(iDataType);

            //Запрашиваем имя и путь нового шаблона.
            Element element = m_MgrDbTemplates.AskTemplatePath(null, strDataTypeName, strFolder); //Заполнить путь к фаилу и имя шаблона
            if (element == null) { return; } // операция была отменена

            // The element's data type is forced to the object's class filter, because the element
            // chosen in the path dialog may have been created with another type.
            if (iDataType != element.DataType)
            {
                element.DataType = iDataType;
                element.Update();
            }
            // The link to the old template is cleared before saving, so that Save2Element assigns
            // a new TemplateUId for the element. GetTemplateNode uses that new id below.
            if (dynObj.TemplateUId != 0) // если объект использовал шаблон в другой базе, а затем его сохраняют как новый шаблон
            {
                dynObj.TemplateUId = 0;
                dynObj.TemplateName = string.Empty;
            }
            dynObj.CustomName = element.Name;

            if (dynObj.Save2Element(m_MgrDbTemplates.Connection, element, true)) //Сохраняем объект в фаил шаблона.
            {
                // обновить дерево шаблонов
                m_MgrDbTemplates.Uninit();
                InitDbTemplateTree();
                m_hsetCheckedTemplateNodes.Clear();
                TreeNode node = m_MgrDbTemplates.GetTemplateNode(dynObj.TemplateUId);
                if (node != null)
                {
                    node.Checked = true;
                    m_hsetCheckedTemplateNodes.Add(node);
                    treeViewTemplate.SelectedNode = node;
                    treeViewTemplate.Update(); // перерисовка обязательна - событие выбора может не сработать - т.к. будет установлен тот же узел
                    UpdatePainterTemplatePicture(node);
                }
                m_ObjSetActive.UpdateObjectPropGrid();
            }
            else
            {
                MessageBox.Show(McConnection.Properties.Resources.IDS_TEMPLATE_SAVING_FAILED);
            }
        }
        /// <summary>
        /// для редактирования объектов - заменить текущую связь объекта с шаблоном на пустую - оставить только свойства, сделать объект вставленным - его можно будет удалить через функцию удаления
        /// </summary>
        private void CancelTemplate()
        {
            // This applies only in EditObjects mode. In the template modes there are no placed
            // objects to unlink.
            if (TaskModes.EditObjects != m_TaskMode) { return; }
            List<McDynPropObject2> listObjects = GetCheckedObjects(); // все отмеченные

            foreach (McDynPropObject2 dynObj in listObjects)
            {
                dynObj.TemplateUId = 0;
                dynObj.TemplateName = string.Empty;
                // очистить графику - далее все выполняемые действия осуществятся автоматически через интерфейс IStateable
                if (dynObj is McConnectorObj2)
                {
                    (dynObj as McConnectorObj2).TemplateGraphics = new List<EntityGeometry>();
                }
                else if (dynObj is McEquipmentObj2)
                {
                    (dynObj as McEquipmentObj2).TemplateGraphics = new List<EntityGeometry>();
                }
                dynObj.RemoveCustomProperties(); // пользовательские свойства удаляются
                dynObj.RemoveSystemProperties(); // удаляются только свойства с атрибутом исходное значение
                dynObj.ClearTakeData(); // удалить данные свойств заимствующих характеристику - в частности характеристику Number и нумератор - чтобы оператор получил новый номер для присоединения объекта к другому шаблону
                // Child dynamic objects are erased last, after the graphics and properties are
                // cleared, so that they are made again from the new state.
                dynObj.EraseChildrenDynPropObjects(); // после изменения графики нужно повторно инициализировать все объекты
            }
            UpdatePainterTemplatePicture(null); // обновить панель просмотра шаблона
        }
        /// <summary>
        /// Операция выбора графики.
        /// </summary>
        private void OnSelectGraphicsClick()
        {
            bool bShowGraphics = false;
            bool bBreakOperation = false;

            // The graphic selection runs only if the modal form could be hidden. The form is
            // restored in every case, so it never stays hidden.
            if (Main.HideModalForm(this))
            {
                bShowGraphics = SelectGraphics(out bBreakOperation);
            }
            Main.RestoreModalForm(this);
            if (bShowGraphics) // если была выполнена операция выбора графики - поменять активный объект на панели свойств
            {
                if (TaskModes.EditObjects == m_TaskMode)
                {
                    UpdateObjectTreeAfterChangeTemplate();
                }
                else
                {
                    UpdateDbTemplateTreeAfterChangeTemplate();
                    if (treeViewTemplate.SelectedNode != null)
                    {
                        // If a sub-object node is selected, the preview shows its parent template,
                        // because sub-object nodes have no template picture of their own.
                        if (treeViewTemplate.SelectedNode.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
                        {
                            UpdatePainterTemplatePicture(treeViewTemplate.SelectedNode.Parent);
                        }
                        else
                        {
                            UpdatePainterTemplatePicture(treeViewTemplate.SelectedNode); // обновить окно просмотра шаблонов
                        }
                    }
                }
                UpdateObjectsTabSet(true); // любой вызов выбора графики из дерева обновляет набор панелей свойств - так как может быть изменен состав набора панелей после смены активного объекта - т.е. деерво шаблонвов свойств влияет на набор панелей свойств
            }
        }

        /// <summary>
        /// Свернуть или развернуть библиотеку.
        /// </summary>
        private void toolStripButtonLibrary_Click(object sender, EventArgs e)
        {
            FixedPanel eFixed = splitContainerTemplate2Prop.FixedPanel;
            // The true value here means the template panel was not fixed. Panel1 is fixed for a
            // moment so that collapsing or expanding the library resizes only the other side. The
            // old FixedPanel is then put back.
            bool isTemplatePanelFixed = FixedPanel.Panel1 != eFixed;
            if (isTemplatePanelFixed) { splitContainerTemplate2Prop.FixedPanel = FixedPanel.Panel1; }

            splitContainerProp.Panel2Collapsed = !splitContainerProp.Panel2Collapsed;

            if (isTemplatePanelFixed) { splitContainerTemplate2Prop.FixedPanel = eFixed; }
            if (!(splitContainerProp.Panel2Collapsed))
            {
                // If the first panel has shrunk to its minimum width, the splitter is moved to two
                // thirds of the client width. For a width of 900 the splitter goes to 600.
                if (splitContainerProp.Panel1.Bounds.Width == splitContainerProp.Panel1MinSize)
                {
                    splitContainerProp.SplitterDistance = ClientSize.Width * 2 / 3;
                }
            }
        }
        
        #endregion

        #region Ltree_events
        /// <summary>
        /// поиск выбранного узла свойства и удаление текущей функции из свойства
        /// </summary>
        private void toolStripButtonEraseSelectedProp_Click(object sender, EventArgs e)
        {
            if (m_ObjSetActive == null) { return; }
            int iCount = 0;
            // The selected property is removed from every object in the active set. The grid is
            // rebuilt only if at least one object changed.
            foreach (McDynPropObject2 dynObj in m_ObjSetActive.Objects)
            {
                if (dynObj.OperateDynProperty(m_ObjSetActive.m_propertyGridObject.GetSelectedProperty(),
                    McDynPropObject2.McPropOperation.op_eraseSel))
                {
                    iCount++;
                }
            }
            if (iCount > 0)
            {
                m_ObjSetActive.UpdateObjectPropGrid();
            }
        }

        /// <summary>
        /// Событие выбора функции влияния
        /// <param name="e">аргументы события</param>
        /// </summary>
        private void propertyGrid_RowImageClick(object sender, ImageIndexEventArgs e)
        {
            if (m_ObjSetActive == null) { return; }
            McDynPropObject2.McPropOperation op = McDynPropObject2.McPropOperation.op_undefined;
            // The row icon shows the current dependency type, and the click switches it. None
            // becomes Double, Double becomes None, and Taker is turned off. Any other type does
            // nothing.
            McDynPropertyImpl2.DependTypes deptype = McDynPropertyImpl2.GetDepend4ImageIndex(e.Index);
            if (McDynPropertyImpl2.DependTypes.None == deptype)
            {
                op = McDynPropObject2.McPropOperation.op_setRelationDouble;
            }
            else if (McDynPropertyImpl2.DependTypes.Double == deptype)
            {
                op = McDynPropObject2.McPropOperation.op_setRelationNone;
            }
            else if (McDynPropertyImpl2.DependTypes.Taker == deptype)
            {
                op = McDynPropObject2.McPropOperation.op_offValueTaker;
            }
            else { return; }
            int iCount = 0;
            PropertyDescriptor propertyDescr;
            foreach (McDynPropObject2 dynObj in m_ObjSetActive.Objects) // перебираем все выбранные объекты - их может быть несколько
            {
                propertyDescr = m_ObjSetActive.m_propertyGridObject.GetSelectedProperty();
                if (dynObj.OperateDynProperty(propertyDescr, op))
                {
                    iCount++;
                }
                else if (McDynPropObject2.McPropOperation.op_offValueTaker == op)
                {
                    McDynamicProperty dynProp = dynObj.GetProperty(propertyDescr);
                    if (dynObj.OffTakerProperty(dynProp as McDynPropertyImpl2))
                    {
                        iCount++;
                    }
                }
            }
            if (iCount > 0)
            {
                // Turning off a taker can change which properties are shown, so the whole grid is
                // rebuilt. Relation changes only need a repaint.
                if (McDynPropObject2.McPropOperation.op_offValueTaker == op)
                {
                    m_ObjSetActive.UpdateObjectPropGrid();
                }
                else
                {
                    m_ObjSetActive.m_propertyGridObject.Update();
                }
            }
        }
        #endregion

        #region TreeViewObject
        /// <summary>
        /// Инициализирует дерево отмеченными типами объектов - предварительно объект не получен.
        /// </summary>
        /// 
        protected void InitObjectTree()
        {
            if (!IsValidTask()) { return; }
            treeViewObject.Nodes.Clear();
            m_hsetCheckedObjectNodes.Clear();
            if (m_TaskMode != TaskModes.EditObjects) { return; }

            // Each type gets one root node. A type other than 820, 821 or 822 gets no root node,
            // and its objects are left out of the tree.
            HashSet<int> hsetTypes = new HashSet<int>(); // для определения без повтора типов объектов
            // здесь идет уровень в создании узлов - теперь дерево объектов представлено корневыми узлами и они следуют - тип - объекты.
            //Добавляем разделы для типа соединителей, трубопроводов и оборудования
            TreeNode nodeConnectors = null;
            TreeNode nodeTraces = null;
            TreeNode nodeEquipments = null;
            foreach (McDynPropObject2 obj in m_listInputObjects) // обойти все выделенные объекты
            {
                int iType = obj.GetDefaultClassFilter(); // определить тип
                if (!hsetTypes.Contains(iType)) // добавить корневой узел типов
                {
                    hsetTypes.Add(iType);
                    TreeNode nodeType = new TreeNode();
                    // 820, 821 and 822 are the class filters for connectors, pipelines and
                    // equipment. The second loop must test the same three values.
                    if (DataTypeConnect == iType)      // Соединитель
                    {
                        nodeConnectors = nodeType;
                        nodeType.Text = McConnection.Properties.Resources.IDS_CONNECTORS;
                    }
                    else if (DataTypeTrace == iType)     // Трубопровод
                    {
                        nodeTraces = nodeType;
                        nodeType.Text = McConnection.Properties.Resources.IDS_TRACES;
                    }
                    else if (DataTypeEquipment == iType) // Оборудование
                    {
                        nodeEquipments = nodeType;
                        nodeType.Text = McConnection.Properties.Resources.IDS_EQUIPMENT;
                    }
                    else
                    {
                        continue;
                    }
                    nodeType.Tag = iType;   // Тип/класс всегда следует за содержимым из имени узла Node.Name
                    nodeType.SelectedImageIndex = nodeType.ImageIndex = McDynPropObject2.GetObjectImageIndex(iType);
                    // The node name begins with the category, object or sub-object symbol. The
                    // other code tells the node kinds apart by StartsWith on these symbols.
                    nodeType.Name = m_MgrDbTemplates.CategoryNodeSymbol + iType.ToString(McContext.GetCulture());  // строка полного пути в дереве используемая как идентификатор
                    nodeType.Checked = true;
                    m_hsetCheckedObjectNodes.Add(nodeType);
                    treeViewObject.Nodes.Add(nodeType);
                }
            }
            // обработка списка объектов 
            foreach (McDynPropObject2 obj in m_listInputObjects) // обойти все выделенные объекты
            {
                int iType = obj.GetDefaultClassFilter(); // определить тип
                TreeNode nodeType = null;
                if (DataTypeConnect == iType)      // Соединитель
                {
                    nodeType = nodeConnectors;
                }
                else if (DataTypeTrace == iType)     // Трубопровод
                {
                    nodeType = nodeTraces;
                }
                else if (DataTypeEquipment == iType) // Оборудование
                {
                    nodeType = nodeEquipments;
                }
                if (nodeType != null)
                {
                    TreeNode nodeObject = new TreeNode();
                    // An object node's Tag holds its McObjectId, and a sub-object node's Tag holds
                    // its index in the parent's ChildrenIds. Other code casts these tags to those
                    // types.
                    nodeObject.Tag = obj.ID;
                    nodeObject.Text = string.Format(McContext.GetCulture(), "{0}.{1}", Util.ObjectToString(obj.GetProperty("Name").GetValue()), Util.ObjectToString(obj.CustomId));
                    nodeObject.SelectedImageIndex = nodeObject.ImageIndex = McDynPropObject2.GetObjectImageIndex(iType);
                    nodeObject.Name = m_MgrDbTemplates.ObjectNodeSymbol + iType.ToString(McContext.GetCulture());  // строка полного пути в дереве используемая как идентификатор
                    nodeObject.Checked = true;
                    m_hsetCheckedObjectNodes.Add(nodeObject);
                    nodeType.Nodes.Add(nodeObject);
                    // добавить подобъекты
                    if (obj.DbEntity.ChildrenIds.Count > 0)
                    {
                        // Indices are taken from the full ChildrenIds list, including children
                        // that are not McDynPropObject2. A skipped child leaves a gap, so a node's
                        // Tag can differ from its position among its siblings.
                        for (int i = 0; i < obj.DbEntity.ChildrenIds.Count; i++)
                        {
                            McObjectId idChild = obj.DbEntity.ChildrenIds[i];
                            McDynPropObject2 objChild = idChild.GetObject() as McDynPropObject2;
                            if (objChild != null)
                            {
                                int iChildType = objChild.GetDefaultClassFilter(); // определить тип
                                TreeNode nodeObjectChild = new TreeNode();
                                nodeObjectChild.Tag = i; // обращение по индексу
                                nodeObjectChild.Text = string.Format(McContext.GetCulture(), "{0}.{1}", Util.ObjectToString(objChild.GetProperty("Name").GetValue()), Util.ObjectToString(objChild.CustomId));
                                nodeObjectChild.SelectedImageIndex = nodeObjectChild.ImageIndex = McDynPropObject2.GetObjectImageIndex(iChildType);
                                nodeObjectChild.Name = m_MgrDbTemplates.SubObjectNodeSymbol + i.ToString(McContext.GetCulture());  // строка полного пути в дереве используемая как идентификатор
                                nodeObjectChild.Checked = true;
                                m_hsetCheckedObjectNodes.Add(nodeObjectChild);
                                nodeObject.Nodes.Add(nodeObjectChild);
                            }
                        }
                    }
                }
            }
            // Sort runs after every node is added. Node order therefore does not follow the order
            // of m_listInputObjects.
            treeViewObject.Sort();
            treeViewObject.ExpandAll();
        }

        /// <summary>
        /// Обновить отображаемую информацию в окнах объектов в результат изменения шаблонов
        /// Обновляются все ветви окна объектов.
        /// </summary>
        internal void UpdateObjectTreeAfterChangeTemplate()
        {
            if (!IsValidTask()) { return; }
            if (m_TaskMode != TaskModes.EditObjects) { return; }
            if (treeViewObject.Nodes.Count == 0) { return; }
            if (m_hsetCheckedObjectNodes.Count == 0) { return; }

            List<TreeNode> listObjNode = new List<TreeNode>();      // состав списков получен из корневого списка узлов объектов (выбранных графических примитивов)
            List<TreeNode> listSubObjNode = new List<TreeNode>();   // данный список является ссылочным
            foreach (TreeNode node in m_hsetCheckedObjectNodes)
            {
                // Checked nodes are split into object nodes and sub-object nodes. A sub-object
                // that still has its checked parent object is handled through the parent and is
                // removed from the second list.
                if (node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol)) // узел принципала
                {
                    listSubObjNode.Add(node);
                }
                else if (node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol))
                {
                    listObjNode.Add(node);
                }
            }
            if (listObjNode.Count == 0 && listSubObjNode.Count == 0) { return; }
            // BeginUpdate must be matched by EndUpdate at the end. An exception thrown in between
            // would leave the tree frozen.
            treeViewObject.BeginUpdate(); // empiric : flickering with it itself
            //обход получившегося списка и модификации и закрытие ссылочного списка можно осуществлять - в списке ветвей
            foreach (TreeNode node in listObjNode)
            {
                if (node.Nodes.Count > 0)
                {
                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        listSubObjNode.Remove(node.Nodes[i]); // подтираем подобъекты или относящиеся к объекту или удаленные из массива подобъектов, которые не удалось найти в массиве объекта
                    }
                }
                McObjectId id = (McObjectId)node.Tag;
                McDynPropObject2 obj = id.GetObject() as McDynPropObject2;
                if (obj != null)
                {
                    node.Text = string.Format(McContext.GetCulture(), "{0}.{1}", Util.ObjectToString(obj.GetProperty("Name").GetValue()), Util.ObjectToString(obj.CustomId));
                    // When the number of children is unchanged, only the captions are refreshed,
                    // matching each node to ChildrenIds by the index stored in its Tag.
                    if (obj.DbEntity.ChildrenIds.Count == node.Nodes.Count) // то можно поменять имена подобъектов (их количество то же)
                    {
                        for (int i = 0; i < obj.DbEntity.ChildrenIds.Count; i++)
                        {
                            id = obj.DbEntity.ChildrenIds[(int)node.Nodes[i].Tag];
                            McDynPropObject2 objChild = id.GetObject() as McDynPropObject2;
                            if (objChild != null)
                            {
                                node.Nodes[i].Text = string.Format(McContext.GetCulture(), "{0}.{1}", Util.ObjectToString(objChild.GetProperty("Name").GetValue()), Util.ObjectToString(objChild.CustomId));
                            }
                        }
                    }
                    else
                    {
                        // если состав подобъектов изменился - удалить узлы принципала из массива выбранных узлов
                        for (int i = 0; i < node.Nodes.Count; i++)
                        {
                            // When the children changed, the old sub-object nodes are first
                            // removed from the checked set, or the set would keep nodes that are
                            // no longer in the tree. The rebuilt nodes are then checked again.
                            m_hsetCheckedObjectNodes.Remove(node.Nodes[i]); // очистка - новый состав подобъектов должен быть отмечен заново
                        }
                        node.Nodes.Clear(); // удалить все подобъекты
                        // добавить их снова - проще чем искать новый объект - нужно анализировать состав подобъектов, перебирать объекты
                        for (int i = 0; i < obj.DbEntity.ChildrenIds.Count; i++)
                        {
                            McObjectId idChild = obj.DbEntity.ChildrenIds[i];
                            McDynPropObject2 objChild = idChild.GetObject() as McDynPropObject2;
                            if (objChild != null)
                            {
                                int iType = objChild.GetDefaultClassFilter(); // определить тип
                                TreeNode nodeObjectChild = new TreeNode();
                                nodeObjectChild.Tag = i; // обращение по индексу
                                nodeObjectChild.Text = string.Format(McContext.GetCulture(), "{0}.{1}", Util.ObjectToString(objChild.GetProperty("Name").GetValue()), Util.ObjectToString(objChild.CustomId));
                                nodeObjectChild.SelectedImageIndex = nodeObjectChild.ImageIndex = McDynPropObject2.GetObjectImageIndex(iType);
                                nodeObjectChild.Name = m_MgrDbTemplates.SubObjectNodeSymbol + i.ToString(McContext.GetCulture());  // строка полного пути в дереве используемая как идентификатор
                                nodeObjectChild.Checked = true;
                                m_hsetCheckedObjectNodes.Add(nodeObjectChild);
                                node.Nodes.Add(nodeObjectChild);
                            }
                        }
                    }
                }
            }
            // этот способ не надежный - если подобъекты перемещены или удалены из набора был добавлен подобъект не содержащий информации о принадлежности объекту
            if (listSubObjNode.Count > 0)
            {
                foreach (TreeNode node in listSubObjNode)
                {
                    // These sub-object nodes are checked while their parent object node is not, so
                    // they are resolved through the parent's Tag. A stored index outside the range
                    // of the current children is skipped.
                    McObjectId idParent = (McObjectId)node.Parent.Tag;
                    McDynPropObject2 objParent = idParent.GetObject() as McDynPropObject2;
                    if (objParent != null)
                    {
                        int iChildIndex = (int)node.Tag;
                        if (iChildIndex > -1 && iChildIndex < objParent.DbEntity.ChildrenIds.Count) // индекс подобъекта в допустимых пределах
                        {
                            McObjectId idChild = objParent.DbEntity.ChildrenIds[iChildIndex];
                            McDynPropObject2 objChild = idChild.GetObject() as McDynPropObject2;
                            if (objChild != null)
                            {
                                node.Text = string.Format(McContext.GetCulture(), "{0}.{1}", Util.ObjectToString(objChild.GetProperty("Name").GetValue()), Util.ObjectToString(objChild.CustomId));
                            }
                        }
                    }
                }
            }
            treeViewObject.EndUpdate(); // empiric : flickering with it itself
        }
        #endregion TreeViewObject
    }
}
