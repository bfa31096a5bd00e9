using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using Teigha.Colors;
using HostMgd.My;
using System.Collections;
using System.Globalization;
namespace HostMgd
{
	/// <summary>
	/// Shared state for the multiline-style forms. The class is a VB module, so every member is
	/// static and values survive between dialog openings in one session.
	/// </summary>
	[StandardModule]
	sealed internal class StyleMLineCom
	{
    /// Интерфейс для создания МЛ-стилей --------------------------------------------------------------------------
		//Основные данные МЛ-стиля
		//имя запуска программы по создаию МЛ-стилей
		public static string mainName = HostMgd.My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineCom_mainName;
		public static string spDS;
		/// <summary>
		/// Names offered as templates in the create dialog. An empty list leaves the combo box
		/// empty, and a single entry locks it.
		/// </summary>
		public static ArrayList arrlstListStyle = new ArrayList();
		public static ArrayList arrlstDescrMLineStl = new ArrayList();
		public static ArrayList arrlstImageMLineStl = new ArrayList();
		//счетчик текущих МС-стилей
		public static int commonNumberMLStyleBD;

		/// <summary>
		/// Filled from resources when a new name is accepted. BazaStyleMLine then holds the
		/// template name shown in the combo box at that moment.
		/// </summary>
		public static string nameStyleMLineNewUI;
		public static string BazaStyleMLine;

		//имя образца МС-стиля
		public static string CurStyleMLine;
		//текущий МС-стиль
		public static string CurrentSample;
		//имя нового создаваемого МС-стиля
		public static string MLNewStyleMLine;

		public static string MLDescr;

		public static bool MLBeginPiece;
		public static bool MLEndingPiece;
		public static bool MLBeginOutwardArc;
		public static bool MLEndingOutwardArc;
		public static bool MLBeginInnerAtcs;
		public static bool MLEndingInnerAtcs;
		public static bool MLDisplayButt;

		//МС-угол
		public static float MLBeginAngle;
		public static float MLEndingAngle;

    //Параметры заливки
    //по умолчанию заливка выключена
		public static bool MLFillOn = false;

		public static ArrayList arrlstNameColorFill = new ArrayList();
		public static ArrayList arrlstACIColorFill = new ArrayList();
		public static ArrayList arrlstColorFill = new ArrayList();
		//цвет заливки в системе System.Drawing.Color
		public static System.Drawing.Color MLColorFill;
		//цвет заливки в СПДС - индекс цвета AutoCADColorIndex (ACI)
		public static Teigha.Colors.Color MLColorFillACI;

    //Параметры линий МС
		//удаление проекции МС-ов
		public static float MLRemoval;

		public static ArrayList arrlstNameColorLine = new ArrayList();
		public static ArrayList arrlstACIColorLine = new ArrayList();
		public static ArrayList arrlstColorLine = new ArrayList();
		//цвет оси МС-а в системе System.Drawing.Color
		public static System.Drawing.Color MLColorLine;
		//цвет оси МС-а в СПДС - индекс цвета AutoCADColorIndex (ACI)
		public static Teigha.Colors.Color MLColorLineACI;

    //тип линии по имени типа линии СПДС, например «Continuous», «Dot2»
		public static string MLTypeLine;
		//был ли изменен тип линии
		public static bool flgChangedMLTypeLine;
		//по нажатию выпадающего списка cbMLColorLine
		public static bool flgcbColorLine_SelectedIndexChanged = false;
		public static string pathFileTypeLine;
		public static string fileTypeLine;
		//полное имя и путь создания файл типов линий
		public static string pathFileMLineStyle;
		//имя файла МС-стилей
		public static string fileMLineStyle;
		//фраза с подключением указанного файла типов линий для выбора типа линии
		public static string strLoadLineType;
		//комментарий к фразе подключения указанного файла типов линий в виде комментария к строке строке
		public static string strCommentLoadLineType;
		//вид проводимой операции
		public static string flgKindOperationStyle;
		//текст для Message box
		public static string ColorYellow;
		public static string ColorGreen;
		/// <summary>
		/// True only after the create dialog accepted a name absent from the drawing. Cancel and a
		/// duplicate name set it back to false.
		/// </summary>
		public static bool flgStyleMLineNewUI = false;
		/// <summary>
		/// A new NumberFormatInfo is culture-independent, so its decimal separator is '.' whatever
		/// the Windows locale.
		/// </summary>
		public static NumberFormatInfo provider = new NumberFormatInfo();

    /// ------Перемещение окна
		public static int tekFrm00LocatX;
		public static int tekFrm00LocatY;
		public static int SelectIndexTabElement;
		public static int flgOperation;
	}
}
