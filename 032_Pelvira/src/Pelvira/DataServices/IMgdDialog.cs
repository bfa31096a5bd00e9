/*
 * Extends the base dialog with object binding, named parameters, a shown form, undo support,
 * entity creation and bulk value exchange.
 */
using Pelvira.DatabaseServices;
using System.Collections.Generic;

namespace Pelvira.DataServices
{
    public interface IMgdDialog : IMgdBaseDialog
    {
        bool SetObjects(List<McObjectId> objects);
        bool SetParameter(string name, object val);
        object GetParameter(string name);

        bool ShowForm(System.Windows.Forms.IWin32Window parent);

        void SetUndoPoint(McUndoPoint UndoService);

        /// <param name="objs">список параметров конструктора, который определен в описании класса</param>
        IMgdDialog createEntity (string typeEntity, List<object> objs);

        void Clear();

        /// <summary>
        /// SetValues and GetValues move dialog state as lists of ExValue; SetValues reports success
        /// as a bool.
        /// </summary>
        bool SetValues(List<ExValue> vls);
        List<ExValue> GetValues();
    }
}
