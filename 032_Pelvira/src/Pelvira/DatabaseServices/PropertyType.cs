using Pelvira;
using Pelvira.DataServices;
using Pelvira.Runtime;

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// Low bits are attributes; the 0x1000 and higher bits are categories.
    /// </summary>
    public enum PropertyType
    {
        None = 0,
        ReadOnly = 1,        // Только для чтения
        Internal = 2,        // Скрыто от пользователя
        Disabled = 4,        // Нет внешнего доступа
        InconstantInfo = 8,  // Непостоянство значении
        NeedUpdateSet = 16,  // Требует обновления набора
        NormaCS = 32,        // Строковое значение в СНиП формате
        SpecSymbols = 64,    // Строковое значение с использованием спец.символов, доступных через INetEditSpSymbolsCtl

        mcPropsSystem = 0x00001000,    // системные свойства объектов
        mcPropsObject = 0x00002000,    // системные свойства объектов
        mcPropsCustom = 0x00004000,    // все остальные системные свойства
        mcPropsField = 0x00010000,// по-видимому, все типы этого блока не используются
        mcPropsFieldData = 0x00020000,// по-видимому, все типы этого блока не используются
        mcPropsUser = 0x00040000,      // свойства, сохраняемые в пользовательском блоке (используются функциями обработки блоков карточек)
        mcPropsProject = 0x00080000,   // свойства, сохраняемые в пользовательском проекте (используются функциями обработки блоков карточек)
        mcPropsCommand = 0x00100000,   // свойства команд
        /// <summary>
        /// Includes bit 2, Internal, so command-only properties are also hidden.
        /// </summary>
        mcPropsCommandOnly = 0x00100002, // свойства только для команд
        /// <summary>
        /// Equals mcPropsUser | mcPropsObject, 0x40000 + 0x2000.
        /// </summary>
        mcPropsVisible = 0x00042000,   // свойства, доступные для отображения, используется в таблицах свойств
        /// <summary>
        /// Adds mcPropsSystem to mcPropsVisible: 0x42000 | 0x1000 = 0x43000.
        /// </summary>
        mcPropsVisible2 = 0x00043000,   // свойства, доступные для отображения, используется в таблицах свойств
    }
}
