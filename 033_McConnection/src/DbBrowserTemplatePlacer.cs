/*
 * Places a database element by passing its data type and ID to Main.AddEngineerObject repeatedly,
 * first unnamed, then named.
 */
using Pelvira.DataServices;
using Pelvira.ObjectInterfaces;
using Pelvira.Runtime;
using Pelvira;

namespace McConnection
{
    [McImplementation("E318FD91-96FA-4E03-8C86-58621E84C6CB", "McConnection DbObjectContainer", "McConnection DbObjectContainer")]
    public class DbBrowserTemplatePlacer : McDataBaseObjectManagerBase
    {
        public DbBrowserTemplatePlacer() : base()
        {
        }
        #region IMcDataBaseObjectManager
        /// <summary>
        /// Размещение элеиентов
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override hresult Place(Element element)
        {
            // A null element fails without any call.
            if (element == null) return hresult.e_Fail;
            hresult hr = ErrorStatus.OK;
            long ID = element.ID;
            bool Named = false;
            // Runs until a call fails, so the result is always that first failing status; ref ID
            // carries each call's update into the next.
            while (hr.IsSuccess())
            {
                hr = Main.AddEngineerObject(element.DataType, ref ID, Named);
                if (!Named)
                    Named = true;
            }
            return hr;
        }
        #endregion
    }
}
