using System.Collections.Generic;

using Pelvira.Geometry;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.AplicationServices;
using Pelvira.CommonDialogs;

using McUnits;
using System.Windows.Forms;

namespace McConnection
{
    /// <summary>
    /// Менеджер работы с шаблонами.
    /// </summary>
    public class McTemplateManager : McDbManager
    {
        /// <summary>
        /// Создать объект по базовому элементу.
        /// Переопределяется в производном классе, поэтому реализации см. в <see cref="McTemplateManager"/> и <see cref="McMarkerManager"/>.
        /// </summary>
        /// <param name="e">Элемент базы.</param>
        /// <returns>Созданный объект.</returns>
        public override McEntity CreateObject4Element(Element e)
        {
            // The object type is chosen from the element's own data type.
            if (e == null) { return null; }

            McDynPropObject2 ret = McDynPropObject2.CreateObject4DataType(e.DataType);
            if (ret == null) { return null; }
            // An object whose XML template fails to load is discarded, so LoadElement caches
            // nothing for it.
            if (!ret.LoadFromXmlTemplate(e)) { return null; }
            return ret;
        }

        /// <summary>
        /// Получить графику шаблона.
        /// </summary>
        /// <param name="obj">Объект (конкретный тип не определен).</param>
        /// <returns>Графика шаблона.</returns>
        public override List<EntityGeometry> GetGeometry(McEntity obj)
        {
            if (!IsValid()) { return null; }
            // Only connector and equipment objects have template graphics; other types, such as
            // traces, return null.
            if (obj is McConnectorObj2) { return (obj as McConnectorObj2).TemplateGraphics; }
            if (obj is McEquipmentObj2) { return (obj as McEquipmentObj2).TemplateGraphics; }
            return null;
        }
    }
}
