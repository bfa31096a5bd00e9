using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Xml;

using Pelvira;
using Pelvira.Symbols64;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.PropertyDatabase;

using Pelvira.AplicationServices;

using Pelvira.McBaseTypes;

using Pelvira.DatabaseServices.StandardObjects;


namespace McConnection
{
    /// <summary>
    /// Определение узла каталога свойств
    /// </summary>
    public class McXLibNode
    {
        /// <summary>
        /// Маркер узла библиотеки
        /// </summary>
        public long tag = 0L;
        /// <summary>
        /// Указатель на xml узел библиотеки
        /// </summary>
        public XmlNode xNode = null;
        /// <summary>
        /// Список дочерних узлов каталога свойств
        /// </summary>
        public List<McXLibNode> SubNodes = new List<McXLibNode>();

        // Наименование узла
        public string DisplayName = string.Empty;
        // Системное имя узла
        public string SystemName = string.Empty;
        // Имя группы, которой принадлежит элемент
        public string GroupName = string.Empty;
        /// <summary>
        /// Значение узла свойства (не узла группы. У групп поле value равно null!)
        /// </summary>
        public object value = null;
        /// <summary>
        /// Массив подзначений для выпадающего списка
        /// </summary>
        public List<string> listSubItems = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        public McXLibNode()
        {

        }

        /// <summary>
        /// Инициализация объекта узлом группы
        /// </summary>
        /// <param name="xGroupNode">xml узел группа</param>
        /// <param name="library">Библиотека свойств- для присвоения маркера</param>
        /// <returns>true - Ok</returns>
        public bool InitGroupNode(XmlNode xGroupNode, McXPropLibrary library)
        {
            if ((xGroupNode == null)
                || (library == null))
            {
                return false;
            }

            // Присвоим маркер узла
            this.tag = library.GetFreeTag();

            // xml узел группа
            this.xNode = xGroupNode;

            // Список дочерних элементов
            this.SubNodes = new List<McXLibNode>();

            // Имя группы
            this.DisplayName = XTool.GetAttributeValue(xGroupNode, "name");
            // Системное имя группы
            this.SystemName = XTool.GetAttributeValue(xGroupNode, "sysName");
            if (this.SystemName == string.Empty)
            {
                // The default system name uses the group count at the time of initialisation,
                // before AddLibraryNode raises it. With 3 groups already added, this gives
                // "group4".
                this.SystemName = "group" + (library.GroupCount + 1).ToString(McContext.GetCulture());
            }

            // Для узла группа - имя группы не начало, так как она является группой
            this.GroupName = string.Empty;
            // Для узла группа - значение узла группы - всегда null
            this.value = null;

            // Очищаем здесь
            this.listSubItems = null;
            
            return true;
        }

        /// <summary>
        /// Инициализация объекта узлом таблицы
        /// </summary>
        /// <param name="xTableNode">xml узел таблицы</param>
        /// <param name="library">Библиотека свойств- для присвоения маркера</param>
        /// <returns>true - Ok</returns>
        public bool InitTableNode(XmlNode xTableNode, McXPropLibrary library)
        {
            if ((xTableNode == null)
                || (library == null))
            {
                return false;
            }

            // Присвоим маркер узла
            this.tag = library.GetFreeTag();

            // xml узел таблица
            this.xNode = xTableNode;

            // Список дочерних элементов
            this.SubNodes = new List<McXLibNode>();

            // Имя таблицы
            this.DisplayName = XTool.GetAttributeValue(xTableNode, "userName");
            // Системное имя таблицы
            this.SystemName = XTool.GetAttributeValue(xTableNode, "sysName");
            if (this.SystemName == string.Empty)
            {
                // The same scheme applies to tables. With 2 tables already counted, the default is
                // "table3".
                this.SystemName = "table" + (library.TableCount + 1).ToString(McContext.GetCulture());
            }

            // Для узла группа - значение узла группы - всегда null
            this.value = null;

            // Очищаем здесь
            this.listSubItems = null;

            return true;
        }


