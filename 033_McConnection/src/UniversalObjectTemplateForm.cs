/*
 * Runs a dialog for editing network objects of three data types (connector, trace, equipment) or
 * their templates, or for creating one new template. InitTask records the mode, collects the input
 * objects and works out the allowed top-level and sub-object types. OnStartTask checks that state
 * with IsValidTask, sets up the tree views, prunes marker references that no longer resolve, and
 * then calls UpdateObjectsTabSet. UpdateObjectsTabSet groups the checked objects or templates by
 * type into McNetObjectsSet instances, each bound to one tab page and one property grid, and keeps
 * only the tabs for types in use. InitTask must run before OnStartTask because every later check
 * reads the mode, lists and type sets it fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Painter;

using Renlelia.GUI.Controls;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    public partial class UniversalObjectTemplateForm : Form
    {
        // Типы данных объектов сети
        private const int DataTypeConnect = 820;
        /// <summary>
        /// The three data-type constants are the only top-level types InitTask accepts from a
        /// caller, and GetDbType4Page and AddObject2Set map them to fixed tab indexes 0, 1 and 2.
        /// </summary>
        private const int DataTypeTrace = 821;
        private const int DataTypeEquipment = 822;

        /// <summary>
        /// Top-level data types for the task. InitTask keeps only caller values that match the
        /// three constants. When none match, it takes the default class filters of the input
        /// objects, and these are not checked against the constants. EditTemplates replaces the set
        /// with all three.
        /// </summary>
        protected HashSet<int> m_hsetDbTemplateTypes= new HashSet<int>();
        /// <summary>
        /// Sub-object types. Only DataTypeConnect can enter: either the caller supplies it, or
        /// InitTask adds it when some input object is equipment.
        /// </summary>
        protected HashSet<int> m_hsetDbTemplateSubTypes = new HashSet<int>();
        protected McUndoPoint m_Undo = new McUndoPoint();
        /// <summary>
        /// Objects being edited. In CreateTemplate mode it ends up holding exactly the one newly
        /// created template object.
        /// </summary>
        protected List<McDynPropObject2> m_listInputObjects = new List<McDynPropObject2>();
        /// <summary>
        /// In the shown code this list is filled only in CreateTemplate mode, and IsValidTask then
        /// requires exactly one entry.
        /// </summary>
        protected List<McDynPropObject2> m_listTemplateObjects = new List<McDynPropObject2>();
        /// <summary>
        /// Maps an object ID to a copy of that object's markers, taken by OnStartTask for each
        /// input object and each of its direct children. A copy holds only markers whose ID is null
        /// or still resolves to an object.
        /// </summary>
        protected Dictionary<McObjectId, Dictionary<long, McObjectId>> m_mapInputObjMarkers = new Dictionary<McObjectId, Dictionary<long, McObjectId>>();
        /// <summary>
        /// Holds at most one set per data type. AddObject2Set creates each set on first use, and
        /// UpdateObjectsTabSet clears the sets but never removes them, so each keeps its page and
        /// grid binding across rebuilds.
        /// </summary>
        protected List<McNetObjectsSet> m_listObjSet = new List<McNetObjectsSet>();
        /// <summary>
        /// The designer's tab pages, captured the first time UpdateObjectsTabSet runs. Removed
        /// pages can therefore be added back, and position i always matches GetDbType4Page(i).
        /// </summary>
        protected List<TabPage> m_listObjTabPages = new List<TabPage>();

        // В процессе рассмотрения состояния выделенных графических примитивов, ищем новые объекты-прототипы иных типов
        protected List<McDynPropObject2> m_listVirtualSubObjects = new List<McDynPropObject2>();

        /// <summary>
        /// NoMode makes IsValidTask fail. Each other mode picks which tree (objects or templates)
        /// drives the tab set in UpdateObjectsTabSet.
        /// </summary>
        public enum TaskModes { NoMode = 0, CreateTemplate = 1, EditObjects = 2, EditTemplates = 3 };

        /// <summary>
        /// Read-only view of the mode; only InitTask changes m_TaskMode.
        /// </summary>
        public TaskModes TaskMode { get { return m_TaskMode; } }

        protected TaskModes m_TaskMode = TaskModes.NoMode;

        protected int m_nTotalPropCount = 0;

        /// <summary>
        /// The set whose tab is shown. UpdateObjectsTabSet resets it to null and picks it again on
        /// each rebuild, and IsEnableScanSubObjects reads its data type.
        /// </summary>
        protected McNetObjectsSet m_ObjSetActive = null;

        protected McTemplateManager m_MgrDbTemplates = null;
        protected McMarkerManager m_MgrDbMarkers = null;

        private int m_idxSelFoundPropTemplate = -1;

        //Найденные узлы дерева шаблонов
        protected List<TreeNode> m_listFoundPropTemplates = new List<TreeNode>();

        // Установленные галочки на шаблонах
        protected HashSet<TreeNode> m_hsetCheckedTemplateNodes = new HashSet<TreeNode>();
        protected HashSet<TreeNode> m_hsetCheckedMarkerNodes = new HashSet<TreeNode>();
        /// <summary>
        /// Checked nodes of the object tree, read by GetCheckedObjects in EditObjects mode. The
        /// template set plays the same role through GetCheckedTemplates in the other modes.
        /// </summary>
        protected HashSet<TreeNode> m_hsetCheckedObjectNodes = new HashSet<TreeNode>();

        protected McPainter m_painterTemplate = null;
        protected McPainter m_painterMarker = null;

        /// <summary>
        /// Stays true only when the constructor finds no registry key for this form under the
        /// current user.
        /// </summary>
        protected bool m_bFirstRun = true;

        /// <summary>
        /// Raised only while UpdateObjectsTabSet deselects and removes tab pages, and lowered right
        /// after the removal loop.
        /// </summary>
        protected bool m_bLockTabPageAfterSelectHandler = false;
        protected bool m_bLockMarkerAfterCheckHandler = false;
        protected bool m_bEnableSimulateCheckAfterSelect = false;
        protected string sRegistryKeyTemplateTreeName = "TemplateTreeState";

        protected Pelvira.WinForms.RealModify m_FormRegSaver = null;

        private System.ComponentModel.IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private SplitContainer splitContainerProp;
        private McsPropertyGrid propertyGridConnector;
        private McToolStrip toolStripBottom;
        private ToolStripButton toolStripButtonHelp;
        private ToolStripButton toolStripButtonOptions;
        private ToolStripButton toolStripButtonLibrary;
        private ToolStripSeparator toolStripSeparator2;
        private SplitContainer splitContainerTemplate2Prop;
        private SplitContainer splitContainerTemplate2View;
        private TreeView treeViewTemplate;
        private McToolStrip toolStripTemplateTop;
        private ToolStripButton toolStripButtonNewTemplate;
        private ToolStripButton toolStripButtonEraseTemplate;
        private Timer timerLibrary;
        private Label labelTemplateGeometry;
        private TabControl tabControlObjects;
        private TabPage tabPageConnectors;
        private TabPage tabPageTraces;
        private TabPage tabPageEquipment;
        private McsPropertyGrid propertyGridTrace;
        private McsPropertyGrid propertyGridEquipment;
        private TabControl tabControlTemplatesMarkers;
        private TabPage tabPageTemplates;
        private TabPage tabPageMarkers;
        private SplitContainer splitContainerMarker2View;
        private TreeView treeViewMarker;
        private Label labelMarkerGeometry;
        private TabPage tabPageObjects;
        private McToolStrip toolStripObjectTop;
        private ToolStripButton toolStripButtonObjSaveAsTemplate;
        private TreeView treeViewObject;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonTemplatePreview;
        private McToolStrip toolStripMarkerTop;
        private ToolStripButton toolStripButtonMarkerPreview;
        private ToolStripButton toolStripButtonSelectObjectGraphics;
        private ToolStripButton toolStripButtonSelectTemplateGraphics;
        private Timer timerTreeviewObject;
        private Timer timerTreeviewTemplate;
        private McToolStrip toolStripFind;
        private ToolStripButton toolStripButtonBackResult;
        private ToolStripButton toolStripButtonNextResult;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonEditLibrary;
        private McTreeViewEx treeViewLibrary;
        private Label labelFoundResult;
        private TextBox textBoxFindTemplate;
        private Label labelFind;
        private ToolStripButton toolStripButtonEraseObject;

        /// <summary>
        /// Everything here runs before the controls are built by McInitializeComponent. The form's
        /// settings key is looked up, and the two template and marker database managers are
        /// created.
        /// </summary>
        public UniversalObjectTemplateForm()
        {
            // onPreLoad is subscribed before the registry saver is created and onPostLoad after
            // it. Load handlers run in subscription order, so any Load handler the saver attaches
            // in its constructor runs between the two.
            Load += new EventHandler(onPreLoad);

            // The key path is the module's registry path plus this form's type name, so each form
            // type keeps its own settings key.
            string sRegistryKeyPath = Main.RegGetModulePath() + "\\" + Main.GetSystemTypeName(this);

            // OpenSubKey returns null when the key is absent. When the key exists the form has run
            // before, so m_bFirstRun is cleared and the handle is closed at once.
            Microsoft.Win32.RegistryKey rk2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sRegistryKeyPath);
            if (rk2 != null)
            {
                m_bFirstRun = false;
                rk2.Close();
            }

            m_FormRegSaver = new Pelvira.WinForms.RealModify(sRegistryKeyPath, this);

            Load += new EventHandler(onPostLoad);

            m_MgrDbTemplates = new McTemplateManager();
            m_MgrDbMarkers = new McMarkerManager();

            McInitializeComponent();
        }

        /// <summary>
        /// The shorter overloads forward to the four-argument InitTask, passing null for each list
        /// left out. A null list adds nothing to its set.
        /// </summary>
        public bool InitTask(TaskModes mode)
        {
            return InitTask(mode, null, null, null);
        }

        public bool InitTask(TaskModes mode, ICollection<McObjectId> listIdsObjects)
        {
            return InitTask(mode, listIdsObjects, null, null);
        }

        public bool InitTask(TaskModes mode, ICollection<McObjectId> listIdsObjects, ICollection<int> listDbTypes)
        {
            return InitTask(mode, listIdsObjects, listDbTypes, null);
        }

        public bool InitTask(TaskModes mode, ICollection<McObjectId> listIdsObjects,
                                             ICollection<int> listDbTypes, ICollection<int> listDbSubTypes)
        {
            // State from an earlier call is dropped first, so calling InitTask again starts over
            // with the new arguments.
            m_listInputObjects.Clear();
            m_listTemplateObjects.Clear();
            m_hsetDbTemplateTypes.Clear();
            m_hsetDbTemplateSubTypes.Clear();
            m_hsetCheckedTemplateNodes.Clear();

            m_TaskMode = mode;

            // Отдельные объекты для редактирования (свойств или линковки)
            if (listIdsObjects != null)
            {
                foreach (McObjectId id in listIdsObjects)
                {
                    // The pattern match skips any ID whose object is missing or is not a
                    // McDynPropObject2.
                    if (id.GetObject() is McDynPropObject2 obj)
                    {
                        m_listInputObjects.Add(obj);
                    }
                }
            }

            // Множество поддерживаемых типов объектов и подобъектов
            var hsetDbTypes = new HashSet<int>(new int[]{ DataTypeConnect,
                                                          DataTypeTrace,
                                                          DataTypeEquipment});

            // The caller's types are intersected with the supported ones. For example, a list of
            // {DataTypeTrace, 5} leaves {DataTypeTrace}.
            if (listDbTypes != null)
            {
                foreach (int iType in listDbTypes)
                {
                    if (hsetDbTypes.Contains(iType))
                    {
                        m_hsetDbTemplateTypes.Add(iType);
                    }
                }
            }

            // Only DataTypeConnect is accepted as a sub-object type; any other value in
            // listDbSubTypes is ignored.
            var hsetDbSubTypes = new HashSet<int>(new int[]{ DataTypeConnect}); // Не гарантированный маркер

            if (listDbSubTypes != null)
            {
                foreach (int iType in listDbSubTypes)
                {
                    if (hsetDbSubTypes.Contains(iType))
                    {
                        m_hsetDbTemplateSubTypes.Add(iType);
                    }
                }
            }

            // КосТыль-1
            if (m_hsetDbTemplateTypes.Count == 0)
            {
                // This runs only when no caller type survived the filter. The types then come from
                // the input objects themselves; for example, two connectors and one trace give
                // {DataTypeConnect, DataTypeTrace}.
                foreach (McDynPropObject2 obj in m_listInputObjects)
                {
                    int nObjTypeFilter = obj.GetDefaultClassFilter();

                    if (!m_hsetDbTemplateTypes.Contains(nObjTypeFilter))
                    {
                        m_hsetDbTemplateTypes.Add(nObjTypeFilter);
                    }
                }
            }
            // When no sub-type was given, any equipment object among the inputs adds
            // DataTypeConnect. Repeated adds to the HashSet have no effect.
            if (m_hsetDbTemplateSubTypes.Count == 0)
            {
                foreach (McDynPropObject2 obj in m_listInputObjects)
                {
                    if (obj.GetDefaultClassFilter() == DataTypeEquipment)
                    {
                        m_hsetDbTemplateSubTypes.Add(DataTypeConnect);
                    }
                }
            }

            // CreateTemplate builds one new prototype object of the single allowed type. It may
            // ask the user to pick graphics, and then asks for a database path and saves the
            // object there.
            if (m_TaskMode == TaskModes.CreateTemplate)
            {
                ////////////////////////////////////////////////////////////////
                // Если всего указан один тип типов объектов или объекты определенного типа
                // отсутствует, то создается новый объект-прототип названного типа

                // Не определенное типизированное семейство прототипов
                if (1 != m_hsetDbTemplateTypes.Count)
                {
                    // With zero or several types, nothing is created and the task fails before any
                    // object is made.
                    return false;
                }

                // The input objects are dropped because in this mode the new template alone is
                // edited.
                m_listInputObjects.Clear();

                int iTemplateType = m_hsetDbTemplateTypes.FirstOrDefault();
                // CreateObject4DataType can return null for a type it cannot build. That case
                // fails the task.
                McDynPropObject2 objNewTemplate = McDynPropObject2.CreateObject4DataType(iTemplateType);

                if (objNewTemplate == null)
                {
                    return false;
                }

                m_listInputObjects.Add(objNewTemplate);
                m_listTemplateObjects.Add(objNewTemplate);

                // The new template is registered with the object manager before the user is asked
                // for graphics or a path.
                McObjectManager.Add2Container(objNewTemplate);

                // Trace templates skip graphic selection. Equipment aborts whenever SelectGraphics
                // fails. A connector aborts only when SelectGraphics fails and also leaves
                // bEnableScanForEquipment false.
                if (iTemplateType != DataTypeTrace)
                {
                    bool bEnableScanForEquipment = false;

                    if (!SelectGraphics(out bEnableScanForEquipment))
                    {
                        if (iTemplateType == DataTypeEquipment)
                        {
                            // Для нового оборудования нужно выделить состав, но он не выделен
                            return false;
                        }
                        else if (iTemplateType == DataTypeConnect)
                        {
                            if (!bEnableScanForEquipment)
                            {
                                // Выскакиваем, если выделение отменено или графика неопознана как "группа графических объектов"
                                return false;
                            }
                        }
                    }
                }

                string sLocalName = McDynPropObject2.GetObjectLocalName(iTemplateType);
                string sDefaultDbFolder = McDynPropObject2.GetDbFolder4Template(iTemplateType);

                // The user picks the template's database location. A null result means the choice
                // was abandoned, and the task fails.
                Element propCreateFlow = m_MgrDbTemplates.AskTemplatePath(null, sLocalName, sDefaultDbFolder);

                if (propCreateFlow == null)
                {
                    return false;
                }

                // The element's stored data type is forced to the template's type and written back
                // with Update before the object is saved into it.
                if (iTemplateType != propCreateFlow.DataType)
                {
                    propCreateFlow.DataType = iTemplateType;
                    propCreateFlow.Update();
                }

                // The template takes the name the user gave the element, and is then saved into
                // that element through the template manager's connection.
                objNewTemplate.CustomName = propCreateFlow.Name;
                objNewTemplate.Save2Element(m_MgrDbTemplates.Connection, propCreateFlow, true);
            }
            else if (m_TaskMode == TaskModes.EditTemplates)
            {
                // EditTemplates ignores the caller's types and the fallbacks above, and opens
                // every supported type and sub-type.
                m_hsetDbTemplateTypes.Clear();
                m_hsetDbTemplateSubTypes.Clear();

                foreach (int iType in hsetDbTypes)
                {
                    m_hsetDbTemplateTypes.Add(iType);
                }
                foreach (int iType in hsetDbSubTypes)
                {
                    m_hsetDbTemplateSubTypes.Add(iType);
                }
            }

            // A failed check only writes a debug message; the caller receives the same false
            // result.
            bool bTaskIsValid = IsValidTask();
            if (!bTaskIsValid)
            {
                Main.ErrorDebugMessage("McConnection::UniversalObjectTemplateForm::InitTask() failed!");
            }

            return bTaskIsValid;
        }

        /// <summary>
        /// Returns true in CreateTemplate mode when there is one type and at least one sub-type. In
        /// EditObjects mode it needs at least one sub-type and either a single input object or an
        /// active equipment set. In EditTemplates mode it needs the active set to be equipment.
        /// Every other case returns false.
        /// </summary>
        private bool IsEnableScanSubObjects()
        {
            if (m_TaskMode == TaskModes.CreateTemplate)
            {
                // Новый выделенный состав формируется из выделенного маркера оборудования или отрезков
                if (m_hsetDbTemplateTypes.Count == 1 && m_hsetDbTemplateSubTypes.Count > 0)
                {
                    return true;
                }
            }
            else if (m_TaskMode == TaskModes.EditObjects)
            {
                // Выбрано единственное оборудование
                if (m_hsetDbTemplateSubTypes.Count > 0)
                {
                    // A single input object is enough, whatever its type, as long as a sub-type is
                    // allowed.
                    if (m_listInputObjects.Count == 1)
                    {
                        return true;
                    }
                    else if (null != m_ObjSetActive
                     && DataTypeEquipment == m_ObjSetActive.m_DbDataType)
                    {
                        // Открыта закладка с оборудованием
                        return true;
                    }
                }
            }
            else if (m_TaskMode == TaskModes.EditTemplates)
            {
                // Открыта закладка с шаблонами оборудования 
                if (null != m_ObjSetActive
                 && DataTypeEquipment == m_ObjSetActive.m_DbDataType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the state left by InitTask for each mode. CreateTemplate needs exactly one input
        /// object, one template and one type. EditObjects needs at least one object and one type.
        /// EditTemplates needs at least one type. NoMode always fails.
        /// </summary>
        private bool IsValidTask()
        {
            if (TaskModes.NoMode == m_TaskMode)
            {
                return false;
            }

            if (TaskModes.CreateTemplate == m_TaskMode)
            {
                // Создание прототипа через добавление графики
                if (1 != m_listInputObjects.Count)
                {
                    return false;
                }
                if (1 != m_listTemplateObjects.Count)
                {
                    return false;
                }
                if (1 != m_hsetDbTemplateTypes.Count)
                {
                    return false;
                }
            }
            else if (TaskModes.EditObjects == m_TaskMode)
            {
                // Отсутствуют объекты для редактирования
                if (0 == m_listInputObjects.Count)
                {
                    return false;
                }
                // Отсутствуют типы объектов для редактирования
                if (0 == m_hsetDbTemplateTypes.Count)
                {
                    return false;
                }
            }
            else if (TaskModes.EditTemplates == m_TaskMode)
            {
                // Отсутствуют типы объектов для просмотра правки
                if (0 == m_hsetDbTemplateTypes.Count)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns the checked nodes of the object tree into objects. A node whose name starts with
        /// the object symbol carries a McObjectId in Tag. A node with the sub-object symbol carries
        /// an int child index, and its parent's Tag is the owner's ID. The order of the result
        /// follows HashSet enumeration, not tree order.
        /// </summary>
        private List<McDynPropObject2> GetCheckedObjects()
        {
            var listObjects = new List<McDynPropObject2>();

            // Кешированние статуса отмеченных реальных объектов
            foreach (TreeNode node in m_hsetCheckedObjectNodes)
            {
                if (node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol))
                {
                    if (((McObjectId)node.Tag).GetObject() is McDynPropObject2 obj)
                    {
                        listObjects.Add(obj);
                    }
                }
                else if (node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
                {
                    var objRoot = ((McObjectId)node.Parent.Tag).GetObject() as McDynPropObject2;
                    int iSubPos = (int)node.Tag;

                    // An index outside the owner's ChildrenIds, or an owner that no longer
                    // resolves, makes the node add nothing.
                    if (null != objRoot && -1 < iSubPos
                     && iSubPos < objRoot.DbEntity.ChildrenIds.Count)
                    {
                        var objSub = objRoot.DbEntity.ChildrenIds[iSubPos].GetObject()
                         as McDynPropObject2;
                        if (objSub != null)
                        {
                            listObjects.Add(objSub);
                        }
                    }
                }
            }

            return listObjects;
        }

        /// <summary>
        /// Same scheme as GetCheckedObjects, except that root nodes carry a long template key in
        /// Tag. That key is resolved through the template manager, and for sub-object nodes the
        /// parent's Tag holds it.
        /// </summary>
        private List<McDynPropObject2> GetCheckedTemplates()
        {
            var listTemplates = new List<McDynPropObject2>();

            // Кешированние статуса отмеченных прототипов
            foreach (TreeNode node in m_hsetCheckedTemplateNodes)
            {
                if (node.Name.StartsWith(m_MgrDbTemplates.ObjectNodeSymbol))
                {
                    if (m_MgrDbTemplates.GetTemplateObject((long)node.Tag) is McDynPropObject2 obj)
                    {
                        listTemplates.Add(obj);
                    }
                }
                else if (node.Name.StartsWith(m_MgrDbTemplates.SubObjectNodeSymbol))
                {
                    int iSubPos = (int)node.Tag;
                    var objRoot = m_MgrDbTemplates.GetTemplateObject((long)node.Parent.Tag)
                     as McDynPropObject2;
                    if (null != objRoot && -1 < iSubPos
                     && iSubPos < objRoot.DbEntity.ChildrenIds.Count)
                    {
                        var objSub = objRoot.DbEntity.ChildrenIds[iSubPos].GetObject()
                         as McDynPropObject2;
                        if (objSub != null)
                        {
                            listTemplates.Add(objSub);
                        }
                    }
                }
            }

            return listTemplates;
        }

        /// <summary>
        /// Rebuilds the tabs and object sets from the currently checked nodes and returns how many
        /// objects were distributed. It returns 0 when the task is invalid, when no tab remains, or
        /// when nothing is checked. With bEnableSaveState set, each set saves its property state
        /// before being cleared.
        /// </summary>
        private int UpdateObjectsTabSet(bool bEnableSaveState)
        {
            if (!IsValidTask())
            {
                return 0;
            }

            int i = 0;
            // Перестроение закладок диалога в соответствии с отмеченными объектами
            // Составление множества отмеченных типов объектов
            if (0 == m_listObjTabPages.Count)
            {
                // Запоминаем справочник закладок
                for (i = 0; i < tabControlObjects.TabPages.Count; i++)
                {
                    // Запоминаем тип в каждой закладке
                    tabControlObjects.TabPages[i].Tag = GetDbType4Page(i);
                    // Each page's Tag is set to its data type, and later code casts Tag back to
                    // int. For example, page index 2 gets DataTypeEquipment.
                    m_listObjTabPages.Add(tabControlObjects.TabPages[i]);
                }
            }

            // Предыдущий выделенный набор данных
            int iObjSetActive = -1;
            if (null != tabControlObjects.SelectedTab)
            {
                // The type of the selected tab is remembered so the same type can be shown again
                // after the rebuild.
                iObjSetActive = (int)tabControlObjects.SelectedTab.Tag;
            }

            // Множество типов действующих объектов
            HashSet<int> hsetObjType = new HashSet<int>();
            List<McDynPropObject2> listObjectExt = null;
            // EditObjects reads the object tree. Both template modes read the template tree.
            if (TaskModes.EditObjects == m_TaskMode)
            {
                listObjectExt = GetCheckedObjects();
            }
            else
            {
                listObjectExt = GetCheckedTemplates();
            }
            if (null != listObjectExt)
            {
                foreach (McDynPropObject2 obj in listObjectExt)
                {
                    int iObjFilter = obj.GetDefaultClassFilter();
                    hsetObjType.Add(iObjFilter);
                }
            }

            // Проверка типов закладок на соответствие действующим объектам
            var hsetPageType = new HashSet<int>();
            for (i = 0; i < tabControlObjects.TabPages.Count; i++)
            {
                hsetPageType.Add((int)tabControlObjects.TabPages[i].Tag);
            }

            // The tabs are rebuilt only when the set of page types differs from the set of object
            // types. For example, pages {Connect, Trace, Equipment} with only traces checked
            // differ in count, so the rebuild runs.
            bool bMismatchTab = (hsetPageType.Count != hsetObjType.Count);
            if (!bMismatchTab)
            {
                foreach (int iTypeObj in hsetObjType)
                {
                    if (!hsetPageType.Contains(iTypeObj))
                    {
                        bMismatchTab = true;
                        break;
                    }
                }
            }
            // Если множество закладок отличается, то перестраивается содержимое этих закладок
            if (bMismatchTab)
            {
                // Добавление новых закладок в порядке предопределенных закладок
                for (i = 0; i < m_listObjTabPages.Count; i++)
                {
                    // Missing pages are appended to the end of the tab control. Pages added in one
                    // pass keep the designer order among themselves.
                    int iDbType = GetDbType4Page(i);
                    if (hsetObjType.Contains(iDbType) && !hsetPageType.Contains(iDbType))
                    {
                        tabControlObjects.TabPages.Add(m_listObjTabPages[i]);
                    }
                }

                // Удаление ненужных закладок в обратном порядке, чтоб не запутаться
                m_bLockTabPageAfterSelectHandler = true;

                // Removal walks backwards, so removing a page does not shift the indexes still to
                // be visited.
                i = tabControlObjects.TabPages.Count;
                while (--i >= 0)
                {
                    int iPageType = (int)tabControlObjects.TabPages[i].Tag;

                    if (!hsetObjType.Contains(iPageType)) // Закладки нет в списке действительных объектов
                    {
                        TabPage page = tabControlObjects.TabPages[i];
                        // When the selected page is removed, the remembered type is dropped, so a
                        // remaining page is chosen further down.
                        if (page == tabControlObjects.SelectedTab)
                        {
                            // Если берется активная закладка
                            tabControlObjects.DeselectTab(page);
                            iObjSetActive = -1;
                        }

                        tabControlObjects.TabPages.Remove(page);
                    }
                }

                m_bLockTabPageAfterSelectHandler = false;
            }

            // Each set is emptied and refilled below, so objects that are no longer checked leave
            // their set.
            m_ObjSetActive = null;
            foreach (McNetObjectsSet objSet in m_listObjSet)
            {
                if (bEnableSaveState)
                {
                    objSet.SaveState();
                }
                objSet.Clear();
            }

            // m_ObjSetActive stays null on this early exit.
            if (0 == tabControlObjects.TabPages.Count || 0 == listObjectExt.Count)
            {
                tabControlObjects.Update();
                return 0;
            }
            foreach (McDynPropObject2 obj in listObjectExt)
            {
                AddObject2Set(obj);
            }

            // Запоминаем наборы данных каждого типа, в которых требуется сформировать свойства
            // и в которых требуется запомнить состояния свойств
            for (i = m_listObjSet.Count - 1; i >= 0; i--)
            {
                McNetObjectsSet objSet = m_listObjSet[i];

                // TestChanges marks the sets whose pages must be rebuilt after regrouping.
                objSet.m_bNeedRebuildPage = objSet.TestChanges();
            }

            // The set whose page carries the remembered type becomes active again, if that page
            // still exists.
            if (-1 != iObjSetActive)
            {
                for (i = 0; i < m_listObjSet.Count; i++)
                {
                    if (iObjSetActive == (int)m_listObjSet[i].m_page.Tag)
                    {
                        m_ObjSetActive = m_listObjSet[i];
                    }
                }
            }

            // Otherwise the set behind the first remaining tab is used. For example, if the
            // equipment page was removed while selected, the first page left decides.
            if (null == m_ObjSetActive)
            {
                int iTestActivePage = (int)tabControlObjects.TabPages[0].Tag;
                for (int j = 0; j < m_listObjSet.Count; j++)
                {
                    int iTestObjSetPage = (int)m_listObjSet[j].m_page.Tag;
                    if (iTestActivePage == iTestObjSetPage)
                    {
                        m_ObjSetActive = m_listObjSet[j];
                        break;
                    }
                }
            }

            // Changing SelectedTab raises the control's Selected event, which builds the page.
            // When the tab is already selected no event fires, so the handler is called directly,
            // and only if the set needs a rebuild.
            if (tabControlObjects.SelectedTab != m_ObjSetActive.m_page)
            {
                tabControlObjects.SelectedTab = m_ObjSetActive.m_page;
            }
            else
            {
                if (m_ObjSetActive.m_bNeedRebuildPage)
                {
                    TabControlEventArgs tabArgsNew = new TabControlEventArgs(m_ObjSetActive.m_page,
                      tabControlObjects.SelectedIndex, TabControlAction.Selected);

                    tabControlObjects_Selected(null, tabArgsNew);
                }
            }

            tabControlObjects.Update();

            return listObjectExt.Count;
        }

        /// <summary>
        /// Maps a designer tab index to its data type: 0 to connector, 1 to trace, 2 to equipment,
        /// and any other index to -1. This relies on the pages keeping their designer order.
        /// </summary>
        private int GetDbType4Page(int idxPage)
        {
            int iDbType = -1;

            if (0 == idxPage)
            {
                iDbType = DataTypeConnect;
            }
            else if (1 == idxPage)
            {
                iDbType = DataTypeTrace;
            }
            else if (2 == idxPage)
            {
                iDbType = DataTypeEquipment;
            }

            return iDbType;
        }

        /// <summary>
        /// Puts one object into the set for its default class filter. On first use of a type it
        /// creates that set, bound to the type's property grid and original tab page. It returns
        /// false for a null object or a filter below 1.
        /// </summary>
        private bool AddObject2Set(McDynPropObject2 obj)
        {
            if (null == obj)
            {
                return false;
            }

            int iDbType = obj.GetDefaultClassFilter();
            if (iDbType < 1)
            {
                return false;
            }

            // Если подошедший набор объектов не найден, то создается новый набор объектов
            McNetObjectsSet objSet = null;
            int iPos = -1;
            for (int i = 0; i < m_listObjSet.Count; i++)
            {
                McNetObjectsSet objSet2 = m_listObjSet[i];
                if (null != objSet2 && objSet2.m_DbDataType == iDbType)
                {
                    iPos = i;
                    break;
                }
            }
            // Новый набор
            if (-1 == iPos)
            {
                if (DataTypeConnect == iDbType)
                {
                    iPos = 0;
                    objSet = new McNetObjectsSet();
                    objSet.m_propertyGridObject = propertyGridConnector;
                }
                else if (DataTypeTrace == iDbType)
                {
                    iPos = 1;
                    objSet = new McNetObjectsSet();
                    objSet.m_propertyGridObject = propertyGridTrace;
                }
                else if (DataTypeEquipment == iDbType)
                {
                    iPos = 2;
                    objSet = new McNetObjectsSet();
                    objSet.m_propertyGridObject = propertyGridEquipment;
                }
                objSet.m_form = this;
                objSet.m_page = m_listObjTabPages[iPos];
                // The page Name is set to its fixed index, formatted with the engine's culture.
                objSet.m_page.Name = iPos.ToString(McContext.GetCulture());
                objSet.m_DbDataType = iDbType;
                m_listObjSet.Add(objSet);
            }
            else
            {
                // Существующий набор
                objSet = m_listObjSet[iPos];
            }

            objSet.AddObject(obj);

            return true;
        }

        // Основная функция запуска задачи перед показом окна диалога
        private bool OnStartTask()
        {
            // The state from InitTask is checked again because the dialog must not be set up for
            // an invalid task.
            if (!IsValidTask())
            {
                return false;
            }

            // The objects tab is shown only in EditObjects mode. The other modes remove it and
            // open the templates tab.
            if (TaskModes.EditObjects == m_TaskMode)
            {
                tabControlTemplatesMarkers.SelectedTab = tabPageObjects;
            }
            else
            {
                tabControlTemplatesMarkers.SelectedTab = tabPageTemplates;
                tabControlTemplatesMarkers.TabPages.Remove(tabPageObjects);
            }

            if (m_hsetCheckedTemplateNodes.Count > 0)
            {
                m_hsetCheckedTemplateNodes.Clear();
            }
            // When the template tree has one root, that root is checked, along with its only child
            // when it has exactly one, and all of that child's children.
            if (TaskModes.CreateTemplate == m_TaskMode)
            {
                if (1 == treeViewTemplate.Nodes.Count)
                {
                    m_hsetCheckedTemplateNodes.Add(treeViewTemplate.Nodes[0]);
                    if (1 == treeViewTemplate.Nodes[0].Nodes.Count)
                    {
                        m_hsetCheckedTemplateNodes.Add(treeViewTemplate.Nodes[0].Nodes[0]);
                        foreach (TreeNode node in treeViewTemplate.Nodes[0].Nodes[0].Nodes)
                        {
                            m_hsetCheckedTemplateNodes.Add(node);
                        }
                    }
                }
            }
            else if (TaskModes.EditTemplates == m_TaskMode)
            {
                // The saved tree state is loaded first and the read-only templates are unchecked
                // afterwards, so read-only ones never stay checked.
                TreeViewTemplate_LoadState();
                UncheckReadOnlyTemplateNodes();
            }

            // Only nodes not yet checked have Checked set, so nodes that are already checked are
            // left untouched.
            if (m_hsetCheckedTemplateNodes.Count > 0)
            {
                // Отмечаем ранее запомненные шаблоны оборудования, пути двигателя...
                foreach (TreeNode node in m_hsetCheckedTemplateNodes)
                {
                    if (!node.Checked)
                    {
                        node.Checked = true;
                    }
                }
            }

            // Outside EditTemplates, the first checked node is selected, or null when none is
            // checked. The two selections below then replace it whenever the trees have nodes.
            if (TaskModes.EditTemplates != m_TaskMode)
            {
                // Самоактивация и обновление
                treeViewTemplate.SelectedNode = m_hsetCheckedTemplateNodes.FirstOrDefault();
            }
            treeViewTemplate.Update();

            if (treeViewObject.Nodes.Count > 0)
            {
                treeViewObject.SelectedNode = treeViewObject.Nodes[0];
            }
            if (treeViewTemplate.Nodes.Count > 0)
            {
                treeViewTemplate.SelectedNode = treeViewTemplate.Nodes[0];
            }

            // Проверка актуальности ранее заявленных Markers и их размаркировка в объектах
            m_mapInputObjMarkers.Clear();
            // Each marker of every input object and of its direct children falls into one of three
            // cases. A null ID is kept in the copy. An ID that resolves is kept too. An ID that no
            // longer resolves is removed from the object. For example, markers {1: null, 2:
            // deleted object, 3: live} give a copy with 1 and 3, and marker 2 is removed.
            if (TaskModes.EditObjects == m_TaskMode)
            {
                List<long> listMarkersIds = new List<long>();
                // Проверка маркеров в основных объектах
                foreach (McDynPropObject2 obj in m_listInputObjects)
                {
                    listMarkersIds.Clear();
                    var mapObjMarkersCopy = new Dictionary<long, McObjectId>();

                    Dictionary<long, McObjectId>.Enumerator enumMarkers = obj.Markers.GetEnumerator();
                    while (enumMarkers.MoveNext())
                    {
                        var idMarker = enumMarkers.Current.Value;
                        if (idMarker.IsNull)
                        {
                            // Оставляем маркеры для объектов на прототипах. Это может произойти
                            // если были удалены объекты/маркеры до запуска команды
                            mapObjMarkersCopy.Add(enumMarkers.Current.Key, enumMarkers.Current.Value);
                        }
                        else if (null == idMarker.GetObject())
                        {
                            listMarkersIds.Add(enumMarkers.Current.Key);
                        }
                        else
                        {
                            mapObjMarkersCopy.Add(enumMarkers.Current.Key, enumMarkers.Current.Value);
                        }
                    }

                    m_mapInputObjMarkers[obj.ID] = mapObjMarkersCopy;

                    // Removal waits until the enumeration is finished, because changing a
                    // Dictionary while it is being enumerated throws.
                    foreach (long id in listMarkersIds)
                    {
                        obj.RemoveMarker(id);
                    }

                    // Проверка маркеров в подчиненных объектах
                    foreach (McObjectId idSub in obj.DbEntity.ChildrenIds)
                    {
                        if (idSub.GetObject() is McDynPropObject2 objSub)
                        {
                            listMarkersIds.Clear();
                            var mapSubObjMarkersCopy = new Dictionary<long, McObjectId>();

                            Dictionary<long, McObjectId>.Enumerator enumSubMarkers = objSub.Markers.GetEnumerator();
                            while (enumSubMarkers.MoveNext())
                            {
                                var idMarker = enumSubMarkers.Current.Value;
                                if (idMarker.IsNull)
                                {
                                    mapSubObjMarkersCopy.Add(enumSubMarkers.Current.Key, enumSubMarkers.Current.Value);
                                }
                                else if (null == idMarker.GetObject())
                                {
                                    listMarkersIds.Add(enumSubMarkers.Current.Key);
                                }
                                else
                                {
                                    mapSubObjMarkersCopy.Add(enumSubMarkers.Current.Key, enumSubMarkers.Current.Value);
                                }
                            }

                            // The indexer overwrites an existing entry, so an object that is both
                            // an input and a child keeps whichever copy was taken last.
                            m_mapInputObjMarkers[objSub.ID] = mapSubObjMarkersCopy;

                            foreach (long id in listMarkersIds)
                            {
                                objSub.RemoveMarker(id);
                            }
                        }
                    }
                }
                listMarkersIds.Clear();
            }

            // Link information in the active scheme is initialised only when real objects are
            // being edited.
            if (TaskModes.EditObjects == m_TaskMode)
            {
                Main.NetSwitcher.ActiveManager.MgrScheme.adInitLinksInformation();
            }

            // Редактирование имен шаблонов
            treeViewTemplate.LabelEdit = false;
            // Back and next stay disabled until a template search produces results.
            toolStripButtonBackResult.Enabled = false;
            toolStripButtonNextResult.Enabled = false;
            // Переименование в диалоге в исходный вид для графических объектов
            if (TaskModes.EditObjects == m_TaskMode)
            {
                // Every template toolbar item before the preview button is hidden; the preview
                // button and everything after it stay visible.
                foreach (ToolStripItem item in toolStripTemplateTop.Items)
                {
                    if (item == toolStripButtonTemplatePreview)
                    {
                        break;
                    }
                    item.Visible = false;
                }
            }
            else
            {
                if (TaskModes.CreateTemplate == m_TaskMode)
                {
                    // When creating a template, the new and erase template buttons are hidden.
                    toolStripButtonNewTemplate.Visible = false;
                    toolStripButtonEraseTemplate.Visible = false;
                }
            }

            // The button states and marker tree are refreshed before the tab set is rebuilt with
            // state saving, and the caption is updated last.
            UpdateObjectsTabButtons();
            UpdateTemplatesTabButtons();
            UpdateMarkerTreeView();
            UpdateObjectsTabSet(true);
            UpdateCaption4Task();

            // The first checked node, taken in HashSet order, becomes the selection of the tree
            // that drives the task. ActivateObjectsPage then runs for that node, and the tree gets
            // focus.
            if (TaskModes.EditObjects == m_TaskMode)
            {
                if (m_hsetCheckedObjectNodes.Count > 0)
                {
                    treeViewObject.SelectedNode = m_hsetCheckedObjectNodes.First();
                }
                ActivateObjectsPage(treeViewObject.SelectedNode);
                treeViewObject.Focus();
            }
            else
            {
                if (m_hsetCheckedTemplateNodes.Count > 0)
                {
                    treeViewTemplate.SelectedNode = m_hsetCheckedTemplateNodes.First();
                }
                ActivateObjectsPage(treeViewTemplate.SelectedNode);
                treeViewTemplate.Focus();
            }

            // Returns true once every step above has run, whatever the individual updates
            // reported.
            return true;
        }
    }
}
