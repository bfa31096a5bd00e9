/*
 * Registers test commands for a CAD host that create drawing symbols of seven kinds (FILL,
 * HOLECHART, GRAD, TOL, DATID, POS, MARK) in three ways: by passing a macro argument string to
 * McContext.TestExecuteCommand, by building the symbol object in code and handing its DbEntity to
 * Common.addObject, and by replaying a list of scripted input steps through Test.ExecuteCommand.
 * Every command method has the same shape: it assigns a new Common to the shared testSet field,
 * walks testSet.List row by row, reads cell text from p.Value by column key, creates the symbol,
 * and usually passes an id list captured beforehand to one of testSet's check methods. An
 * exception inside a row goes to testSet.falseTestRun and the loop moves on to the next row, and
 * testSet.testCheck runs once after the last row. Some GRAD and POS variants then select the new
 * entity and run a second "edit" command with more dialog input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Symbols;
using System.Reflection;
using TestTool;
using System.Drawing;

namespace SymbolsTests
{
    /// <summary>
    /// Holds only command handlers. Its one piece of instance state is testSet, which every handler
    /// replaces before it reads any rows, so no handler depends on what an earlier command left in
    /// it.
    /// </summary>
    class Symbols
    {
        /// <summary>
        /// Data-set names for the macro-string group, one per symbol kind. Each is passed as the
        /// third argument of the Common constructor, and the matching CommandMethod attribute
        /// repeats the same text as a literal, so a rename has to change both places.
        /// </summary>
        private const string T_SYMBOLS_CREATE_FILL = "T_SYMBOLS_CREATE_FILL";
        private const string T_SYMBOLS_CREATE_HOLECHART = "T_SYMBOLS_CREATE_HOLECHART";
        private const string T_SYMBOLS_CREATE_GRAD = "T_SYMBOLS_CREATE_GRAD";
        private const string T_SYMBOLS_CREATE_TOL = "T_SYMBOLS_CREATE_TOL";
        private const string T_SYMBOLS_CREATE_DATID = "T_SYMBOLS_CREATE_DATID";
        private const string T_SYMBOLS_CREATE_POS = "T_SYMBOLS_CREATE_POS";
        private const string T_SYMBOLS_CREATE_MARK = "T_SYMBOLS_CREATE_MARK";

        /// <summary>
        /// Data-set names for the group that builds symbols directly through the Mc* classes. Each
        /// value equals the command name that handler is registered under.
        /// </summary>
        private const string T_SYMBOLS_CREATE_FILL_MCAD = "T_SYMBOLS_CREATE_FILL_MCAD";
        private const string T_SYMBOLS_CREATE_HOLECHART_MCAD = "T_SYMBOLS_CREATE_HOLECHART_MCAD";
        private const string T_SYMBOLS_CREATE_GRAD_MCAD = "T_SYMBOLS_CREATE_GRAD_MCAD";
        private const string T_SYMBOLS_CREATE_TOL_MCAD = "T_SYMBOLS_CREATE_TOL_MCAD";
        private const string T_SYMBOLS_CREATE_DATID_MCAD = "T_SYMBOLS_CREATE_DATID_MCAD";
        private const string T_SYMBOLS_CREATE_POS_MCAD = "T_SYMBOLS_CREATE_POS_MCAD";
        private const string T_SYMBOLS_CREATE_MARK_MCAD = "T_SYMBOLS_CREATE_MARK_MCAD";

        /// <summary>
        /// Data-set names for the scripted-step group that drives Test.ExecuteCommand. As in the
        /// other groups, the attribute literal and the constant must stay identical.
        /// </summary>
        private const string T_SYMBOLS_CREATE_FILL_EX = "T_SYMBOLS_CREATE_FILL_EX";
        private const string T_SYMBOLS_CREATE_HOLECHART_EX = "T_SYMBOLS_CREATE_HOLECHART_EX";
        private const string T_SYMBOLS_CREATE_GRAD_EX = "T_SYMBOLS_CREATE_GRAD_EX";
        private const string T_SYMBOLS_CREATE_TOL_EX = "T_SYMBOLS_CREATE_TOL_EX";
        private const string T_SYMBOLS_CREATE_DATID_EX = "T_SYMBOLS_CREATE_DATID_EX";
        private const string T_SYMBOLS_CREATE_POS_EX = "T_SYMBOLS_CREATE_POS_EX";
        private const string T_SYMBOLS_CREATE_MARK_EX = "T_SYMBOLS_CREATE_MARK_EX";

        /// <summary>
        /// Key tokens in the brace style of key names. ENT ends point entries in the script steps,
        /// and LEFT is appended to the second copy of every picked screen point in the FILL, GRAD
        /// and TOL scripts.
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";
        /// <summary>
        /// Step prefixes for the lists passed to Test.ExecuteCommand. Steps built from sStr carry a
        /// screen point, steps built from cStr carry coordinate text, and the "w" steps, which
        /// address dialog controls, write their prefix inline instead of using wStr.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";



        /// <summary>
        /// Shared by all handlers and reassigned at the start of each one. showRow, falseTestRun,
        /// the check methods and testCheck are all called on whichever Common instance the current
        /// command created.
        /// </summary>
        private Common testSet;
        #region SYMBOLS_CREATE

        /// <summary>
        /// Takes no input and reads no data set. It posts seven fixed notification lines, one for
        /// each command name in the macro-string group.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public void test000()
        {
            McContext.ShowNotification("001 T_SYMBOLS_CREATE_FILL - Нет. ");
            McContext.ShowNotification("002 T_SYMBOLS_CREATE_HOLECHART - Нет. ");
            McContext.ShowNotification("003 T_SYMBOLS_CREATE_GRAD - Нет. ");
            McContext.ShowNotification("004 T_SYMBOLS_CREATE_TOL - Нет. ");
            McContext.ShowNotification("005 T_SYMBOLS_CREATE_DATID - Нет. ");
            McContext.ShowNotification("006 T_SYMBOLS_CREATE_POS - Нет. ");
            McContext.ShowNotification("007 T_SYMBOLS_CREATE_MARK - Нет. ");
        }

        // *************************************************************************************************
        // *************************** С  М А К Р О С Ы   (M C A D)  *****************************
        // *************************************************************************************************

        [CommandMethod("T_SYMBOLS_CREATE_FILL", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_FILL()
        {
            // Column keys for this data set. p.Value is indexed by these exact strings further
            // down, so a key that is renamed here or in the data must also change at every lookup.
            string[] obrezhvat = { "Окружности", "Номер", "Описание", "Стандарт", "Шероховатость", "Шаг резьбы", "Представление", "Сектора", "Обозначение центра", "Объекты", "Количество объектов", "Образец", "Примечание" };
            // The first argument, "Объекты", is the same column key that the check methods in
            // other handlers receive as their first argument.
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_FILL);


            // One pass per data row. testSet.showRow is called first in every pass, before any
            // cell is read.
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                // Parsing or command errors for this row are caught here, so a single bad row is
                // recorded without stopping the rows after it.
                try
                {
                    // All four columns must be non-empty, otherwise the row only posts a
                    // notification. The other FILL columns are not used by this macro form.
                    if (p.Value["Окружности"].Length != 0 && p.Value["Представление"].Length != 0
                        && p.Value["Сектора"].Length != 0 && p.Value["Обозначение центра"].Length != 0)
                    {
                        string res = "";
                        // Circle handles are separated by ';' and rejoined with ','. For example,
                        // "1A;2B" builds " OBJSET=1A,2B," and the trailing comma is then cut off.
                        string[] strArr = p.Value["Окружности"].Split(';');
                        res += " OBJSET=";
                        for (int ind = 0; ind < strArr.Length; ind++)
                        {
                            res += strArr[ind] + ",";
                        }
                        // Remove cuts from the last comma to the end of the string. Because res
                        // always ends with the comma just added, only that comma goes. With a cell
                        // such as "A;" the split gives "A" and "", so res becomes " OBJSET=A,,"
                        // and then " OBJSET=A,".
                        res = res.Remove(res.LastIndexOf(','));
                        // The Win32 message pair WM_COMMAND with IDOK is the standard way to press
                        // OK in a dialog, and it is appended as the last token.
                        res += " WM=DLG,WM_COMMAND,IDOK";

                        McContext.ShowNotification("mcfill " + res);
                        // The same text shown in the notification above is passed unchanged as the
                        // argument string to the mcfill command.
                        McContext.TestExecuteCommand("mcfill", res);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }

                }
                catch (Exception ex)
                {
                    // Reached on any exception thrown in this row, including exceptions from the
                    // command call.
                    testSet.falseTestRun(ex);
                }

            }

            // Runs once, after every row has been processed.
            testSet.testCheck();
        }

        /// <summary>
        /// Passes the cell text of three columns straight into the macro string, with no point
        /// conversion, unlike the GRAD, DATID, POS and MARK macros.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_HOLECHART", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_HOLECHART()
        {
            string[] obrezhvat = { "Начало координат", "Угол поворота(град)", "Отверстия", "Декартова/Скалярная", "Имя", "Нумеровать отверстия", "Перечень координат", "Таблица отверстий", "Таблица обозначений", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_HOLECHART);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Начало координат"].Length != 0)
                    {
                        // Id snapshot taken before mcholechart runs; the check below receives this
                        // same list after the command.
                        List<McObjectId> hid_ids = Test.GetIds();

                        string res = "";
                        // For example, origin "0,0,0", angle "30" and holes "2A" build " PT=0,0,0
                        // NUM=30 OBJ=2A WM=DLG,WM_COMMAND,IDOK".
                        res += @" PT=" + p.Value["Начало координат"];

                        res += @" NUM=" + p.Value["Угол поворота(град)"];

                        res += @" OBJ=" + p.Value["Отверстия"];


                        res += " WM=DLG,WM_COMMAND,IDOK";

                        // Only the exact text "1" counts as set; any other value, including an
                        // empty cell, leaves it false.
                        bool setCoord = false;
                        if (p.Value["Перечень координат"] == "1")
                            setCoord = true;

                        // This point comes after the OK token, so it is the last input the command
                        // receives for this row.
                        if (setCoord)
                            res += " PT=0,0,0";

                        McContext.ShowNotification("mcholechart " + res);
                        McContext.TestExecuteCommand("mcholechart", res);


                        // Runs only after the command call returns, and gets the snapshot taken
                        // before it.
                        testSet.handleCheckCoordSystem("Объекты", p, hid_ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты начала");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();
        }

        /// <summary>
        /// First creates the symbol with mcgrad from three points, checks it, then selects the
        /// created entity and runs "edit" to set dialog values from the "Текст на полке" and
        /// "Представление" columns.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_GRAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_GRAD()
        {
            string[] obrezhvat = { "Точка вставки", "Угол", "Положение текста", "Обозначение уклона", "Представление", "Текст на полке", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_GRAD);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Only "Положение текста" and "Точка вставки" are required; "Угол" is
                    // converted without a check, and any failure there falls through to the catch.
                    if (p.Value["Положение текста"].Length != 0 && p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        string res = "";
                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        // ToString uses the current culture, so a decimal comma is swapped for a
                        // dot before the commas that separate coordinates are added. For example,
                        // X=10,5 Y=0 Z=-2 under a comma culture gives "10.5,0,-2", and the token
                        // "pt=10.5,0,-2 ".
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += "pt=" + str_point + " ";

                        point = Test.getPositionFromPoint(p.Value["Угол"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += "pt=" + str_point + " ";

                        point = Test.getPositionFromPoint(p.Value["Положение текста"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += "pt=" + str_point + " ";

                        // Ends the option list with an empty value after the three points.
                        res += " OPT=";

                        McContext.ShowNotification("mcgrad " + res);
                        McContext.TestExecuteCommand("mcgrad", res);



                        // The cone check runs between creation and editing, against the id
                        // snapshot taken before mcgrad.
                        testSet.handleCheckCone("Объекты", p, hids_id);

                        res = "";
                        // A fresh argument string for the edit command; the hex control
                        // identifiers are used as they stand. The shelf text cell is placed
                        // between double quotes after WM_SETTEXT.
                        res += " WM=DLG/0x1BA4/0xE802,0x402,0xE294,0 ";
                        res += " WM=DLG/0x2D03,WM_SETTEXT,0,\"" + p.Value["Текст на полке"] + "\" ";



                        // Maps the stored value to a combo-box index, which CB_SETCURSEL selects
                        // by zero-based position. The mapping is value divided by 16: "0"→0,
                        // "16"→1 and so on up to "80"→5. Any other value adds no token, so the
                        // combo keeps its current selection.
                        switch (p.Value["Представление"])
                        {
                            case "0":
                                res += " WM=DLG/0x1B9D,CB_SETCURSEL,0 ";
                                break;
                            case "16":
                                res += " WM=DLG/0x1B9D,CB_SETCURSEL,1 ";
                                break;
                            case "32":
                                res += " WM=DLG/0x1B9D,CB_SETCURSEL,2 ";
                                break;
                            case "48":
                                res += " WM=DLG/0x1B9D,CB_SETCURSEL,3 ";
                                break;
                            case "64":
                                res += " WM=DLG/0x1B9D,CB_SETCURSEL,4 ";
                                break;
                            case "80":
                                res += " WM=DLG/0x1B9D,CB_SETCURSEL,5 ";
                                break;
                        }

                        res += " WM=DLG,WM_COMMAND,IDOK";
                        // The first id returned by Test.GetIds for the earlier snapshot is taken
                        // as the symbol to edit. This throws if that call returns no ids, and the
                        // exception then goes to falseTestRun.
                        McDbEntity mcDbEntity = Test.GetIds(hids_id)[0].GetObjectOfType<McDbEntity>();
                        // The entity is both added to the selection and set as the selection
                        // before "edit" runs, so the edit command acts on it.
                        McObjectManager.SelectionSet.AddToSelection(mcDbEntity.ID);
                        McObjectManager.SelectionSet.SetSelection(mcDbEntity.ID);


                        McContext.ShowNotification("edit " + res);
                        McContext.TestExecuteCommand("edit", res);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();

        }

        /// <summary>
        /// Has no guard on empty cells; every row builds a point list from "Траектория" and runs
        /// mctol.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_TOL", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_TOL()
        {
            string[] obrezhvat = { "Траектория", "Стороны/Углы", "Допуск/База", "Линии выноски", "Значение1", "Значение2", "Значение3", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_TOL);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Snapshot for handleCheck1, taken before mctol runs.
                    List<McObjectId> hids_id = Test.GetIds();
                    string res = "";
                    // Points are separated by ';'. An empty cell still yields one empty string,
                    // which is passed to getPositionFromPoint.
                    string[] strArr = p.Value["Траектория"].Split(';');
                    foreach (string i in strArr)
                    {
                        Point3d point = Test.getPositionFromPoint(i);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += " pt=" + str_point + " ";
                    }

                    // The empty option value comes right after the last point, and OK is pressed
                    // after that.
                    res += " OPT=";
                    res += " WM=DLG,WM_COMMAND,IDOK";


                    McContext.ShowNotification("mctol " + res);
                    McContext.TestExecuteCommand("mctol", res);

                    // Only this macro form of TOL runs a check afterwards; the MCAD and EX
                    // handlers for TOL do not call a check method.
                    testSet.handleCheck1("Объекты", p, hids_id);

                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Sends exactly two points, the insertion point and then the sign position, with no option
        /// or dialog tokens.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_DATID", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_DATID()
        {
            string[] obrezhvat = { "Точка вставки", "Положение знака", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_DATID);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        string res = "";

                        // Coordinates are formatted as X,Y,Z with decimal commas replaced by dots,
                        // the same as in the GRAD handler.
                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += "pt=" + str_point + " ";
                        point = Test.getPositionFromPoint(p.Value["Положение знака"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += "pt=" + str_point + " ";

                        McContext.ShowNotification("mcdatid " + res);
                        // The points go to mcdatid in column order; swapping the two cells swaps
                        // the roles of the points.
                        McContext.TestExecuteCommand("mcdatid", res);

                        // The datum check gets the snapshot taken before mcdatid.
                        testSet.handleCheckDatum("Объекты", p, hids_id);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        /// <summary>
        /// Unlike most handlers this attribute adds UsePickSet, alongside the selection calls
        /// before the edit command.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_POS", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_POS()
        {
            string[] obrezhvat = { "Точка вставки", "Положение текста", "Текст", "Стрелка", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_POS);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение текста"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        string res = "";
                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += " pt=" + str_point + " ";

                        point = Test.getPositionFromPoint(p.Value["Положение текста"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += " pt=" + str_point + " ";

                        res += " OPT=";

                        McContext.ShowNotification("mcpos " + res);
                        McContext.TestExecuteCommand("mcpos", res);

                        // handleCheck1 runs before the edit step, so it sees the entity as mcpos
                        // created it.
                        testSet.handleCheck1("Объекты", p, hids_id);


                        // The first id returned for the snapshot is treated as the new POS symbol
                        // and made the current selection for "edit".
                        McDbEntity mcDbEntity = Test.GetIds(hids_id)[0].GetObjectOfType<McDbEntity>();
                        McObjectManager.SelectionSet.AddToSelection(mcDbEntity.ID);
                        McObjectManager.SelectionSet.SetSelection(mcDbEntity.ID);


                        res = "";


                        // The "Текст" cell is placed between double quotes after WM_SETTEXT.
                        res += " WM=DLG/0x1B58,WM_SETTEXT,0,\"" + p.Value["Текст"] + "\" ";


                        // Picks one of six fixed command codes for "0" to "5"; any other value
                        // adds nothing, so the arrow setting stays as it was.
                        switch (p.Value["Стрелка"])
                        {
                            case "0":
                                res += "WM=DLG/0x1BAF,WM_COMMAND,0x3CF4,0 ";
                                break;
                            case "1":
                                res += "WM=DLG/0x1BAF,WM_COMMAND,0x3BAA,0 ";
                                break;
                            case "2":
                                res += "WM=DLG/0x1BAF,WM_COMMAND,0x3CF0,0 ";
                                break;
                            case "3":
                                res += "WM=DLG/0x1BAF,WM_COMMAND,0x3BAC,0 ";
                                break;
                            case "4":
                                res += "WM=DLG/0x1BAF,WM_COMMAND,0x3CF1,0 ";
                                break;
                            case "5":
                                res += "WM=DLG/0x1BAF,WM_COMMAND,0x3CF2,0 ";
                                break;
                        }
                        // OK is pressed after the text and arrow tokens, so both are applied in
                        // the same dialog session.
                        res += " WM=DLG,WM_COMMAND,IDOK ";


                        McContext.ShowNotification("edit " + res);
                        // The second command uses the selection made above rather than passing an
                        // id in the argument string.
                        McContext.TestExecuteCommand("edit", res);

                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }


            testSet.testCheck();
        }

        /// <summary>
        /// Creates the MARK symbol in one mcmark call: two points, then optional dialog tokens,
        /// then OK.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_MARK", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_MARK()
        {
            string[] obrezhvat = { "Точка вставки", "Положение знака", "Маркирование/Клеймение", "Стрелка/Точка", "Содержание", "Способ нанесения", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_MARK);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();
                        string res = "";

                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += " pt=" + str_point + " ";

                        point = Test.getPositionFromPoint(p.Value["Положение знака"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        res += " pt=" + str_point + " ";

                        // Only the exact value "1" adds this token; any other value leaves the
                        // dialog default.
                        if (p.Value["Стрелка/Точка"] == "1")
                        {
                            res += " WM=DLG/0x8CA0,0x402,0x9C7D,1 ";
                        }

                        // Independent of the flag above; both tokens may be sent in the same row.
                        if (p.Value["Маркирование/Клеймение"] == "1")
                        {
                            res += " WM=DLG/0x8CA0,0x402,0x808A,1 ";
                        }

                        // The cell text is appended unchanged as the CB_SETCURSEL argument, so it
                        // has to be a zero-based item index for the selection to take effect.
                        res += " WM=DLG/0x17FD,CB_SETCURSEL," + p.Value["Содержание"];

                        res += " WM=DLG/0x17FD,CB_SETCURSEL," + p.Value["Способ нанесения"];


                        res += " WM=DLG,WM_COMMAND,IDOK";


                        McContext.ShowNotification("mcmark " + res);
                        // The dialog tokens follow the two points in the same argument string, so
                        // they act on the dialog that mcmark opens after the points are entered.
                        McContext.TestExecuteCommand("mcmark", res);

                        testSet.handleCheck1("Объекты", p, hids_id);

                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();
        }

        // *************************************************************************************************
        // *************************** С  М А К Р О С Ы   (M C A D)  *****************************
        // *************************************************************************************************


        // *************************************************************************************************
        // *************************** Классы   (M C A D)  *****************************
        // *************************************************************************************************



        [CommandMethod("T_SYMBOLS_CREATE_FILL_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_VIEWS_CREATE_FILL_MCAD()
        {
            // Builds one McHoleFill per listed circle, copying each circle's radius and center
            // from its property list. Bit fields in "Сектора" and "Представление" switch
            // individual fill properties on.
            string[] obrezhvat = { "Окружности", "Номер", "Описание", "Стандарт", "Шероховатость", "Шаг резьбы", "Представление", "Сектора", "Обозначение центра", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_FILL_MCAD);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Окружности"].Length != 0 && p.Value["Представление"].Length != 0 && p.Value["Сектора"].Length != 0 && p.Value["Обозначение центра"].Length != 0)
                    {
                        // Snapshot taken before any fill is added; every check in the inner loop
                        // receives this same list.
                        List<McObjectId> hids_id = Test.GetIds();

                        // Each ';'-separated item is a handle string that Test.strHandleToLong
                        // converts up front. A bad item throws here, before any fill is created
                        // for the row.
                        string[] strArr = p.Value["Окружности"].Split(';');

                        long[] handles = new long[strArr.Length];

                        for (int ind = 0; ind < handles.Length; ind++)
                        {
                            handles[ind] = Test.strHandleToLong(strArr[ind]);
                        }


                        // Optional text fields default to the empty string when their cell is
                        // empty.
                        string numStr = "";
                        if (p.Value["Номер"].Length != 0)
                        {
                            numStr = p.Value["Номер"];
                        }

                        string discrStr = "";
                        if (p.Value["Описание"].Length != 0)
                        {
                            discrStr = p.Value["Описание"];
                        }

                        string stStr = "";
                        if (p.Value["Стандарт"].Length != 0)
                        {
                            stStr = p.Value["Стандарт"];
                        }

                        string roughStr = "";
                        if (p.Value["Шероховатость"].Length != 0)
                        {
                            roughStr = p.Value["Шероховатость"];
                        }

                        // Double.Parse reads with the current culture, so the cell must use that
                        // culture's decimal separator. An empty cell leaves 0.
                        double radius = 0;
                        if (p.Value["Шаг резьбы"].Length != 0)
                        {
                            radius = Double.Parse(p.Value["Шаг резьбы"]);
                        }

                        // Both cells were required non-empty by the guard above, but Int32.Parse
                        // still throws on text that is not a whole number.
                        int sectors = Int32.Parse(p.Value["Сектора"]);
                        int repr = Int32.Parse(p.Value["Представление"]);

                        // The integer is cast to the enum with no range check, so any whole number
                        // is accepted here.
                        McHoleFill.CenterMarkName centerMarkName = 0;
                        if (p.Value["Обозначение центра"].Length != 0)
                        {
                            centerMarkName = (McHoleFill.CenterMarkName)Int32.Parse(p.Value["Обозначение центра"]);
                        }


                        // Every fill in this loop shares the text fields and flag values; only
                        // radius and center differ per circle.
                        for (int ind = 0; ind < handles.Length; ind++)
                        {
                            McHoleFill holeFill = new McHoleFill();

                            holeFill.CenterMark = centerMarkName;

                            holeFill.Description = discrStr;

                            holeFill.Number = numStr;

                            holeFill.Roughness = roughStr;

                            holeFill.StandardName = stStr;

                            holeFill.ThreadRadiusInc = radius;

                            // The handle from the cell is resolved to an entity; its property
                            // values are read through ObjectProperties by name.
                            McObjectId id = McObjectId.FromHandle(handles[ind]);
                            McDbEntity circle = id.GetObject().Cast<McDbEntity>();

                            // The "Radius" property value is read as text and parsed again as a
                            // double, so it round-trips through the current culture's number
                            // format.
                            double diam = Double.Parse(circle.ObjectProperties.GetProperty("Radius").GetValue().ToString());
                            holeFill.Radius = diam;

                            // Center X, Y and Z are read the same way and combined into the fill's
                            // center point.
                            var xPos = Double.Parse(circle.ObjectProperties.GetProperty("Center X").GetValue().ToString());
                            var yPos = Double.Parse(circle.ObjectProperties.GetProperty("Center Y").GetValue().ToString());
                            var zPos = Double.Parse(circle.ObjectProperties.GetProperty("Center Z").GetValue().ToString());

                            holeFill.Center = new Point3d(xPos, yPos, zPos);

                            // Each divide-and-mod test reads one bit: bits 1, 2, 4 and 8 switch on
                            // HF1 to HF4. For example, sectors=5 gives 5%2=1 (HF1), 2%2=0, 1%2=1
                            // (HF3) and 0%2=0, so HF1 and HF3 are set. These four are only ever
                            // set true here, never cleared, and a negative value sets none because
                            // its remainder is -1.
                            if ((sectors / 1) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HF1").SetValue(true);
                            }

                            if ((sectors / 2) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HF2").SetValue(true);
                            }

                            if ((sectors / 4) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HF3").SetValue(true);
                            }

                            if ((sectors / 8) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HF4").SetValue(true);
                            }

                            // The five display flags are cleared first so that only the bits of
                            // "Представление" decide them.
                            holeFill.DbEntity.ObjectProperties.GetProperty("HFShowHole").SetValue(false);
                            holeFill.DbEntity.ObjectProperties.GetProperty("HFShowText").SetValue(false);
                            holeFill.DbEntity.ObjectProperties.GetProperty("HFAxes").SetValue(false);
                            holeFill.DbEntity.ObjectProperties.GetProperty("HFThread").SetValue(false);


                            holeFill.DbEntity.ObjectProperties.GetProperty("HFDiamDimension").SetValue(false);

                            // Bits 1, 2, 4, 8 and 16 map to HFShowHole, HFShowText, HFAxes,
                            // HFThread and HFDiamDimension. For example, repr=18 gives 18%2=0,
                            // 9%2=1, 4%2=0, 2%2=0 and 1%2=1, so only HFShowText and
                            // HFDiamDimension end up true.
                            if ((repr / 1) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HFShowHole").SetValue(true);
                            }

                            if ((repr / 2) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HFShowText").SetValue(true);
                            }

                            if ((repr / 4) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HFAxes").SetValue(true);
                            }

                            if ((repr / 8) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HFThread").SetValue(true);
                            }

                            if ((repr / 16) % 2 == 1)
                            {
                                holeFill.DbEntity.ObjectProperties.GetProperty("HFDiamDimension").SetValue(true);
                            }

                            // Added only after every property has been set, so the entity goes
                            // into the drawing already configured.
                            Common.addObject(holeFill.DbEntity);

                            // Runs once per circle inside the loop, each time with the snapshot
                            // taken before the first fill.
                            testSet.handleCheckFull("Объекты", p, hids_id);

                        }




                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_HOLECHART_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_HOLECHART_MCAD()
        {
            // Builds an McCoordSystem directly from the row, instead of running mcholechart as the
            // macro and script handlers do.
            string[] obrezhvat = { "Начало координат", "Угол поворота(град)", "Отверстия", "Декартова/Скалярная", "Имя", "Нумеровать отверстия", "Перечень координат", "Таблица отверстий", "Таблица обозначений", "Объекты" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_HOLECHART_MCAD);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Начало координат"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        // The origin cell is split on ',' and given to Common.setPoint as an array
                        // of parts; for example "10,20,0" becomes ["10","20","0"].
                        Point3d point = Common.setPoint(p.Value["Начало координат"].Split(','));

                        string nameStr = "";
                        if (p.Value["Имя"].Length != 0)
                        {
                            nameStr = p.Value["Имя"];
                        }

                        // Optional angle in the column's own unit, parsed with the current
                        // culture. An empty cell leaves 0.
                        double turnAngle = 0;
                        if (p.Value["Угол поворота(град)"].Length != 0)
                        {
                            turnAngle = Double.Parse(p.Value["Угол поворота(град)"]);
                        }

                        bool cartesian = false;
                        if (p.Value["Декартова/Скалярная"] == "1")
                            cartesian = true;

                        bool hasMarkTable = false;
                        if (p.Value["Таблица обозначений"] == "1")
                            hasMarkTable = true;

                        bool hasHoleTable = false;
                        if (p.Value["Таблица отверстий"] == "1")
                            hasHoleTable = true;

                        bool setCoord = false;
                        if (p.Value["Перечень координат"] == "1")
                            setCoord = true;

                        bool holeNumerate = false;
                        if (p.Value["Нумеровать отверстия"] == "1")
                            holeNumerate = true;


                        // The "Отверстия" cell must hold one handle string; it is resolved and
                        // loaded before the coordinate system is built, so a bad handle throws
                        // before anything is added.
                        McObjectId holeId = McObjectId.FromHandle(Test.strHandleToLong(p.Value["Отверстия"]));
                        McDbEntity hole = holeId.GetObject().Cast<McDbEntity>();

                        // All the properties are set on the new object before its DbEntity is
                        // added below.
                        McCoordSystem coordSys = new McCoordSystem();

                        coordSys.Cartesian = cartesian;
                        coordSys.Angle = turnAngle;
                        coordSys.Name = nameStr;
                        coordSys.Origin = point;
                        // Both display switches are always turned on, whatever the row says.
                        coordSys.ShowCoordSystem = true;
                        coordSys.ShowOriginIndicator = true;

                        // Numbering and each table are requested only when their column is exactly
                        // "1"; the tables are created in the order designation, hole, list of
                        // coordinates.
                        if (holeNumerate)
                        {
                            coordSys.NumberHoles(true);
                        }

                        if (hasMarkTable)
                        {
                            coordSys.CreateTable(McCoordSystem.TableTypes.kttDesignationTable);
                        }
                        if (hasHoleTable)
                        {
                            coordSys.CreateTable(McCoordSystem.TableTypes.kttHoleTable);
                        }
                        if (setCoord)
                        {
                            coordSys.CreateTable(McCoordSystem.TableTypes.kttListOfCoordinates);
                        }

                        // Added after the numbering and table calls, so those are requested on an
                        // object that is not yet in the drawing.
                        Common.addObject(coordSys.DbEntity);

                        // The check gets the snapshot taken before the coordinate system was
                        // added.
                        testSet.handleCheckCoordSystem("Объекты", p, hids_id);


                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты начала");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();

        }



        [CommandMethod("T_SYMBOLS_CREATE_GRAD_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_GRAD_MCAD()
        {
            // Builds an McConeAngle from three points and three option columns, without the edit
            // step that the macro and script GRAD handlers use.
            string[] obrezhvat = { "Точка вставки", "Угол", "Положение текста", "Обозначение уклона", "Представление", "Текст на полке", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_GRAD_MCAD);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Положение текста"].Length != 0 && p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        // Text position, insertion point and angle point are each converted by
                        // Test.getPositionFromPoint.
                        Point3d textPlace = Test.getPositionFromPoint(p.Value["Положение текста"]);

                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        // This angle is always 0 and is not used later. The direction runs from
                        // the insertion point to the Angle point.
                        double angle = Test.DegreeToRadian(0);
                        Point3d anglePoint = Test.getPositionFromPoint(p.Value["Угол"]);

                        // The direction runs from the insertion point to the angle point, with Z
                        // forced to 0. For example, a point at (10,0,5) and an angle point at
                        // (20,10,7) give (10,10,0).
                        Vector3d tmpVec = new Vector3d(anglePoint.X - point.X, anglePoint.Y - point.Y, 0);

                        bool textPolka = false;
                        if (p.Value["Текст на полке"] == "1")
                            textPolka = true;

                        // An empty cell leaves the cast of 0; any other whole number is cast
                        // without a range check.
                        McConeAngle.ConeType coneType = 0;
                        if (p.Value["Обозначение уклона"].Length != 0)
                        {
                            coneType = (McConeAngle.ConeType)Int32.Parse(p.Value["Обозначение уклона"]);
                        }

                        // Defaults to Simple when the cell is empty, otherwise the parsed number
                        // is cast to ConeView.
                        McConeAngle.ConeView coneView = McConeAngle.ConeView.Simple;
                        if (p.Value["Представление"].Length != 0)
                        {
                            coneView = (McConeAngle.ConeView)Int32.Parse(p.Value["Представление"]);
                        }

                        // RightToLeft is always false here; Leader follows "Текст на полке", which
                        // is true only for "1".
                        McConeAngle coneAngle = new McConeAngle
                        {
                            Direction = tmpVec,
                            Leader = textPolka,
                            TextPos = textPlace,
                            Position = point,
                            Type = coneType,
                            View = coneView,
                            RightToLeft = false
                        };
                        // The entity is added only after the initializer has set every property.
                        Common.addObject(coneAngle.DbEntity);

                        testSet.handleCheckCone("Объекты", p, hids_id);

                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }


        /// <summary>
        /// Builds an McTolerance at the origin with fixed upper text, optional leader segments and
        /// three values. No check method is called, so nothing but exceptions marks a row as
        /// failed.
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_TOL_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_TOL_MCAD()
        {
            string[] obrezhvat = { "Траектория", "Стороны/Углы", "Допуск/База", "Линии выноски", "Значение1", "Значение2", "Значение3", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_TOL_MCAD);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Origin is assigned before the leader segments are added, because each
                    // AddSegment call below passes the current Origin.
                    McTolerance mCTolerance = new McTolerance();
                    mCTolerance.Origin = new Point3d(0, 0, 0);
                    mCTolerance.UpperText = "uppertext";
                    // The leader is taken from the tolerance object once and then extended in
                    // place.
                    McBaseLeader mCBaseLeader = mCTolerance.Leader;

                    // Segments are separated by '#'. A cell that is empty or only whitespace adds
                    // no segment.
                    if (p.Value["Линии выноски"].Trim() != "")
                    {
                        string[] strArr = p.Value["Линии выноски"].Split('#');
                        foreach (string i in strArr)
                        {
                            Point3d point = Test.PointFromStr(i);
                            // Every segment goes from its parsed point to the tolerance origin
                            // (0,0,0) set above.
                            mCBaseLeader.AddSegment(point, mCTolerance.Origin);
                        }
                    }

                    // The three cells are copied unchanged; an empty cell gives an empty value.
                    mCTolerance.Unit1.Value = p.Value["Значение1"];
                    mCTolerance.Unit2.Value = p.Value["Значение2"];
                    mCTolerance.Unit3.Value = p.Value["Значение3"];

                    // This handler runs no check afterwards, so rows differ in outcome only
                    // through exceptions.
                    Common.addObject(mCTolerance.DbEntity);

                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_DATID_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_DATID_MCAD()
        {
            // Builds an McDatumIdentifier from two required points.
            string[] obrezhvat = { "Точка вставки", "Положение знака", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_DATID_MCAD);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();



                        // ObjectPoint and MiddlePoint both come from "Точка вставки", so the
                        // middle point coincides with the object point.
                        McDatumIdentifier mcDatumIdentifier = new McDatumIdentifier();
                        mcDatumIdentifier.ObjectPoint = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        mcDatumIdentifier.MiddlePoint = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        // The sign position is the only point taken from the second column.
                        mcDatumIdentifier.SignPoint = Test.getPositionFromPoint(p.Value["Положение знака"]);

                        // The object is added after all three points have been set, and
                        // handleCheckDatum then runs against the earlier snapshot.
                        Common.addObject(mcDatumIdentifier.DbEntity);

                        testSet.handleCheckDatum("Объекты", p, hids_id);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_POS_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_POS_MCAD()
        {
            // Reads two points and an arrow type for each row and creates an McArrow from them.
            string[] obrezhvat = { "Точка вставки", "Положение текста", "Текст", "Стрелка", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_POS_MCAD);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Both cells are split on ',' and converted with Common.setPoint; bad
                    // coordinate text throws into the catch.
                    Point3d pointInsert = Common.setPoint(p.Value["Точка вставки"].Split(','));
                    Point3d textPlace = Common.setPoint(p.Value["Положение текста"].Split(','));


                    // The "Стрелка" cell is parsed as a whole number and cast to Arrows with no
                    // range check.
                    McArrow mcArrow = new McArrow();
                    mcArrow.Type = (Arrows)Int32.Parse(p.Value["Стрелка"]);
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }

            testSet.testCheck();
        }


        [CommandMethod("T_SYMBOLS_CREATE_MARK_MCAD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_SYMBOLS_CREATE_MARK_MCAD()
        {
            // Builds an McMark with a leader from the insertion point to the sign position.
            string[] obrezhvat = { "Точка вставки", "Положение знака", "Маркирование/Клеймение", "Стрелка/Точка", "Содержание", "Способ нанесения", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_MARK_MCAD);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();
                        Point3d pointInsert = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        Point3d markPoint = Test.getPositionFromPoint(p.Value["Положение знака"]);

                        // Set only when the column is exactly "1".
                        bool pointNeed = false;
                        if (p.Value["Стрелка/Точка"] == "1")
                            pointNeed = true;

                        // Inverted flag: Mark stays true unless the column is exactly "1", which
                        // makes it false.
                        bool typeMarking = true;
                        if (p.Value["Маркирование/Клеймение"] == "1")
                            typeMarking = false;

                        string content = "";
                        if (p.Value["Содержание"].Length != 0)
                        {
                            content = p.Value["Содержание"];
                        }

                        string method = "";
                        if (p.Value["Способ нанесения"].Length != 0)
                        {
                            method = p.Value["Способ нанесения"];
                        }

                        // Contents and Method take the cell text directly and default to the empty
                        // string when the cell is empty.
                        McMark mark = new McMark();
                        mark.Point = pointNeed;
                        mark.Contents = content;
                        mark.Mark = typeMarking;
                        mark.Method = method;


                        // Origin must be set before the leader segment below, which passes
                        // mark.Origin as its second argument.
                        mark.Origin = markPoint;
                        // A single segment from the insertion point to the sign position held in
                        // Origin.
                        mark.Leader.AddSegment(pointInsert, mark.Origin);

                        // The mark is added with its leader already attached, and handleCheck1
                        // then runs against the earlier snapshot.
                        Common.addObject(mark.DbEntity);


                        testSet.handleCheck1("Объекты", p, hids_id);

                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();
        }

        // *************************************************************************************************
        // *************************** Классы   (M C A D)  *****************************
        // *************************************************************************************************


        // *************************************************************************************************
        // *************************** С К Р И П Т   (T E S T T O O L)  *****************************
        // *************************************************************************************************

        [CommandMethod("T_SYMBOLS_CREATE_FILL_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_VIEWS_CREATE_FILL_EX()
        {
            // Replays screen picks of each listed circle to mcfill through Test.ExecuteCommand.
            string[] obrezhvat = { "Окружности", "Номер", "Описание", "Стандарт", "Шероховатость", "Шаг резьбы", "Представление", "Сектора", "Обозначение центра", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_FILL_EX);

            // This list is cleared at the start of each row, so it holds only that row's steps.
            List<string> data = testSet.DataList;
           
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Окружности"].Length != 0 && p.Value["Представление"].Length != 0 && p.Value["Сектора"].Length != 0 && p.Value["Обозначение центра"].Length != 0)
                    {
                        // Runs only when the guard passes, so for a skipped row the list keeps the
                        // previous row's steps but nothing is executed.
                        data.Clear();
                        string[] strArr = p.Value["Окружности"].Split(';');

                        foreach (string i in strArr)
                        {
                            // Test.getWorldPositionFromPoint returns a System.Drawing.Point, whose
                            // X and Y are integers, so the text is two whole numbers joined by
                            // ','.
                            System.Drawing.Point point = Test.getWorldPositionFromPoint(i);
                            string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.');
                            // Each circle is picked twice: a plain step first, then the same step
                            // with LEFT appended.
                            data.Add(sStr + str_point);
                            data.Add(sStr + str_point + LEFT);
                        }

                        // Written inline; it is the same text as cStr followed by ENT.
                        data.Add("c {ENTER}");
                        // The argument string is empty; all input comes from the step list, in
                        // list order. This FILL script calls no check method.
                        Test.ExecuteCommand("mcfill", "", data);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_HOLECHART_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_SYMBOLS_CREATE_HOLECHART_EX()
        {
            // Replays coordinate entry, a hole pick and clicks in the dialog titled "Таблица
            // отверстий", each added according to a "1" flag in the row.
            string[] obrezhvat = { "Начало координат", "Угол поворота(град)", "Отверстия", "Декартова/Скалярная", "Имя", "Нумеровать отверстия", "Перечень координат", "Таблица отверстий", "Таблица обозначений", "Объекты" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_HOLECHART_EX);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Начало координат"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        // Cleared after the snapshot, so the step list holds only this row's
                        // steps.
                        data.Clear();

                        string nameStr = "";
                        if (p.Value["Имя"].Length != 0)
                        {
                            nameStr = p.Value["Имя"];
                        }

                        double turnAngle = 0;
                        if (p.Value["Угол поворота(град)"].Length != 0)
                        {
                            turnAngle = Double.Parse(p.Value["Угол поворота(град)"]);
                        }

                        bool cartesian = false;
                        if (p.Value["Декартова/Скалярная"] == "1")
                            cartesian = true;

                        bool hasMarkTable = false;
                        if (p.Value["Таблица обозначений"] == "1")
                            hasMarkTable = true;

                        bool hasHoleTable = false;
                        if (p.Value["Таблица отверстий"] == "1")
                            hasHoleTable = true;

                        bool setCoord = false;
                        if (p.Value["Перечень координат"] == "1")
                            setCoord = true;

                        bool holeNumerate = false;
                        if (p.Value["Нумеровать отверстия"] == "1")
                            holeNumerate = true;


                        // The handle is resolved and loaded before any step is added, so a bad
                        // handle throws before the command runs.
                        McObjectId holeId = McObjectId.FromHandle(Test.strHandleToLong(p.Value["Отверстия"]));
                        McDbEntity hole = holeId.GetObject().Cast<McDbEntity>();





                        // The origin and angle cells are entered as coordinate text, each ended
                        // with ENT, in that order.
                        data.Add(cStr + p.Value["Начало координат"] + ENT);

                        data.Add(cStr + p.Value["Угол поворота(град)"] + ENT);

                        // The same "Отверстия" cell that was resolved as a handle above is
                        // converted here to a screen point. The hole is picked twice, the second
                        // time with LEFT, and the pick sequence is ended with "c {ENTER}".
                        System.Drawing.Point point = Test.getWorldPositionFromPoint(p.Value["Отверстия"]);
                        string str_point = point.X.ToString() + "," + point.Y.ToString();
                        data.Add(sStr + str_point);
                        data.Add(sStr + str_point + LEFT);
                        data.Add("c {ENTER}");

                        // Puts the "Имя" text into the dialog's edit field. The path names the
                        // dialog by its title and the standard Windows dialog class #32770.
                        data.Add(@"w Таблица отверстий/#32770/0/go>/Edit/0/st" + nameStr);

                        // Exactly one of these two toolbar steps is added, chosen by whether
                        // "Декартова/Скалярная" is "1".
                        if (cartesian)
                            data.Add(@"w Таблица отверстий/#32770/0/go>/ToolbarWindow32/0/tc0");
                        if (!cartesian)
                            data.Add(@"w Таблица отверстий/#32770/0/go>/ToolbarWindow32/0/tc1");

                        bool hasCoord = false;
                        // When this is set, the coordinate-list point "0,0,0" is entered right
                        // after its toolbar step and hasCoord records that it was already sent.
                        if (setCoord)
                        {
                            data.Add(@"w Таблица отверстий/#32770/0/go>/ToolbarWindow32/0/tc3");
                            data.Add(@"c 0,0,0");
                            hasCoord = true;
                        }

                        if (holeNumerate)
                        {
                            data.Add(@"w Таблица отверстий/#32770/0/go>/ToolbarWindow32/0/tc7");
                        }

                        // Each table step is followed by a fixed placement point: the designation
                        // table at 100,0,0 and the hole table at 100,100,0.
                        if (hasMarkTable)
                        {
                            data.Add(@"w Таблица отверстий/#32770/0/go>/ToolbarWindow32/0/tc5");
                            data.Add(@"c 100,0,0" + ENT);
                        }

                        if (hasHoleTable)
                        {
                            data.Add(@"w Таблица отверстий/#32770/0/go>/ToolbarWindow32/0/tc4");
                            data.Add(@"c 100,100,0" + ENT);
                        }

                        // The OK click comes after every flag step, so all toggles land in the
                        // same dialog session.
                        data.Add(@"w Таблица отверстий/#32770/0/go>ОК/Button/0/bc0");

                        // Exactly one "c 0,0,0" step is sent per row: it comes before OK when the
                        // coordinate list is set, and after OK with ENT otherwise.
                        if (!hasCoord)
                            data.Add(@"c 0,0,0" + ENT);

                        // The complete step list is passed to testSet.showDatalist before it is
                        // executed.
                        testSet.showDatalist(data);


                        // The step list is run in the order it was built, and the coordinate
                        // system check follows.
                        Test.ExecuteCommand("mcholechart", "", data);

                        testSet.handleCheckCoordSystem("Объекты", p, hids_id);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты начала");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();

        }

        [CommandMethod("T_SYMBOLS_CREATE_GRAD_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_SYMBOLS_CREATE_GRAD_EX()
        {
            // Creates the GRAD symbol by picking three screen points, checks it, then reopens it
            // with "edit" and replays the dialog steps.
            string[] obrezhvat = { "Точка вставки", "Угол", "Положение текста", "Обозначение уклона", "Представление", "Текст на полке", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_GRAD_EX);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Положение текста"].Length != 0 && p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();

                        // Cleared only once the row passes the guard, and cleared again below
                        // before the edit steps.
                        data.Clear();
                        // Insertion point, angle point and text position are each picked twice,
                        // the second pick with LEFT appended, in that order.
                        System.Drawing.Point point = Test.getWorldPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.');
                        data.Add(sStr + str_point);
                        data.Add(sStr + str_point + LEFT);

                        point = Test.getWorldPositionFromPoint(p.Value["Угол"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.');
                        data.Add(sStr + str_point);
                        data.Add(sStr + str_point + LEFT);

                        point = Test.getWorldPositionFromPoint(p.Value["Положение текста"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.');
                        data.Add(sStr + str_point);
                        data.Add(sStr + str_point + LEFT);
                        // Closes the point input after the three pairs of picks.
                        data.Add("c {ENTER}");

                        // The cone check runs after mcgrad and before the edit step, with the
                        // snapshot taken before mcgrad.
                        Test.ExecuteCommand("mcgrad", "", data);

                        testSet.handleCheckCone("Объекты", p, hids_id);


                        // The first id returned for the snapshot is selected so that "edit" opens
                        // that symbol.
                        McDbEntity mcDbEntity = Test.GetIds(hids_id)[0].GetObjectOfType<McDbEntity>();
                        McObjectManager.SelectionSet.AddToSelection(mcDbEntity.ID);
                        McObjectManager.SelectionSet.SetSelection(mcDbEntity.ID);

                        // The creation steps are dropped so that only the edit dialog steps are
                        // replayed next.
                        data.Clear();

                        bool textPolka = false;
                        if (p.Value["Текст на полке"] == "1")
                            textPolka = true;

                        // The step that clicks the "&Текст на полке" button is added when the
                        // column is not "1". OK is clicked afterwards in either case.
                        if (!textPolka)
                            data.Add(@"w Уклон/#32770/0/go>&Текст на полке/Button/0/bc0");

                        data.Add(@"w Уклон/#32770/0/go>ОК/Button/0/bc0");


                        // Runs the edit command with only the one or two dialog steps built above.
                        Test.ExecuteCommand("edit", "", data);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();

        }

        [CommandMethod("T_SYMBOLS_CREATE_TOL_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_SYMBOLS_CREATE_TOL_EX()
        {
            // Picks the "Траектория" points and fills three rich-edit fields in the tolerance
            // dialog; no check method is called afterwards.
            string[] obrezhvat = { "Траектория", "Стороны/Углы", "Допуск/База", "Линии выноски", "Значение1", "Значение2", "Значение3", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_TOL_EX);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    List<McObjectId> hids_id = Test.GetIds();
                    // Cleared in every row, because this handler has no guard on empty cells.
                    data.Clear();
                    // Points are split on ';' and each is picked twice, the second time with LEFT;
                    // an empty cell still gives one empty item.
                    string[] strArr = p.Value["Траектория"].Split(';');
                    foreach (string i in strArr)
                    {
                        System.Drawing.Point point = Test.getWorldPositionFromPoint(i);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.');
                        data.Add(sStr + str_point);
                        data.Add(sStr + str_point + LEFT);
                    }
                    // Ends the point input, so the dialog steps that follow act on the dialog that
                    // opens afterwards.
                    data.Add("c {ENTER}");
                    // Rich-edit controls 3, 4 and 5 receive the three value cells unchanged, in
                    // that order, and OK is clicked last.
                    data.Add(@"w Допуск формы и расположения поверхности/#32770/0/go>/RichEdit20W/3/st" + p.Value["Значение1"]);
                    data.Add(@"w Допуск формы и расположения поверхности/#32770/0/go>/RichEdit20W/4/st" + p.Value["Значение2"]);
                    data.Add(@"w Допуск формы и расположения поверхности/#32770/0/go>/RichEdit20W/5/st" + p.Value["Значение3"]);
                    data.Add(@"w Допуск формы и расположения поверхности/#32770/0/go>ОК/Button/0/bc0");

                    // Runs mctol with an empty argument string and the step list built for this
                    // row.
                    Test.ExecuteCommand("mctol", "", data);
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_DATID_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_SYMBOLS_CREATE_DATID_EX()
        {
            // Enters the two datum points as typed coordinates rather than screen picks.
            string[] obrezhvat = { "Точка вставки", "Положение знака", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_DATID_EX);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();
                        data.Clear();
                        // Each point is formatted as X,Y,Z with decimal commas turned into dots,
                        // prefixed with cStr and ended with ENT. For example, (1.5, 2, 0) gives "c
                        // 1.5,2,0{ENTER}".
                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        data.Add(cStr + str_point + ENT);

                        point = Test.getPositionFromPoint(p.Value["Положение знака"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        data.Add(cStr + str_point + ENT);


                        // The insertion point is entered first and the sign position second, in
                        // list order.
                        Test.ExecuteCommand("mcdatid", "", data);

                        testSet.handleCheckDatum("Объекты", p, hids_id);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_POS_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet | CommandFlags.Redraw)]
        public void test_T_SYMBOLS_CREATE_POS_EX()
        {
            // Creates the POS symbol from two typed points, checks it, then selects it and edits
            // the arrow and text through the dialog.
            string[] obrezhvat = { "Точка вставки", "Положение текста", "Текст", "Стрелка", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_POS_EX);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение текста"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();
                        // Cleared after the snapshot and again before the edit steps, so each
                        // command call receives only its own steps.
                        data.Clear();
                        Point3d point = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        data.Add(cStr + str_point + ENT);

                        point = Test.getPositionFromPoint(p.Value["Положение текста"]);
                        str_point = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        data.Add(cStr + str_point + ENT);

                        // An extra ENTER follows the two coordinate steps and completes the mcpos
                        // input.
                        data.Add("c {ENTER}");

                        Test.ExecuteCommand("mcpos", "", data);

                        // Checked before editing, so the check sees the symbol as mcpos created
                        // it.
                        testSet.handleCheck1("Объекты", p, hids_id);


                        // The first id returned for the snapshot becomes the selection that "edit"
                        // acts on.
                        McDbEntity mcDbEntity = Test.GetIds(hids_id)[0].GetObjectOfType<McDbEntity>();
                        McObjectManager.SelectionSet.AddToSelection(mcDbEntity.ID);
                        McObjectManager.SelectionSet.SetSelection(mcDbEntity.ID);



                        data.Clear();

                        // "0" to "5" each add one toolbar step with the same index; any other
                        // value adds none and leaves the arrow unchanged.
                        switch (p.Value["Стрелка"])
                        {
                            case "0":
                                data.Add(@"w Обозначение позиции/#32770/0/go>/ToolbarWindow32/0/tc0");
                                break;
                            case "1":
                                data.Add(@"w Обозначение позиции/#32770/0/go>/ToolbarWindow32/0/tc1");
                                break;
                            case "2":
                                data.Add(@"w Обозначение позиции/#32770/0/go>/ToolbarWindow32/0/tc2");
                                break;
                            case "3":
                                data.Add(@"w Обозначение позиции/#32770/0/go>/ToolbarWindow32/0/tc3");
                                break;
                            case "4":
                                data.Add(@"w Обозначение позиции/#32770/0/go>/ToolbarWindow32/0/tc4");
                                break;
                            case "5":
                                data.Add(@"w Обозначение позиции/#32770/0/go>/ToolbarWindow32/0/tc5");
                                break;
                        }
                        // The text field is filled after the arrow step, and OK is clicked last.
                        data.Add(@"w Обозначение позиции/#32770/0/go>/RICHEDIT/0/st" + p.Value["Текст"]);
                        data.Add(@"w Обозначение позиции/#32770/0/go>ОК/Button/0/bc0");

                        // No check runs after the edit, so only exceptions mark an edit failure.
                        Test.ExecuteCommand("edit", "", data);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod("T_SYMBOLS_CREATE_MARK_EX", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_SYMBOLS_CREATE_MARK_EX()
        {
            // Enters two typed points to mcmark, then sets toolbar toggles and two combo-box edit
            // fields in the dialog.
            string[] obrezhvat = { "Точка вставки", "Положение знака", "Маркирование/Клеймение", "Стрелка/Точка", "Содержание", "Способ нанесения", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", obrezhvat, T_SYMBOLS_CREATE_MARK_EX);

            List<string> data = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> hids_id = Test.GetIds();
                        // Cleared after the snapshot, so only this row's steps are replayed.
                        data.Clear();

                        // Inverted flag: point is false exactly when "Стрелка/Точка" is "1", and
                        // the toolbar step below is added only in that case.
                        bool point = true;
                        if (p.Value["Стрелка/Точка"] == "1")
                            point = false;

                        // Inverted the same way as point: a "1" in "Маркирование/Клеймение" makes
                        // cont false and adds its toolbar step.
                        bool cont = true;
                        if (p.Value["Маркирование/Клеймение"] == "1")
                            cont = false;

                        // Both texts default to the empty string, so an empty cell still produces
                        // a step that sets an empty field.
                        string stampVal = "";
                        if (p.Value["Содержание"].Length != 0)
                        {
                            stampVal = p.Value["Содержание"];
                        }

                        string stampType = "";
                        if (p.Value["Способ нанесения"].Length != 0)
                        {
                            stampType = p.Value["Способ нанесения"];
                        }

                        

                        // The insertion point and the sign position are entered as coordinate
                        // text, each ended with ENT, in that order.
                        Point3d point1 = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        string str_point = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
                        data.Add(cStr + str_point + ENT);

                        point1 = Test.getPositionFromPoint(p.Value["Положение знака"]);
                        str_point = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
                        data.Add(cStr + str_point + ENT);



                        // These toggle steps come after both points, so they act on the dialog
                        // that opens once the points are entered.
                        if (!cont)
                            data.Add(@"w Маркирование и клеймение/#32770/0/go>/ToolbarWindow32/0/tc1");
                        if (!point)
                            data.Add(@"w Маркирование и клеймение/#32770/0/go>/ToolbarWindow32/0/tc4");


                        // Combo boxes 0 and 1 receive "Содержание" and "Способ нанесения" as text
                        // typed into their edit fields, not as item indexes.
                        data.Add(@"w Маркирование и клеймение/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + stampVal);
                        data.Add(@"w Маркирование и клеймение/#32770/0/go>/ComboBox/1/go>/Edit/0/st" + stampType);

                        // The OK click is the last step, after the toggles and both text fields.
                        data.Add(@"w Маркирование и клеймение/#32770/0/go>ОК/Button/0/bc0");


                        // Runs mcmark with an empty argument string; all input comes from the step
                        // list.
                        Test.ExecuteCommand("mcmark", "", data);

                        // handleCheck1 gets the snapshot taken before mcmark ran.
                        testSet.handleCheck1("Объекты", p, hids_id);

                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }
            testSet.testCheck();
        }

        // *************************************************************************************************
        // *************************** С К Р И П Т   (T E S T T O O L)  *****************************
        // *************************************************************************************************

        #endregion
    }
}
