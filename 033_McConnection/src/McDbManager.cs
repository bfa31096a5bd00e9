using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Pelvira;
using Pelvira.CustomSerialization;
using Pelvira.DynamicProperties;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.CommonDialogs;

using McUnits;


namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    /// <summary>
    /// Менеджер работы с шаблонами/маркерами (базовый класс).
    /// </summary>
    public class McDbManager
    {
        #region Data
        /// <summary>
        /// Сокращение имени дерева элементов.
        /// </summary>
        public string ObjectNodeSymbol { get { return "E"; } }
        /// <summary>
        /// Сокращение названия группы элементов.
        /// </summary>
        public string CategoryNodeSymbol { get { return "C"; } }
        /// <summary>
        /// Сокращение названия подчиненного объекта элемента.
        /// </summary>
        public string SubObjectNodeSymbol { get { return "S"; } }
        /// <summary>
        /// Сокращение названия папки базы.
        /// </summary>
        public string FolderNodeSymbol { get { return "F"; } }

        /// <summary>
        /// Коннектор к текущей базе данных.
        /// </summary>
        protected Connection m_Connection = new Connection();
        /// <summary>
        /// Библиотека шаблонов/маркеров активной базы данных.
        /// </summary>
        public Connection Connection { get { return m_Connection; } }

        /// <summary>
        /// Служебный список типов шаблонов, которые следует загружать в библиотеку.
        /// </summary>
        protected List<int> m_listDbDataTypes = new List<int>();
        /// <summary>
        /// Перечень референтных объектов шаблонов.
        /// Данный список ссылается непосредственно на объекты интерфейсной части шаблонов,
        /// работающие с графикой шаблонов (узлов, линий и др.).
        /// </summary>
        protected List<McEntity> m_listTemplateObjects = new List<McEntity>();
        /// <summary>
        /// Перечень референтных объектов шаблонов.
        /// </summary>
        public List<McEntity> TemplateObjects { get { return m_listTemplateObjects; } }
        /// <summary>
        /// Хранилище пар: идентификатор шаблона - соответствующий объект-шаблон.
        /// </summary>
        protected Dictionary<long, McEntity> m_mapUId2Object = new Dictionary<long, McEntity>();
        /// <summary>
        /// Хранилище пар: идентификатор шаблона - соответствующий коннектор к шаблону.
        /// </summary>
        protected Dictionary<long, Element> m_mapUId2Element = new Dictionary<long, Element>();
        /// <summary>
        /// Хранилище пар: идентификатор шаблона - время создания шаблона.
        /// </summary>
        protected Dictionary<long, DateTime> m_mapUId2CreateTime = new Dictionary<long, DateTime>();
        /// <summary>
        /// Хранилище пар: идентификатор шаблона - соответствующий узел дерева табличного контрола шаблонов.
        /// </summary>
        protected Dictionary<long, TreeNode> m_mapUId2Node = new Dictionary<long, TreeNode>();
        /// <summary>
        /// Табличный контрол на форме для отображения шаблонов.
        /// </summary>
        protected TreeView m_treeView;
        #endregion

        #region Construction, destruction, and initialization
        public McDbManager() { }
        #endregion

        #region Public methods and properties
        /// <summary>
        /// Инициализировать библиотеку шаблонов.
        /// </summary>
        /// <param name="treeViewTemplate">Табличный контрол для работы с шаблонами на форме приложения.</param>
        /// <param name="listDbDataTypes">Типы шаблонов для формирования библиотеки.</param>
        /// <returns>true в случае успешной инициализации.</returns>
        public bool Init(TreeView treeViewTemplate, ICollection<int> listDbDataTypes)
        {
            // Both arguments are required; a null one leaves the manager uninitialized and IsValid
            // stays false.
            if (treeViewTemplate == null || listDbDataTypes == null) { return false; }
            // A control without a window handle, or an empty type list, is rejected before the
            // current tree is cleared.
            if (treeViewTemplate.Handle.ToInt64() == 0 || listDbDataTypes.Count == 0) { return false; }

            m_treeView = treeViewTemplate;
            // Re-initializing discards the previous tree, but the id maps are kept until Uninit.
            m_treeView.Nodes.Clear();
            m_listDbDataTypes.Clear();
            m_listDbDataTypes.AddRange(listDbDataTypes);

            foreach (int nDbType in m_listDbDataTypes)
            {
                TreeNode nodeCategory = new TreeNode();
                // Only these three types get a category node; any other type stays in the type
                // list but has no parent node, so LoadElement returns null for it.
                if (nDbType == DynPropTypes.DYNPROP_CONNECTOR) { nodeCategory.Text = Properties.Resources.IDS_CONNECTORS; }
                else if (nDbType == DynPropTypes.DYNPROP_TRACE) { nodeCategory.Text = Properties.Resources.IDS_TRACES; }
                else if (nDbType == DynPropTypes.DYNPROP_EQUIPMENT) { nodeCategory.Text = Properties.Resources.IDS_EQUIPMENT; }
                else { continue; }


                nodeCategory.Tag = nDbType;
                nodeCategory.SelectedImageIndex = nodeCategory.ImageIndex = McDynPropObject2.GetObjectImageIndex(nDbType);
                // The key is "C" plus the type number, for example "C820"; GetParentNode searches
                // for this exact key.
                nodeCategory.Name = CategoryNodeSymbol + nDbType.ToString(McContext.GetCulture());
                m_treeView.Nodes.Add(nodeCategory);
            }

            return true;
        }

        /// <summary>
        /// Деинициализировать библиотеку шаблонов.
        /// </summary>
        public void Uninit()
        {
            // Calling this again, or before Init, does nothing.
            if (m_treeView == null) { return; }

            m_listDbDataTypes.Clear();
            m_treeView.Nodes.Clear();
            // After this, IsValid is false and every lookup returns null until Init is called
            // again.
            m_treeView = null;
            m_mapUId2Object.Clear();
            m_mapUId2Element.Clear();
            m_mapUId2CreateTime.Clear();
            m_mapUId2Node.Clear();
            m_listTemplateObjects.Clear();
        }

        /// <summary>
        /// Проверить инициализацию библиотеки шаблонов.
        /// </summary>
        /// <returns>true в случае успешной инициализации.</returns>
        public bool IsValid()
        {
            // Init must have succeeded; every public lookup checks this first.
            if (m_treeView == null || m_Connection == null || m_listDbDataTypes.Count == 0) { return false; }

            return true;
        }


        /// <summary>
        /// Добавить узел дерева табличного контрола.
        /// </summary>
        /// <param name="folder">Папка, которая должна соответствовать добавленному узлу.</param>
        /// <param name="NodeParent">Родительский узел (если null, то добавление в корневой список узлов).</param>
        /// <returns>Добавленный или найденный среди существующих узлов дерева.</returns>
        public TreeNode AddFolderNode(Folder folder, TreeNode NodeParent)
        {
            // Folder nodes are keyed like category nodes ("C" plus the id), so a folder whose id
            // equals a type number finds that category node instead.
            string sFind = CategoryNodeSymbol + folder.ID.ToString(McContext.GetCulture());
            TreeNode ret = null;
            // The search is recursive; the first match anywhere in the tree is reused, so a folder
            // is never added twice.
            var fnd = m_treeView.Nodes.Find(sFind, true);
            if (fnd != null && fnd.Length != 0) { ret = fnd[0]; }
            if (ret == null)
            {
                ret = new TreeNode();
                ret.Text = folder.Name;
                ret.Tag = folder.ID;
                ret.Name = sFind;
                if (NodeParent == null) { m_treeView.Nodes.Add(ret); }
                else { NodeParent.Nodes.Add(ret); }
            }
            return ret;
        }

        /// <summary>
        /// Создать объект по базовому элементу.
        /// Переопределяется в производном классе, поэтому реализации см. в <see cref="McTemplateManager"/> и <see cref="McMarkerManager"/>.
        /// </summary>
        /// <param name="e">Элемент базы.</param>
        /// <returns>Созданный объект.</returns>
        public virtual McEntity CreateObject4Element(Element e) { return null; }


        /// <summary>
        /// Найти узел данных по типу объекта.
        /// </summary>
        /// <param name="DbType">Тип объекта.</param>
        /// <returns>Коллекция узлов типа DbType или null в случае неверного результата.</returns>
        public virtual TreeNodeCollection GetParentNode(int DbType)
        {
            if (!IsValid()) { return null; }

            string sFind = CategoryNodeSymbol + DbType.ToString(McContext.GetCulture());
            var fnd = m_treeView.Nodes.Find(sFind, true);
            if (fnd != null && fnd.Length != 0) { return fnd[0].Nodes; }

            return null;
        }

        /// <summary>
        /// Загрузить один элемент из базы данных.
        /// </summary>
        /// <remarks>По каким-либо причинам в базах данных могут встречаться элементы, у которых тип не соответствует фактическому
        /// типу объекта PelviRa. В этом случае, мы можем использовать аргумент DbTypeForce (переопределить тип) для принудительного
        /// формирования нужного контекста библиотеки, например, маркеров <see cref="McMarkerManager"/>.</remarks>
        /// <param name="elem">Элемент базы данных.</param>
        /// <param name="DbTypeForce">Тип объекта-шаблона (если меньше 0, то формируется из элемента).</param>
        /// <param name="listFolders">Кэш имен папок, в которых лежит шаблон.</param>
        /// <returns>Объект-шаблон.</returns>
        public McEntity LoadElement(Element elem, int DbTypeForce, List<string>listFolders)
        {
            if (!IsValid()) { return null; }
            if (elem == null) { return null; }

            McEntity pEntity;
            // An element id is turned into an object only once; a repeat load reuses the cached
            // object, lists it again if it is missing and adds another tree node.
            if (!m_mapUId2Object.TryGetValue(elem.ID, out pEntity))
            {
                // Создать объект-шаблон.
                pEntity = CreateObject4Element(elem);
                // If the object can't be created, nothing is cached and no node is added.
                if (pEntity == null) { return null; }

                // Считать библиотеку в объект (может вызвать событие EntityModified!).
                pEntity.DbEntity.Update();

                // Добавить в базу МС.
                McObjectManager.Add2Container(pEntity);

                // Добавить в списки библиотеки.
                m_mapUId2Object.Add(elem.ID, pEntity);
                // All three maps and the list get the same id together, and EraseTemplate relies
                // on this.
                m_mapUId2Element.Add(elem.ID, elem);
                // Dynamic-property objects keep their own last-modified time; other objects get
                // the load time.
                if (pEntity is McDynPropObject2) { m_mapUId2CreateTime.Add(elem.ID, (pEntity as McDynPropObject2).LastModifyTime); }
                else { m_mapUId2CreateTime.Add(elem.ID, DateTime.Now); }
                m_listTemplateObjects.Add(pEntity);
            }
            else if (!m_listTemplateObjects.Contains(pEntity)) { m_listTemplateObjects.Add(pEntity); }

            // Тип шаблона.
            int DbType = elem.DataType;
            // A positive forced type overrides the element's stored type; -1 or 0 keeps the stored
            // type.
            if (0 < DbTypeForce) { DbType = DbTypeForce; }

            // Определить родительский узел (тип объекта).
            TreeNodeCollection nodes = GetParentNode(DbType);
            // A type without a category node gets no tree node, but the object stays cached and
            // listed.
            if (nodes == null) { return null; }

            // Структура папок.
            if (listFolders != null)
            {
                // Index 0 is the root folder name, which the category node already stands for, so
                // the walk starts at 1.
                for (int iter = 1; iter < listFolders.Count; iter++)
                {
                    string sName = listFolders[iter];
                    // Folder nodes are keyed "F" plus the name, so two folders with the same name
                    // under the same parent share one node.
                    var fnd = nodes.Find(FolderNodeSymbol + sName, false);
                    if (fnd != null && fnd.Length != 0) { nodes = fnd[0].Nodes; }
                    else
                    {
                        // Создать папку в виде узла дерева.
                        TreeNode nodeF = new TreeNode();
                        nodeF.Text = sName;
                        nodeF.Name = FolderNodeSymbol + sName;
                        nodeF.ImageIndex = nodeF.SelectedImageIndex = 207;
                        // A tag of 0L marks a folder node; element nodes carry the element id as a
                        // long.
                        nodeF.Tag = 0L;

                        // Добавить в список узлов, чтобы 1-е место занимали папки с образцами.
                        int ix = -1;
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            // Folders are inserted before the first element node, so folders stay
                            // above elements at every level. The cast assumes every sibling's tag
                            // is a long.
                            if ((long)nodes[i].Tag != 0L) { ix = i; break; }
                        }

                        // If there are only folders so far, or no siblings at all, the new folder
                        // goes last.
                        if (ix > -1) { nodes.Insert(ix, nodeF); }
                        else { nodes.Add(nodeF); }

                        nodes = nodeF.Nodes;
                    }
                }
            }

            // Создать узел дерева и добавить объект в библиотеку.
            TreeNode node = new TreeNode();
            node.Text = elem.Name;
            node.Tag = elem.ID;
            node.Name = ObjectNodeSymbol + elem.ID.ToString(McContext.GetCulture());
            // With a forced type of -1 the two values always differ, so the icon follows the
            // element type; when markers force the type they are equal and the marker icon is
            // used.
            if (DbType != DbTypeForce)
            {
                // Это шаблон некоторой объект-ссылки.
                node.SelectedImageIndex = node.ImageIndex = McDynPropObject2.GetObjectImageIndex(DbType);
            }
            else
            {
                // Это маркер из маркерной библиотеки.
                node.SelectedImageIndex = node.ImageIndex = 173;
            }

            // Каждый дочерний объект добавить в общий список библиотеки.
            if (0 < pEntity.DbEntity.ChildrenIds.Count)
            {
                for (int i = 0; i < pEntity.DbEntity.ChildrenIds.Count; i++)
                {
                    var child = pEntity.DbEntity.ChildrenIds[i];
                    McDynPropObject2 pSubObject = child.GetObject() as McDynPropObject2;
                    if (pSubObject == null) { continue; }

                    int cls = pSubObject.GetDefaultClassFilter();
                    TreeNode nodeSub = new TreeNode();
                    nodeSub.Text = Pelvira.Util.ObjectToString(pSubObject.GetProperty("Name").GetValue());
                    // A child node's tag is its index among the children, not an element id, so
                    // GetNodeElement returns null for it.
                    nodeSub.Tag = i;
                    nodeSub.Name = SubObjectNodeSymbol + i.ToString(McContext.GetCulture());
                    nodeSub.SelectedImageIndex = nodeSub.ImageIndex = McDynPropObject2.GetObjectImageIndex(cls);
                    node.Nodes.Add(nodeSub);
                }
            }
            // A node is added on every call, so loading the same element twice puts two nodes in
            // the tree.
            nodes.Add(node);

            // Добавить в список.
            m_mapUId2Node[elem.ID] = node;

            return pEntity;
        }

        /// <summary>
        /// Загрузить библиотеку из базы данных.
        /// </summary>
        /// <returns>Перечень элементов библиотеки.</returns>
        public virtual List<McEntity> LoadFromDatabase()
        {
            if (!IsValid()) { return null; }

            // Очистить перечень шаблонов.
            m_listTemplateObjects.Clear();

            // Формируем список шаблонов во всех подпапках корневой папки.
            foreach (int DbType in m_listDbDataTypes)
            {
                // A new filter for each type, so types don't share filter state.
                ElementFilter ef = new ElementFilter();
                ef.DataType = DbType;
                string sSearch = McDynPropObject2.GetDbFolder4Template(DbType);

                // Получить папку каталога.
                Folder folder = m_Connection.GetRoot(sSearch);
                // A type with no template root folder in the database is skipped silently.
                if (folder == null || !folder.IsValid()) { continue; }

                // Загрузить все объекты каталога.
                ef.IncludeSubfolders = true;
                var elements = folder.GetElements(ef);

                List<string> listFolders = new List<string>();
                foreach (Element e in elements)
                {
                    // One list is reused for all elements, so it must be cleared and rebuilt from
                    // the root for each one.
                    listFolders.Clear();

                    // Получить структуру папок для образца.
                    listFolders.Add(folder.Name);
                    int pnIdStop = folder.ID;
                    int nParentID = e.FolderID;
                    // Walks up from the element's folder until it reaches the root, which builds
                    // the path from root to leaf. For example, root R containing A containing B
                    // gives [R, A, B].
                    while (nParentID != pnIdStop)
                    {
                        Folder pFolderSub = m_Connection.GetFolder(nParentID);
                        listFolders.Insert(1, pFolderSub.Name); // Не использую индекс 0, т.к. корень у всех шаблонов и маркеров -- папка с именем шаблона главного объекта-ссылки.
                        nParentID = pFolderSub.ParentID;
                    }

                    // Нет смысла указывать тип объекта <see cref="DbType"/>.
                    LoadElement(e, -1, listFolders);
                }
            }

            // Вернуть перечень шаблонов.
            return m_listTemplateObjects;
        }

        /// <summary>
        /// Удалить шаблон по идентификатору базового элемента.
        /// </summary>
        /// <param name="uidTemplate">Идентификатор базового элемента.</param>
        /// <returns>true в случае успешного удалении шаблона.</returns>
        public bool EraseTemplate(long uidTemplate)
        {
            // Удаление из внутреннего хранилища библиотеки.
            McEntity pEntity = null;
            // Only templates loaded through this manager can be erased.
            if (!m_mapUId2Object.TryGetValue(uidTemplate, out pEntity)) { return false; }

            // Удалить запись базы данных.
            Element elem = null;
            if (!m_mapUId2Element.TryGetValue(uidTemplate, out elem) || elem == null) { return false; }
            if (!elem.IsEditable()) { return false; }
            // The database record is deleted only after a successful checkout; on failure the
            // caches are left untouched.
            if (!elem.CheckOut()) { return false; }
            elem.Delete();
            // Update commits the deletion to the database.
            elem.Update();
            elem = null;

            // Дополнительно очистить остальные библиотеки.
            m_mapUId2Object.Remove(uidTemplate);
            m_mapUId2Element.Remove(uidTemplate);
            // The tree node is only dropped from the map; it stays in the tree view.
            m_mapUId2Node.Remove(uidTemplate);
            m_listTemplateObjects.Remove(pEntity);

            // Если шаблон находиться в главном контейнере, то удалить его из контейнера.
            McObjectManager.RemoveFromContainer(pEntity.ID);

            return true;
        }

        /// <summary>
        /// Получить указатель на узел дерева, соответствующий шаблону.
        /// </summary>
        /// <param name="uidTemplate">Идентификатор шаблона.</param>
        /// <returns>Узел дерева или null.</returns>
        public TreeNode GetTemplateNode(long uidTemplate)
        {
            if (!IsValid()) { return null; }

            TreeNode ret = null;
            // Returns only the most recently created node for this id.
            if (!m_mapUId2Node.TryGetValue(uidTemplate, out ret)) { return null; }
            return ret;
        }

        /// <summary>
        /// Получить указатель на коннектор шаблона, соответствующий узлу дерева.
        /// </summary>
        /// <param name="Node">Узел дерева.</param>
        /// <returns>Коннектор или null.</returns>
        public Element GetNodeElement(TreeNode Node)
        {
            if (!IsValid()) { return null; }
            if (Node == null) { return null; }
            // Only long tags are element ids; category tags are int and child tags are index
            // numbers, so both give null here.
            if (Node.Tag is long) { return m_Connection.GetElement((long)Node.Tag); }

            return null;
        }

        /// <summary>
        /// Получить базовый элемент по идентификатору шаблона.
        /// </summary>
        /// <param name="uidTemplate">Идентификатор шаблона.</param>
        /// <returns>Базовый элемент.</returns>
        public Element GetTemplateElement(long uidTemplate)
        {
            if (!IsValid()) { return null; }

            Element ret = null;
            if (!m_mapUId2Element.TryGetValue(uidTemplate, out ret)) { return null; }
            return ret;
        }

        /// <summary>
        /// Получить объект-шаблон по идентификатору шаблона.
        /// </summary>
        /// <param name="uidTemplate">Идентификатор шаблона.</param>
        /// <returns>Объект-шаблон или null в случае ошибки.</returns>
        public McEntity GetTemplateObject(long uidTemplate)
        {
            if (!IsValid()) { return null; }

            McEntity ret = null;
            if (!m_mapUId2Object.TryGetValue(uidTemplate, out ret)) { return null; }
            return ret;
        }

        /// <summary>
        /// Получить время создания объекта/шаблона/библиотеки.
        /// </summary>
        /// <param name="uidTemplate">Идентификатор шаблона.</param>
        /// <returns>Время создания идентификатора или (0,0,0,0).</returns>
        public DateTime GetTemplateCreationTime(long uidTemplate)
        {
            if (!IsValid()) { return new DateTime(0); }

            DateTime ret;
            if (!m_mapUId2CreateTime.TryGetValue(uidTemplate, out ret)) { new DateTime(0); }
            return ret;
        }

        /// <summary>
        /// Получить графику шаблона по узлу Node.
        /// </summary>
        /// <param name="Node">Узел дерева.</param>
        /// <returns>Графика шаблона или null.</returns>
        public List<EntityGeometry> GetNodeGeometry(TreeNode Node)
        {
            if (!IsValid()) { return null; }

            Element pElem = GetNodeElement(Node);
            if (pElem == null) { return null; }

            McEntity pEntity = null;
            // Only objects already loaded into this manager return graphics; the lookup goes
            // through the database element's id.
            if (!m_mapUId2Object.TryGetValue(pElem.ID, out pEntity)) { return null; }

            return GetGeometry(pEntity);
        }

        /// <summary>
        /// Получить графическое представление объекта.
        /// </summary>
        /// <param name="obj">Объект.</param>
        /// <returns>Графическое представление объекта.</returns>
        public virtual List<EntityGeometry> GetGeometry(McEntity obj) { return null; }


        /// <summary>
        /// Запрос данных образца по умолчанию.
        /// </summary>
        /// <param name="form">Форма родительского окна (ассоциированного диалогового окна с формой c табличным полем).</param>
        /// <param name="sTemplateName">Имя шаблона.</param>
        /// <param name="sFolderName">Имя папки или пусто, если ее не было выбрано из диалогового окна.</param>
        /// <returns>Коннектор к шаблону.</returns>
        public Element AskTemplatePath(Form form, string sTemplateName, string sFolderName)
        {
            if (m_Connection == null) { return null; }
            // The dialog decides the final name and folder; a cancelled or invalid result gives
            // null.
            Element pElem = m_Connection.ShowCreateElementDialog(form, sTemplateName, sFolderName);
            if (pElem == null) { return null; }
            if (!pElem.IsValid()) { return null; }
            return pElem;
        }
        #endregion
    }
}
