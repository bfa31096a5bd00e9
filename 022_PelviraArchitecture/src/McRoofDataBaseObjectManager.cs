using System;
using Pelvira;
using Pelvira.DataServices;
using Pelvira.Runtime;
using System.Windows.Forms;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Обеспечивает сохранение связи спецификации с объектом Крыша
    /// </summary>
    [McImplementation(_sClassId, "McRoof Data Base Object Manager", "McRoof Data Base Object Manager")]
    public class McRoofDataBaseObjectManager : McDataBaseObjectManagerBase
    {
        /// <summary>
        /// Guid типа менеджера спецификации в строковом представлении
        /// </summary>
        private const string _sClassId = "75B260AC-C319-4418-B30B-ACA38DEE6478";

        /// <summary>
        /// Parsed once from _sClassId, so the attribute and TypeID always share the same Guid.
        /// </summary>
        private static Guid _classId = new Guid(_sClassId);

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public McRoofDataBaseObjectManager()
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
        /// <param name="parentForm">Родительское окно редактирования записи спецификации.</param>
        /// <returns></returns>
        public override hresult CreateTemplate(Element element, IWin32Window parentForm)
        {
            // This data type code marks a specification record for a roof; the slab manager uses
            // 677, so the two codes must stay distinct.
            element.DataType = 678;

            return hresult.S_OK;
        }
    }
}