        /// <summary>
        /// Инициализация объекта узлом свойства
        /// </summary>
        /// <param name="xPropNode">Указатель на xml узел свойства</param>
        /// <param name="library">Библиотека свойств- для присвоения маркера</param>
        /// <returns>true - Ok</returns>
        public bool InitPropNode(XmlNode xPropNode, McXPropLibrary library)
        {
            if ((xPropNode == null)
                || (library == null))
            {
                return false;
            }

            // Присвоим маркер узла
            this.tag = library.GetFreeTag();

            // xml узел группа или свойства
            this.xNode = xPropNode;

            // Имя описания или группы
            this.DisplayName = XTool.GetAttributeValue(xPropNode, "userName");
            // Системное имя описания
            this.SystemName = XTool.GetAttributeValue(xPropNode, "sysName");
            // Имя группы, которой принадлежит элемент
            this.GroupName = XTool.GetAttributeValue(xPropNode, "group");
            // When no group attribute is present, the name of the parent element is used as the
            // group.
            if (this.GroupName == string.Empty)
            {
                if (xPropNode.ParentNode != null)
                {
                    this.GroupName = XTool.GetAttributeValue(xPropNode.ParentNode, "name");
                }
            }

            // The value is always stored as the attribute string, which marks this node as a
            // property rather than a group.
            this.value = XTool.GetAttributeValue(xPropNode, "value");

            // Подзначения для выпадающего списка в колонке значения
            XmlNode xListNode = xPropNode.SelectSingleNode("ListItems");
            // listSubItems stays null when there is no ListItems element. An element without items
            // gives an empty list.
            if (xListNode != null)
            {
                XmlNodeList xNodes = xListNode.SelectNodes("item");
                if (xNodes != null)
                {
                    this.listSubItems = new List<string>();
                    for (int i = 0; i < xNodes.Count; i++)
                    {
                        XmlNode xiNode = xNodes[i];
                        // Each item's inner text is kept in document order.
                        string subValue = xiNode.InnerText;
                        this.listSubItems.Add(subValue);
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Типовой набор системных записей (список имя-значение)
    /// </summary>
    public class McXRecordSet
    {
        /// <summary>
        /// Черный ящик записей
        /// </summary>
        protected Dictionary<string, object> m_mapSysRecords = new Dictionary<string, object>();

        public McXRecordSet()
        {

        }

        public void Clear()
        {
            this.m_mapSysRecords.Clear();
        }

        /// <summary>
        /// Количество записей в комплекте
        /// </summary>
        public int Count
        {
            get
            {
                return this.m_mapSysRecords.Count;
            }
        }

        /// <summary>
        /// Добавить запись
        /// </summary>
        /// <param name="name">Имя нового поля</param>
        /// <param name="value">Значение для поля</param>
        /// <returns>true - ok</returns>
        public bool AddRecord(string name, object value)
        {
            // Null names, null values, empty names and duplicates are all rejected without
            // changing the set.
            if ((name == null) || (value == null))
            {
                return false;
            }
            if (name.Length == 0)
            {
                return false;
            }
            if (this.m_mapSysRecords.ContainsKey(name))
            {
                return false;
            }

            this.m_mapSysRecords.Add(name, value);

            return true;
        }


        /// <summary>
        /// Удалить запись
        /// </summary>
        /// <param name="name">Имя поля</param>
        /// <returns>true - ok</returns>
        public bool RemoveRecord(string name)
        {
            if (name == null)
            {
                return false;
            }

            // Returns false when the name was absent.
            return this.m_mapSysRecords.Remove(name);
        }


        /// <summary>
        /// Определить запись по имени
        /// </summary>
        /// <param name="name">Имя поля</param>
        /// <returns>null - no record</returns>
        public object GetRecord(string name)
        {
            if (name == null)
            {
                return false;
            }

            object o = null;
            // A missing name gives null.
            if (!this.m_mapSysRecords.TryGetValue(name, out o))
            {
                return null;
            }

            return o;
        }

    }


    /// <summary>
    /// Объект для синхронизации с внешней БД
    /// </summary>
    public class McLibrarySyncData
    {
        /// <summary>
        /// Время, когда запись была записана в БД
        /// </summary>
        public DateTime Time;

        /// <summary>
        /// Файл, в котором запись синхронизирована
        /// </summary>
        public string PathDb;

        
        public McLibrarySyncData()
        {
            // A time of zero ticks, equal to DateTime.MinValue, means the record has not been
            // written yet.
            this.Time = new DateTime(0);
            this.PathDb = string.Empty;
        }
    }


    /// <summary>
    /// Библиотека описаний. Реализация каталога описаний
    /// Управляет группами описаний. Каждая группа может
    /// содержать любое количество описаний (узлы Property).
    /// </summary>
    public class McXPropLibrary : IDisposable
    {
        /// <summary>
        /// Формат Xml для текстовой передачи свойств между программой и буфером обмена
        /// </summary>
        protected const string m_PropertiesXMLFormat = "McXPropItems_XML_Format";

        /// <summary>
        /// Псевдо корневой узел дерева его дочерние элементы это так называемые
        /// корневые узлы групп. Уже они являются корневыми для собственно дерева 
        /// групп, но у них нет реального xml узла. 
        /// </summary>
        protected McXLibNode m_LibNodeVirtualRoot = null;

        /// <summary>
		/// Корневой узел Xml представления дерева групп
        /// </summary>
        protected XmlNode m_xRoot = null;


        /// <summary>
        /// Псевдо корневой, виртуальный узел библиотеки
        /// </summary>
        public McXLibNode VirtualRoot
        {
            get 
            {
                return this.m_LibNodeVirtualRoot;
            }
        }


        /// <summary>
        /// Документ библиотеки. Нужен для создания xml узлов новых групп и свойств
        /// </summary>
        protected XmlDocument m_xDoc = null;
        
		/// <summary>
        /// Документ библиотеки. Нужен для создания xml узлов новых групп и свойств
        /// </summary>
        public XmlDocument Doc
        {
            get
            {
                return this.m_xDoc;
            }
        }
        
		/// <summary>
        /// Корневой узел Xml представления дерева групп
        /// </summary>
        public XmlNode Root
        {
            get
            {
                return m_xRoot;
            }
        }
        
        /// <summary>
        /// Количество описаний в библиотеке
        /// </summary>
        protected int m_nPropertyCount = 0;
        public int PropertyCount
        {
            get
            {
                return this.m_nPropertyCount;
            }
        }
        
        /// <summary>
        /// Количество групп описаний в библиотеке
        /// </summary>
        protected int m_nGroupCount = 0;
        public int GroupCount
        {
            get
            {
                return this.m_nGroupCount;
            }
        }
        
        /// <summary>
        /// Количество заданных таблиц
        /// </summary>
        protected int m_nTableCount = 0;
        public int TableCount
        {
            get
            {
                return this.m_nTableCount;
            }
        }
        
        /// <summary>
        /// Здесь для ускорения поиска хранятся все узлы библиотеки.
        /// Ключ словаря - тэг узла (он же индекс узла!), значение - McXLibNode.
        /// Ключом ассоциативного массива является (по умолчанию) индекс (переменная tag), 
        /// однозначно определяющий узел библиотеки описаний данных.
        /// </summary>
        protected Dictionary<Int64, McXLibNode> m_mapLibNodes = new Dictionary<long, McXLibNode>();

        /// <summary>
        /// Здесь для ускорения поиска хранятся имена элементов библиотеки.
        /// Ключ словаря - системное имя описания svmName 
        /// значение - тэг узла BTComposite* (он же индекс узла!).
        /// </summary>
        protected Dictionary<string, Int64> m_mapSystemName2Tag = new Dictionary<string, long>();

        /// <summary>
        /// Здесь для ускорения поиска незанятых тэгов хранятся уникальные идентификаторы узлов 
        /// библиотеки. Ключ словаря - тэг узла (он же индекс узла!), значение - уникальный 
        /// строковый идентификатор sId.
        /// </summary>
        protected Dictionary<string, Int64> m_mapUniqueId2Tag = new Dictionary<string, Int64>();

        /// <summary>
        /// Счетчик свободных тэгов - счетчик в библиотеке хранится только одна переменная BTInt64, 
        /// так что тэг узла (переменная m_Tag) соответствует индексу узла ServerContents::m_pMgr[m_Tag].
        /// </summary>
        protected Int64 m_Tag = 1001L;

        /// <summary>
        /// Контейнер для хранения имен отображения групп, такое имя может встречаться более одного раза,
        /// для доступа к нему контейнер дополнен счетчиком. На каждое имя приходит счетчик, указывающий, сколько групп
        /// с таки именем содержит библиотека. Контейнер нужен для быстрого определения уникального имени при добавлении новых групп
        /// </summary>
        protected Dictionary<string, int> m_mapGroupDisplayNames = new Dictionary<string, int>();

        /// <summary>
        /// Контейнер для хранения имен отображения таблиц, такое имя может встречаться более одного раза,
        /// для доступа к нему контейнер дополнен счетчиком. На каждое имя приходит счетчик, указывающий, сколько таблиц
        /// с таки именем содержит библиотека. Контейнер нужен для быстрого определения уникального имени при добавлении новых таблиц
        /// </summary>
        protected Dictionary<string, int> m_mapTableDisplayNames = new Dictionary<string, int>();


        /// <summary>
        /// Контейнер для хранения имен отображения описаний, такое имя может встречаться более одного раза,
        /// для доступа к нему контейнер дополнен счетчиком. На каждое имя приходит счетчик, указывающий, сколько описаний
        /// с таки именем содержит библиотека. Контейнер нужен для быстрого определения уникального имени при добавлении новых описаний
        /// </summary>
        protected Dictionary<string, int> m_mapPropDisplayNames = new Dictionary<string, int>();

        /// <summary>
        /// Контейнер для хранения системных имен описаний, такое имя может встречаться более одного раза,
        /// для доступа к нему контейнер дополнен счетчиком. На каждое имя приходит счетчик, указывающий, сколько описаний
        /// с таки именем содержит библиотека. Контейнер нужен для быстрого определения уникального имени при добавлении новых описаний
        /// </summary>
        protected Dictionary<string, int> m_mapPropSystemNames = new Dictionary<string, int>();



        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="xDoc">Указатель на xml представление библиотеки</param>
        /// <param name="xRoot">Xml узел корня библиотеки</param>
        public McXPropLibrary(XmlDocument xDoc, XmlNode xRoot)
        {
            this.m_xDoc = xDoc;
            this.m_xRoot = xRoot;

            // Инициализируем псевдо корневой узел
            m_LibNodeVirtualRoot = new McXLibNode();
            if (this.m_xRoot != null)
            {
                // The virtual root points at the UserProperties element but keeps tag 0 and is
                // never added to the tag map.
                m_LibNodeVirtualRoot.xNode = this.m_xRoot.SelectSingleNode("UserProperties");
            }
        }

        /// <summary>
        /// Освобождение памяти
        /// </summary>
        public void Dispose()
        {
            if (this.m_xRoot != null)
            {
                this.m_xRoot = null;
            }
            if (this.m_xDoc != null)
            {
                this.m_xDoc = null;
            }
            if (this.m_LibNodeVirtualRoot != null)
            {
                this.m_LibNodeVirtualRoot.SubNodes.Clear();
            }

            // The node objects themselves are left untouched. Only the indexes and the root's
            // child list are emptied, so nodes handed out earlier stay usable.
            this.m_mapSystemName2Tag.Clear();
            this.m_mapLibNodes.Clear();
            this.m_mapUniqueId2Tag.Clear();
            this.m_mapGroupDisplayNames.Clear();
            this.m_mapTableDisplayNames.Clear();
            this.m_mapPropDisplayNames.Clear();
            this.m_mapPropSystemNames.Clear();
        }

		/// <summary>
		/// Получить xml список корневых узлов описаний
        /// </summary>
        /// <returns>xml список корневых узлов</returns>
        public XmlNodeList GetRootGroupList()
        {
            // Without a root, null is returned instead of an empty list.
            if (this.m_xRoot == null)
            {
                return null;
            }

            // Мы ориентируемся на узлы UserProperties и SystemProperties
            XmlNodeList xGroupNodes = null;

            // Сначала выделяем пользовательские свойства
            XmlNode xUserPropNode = this.m_xRoot.SelectSingleNode("UserProperties");
            if (xUserPropNode != null)
            {
                xGroupNodes = xUserPropNode.SelectNodes("group");
            }
            if (xGroupNodes != null)
            {
                // An empty UserProperties group list counts as absent, so the system groups are
                // used instead.
                if (xGroupNodes.Count == 0)
                {
                    xGroupNodes = null;
                }
            }
            // Если не нашли пользовательские свойства, то берем системные
            if (xGroupNodes == null)
            {
                // This fallback is used only when no user groups were found; both sets are never
                // merged.
                XmlNode xSysPropNode = this.m_xRoot.SelectSingleNode("SystemProperties");
                if (xSysPropNode != null)
                {
                    xGroupNodes = xSysPropNode.SelectNodes("group");
                }
            }
            return xGroupNodes;
        }


        /// <summary>
        /// Получить свободный тэг - Синхронизация с Сервером!
        /// </summary>
        /// <returns>Int64 Очередной тэг блока точек</returns>
        public Int64 GetFreeTag()
        {
            // The post-increment hands out the current value and then advances it, so tags run
            // 1001, 1002, and so on. The value 0 is never issued, which leaves it free for the
            // virtual root in GetLibraryNode.
            return (this.m_Tag++);
        }


        /// <summary>
        /// Получить свободное имя отображения группы
        /// </summary>
        /// <param name="optionalName">Желаемое, необязательное имя: если такое имя свободно его можно выдать</param>
        public string GetFreeGroupDisplayName(string optionalName)
        {
            // An empty optional name falls back to the resource default. A null name is not equal
            // to string.Empty, so null passes through unchanged.
            string name = optionalName != string.Empty ? optionalName : Properties.Resources.IDS_CATEGORY;
            int i = 0;
            string newName = string.Empty;
            do
            {
                // Numbering starts at 1 even when the bare name is free. The first candidate is
                // the name followed by 1, then the name followed by 2 while that is taken, and so
                // on. The loop ends because the set of taken names is finite.
                newName = name + (++i).ToString(McContext.GetCulture());
            }
            while (this.m_mapGroupDisplayNames.Keys.Contains(newName));

            return newName;
        }


        /// <summary>
        /// Получить свободное имя отображения таблицы
        /// </summary>
        /// <param name="optionalName">Желаемое, необязательное имя: если такое имя свободно его можно выдать</param>
        public string GetFreeTableDisplayName(string optionalName)
        {
            string name = optionalName != string.Empty ? optionalName : Properties.Resources.IDS_TABLE;
            int i = 0;
            string newName = string.Empty;
            do
            {
                // Same numbering rule as for groups, checked against table display names only.
                newName = name + (++i).ToString(McContext.GetCulture());
            }
            while (this.m_mapTableDisplayNames.Keys.Contains(newName));

            return newName;
        }


        /// <summary>
        /// Получить свободное имя отображения узла-описания
        /// </summary>
        /// <param name="optionalName">Желаемое, необязательное имя: если такое имя свободно его можно выдать</param>
        public string GetFreePropertyDisplayName(string optionalName)
        {
            string name = optionalName != string.Empty ? optionalName : Properties.Resources.IDS_SHORT_USER_NAME;
            int i = 0;
            string newName = string.Empty;
            do
            {
                // Same numbering rule, checked against property display names only.
                newName = name + (++i).ToString(McContext.GetCulture());
            }
            while (this.m_mapPropDisplayNames.Keys.Contains(newName));

            return newName;
        }


        /// <summary>
        /// Получить свободное системное имя описания
        /// </summary>
        /// <param name="optionalName">Желаемое, необязательное имя: если такое имя свободно его можно выдать</param>
        public string GetFreePropertySystemName(string optionalName)
        {
            string name = optionalName != string.Empty ? optionalName : Properties.Resources.IDS_SHORT_SYSTEM_NAME;
            int i = 0;
            string newName = string.Empty;
            do
            {
                // Same numbering rule, checked against property system names only.
                newName = name + (++i).ToString(McContext.GetCulture());
            }
            while (this.m_mapPropSystemNames.Keys.Contains(newName));

            return newName;
        }


		/// <summary>
        /// Добавить объект библиотеки (McXLibNode) в библиотеку
        /// </summary>
		/// <param name="libNode">McXLibNode узел - описание либо группа описаний</param>
        /// <returns>bool true - OK, false - узел не удалось вставить в библиотеку</returns>
		public bool AddLibraryNode(McXLibNode libNode)
        {
            if ((libNode == null) || (libNode.xNode == null))
            {
                return false;
            }

            // Данный узел можно вставлять в библиотеку, если:
            // 1. Его тэг уникальный
            // 2. Его системное имя tag уникально
            if (this.m_mapLibNodes.Keys.Contains(libNode.tag))
            {
                return false;
            }
            // System names must be unique across groups, tables and properties together, because
            // they share one map.
            if (this.m_mapSystemName2Tag.Keys.Contains(libNode.SystemName))
            {
                return false;
            }
            this.m_mapLibNodes.Add(libNode.tag, libNode);
            this.m_mapSystemName2Tag.Add(libNode.SystemName, libNode.tag);

            // 3. При необходимости кэшируем размещение и отображаемое имя файла в контейнере:
            string sNodeTag = libNode.xNode.Name;

            // The node kind comes from the XML element name. Elements other than group, table and
            // prop are indexed by tag and name but are not counted anywhere.
            if ("group" == sNodeTag)
            {
                // Определение узла - группа свойств
                this.m_nGroupCount++;
                int nCounter = 0;
                // The display-name maps count how many nodes share a name. Adding a second "A"
                // turns its entry from 1 into 2.
                if (this.m_mapGroupDisplayNames.TryGetValue(libNode.DisplayName, out nCounter))
                {
                    this.m_mapGroupDisplayNames[libNode.DisplayName] = ++nCounter;
                }
                else
                {
                    this.m_mapGroupDisplayNames.Add(libNode.DisplayName, 1);
                }
            }
            else if ("table" == sNodeTag)
            {
                // Определение узла - таблица
                this.m_nTableCount++;
                int nCounter = 0;
                if (this.m_mapTableDisplayNames.TryGetValue(libNode.DisplayName, out nCounter))
                {
                    this.m_mapTableDisplayNames[libNode.DisplayName] = ++nCounter;
                }
                else
                {
                    this.m_mapTableDisplayNames.Add(libNode.DisplayName, 1);
                }
            }
            else if ("prop" == sNodeTag)
            {
                // Определение узла - свойства со значением
                this.m_nPropertyCount++;
                int nCounter = 0;
                if (this.m_mapPropDisplayNames.TryGetValue(libNode.DisplayName, out nCounter))
                {
                    this.m_mapPropDisplayNames[libNode.DisplayName] = ++nCounter;
                }
                else
                {
                    this.m_mapPropDisplayNames.Add(libNode.DisplayName, 1);
                }
                // Системные имена свойств на каждый узел приходит ровно одно
                if (!this.m_mapPropSystemNames.TryGetValue(libNode.SystemName, out nCounter))
                {
                    this.m_mapPropSystemNames.Add(libNode.SystemName, 1);
                }
                else
                {
                    this.m_mapPropSystemNames[libNode.SystemName] = ++nCounter;
                }
            }

            // Для последующей синхронизации с таблицами db
            string sId = XTool.GetAttributeValue(libNode.xNode, "UniqueId");
            // Nodes without a UniqueId are not indexed here. UniqueId values must be distinct,
            // because Dictionary.Add throws on a repeated key after the other maps have already
            // been updated.
            if (sId != string.Empty)
            {
                this.m_mapUniqueId2Tag.Add(sId, libNode.tag);
            }

            return true;
        }


        /// <summary>
        /// Удалить объект библиотеки (McXLibNode) из библиотеки
        /// </summary>
        /// <param name="libNode">McXLibNode узел - описание либо группа описаний</param>
        /// <returns>bool true - OK, false - узел не удалось удалить из библиотеки</returns>
        public bool RemoveLibraryNode(McXLibNode libNode)
        {
            if (libNode == null)
            {
                return false;
            }

            // Removing an unknown node still returns true; the map removals simply find nothing.
            this.m_mapLibNodes.Remove(libNode.tag);
            this.m_mapSystemName2Tag.Remove(libNode.SystemName);

            // A table node is recognised by its XML element name. Any other node with a null
            // value is treated as a group. Only property nodes are given a
            // string value by InitPropNode.
            if ((libNode.xNode != null) && ("table" == libNode.xNode.Name))
            {
                m_nTableCount--;
                int iCounter = 0;
                if (m_mapTableDisplayNames.TryGetValue(libNode.DisplayName, out iCounter))
                {
                    if (--(iCounter) > 0)
                    {
                        m_mapTableDisplayNames[libNode.DisplayName] = iCounter;
                    }
                    else
                    {
                        m_mapTableDisplayNames.Remove(libNode.DisplayName);
                    }
                }
            }
            else if (libNode.value == null)       // "!group"
            {
                m_nGroupCount--;
                int iCounter = 0;
                if (m_mapGroupDisplayNames.TryGetValue(libNode.DisplayName, out iCounter))
                {
                    // The counter is decremented and the entry is dropped at 0. That frees the
                    // name for the GetFree… methods; for example, removing one of two "A" groups
                    // leaves a count of 1.
                    if (--(iCounter) > 0)
                    {
                        m_mapGroupDisplayNames[libNode.DisplayName] = iCounter;
                    }
                    else
                    {
                        // Количество групп с такык именем отображения стало равным 0
                        m_mapGroupDisplayNames.Remove(libNode.DisplayName);
                    }
                }
            }
            else
            {
                m_nPropertyCount--;        // "prop"
                int iCounter = 0;
                if (m_mapPropDisplayNames.TryGetValue(libNode.DisplayName, out iCounter))
                {
                    if (--(iCounter) > 0)
                    {
                        m_mapPropDisplayNames[libNode.DisplayName] = iCounter;
                    }
                    else
                    {
                        // Количество узлов с такык именем отображения стало равным 0
                        m_mapPropDisplayNames.Remove(libNode.DisplayName);
                    }
                }
                if (m_mapPropSystemNames.TryGetValue(libNode.SystemName, out iCounter))
                {
                    if (--(iCounter) > 0)
                    {
                        m_mapPropSystemNames[libNode.SystemName] = iCounter;
                    }
                    else
                    {
                        // Количество групп с такык именем в библиотеке стало равным 0
                        m_mapPropSystemNames.Remove(libNode.SystemName);
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Получить узел библиотеки по маркеру, при этом используем индекс по маркеру в контейнере!
        /// </summary>
        /// <param name="Tag">Маркер, используемый в библиотеке: значение возвращаемое методом GetFreeTag()</param>
        /// <returns>McXLibNode Узел библиотеки описаний</returns>
        public McXLibNode GetLibraryNode(Int64 Tag)
        {
            McXLibNode libNode = null;
            // The indexed nodes are checked first. Tag 0 is never stored, so it falls through to
            // the virtual root.
            if (this.m_mapLibNodes.TryGetValue(Tag, out libNode))
            {
                return libNode;
            }
            if (Tag == 0) // 0 - виртуальный корень библиотеки! 
            {
                return m_LibNodeVirtualRoot;
            }
            return null;
        }

        /// <summary>
        /// Получить тэг библиотеки по имени в библиотеке, при этом на получении узла используем индекс по маркеру в контейнере!
        /// </summary>
        /// <param name="name">Системное имя, используемоу в библиотеке</param>
        /// <returns>McXLibNode Узел библиотеки описаний</returns>
        public Int64 GetPropertyTag4SystemName(string name)
        {
            // -1 means the name is not in the library. A null name makes TryGetValue throw.
            Int64 tag = -1;
            if (this.m_mapSystemName2Tag.TryGetValue(name, out tag))
            {
                return tag;
            }
            return -1;
        }

        /// <summary>
        /// Получить тэг библиотеки по строке UniqueId, которая синхронизирована, при этом на получении 
        /// узла используем индекс по маркеру в контейнере!
        /// </summary>
        /// <param name="sId">Уникальный номер элемента библиотеки описаний</param>
        /// <returns>McXLibNode Узел библиотеки описаний</returns>
        public Int64 GetPropertyTag4UniqueId(string sId)
        {
            Int64 tag = -1;
            // -1 means the id is not indexed. Only ids present when the node was added are known
            // here.
            if (this.m_mapUniqueId2Tag.TryGetValue(sId, out tag))
            {
                return tag;
            }
            return -1;
        }


        /// <summary>
        /// Добавить уникальый идентификатор записи 
        /// </summary>
        /// <returns>int Количество изменненных записей</returns>
        public int InitializeUniqueId()
        {
            int nCounter = 0;

            // Ids are numbered from 1 in the dictionary's enumeration order and overwrite existing
            // ones. The UniqueId index map is not updated here.
            Dictionary<Int64, McXLibNode>.Enumerator enmLibNodes = this.m_mapLibNodes.GetEnumerator();
            while (enmLibNodes.MoveNext())
            {
                XTool.AddCreateAttribute(enmLibNodes.Current.Value.xNode, "UniqueId", (++nCounter).ToString(McContext.GetCulture()));
            }

            // The node count is returned, which equals the number of nodes written.
            return this.m_mapLibNodes.Count;
        }

        /// <summary>
        /// Удалить уникальый идентификатор записи
        /// </summary>
        /// <returns>int Количество изменненных записей</returns>
        public int RemoveUniqueId()
        {
            Dictionary<Int64, McXLibNode>.Enumerator enmLibNodes = this.m_mapLibNodes.GetEnumerator();
            while (enmLibNodes.MoveNext())
            {
                // Every indexed node is touched; a node without the attribute is left as it is.
                enmLibNodes.Current.Value.xNode.Attributes.RemoveNamedItem("UniqueId");
            }

            return this.m_mapLibNodes.Count;
        }

        /// <summary>
        /// Формирует строку Xml со всеми параметрами
        /// </summary>
        /// <param name="listLibNodes">список список корневых узлов группы свойств или таблицыы</param>
        /// <param name="strXml">Строка, в которой будет сформирован текст xml_а </param>
        /// <returns>Количество записанных блоков точек</returns>
        public static int LibNodes2Text(List<McXLibNode> listLibNodes, ref string strXml)
        {
            if (listLibNodes == null)
            {
                return 0;
            }
            // A null or empty list returns 0 before anything is built, and strXml keeps whatever
            // value it had.
            if (listLibNodes.Count == 0)
            {
                return 0;
            }

            string sTag = m_PropertiesXMLFormat;

            int iCounter = 0;
            StringBuilder strSysVar = new StringBuilder();
            // All nodes are wrapped in one element named by the format constant. This makes the
            // text a single well-formed document, and Text2LibNodes and ReadDragData both look for
            // that name.
            strSysVar.AppendFormat(McContext.GetCulture(), "<{0}>", sTag);
            for (int i = 0; i < listLibNodes.Count; i++)
            {
                McXLibNode node = listLibNodes[i];
                if (node != null)
                {
                    if (node.xNode != null)
                    {
                        // 1. Необходимо вставить атрибут group в группирующий узел, иначе аддекватное сопоставление
                        //    данных между узлами и группами не возможно на в приемнике
                        if (XTool.GetAttribute(node.xNode, "group") == null)
                        {
                            string sGroupName = XTool.GetAttributeValue(node.xNode.ParentNode, "name");
                            if (sGroupName == string.Empty)
                            {
                                if (node.xNode.ParentNode.ParentNode != null)
                                {
                                    sGroupName = XTool.GetAttributeValue(node.xNode.ParentNode.ParentNode, "name");
                                }
                            }
                            XTool.AddCreateAttribute(node.xNode, "group", sGroupName);
                        }

                        // Если копировали таблицу - должены были скопировать атрибуты таблицы для синхронизации
                        if (node.xNode.Name == "table")
                        {
                            string sSysName = XTool.GetAttributeValue(node.xNode, "sysName");
                            string sIndex = XTool.GetAttributeValue(node.xNode, "syncIndex");
                            // Every child row of a copied table is stamped with the table's
                            // sysName and syncIndex. This lets each row be matched to its table on
                            // the receiving side.
                            foreach(XmlNode xRow in node.xNode.ChildNodes)
                            {
                                XTool.AddCreateAttribute(xRow, "table", sSysName);
                                XTool.AddCreateAttribute(xRow, "syncIndex", sIndex);
                            }
                        }
                        // Если копировали строку таблицы - должены были скопировать атрибуты родительской таблицы для синхронизации
                        else if (node.xNode.ParentNode.Name == "table")
                        {
                            string sSysName = XTool.GetAttributeValue(node.xNode.ParentNode, "sysName");
                            XTool.AddCreateAttribute(node.xNode, "table", sSysName);

                            string sIndex = XTool.GetAttributeValue(node.xNode.ParentNode, "syncIndex");
                            XTool.AddCreateAttribute(node.xNode, "syncIndex", sIndex);
                        }

                        // 2. Добавляем текстовую запись
                        strSysVar.Append(node.xNode.OuterXml);

                        // 3. Удаляем атрибуты, иначе они останутся в исходной библиотеке
                        XmlAttribute xAttr = XTool.GetAttribute(node.xNode, "group");
                        if (xAttr != null)
                        {
                            node.xNode.Attributes.Remove(xAttr);
                        }

                        if (node.xNode.Name == "table")
                        {
                            foreach (XmlNode xRow in node.xNode.ChildNodes)
                            {
                                XmlAttribute xAttrNode = XTool.GetAttribute(xRow, "table");
                                if (xAttrNode != null)
                                {
                                    xRow.Attributes.Remove(xAttrNode);
                                }
                                XmlAttribute xAttrIndex = XTool.GetAttribute(xRow, "syncIndex");
                                if (xAttrIndex != null)
                                {
                                    xRow.Attributes.Remove(xAttrIndex);
                                }
                            }
                        }
                        else if (node.xNode.ParentNode.Name == "table")
                        {
                            XmlAttribute xAttrNode = XTool.GetAttribute(node.xNode, "table");
                            if (xAttrNode != null)
                            {
                                node.xNode.Attributes.Remove(xAttrNode);
                            }
                            XmlAttribute xAttrIndex = XTool.GetAttribute(node.xNode, "syncIndex");
                            if (xAttrIndex != null)
                            {
                                node.xNode.Attributes.Remove(xAttrIndex);
                            }
                        }
                        // Only nodes with an XML node are counted, so the result can be smaller
                        // than the list length.
                        iCounter++;
                    }
                }
            }
            // The closing tag is always written, so even when every node is skipped the result is
            // a valid empty wrapper and the return value is 0.
            strSysVar.Append(string.Format(McContext.GetCulture(), "</{0}>", sTag));

            strXml = strSysVar.ToString();

            return iCounter;
        }

        /// <summary>
        /// Выделение ссылок на узлы библиотеки из текста fmt буфера обмена
        /// </summary>
        /// <param name="sFmtText">Текст буфера обмена в формате, который является
        /// копией фрагмента библиотеки. Этот текст сформирован методом GetClipboardData</param>
        /// <returns>Указатель на корневой виртуальный узел, к которому прицеплены 
        /// узлы групп или собственно описаний</returns>
        public static McXLibNode Text2LibNodes(string sFmtText)
        {
            if (sFmtText == null)
            {
                return null;
            }

            McXLibNode vRoot = new McXLibNode();

            try
            {
                XmlDocument xDoc = new XmlDocument();
                // Malformed or non-XML text makes LoadXml throw. The catch below turns that into a
                // null result, so callers get either null or a filled root.
                xDoc.LoadXml(sFmtText);

                // Выделяем корневой узел
                XmlNode xRoot = xDoc.SelectSingleNode(m_PropertiesXMLFormat);
                McXPropLibrary library = new McXPropLibrary(xDoc, xRoot);
                // vRoot is attached under the temporary library's virtual root only while loading.
                // Dispose clears that list, but vRoot and its sub-nodes are still returned to the
                // caller.
                library.VirtualRoot.SubNodes.Add(vRoot);

                // Выделяем дочерние узлы - описания и их группы
                XTool.LoadProperyGroup(xRoot, vRoot, library);
                for(int i = 0; i < vRoot.SubNodes.Count; i++)
                {
                    McXLibNode node = vRoot.SubNodes[i];
                    // Each pasted node's tag is swapped for the tag of the node with the same
                    // system name in Main.XLibrary. A name that library does not know gives -1.
                    // Only direct children of vRoot are remapped; deeper sub-nodes keep the tags
                    // issued by the temporary library.
                    node.tag = Main.XLibrary.GetPropertyTag4SystemName(node.SystemName);
                }
                library.Dispose();
            }
            catch (System.Exception exc)
            {
                McContext.DebugOutputMessage(exc);
                return null;
            }

            return vRoot; 
        }

        /// <summary>
        /// Вытащить из сложного буфера обмена описаний строку формата McXPropItems_XML_Format
        /// </summary>
        /// <param name="e">Объект буфера обмена</param>
        /// <returns>Текстовое представление в формате XML всего буфера обмена</returns>
        public static string ReadDragData(DragEventArgs e)
        {
            if (e == null || e.Data == null)
            {
                return null;
            }
            
            // The first data format whose string contains the format name is returned. This is a
            // substring test, so any text that merely includes that name also matches.
            string[] FormatList = e.Data.GetFormats();
            for (int i = 0; i < FormatList.Length; i++)
            {
                object o = e.Data.GetData(FormatList[i]);
                // Non-string payloads are skipped.
                if (o is string)
                {
                    string s = o as string;
                    if (s.Contains(m_PropertiesXMLFormat))
                    {
                        return s;
                    }
                }
            }
            return null;
        }

    }
}
