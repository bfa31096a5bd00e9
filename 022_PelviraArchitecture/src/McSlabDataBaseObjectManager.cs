using System;
using Pelvira;
using Pelvira.DataServices;
using Pelvira.Runtime;
using System.Windows.Forms;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Обеспечивает сохранение связи спецификации с объектом Перекрытие
    /// </summary>
    [McImplementation(_sClassId, "McSlab Object Manager", "McSlab Object Manager")]
    public class McSlabDataBaseObjectManager : McDataBaseObjectManagerBase
    {
        /// <summary>
        /// Guid типа менеджера спецификации в строковом представлении
        /// </summary>
        private const string _sClassId = "5732F242-0BA0-4a3b-9AB3-9195549655B4";
        
        /// <summary>
        /// Parsed once from _sClassId, so the attribute and TypeID always share the same Guid.
        /// </summary>
        private static Guid _classId = new Guid(_sClassId);

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public McSlabDataBaseObjectManager()
        {
        }


        /// <summary>
        /// Получить уникальный идентификатор типа объекта
        /// </summary>
        new public static Guid TypeID
        {
            get { return _classId; }
        }

        /// <summary>
        /// Создает шаблон записи спецификации.
        /// </summary>
        /// <param name="element">Созданный шаблон</param>
        /// <param name="parentForm">Родительское окно </param>
        /// <returns></returns>
        public override hresult CreateTemplate(Element element, IWin32Window parentForm)
        {
            // This data type code marks a specification record for a floor slab; the roof manager
            // uses 678.
            element.DataType = 677;

            return hresult.S_OK;
        }
    }
}
