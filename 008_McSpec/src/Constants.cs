using System.Collections.Generic;
using McSpec.Resources;

namespace McSpec
{
	public static class Constants
	{
		/// <summary>
		/// Key names for the specification data object; the first two match
		/// SPEC_STAMP_INFO_DRAWINGNAME and SPEC_STAMP_INFO_DESIGNATION.
		/// </summary>
		public const string STR_DRAWING_NAME = "DrawingName";
		public const string STR_DESIGNATION = "Designation";
		public const string STR_FORMAT = "Format";
		/// <summary>
		/// Two spellings that mark an assembly drawing, the full name and its abbreviation.
		/// </summary>
		public const string STR_ASSEMBLY_DRAWING1 = "Сборочный чертеж";
		public const string STR_ASSEMBLY_DRAWING2 = "СБ";
		//перетаскивание данных
		public const string STR_DRAG_AND_DROP_DATA = "DragDropData";
		#region public constants
		/// <summary>
		/// Разделитель стандартов на позиции/размерности в строке.
		/// </summary>
		public const char CHAR_SPEC_STANDARDSIZE_DELIMITER = '$';
		/// <summary>
		/// Объект выноска есть
		/// </summary>
		public const int SPEC_POS_ATTR_HASOBJECTLINK = 0x0002;
		/// <summary>
		/// Присоединённая выноска есть
		/// </summary>
		public const int SPEC_POS_ATTR_HASLEADER = 0x0040;
		/// <summary>
		/// На чертеже позиции не видно и через чертеж не проходит линия-выноска
		/// </summary>
		public const int SPEC_ATTR_INVISIBLE = 0x0200;
		/// <summary>
		/// Константа объекта данных спецификации: Наименование чертежа
		/// </summary>
		public static string SPEC_STAMP_INFO_DRAWINGNAME = "DrawingName";
		/// <summary>
		/// Константа объекта данных спецификации: Обозначение чертежа
		/// </summary>
		public static string SPEC_STAMP_INFO_DESIGNATION = "Designation";
		/// <summary>
		/// Префикс в ID вставки объекта материала в документ 
		/// (определённый тип паомагического объекта: невидимое изображение в плане)
		/// </summary>
		public static string INSERTION_PARAMETRIC_OBJECT = "Insertion_ParametricObject";

		/// <summary>
		/// Разделитель при записи информации о материале
		/// </summary>
		public static string MATERIAL_DELIMITER = "|";

		/// <summary>
		/// Варианты типоразмеров чертежей
		/// </summary>
		public static List<string> FormatValues = new List<string>()
		  { Strings.WithoutDrawing,
		    "A0",
		    "A1",
		    "A2",
		    "A3",
		    "A4" };

		/// <summary>
		///Обозначение разделов спецификации 
		/// </summary>
		public static List<string> IndexPerfomanceValues = new List<string>()
		  { Strings.NoIndex,
		    "00",
		    "01",
		    "02",
		    "03",
		    "04",
		    "05",
		    "06",
		    "07",
		    "08",
		    "09",
		    "10" };
		#endregion

		#region SPEC_PARAMETER

		/// <summary>
		/// автоматическое создание записей
		/// </summary>
		public static int SPEC_PARAMETER_SILENT_ENTRY_CREATION = 5060;
		/// <summary>
		/// признак, что запись создаётся не созданием в окружении, а из узла
		/// </summary>
		public static int SPEC_PARAMETER_FILL_FROM_NODE = 5061;
		/// <summary>
		/// Параметр общего числа присоединённых выносок. Дополнительная информация об изменении параметра
		/// </summary>
		public static int SPECIFICATIONDLG_PARAM_SUM_LEADERS_COUNT = 5066;
		#endregion

		#region help constants
		/// <summary>
		/// Идентификатор раздела справки
		/// </summary>
		public static string HELPID_CREATE_ENTRY_DLG = "MCS_HELP_SPEC_CREATE_ENTRY_DLG";
		/// <summary>
		/// Идентификатор раздела справки
		/// </summary>
		public static string HELPID_IMPLEMENTATION_DLG = "MCS_HELP_SPEC_IMPLEMENTATION_DLG";
		#endregion
	}
}
