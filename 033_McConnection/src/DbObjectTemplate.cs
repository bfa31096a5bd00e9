/*
 * Holds three independent lists of template names, identifiers and connection types, and places
 * project-browser elements as engineering objects. Placement calls Main.AddEngineerObject for the
 * element's data type again and again until a call stops reporting success.
 */
using System.Collections.Generic;
using Pelvira.Runtime;
using Pelvira;
using Pelvira.DataServices;
using Pelvira.Geometry;

namespace McConnection
{
    #region Коллекция объекта, хранящая записи, которые были сформированы при помощи строки поиска в браузере проекта
    // Обслуживает "меню шаблонов " иерархического дерева каталогов браузера проекта и 
    // пакетной вставки объектов со множество параметров
    public class DbTypeTemplates
    {
        /// <summary>
        /// The three lists are separate; nothing here keeps their lengths or positions matched.
        /// </summary>
        public List<string> ListTemplateNames = new List<string>();
        public List<long> ListTemplateUIDs = new List<long>();
        public List<string> ListConnectTypes = new List<string>();
    }
    #endregion

    #region Размещение экземпляров объектов
    // размещение элементов из браузера проектов
    [Pelvira.Runtime.McImplementation("E318FD91-96FA-4E03-8C86-58621E84C6CB", "McConnection DbObjectContainer", "McConnection DbObjectContainer")]
    public class DbBrowserTemplatePlacer : McDataBaseObjectManagerBase
    {
        #region Конструктор и статические переменные

        // <summary>
        // Конструктор.
        // </summary>
        public DbBrowserTemplatePlacer()
        {
        }

        #endregion

        #region Переопределенные методы

        // Размещение элемента из браузера проекта
        public override Pelvira.hresult Place(Pelvira.DataServices.Element element)
        {
            // A null element fails at once, without calling the placement routine.
            if (element is null)
            {
                return Pelvira.hresult.e_Fail;
            }

            Pelvira.hresult häres = Pelvira.hresult.s_Ok;
            // The template id goes by reference, so AddEngineerObject may change it and each later
            // call receives the updated value.
            long nTemplateID = element.ID;
            bool bFirstCreated = false;
            // цикл создаёт по одному объекту, пока размещение завершается успешно
            while (Pelvira.hresult.s_Ok <= häres)
            {
                // The first call gets false for bFirstCreated and every later call gets true. The
                // loop stops at the first result that orders below s_Ok, and that result is what
                // Place returns.
                häres = Main.AddEngineerObject(element.DataType, ref nTemplateID, bFirstCreated);
                if (!bFirstCreated)
                {
                    bFirstCreated = true;
                }
            }
            return häres;
        }
        #endregion
    }
    #endregion
}
