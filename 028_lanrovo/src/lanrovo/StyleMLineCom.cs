/*
 * Holds the shared state of the multiline style tool as static fields, so the dialogs exchange
 * values through this class rather than passing them to each other. The create dialog, for
 * example, fills its base-style list from the style list here and preselects the current sample.
 * When a new name is accepted, it writes back the base style, the new-style caption and the
 * "Creation" operation code. Nothing here enforces an order of use: each field holds whatever was
 * last written, and the lists start empty.
 */
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Colors;

using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using HostMgd.ApplicationServices;
using HostMgd.EditorInput;

namespace lanrovo
{
/// <summary>
/// StandardModule marks this as a Visual Basic module, so Visual Basic callers can use its members
/// without the class name.
/// </summary>
[StandardModule]
internal sealed class StyleMLineCom
{
    public static string mainName = lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineCom_mainName;

    // Описание табл стилей ML - для отображения
    public static ArrayList arrlstListStyle = new ArrayList();
    public static ArrayList arrlstDescrMLineStl = new ArrayList();
    public static ArrayList arrlstImageMLineStl = new ArrayList();
    public static ArrayList arrlstNameColorFill = new ArrayList();
    public static ArrayList arrlstACIColorFill = new ArrayList();
    public static ArrayList arrlstColorFill = new ArrayList();
    public static ArrayList arrlstNameColorLine = new ArrayList();
    public static ArrayList arrlstACIColorLine = new ArrayList();
    public static ArrayList arrlstColorLine = new ArrayList();
    // Общие переменные
    public static int commonNumberMLStyleBD;
    public static string spDS;
    // Назначение имени нового стиля
    public static string nameStyleMLineNewUI;
    /// <summary>
    /// Receives the base style combo text only when the create dialog accepts a new name.
    /// </summary>
    public static string BazaStyleMLine;
    /// <summary>
    /// Becomes true only when the create dialog finds the typed name absent from the drawing's
    /// multiline style dictionary. Cancelling or entering a duplicate name sets it back to false.
    /// </summary>
    public static bool flgStyleMLineNewUI = false;
    public static int tekFrm00LocatX;
    public static int tekFrm00LocatY;

    public static int flgOperation;
    // *** Индекс закладки в таблице
    public static int SelectIndexTabElement;


    // *** *** Основные переменные

    // Про стиль ML
    public static string CurStyleMLine;
    /// <summary>
    /// Shown as the preselected base style when the create dialog loads.
    /// </summary>
    public static string CurrentSample;
    /// <summary>
    /// Copied from the new-name text box when that box loses focus, and reset to an empty string
    /// when creation is cancelled.
    /// </summary>
    public static string MLNewStyleMLine;
    public static string MLDescr;

    // Вкладка 1 - параметры элементов стиля
    public static bool MLBeginPiece;
    public static bool MLEndingPiece;
    public static bool MLBeginOutwardArc;
    public static bool MLEndingOutwardArc;
    public static bool MLBeginInnerAtcs;
    public static bool MLEndingInnerAtcs;
    public static bool MLDisplayButt;

    // Вкладка 2 - Углы Торцевой заделки
    public static float MLBeginAngle;
    public static float MLEndingAngle;

    // Вкладка 3 - Заливка
    public static bool MLFillOn;
    public static System.Drawing.Color MLColorFill;
    public static Teigha.Colors.Color MLColorFillACI;

    // Вкладка 4 - Линия и СМ
    public static float MLRemoval;
    public static System.Drawing.Color MLColorLine;
    public static Teigha.Colors.Color MLColorLineACI;
    public static string MLTypeLine;
    public static bool flgChangedMLTypeLine = false;

    public static bool flgcbColorLine_SelectedIndexChanged = false;

    // про поддерживаемые ML-STYLE базовые типы линий
    public static string pathFileTypeLine;
    public static string fileTypeLine;
    // про файл с стилями ML
    public static string pathFileMLineStyle;
    public static string fileMLineStyle;
    public static string strLoadLineType;
    public static string strCommentLoadLineType;
    // Коды об Создании  Выборе
    public static string flgKindOperationStyle;

    public static string ColorYellow;
    public static string ColorGreen;
    /// <summary>
    /// A new NumberFormatInfo starts with culture-independent settings, such as "." as the decimal
    /// separator, so numbers are formatted the same way on any system locale.
    /// </summary>
    public static NumberFormatInfo provider = new NumberFormatInfo();
}
}
