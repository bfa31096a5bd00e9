using System.Linq;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;

namespace Pelvira.Architecture.Commands
{
    /// <summary> Команда EquipmentList: перечень оборудования чертежа. </summary>
    public static class ListOfEquipmentCommand
    {
        /// <summary>
        /// The equipment of the drawing are its parametric objects: the list gives each name with
        /// the number of objects of that name, in name order, on the command line.
        /// </summary>
        public static void EquipmentList()
        {
            var equipment = McObjectManager.SelectObjects(ObjectFilter.Create().SetCurrentDocument().AddType(McParametricObject.TypeID))
                .Select(id => McObjectManager.GetObject(id) as McParametricObject)
                .Where(obj => obj != null)
                .GroupBy(obj => obj.Name)
                .OrderBy(group => group.Key);
            foreach (var group in equipment)
                McContext.ShowNotification(group.Key + "\t" + group.Count());
        }
    }
}
