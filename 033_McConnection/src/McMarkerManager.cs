using System.Collections.Generic;
using System.Windows.Forms;

using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.CommonDialogs;

namespace McConnection
{
    /// <summary>
    /// Менеджер работы с шаблонами маркеров.
    /// </summary>
    public class McMarkerManager : McDbManager
    {
        /// <summary>
        /// Служебный список типов маркеров, которые следует загружать в библиотеку.
        /// </summary>
        protected List<int> m_listDbMarkerTypes = new List<int>();

        /// <summary>
        /// Конструктор.
        /// </summary>
        public McMarkerManager()
        {
            // These are the only element types this manager searches for and can build objects
            // from.
            m_listDbMarkerTypes.Add(647);
            m_listDbMarkerTypes.Add(648);
        }


        /// <summary>
        /// Загрузить библиотеку из базы данных.
        /// </summary>
        /// <returns>Перечень элементов библиотеки.</returns>
        public override List<McEntity> LoadFromDatabase()
        {
            if (!IsValid()) { return null; }

            // Очистить перечень шаблонов.
            m_listTemplateObjects.Clear();

            // Формируем список шаблонов во всех подпапках корневой папки.
            foreach (int DbType in m_listDbDataTypes)
            {
                ElementFilter ef = new ElementFilter();
                // Each category root is searched for marker element types, not for the category's
                // own type.
                ef.SetDataTypes(m_listDbMarkerTypes);
                string sSearch = McDynPropObject2.GetDbFolder4Template(DbType);

                // Получить папку каталога.
                Folder folder = m_Connection.GetRoot(sSearch);
                if (folder == null || !folder.IsValid()) { continue; }

                // Загрузить все объекты каталога.
                ef.IncludeSubfolders = true;
                var elements = folder.GetElements(ef);

                List<string> listFolders = new List<string>();
                foreach (Element e in elements)
                {
                    listFolders.Clear();

                    // Получить структуру папок для образца.
                    listFolders.Add(folder.Name);
                    int pnIdStop = folder.ID;
                    int nParentID = e.FolderID;
                    while (nParentID != pnIdStop)
                    {
                        Folder pFolderSub = m_Connection.GetFolder(nParentID);
                        listFolders.Insert(1, pFolderSub.Name); // Не использую индекс 0, т.к. корень у всех шаблонов и маркеров -- папка с именем шаблона главного объекта-ссылки.
                        nParentID = pFolderSub.ParentID;
                    }

                    // Загрузить элемент.
                    LoadElement(e, DbType, listFolders);
                }
            }

            // Вернуть перечень шаблонов.
            return m_listTemplateObjects;
        }

        /// <summary>
        /// Создать объект по базовому элементу.
        /// Переопределяется в производном классе, поэтому реализации см. в <see cref="McTemplateManager"/> и <see cref="McMarkerManager"/>.
        /// </summary>
        /// <param name="e">Элемент базы.</param>
        /// <returns>Созданный объект.</returns>
        public override McEntity CreateObject4Element(Element e)
        {
            if (e == null) { return null; }
            // Type 647 is loaded through an object container; if no database object comes back,
            // the method falls through and returns null.
            if (e.DataType == 647)
            {
                Pelvira.DataServices.ObjectContainerManager pObjectOM = new Pelvira.DataServices.ObjectContainerManager();
                if (!pObjectOM.Init(e)) { return null; }
                Pelvira.DatabaseServices.McDbEntity pDbObject = pObjectOM.GetObject();
                if (pDbObject != null) { return pDbObject.Entity; }
            }
            else if (e.DataType == 648)
            {
                McUMarker pAP = new McUMarker ();
                // Type 648 is loaded by id, and an element that fails to load is discarded.
                if (!pAP.LoadFromBase (e.ID)) { return null; }
                return pAP;
            }
            return null;
        }

        /// <summary>
        /// Получить графическое представление объекта.
        /// </summary>
        /// <param name="obj">Объект.</param>
        /// <returns>Графическое представление объекта.</returns>
        public override List<Pelvira.Geometry.EntityGeometry> GetGeometry(Pelvira.DatabaseServices.McEntity obj)
        {
            if (!IsValid()) { return null; }
            // Markers have no separate template graphics, so their exploded geometry is returned.
            if (obj != null) { return obj.DbEntity.Explode(); }
            return null;
        }
    }
}
