/*
 * Registers editor commands that each create one kind of note from rows of a test table and then
 * check what the drawing gained. Every command builds a Common from its column list and its own
 * name, walks testSet.List, takes a Test.GetIds snapshot, creates the note, passes the snapshot to
 * a handleCheck method, sends any exception to falseTestRun, and ends with testCheck. The plain
 * commands build one token string for McContext.TestExecuteCommand. The _MCAD commands set
 * properties on note objects and add them with Common.addObject. The _EX commands fill
 * testSet.DataList for Test.ExecuteCommand and carry a delayOKButton queue from one row into the
 * next.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols;
using TestTool;
using Pelvira.AplicationServices;
using Point = System.Drawing.Point;

[assembly: CommandClass(typeof(SymbolsTests.Note))]



namespace SymbolsTests
{
    /// <summary>
    /// Groups the command methods. Its only state is testSet, which each command replaces at its
    /// start and uses until its final testCheck call.
    /// </summary>
    class Note
    {
        /// <summary>
        /// Prefixes for _EX script entries. cStr goes before typed coordinates and the closing ENT,
        /// wStr before window-path steps, and sStr before the integer X,Y pairs from
        /// getWorldPositionFromPoint.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        /// <summary>
        /// ENT closes a run of extra leader picks, and LEFT is appended to the second copy of every
        /// pick pair.
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Shared by all commands. Each command assigns a fresh Common here, so the rows, current
        /// row and results belong to whichever command ran last.
        /// </summary>
        private Common testSet;

        private const string T_NOTE_CREATE = "T_NOTE_CREATE";
        /// <summary>
        /// Prints the seven plain command names with their numbers. It reads no table and runs no
        /// check.
        /// </summary>
        [CommandMethod(T_NOTE_CREATE, CommandFlags.UsePickSet)]
        public void test000()
        {
            McContext.ShowNotification("001 T_NOTE_CREATE_NOTE - Нет. Создание универсальной выноски");
            McContext.ShowNotification("002 T_NOTE_CREATE_NOTEC - Нет. Создание гребенчатой выноски");
            McContext.ShowNotification("003 T_NOTE_CREATE_NOTEH - Нет. Создание цепной выноски");
            McContext.ShowNotification("004 T_NOTE_CREATE_NOTEK - Нет. Создание узловой выноски");
            McContext.ShowNotification("005 T_NOTE_CREATE_NOTEM - Нет. Создание многослойных конструкций выноски");
            McContext.ShowNotification("006 T_NOTE_CREATE_NOTEP - Нет. Создание позиционной выноски");
            McContext.ShowNotification("007 T_NOTE_CREATE_NOTES - Нет. Создание узловой секущей выноски");
        }
        #region T_NOTE_CREATE_NOTE Создание универсальной выноски
        private const string T_NOTE_CREATE_NOTE = "T_NOTE_CREATE_NOTE";
        [CommandMethod(T_NOTE_CREATE_NOTE, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTE()
        {
            // Column names for this command's table. Every key read from p.Value below appears in
            // this list, so renaming a column means changing both places.
            var headers = new string[] {"Точка вставки",
                                        "Тип",
                                        "Тексты",
                                        "Выноски",
                                        "Притупление",
                                        "Стрелка",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Последняя строка без полки",
                                        "Выравнивание",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The first argument, "Объекты", is the same column name later passed to
            // handleCheckFull for this row's check.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTE);
            // One pass per table row. A failure in one row is caught inside the loop, so the
            // remaining rows still run.
            foreach (Param p in testSet.List)
            {
                // Called first for every row, including rows skipped by the empty-cell test below.
                testSet.showRow();
                try
                {
                    // Both cells are required. A row with an empty insertion point or empty leader
                    // list is skipped silently, with no command, no check and no falseTestRun.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        // The id snapshot is taken before the command runs, so handleCheckFull
                        // receives the ids that existed before this row's note was created.
                        List<McObjectId> before = Test.GetIds();
                        string str = "";
                        // Only leaders[0] is used in this path. Any further ';'-separated entries
                        // in the cell are ignored.
                        string[] leaders = p.Value["Выноски"].Split(';');
                        Point3d pnt = Test.getPositionFromPoint(leaders[0]);
                        // ToString follows the current culture. Replacing ',' with '.' keeps ','
                        // free as the coordinate separator. For example, X=12,5 (comma decimal),
                        // Y=3, Z=0 gives the token "pt=12.5,3,0 ".
                        str += "pt=" + pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.') + ' ';
                        // The insertion point is added after the first leader point, so the token
                        // order is leader point, then insertion point.
                        pnt = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        str += "pt=" + pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.') + ' ';

                        // An empty or unknown type falls to the same entry as "0". Types "2", "3"
                        // and "4" each send the type "0" entry first and then one more entry of
                        // their own.
                        switch (p.Value["Тип"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x806E,1 "; // иначе это чек не установится
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x8074,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x806E,1 ";
                                str += "WM=DLG/0x8CA0,0x402,0x80A4,1 ";
                                break;
                            case "3":
                                str += "WM=DLG/0x8CA0,0x402,0x806E,1 ";
                                str += "WM=DLG/0x8CA0,0x402,0x80A3,1 ";
                                break;
                            case "4":
                                str += "WM=DLG/0x8CA0,0x402,0x806E,1 ";
                                str += "WM=DLG/0x8CA0,0x402,0x80A9,1 ";
                                break;
                        }


                        // Each of the three flags below is always sent, either as 1 or 0. Any cell
                        // value other than "1", including an empty one, sends 0.
                        if (p.Value["Многострочный текст"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,0 ";
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,0 ";
                        }
                        if (p.Value["Последняя строка без полки"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x6D,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x6D,0 ";
                        }
                        // Recognised arrow codes are "0", "1", "2", "5" and "6". Any other value,
                        // including an empty one, is treated like "0".
                        switch (p.Value["Стрелка"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C79,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7A,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7D,1 ";
                                break;
                            case "5":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7B,1 ";
                                break;
                            case "6":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7C,1 ";
                                break;
                        }

                        // Alignment codes "0", "1" and "2" each select one entry. Anything else
                        // falls back to the "0" entry.
                        switch (p.Value["Выравнивание"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }

                        #region натупление
                        // Unlike the other flags, this one is addressed to 0x8CA1 rather than
                        // 0x8CA0. Like them, it is sent explicitly as 1 for "1" and 0 otherwise.
                        if (p.Value["Притупление"] == "1")
                        {
                            str += "WM=DLG/0x8CA1,0x402,0x3A,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA1,0x402,0x3A,0 ";
                        }

                        #endregion
                        #region тексты
                        // Texts are ';'-separated. The first always goes to field 0x1F40, and each
                        // further text goes to the next numbered field.
                        string[] values = p.Value["Тексты"].Split(';');
                        if (values.Length == 0)
                        {
                            str += "WM=DLG/0x1F40,WM_SETTEXT,0,\"" + p.Value["Тексты"] + "\" ";
                        }
                        else
                        {
                            str += "WM=DLG/0x1F40,WM_SETTEXT,0,\"" + values[0] + "\" ";
                            // 8000 is 0x1F40, the same field the first text was written to. The
                            // counter is incremented before each further text is formatted.
                            int current = 8000;
                            for (int j = 1; j < values.Length; j++)
                            {
                                // Before each extra text, a WM_COMMAND with 0x61 is sent to
                                // 0x8CA0. The SETTEXT for the next field id follows right after
                                // it.
                                str += "WM=DLG/0x8CA0,WM_COMMAND,0x61,0 ";

                                // Worked example: Тексты "A;B;C" gives A to 0x1F40, then a command
                                // plus B to 0x1F41 (8001), then a command plus C to 0x1F42 (8002).
                                current = Convert.ToInt32(current) + 1;
                                string fieldId = "0x" + current.ToString("X");
                                str += "WM=DLG/" + fieldId + ",WM_SETTEXT,0,\"" + values[j] + "\" "; // не чек!!
                            }
                        }
                        #endregion
                        // The closing IDOK command must be the last token, because every dialog
                        // setting above has to be queued before it.
                        str += "WM=DLG,WM_COMMAND,IDOK ";
                        // Shows the exact command name and token string before running them, so a
                        // failing row can be matched to what was sent.
                        McContext.ShowNotification("note " + str);
                        // Runs the "note" command with the built string as its input script.
                        McContext.TestExecuteCommand("note", str); //IDOK

                        // This command alone uses handleCheckFull. Every other command calls
                        // handleCheck1 with the same three arguments.
                        testSet.handleCheckFull("Объекты", p, before);
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the row, whether from point resolution, parsing or the
                    // command itself, is reported here, and the loop moves on to the next row.
                    testSet.falseTestRun(e);
                }
            }
            // Called once after all rows, so it covers the results of the whole table.
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEC Создание гребенчатой выноски
        private const string T_NOTE_CREATE_NOTEC = "T_NOTE_CREATE_NOTEC";
        [CommandMethod(T_NOTE_CREATE_NOTEC, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEC()
        {
            var headers = new string[] {"Точка вставки",
                                        "Полка",
                                        "Тексты",
                                        "Стрелка",
                                        "Выноски",
                                        "Шаг угла наклона",
                                        "Объекты",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Ориентация гребня",
                                        "Выравнивание",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The table uses the same check column as the universal note, but its headers add a
            // shelf point and comb settings.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEC);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Rows need both an insertion point and leaders. Other rows are skipped
                    // without a check.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";
                        string[] leaders = p.Value["Выноски"].Split(';');
                        // Unlike the universal note, every leader entry becomes its own pt token,
                        // in the order it appears in the cell.
                        foreach (string s in leaders)
                        {
                            Point3d pnt = Test.getPositionFromPoint(s);
                            str += "pt=" + pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.') + ' ';
                        }
                        // Placed between the leader points and the insertion and shelf points that
                        // follow, with an empty value.
                        str += "opt= "; // EMPTY!!

                        // After the leaders, the insertion point comes first and the shelf point
                        // from Полка second. The order matters because the tokens are positional.
                        Point3d p1 = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        str += "pt=" + p1.X.ToString().Replace(',', '.') + ',' + p1.Y.ToString().Replace(',', '.') + ',' + p1.Z.ToString().Replace(',', '.') + ' ';
                        Point3d p2 = Test.getPositionFromPoint(p.Value["Полка"]);
                        str += "pt=" + p2.X.ToString().Replace(',', '.') + ',' + p2.Y.ToString().Replace(',', '.') + ',' + p2.Z.ToString().Replace(',', '.') + ' ';

                        // Only the multiline and frame flags are sent here. Each is 1 when the
                        // cell is "1" and 0 otherwise.
                        if (p.Value["Многострочный текст"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,0 ";
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,0 ";
                        }
                        // Same arrow mapping as the other plain commands: codes 0, 1, 2, 5 and 6,
                        // with everything else treated as 0.
                        switch (p.Value["Стрелка"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C79,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7A,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7D,1 ";
                                break;
                            case "5":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7B,1 ";
                                break;
                            case "6":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7C,1 ";
                                break;
                        }

                        switch (p.Value["Выравнивание"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }

                        #region тексты
                        // Texts are split on ';' and written to consecutive fields with no command
                        // in between, unlike the universal note.
                        string[] values = p.Value["Тексты"].Split(';');
                        if (values.Length == 0)
                        {
                            str += "WM=DLG/0x15C0,WM_SETTEXT,0,\"" + p.Value["Тексты"] + "\" ";
                        }
                        else
                        {
                            // 5568 is 0x15C0. The id is formatted before the increment, so "A;B;C"
                            // goes to 0x15C0, 0x15C1 and 0x15C2.
                            int current = 5568;
                            for (int j = 0; j < values.Length; j++)
                            {
                                string fieldId = "0x" + current.ToString("X");
                                current = Convert.ToInt32(current) + 1;
                                str += "WM=DLG/" + fieldId + ",WM_SETTEXT,0,\"" + values[j] + "\" ";
                            }
                        }
                        #endregion
                        // The closing IDOK command is appended after every field so the dialog is
                        // confirmed last.
                        str += "WM=DLG,WM_COMMAND,IDOK ";
                        McContext.ShowNotification("notec " + str);
                        McContext.TestExecuteCommand("notec", str); //IDOK

                        // Checks the drawing against the snapshot taken before the command ran.
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEH Создание цепной выноски
        private const string T_NOTE_CREATE_NOTEH = "T_NOTE_CREATE_NOTEH";
        [CommandMethod(T_NOTE_CREATE_NOTEH, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEH()
        {
            var headers = new string[] {"Точка вставки",
                                        "Тексты",
                                        "Выравнивание",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Стрелка",
                                        "Выноски",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The chain note table has no shelf point. Its leaders are given as object and point
            // pairs.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEH);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {

                    // Both the insertion point and the leader cell must be non-empty for the row
                    // to run.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";
                        Point3d pnt;
                        string objstr;
                        // Each ';'-separated entry is expected to be an "object,point" pair. Only
                        // the part before the first comma is used here.
                        string[] leaders = p.Value["Выноски"].Split(';');
                        str += "objset=";                       
                        // Example: Выноски "L1,P1;L2,P2" gives "objset=L1,L2,". The loop always
                        // leaves one trailing comma.
                        for (int i = 0; i < leaders.Length; i++)
                        {
                            string[] pnts = leaders[i].Split(',');
                            str += pnts[0] + ',';
                        }
                        // Strips that single trailing comma. With one entry "L1,P1" the result is
                        // "objset=L1".
                        str = str.Remove(str.LastIndexOf(','), 1);
                        str += " opt= "; // EMPTY!!

                        // The insertion point is the only pt token, and it comes after the object
                        // set and the empty option.
                        pnt = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        str += "pt=" + objstr + ' ';

                        if (p.Value["Многострочный текст"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,0 ";
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,0 ";
                        }
                        // Arrow and alignment use the same control ids and fallbacks as the other
                        // plain commands.
                        switch (p.Value["Стрелка"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C79,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7A,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7D,1 ";
                                break;
                            case "5":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7B,1 ";
                                break;
                            case "6":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7C,1 ";
                                break;
                        }

                        switch (p.Value["Выравнивание"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }

                        #region тексты
                        // Chain note texts start at a different field than the comb note.
                        string[] values = p.Value["Тексты"].Split(';');
                        if (values.Length == 0)
                        {
                            str += "WM=DLG/0x15C9,WM_SETTEXT,0,\"" + p.Value["Тексты"] + "\" ";
                        }
                        else
                        {
                            // 5577 is 0x15C9. For example, "A;B" writes A to 0x15C9 and B to
                            // 0x15CA.
                            int current = 5577;
                            for (int j = 0; j < values.Length; j++)
                            {
                                string fieldId = "0x" + current.ToString("X");
                                current = Convert.ToInt32(current) + 1;

                                str += "WM=DLG/" + fieldId + ",WM_SETTEXT,0,\"" + values[j] + "\" ";
                            }
                        }
                        #endregion
                        // No trailing space here, so this is the final token of the script.
                        str += "WM=DLG,WM_COMMAND,IDOK";
                        McContext.ShowNotification("noteh " + str);
                        McContext.TestExecuteCommand("noteh", str); //IDOK

                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEK Создание узловой выноски
        private const string T_NOTE_CREATE_NOTEK = "T_NOTE_CREATE_NOTEK";
        [CommandMethod(T_NOTE_CREATE_NOTEK, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEK()
        {
            var headers = new string[] {"Точка полки",
                                        "Центр овала",
                                        "Размер овала(точка)",
                                        "Выравнивание",
                                        "Шаг угла наклона",
                                        "Номер узла",
                                        "Номер листа",
                                        "Адрес узла",
                                        "Объекты",
                                        "Количество",
                                        "Образец",
                                        "Коментарий"};
            // The knot note table is keyed by shelf point and oval centre instead of an insertion
            // point. Its count column is named "Количество".
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEK);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the shelf point and the oval centre must be present. Other rows are
                    // skipped.
                    if (p.Value["Точка полки"].Length != 0 && p.Value["Центр овала"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";
                        // Points are sent in the order oval centre, oval size point, shelf point.
                        // The size point is resolved like any other point cell.
                        Point3d p1 = Test.getPositionFromPoint(p.Value["Центр овала"]);
                        str += "pt=" + p1.X.ToString().Replace(',', '.') + ',' + p1.Y.ToString().Replace(',', '.') + ',' + p1.Z.ToString().Replace(',', '.') + ' ';
                        Point3d p2 = Test.getPositionFromPoint(p.Value["Размер овала(точка)"]);
                        str += "pt=" + p2.X.ToString().Replace(',', '.') + ',' + p2.Y.ToString().Replace(',', '.') + ',' + p2.Z.ToString().Replace(',', '.') + ' ';
                        Point3d p3 = Test.getPositionFromPoint(p.Value["Точка полки"]);
                        str += "pt=" + p3.X.ToString().Replace(',', '.') + ',' + p3.Y.ToString().Replace(',', '.') + ',' + p3.Z.ToString().Replace(',', '.') + ' ';
                        // Alignment uses the same mapping as the other commands, with anything but
                        // 1 or 2 treated as 0.
                        switch (p.Value["Выравнивание"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }
                        // The three text cells are inserted raw between quotes into fixed fields.
                        // An empty cell sends an empty string.
                        string Knot = p.Value["Номер узла"];
                        str += "WM=DLG/0x15CD,WM_SETTEXT,0,\"" + Knot + "\" ";
                        string Addr = p.Value["Адрес узла"];
                        str += "WM=DLG/0x15D1,WM_SETTEXT,0,\"" + Addr + "\" ";
                        string Sheet = p.Value["Номер листа"];
                        str += "WM=DLG/0x15CE,WM_SETTEXT,0,\"" + Sheet + "\" ";
                        // Maps the step cell to a combo box index. "0" and "Произвольный" both
                        // give index 0, and 15, 30, 45 and 90 give 1 to 4. Any other value adds no
                        // token, so the combo box is not set.
                        switch (p.Value["Шаг угла наклона"])
                        {
                            case "0":
                            case "Произвольный":
                                str += "WM=DLG/0x15CF,CB_SETCURSEL,0 ";
                                break;
                            case "15":
                                str += "WM=DLG/0x15CF,CB_SETCURSEL,1 ";
                                break;
                            case "30":
                                str += "WM=DLG/0x15CF,CB_SETCURSEL,2 ";
                                break;
                            case "45":
                                str += "WM=DLG/0x15CF,CB_SETCURSEL,3 ";
                                break;
                            case "90":
                                str += "WM=DLG/0x15CF,CB_SETCURSEL,4 ";
                                break;
                        }
                        // The closing IDOK command goes last so every field and selection above is
                        // applied first.
                        str += "WM=DLG,WM_COMMAND,IDOK";//IDOK
                        
                        McContext.ShowNotification("notek " + str);
                        McContext.TestExecuteCommand("notek", str); //IDOK

                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEM Создание многослойных конструкций выноски
        private const string T_NOTE_CREATE_NOTEM = "T_NOTE_CREATE_NOTEM";
        [CommandMethod(T_NOTE_CREATE_NOTEM, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEM()
        {
            var headers = new string[] {"Точка вставки",
                                        "Положение полки",
                                        "Стрелка",
                                        "Выравнивание",
                                        "Тексты",
                                        "Граница первой строки",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Последняя строка без полки",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // This multilayer table has a first-line boundary flag and a fixed block of text
            // fields.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEM);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the insertion point is required. A blank shelf cell still reaches
                    // getPositionFromPoint.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";
                        Point3d pnt = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        str += "pt=" + pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.') + ' ';
                        // The shelf position is sent as the second point, after the insertion
                        // point.
                        pnt = Test.getPositionFromPoint(p.Value["Положение полки"]);
                        str += "pt=" + pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.') + ' ';
                        // This arrow switch also accepts "8", which no other plain command maps.
                        // It targets a different control id from the other codes.
                        switch (p.Value["Стрелка"]) //задание стрелки
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C79,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7A,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7D,1 ";
                                break;
                            case "5":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7B,1 ";
                                break;
                            case "6":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7C,1 ";
                                break;
                            case "8":
                                str += "WM=DLG/0x8CA0,0x402,0x14A7,1 ";
                                break;
                        }
                        switch (p.Value["Выравнивание"]) // вырсвнивание комментариев
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }
                        if (p.Value["Многострочный текст"] == "1") // многострочный та
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,0 ";
                        }
                        if (p.Value["Рамка"] == "1") // рамка галочка
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,0 ";
                        }
                        // Like the other flags, both this one and the boundary flag below are sent
                        // explicitly as 1 or 0.
                        if (p.Value["Последняя строка без полки"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x6D,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x6D,0 ";
                        }
                        if (p.Value["Граница первой строки"] == "1") //прекращение границы первой пол
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x3B,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x3B,0 ";
                        }
                        // 36100 is 0x8D04. This loop first sends "" to the five fields 0x8D04
                        // through 0x8D08, so fields that this row's texts do not reach are
                        // cleared.
                        int current = 36100;
                        for (int j = 0; j < 5; j++) //заполнение полей текста пустым ""
                        {
                            string fieldId = "0x" + current.ToString("X");
                            current = Convert.ToInt32(current) + 1;

                            str += "WM=DLG/" + fieldId + ",WM_SETTEXT,0,\"\" ";
                        }
                        string[] values = p.Value["Тексты"].Split(';'); // заполнение полей текста текстом из экселя
                        if (values.Length == 0)
                        {
                            str += "WM=DLG/0x8D04,WM_SETTEXT,0,\"" + p.Value["Тексты"] + "\" ";
                        }
                        else
                        {
                            // The counter is reset to the first field and the texts are written
                            // over the cleared block. Example: "A;B" sets 0x8D04=A and 0x8D05=B,
                            // and 0x8D06 to 0x8D08 stay "". A sixth text would go to 0x8D09.
                            current = 36100;
                            for (int j = 0; j < values.Length; j++)
                            {
                                string fieldId = "0x" + current.ToString("X");
                                current = Convert.ToInt32(current) + 1;

                                str += "WM=DLG/" + fieldId + ",WM_SETTEXT,0,\"" + values[j] + "\" ";
                            }
                        }
                        str += "WM=DLG,WM_COMMAND,IDOK";
                        McContext.ShowNotification("notem " + str);
                        McContext.TestExecuteCommand("notem", str); //IDOK
                       
                        // Checks the table row against the ids captured before the command ran.
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEP Создание позиционной выноски
        private const string T_NOTE_CREATE_NOTEP = "T_NOTE_CREATE_NOTEP";
        [CommandMethod(T_NOTE_CREATE_NOTEP, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEP()
        {
            var headers = new string[] {"Точка вставки",
                                        "Текст1",
                                        "Текст2",
                                        "Выравнивание",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Шаг угла наклона",
                                        "Стрелка",
                                        "Выноски",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The positional note has two fixed text cells, Текст1 and Текст2, instead of a ';'
            // list.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEP);
            
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the insertion point and the leader cell must be set.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string[] leaders = p.Value["Выноски"].Split(';');
                        string str = "";
                        Point3d pnt;
                        string objstr = "";
                        // Unlike the universal note, the insertion point is sent first and the
                        // leader point second.
                        pnt = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        str += "pt=" + objstr + ' ';

                        // The whole Выноски cell is resolved as one point, so this path expects a
                        // single point reference in that cell.
                        pnt = Test.getPositionFromPoint(p.Value["Выноски"]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        str += "pt=" + objstr + ' ';

                        switch (p.Value["Стрелка"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C79,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7A,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7D,1 ";
                                break;
                            case "5":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7B,1 ";
                                break;
                            case "6":
                                str += "WM=DLG/0x8CA0,0x402,0x9C7C,1 ";
                                break;
                        }

                        switch (p.Value["Выравнивание"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }

                        if (p.Value["Многострочный текст"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x14F0,0 ";
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,1 ";
                        }
                        else
                        {
                            str += "WM=DLG/0x8CA0,0x402,0x5B,0 ";
                        }
                        // The same step mapping as the knot note, sent to combo box 0x15E8.
                        // Unlisted values send nothing.
                        switch (p.Value["Шаг угла наклона"])
                        {
                            case "0":
                            case "Произвольный":
                                str += "WM=DLG/0x15E8,CB_SETCURSEL,0 ";
                                break;
                            case "15":
                                str += "WM=DLG/0x15E8,CB_SETCURSEL,1 ";
                                break;
                            case "30":
                                str += "WM=DLG/0x15E8,CB_SETCURSEL,2 ";
                                break;
                            case "45":
                                str += "WM=DLG/0x15E8,CB_SETCURSEL,3 ";
                                break;
                            case "90":
                                str += "WM=DLG/0x15E8,CB_SETCURSEL,4 ";
                                break;
                        }
                        // Текст1 and Текст2 go to two adjacent fields as they are. Empty cells
                        // send empty strings.
                        string str1 = p.Value["Текст1"];
                        str += "WM=DLG/0x15E6,WM_SETTEXT,0,\"" + str1 + "\" ";
                        string str2 = p.Value["Текст2"];
                        str += "WM=DLG/0x15E7,WM_SETTEXT,0,\"" + str2 + "\" ";
                        str += " WM=DLG,WM_COMMAND,IDOK"; //IDOK

                        // The notification shows the full script, including the leading space
                        // before the closing IDOK command.
                        McContext.ShowNotification("notep " + str);
                        McContext.TestExecuteCommand("notep", str); //IDOK

                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTES Создание узловой секущей выноски
        private const string T_NOTE_CREATE_NOTES = "T_NOTE_CREATE_NOTES";
        [CommandMethod(T_NOTE_CREATE_NOTES, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTES()
        {
            var headers = new string[] {"Точка полки",
                                        "Первый штрих(точка)",
                                        "Второй штрих(точка)",
                                        "Один штрих",
                                        "Выравнивание",
                                        "Номер узла",
                                        "Номер листа",
                                        "Адрес узла",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The secant note table gives each stroke as an "object,point" pair.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTES);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the shelf point is checked. The stroke cells are split without a guard.
                    if (p.Value["Точка полки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";
                        Point3d pnt;
                        string objstr = "";
                        // The stroke cell is split on ','. [0] is the object name and [1] the
                        // point reference. Example: "L1,P2" gives "obj=L1,pt=x,y,z". A cell
                        // without a comma throws IndexOutOfRangeException, and the row goes to
                        // falseTestRun.
                        string[] new1 = p.Value["Первый штрих(точка)"].Split(',');
                        pnt = Test.getPositionFromPoint(new1[1]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        str += "obj=" + new1[0] + ",pt=" + objstr + ' ';
                        string[] new2 = p.Value["Второй штрих(точка)"].Split(',');
                        pnt = Test.getPositionFromPoint(new2[1]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        str += "obj=" + new2[0] + ",pt=" + objstr + ' ';                      
                        // The shelf point is sent last, after both stroke object and point pairs.
                        pnt = Test.getPositionFromPoint(p.Value["Точка полки"]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        str += "pt=" + objstr + ' ';
                        // "1" selects 0x9CD0. "0" and every other value, including an empty one,
                        // select 0x9CD1.
                        switch (p.Value["Один штрих"])
                        {
                            case "0":
                                str += "WM=DLG/0x8CA0,0x402,0x9CD1,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9CD0,1 ";
                                break;
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9CD1,1 ";
                                break;
                        }
                        switch (p.Value["Выравнивание"])
                        {
                            case "0":
                            default:
                                str += "WM=DLG/0x8CA0,0x402,0x9C7F,1 ";
                                break;
                            case "1":
                                str += "WM=DLG/0x8CA0,0x402,0x9C80,1 ";
                                break;
                            case "2":
                                str += "WM=DLG/0x8CA0,0x402,0x9C81,1 ";
                                break;
                        }
                        // The node number, address and sheet go to three separate fixed fields, in
                        // that order.
                        string Knot = p.Value["Номер узла"];
                        str += "WM=DLG/0x15DA,WM_SETTEXT,0,\"" + Knot + "\" ";
                        string Addr = p.Value["Адрес узла"];
                        str += "WM=DLG/0x15D9,WM_SETTEXT,0,\"" + Addr + "\" ";
                        string Sheet = p.Value["Номер листа"];
                        str += "WM=DLG/0x15DB,WM_SETTEXT,0,\"" + Sheet + "\" ";
                        str += "WM=DLG,WM_COMMAND,IDOK";
                        McContext.ShowNotification("notes " + str);
                        McContext.TestExecuteCommand("notes", str); //IDOK

                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTE_MCAD Создание универсальной выноски
        private const string T_NOTE_CREATE_NOTE_MCAD = "T_NOTE_CREATE_NOTE_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTE_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTE_MCAD()
        {
            var headers = new string[] {"Точка вставки",
                                        "Тип",
                                        "Тексты",
                                        "Выноски",
                                        "Притупление",
                                        "Стрелка",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Последняя строка без полки",
                                        "Выравнивание",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The _MCAD variants create the note directly through the object model instead of
            // through the dialog, using the same table columns.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTE_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The universal note needs both an insertion point and leaders. Other rows are
                    // skipped.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        // Built in memory and set up field by field. It reaches the drawing only
                        // through Common.addObject at the end.
                        McNote note = new McNote();
                        Point3d insert = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        // Origin must be set before the segments are added, because each
                        // AddSegment call below reads note.Origin as its end point.
                        note.Origin = insert;
                        McBaseLeader lead = note.Leader;
                        // A leader cell holding only spaces passes the Length test above but is
                        // skipped here, so the note gets no segments.
                        if (p.Value["Выноски"].Trim() != "")
                        {
                            string[] leaders = p.Value["Выноски"].Split(';');
                            foreach (string s in leaders)
                            {
                                Point3d p1 = Test.getPositionFromPoint(s);
                                // Each leader entry becomes one segment from its point to the note
                                // origin. Example: "P1;P2" gives two segments ending at the
                                // origin.
                                lead.AddSegment(p1, note.Origin);
                            }
                            // Arrows are applied once, after all segments exist, with a fixed 5.0
                            // argument. Int32.Parse throws on an empty or non-numeric Стрелка
                            // cell.
                            lead.SetArrows((Arrows)Int32.Parse(p.Value["Стрелка"]), 5.0);
                        }
                        // The arrow code is also stored on the note itself. It is cast straight to
                        // Arrows, so the table must use the enum's numeric values.
                        note.Arrow = (Arrows)Int32.Parse(p.Value["Стрелка"]);
                        // Only "1" turns dulling on. Any other integer turns it off, and a
                        // non-numeric value throws.
                        note.IsDulling = Int32.Parse(p.Value["Притупление"]) == 1;
                        note.Type = (McNote.NoteType)Int32.Parse(p.Value["Тип"]);
                        // Clears any default items so the note holds only this row's texts.
                        note.Items.Clear();
                        if (p.Value["Тексты"].Trim() != "")
                        {
                            string[] txt = p.Value["Тексты"].Split(';');
                            // Type 0 keeps two texts, type 1 keeps all of them, and every other
                            // type keeps one. The count is then capped at the number of texts.
                            // Example: type 0 with "A;B;C" keeps A and B; type 0 with "A" keeps A.
                            int count = 1;
                            if (Int32.Parse(p.Value["Тип"]) == 0)
                                count = 2;
                            if (Int32.Parse(p.Value["Тип"]) == 1)
                                count = txt.Length;
                            if (count > txt.Length)
                                count = txt.Length;
                            for (int i = 0; i < count; i++)
                            {
                                note.Items.Add(txt[i]);
                                // Alignment is set on the item just added. "1" gives Center, "2"
                                // gives Right, and anything else, including empty, gives Left.
                                if (p.Value["Выравнивание"] == "1")
                                    note.Items[note.Items.Count - 1].HorizontalAligment = HorizTextAlign.Center;
                                else if (p.Value["Выравнивание"] == "2")
                                    note.Items[note.Items.Count - 1].HorizontalAligment = HorizTextAlign.Right;
                                else
                                    note.Items[note.Items.Count - 1].HorizontalAligment = HorizTextAlign.Left;
                            }
                        }
                        // Adds the note's database entity to the drawing. The check then compares
                        // the drawing against the earlier snapshot.
                        Common.addObject(note.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEC_MCAD Создание гребенчатой выноски
        private const string T_NOTE_CREATE_NOTEC_MCAD = "T_NOTE_CREATE_NOTEC_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTEC_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEC_MCAD()
        {

            var headers = new string[] {"Точка вставки",
                                        "Полка",
                                        "Тексты",
                                        "Стрелка",
                                        "Выноски",
                                        "Шаг угла наклона",
                                        "Объекты",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Ориентация гребня",
                                        "Выравнивание",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The comb note is created directly, with Start at the insertion point and End at the
            // shelf.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEC_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the insertion point is required here. A blank leader cell simply
                    // produces no segments.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        McNoteComb lead = new McNoteComb();
                        // The shelf point becomes End and the insertion point becomes Start.
                        lead.End = Test.getPositionFromPoint(p.Value["Полка"]);
                        lead.Start = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        // The arrow code is parsed and cast. An empty or non-numeric cell throws,
                        // and the row is reported as failed.
                        lead.Arrow = (Arrows)Int32.Parse(p.Value["Стрелка"]);
                        string[] txt = p.Value["Тексты"].Split(';');
                        // FirstLine is assigned txt[0] on every pass and SecondLine only when i is
                        // 1, so only the first two texts are used. Example: "A;B;C" gives A and B.
                        for (int i = 0; i < txt.Length; i++)
                        {
                            lead.FirstLine = txt[0];
                            if (i == 1) lead.SecondLine = txt[i];
                        }
                        // The alignment number is cast straight to HorizTextAlign, so it must be a
                        // valid enum value.
                        lead.Align = (HorizTextAlign)Int32.Parse(p.Value["Выравнивание"]);
                        McBaseLeader leader = lead.Leader;
                        if (p.Value["Выноски"].Trim() != "")
                        {
                            string[] leaders = p.Value["Выноски"].Split(';');
                            foreach (string s in leaders)
                            {
                                Point3d ins = Test.getPositionFromPoint(p.Value["Точка вставки"]); // совпадает с Start
                                Point3d p1 = Test.getPositionFromPoint(s);
                                // Both segment ends are assigned again after AddSegment. Each
                                // segment runs from its leader point to the freshly resolved
                                // insertion point.
                                McBLSegment bLSegment = leader.AddSegment(p1, ins);
                                bLSegment.Start = p1;
                                bLSegment.End = ins;
                            }
                            // Arrows are set once, after every segment has been added.
                            leader.SetArrows((Arrows)Int32.Parse(p.Value["Стрелка"]), 5.0);
                        }
                        // The step is parsed with Double.Parse without a guard. An empty cell or a
                        // word such as "Произвольный" throws, and the row goes to falseTestRun.
                        lead.LineAngleStep = Test.DegreeToRadian(Double.Parse(p.Value["Шаг угла наклона"]));
                        Common.addObject(lead.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEH_MCAD Создание цепной выноски
        private const string T_NOTE_CREATE_NOTEH_MCAD = "T_NOTE_CREATE_NOTEH_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTEH_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEH_MCAD()
        {
            var headers = new string[] {"Точка вставки",
                                        "Тексты",
                                        "Выравнивание",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Стрелка",
                                        "Выноски",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The chain note is created directly. Its leader cell uses "object,point" pairs like
            // the plain chain command.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEH_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        McNoteChain lead = new McNoteChain();
                        // Origin is set first because each AddSegment below uses lead.Origin as
                        // the segment end.
                        lead.Origin = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        lead.Align = (HorizTextAlign)Int32.Parse(p.Value["Выравнивание"]);
                        McBaseLeader leader = lead.Leader;
                        if (p.Value["Выноски"].Trim() != "")
                        {
                            // Splitting on both ',' and ';' flattens the pairs, so the odd indices
                            // are the point parts. Example: "L1,P1;L2,P2" gives [L1,P1,L2,P2], and
                            // i = 1, 3 picks P1 and P2.
                            string[] leaders = p.Value["Выноски"].Split(',', ';');
                            for (int i = 1; i < leaders.Length; i = i + 2)
                            {
                                string s = leaders[i];
                                Point3d p1 = Test.getPositionFromPoint(s);
                                leader.AddSegment(p1, lead.Origin);
                            }
                            // Arrows are applied after every segment has been added.
                            leader.SetArrows((Arrows)Int32.Parse(p.Value["Стрелка"]), 5.0);
                        }
                        lead.Arrow = (Arrows)Int32.Parse(p.Value["Стрелка"]);
                        // The first text becomes FirstLine, and the second, if present, becomes
                        // SecondLine. Later texts are ignored, and an empty cell gives an empty
                        // FirstLine.
                        string[] txt = p.Value["Тексты"].Split(';');
                        lead.FirstLine = txt[0];
                        if (txt.Length > 1)
                        {
                            lead.SecondLine = txt[1];
                        }
                        // Adds the chain note entity. The check then compares the drawing against
                        // the pre-row snapshot.
                        Common.addObject(lead.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEK_MCAD Создание узловой выноски
        private const string T_NOTE_CREATE_NOTEK_MCAD = "T_NOTE_CREATE_NOTEK_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTEK_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEK_MCAD()
        {
            var headers = new string[] {"Точка полки",
                                        "Центр овала",
                                        "Размер овала(точка)",
                                        "Выравнивание",
                                        "Шаг угла наклона",
                                        "Номер узла",
                                        "Номер листа",
                                        "Адрес узла",
                                        "Объекты",
                                        "Количество",
                                        "Образец",
                                        "Коментарий"};
            // The knot note is created directly from its centre, shelf, size point and text cells.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEK_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the shelf point is required. Every other cell is read unguarded.
                    if (p.Value["Точка полки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        McNoteKnot lead = new McNoteKnot();
                        lead.Center = Test.getPositionFromPoint(p.Value["Центр овала"]);
                        lead.Rack = Test.getPositionFromPoint(p.Value["Точка полки"]);
                        // An empty step cell or "Произвольный" gives 0 degrees. Any other value
                        // must parse as a double, or the row fails.
                        double degr = 0.0;
                        if (p.Value["Шаг угла наклона"].Length != 0 && p.Value["Шаг угла наклона"] != "Произвольный")
                            degr = Double.Parse(p.Value["Шаг угла наклона"]);
                        // The degree value is stored through Test.DegreeToRadian.
                        lead.DAngl = Test.DegreeToRadian(degr);
                        lead.Align = (HorizTextAlign)Int32.Parse(p.Value["Выравнивание"]);
                        lead.Knot = p.Value["Номер узла"];
                        lead.Note = p.Value["Адрес узла"];
                        lead.Sheet = p.Value["Номер листа"];
                        // The radii are the absolute offsets of the size point from the centre.
                        // Example: centre (10,10) and size point (15,13) give XRadius 5 and
                        // YRadius 3.
                        lead.XRadius = Math.Abs(Test.getPositionFromPoint(p.Value["Размер овала(точка)"]).X - lead.Center.X);
                        lead.YRadius = Math.Abs(Test.getPositionFromPoint(p.Value["Размер овала(точка)"]).Y - lead.Center.Y);
                        // Equal radii mark the note as a circle. (15,15) against centre (10,10)
                        // gives 5 and 5, so Circle is true. The comparison is exact floating-point
                        // equality.
                        if (lead.XRadius == lead.YRadius)
                            lead.Circle = true;
                        else
                            lead.Circle = false;
                        // Adds the knot note entity to the drawing.
                        Common.addObject(lead.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEM_MCAD Создание многослойных конструкций выноски
        private const string T_NOTE_CREATE_NOTEM_MCAD = "T_NOTE_CREATE_NOTEM_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTEM_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEM_MCAD()
        {
            var headers = new string[] {"Точка вставки",
                                        "Положение полки",
                                        "Стрелка",
                                        "Выравнивание",
                                        "Тексты",
                                        "Граница первой строки",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Последняя строка без полки",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The multilayer note is created directly, one unit per text.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEM_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the insertion point is required here.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        McNoteMultilayer lead = new McNoteMultilayer();
                        // Arrow, boundary and frame cells are parsed with Int32.Parse. An empty
                        // cell in any of them throws, and the row fails.
                        lead.Arrow = (Arrows)Int32.Parse(p.Value["Стрелка"]);
                        lead.Start = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        lead.End = Test.getPositionFromPoint(p.Value["Положение полки"]);
                        lead.IsOnUpCorner = Int32.Parse(p.Value["Граница первой строки"]) == 1;
                        // The Рамка column drives IsVerticalLine. Only a value of 1 turns it on.
                        lead.IsVerticalLine = Int32.Parse(p.Value["Рамка"]) == 1;
                        // A blank alignment cell keeps Left. A non-blank one is cast straight to
                        // HorizTextAlign.
                        HorizTextAlign align = HorizTextAlign.Left;
                        if (p.Value["Выравнивание"].Trim() != "")
                            align = (HorizTextAlign)Int32.Parse(p.Value["Выравнивание"]);
                        McNoteUnit.McNoteUnitCollection units = lead.Units;
                        // Clears the existing units so only this row's texts are added.
                        units.Clear();
                        if (p.Value["Тексты"].Trim() != "")
                        {
                            string[] txt = p.Value["Тексты"].Split(';');
                            foreach (string s in txt)
                            {
                                // Each text becomes its own unit with the same alignment. Example:
                                // "A;B" gives two units, A and B.
                                units.Add(new McNoteUnit(s, align));
                            }
                        }
                        // Adds the multilayer note entity to the drawing.
                        Common.addObject(lead.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEP_MCAD Создание позиционной выноски
        private const string T_NOTE_CREATE_NOTEP_MCAD = "T_NOTE_CREATE_NOTEP_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTEP_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTEP_MCAD()
        {
            var headers = new string[] {"Точка вставки",
                                        "Текст1",
                                        "Текст2",
                                        "Выравнивание",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Шаг угла наклона",
                                        "Стрелка",
                                        "Выноски",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The positional note is created directly, with its leaders attached to Origin.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEP_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        McNotePosition lead = new McNotePosition();
                        // Origin is set before the leaders because AddSegment reads lead.Origin.
                        lead.Origin = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        McBaseLeader leader = lead.Leader;
                        if (p.Value["Выноски"].Trim() != "")
                        {
                            string[] leaders = p.Value["Выноски"].Split(';');
                            foreach (string s in leaders)
                            {
                                Point3d p1 = Test.getPositionFromPoint(s);
                                // Every ';'-separated leader point becomes a segment ending at the
                                // origin, so this path accepts more than one leader.
                                leader.AddSegment(p1, lead.Origin);
                            }
                            leader.SetArrows((Arrows)Int32.Parse(p.Value["Стрелка"]), 5d);
                        }
                        lead.Arrow = (Arrows)Int32.Parse(p.Value["Стрелка"]);
                        // The step is handled as in the knot note: blank or "Произвольный" gives 0
                        // degrees, and other values must parse.
                        double degr = 0.0;
                        if (p.Value["Шаг угла наклона"].Length != 0 && p.Value["Шаг угла наклона"] != "Произвольный")
                            degr = Double.Parse(p.Value["Шаг угла наклона"]);
                        lead.LeaderAngleStep = Test.DegreeToRadian(degr);
                        // Текст1 and Текст2 are copied as they are into the two lines.
                        lead.FirstLine = p.Value["Текст1"];
                        lead.SecondLine = p.Value["Текст2"];
                        lead.Align = (HorizTextAlign)Int32.Parse(p.Value["Выравнивание"]);
                        Common.addObject(lead.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTES_MCAD Создание узловой секущей выноски
        private const string T_NOTE_CREATE_NOTES_MCAD = "T_NOTE_CREATE_NOTES_MCAD";
        [CommandMethod(T_NOTE_CREATE_NOTES_MCAD, CommandFlags.UsePickSet)]
        public void TEST_NOTE_CREATE_NOTES_MCAD()
        {
            var headers = new string[] {"Точка полки",
                                        "Первый штрих(точка)",
                                        "Второй штрих(точка)",
                                        "Один штрих",
                                        "Выравнивание",
                                        "Номер узла",
                                        "Номер листа",
                                        "Адрес узла",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The secant note is created directly from the two stroke cells and the shelf point.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTES_MCAD);
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Точка полки"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        McNoteSecant lead = new McNoteSecant();
                        // Only the point part after the first comma of each stroke cell is used.
                        // The object names are ignored. A cell without a comma throws.
                        lead.FirstPnt = Test.getPositionFromPoint(p.Value["Первый штрих(точка)"].Split(',')[1]);
                        lead.SecondPnt = Test.getPositionFromPoint(p.Value["Второй штрих(точка)"].Split(',')[1]);
                        lead.Rack = Test.getPositionFromPoint(p.Value["Точка полки"]);
                        // Only "1" gives a single stroke. Any other integer gives two, and a
                        // non-numeric cell throws.
                        lead.SingleStroke = Int32.Parse(p.Value["Один штрих"]) == 1;
                        lead.Align = (HorizTextAlign)Int32.Parse(p.Value["Выравнивание"]);
                        lead.Knot = p.Value["Номер узла"];
                        lead.Note = p.Value["Адрес узла"];
                        lead.Sheet = p.Value["Номер листа"];
                        // Adds the secant note entity to the drawing.
                        Common.addObject(lead.DbEntity);
                        testSet.handleCheck1("Объекты", p, before);
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTE_EX Создание универсальной выноски
        private const string T_NOTE_CREATE_NOTE_EX = "T_NOTE_CREATE_NOTE_EX";
        [CommandMethod(T_NOTE_CREATE_NOTE_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTE_EX()
        {
            var headers = new string[] {"Точка вставки",
                                        "Тип",
                                        "Тексты",
                                        "Выноски",
                                        "Притупление",
                                        "Стрелка",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Последняя строка без полки",
                                        "Выравнивание",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};
            // The _EX variants drive the dialog through a step list of picks and window-path
            // actions passed to Test.ExecuteCommand.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTE_EX);
            // The same list object as testSet.DataList, reused for every row and cleared at the
            // start of each one.
            List<string> DataExec = testSet.DataList;
            // Lives across rows. Steps queued in one row are replayed in the next row's script,
            // right after its point picks.
            List<string> delayOKButton = new List<string>();

            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the insertion point and leaders are needed. Skipped rows leave
                    // delayOKButton untouched for the next row that runs.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();

                        // Clears the previous row's steps before any new ones are added.
                        DataExec.Clear();
                        string[] leaders = p.Value["Выноски"].Split(';');
                        // Uses world positions as integer System.Drawing.Point values. Each pick
                        // is added twice, the second copy with LEFT appended.
                        Point wpnt = Test.getWorldPositionFromPoint(leaders[0]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                        wpnt = Test.getWorldPositionFromPoint(p.Value["Точка вставки"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                       
                        // Replays the previous row's queued toggle clicks before this row's own
                        // settings. The queue is then cleared so each queued step runs only once.
                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();
                        // Clicks tc1 ten times and then tc3 once before any type-specific buttons
                        // are clicked.
                        for (int i = 0; i < 10; ++i)
                        {
                            DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                        }
                        int code = 0;
                        DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc3");
                        // An empty or non-numeric Тип throws here, and the row is reported through
                        // falseTestRun.
                        code = Int32.Parse(p.Value["Тип"]);
                        if(p.Value["Тип"].Length != 0)
                        {
                            // Types 2, 3 and 4 click a button on toolbar 1 and queue the same
                            // click, so it is clicked again in the next row. Type 1 clicks tc4 on
                            // toolbar 0 without queueing.
                            if (code == 1) DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc4");
                            if (code == 2)
                            {
                                DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc3");
                                delayOKButton.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc3");
                            }
                            if (code == 3)
                            {
                                DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc4");
                                delayOKButton.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc4");
                            }
                            if (code == 4)
                            {
                                DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc5");
                                delayOKButton.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc5");
                            }
                        }
                        // When dulling is set, tc7 on toolbar 1 is clicked and also queued for the
                        // next row.
                        if (p.Value["Притупление"].Length != 0 && Int32.Parse(p.Value["Притупление"]) != 0)
                        {
                            DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc7");
                            delayOKButton.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/1/tc7");
                        }
                        // tc11 is clicked first. Codes 0, 2, 5 and 6 then click tc10, tc12, tc13
                        // or tc14, and code 1 stays on tc11.
                        DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc11");
                        if (p.Value["Стрелка"].Length != 0)
                        {
                            int arrowCode = Int32.Parse(p.Value["Стрелка"]);
                            if (arrowCode != 1)
                            {
                                if (arrowCode == 0) DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc10");
                                if (arrowCode == 2) DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc12");
                                if (arrowCode == 5) DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc13");
                                if (arrowCode == 6) DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc14");
                            }
                        }
                        // tc16 is clicked first. Alignment 1 adds tc17, alignment 2 adds tc18, and
                        // 0 or empty stays on tc16.
                        DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc16");
                        if (p.Value["Выравнивание"].Length != 0 && Int32.Parse(p.Value["Выравнивание"]) != 0)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 1)
                                DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc17");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc18");
                        }
                        // Each enabled flag clicks its toolbar button and queues the same click
                        // for the next row.
                        if (p.Value["Многострочный текст"].Length != 0 && Int32.Parse(p.Value["Многострочный текст"]) != 0)
                        {
                            DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc6");
                            delayOKButton.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc6");
                        }
                        if (p.Value["Рамка"].Length != 0 && Int32.Parse(p.Value["Рамка"]) != 0)
                        {
                            DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc7");
                            delayOKButton.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc7");

                        }
                        if (p.Value["Последняя строка без полки"].Length != 0 && Int32.Parse(p.Value["Последняя строка без полки"]) != 0)
                        {
                            DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc8");
                            delayOKButton.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc8");
                        }
                        // With more than one leader, tc22 is clicked, then each extra leader is
                        // picked as a pair, and the run ends with ENT.
                        if (leaders.Length > 1)
                        {
                            DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc22");
                            for (int i = 1; i < leaders.Length; ++i)
                            {
                                wpnt = Test.getWorldPositionFromPoint(leaders[i]);
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                            }
                            DataExec.Add(cStr + ENT);
                        }
                        if (p.Value["Тексты"].Trim() != "")
                        {
                            string[] txt = p.Value["Тексты"].Split(';');
                            // Uses the same count rule as the _MCAD universal note, with code from
                            // Тип. Example: type 0 with "A;B;C" gives a count of 2.
                            int count = 1;
                            if (code == 0) count = 2;
                            if (code == 1) count = txt.Length;
                            if (count > txt.Length) count = txt.Length;
                            // Clicks tc0 once for each text beyond the first, then writes text i
                            // into RICHEDIT50W field i. With a count of 2, that is one tc0 click
                            // and then fields 0 and 1.
                            if(count > 1)
                                for (int i = 1; i < count; ++i)
                                {
                                    DataExec.Add(wStr + @"Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                                }
                            for (int i = 0; i < count; ++i)
                            {
                                DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/RICHEDIT50W/" + i.ToString() + "/st" + txt[i]);
                            }
                            
                            
                        }

                        // The OK button click comes last, after all settings and texts.
                        DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>ОК/Button/0/bc0");

                        // Runs "note" with the prepared step list. handleCheck1 then compares the
                        // drawing against the snapshot.
                        Test.ExecuteCommand("note", "", DataExec);

                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEC_EX Создание гребенчатой выноски
        private const string T_NOTE_CREATE_NOTEC_EX = "T_NOTE_CREATE_NOTEC_EX";
        [CommandMethod(T_NOTE_CREATE_NOTEC_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTEC_EX()
        {
            var headers = new string[] {"Точка вставки",
                                        "Полка",
                                        "Тексты",
                                        "Стрелка",
                                        "Выноски",
                                        "Шаг угла наклона",
                                        "Объекты",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Ориентация гребня",
                                        "Выравнивание",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};

            // The comb note is driven through its dialog, with the same delayed-click queue as the
            // other _EX commands.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEC_EX);
            List<string> DataExec = testSet.DataList;
            List<string> delayOKButton = new List<string>();
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        DataExec.Clear();
                        List<McObjectId> before = Test.GetIds();
                        string[] leaders = p.Value["Выноски"].Split(';');
                        // Leader picks are added only when the cell holds more than one entry.
                        // Each entry becomes a pick pair, and ENT closes the run. A single-entry
                        // cell adds no leader picks.
                        if (leaders.Length > 1)
                        {
                            for (int i = 0; i < leaders.Length; ++i)
                            {
                                Point wpnt = Test.getWorldPositionFromPoint(leaders[i]);
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                            }
                            DataExec.Add(cStr + ENT);
                        }
                        // The insertion point and then the shelf are picked, each as a plain entry
                        // and a LEFT entry.
                        Point wpnt2 = Test.getWorldPositionFromPoint(p.Value["Точка вставки"]);
                        DataExec.Add(sStr + wpnt2.X.ToString() + "," + wpnt2.Y.ToString());
                        DataExec.Add(sStr + wpnt2.X.ToString() + "," + wpnt2.Y.ToString() + LEFT);

                        Point wpnt3 = Test.getWorldPositionFromPoint(p.Value["Полка"]);
                        DataExec.Add(sStr + wpnt3.X.ToString() + "," + wpnt3.Y.ToString());
                        DataExec.Add(sStr + wpnt3.X.ToString() + "," + wpnt3.Y.ToString() + LEFT);


                        // Replays the previous row's queued clicks, including any queued
                        // angle-step reset, then clears the queue.
                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();

                        // Code 1 adds no click. Codes 0, 2, 5 and 6 click tc3, tc5, tc6 or tc7
                        // under the window path used by the universal note.
                        if (p.Value["Стрелка"].Length != 0)
                        {
                            int code = Int32.Parse(p.Value["Стрелка"]);
                            if (code != 1)
                            {
                                if (code == 0) DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc3");
                                if (code == 1) DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc4");
                                if (code == 2) DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc5");
                                if (code == 5) DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc6");
                                if (code == 6) DataExec.Add(wStr + "Универсальная выноска/#32770/0/go>/ToolbarWindow32/0/tc7");
                            }
                        }
                        // Alignment 0, 1 and 2 click tc9, tc10 and tc11. An empty cell clicks
                        // nothing.
                        if (p.Value["Выравнивание"].Length != 0)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 0)
                                DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc9" );
                            if (Int32.Parse(p.Value["Выравнивание"]) == 1)
                                DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc10");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc11");
                        }
                        // The multiline and frame toggles are clicked and also queued for the next
                        // row.
                        if (p.Value["Многострочный текст"].Length != 0 && Int32.Parse(p.Value["Многострочный текст"]) != 0)
                        {
                            DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                            delayOKButton.Add(wStr + "Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                        }
                        if (p.Value["Рамка"].Length != 0 && Int32.Parse(p.Value["Рамка"]) != 0)
                        {
                            DataExec.Add(wStr + @"Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                            delayOKButton.Add(wStr + @"Гребенчатая выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                        }
                        if (p.Value["Тексты"].Trim() != "")
                        {
                            // Fields 0 and 1 are cleared first. Then each text goes to the field
                            // matching its index, so "A;B;C" fills fields 0, 1 and 2.
                            DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/RichEdit20W/0/st");
                            DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/RichEdit20W/1/st");
                            string[] txt = p.Value["Тексты"].Split(';');
                            int count = txt.Length;
                            for(int i = 0; i < count; ++i)
                                DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>/RichEdit20W/" + i.ToString() + "/st" + txt[i]);
                        }
                        if (p.Value["Шаг угла наклона"].Length != 0) //угол выставляю перед ОК
                        {
                            // The default is "15", and "0" maps to "Произвольный". Only a value
                            // other than 15 is typed, with a reset to 15 queued. Example: "30"
                            // types 30 now and queues 15; "15" adds nothing.
                            string step = "15";
                            if (p.Value["Шаг угла наклона"].Length != 0)
                            {
                                if (p.Value["Шаг угла наклона"] != "0") step = p.Value["Шаг угла наклона"];
                                else step = "Произвольный";
                            }
                            if(step != "15")
                            {
                                DataExec.Add(wStr + @"Гребенчатая выноска/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + step);
                                delayOKButton.Add(wStr + @"Гребенчатая выноска/#32770/0/go>/ComboBox/0/go>/Edit/0/st15");
                            }                            
                        }

                        // The OK button is clicked last, after the angle step.
                        DataExec.Add(wStr + "Гребенчатая выноска/#32770/0/go>ОК/Button/0/bc0");

                        Test.ExecuteCommand("notec", "", DataExec);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEH_EX Создание цепной выноски
        private const string T_NOTE_CREATE_NOTEH_EX = "T_NOTE_CREATE_NOTEH_EX";
        [CommandMethod(T_NOTE_CREATE_NOTEH_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTEH_EX()
        {
            var headers = new string[] {"Точка вставки",
                                        "Тексты",
                                        "Выравнивание",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Стрелка",
                                        "Выноски",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};

            // The chain note is driven through its dialog. Leaders are given as "object,point"
            // pairs.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEH_EX);
            List<string> DataExec = testSet.DataList;
            List<string> delayOKButton = new List<string>();

            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        DataExec.Clear();
                        List<McObjectId> before = Test.GetIds();
                        // Flattened on ',' and ';' so the odd indices are the points. Example:
                        // "L1,P1;L2,P2" picks P1 and P2, then ENT. Any cell containing a comma has
                        // more than one part and takes this branch.
                        string[] leaders = p.Value["Выноски"].Split(',', ';');
                        if (leaders.Length > 1)
                        {
                            for (int i = 1; i < leaders.Length; i = i + 2)
                            {
                                Point wpnt = Test.getWorldPositionFromPoint(leaders[i]);
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                            }
                            DataExec.Add(cStr + ENT);
                        }
                        // The insertion point is picked after the leader run.
                        Point wpnt2 = Test.getWorldPositionFromPoint(p.Value["Точка вставки"]);
                        DataExec.Add(sStr + wpnt2.X.ToString() + "," + wpnt2.Y.ToString());
                        DataExec.Add(sStr + wpnt2.X.ToString() + "," + wpnt2.Y.ToString() + LEFT);

                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();

                        // Code 1 clicks nothing. Codes 0, 2, 5 and 6 click tc3, tc5, tc6 or tc7.
                        if (p.Value["Стрелка"].Length != 0)
                        {
                            int code = Int32.Parse(p.Value["Стрелка"]);
                            if (code != 1)
                            {
                                if (code == 0) DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc3");
                                if (code == 1) DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc4");
                                if (code == 2) DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc5");
                                if (code == 5) DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc6");
                                if (code == 6) DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc7");
                            }
                        }
                        // Alignment 1, 2 and 0 click tc10, tc11 and tc9.
                        if (p.Value["Выравнивание"].Length != 0)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 1)
                                DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc10");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc11");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 0)
                                DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc9");
                        }
                        // Multiline and frame are clicked and queued for the next row, as in the
                        // comb note.
                        if (p.Value["Многострочный текст"].Length != 0 && Int32.Parse(p.Value["Многострочный текст"]) != 0)
                        {
                            DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                            delayOKButton.Add(wStr + "Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                        }
                        if (p.Value["Рамка"].Length != 0 && Int32.Parse(p.Value["Рамка"]) != 0)
                        {
                            DataExec.Add(wStr + @"Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                            delayOKButton.Add(wStr + @"Цепная выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                        }
                        if (p.Value["Тексты"].Trim() != "")
                        {
                            // Clears fields 0 and 1, then writes each text to the field with its
                            // index.
                            DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/RichEdit20W/0/st");
                            DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/RichEdit20W/1/st");
                            string[] txt = p.Value["Тексты"].Split(';');
                            int count = txt.Length;
                            for (int i = 0; i < count; ++i)
                                DataExec.Add(wStr + "Цепная выноска/#32770/0/go>/RichEdit20W/" + i.ToString() + "/st" + txt[i]);
                        }
                        DataExec.Add(wStr + "Цепная выноска/#32770/0/go>ОК/Button/0/bc0");

                        // Runs "noteh" with the step list and checks the result against the
                        // snapshot.
                        Test.ExecuteCommand("noteh", "", DataExec);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEK_EX Создание узловой выноски
        private const string T_NOTE_CREATE_NOTEK_EX = "T_NOTE_CREATE_NOTEK_EX";
        [CommandMethod(T_NOTE_CREATE_NOTEK_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTEK_EX()
        {
            var headers = new string[] {"Точка полки",
                                        "Центр овала",
                                        "Размер овала(точка)",
                                        "Выравнивание",
                                        "Шаг угла наклона",
                                        "Номер узла",
                                        "Номер листа",
                                        "Адрес узла",
                                        "Объекты",
                                        "Количество",
                                        "Образец",
                                        "Коментарий"};

            // The knot note is driven through its dialog. Three points are picked and three text
            // fields filled.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEK_EX);
            List<string> DataExec = testSet.DataList;
            List<string> delayOKButton = new List<string>();
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the shelf point and the oval centre must be present.
                    if (p.Value["Точка полки"].Length != 0 && p.Value["Центр овала"].Length != 0)
                    {
                        DataExec.Clear();
                        List<McObjectId> before = Test.GetIds();
                        // Points are picked as centre, size point, then shelf, each as a plain
                        // entry and a LEFT entry.
                        Point wpnt = Test.getWorldPositionFromPoint(p.Value["Центр овала"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                        wpnt = Test.getWorldPositionFromPoint(p.Value["Размер овала(точка)"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                        wpnt = Test.getWorldPositionFromPoint(p.Value["Точка полки"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);

                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();

                        // tc1 is clicked first. Alignment 0 adds tc0, alignment 2 adds tc2, and 1
                        // or empty stays on tc1.
                        DataExec.Add(wStr + "Узловая выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                        if (p.Value["Выравнивание"].Length != 0 && Int32.Parse(p.Value["Выравнивание"]) != 1)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 0)
                                DataExec.Add(wStr + "Узловая выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Узловая выноска/#32770/0/go>/ToolbarWindow32/0/tc2");
                        }


                        // Only non-empty cells are typed. The node number goes to field 0, the
                        // sheet to field 1 and the address to field 2.
                        if (p.Value["Номер узла"].Length != 0)
                        {
                            DataExec.Add(wStr + "Узловая выноска/#32770/0/go>/RichEdit20W/0/st" + p.Value["Номер узла"]);
                        }
                        if (p.Value["Номер листа"].Length != 0)
                        {
                            DataExec.Add(wStr + "Узловая выноска/#32770/0/go>/RichEdit20W/1/st" + p.Value["Номер листа"]);
                        }
                        if (p.Value["Адрес узла"].Length != 0)
                        {
                            DataExec.Add(wStr + "Узловая выноска/#32770/0/go>/RichEdit20W/2/st" + p.Value["Адрес узла"]);
                        }
                        if (p.Value["Шаг угла наклона"].Length != 0) //угол выставляю перед ОК, тк при перепрыгивании с последнего фокуса может стать обычным
                        {
                            // Same step rule as the comb note. Example: "0" types "Произвольный"
                            // and queues a reset to 15 for the next row.
                            string step = "15";
                            if (p.Value["Шаг угла наклона"].Length != 0)
                            {
                                if (p.Value["Шаг угла наклона"] != "0") step = p.Value["Шаг угла наклона"];
                                else step = "Произвольный";
                            }
                            if (step != "15")
                            {
                                DataExec.Add(wStr + @"Узловая выноска/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + step);
                                delayOKButton.Add(wStr + @"Узловая выноска/#32770/0/go>/ComboBox/0/go>/Edit/0/st15");
                            }
                        }
                        DataExec.Add(wStr + "Узловая выноска/#32770/0/go>ОК/Button/0/bc0");

                        // Runs "notek". Any exception is caught below and reported for this row.
                        Test.ExecuteCommand("notek", "", DataExec);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEM_EX Создание многослойных конструкций выноски
        private const string T_NOTE_CREATE_NOTEM_EX = "T_NOTE_CREATE_NOTEM_EX";
        [CommandMethod(T_NOTE_CREATE_NOTEM_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTEM_EX()
        {
            var headers = new string[] {"Точка вставки",
                                        "Положение полки",
                                        "Стрелка",
                                        "Выравнивание",
                                        "Тексты",
                                        "Граница первой строки",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Последняя строка без полки",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};

            // The multilayer note is driven through its dialog. Several toggles are queued for the
            // next row.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEM_EX);
            List<string> DataExec = testSet.DataList;
            List<string> delayOKButton = new List<string>();
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the insertion point is required.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        DataExec.Clear();
                        List<McObjectId> before = Test.GetIds();
                        // The insertion point and the shelf position are picked in that order.
                        Point wpnt = Test.getWorldPositionFromPoint(p.Value["Точка вставки"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                        wpnt = Test.getWorldPositionFromPoint(p.Value["Положение полки"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                        

                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();

                        // Clicks tc0 once and tc1 ten times, clears RICHEDIT50W field 0, and then
                        // clicks tc9 before the arrow choice.
                        DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc0");
                        for (int i = 0; i < 10; ++i)
                        {
                            DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc1");
                        }
                        DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/RICHEDIT50W/0/st");
                        DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc9");

                        // tc9 was just clicked. Code 1 adds nothing, and codes 0, 2, 5, 6 and 8
                        // click tc8, tc10, tc11, tc12 and tc13.
                        if (p.Value["Стрелка"].Length != 0)
                        {
                            int code = Int32.Parse(p.Value["Стрелка"]);
                            if (code != 1)
                            {
                                if (code == 0) DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc8");
                                if (code == 2) DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc10");
                                if (code == 5) DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc11");
                                if (code == 6) DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc12");
                                if (code == 8) DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc13");
                            }
                        }
                        // tc15 is clicked first. Alignment 1 adds tc16, alignment 2 adds tc17, and
                        // 0 stays on tc15.
                        DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc15");
                        if (p.Value["Выравнивание"].Length != 0 && Int32.Parse(p.Value["Выравнивание"]) != 0)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 1)
                                DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc16");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc17");
                        }
                        // Each of the four enabled flags clicks its button and queues the same
                        // click for the next row.
                        if (p.Value["Многострочный текст"].Length != 0 && Int32.Parse(p.Value["Многострочный текст"]) != 0)
                        {
                            DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc3");
                            delayOKButton.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc3");
                        }
                        if (p.Value["Граница первой строки"].Length != 0 && Int32.Parse(p.Value["Граница первой строки"]) != 0)
                        {
                            DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc4");
                            delayOKButton.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc4");
                        }
                        if (p.Value["Рамка"].Length != 0 && Int32.Parse(p.Value["Рамка"]) != 0)
                        {
                            DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc5");
                            delayOKButton.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc5");

                        }
                        if (p.Value["Последняя строка без полки"].Length != 0 && Int32.Parse(p.Value["Последняя строка без полки"]) != 0)
                        {
                            DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc6");
                            delayOKButton.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc6");
                        }
                        if (p.Value["Тексты"].Trim() != "")
                        {
                            // For each text beyond the first, tc0 is clicked. Then every text is
                            // written to the RICHEDIT50W field with its index, with no cap on the
                            // count. Example: "A;B;C" gives two tc0 clicks and then fields 0, 1
                            // and 2.
                            string[] txt = p.Value["Тексты"].Split(';');
                            if (txt.Length > 1)
                                for (int i = 1; i < txt.Length; ++i)
                                {
                                    DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/ToolbarWindow32/0/tc0");
                                }
                            for (int i = 0; i < txt.Length; ++i)
                            {
                                DataExec.Add(wStr + @"Выноска для многослойных конструкций/#32770/0/go>/RICHEDIT50W/" + i.ToString() + "/st" + txt[i]);
                            }
                        }

                        DataExec.Add(wStr + "Выноска для многослойных конструкций/#32770/0/go>ОК/Button/0/bc0");

                        // Runs "notem" with the step list.
                        Test.ExecuteCommand("notem", "", DataExec);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTEP_EX Создание позиционной выноски
        private const string T_NOTE_CREATE_NOTEP_EX = "T_NOTE_CREATE_NOTEP_EX";
        [CommandMethod(T_NOTE_CREATE_NOTEP_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTEP_EX()
        {
            var headers = new string[] {"Точка вставки",
                                        "Текст1",
                                        "Текст2",
                                        "Выравнивание",
                                        "Многострочный текст",
                                        "Рамка",
                                        "Шаг угла наклона",
                                        "Стрелка",
                                        "Выноски",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};

            // The positional note is driven through its dialog. The first leader and the insertion
            // point are picked up front.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTEP_EX);
            List<string> DataExec = testSet.DataList;
            List<string> delayOKButton = new List<string>();
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Выноски"].Length != 0)
                    {
                        DataExec.Clear();
                        List<McObjectId> before = Test.GetIds();
                        string[] leaders = p.Value["Выноски"].Split(';');
                        // The first leader point is picked before the insertion point. Extra
                        // leaders are added later through tc14.
                        Point wpnt = Test.getWorldPositionFromPoint(leaders[0]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                        wpnt = Test.getWorldPositionFromPoint(p.Value["Точка вставки"]);
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                        DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);

                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();

                        // tc4 is clicked first. Codes 0, 2, 5 and 6 then click tc3, tc5, tc6 or
                        // tc7, and code 1 stays on tc4.
                        DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc4");

                        if (p.Value["Стрелка"].Length != 0)
                        {
                            int code = Int32.Parse(p.Value["Стрелка"]);
                            if (code != 1)
                            {
                                if (code == 0) DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc3");
                                if (code == 2) DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc5");
                                if (code == 5) DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc6");
                                if (code == 6) DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc7");
                            }
                        }
                        // tc10 is clicked first. Alignment 0 adds tc9, alignment 2 adds tc11, and
                        // 1 stays on tc10.
                        DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc10");
                        if (p.Value["Выравнивание"].Length != 0 && Int32.Parse(p.Value["Выравнивание"]) != 1)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 0)
                                DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc9");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc11");
                        }
                        if (p.Value["Шаг угла наклона"].Length != 0)
                        {
                            // The default is "Произвольный", and "0" keeps it. Any other value is
                            // typed as it is. A reset to "Произвольный" is queued whenever the
                            // cell is non-empty. Example: "30" types 30 and queues the reset.
                            string step = "Произвольный";
                            if (p.Value["Шаг угла наклона"].Length != 0)
                            {
                                if (p.Value["Шаг угла наклона"] != "0") step = p.Value["Шаг угла наклона"];
                            }
                            DataExec.Add(wStr + @"Позиционная выноска/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + step);
                            delayOKButton.Add(wStr + @"Позиционная выноска/#32770/0/go>/ComboBox/0/go>/Edit/0/stПроизвольный");
                        }
                        // The multiline and frame toggles are clicked and queued for the next row.
                        if (p.Value["Многострочный текст"].Length != 0 && Int32.Parse(p.Value["Многострочный текст"]) != 0)
                        {
                            DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                            delayOKButton.Add(wStr + "Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                        }
                        if (p.Value["Рамка"].Length != 0 && Int32.Parse(p.Value["Рамка"]) != 0)
                        {
                            DataExec.Add(wStr + @"Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                            delayOKButton.Add(wStr + @"Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc1");

                        }
                        // With more than one leader, tc14 is clicked, each remaining leader is
                        // picked as a pair, and the run ends with ENT.
                        if (leaders.Length > 1)
                        {
                            DataExec.Add(wStr + @"Позиционная выноска/#32770/0/go>/ToolbarWindow32/0/tc14");
                            for (int i = 1; i < leaders.Length; ++i)
                            {
                                wpnt = Test.getWorldPositionFromPoint(leaders[i]);
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString());
                                DataExec.Add(sStr + wpnt.X.ToString() + "," + wpnt.Y.ToString() + LEFT);
                            }
                            DataExec.Add(cStr + ENT);
                        }
                        // Each of the two text cells is typed only when it is non-blank.
                        if (p.Value["Текст1"].Trim() != "")
                        {
                            DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/RichEdit20W/0/st" + p.Value["Текст1"]);
                        }
                        if (p.Value["Текст2"].Trim() != "")
                        {
                            DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>/RichEdit20W/1/st" + p.Value["Текст2"]);
                        }
                        // The OK button is clicked last.
                        DataExec.Add(wStr + "Позиционная выноска/#32770/0/go>ОК/Button/0/bc0");

                        Test.ExecuteCommand("notep", "", DataExec);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_NOTE_CREATE_NOTES_EX Создание узловой секущей выноски
        private const string T_NOTE_CREATE_NOTES_EX = "T_NOTE_CREATE_NOTES_EX";
        [CommandMethod(T_NOTE_CREATE_NOTES_EX, CommandFlags.UsePickSet)]
        public void test_T_NOTE_CREATE_NOTES_EX()
        {
            var headers = new string[] {"Точка полки",
                                        "Первый штрих(точка)",
                                        "Второй штрих(точка)",
                                        "Один штрих",
                                        "Выравнивание",
                                        "Номер узла",
                                        "Номер листа",
                                        "Адрес узла",
                                        "Объекты",
                                        "Количество объектов",
                                        "Образец",
                                        "Коментарий"};

            // The secant note is driven through its dialog. Its stroke and shelf points are typed
            // as 3D coordinates.
            testSet = new Common("Объекты", headers, T_NOTE_CREATE_NOTES_EX);
            List<string> DataExec = testSet.DataList;
            List<string> delayOKButton = new List<string>();
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Точка полки"].Length != 0)
                    {
                        DataExec.Clear();
                        List<McObjectId> before = Test.GetIds();

                        string objstr;
                        // Unlike the other _EX commands, this one uses getPositionFromPoint. Each
                        // point is typed as "x,y,z" with cStr and ENT. The '.' replacement keeps
                        // ',' as the separator. A stroke cell without a comma throws.
                        Point3d pnt = Test.getPositionFromPoint(p.Value["Первый штрих(точка)"].Split(',')[1]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        DataExec.Add(cStr + objstr + ENT);

                        pnt = Test.getPositionFromPoint(p.Value["Второй штрих(точка)"].Split(',')[1]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        DataExec.Add(cStr + objstr + ENT);

                        // The shelf point is typed last, after both stroke points.
                        pnt = Test.getPositionFromPoint(p.Value["Точка полки"]);
                        objstr = pnt.X.ToString().Replace(',', '.') + ',' + pnt.Y.ToString().Replace(',', '.') + ',' + pnt.Z.ToString().Replace(',', '.');
                        DataExec.Add(cStr + objstr + ENT);

                        DataExec.AddRange(delayOKButton);
                        delayOKButton.Clear();

                        // tc1 is clicked first. Alignment 0 adds tc0, alignment 2 adds tc2, and 1
                        // stays on tc1.
                        DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/ToolbarWindow32/0/tc1");
                        if (p.Value["Выравнивание"].Length != 0 && Int32.Parse(p.Value["Выравнивание"]) != 1)
                        {
                            if (Int32.Parse(p.Value["Выравнивание"]) == 0)
                                DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/ToolbarWindow32/0/tc0");
                            if (Int32.Parse(p.Value["Выравнивание"]) == 2)
                                DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/ToolbarWindow32/0/tc2");
                        }
                        // tc5 is always clicked. A non-zero Один штрих then adds tc4.
                        DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/ToolbarWindow32/0/tc5");
                        if (p.Value["Один штрих"].Length != 0 && Int32.Parse(p.Value["Один штрих"]) != 0)
                            DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/ToolbarWindow32/0/tc4");

                        // Field order differs from the knot note: the node number goes to field 1,
                        // the sheet to field 2 and the address to field 0.
                        if (p.Value["Номер узла"].Length != 0)
                        {
                            DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/RichEdit20W/1/st" + p.Value["Номер узла"]);
                        }
                        if (p.Value["Номер листа"].Length != 0)
                        {
                            DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/RichEdit20W/2/st" + p.Value["Номер листа"]);
                        }
                        if (p.Value["Адрес узла"].Length != 0)
                        {
                            DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>/RichEdit20W/0/st" + p.Value["Адрес узла"]);
                        }
                        DataExec.Add(wStr + "Узловая секущая выноска/#32770/0/go>ОК/Button/0/bc0");

                        // Runs "notes" with the step list. handleCheck1 then compares the drawing
                        // against the snapshot.
                        Test.ExecuteCommand("notes", "", DataExec);
                        testSet.handleCheck1("Объекты", p, before);

                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        #endregion
    }
}
