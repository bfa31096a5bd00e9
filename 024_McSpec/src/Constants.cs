namespace McSpec;

using System.Collections.Generic;

/// <summary>
/// Класс содержащий константыы спецификации
/// </summary>
public static class Constants
{
    /// <summary>
    /// Ключ в параметрах штампа для информации о чертеже
    /// </summary>
    public static string SPEC_STAMP_INFO_DRAWINGNAME = "DrawingName";

    /// <summary>
    /// Ключ в параметрах штампа для информации об обозначении спецификации
    /// </summary>
    public static string SPEC_STAMP_INFO_DESIGNATION = "Designation";

    /// <summary>
    /// Ключ значения параметра объекта спецификации, содержащего указатель на вставленный объект
    /// </summary>
    public static string INSERTION_PARAMETRIC_OBJECT = "Insertion_ParametricObject";

    /// <summary>
    /// Символ-разделитель значений параметров материала
    /// </summary>
    public static string MATERIAL_DELIMITER = "|";

    /// <summary>
    /// Формат файла
    /// </summary>
    public static List<string> FormatValues = new List<string> { Resources.Strings.WithoutDrawing, "A0", "A1", "A2", "A3", "A4" };

    /// <summary>
    /// Индексы исполнения
    /// </summary>
    public static List<string> IndexPerfomanceValues = new List<string> { Resources.Strings.NoIndex, "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10" };

    /// <summary>
    /// Same text as SPEC_STAMP_INFO_DRAWINGNAME, but a compile-time constant. Editing one does not
    /// change the other.
    /// </summary>
    public const string STR_DRAWING_NAME = "DrawingName";
    /// <summary>
    /// Same text as SPEC_STAMP_INFO_DESIGNATION, with the same caveat as above.
    /// </summary>
    public const string STR_DESIGNATION = "Designation";
    public const string STR_FORMAT = "Format";
    /// <summary>
    /// Literal strings, not resources, so they stay the same whatever culture Resources.Strings
    /// uses.
    /// </summary>
    public const string STR_ASSEMBLY_DRAWING1 = "Сборочный чертеж";
    public const string STR_ASSEMBLY_DRAWING2 = "СБ";

    public const string STR_DRAG_AND_DROP_DATA = "DragDropData";
    public const char CHAR_SPEC_STANDARDSIZE_DELIMITER = '$';

    /// <summary>
    /// Single-bit flags (2, 64) that can be combined and tested with a bitwise and.
    /// </summary>
    public const int SPEC_POS_ATTR_HASOBJECTLINK = 2;       // есть объект связи
    public const int SPEC_POS_ATTR_HASLEADER = 64;          // имеет выноску

    /// <summary>
    /// Отдельное атрибут, единственное значение
    /// </summary>
    public const int SPEC_ATTR_INVISIBLE = 512;             // невидимый

    // Параметры для диалогов по команде специфиакции

    public static int SPEC_PARAMETER_SILENT_ENTRY_CREATION = 5060;
    public static int SPEC_PARAMETER_FILL_FROM_NODE = 5061;
    /// <summary>
    /// Compared with ParamEventArgs.idParam in SpecInitializer. A change of this parameter resets
    /// the panel's properties.
    /// </summary>
    public static int SPECIFICATIONDLG_PARAM_SUM_LEADERS_COUNT = 5066;

    // Параметры для запуска справки для подсистемы специфиации
    public static string HELPID_SPEC_MAN = "MCS_HELP_SPEC_MAN";

    // Параметры для запуска справки для диалогового окна создания записи
    public static string HELPID_CREATE_ENTRY_DLG = "MCS_HELP_SPEC_CREATE_ENTRY_DLG";

    // Параметры для запуска справки для диалогового окна переноса
    public static string HELPID_IMPLEMENTATION_DLG = "MCS_HELP_SPEC_IMPLEMENTATION_DLG";
}
