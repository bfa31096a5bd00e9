/*
 * Keeps a property library as an XML file in a per-user data folder and copies it, as raw bytes,
 * to and from a document stored under an element in a database. InitLibraryXml first tries to copy
 * the database document onto disk. If that fails, it makes sure a default file exists and then
 * creates a database element from it. LoadLibraryXml then parses the file into an McXPropLibrary
 * tree, recursing through LoadProperyGroup. InitSystemRecordsXml reads the SysRecords section of
 * the same file into an McXRecordSet, and MakeDynProperty turns a loaded library node into a typed
 * McDynPropertyImpl2 using the value converters and measure-unit helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Runtime;

using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.Constants;
using Pelvira.Units;
using Pelvira.DynamicProperties;
using Pelvira.AppInterfaces;

namespace McConnection
{
    /// <summary> Вспомогательные функции для работы со свойствами объектов.</summary>
    /// <remarks> Версии библиотеки не должны изменяться.</remarks>
    public class XTool
    {
        /// <summary> Мажорная версия библиотеки свойств объектов. Значение не должно изменяться.</summary>
        private const int m_nxLibraryMajorVer = 1;

        /// <summary> Минорная версия библиотеки свойств объектов. Значение не должно изменяться.</summary>
        private const int m_nxLibraryMinorVer = 1;

        /// <summary> Конструктор.</summary>
        public XTool(){ }

        /// <summary>
        /// Замена строки для показа пользователю.
        /// </summary>
        /// <param name="key">Оригинальный ключ замены.</param>
        /// <returns>Локализованная строка - результат замены.</returns> 
        public static string LocalizedKey(string key)
        {
            // Each comparison is exact and case-sensitive, so "editbox" is not matched. Control
            // types, data types and the word "value" all share this one lookup.
            if ("EditBox" == key)
                return Properties.Resources.IDS_EDITBOX;
            else if ("EditBoxes" == key)
                return Properties.Resources.IDS_EDITBOXES;
            else if ("CheckBox" == key)
                return Properties.Resources.IDS_CHECKBOX;
            else if ("CheckBoxes" == key)
                return Properties.Resources.IDS_CHECKBOXES;
            else if ("ComboBox" == key)
                return Properties.Resources.IDS_COMBOBOX;
            else if ("ComboBoxes" == key)
                return Properties.Resources.IDS_COMBOBOXES;
                        else if ("value" == key)
                return Properties.Resources.IDS_VALUE;
            else if("layer" == key)
                return Properties.Resources.IDS_LAYER;
            else if ("color" == key)
                return Properties.Resources.IDS_COLOR;
            else if ("lineweight" == key)
                return Properties.Resources.IDS_LINEWEIGHT;
            else if ("linetype" == key)
                return Properties.Resources.IDS_LINETYPE;

            // Any key not listed comes back unchanged, so LocalizedKey("int") gives "int". A null
            // key matches no branch and gives null.
            return key;

        }

        #region библиотека свойств
        #region файл библиотеки свойств

        /// <summary>
        /// Получить путь к файлу библиотеки свойств.
        /// </summary>
        /// <returns>Путь к файлу библиотеки свойств, например ..\\McConnection.xml.</returns>
        /// <remarks>Место хранения файла библиотеки свойств: "GetDataPath(McContext.DataPathType.UserAppData)";</remarks>
        public static string GetDefaultLibraryPath()
        {
            // The file name is joined to the folder by plain concatenation, so the folder string
            // from GetDataPath must already end with a separator for the file to land inside that
            // folder.
            return McContext.GetDataPath(McContext.DataPathType.UserAppData) + "McConnection.xml";
        }

        /// <summary>
        /// Выборка источника данных (таблицы в БД) библиотеки свойств.
        /// </summary>
        /// <param name="connection">Текущее подключение к БД. Выходной параметр</param>
        /// <param name="elemLib">Источник данных - Таблица в БД. Выходной параметр</param>
        /// <param name="docLib">Источник данных - Таблица в БД. Выходной параметр</param>
        /// <returns>Истина - источник данных получен и может использоваться.</returns>
        public static bool DatabaseGetLibrarySource(out Connection connection, out Element elemLib, out Document docLib)
        {
            // The out parameters are set first so that every return path leaves them defined. On
            // any false result, elemLib and docLib are null while connection keeps the new object.
            elemLib = null;
            docLib = null;
            connection = new Connection();
            if(null == connection)
                return false;

            // The template folders of these three dynamic-property types are searched in this
            // order. The first folder whose parent holds a matching element and document wins, and
            // the rest are not looked at.
            int [] nSysObjectTypes = new int []
            {
                DynPropTypes.DYNPROP_CONNECTOR,
                DynPropTypes.DYNPROP_TRACE,
                DynPropTypes.DYNPROP_EQUIPMENT
            };

            int nDbFolderIndex = -1;
            foreach (int nSysObjectType in nSysObjectTypes)
            {
                string nDbFolder = McDynPropObject2.GetDbFolder4Template(nSysObjectType);
                // The parent folder is found by cutting at the last backslash. For "A\B\C" the
                // index is 3, Remove(3, 2) leaves "A\B", and that path is the root searched. A
                // folder string with no backslash is skipped.
                nDbFolderIndex = nDbFolder.LastIndexOf('\\');
                if(-1 != nDbFolderIndex)
                {                    
                    string strDbPath = nDbFolder.Remove(nDbFolderIndex, nDbFolder.Length - nDbFolderIndex);
                    // A null or invalid root only skips this type, so a later type in the array
                    // can still supply the library.
                    Folder folderRoot = connection.GetRoot(strDbPath);
                    if(null == folderRoot)
                        continue;
                    if(!folderRoot.IsValid())
                        continue;

                    var filter = new ElementFilter();
                    ICollection<Element> elements = folderRoot.GetElements(filter);
                    if(null == elements)
                        continue;
                    if(0 == elements.Count)
                        continue;
                    // The expected element name depends on the current language (see
                    // GetDatabaseLibrarySourceName). An element is therefore found only when the
                    // current language gives the same name it was created with.
                    string strLibSourceName = GetDatabaseLibrarySourceName();
                    foreach (Element elem in elements)
                    {
                        if(elem.Name != strLibSourceName)
                            continue;

                        // Only documents of type Document are requested, and the second argument
                        // is passed as 0.
                        ICollection<Document> docs = elem.GetDocuments(Document.DocType.Document, 0);
                        if(null == docs)
                            continue;
                        if(0 == docs.Count)
                            continue;

                        foreach (Document doc in docs)
                        {
                            // The document is picked by its system name "Library", which is the
                            // same name DatabaseCreateLibrarySource gives it.
                            if(doc.SysName != "Library")
                                continue;

                            // Returns on the first match, so if the element holds several
                            // "Library" documents, the first one listed is used.
                            docLib = doc;
                            elemLib = elem;
                            return true;
                        } //foreach
                    } //foreach
                }
                else
                    continue;
            } //foreach

            // Reached when none of the three folders holds an element with the expected name and a
            // "Library" document.
            return false;
        }

        /// <summary>
        /// Название источника данных (таблицы в БД) библиотеки свойств.
        /// </summary>
        /// <returns>Локализованное наименование таблицы в БД.</returns>
        public static string GetDatabaseLibrarySourceName()
        {
            // Russian uses a resource string and every other language uses the fixed English name.
            // The result serves as both the element name and the document's LocalizedName.
            LanguageID nLanguageID = McContext.LanguageID;
            if (LanguageID.Russian == nLanguageID)
                return Properties.Resources.IDS_INGENEER_NETWORKS_ATTRIBUTES;
            else
                return "Attributes of engineering networks.xml";
        }

        /// <summary>
        /// Создание источника данных (таблицы в БД) библиотеки свойств, при отсутствии.
        /// </summary>
        /// <param name="connection">Текущее подключение к БД. Выходной параметр</param>
        /// <param name="elemLib">Источник данных - Таблица в БД. Выходной параметр</param>
        /// <param name="docLib">Источник данных - Таблица в БД. Выходной параметр</param>
        /// <returns>Истина - источник данных получен и может использоваться.</returns>
        public static bool DatabaseCreateLibrarySource(out Connection connection, out Element elemLib, out Pelvira.DataServices.Document docLib)
        {
            // As in DatabaseGetLibrarySource, the out values start as null so callers see nulls on
            // a false result.
            elemLib = null;
            docLib = null;
            connection = new Connection();
            if(null == connection)
                return false;

            string strLibSourceName = GetDatabaseLibrarySourceName();

            int [] nSysObjectTypes = new int []
            {
                DynPropTypes.DYNPROP_CONNECTOR,
                DynPropTypes.DYNPROP_TRACE,
                DynPropTypes.DYNPROP_EQUIPMENT
            };

            int nDbFolderIndex = -1;
            foreach (int nSysObjectType in nSysObjectTypes)
            {
                // The parent folder is derived exactly as in DatabaseGetLibrarySource, so the new
                // element is created where the lookup will search for it.
                string nDbFolder = McDynPropObject2.GetDbFolder4Template(nSysObjectType);
                nDbFolderIndex = nDbFolder.LastIndexOf('\\');
                if(-1 != nDbFolderIndex)
                {                    
                    string strDbPath = nDbFolder.Remove(nDbFolderIndex, nDbFolder.Length - nDbFolderIndex);
                    Folder folderRoot = connection.GetRoot(strDbPath);
                    if(null == folderRoot)
                        continue;
                    if(!folderRoot.IsValid())
                        continue;

                    // The element is created in the first folder that resolves and is valid, and
                    // later folder types are not tried. The method does not look for an existing
                    // element with this name.
                    elemLib = folderRoot.CreateElement(strLibSourceName);
                    // A failed creation returns false at once, without falling back to the next
                    // template folder.
                    if(null == elemLib)
                        return false;

                    // The system name "Library" is what DatabaseGetLibrarySource matches. The
                    // document starts without binary data; DatabaseCreateLibrary fills that in.
                    docLib = elemLib.CreateDocument("Library", Document.DocType.Document);
                    if(null == docLib)
                        return false;
                    // Update persists the localized name on the document before it is handed back.
                    docLib.LocalizedName = strLibSourceName;
                    docLib.Update();

                    return true;
                }
                else
                    continue;
            }

            // Reached only when no template folder has a backslash, or none resolves to a valid
            // root.
            return false;
        }

        /// <summary>
        /// Создание документа для хранения библиотеки свойств в базе данных.
        /// </summary>
        /// <returns>Истина - документ в БД создан и может использоваться.</returns>
        public static bool DatabaseCreateLibrary(McLibrarySyncData libSyncData)
        {
            // Creates a new database element and document, copies the local file's bytes into it,
            // stores it, and records the sync information on success.
            Connection connection;
            Element elemLib;
            Document docLib;
            if (!DatabaseCreateLibrarySource(out connection, out elemLib, out docLib))
                return false;
            // docLib needs no check here, because DatabaseCreateLibrarySource returns true only
            // after docLib was created.
            if((null == connection) || (null == elemLib))
                return false;
            string sPathLibrary = GetDefaultLibraryPath();
            // If the local file is missing, the document is still saved and checked in without
            // binary data. DatabaseReadLibrary later treats such a document as empty and returns
            // false.
            if(System.IO.File.Exists(sPathLibrary))
            {
                // The whole file is read into one array sized to the file length. An empty file
                // leaves BinaryData unset.
                FileStream stream = new FileStream(sPathLibrary, FileMode.Open, FileAccess.Read);
                if(null != stream && stream.Length > 0)
                {
                    byte [] stm = new byte [stream.Length];
                    stream.Seek(0, SeekOrigin.Begin);
                    // A single Read call is used, and BinaryData is assigned only when that call
                    // returns more than zero bytes.
                    if (stream.Read(stm, 0, (int)stream.Length) > 0)
                        docLib.BinaryData = stm;
                }
                if (null != stream)
                    stream.Close();
            }
            // The document is saved before its element, and the element is saved before any
            // check-in.
            docLib.Update();
            elemLib.Update();
            // For an administrator the check-in is skipped and the element is left as it is after
            // Update.
            if(connection.GetUserRole() != Connection.UserRoleType.Administrator) //Checkin работает с привилегиями только обычного пользователя
                elemLib.CheckIn(); //Отправить на хранение
            // Sync data is written only on success. PathDb comes from string parameter 9 of
            // McParamManager and Time from the element's modification time, the same two values
            // DatabaseReadLibrary stores.
            libSyncData.PathDb = McParamManager.GetStringParam(9);
            libSyncData.Time = elemLib.ModifiedTime;
            return true;
        }

        /// <summary>
        /// Чтение документа хранения библиотеки свойств из базы данных, в файл.
        /// </summary>
        /// <returns>Истина - документ в БД создан и может использоваться.</returns>
        public static bool DatabaseReadLibrary(McLibrarySyncData libSyncData)
        {
            // Overwrites the local library file with the bytes stored in the database document.
            Connection connection;
            Element elemLib;
            Document docLib;
            if(!DatabaseGetLibrarySource(out connection, out elemLib, out docLib)) //Выбрка источника данных (таблицы в БД) библиотеки свойств.
                return false;
            Byte[] stm = docLib.BinaryData;
            // A missing or empty database document returns false without touching the local file.
            // InitLibraryXml then treats this as having no database library.
            if(null == stm || 0 == stm.Length)
                return false;
            string sPathLibrary = GetDefaultLibraryPath();
            FileStream stream = null;
            if(System.IO.File.Exists(sPathLibrary))
            {
                // The file is truncated first because the OpenOrCreate open below does not shorten
                // it. Writing 100 bytes over an old 150-byte file would otherwise leave the last
                // 50 old bytes in place.
                stream = new FileStream(sPathLibrary, FileMode.Truncate, FileAccess.ReadWrite); //очищает существующий файл до 0
                if (null != stream)
                    stream.Close();
            }
            // OpenOrCreate also covers the case where no file existed, so this is the only stream
            // that writes data.
            stream = new FileStream(sPathLibrary, FileMode.OpenOrCreate, FileAccess.Write);
            if(null == stream) //Ошибка создания/открытия файла библиотеки свойств.
                return false;
            stream.Seek(0, SeekOrigin.Begin);
            // The whole database array is written in one call, starting at offset 0.
            stream.Write(stm, 0, stm.Length);

            stream.Flush();
            stream.Close();
            // The sync data is updated only after the file has been written and closed.
            libSyncData.PathDb = McParamManager.GetStringParam(9);
            libSyncData.Time = elemLib.ModifiedTime;
            return true;
        }

        /// <summary>
        /// Запись документа хранения библиотеки свойств из файла, в базу данных.
        /// </summary>
        /// <returns>Истина - документ в БД создан и может использоваться.</returns>
        public static bool DatabaseWriteLibrary()
        {
            // Without a local file there is nothing to upload, so this returns before any database
            // access.
            if(!System.IO.File.Exists(XTool.GetDefaultLibraryPath()))
                return false;
            Connection connection;
            Element elemLib;
            Document docLib;
            // Only updates an existing element and never creates one. When the element is missing,
            // DatabaseCreateLibrary is the path that creates it.
            if(!DatabaseGetLibrarySource(out connection, out elemLib, out docLib) || (null == elemLib)) //Выбрка источника данных (таблицы в БД) библиотеки свойств.
                return false;
            // The element must be editable and the check-out must succeed. Otherwise the method
            // returns false and nothing is written.
            if(!elemLib.IsEditable()) //Документ: Изменяем
                return false;
            if(!elemLib.CheckOut()) //Документ: Взять на редактирование
                return false;
            // The file is opened again through its path and read in the same way as in
            // DatabaseCreateLibrary. An empty file leaves the old BinaryData in place.
            FileStream stream = new FileStream(XTool.GetDefaultLibraryPath(), FileMode.Open, FileAccess.Read);
            if(null != stream && stream.Length > 0)
            {
                byte [] stm = new byte [stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                if (stream.Read(stm, 0, (int)stream.Length) > 0)
                    docLib.BinaryData = stm;
            }
            if (null != stream)
                stream.Close();
            // Save order matches DatabaseCreateLibrary: document, then element, then check-in for
            // non-administrators, which pairs with the check-out above.
            docLib.Update();
            elemLib.Update();
            if(connection.GetUserRole() != Connection.UserRoleType.Administrator) //Checkin работает с привилегиями только обычного пользователя
                elemLib.CheckIn();
            return true;
        }
        #endregion файл библиотеки свойств

        /// <summary>Считать библиотеку классов из файла в ПАМЯТЬ.</summary>
        /// <returns>В случае невозможности считать данные из файла - возвращает null.</returns>
        public McXPropLibrary InitLibraryXml(McLibrarySyncData libSyncData)
        {
            // The database copy takes priority. When it is read successfully, the local file is
            // replaced by it before parsing.
            string sPath = XTool.GetDefaultLibraryPath();
            // При первом вызове библиотеки, базы данных еще нет.
                if(!DatabaseReadLibrary(libSyncData)) { // Без базы данных.
                    // This branch also runs when the database element exists but its document is
                    // empty. A default file is made only if no local file is present, so an
                    // existing local file is kept and uploaded.
                    if(!System.IO.File.Exists(sPath)) { // Нет файла библиотеки - создать пустой файл.
                        CreateDefaultLibraryXml(sPath);
                    }
                    // The result of the upload is ignored, so a database failure here still lets
                    // the library load from the local file.
                    XTool.DatabaseCreateLibrary(libSyncData); //Создание документа для хранения библиотеки свойств в базе данных.
                }

            bool bFindLibrary = false;
            
            // A second existence check covers a failed default creation above and the path where
            // the database read succeeded. If the file is still missing, another default is
            // written.
            if(!(bFindLibrary = System.IO.File.Exists(sPath)))
                bFindLibrary = CreateDefaultLibraryXml(sPath);

            // LoadLibraryXml also returns null when the file cannot be parsed, so a null result
            // does not prove the file is missing.
            if(bFindLibrary)
                return LoadLibraryXml(sPath);

            return null;
        }
        /// <summary>Считать библиотеку системных записей из файла в ПАМЯТЬ.</summary>
        /// <returns>В случае невозможности считать данные из файла - возвращает null.</returns>
        public McXRecordSet InitSystemRecordsXml()
        {
            // Reads only the local file and never consults the database. Called after
            // InitLibraryXml, it sees the file as synchronized there; called alone, it may create
            // the default file.
            string sPath = XTool.GetDefaultLibraryPath();
            bool bFindLibrary = false;
            if(!(bFindLibrary = System.IO.File.Exists(sPath)))
                bFindLibrary = CreateDefaultLibraryXml(sPath);

            if(bFindLibrary)
                return LoadSystemRecordsXml(sPath);

            return null;
        }
        /// <summary> Заполнить реестр данными в случае если XML файла не существует.</summary>
        /// <param name="sFilePath">Путь к файлу библиотеки(полное имя).</param>
        /// <returns></returns>
        protected bool CreateDefaultLibraryXml(string sFilePath)
        {
            // The whole default document is built in memory and saved only at the end. Any
            // exception is logged and gives false, and the file is not written unless Save itself
            // was reached.
            try
            {
                int itype;
                System.Xml.XmlDocument xroot = new System.Xml.XmlDocument();
                const string strInstructions = "<?xml version='1.0' encoding='utf-8' standalone='yes'?>";
                // The root element carries a version attribute built from the two constants, for
                // example version='1.1', formatted with the application culture.
                string sRootContent = string.Format(
                    McContext.GetCulture(), "<{0} version='{1}.{2}'></{3}>", 
                    "root", XTool.m_nxLibraryMajorVer, XTool.m_nxLibraryMinorVer, "root");
                // Loading the declaration plus an empty root from a string gives a document with
                // the declared encoding and a single root element to append to.
                xroot.Load(new StringReader(strInstructions + sRootContent));

                System.Xml.XmlNode xroot_node = xroot.SelectSingleNode("root");
                    #region Типы контролов
                    // Every section below is preceded by an XML comment whose text comes from a
                    // resource string.
                    xroot_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_CTRL_TYPES));

                    System.Xml.XmlNode xХХ_node;
                    // The list of control types written into CtrlTypes, one "type" element with a
                    // name attribute for each.
                    string[] sCtrlTypes = new string[] { "EditBox", "CheckBox", "ComboBox", "SystemComboBox" };
                    System.Xml.XmlNode xCtrlTypes_node = xroot.CreateElement("CtrlTypes");
                    for (itype = 0; itype < sCtrlTypes.Length; ++itype)
                    {
					    xХХ_node = xroot.CreateElement("type");
    					AddCreateAttribute(xХХ_node, "name", sCtrlTypes[itype]);
                        xCtrlTypes_node.AppendChild(xХХ_node);
                    }
                    xroot_node.AppendChild(xCtrlTypes_node);
                    #endregion Типы контролов
                
                    #region Типы данных
                    xroot_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_DATA_TYPES));
                    xХХ_node = xroot.CreateElement("DataTypes");
                    // The eight data types listed here are the dataType values AddCreateProperty
                    // and MakeDynProperty test for.
                    string[] sDataTypes = new string[] { "int", "real", "string", "bool", "layer", "color", "lineweight", "linetype" };
                    for (itype = 0; itype < sDataTypes.Length; ++itype)
                    {
                        System.Xml.XmlNode xchild = (System.Xml.XmlNode)xroot.CreateElement("type");
                        AddCreateAttribute(xchild, "name", sDataTypes[itype]);
                        xХХ_node.AppendChild(xchild);
                    }
                    xroot_node.AppendChild(xХХ_node);
                    #endregion Типы данных

                    #region Атрибуты свойств
                    xroot_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_ATTRIBUTES));
                    System.Xml.XmlNode xAttributes_node = xroot.CreateElement("Attributes");

                    xAttributes_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_COMMON_ATTRIBUTES));
                    System.Xml.XmlNode xCommonAttrs_node = xroot.CreateElement("CommonAttributes");
                    // CommonAttributes, DigitAttributes, RealAttributes and ListAttributes only
                    // name attributes. The actual attributes on each prop are written by
                    // AddCreateProperty.
                    string[] sCommonAttrs = new string[] { "sysName", "userName", "ctrlType", "dataType", "value", "depend" };
                    for (itype = 0; itype < sCommonAttrs.Length; ++itype)
                    {
                        System.Xml.XmlNode xchild = (System.Xml.XmlNode)xroot.CreateElement("attr");
                        AddCreateAttribute(xchild, "name", sCommonAttrs[itype]);
                        xCommonAttrs_node.AppendChild(xchild);
                    }
                    xAttributes_node.AppendChild(xCommonAttrs_node);

                    xAttributes_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_DIGIT_ATTRIBUTES));
                    System.Xml.XmlNode xDigitAttrs_node = xroot.CreateElement("DigitAttributes");
                    string[] sDigitAttrs = new string[] { "min", "max" };
                    for(itype = 0; itype < sDigitAttrs.Length; ++itype)
                    {
                        System.Xml.XmlNode xchild = (System.Xml.XmlNode)xroot.CreateElement("attr");
                        AddCreateAttribute(xchild, "name", sDigitAttrs[itype]);
                        xDigitAttrs_node.AppendChild(xchild);
                    }
                    xAttributes_node.AppendChild(xDigitAttrs_node);

                    xAttributes_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_REAL_ATTRIBUTES));
                    System.Xml.XmlNode xRealAttrs_node = xroot.CreateElement("RealAttributes");
                    string[] sRealAttrs = new string[] { "measureCategory", "measureUnit" };
                    for(itype = 0; itype < sRealAttrs.Length; ++itype)
                    {
                        System.Xml.XmlNode xchild = (System.Xml.XmlNode)xroot.CreateElement("attr");
                        AddCreateAttribute(xchild, "name", sRealAttrs[itype]);
                        xRealAttrs_node.AppendChild(xchild);
                    }
                    xAttributes_node.AppendChild(xRealAttrs_node);

                    xAttributes_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_LIST_ATTRIBUTES));
                    System.Xml.XmlNode xListAttrs_node = xroot.CreateElement("ListAttributes");
                    string[] sListAttrs = new string[] { "fixed", "maxCount" };
                    for(itype = 0; itype < sListAttrs.Length; ++itype)
                    {
                        System.Xml.XmlNode xchild = (System.Xml.XmlNode)xroot.CreateElement("attr");
                        AddCreateAttribute(xchild, "name", sListAttrs[itype]);
                        xListAttrs_node.AppendChild(xchild);
                    }
                    xAttributes_node.AppendChild(xListAttrs_node);

                    xroot_node.AppendChild(xAttributes_node);
                    #endregion Атрибуты свойств

                    #region Системные записи
                    xroot_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_SYSTEM_RECORDS));

                    // SysRecords holds one record, "ConnectType", with five list items.
                    // LoadSystemRecords reads such records back into an McXRecordSet.
                    System.Xml.XmlNode xSysRecordsParentNode = xroot.CreateElement("SysRecords");

                    System.Xml.XmlNode xSysRecord;
                    xSysRecord = xroot.CreateElement("record");
                    AddCreateAttribute(xSysRecord, "name", "ConnectType");
                    xSysRecordsParentNode.AppendChild(xSysRecord);
                    {
                        string[] Items = new string[] { 
                            "Электроснабжение", "Вентиляция", "Канализация", "Отопление", "Оборудование"
                        };
                        // LastChild is the record appended just above, so the ListItems element
                        // lands inside that record.
                        XTool.AddCreateSubItems(xSysRecordsParentNode.LastChild, Items);
                    }

                    xroot_node.AppendChild(xSysRecordsParentNode);
                    #endregion Системные записи

                    #region Системные свойства
                    // Each AddCreateProperty call increments this counter. Every call here passes
                    // false for bAutoIncSysName, so the count never appears in these names.
                    int iexempleCount = 1;

                    string[] sInt = new string[] { "0", "1" };
                    string[] sReal = new string[] { "0.1", "0.2" };
                    // Each entry is the localized word for "value" followed by a digit, giving two
                    // distinct string items for the combo-box lists.
                    string[] sString = new string[] { XTool.LocalizedKey("value") + "1", XTool.LocalizedKey("value") + "2" };

                    xroot_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_SYSTEM_PROPERTIES));

                    System.Xml.XmlNode xsp_node = xroot.CreateElement("SystemProperties");
                    System.Xml.XmlNode xsp_group_node1 = xroot.CreateElement("group");
                    AddCreateAttribute(xsp_group_node1, "name", XTool.LocalizedKey("EditBoxes"));
                    // Gives sysName "EditBox_int" and userName made of the localized "EditBox"
                    // followed by " :int", with empty min and max attributes.
                    AddCreateProperty(xsp_group_node1, "EditBox", "int", sInt[0], false, ref iexempleCount);
                    AddCreateProperty(xsp_group_node1, "EditBox", "real", sReal[0], false, ref iexempleCount);
                    AddCreateProperty(xsp_group_node1, "EditBox", "string", XTool.LocalizedKey("value"), false, ref iexempleCount);
                    xsp_node.AppendChild(xsp_group_node1);
                    System.Xml.XmlNode xsp_group_node2 = xroot.CreateElement("group");
                    AddCreateAttribute(xsp_group_node2, "name", XTool.LocalizedKey("CheckBoxes"));
                    AddCreateProperty(xsp_group_node2, "CheckBox", "bool", "true", false, ref iexempleCount);
                    xsp_node.AppendChild(xsp_group_node2);
                    System.Xml.XmlNode xsp_group_node3 = xroot.CreateElement("group");
                    AddCreateAttribute(xsp_group_node3, "name", XTool.LocalizedKey("ComboBoxes"));
                    //select
                    AddCreateProperty(xsp_group_node3, "ComboBox", "int", sInt[0], false, ref iexempleCount);
                    // LastChild is the prop just added. Its sysName changes from "ComboBox_int" to
                    // "ComboBox_int_fixed", so it differs from the non-fixed int combo added
                    // later, which keeps "ComboBox_int".
                    GetAttribute(xsp_group_node3.LastChild, "sysName").Value += "_fixed";
                    GetAttribute(xsp_group_node3.LastChild, "userName").Value = Properties.Resources.IDS_FIXED_LIST + " :int";
                    AddCreateSubItems(xsp_group_node3.LastChild, sInt);
                    AddCreateProperty(xsp_group_node3, "ComboBox", "real", sReal[0], false, ref iexempleCount);
                    GetAttribute(xsp_group_node3.LastChild, "sysName").Value += "_fixed";
                    GetAttribute(xsp_group_node3.LastChild, "userName").Value = Properties.Resources.IDS_FIXED_LIST + " :real";
                    AddCreateSubItems(xsp_group_node3.LastChild, sReal);
                    AddCreateProperty(xsp_group_node3, "ComboBox", "string", sString[0], false, ref iexempleCount);
                    GetAttribute(xsp_group_node3.LastChild, "sysName").Value += "_fixed";
                    GetAttribute(xsp_group_node3.LastChild, "userName").Value = Properties.Resources.IDS_FIXED_LIST + " :string";
                    AddCreateSubItems(xsp_group_node3.LastChild, sString);
                    //permanent                    
                    AddCreateProperty(xsp_group_node3, "ComboBox", "int", sInt[0], false, ref iexempleCount);
                    // AddCreateProperty already wrote fixed="true" for a ComboBox. Appending an
                    // attribute of the same name through XmlAttributeCollection.Append replaces
                    // it, so these three props end up with fixed="false".
                    AddCreateAttribute(xsp_group_node3.LastChild, "fixed", "false");
                    AddCreateSubItems(xsp_group_node3.LastChild, sInt);
                    AddCreateProperty(xsp_group_node3, "ComboBox", "real", sReal[0], false, ref iexempleCount);
                    AddCreateAttribute(xsp_group_node3.LastChild, "fixed", "false");
                    AddCreateSubItems(xsp_group_node3.LastChild, sReal);
                    AddCreateProperty(xsp_group_node3, "ComboBox", "string", sString[0], false, ref iexempleCount);
                    AddCreateAttribute(xsp_group_node3.LastChild, "fixed", "false");
                    AddCreateSubItems(xsp_group_node3.LastChild, sString);

                    // Each SystemComboBox prop gets sysName "SystemComboBox_" plus its data type
                    // and a userName taken from LocalizedKey of the data type. The layer value is
                    // empty; color, lineweight and linetype start as "ByLayer".
                    AddCreateProperty(xsp_group_node3, "SystemComboBox", "layer", "", false, ref iexempleCount);
                    AddCreateProperty(xsp_group_node3, "SystemComboBox", "color", "ByLayer", false, ref iexempleCount);
                    AddCreateProperty(xsp_group_node3, "SystemComboBox", "lineweight", "ByLayer", false, ref iexempleCount);
                    AddCreateProperty(xsp_group_node3, "SystemComboBox", "linetype", "ByLayer", false, ref iexempleCount);
                    // "SystemEditBox" gets no special case in AddCreateProperty. This gives
                    // sysName "SystemEditBox_order", userName "SystemEditBox :order", and no min
                    // or max, because "order" is neither int nor real.
                    AddCreateProperty(xsp_group_node3, "SystemEditBox", "order", "1", false, ref iexempleCount);
                    xsp_node.AppendChild(xsp_group_node3);
                    xroot_node.AppendChild(xsp_node);
                    #endregion Системные свойства

                    #region Свойства пользователя
                    xroot_node.AppendChild(xroot.CreateComment(Properties.Resources.IDS_USER_PROPERTIES));
                    // UserProperties is written empty.
                    System.Xml.XmlNode xup_node = xroot.CreateElement("UserProperties");
                    xroot_node.AppendChild(xup_node);
                    #endregion Свойства пользователя

                // Save overwrites any existing file at the path.
                xroot.Save(sFilePath);
                return true;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return false;
        }

        /// <summary>Добавить проприети в xml-node.</summary>
        /// <param name="xNode">Исходный xml-документ.</param>
        /// <param name="sCtrlType">CtrlType.</param>
        /// <param name="sValType">ValType.</param>
        /// <param name="sValue">Значение.</param>
        /// <param name="bAutoIncSysName">автоматически увеличить суффикс имени.</param>
        /// <param name="nPropCount">итератор создаваемых свойств.</param>
        /// <returns>xml-node.</returns>
        public static System.Xml.XmlNode AddCreateProperty(System.Xml.XmlNode xNode, string sCtrlType, string sValType, string sValue, bool bAutoIncSysName, ref int nPropCount)
        {
            // Requires a node that belongs to a document, because every new element and attribute
            // is created through OwnerDocument.
            if(null == xNode || null == xNode.OwnerDocument)
                return null;
            try
            {
                System.Xml.XmlNode xchild = xNode.OwnerDocument.CreateElement("prop");

                // ("EditBox", "int") gives "EditBox_int". With bAutoIncSysName true and nPropCount
                // 3, it gives "EditBox_int3".
                string sysName = sCtrlType + "_" + sValType;
                if(bAutoIncSysName)
                    sysName += nPropCount.ToString(McContext.GetCulture());
                string sUserName = XTool.LocalizedKey(sCtrlType) + " :" + sValType;
                // SystemComboBox resets sysName without any counter suffix, and uses only the
                // localized data type as its user name.
                if("SystemComboBox" == sCtrlType){
                    sysName = "SystemComboBox" + "_" + sValType;
                    sUserName = XTool.LocalizedKey(sValType);
                }

                AddCreateAttribute(xchild, "sysName", sysName);
                AddCreateAttribute(xchild, "userName", sUserName);
                AddCreateAttribute(xchild, "ctrlType", sCtrlType);
                AddCreateAttribute(xchild, "dataType", sValType);
                // The group attribute is always the user-properties resource text, whatever group
                // node the prop is placed under.
                AddCreateAttribute(xchild, "group", Properties.Resources.IDS_USER_PROPERTIES);
                // The enum name "None" is stored as text. MakeDynProperty compares the depend
                // attribute against these enum names.
                AddCreateAttribute(xchild, "depend", McDynPropertyImpl2.DependTypes.None.ToString());
                // Every ComboBox starts as a fixed list with an empty maxCount. Callers switch it
                // to non-fixed by re-appending the fixed attribute.
                if(sCtrlType == "ComboBox")
                {
                    AddCreateAttribute(xchild, "fixed", "true");
                    AddCreateAttribute(xchild, "maxCount", "");
                }
                // Only int and real get min/max, and only real gets measureCategory and
                // measureUnit. MakeDynProperty reads these attributes back for the same two types.
                if((sValType == "int")||(sValType == "real"))
                {
                    AddCreateAttribute(xchild, "min", "");
                    AddCreateAttribute(xchild, "max", "");
                }
                if(sValType == "real")
                {
                    AddCreateAttribute(xchild, "measureCategory", "");
                    AddCreateAttribute(xchild, "measureUnit", "");
                }
                AddCreateAttribute(xchild, "value", sValue);
                // The counter advances once for each prop that reaches this point, whether or not
                // it was used in the name. If an earlier step throws, it is not advanced.
                ++nPropCount;

                // Returns the appended prop, which is also the node's new LastChild. The builder
                // relies on that when it adjusts attributes right after each call.
                return xNode.AppendChild(xchild);
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return null;
        }
        /// <summary>Добавить проприети в xml-node.</summary>
        /// <param name="xNode">Исходный xml-документ.</param>
        /// <param name="items">Перечень значенй list.</param>
        /// <returns>xml-node.</returns>
        public static System.Xml.XmlNode AddCreateSubItems(System.Xml.XmlNode xNode, string[] items)
        {
            // A null node, a node without an owner document, a null array or an empty array all
            // return null and append nothing.
            if(null == xNode || null == xNode.OwnerDocument || items == null)
                return null;
            if(items.Length < 1)
                return null;
            try
            {
                // All items go into one new ListItems element. Calling this twice on the same node
                // appends a second ListItems, and LoadSystemRecords reads only the first.
                System.Xml.XmlNode xitems = xNode.OwnerDocument.CreateElement("ListItems");
                for (int i = 0; i < items.Length; i++)
                {
                    System.Xml.XmlNode xSubItem = xNode.OwnerDocument.CreateElement("item");
                    // InnerText is used, so characters such as '<' or '&' in an item are escaped
                    // by the XML DOM rather than parsed as markup.
                    xSubItem.InnerText = items[i];
                    xitems.AppendChild(xSubItem);
                }
                return (xNode.AppendChild(xitems));
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return null;
        }

        /// <summary>Добавить Attribute.</summary>
        /// <param name="xNode">Исходный xml-документ.</param>
        /// <param name="sName">Атрибут имя.</param>
        /// <param name="sValue">Атрибут значение.</param>
        /// <returns>xml-атрибут.</returns>
        public static System.Xml.XmlAttribute AddCreateAttribute(System.Xml.XmlNode xNode, string sName, string sValue)
        {
            if(null == xNode || null == xNode.OwnerDocument)
                return null;
            try
            {
                // Nodes that have no attribute collection, such as comments, make the append
                // throw. The exception is logged and the method returns null.
                System.Xml.XmlAttribute attr = xNode.OwnerDocument.CreateAttribute(sName);
                attr.Value = sValue;
                // XmlAttributeCollection.Append replaces an existing attribute of the same name,
                // which is how the builder turns fixed="true" into fixed="false".
                xNode.Attributes.Append(attr);
                return attr;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return null;
        }
        /// <summary>Получить атрибут ХХХ.</summary>
        /// <param name="xNode">Xml-узел.</param>
        /// <param name="sName">Имя атрибута.</param>
        /// <returns>Атрибут, в случае ошибки - null.</returns>
        public static System.Xml.XmlAttribute GetAttribute(System.Xml.XmlNode xNode, string sName)
        {
            if(null == xNode)
                return null;
            try
            {
                // The "as" cast gives null for a missing attribute. Exceptions, such as a node
                // without an attribute collection, are logged and also give null.
                return xNode.Attributes.GetNamedItem(sName) as System.Xml.XmlAttribute;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return null;
        }
        /// <summary>Получить значение атрибута Value.</summary>
        /// <param name="xNode">Xml-узел.</param>
        /// <param name="sAttrName">Имя атрибута.</param>
        /// <returns>Значение атрибута, в случае ошибки - EmptyString.</returns>
        public static string GetAttributeValue(System.Xml.XmlNode xNode, string sAttrName)
        {
            // A missing node or attribute gives an empty string, so callers cannot tell a missing
            // attribute from an empty one. MakeDynProperty treats both as "not set". Unlike
            // GetAttribute, exceptions are not caught here.
            string sValue = string.Empty;
            if(null != xNode)
            {
                System.Xml.XmlAttribute xa = (System.Xml.XmlAttribute)xNode.Attributes.GetNamedItem(sAttrName);
                if(null != xa)
                    sValue = xa.Value;
            }
            return sValue;
        }

        /// <summary> Заполнить реестр данными из XML.</summary>
        /// <param name="sFilePath">Путь к файлу библиотеки(полное имя).</param>
        /// <returns></returns>
        protected McXPropLibrary LoadLibraryXml(string sFilePath)
        {
            try
            {
                System.Xml.XmlDocument xroot = new System.Xml.XmlDocument();
                // Any load or parse error is caught below, logged, and turned into a null result.
                xroot.Load(sFilePath);

                System.Xml.XmlNode xroot_node = xroot.SelectSingleNode("root");
                // The library keeps the loaded document and its root node; GetRootGroupList is
                // then taken from it.
                McXPropLibrary library = new McXPropLibrary(xroot, xroot_node);
                
                System.Xml.XmlNodeList xlg = library.GetRootGroupList();
                foreach (System.Xml.XmlNode xg in xlg)
                {
                    // Each top-level group gets a fresh node under VirtualRoot before recursion.
                    // LoadProperyGroup initializes it as a group when its tag is 0.
                    McXLibNode g = new McXLibNode();
                    library.VirtualRoot.SubNodes.Add(g);
                    LoadProperyGroup(xg, g, library);
                }

                return library;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return null;
        }

        /// <summary> Заполнить реестр данными из XML.</summary>
        /// <param name="library"></param>
        /// <returns></returns>
        public static bool ReloadLibraryXml(McXPropLibrary library)
        {
            // Works on the document already held by the library instead of reading the file again.
            // New nodes are appended to VirtualRoot.SubNodes, and this method does not clear the
            // existing ones first.
            if(null == library || null == library.Doc || null == library.Root || null == library.VirtualRoot)
                return false;
            try
            {
                System.Xml.XmlNodeList xlg = library.GetRootGroupList();
                foreach (System.Xml.XmlNode xg in xlg)
                {
                    McXLibNode g = new McXLibNode();
                    library.VirtualRoot.SubNodes.Add(g);
                    LoadProperyGroup(xg, g, library);
                }

                return true;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return false;
        }

        /// <summary>Считать библиотеку системных записей из файла в ПАМЯТЬ.</summary>
        /// <param name="sFilePath">Путь к файлу библиотеки(полное имя).</param>
        /// <returns>В случае невозможности считать данные из файла - возвращает null.</returns>
        protected McXRecordSet LoadSystemRecordsXml(string sFilePath)
        {
            // Without a SysRecords element the result is an empty set, not null. Only a load or
            // parse exception gives null.
            McXRecordSet xRecords = new McXRecordSet();
            try
            {
                System.Xml.XmlDocument xroot = new System.Xml.XmlDocument();
                xroot.Load(sFilePath);
                System.Xml.XmlNode xroot_node = xroot.SelectSingleNode("root");
                System.Xml.XmlNode xSysRecordParentNode = xroot_node.SelectSingleNode("SysRecords");
                if(null != xSysRecordParentNode)
                    LoadSystemRecords(xSysRecordParentNode.SelectNodes("record"), xRecords);
                return xRecords;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            return null;
        }

        /// <summary> Заполнить реестр данными из XML.</summary>
        /// <param name="xListRecords"></param>
        /// <param name="xRecords"></param>
        /// <returns></returns>
        public static int LoadSystemRecords(System.Xml.XmlNodeList xListRecords, McXRecordSet xRecords)
        {
            // The return value is xRecords.Count after adding, so it includes any records the set
            // already held.
            if(null == xListRecords)
                return 0;
            foreach (System.Xml.XmlNode xNode in xListRecords)
            {
                string name = GetAttributeValue(xNode, "name");
                //Getting values
                object values = null;

                // Records without a ListItems child are skipped. Only the first ListItems under a
                // record is read.
                System.Xml.XmlNode xitems = xNode.SelectSingleNode("ListItems");
                if(null != xitems)
                {
                    // An empty ListItems still gives an empty list, so the record is added with no
                    // values.
                    System.Xml.XmlNodeList xfiexdedValue = xitems.SelectNodes("item");
                    if(null != xfiexdedValue)
                    {
                        List<string> valuess = new List<string>();
                        for (int i = 0; i < xfiexdedValue.Count; i++)
                        {
                            System.Xml.XmlNode xvn = xfiexdedValue[i];
                            valuess.Add(xvn.InnerText);
                        }
                        values = valuess;
                    }
                }
                // Adding record to the record set     
                if (values != null) xRecords.AddRecord(name, values);

            }
            return xRecords.Count;
        }

        /// <summary> Заполнить реестр данными из XML.</summary>
        /// <param name="xGroupNode"></param>
        /// <param name="propGroupNode"></param>
        /// <param name="library"></param>
        /// <returns></returns>
        public static int LoadProperyGroup(System.Xml.XmlNode xGroupNode, McXLibNode propGroupNode, McXPropLibrary library)
        {
            if(null == xGroupNode || null == propGroupNode || null == library)
                return 0;
            // A tag of 0 marks a node that is not initialized yet, such as the top-level nodes
            // made in LoadLibraryXml. Nested nodes are initialized before recursion, so this step
            // skips them.
            if(propGroupNode.tag == 0)
                propGroupNode.InitGroupNode(xGroupNode, library);
            library.AddLibraryNode(propGroupNode);

            //rus- создаю группы, таблицы и свойства по имени узла.
            foreach (System.Xml.XmlNode xnode in xGroupNode.ChildNodes)
            {
                // Child element names are matched exactly. Comments, ListItems and any other
                // children are ignored at this level.
                if(xnode.Name == "group")
                {
                    McXLibNode g = new McXLibNode();
                    g.InitGroupNode(xnode, library);
                    library.AddLibraryNode(g);
                    propGroupNode.SubNodes.Add(g);
                    LoadProperyGroup(xnode, g, library);
                }
                else if(xnode.Name == "table")
                {
                    // Tables recurse like groups, so props inside a table are loaded as its
                    // subnodes.
                    McXLibNode t = new McXLibNode();
                    t.InitTableNode(xnode, library);
                    library.AddLibraryNode(t);
                    propGroupNode.SubNodes.Add(t);
                    LoadProperyGroup(xnode, t, library);
                }
                else if(xnode.Name == "prop")
                {
                    // Props are leaves: no recursion happens, so their ListItems are not walked by
                    // this method.
                    McXLibNode p = new McXLibNode();
                    p.InitPropNode(xnode, library);
                    propGroupNode.SubNodes.Add(p);
                    library.AddLibraryNode(p);
                }
            }

            // Counts only direct subnodes of this node, including any it held before the call.
            return propGroupNode.SubNodes.Count;
        }
        /// <summary> Преобразование свойств Mult@prop в совместимый формат библиотеки DynProp.</summary>
        /// <param name="libNode">Описание свойства.</param>
        /// <param name="owner">Объект, чьи свойства необходимо модифицировать.</param>
        /// <returns>Обновленное свойство. В случае невозможности преобразования, возвращает null.</returns>
        public static McDynPropertyImpl2 MakeDynProperty(McXLibNode libNode, McDynPropObject2 owner)
        {
            // Both the library node and its XML node are required, since every attribute below is
            // read from libNode.xNode.
            if(null == libNode || null == owner || null == libNode.xNode)
                return null;

            //таблицы не уже обрабатываем как свойства, а как таблицы с представлением.
            if (libNode.xNode.Name == "table")
                return null;

            // The property starts from the node's raw value, with read-only off and depend None.
            // The steps below refine the value and metadata by dataType and ctrlType.
            McDynPropertyImpl2 prop = new McDynPropertyImpl2(owner, libNode.GroupName, libNode.SystemName, libNode.DisplayName, libNode.value);
            prop.SetReadOnly(false);
            prop.Depend = McDynPropertyImpl2.DependTypes.None;
            try
            {
                // The depend attribute is compared against enum names as text. Empty or unknown
                // text, or "None", leaves None.
                string depend = GetAttributeValue(libNode.xNode, "depend");
                if(depend == McDynPropertyImpl2.DependTypes.Internal.ToString())
                    prop.Depend = McDynPropertyImpl2.DependTypes.Internal;
                else if (depend == McDynPropertyImpl2.DependTypes.Single.ToString())
                    prop.Depend = McDynPropertyImpl2.DependTypes.Double;
                else if (depend == McDynPropertyImpl2.DependTypes.Double.ToString())
                    prop.Depend = McDynPropertyImpl2.DependTypes.Double;
            }
            catch(Exception ex) { McContext.DebugOutputMessage(ex); }

            // The value is converted by dataType; a failed parse is logged and replaced by 0, 0.0
            // or false. For example, "abc" for an int gives 0. The "string", "layer" and
            // "linetype" types keep the text as it is.
            string sdataType = GetAttributeValue(libNode.xNode, "dataType");
            if("int" == sdataType)
            {
                try { prop.Value = int.Parse(Pelvira.Util.ObjectToString(prop.Value)); }
                catch(Exception ex) { McContext.DebugOutputMessage(ex); prop.Value = 0; }
            }
            else if("real" == sdataType)
            {
                try { prop.Value = Pelvira.Util.ToDoubleEx(Pelvira.Util.ObjectToString(prop.Value)); }
                catch(Exception ex) { McContext.DebugOutputMessage(ex); prop.Value = 0.0; }
            }
            else if("bool" == sdataType)
            {
                try { prop.Value = bool.Parse(Pelvira.Util.ObjectToString(prop.Value)); }
                catch(Exception ex) { McContext.DebugOutputMessage(ex); prop.Value = false; }
            }
            else if("color" == sdataType)
                prop.Value = MakeColorValue(Pelvira.Util.ObjectToString(prop.Value));
            else if("lineweight" == sdataType)
                prop.Value = MakeLineweightValue(Pelvira.Util.ObjectToString(prop.Value));

            //ComboBox
            if(GetAttributeValue(libNode.xNode, "ctrlType") == "ComboBox")
            {
                // Without list items, SubValuesList is left as the property already had it, but
                // the fixed, maxCount and table settings below still apply.
                if(null != libNode.listSubItems)
                {
                    prop.SubValuesList = new List<object>();
                    for (int i = 0; i < libNode.listSubItems.Count; i++)
                    {
                        try
                        {
                            // Each item is converted by dataType, and items that fail to parse are
                            // logged and dropped. The int items "1", "x", "3" give the list [1,
                            // 3].
                            string value = libNode.listSubItems[i].ToString(McContext.GetCulture());
                            if("int" == sdataType)
                                prop.SubValuesList.Add(int.Parse(value));
                            else if("real" == sdataType)
                                prop.SubValuesList.Add(Pelvira.Util.ToDoubleEx(value));
                            else
                                prop.SubValuesList.Add(value);
                        }
                        catch(Exception ex) { McContext.DebugOutputMessage(ex); }
                    }
                }

                string value_fixed = GetAttributeValue(libNode.xNode, "fixed");
                // A missing or empty fixed attribute counts as fixed, as does "true" in any letter
                // case. Only other text, such as "false", makes the list editable.
                prop.IsFixedList = ("true" == value_fixed.ToLower()) || (string.Empty == value_fixed);
                string str_maxCount = GetAttributeValue(libNode.xNode, "maxCount");
                // An empty maxCount sets nothing, and an unparsable one is logged and leaves
                // SubValuesMaxCount unchanged.
                if(str_maxCount != string.Empty)
                {
                    try { prop.SubValuesMaxCount = int.Parse(str_maxCount); }
                    catch(Exception ex) { McContext.DebugOutputMessage(ex); }
                }

                //Синхронизация свойства: tableName, syncIndex
                bool isBind = false; //synchronize_By_Index_From_Table
                // Table binding needs both a non-empty "table" attribute and a syncIndex that
                // parses as an int. table="T" with syncIndex="2" binds; syncIndex="a" or a missing
                // one leaves the property unbound.
                string TableName = GetAttributeValue(libNode.xNode, "table");
                if(TableName != string.Empty)
                    isBind = true;
                bool IsSyncIndexParsed = false;
                int iSyncIndex = -1; //synchronize_By_Index_From_Table
                string IDXStr = GetAttributeValue(libNode.xNode, "syncIndex");
                if(IDXStr != string.Empty)
                    IsSyncIndexParsed = int.TryParse(GetAttributeValue(libNode.xNode, "syncIndex"), out iSyncIndex);
                if(isBind && IsSyncIndexParsed)
                {
                    prop.TableName = TableName;
                    prop.TableSyncIndex = iSyncIndex;
                }
            }
            //Установить диапазон значений.
            if (sdataType == "int")
            {
                // Limits are set only for int and real. An empty attribute means no limit is set,
                // and an unparsable one is logged and ignored.
                string str_min = GetAttributeValue(libNode.xNode, "min");
                if (str_min != string.Empty)
                {
                    try { prop.MinValue = int.Parse(str_min); }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }

                string str_max = GetAttributeValue(libNode.xNode, "max");
                if (str_max != string.Empty)
                {
                    try { prop.MaxValue = int.Parse(str_max); }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }
            }

            if (sdataType == "real")
            {
                string str_min = GetAttributeValue(libNode.xNode, "min");
                if (str_min != string.Empty)
                {
                    try { prop.MinValue = Pelvira.Util.ToDoubleEx(str_min); }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }

                string str_max = GetAttributeValue(libNode.xNode, "max");
                if (str_max != string.Empty)
                {
                    try { prop.MaxValue = Pelvira.Util.ToDoubleEx(str_max); }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }
                #region Единица измерения
                // The category text goes through GetMeasureCategoryFromString, so unknown text
                // gives Undefined rather than an error.
                string sUnitCategory = GetAttributeValue(libNode.xNode, "measureCategory");
                if (sUnitCategory != string.Empty)
                {
                    try
                    {
                        MeasureCategory category = XTool.GetMeasureCategoryFromString(sUnitCategory);
                        prop.SetUnitCategory(category);
                    }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }

                // The unit is looked up among the units of prop.UnitCategory, so its meaning
                // depends on the category set just above. A name not in that list leaves the unit
                // unchanged.
                string sUnitName = GetAttributeValue(libNode.xNode, "measureUnit");
                if (sUnitName != string.Empty)
                {
                    try
                    {
                        foreach (Name name in XTool.GetMeasureCategoryUnitsList(prop.UnitCategory))
                        {
                            if (sUnitName == name.ToString())
                            {
                                prop.SetUnitName(name);
                                break;
                            }
                        }
                    }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }
                #endregion Единица измерения
            }

            // CreateFinalize runs only after the value, lists, limits and units have all been set.
            prop.CreateFinalize();
            return prop;
        }

        //MC типы контролов в XML библиотеке свойств. ("EditBox", "CheckBox", "ComboBox", "SystemComboBox")

        /// <summary> Стандартный конструктор объекта PelviRa - Color.
        /// <para>Ошибки разбора аргумента выводятся в отладочный журнал, возвращается исходная строка.</para></summary>
        /// <param name="sValue">Неразобранное значение для создания MC типа.</param>
        /// <returns></returns>
        public static object MakeColorValue(string sValue)
        {
            // Text that is not recognized is returned as the same string, so the result may be a
            // platform color, a System.Drawing.Color or a string.
            object objRezult = sValue;
            if("ByLayer" == sValue)
                objRezult = Colors.ByLayer;
            else if("ByBlock" == sValue)
                objRezult = Colors.ByBlock;
            else if("ByObject" == sValue)
                objRezult = Colors.ByObject;
            else if(sValue.StartsWith("RGB"))
            {
                int nR = 0, nG = 0, nB = 0;
                try
                {
                    // Remove(0, 4) drops "RGB" and the next character. "RGB(10,20,30)" becomes
                    // "10,20,30)", which splits into "10", "20", "30" and "", giving 10, 20 and
                    // 30.
                    sValue = sValue.Remove(0, 4);
                    string[] flags = sValue.Split(new char[] { ',', ')' });
                    for(int a = 0; a < flags.Length; ++a)
                    {
                        switch(a)
                        {
                        case 0:
                            // TryParse leaves 0 on failure, so "RGB(10,x,30)" gives (10, 0, 30).
                            // Fields past the third are ignored.
                            int.TryParse(flags[a], out nR);
                            break;
                        case 1:
                            int.TryParse(flags[a], out nG);
                            break;
                        case 2:
                            int.TryParse(flags[a], out nB);
                            break;
                        default:
                            break;
                        }
                    }
                    // FromArgb throws for a channel outside 0 to 255, as does the Remove above for
                    // text shorter than four characters. The exception is logged and the untouched
                    // original string is returned.
                    objRezult = System.Drawing.Color.FromArgb(nR, nG, nB);
                }
                catch(Exception ex) { McContext.DebugOutputMessage(ex); }
            }
            return objRezult;
        }
        /// <summary> Стандартный конструктор объекта PelviRa - Lineweight.
        /// <para>Ошибки разбора аргумента выводятся в отладочный журнал, возвращается исходная строка.</para></summary>
        /// <param name="sValue">Неразобранное значение для создания MC типа.</param>
        /// <returns></returns>
        public static object MakeLineweightValue(string sValue)
        {
            // The three By names map to platform line weights, and anything else is parsed as an
            // int. "25" gives 25, and "abc" is logged and returned as the string "abc".
            object objRezult = sValue;
                     if("ByLayer"  == sValue)
                         objRezult = LineWeights.ByLayer;
                else if("ByBlock"  == sValue)
                    objRezult = LineWeights.ByBlock;
                else if("ByObject" == sValue)
                    objRezult = LineWeights.ByObject;
                else
                {
                    try
                    {
                        objRezult = int.Parse(sValue);
                    }
                    catch(Exception ex) { McContext.DebugOutputMessage(ex); }
                }
            return objRezult;
        }


        //rus- Добавляем функционал выбора единиц измерения для полей вещественного типа.
        /// <summary>
        /// Получение списка категорий единиц измерения.
        /// </summary>
        /// <returns>МАССИВ категорий единиц измерения</returns> 
        public static MeasureCategory [] GetSupportedMeasureCategories()
        { 
            // Only these four categories are matched by GetMeasureCategoryFromString. Any other
            // text falls back to Undefined.
            return new MeasureCategory[]{ 
                            MeasureCategory.Undefined,
                            MeasureCategory.NofM,
                            MeasureCategory.Linear,
                            MeasureCategory.Currency
                       };
        }
        /// <summary>
        /// Получение категории единиц измерения по строковому её представлению.
        /// </summary>
        /// <param name="sCategory">Наименование категории</param>
        /// <returns>Категория единиц измерения или -1 (None название в xml)</returns> 
        public static MeasureCategory GetMeasureCategoryFromString(string sCategory)
        {
            MeasureCategory [] categories = GetSupportedMeasureCategories();
            foreach (MeasureCategory category in categories)
            {
                // Matching is exact and case-sensitive against the enum names of the supported
                // categories only. Any other text gives MeasureCategory.Undefined.
                if (category.ToString() == sCategory)
                    return category;
            }

            return MeasureCategory.Undefined;
        }
        /// <summary>
        /// Возвращает список единиц измерения в категории
        /// </summary>
        /// <param name="category">Категория единиц измерения  Length, Currency, None...</param>
        /// <returns>Список единиц измерения</returns>
        public static List<Name> GetMeasureCategoryUnitsList(MeasureCategory category)
        {
            // Undefined gives a single Undefined entry. NofM and Linear share metric units in
            // Russian and feet/inches otherwise, and Currency always gives ruble and copeck. Any
            // other category gives an empty list, so no unit name can match in MakeDynProperty.
            List<Name> ret = new List<Name>();
            switch (category)
            {
                case MeasureCategory.Undefined:
                    ret.Add(Name.Undefined);
                    break;
                case MeasureCategory.NofM:
                case MeasureCategory.Linear:
                    if (McContext.LanguageID == LanguageID.Russian)
                    {
                        ret.Add(Name.Meters);
                        ret.Add(Name.RussianCentimeter);
                        ret.Add(Name.Millimeters);
                        ret.Add(Name.RussianKilometer);
                        ret.Add(Name.RussianMicrometer);
                    }
                    else
                    {
                        ret.Add(Name.Feet);
                        ret.Add(Name.Inches);
                    }
                    break;
                case MeasureCategory.Currency:
                    ret.Add(Name.RussianRuble);
                    ret.Add(Name.RussianCopeck);
                    break;
            }

            return ret;
        }
        #endregion библиотека свойств
    }
}
