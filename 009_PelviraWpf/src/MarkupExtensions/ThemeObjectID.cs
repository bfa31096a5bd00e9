using System.Windows.Markup;

namespace Pelvira.Wpf.MarkupExtensions {
    /// <summary>
    /// Order matters: nObjects equals the count of ids before it, so it can size a table indexed by
    /// id.
    /// </summary>
    public enum ThemeObjectID {
        /// <summary>
        /// Undefined is 0, the default value, so an unset id never selects a real colour or brush.
        /// </summary>
        Undefined,

        // Color Ids
        ControlActiveTextColor,   // Цвет активного текста диалога
        ControlBackgroundColor,   // Цвет фона диалога
        ControlInactiveTextColor, // Цвет неактивного текста диалога
        ControlTextColor,             // Цвет текста диалога
        ControlContrastTextColor,     // Цвет контрастного текста диалога
        EditActiveBackgroundColor,    // Цвет фона активного элемента управления
        EditActiveTextColor,          // Цвет текста активного элемента управления
        EditInactiveBackgroundColor,  // Цвет фона неактивного элемента управления
        EditInactiveTextColor,        // Цвет текста неактивного элемента управления
        SelectedItemBackgroundColor,  // Цвет фона выделенного элемента управления
        SelectedItemTextColor,        // Цвет текста выделенного элемента управления
        ActiveCellFrameColor,         // Цвет рамки активной ячейки
        MenuColor,                    // Цвет фона меню
        MenuTextColor,                // Цвет текста меню
        MenuInactiveTextColor,        // Цвет неактивного текста меню
        MenuHighlightColor,           // Цвет фона пункта меню
        MenuHighlightTextColor,       // Цвет текста пункта меню
        MenuBorderColor,              // Цвет границы меню

        // Brush Ids
        ControlActiveTextBrush,   // Текст активного элемента управления (неактивный - ControlText)
        ControlBackgroundBrush,   // Кисть фона диалогов
        ControlInactiveTextBrush, // Текст неактивного элемента управления
        ControlTextBrush,             // Текст элемента управления
        ControlContrastTextBrush,     // Контрастный текст элемента управления
        EditActiveBackgroundBrush,    // Фон активного элемента управления
        EditActiveTextBrush,          // Текст активного элемента управления
        EditInactiveBackgroundBrush,  // Фон неактивного элемента управления
        EditInactiveTextBrush,        // Текст неактивного элемента управления
        SelectedItemBackgroundBrush,  // Фон выделенного элемента управления
        SelectedItemTextBrush,        // Текст выделенного элемента управления
        ActiveCellFrameBrush,         // Рамка активной ячейки
        MenuBrush,                    // Фон меню
        MenuTextBrush,                // Текст меню
        MenuInactiveTextBrush,        // Неактивный текст меню
        MenuHighlightBrush,           // Фон пункта меню
        MenuHighlightTextBrush,       // Текст пункта меню
        MenuBorderBrush,               // Граница меню

        /// <summary>
        /// Keep nObjects last; any id added after it falls outside the count.
        /// </summary>
        nObjects
    }
}
