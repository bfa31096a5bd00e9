/*
 * Registers test commands that place five symbol kinds (node, fragment, correction mark, position
 * marker and stationing) and check them, once per parameter row from a Common test set. Every test
 * builds a Common from its key list and command name, walks testSet.List, shows each row, runs the
 * drawing command, compares the drawing against an ID snapshot taken before the run and calls
 * testCheck after the loop. The first group builds one token string of PT= and WM= entries for
 * McContext.TestExecuteCommand. The _EX group instead fills Common's DataList with point and
 * dialog-control entries for Test.ExecuteCommand. Where a symbol is edited afterwards, the new
 * entity is selected before a separate edit command runs with its own input.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using TestTool;

// comand  stationing node fr marker  correct marker 
namespace SymbolsTests
{
    /// <summary>
    /// Holds one shared test set and exposes each check as a separate command whose name is also
    /// the name of its parameter set.
    /// </summary>
    public class SPDS
    {
        /// <summary>
        /// Each name is used twice, as the registered command name and as the third argument to
        /// Common, so the command and the set it loads stay tied to one string.
        /// </summary>
        private const string T_SPDSSYMBOLS_CREATE_NODE = "T_SPDSSYMBOLS_CREATE_NODE";
        private const string T_SYMBOLS_CREATE_FRAG = "T_SYMBOLS_CREATE_FRAG";
        private const string T_SPDSSYMBOLS_CREATE_CORRMRK = "T_SPDSSYMBOLS_CREATE_CORRMRK";
        private const string T_SPDSSYMBOLS_CREATE_MRKU = "T_SPDSSYMBOLS_CREATE_MRKU";
        private const string T_SPDSSYMBOLS_CREATE_STATIONING = "T_SPDSSYMBOLS_CREATE_STATIONING";

        /// <summary>
        /// Names for the _EX variants, which take the same keys but drive the commands through
        /// Test.ExecuteCommand and DataList entries.
        /// </summary>
        private const string T_SPDSSYMBOLS_CREATE_NODE_EX = "T_SPDSSYMBOLS_CREATE_NODE_EX";
        private const string T_SYMBOLS_CREATE_FRAG_EX = "T_SYMBOLS_CREATE_FRAG_EX";
        private const string T_SPDSSYMBOLS_CREATE_CORRMRK_EX = "T_SPDSSYMBOLS_CREATE_CORRMRK_EX";
        private const string T_SPDSSYMBOLS_CREATE_MRKU_EX = "T_SPDSSYMBOLS_CREATE_MRKU_EX";
        private const string T_SPDSSYMBOLS_CREATE_STATIONING_EX = "T_SPDSSYMBOLS_CREATE_STATIONING_EX";

        /// <summary>
        /// Every point entry in the _EX tests starts with this prefix and ends with ENT; an entry
        /// of just this prefix plus ENT carries a bare Enter.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";

        /// <summary>
        /// Appended to each point entry in the _EX tests, and used alone after the prefix to finish
        /// point input.
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Reassigned at the start of every test command, so each run works on the rows and results
        /// of its own set only.
        /// </summary>
        Common testSet;

        /// <summary>
        /// Shows the five base command names, numbered 001 to 005, each followed by the same fixed
        /// status text; it neither runs them nor lists the _EX commands.
        /// </summary>
        [CommandMethod("T_SPDS_CREATE", CommandFlags.UsePickSet | CommandFlags.TestCommand)]
        public void test000()
        {
            McContext.ShowNotification("001 " + T_SPDSSYMBOLS_CREATE_NODE + " - Нет. ");
            McContext.ShowNotification("002 " + T_SYMBOLS_CREATE_FRAG + " - Нет. ");
            McContext.ShowNotification("003 " + T_SPDSSYMBOLS_CREATE_CORRMRK + " - Нет. ");
            McContext.ShowNotification("004 " + T_SPDSSYMBOLS_CREATE_MRKU + " - Нет. ");
            McContext.ShowNotification("005 " + T_SPDSSYMBOLS_CREATE_STATIONING + " - Нет. ");
        }

        /// <summary>
        /// Проверка символа "узел"
        /// </summary>
        /// 
        [CommandMethod(T_SPDSSYMBOLS_CREATE_NODE, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void TEST_SPDSSYMBOLS_CREATE_NODE()
        {
            // The order of keys is passed on to Common; "Объекты" is also given separately as the
            // first argument and is the key later checked by handleCheckFull.
            string[] keys = { "Точка вставки", "Текст", "Страница", "Объекты" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_NODE);//инициализация
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                // Called once per row before any work, so a row that later fails has already been
                // shown.
                testSet.showRow();

                try
                {
                    // A row with an empty insertion point only gets a notification; it does not
                    // reach falseTestRun, so it is not recorded as an exception.
                    if (p.Value["Точка вставки"].Length > 0)//простановка обязательного параметра
                    {
                        //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                        List<McObjectId> filrstIds = Test.GetIds();
                        string command = "";
                        // Coordinates are formatted one by one and commas replaced with dots,
                        // because the token joins X, Y and Z with commas; in a comma-decimal
                        // culture X = 12.5 would print as "12,5" and become "12.5" here, giving "
                        // PT=12.5,3,0" for (12.5, 3, 0).
                        Point3d PT1 = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        command += " " + "PT=" + PT1.X.ToString().Replace(',', '.') + "," + PT1.Y.ToString().Replace(',', '.') + "," + PT1.Z.ToString().Replace(',', '.');
                        command += " " + "OPT=";
                        // простановка узла
                        McContext.ShowNotification("spnode " + command);
                        // The snapshot in filrstIds is taken before this call so that the check
                        // below and the entity lookup can tell new objects from old ones.
                        McContext.TestExecuteCommand("spnode", command);
                        //проверка ключа "Объекты"
                        testSet.handleCheckFull("Объекты", p, filrstIds);
                        //завершающие действия
                        command = "";
                        // These dialog tokens are only collected here; they are sent later by the
                        // edit command, after the new node has been selected.
                        command += " " + "WM=DLG/0x1B58,WM_SETTEXT,0,\"" + p.Value["Текст"] + "\" ";//текст узла
                        command += " " + "WM=DLG/0x1B59,WM_SETTEXT,0,\"" + p.Value["Страница"] + "\" ";//страница
                        // IDOK is the last dialog token, after both text fields, so the values are
                        // entered before the dialog is confirmed.
                        command += " " + "WM=DLG,WM_COMMAND,IDOK" + " ";
                        
                        //последний вставленный узел
                        McDbEntity NodeSPDS = Test.GetIds(filrstIds)[0].GetObjectOfType<McDbEntity>();
                        // The entity read just above is the first ID returned when the pre-run
                        // snapshot is passed to GetIds; if nothing is returned the [0] index
                        // throws and the catch records the row. It is added and then set as the
                        // selection so that the edit command runs with it selected.
                        McObjectManager.SelectionSet.AddToSelection(NodeSPDS.ID);
                        McObjectManager.SelectionSet.SetSelection(NodeSPDS.ID);
                        

                        // Runs with the text and page tokens from above; the check at
                        // handleCheckFull has already run, so it sees the node before these edits.
                        McContext.TestExecuteCommand("edit", command);
                    }
                    else McContext.ShowNotification("Не указаны координаты вставки");
                }
                catch (Exception e)
                {
                    // The exception is handed to the test set and the loop moves on, so one
                    // failing row does not stop later rows.
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            // Runs once after every row has been tried, including rows that failed or were
            // skipped.
            testSet.testCheck();

        }


        
        /// <summary>
        /// Испытание создания фрагмента
        /// </summary>
        [CommandMethod(T_SYMBOLS_CREATE_FRAG, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void TEST_SYMBOLS_CREATE_FRAG()
        {
            // Same flow as the node test, with two corner points, a label text and a shelf
            // position per row.
            string[] keys = { "Точка1", "Точка2", "Текст", "Положение полки", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SYMBOLS_CREATE_FRAG);//инициализация
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();


                try
                {
                    // The row needs both points and the shelf position; the text may be empty.
                    if (p.Value["Точка1"].Length > 0 && p.Value["Точка2"].Length > 0 && p.Value["Положение полки"].Length > 0)//простановка обязательного параметра
                    {
                        List<McObjectId> filrstIds = Test.GetIds();
                        string command = "";
                        // Same dot-decimal PT= formatting as in the node test, once for each of
                        // the two corner points in order.
                        Point3d pt1 = Test.getPositionFromPoint(p.Value["Точка1"]);
                        command += " " + "PT=" + pt1.X.ToString().Replace(',', '.') + "," + pt1.Y.ToString().Replace(',', '.') + "," + pt1.Z.ToString().Replace(',', '.');
                        Point3d pt2 = Test.getPositionFromPoint(p.Value["Точка2"]);
                        command += " " + "PT=" + pt2.X.ToString().Replace(',', '.') + "," + pt2.Y.ToString().Replace(',', '.') + "," + pt2.Z.ToString().Replace(',', '.');
                        // The label dialog tokens follow the two corner points, and IDOK confirms
                        // the text before any shelf point is given.
                        command += " " + "WM=DLG/0x1B97,WM_SETTEXT,0,\"" + p.Value["Текст"] + "\" ";//текст надписи
                        command += " " + "WM=DLG,WM_COMMAND,IDOK" + " ";
                        // The shelf point is queued only when the text is non-empty; with empty
                        // text the string ends after IDOK and the closing OPT= entry.
                        if (p.Value["Текст"].Length > 0)
                        {
                            Point3d pt3 = Test.getPositionFromPoint(p.Value["Положение полки"]);
                            command += " " + "PT=" + pt3.X.ToString().Replace(',', '.') + "," + pt3.Y.ToString().Replace(',', '.') + "," + pt3.Z.ToString().Replace(',', '.');
                        }
                        command += " OPT=";
                        // простановка фрагмента
                        McContext.ShowNotification("spfr " + command);
                        // No object comparison follows this call, so a row here counts as failed
                        // only if an exception reaches the catch.
                        McContext.TestExecuteCommand("spfr", command);
                    }
                    else McContext.ShowNotification("Не указаны точки вставки 1,2 и текст");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            testSet.testCheck();

        }

        /// <summary>
        /// Проверка метки изменения
        /// </summary>
        /// 
        [CommandMethod(T_SPDSSYMBOLS_CREATE_CORRMRK, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void TEST_SPDSSYMBOLS_CREATE_CORRMRK()
        {
            // Number, note and angle are applied afterwards through the edit command; only the
            // mark position and the leaders go into placement.
            string[] keys = { "Положение отметки", "Выноски", "Номер", "Примечание", "Угол(град)", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_CORRMRK);//инициализация
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The mark position is the only required field; leaders, number, note and
                    // angle may be empty.
                    if (p.Value["Положение отметки"].Length > 0)//простановка обязательного параметра
                    {
                        //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                        List<McObjectId> filrstIds = Test.GetIds();
                        string command = "";
                        Point3d PT1 = Test.getPositionFromPoint(p.Value["Положение отметки"]);
                        command += " " + "PT=" + PT1.X.ToString().Replace(',', '.') + "," + PT1.Y.ToString().Replace(',', '.') + "," + PT1.Z.ToString().Replace(',', '.');
                        {
                            // Leaders are separated by ';' and each becomes one more PT= token
                            // after the mark position; "A;B" gives two. An empty value still
                            // splits into one empty element, which is passed on to
                            // getPositionFromPoint.
                            foreach (string sP in p.Value["Выноски"].Split(';'))
                            {
                                Point3d PT2;
                                PT2 = Test.getPositionFromPoint(sP);
                                command += " " + "PT=" + PT2.X.ToString().Replace(',', '.') + "," + PT2.Y.ToString().Replace(',', '.') + "," + PT2.Z.ToString().Replace(',', '.');
                            }


                        }
                        // простановка метки изменения
                        McContext.ShowNotification("spcorrmrk " + command);
                        // The snapshot above is compared after this call and then used again to
                        // find the new mark for editing.
                        McContext.TestExecuteCommand("spcorrmrk", command);

                        //проверка ключа "Объекты"
                        testSet.handleCheckFull("Объекты", p, filrstIds);// метка сформирована верно
                        //завершающие действия
                        command = "";
                        //последняя метка
                        McDbEntity CorrectMarkSPDS = Test.GetIds(filrstIds)[0].GetObjectOfType<McDbEntity>();
                        // The new mark is taken the same way as the node, as the first ID returned
                        // for the snapshot, and is selected before the edit command runs.
                        McObjectManager.SelectionSet.AddToSelection(CorrectMarkSPDS.ID);
                        McObjectManager.SelectionSet.SetSelection(CorrectMarkSPDS.ID);
                        {

                            string Num = p.Value["Номер"];
                            // Number and note are quoted into WM_SETTEXT tokens; they are queued
                            // even when empty, which sets the field to an empty string.
                            command += " " + "WM=DLG/0x1B5A,WM_SETTEXT,0,\"" + Num + "\" ";
                            {
                                string Prim = p.Value["Примечание"];
                                command += " " + "WM=DLG/0x1B5B,WM_SETTEXT,0,\"" + Prim + "\" ";
                                //Угол
                                switch (p.Value["Угол(град)"])
                                {
                                    case "0":
                                        { command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,0" + " "; }
                                        break;
                                    case "15":
                                        { command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,1" + " "; }
                                        break;
                                    case "30":
                                        { command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,2" + " "; }
                                        break;
                                    case "45":
                                        { command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,3" + " "; }
                                        break;
                                    case "90":
                                        { command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,4" + " "; }
                                        break;
                                }
                                // IDOK comes after the number, note and angle tokens so that all
                                // three are set before the dialog is confirmed.
                                command += " " + "WM=DLG,WM_COMMAND,IDOK" + " ";

                                McContext.ShowNotification("edit " + command);
                                // The full edit token string is shown first and then executed, so
                                // the notification matches what was sent.
                                McContext.TestExecuteCommand("edit", command);
                            }
                        }
                    }
                    else McContext.ShowNotification("Не указана точка вставки");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                    continue;
                }
            }

            testSet.testCheck();

        }
        /// <summary>
        /// Проверка позиционного маркера
        /// </summary>
        [CommandMethod(T_SPDSSYMBOLS_CREATE_MRKU, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void TEST_SPDSSYMBOLS_CREATE_MRKU()
        {
            // Form, position, marker size and text height are applied through the edit dialog
            // after the marker is placed.
            string[] keys = { "Точка вставки", "Форма", "Позиция", "Размер маркера", "Высота текста", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_MRKU);//инициализация
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();


                try
                {
                    // Only the insertion point is required before placement.
                    if (p.Value["Точка вставки"].Length > 0)//простановка обязательного параметра
                    {
                        //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                        List<McObjectId> filrstIds = Test.GetIds();
                        string command = "";
                        Point3d PT1 = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        command += " " + "PT=" + PT1.X.ToString().Replace(',', '.') + "," + PT1.Y.ToString().Replace(',', '.') + "," + PT1.Z.ToString().Replace(',', '.');
                        // Placement uses just the insertion point and the closing OPT= entry;
                        // every other value waits for the edit step.
                        command += " " + "OPT=";
                        // простановка позиционного маркера
                        McContext.ShowNotification("spmrku " + command);
                        McContext.TestExecuteCommand("spmrku", command);
                        //проверка ключа "Объекты"
                        testSet.handleCheckFull("Объекты", p, filrstIds);// Вставлен ли объект
                        //завершающие действия
                        McDbEntity Markerr = Test.GetIds(filrstIds)[0].GetObjectOfType<McDbEntity>();
                        // Selected the same way as the node and mark, so the edit command below
                        // works on this marker.
                        McObjectManager.SelectionSet.AddToSelection(Markerr.ID);
                        McObjectManager.SelectionSet.SetSelection(Markerr.ID);
                        // Cleared so that the edit tokens do not start with the placement tokens.
                        command = "";
                        {
                            //прорисовка страницы радиобатонами
                            string Form = p.Value["Форма"];
                            // Form "0", "1" and "2" each add one WM_COMMAND token that differs
                            // only in its command value; any other form value adds none. These
                            // tokens have no leading space because they are the first in the
                            // emptied string.
                            if (Form == "0")
                            {
                                {
                                    command += "WM=DLG/0xE800,WM_COMMAND,0x8003,0";
                                }
                            }
                            if (Form == "1")
                            {
                                {
                                    command += "WM=DLG/0xE800,WM_COMMAND,0x8004,0";
                                }
                            }
                            if (Form == "2")
                            {
                                {
                                    command += "WM=DLG/0xE800,WM_COMMAND,0x8005,0";
                                }
                            }
                            {

                                string Pos = p.Value["Позиция"];
                                // Position, marker size and text height are each sent as a quoted
                                // WM_SETTEXT token, even when the value is empty.
                                command += " " + "WM=DLG/0x1B5E,WM_SETTEXT,0,\"" + Pos + "\" ";
                                {
                                    string SizMark = p.Value["Размер маркера"];
                                    command += " " + "WM=DLG/0x1B5F,WM_SETTEXT,0,\"" + SizMark + "\" ";
                                    {
                                        string HightText = p.Value["Высота текста"];
                                        command += " " + "WM=DLG/0x1B60,WM_SETTEXT,0,\"" + HightText + "\" ";
                                        // IDOK is added after the three text fields so that they
                                        // are all filled before the dialog closes.
                                        command += " " + "WM=DLG,WM_COMMAND,IDOK" + " ";

                                        McContext.ShowNotification("edit " + command);
                                        // Edits the selected marker; the object check ran earlier
                                        // on the marker as placed.
                                        McContext.TestExecuteCommand("edit", command);
                                    }
                                }
                            }
                        }
                    }
                    else McContext.ShowNotification("Не указана точка вставки");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                    continue;
                }
            }

            testSet.testCheck();

        }

        /// <summary>
        /// Проверка символа "Пикетаж"
        /// </summary>
        /// 
        [CommandMethod(T_SPDSSYMBOLS_CREATE_STATIONING, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void TEST_SPDSSYMBOLS_CREATE_STATIONING()
        {
            // Unlike the other base tests, every row is run: there is no required-field check
            // before the command.
            string[] keys = { "Текст", "ПК/КМ", "Номер ПК", "Расстояние", "Расстояние между ПК", "Тип выноски", "Выноски", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_STATIONING);
            //отработка варьирования параметров
            List<string> dataSet = testSet.DataList;
            // Each row is tried inside its own try block, so a malformed leader value fails only
            // that row.
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                    List<McObjectId> firstIds = Test.GetIds();
                    dataSet.Clear();
                    string command = "";
                    // All dialog fields are queued before the leader points, the reverse of the
                    // other commands, where points come first and the dialog follows.
                    string PK = p.Value["Номер ПК"];
                    command += " " + "WM=DLG/0x1B5A,WM_SETTEXT,0,\"" + PK + "\" ";
                    string CP = p.Value["Расстояние"];
                    command += " " + "WM=DLG/0x3E9,WM_SETTEXT,0,\"" + CP + "\" ";
                    string DCHP = p.Value["Расстояние между ПК"];
                    command += " " + "WM=DLG/0x1C13,WM_SETTEXT,0,\"" + DCHP + "\" ";
                    string Text = p.Value["Текст"];
                    command += " " + "WM=DLG/0x1C18,WM_SETTEXT,0,\"" + Text + "\" ";
                    string KM = p.Value["ПК/КМ"];
                    // "0" and "1" pick combo-box index 0 or 1; any other value adds no selection
                    // token.
                    if (KM == "0")
                    {
                        command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,0" + " ";
                    }
                    if (KM == "1")
                    {
                        command += " " + "WM=DLG/0x36B4,CB_SETCURSEL,1" + " ";
                    }
                    // The leader type sets a pair of values in opposite ways: "0" sets the first
                    // to 1 and the second to 0, "1" does the reverse. Any other value sends
                    // neither.
                    if (p.Value["Тип выноски"] == "0")
                    {
                        command += " " + "WM=DLG/0x1C17/0xE800,0x402,0xE2B4,1" + " ";
                        command += " " + "WM=DLG/0x1C17/0xE800,0x402,0xE2B5,0" + " ";
                    }
                    if (p.Value["Тип выноски"] == "1")
                    {
                        command += " " + "WM=DLG/0x1C17/0xE800,0x402,0xE2B5,1" + " ";
                        command += " " + "WM=DLG/0x1C17/0xE800,0x402,0xE2B4,0" + " ";
                    }
                    // IDOK confirms the dialog before any PT= tokens for leaders are added.
                    command += " " + "WM=DLG,WM_COMMAND,IDOK";
                    // Each ';' part holds a start and end point separated by '#', so "A#B;C#D"
                    // adds four PT= tokens in the order A, B, C, D. A part without '#' makes
                    // Cord[1] throw, and the row is recorded as failed.
                    foreach (string sP in p.Value["Выноски"].Split(';'))
                    {
                        // расчет позиции и запись ее в параметры команды spstationing (действует для режима указания точек курсором)
                        string[] Cord = sP.Split('#');
                        Point3d PT1;
                        // The first half of the pair is turned into a PT= token in the same
                        // dot-decimal format.
                        PT1 = Test.getPositionFromPoint(Cord[0]);
                        command += " " + "PT=" + PT1.X.ToString().Replace(',', '.') + "," + PT1.Y.ToString().Replace(',', '.') + "," + PT1.Z.ToString().Replace(',', '.');
                        Point3d PT2;
                        // The second half follows immediately, so every leader adds its points as
                        // a consecutive pair.
                        PT2 = Test.getPositionFromPoint(Cord[1]);
                        command += " " + "PT=" + PT2.X.ToString().Replace(',', '.') + "," + PT2.Y.ToString().Replace(',', '.') + "," + PT2.Z.ToString().Replace(',', '.');
                    }
                    {
                        command += " " + "OPT=";

                        // простановка пикетажа
                        McContext.ShowNotification("spstationing " + command);
                        // The snapshot taken at the top of the row is compared after this call; no
                        // edit step follows for stationing.
                        McContext.TestExecuteCommand("spstationing", command);
                    }

                    //проверка ключа "Объекты"
                    testSet.handleCheckFull("Объекты", p, firstIds);// пикетаж вставлен


                }
                catch (Exception e)
                {
                    // Hands the exception to the test set; it also catches failures from the
                    // leader parsing above.
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            testSet.testCheck();

        }

        #region тестирурование команд по методике, сформулированной в письме
        /// <summary>
        /// Проверка символа "узел"
        /// </summary>
        /// 
        [CommandMethod(T_SPDSSYMBOLS_CREATE_NODE_EX, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void test_T_SPDSSYMBOLS_CREATE_NODE_EX()
        {
            // Same keys as the base node test; here the text and page are written directly to the
            // entity's properties instead of through a dialog.
            string[] keys = { "Точка вставки", "Текст", "Страница", "Объекты" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_NODE_EX);
            // Refers to the list held by the test set; it is cleared for each row so that entries
            // from the previous row are not sent again.
            List<string> dataSet = testSet.DataList;
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The check and notification match the base test; only rows with an insertion
                    // point reach the command.
                    if (p.Value["Точка вставки"].Length > 0)//простановка обязательного параметра
                    {
                        //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                        List<McObjectId> firstIds = Test.GetIds();
                        dataSet.Clear();
                        string Text = p.Value["Текст"];
                        Point3d pt1 = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        // One entry per point: the point prefix, the X,Y,Z coordinates with dots
                        // as decimal separators, and ENT, e.g. "c 12.5,3,0{ENTER}".
                        dataSet.Add(cStr + pt1.X.ToString().Replace(',', '.') + "," + pt1.Y.ToString().Replace(',', '.') + "," + pt1.Z.ToString().Replace(',', '.') + ENT);
                        // A bare Enter entry follows the point, so the entry list for spnode holds
                        // two entries.
                        dataSet.Add(cStr + ENT);
                        // The command name and the entry list are passed with an empty second
                        // argument; the check below uses handleCheck1 rather than handleCheckFull.
                        Test.ExecuteCommand("spnode", "", dataSet);
                        //проверка ключа "Объекты"
                        testSet.handleCheck1("Объекты", p, firstIds);

                        //последний вставленный узел
                        McDbEntity Node = Test.GetIds(firstIds)[0].GetObjectOfType<McDbEntity>();
                        // Selected for consistency with the base test, though the changes below
                        // are made through ObjectProperties directly.
                        McObjectManager.SelectionSet.AddToSelection(Node.ID);
                        McObjectManager.SelectionSet.SetSelection(Node.ID);
                        // Set even when the row's text is empty, which writes an empty string.
                        Node.ObjectProperties["Text"] = Text;
                        if (p.Value["Страница"].Length > 0)
                        {
                            // An empty page leaves the property alone; a non-numeric page makes
                            // int.Parse throw and the row is recorded. A page of "007" is stored
                            // as "7".
                            int Number = int.Parse(p.Value["Страница"]);
                            // The parsed number is written back as a string, so only the
                            // normalized integer form is kept.
                            Node.ObjectProperties["Comment"] = Number.ToString();
                        }

                    }
                    else McContext.ShowNotification("Не указаны координаты вставки или не указана страница");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            testSet.testCheck();

        }

        /// <summary>
        /// Испытание создания фрагмента
        /// </summary>
        [CommandMethod(T_SYMBOLS_CREATE_FRAG_EX, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void test_T_SYMBOLS_CREATE_FRAG_EX()
        {
            // Same keys and required fields as the base fragment test, sent as DataList entries.
            string[] keys = { "Точка1", "Точка2", "Текст", "Положение полки", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SYMBOLS_CREATE_FRAG_EX);
            // Cleared per row below, before any entry for that row is added.
            List<string> dataSet = testSet.DataList;
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();


                try
                {
                    // Both corner points and the shelf position must be present; the text may be
                    // empty.
                    if (p.Value["Точка1"].Length > 0 && p.Value["Точка2"].Length > 0 && p.Value["Положение полки"].Length > 0)//простановка обязательного параметра
                    {
                        List<McObjectId> firstIds = Test.GetIds();
                        dataSet.Clear();

                        // The same point variable is reused for both corners and the shelf, and
                        // each is formatted into an entry before being overwritten.
                        Point3d pt = Test.getPositionFromPoint(p.Value["Точка1"]);
                        dataSet.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        pt = Test.getPositionFromPoint(p.Value["Точка2"]);
                        dataSet.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        // простановка текста
                        string Text = p.Value["Текст"];
                        // Addresses the dialog by its caption and the #32770 dialog class, then
                        // its first RICHEDIT control; the row's text is appended to the end of the
                        // entry.
                        dataSet.Add("w Фрагмент/#32770/0/go>/RICHEDIT/0/st" + Text);
                        // The OK button entry follows the text entry, so the text is in place
                        // before the dialog is confirmed.
                        dataSet.Add("w Фрагмент/#32770/0/go>ОК/Button/0/bc0");
                        //положение полки
                        pt = Test.getPositionFromPoint(p.Value["Положение полки"]);
                        // Unlike the base test, the shelf point is always added here, whether or
                        // not the text is empty.
                        dataSet.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        // A bare Enter closes the point input after the shelf point.
                        dataSet.Add(cStr + ENT);
                        // простановка фрагмента
                        Test.ExecuteCommand("spfr", "", dataSet);

                    }
                    else McContext.ShowNotification("Не указаны точки вставки 1,2 и текст");
                }
                catch (Exception e)
                {
                    // As in the other tests, the exception is recorded and the loop goes on to the
                    // next row.
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            testSet.testCheck();

        }

        /// <summary>
        /// Проверка метки изменения
        /// </summary>
        /// 
        [CommandMethod(T_SPDSSYMBOLS_CREATE_CORRMRK_EX, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void test_T_SPDSSYMBOLS_CREATE_CORRMRK_EX()
        {
            // The angle key is listed, but this variant only sends the number and note through the
            // edit dialog.
            string[] keys = { "Положение отметки", "Выноски", "Номер", "Примечание", "Угол(град)", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_CORRMRK_EX);
            List<string> dataSet = testSet.DataList;
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Only the mark position is required; leaders come from the same ';'-separated
                    // value as in the base test.
                    if (p.Value["Положение отметки"].Length > 0)//простановка обязательного параметра
                    {
                        //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                        List<McObjectId> firstIds = Test.GetIds();

                        dataSet.Clear();
                        Point3d PT1 = Test.getPositionFromPoint(p.Value["Положение отметки"]);
                        // The mark position comes first, then one point entry for each leader.
                        dataSet.Add(cStr + PT1.X.ToString().Replace(',', '.') + "," + PT1.Y.ToString().Replace(',', '.') + "," + PT1.Z.ToString().Replace(',', '.') + ENT);
                        {
                            // Each ';' part becomes its own point entry; an empty value still
                            // gives one empty part, which is passed to getPositionFromPoint.
                            foreach (string sP in p.Value["Выноски"].Split(';'))
                            {
                                Point3d point;
                                point = Test.getPositionFromPoint(sP);
                                dataSet.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                            }


                        }
                        // Two bare Enter entries follow the leaders, so point input is finished
                        // before the command ends.
                        dataSet.Add(cStr + ENT);
                        dataSet.Add(cStr + ENT);
                        Test.ExecuteCommand("spcorrmrk", "", dataSet);
                        // Cleared right after placement so that the list sent to edit holds only
                        // the dialog entries added below.
                        dataSet.Clear();
                        //проверка ключа "Объекты"
                        testSet.handleCheck1("Объекты", p, firstIds);// метка сформирована верно

                        //завершающие действия
                        McDbEntity Node = Test.GetIds(firstIds)[0].GetObjectOfType<McDbEntity>();
                        // The entity read above is the first ID returned for the snapshot; it is
                        // selected so the edit command runs on it.
                        McObjectManager.SelectionSet.AddToSelection(Node.ID);
                        McObjectManager.SelectionSet.SetSelection(Node.ID);
                        {

                            string Num = p.Value["Номер"];
                            // The number goes to RICHEDIT index 0 and the note to index 1 of the
                            // dialog with this caption.
                            dataSet.Add("w Маркер изменения/#32770/0/go>/RICHEDIT/0/st" + Num);
                            {
                                string Prim = p.Value["Примечание"];
                                dataSet.Add("w Маркер изменения/#32770/0/go>/RICHEDIT/1/st" + Prim);
                                // OK is queued after both text entries so the dialog closes only
                                // once they are set.
                                dataSet.Add("w Маркер изменения/#32770/0/go>ОК/Button/0/bc0");
                                // Runs edit with only the dialog entries, since the placement
                                // entries were cleared.
                                Test.ExecuteCommand("edit", "", dataSet);
                            }
                        }
                    }
                    else McContext.ShowNotification("Не указана точка вставки");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            // Runs once after every row, whatever the results of the individual rows.
            testSet.testCheck();

        }
        /// <summary>
        /// Проверка позиционного маркера
        /// </summary>
        [CommandMethod(T_SPDSSYMBOLS_CREATE_MRKU_EX, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void test_T_SPDSSYMBOLS_CREATE_MRKU_EX()
        {
            // Same keys as the base marker test; form, position, size and text height are applied
            // through the edit dialog after placement.
            string[] keys = { "Точка вставки", "Форма", "Позиция", "Размер маркера", "Высота текста", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_MRKU_EX);
            List<string> dataSet = testSet.DataList;
            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                // Shown before any work, so a row that fails can be matched to the notification.
                testSet.showRow();


                try
                {
                    // Only the insertion point is needed for placement.
                    if (p.Value["Точка вставки"].Length > 0)//простановка обязательного параметра
                    {
                        //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                        List<McObjectId> firstIds = Test.GetIds();
                        dataSet.Clear();
                        Point3d PT1 = Test.getPositionFromPoint(p.Value["Точка вставки"]);
                        dataSet.Add(cStr + PT1.X.ToString().Replace(',', '.') + "," + PT1.Y.ToString().Replace(',', '.') + "," + PT1.Z.ToString().Replace(',', '.') + ENT);
                        // A bare Enter follows the insertion point to end point input.
                        dataSet.Add(cStr + ENT);
                        // простановка позиционного маркера
                        Test.ExecuteCommand("spmrku", "", dataSet);
                        // Emptied after placement so that the edit command gets only the dialog
                        // entries added below.
                        dataSet.Clear();
                        //проверка ключа "Объекты"
                        testSet.handleCheck1("Объекты", p, firstIds);// Вставлен ли объект

                        //завершающие действия
                                McDbEntity Markerr = Test.GetIds(firstIds)[0].GetObjectOfType<McDbEntity>();
                                // Selected so the edit command below runs on the marker found from
                                // the snapshot.
                                McObjectManager.SelectionSet.AddToSelection(Markerr.ID);
                                McObjectManager.SelectionSet.SetSelection(Markerr.ID);


                #region аргументы команды вставки выбранного символа
                            {
                                //прорисовка страницы радиобатонами
                                string Form = p.Value["Форма"];
                                // Form "0", "1" and "2" select toolbar button 0, 1 or 2; any other
                                // value adds no toolbar entry.
                                if (Form == "0")
                                {
                                    dataSet.Add("w Позиционный маркер/#32770/0/go>/ToolbarWindow32/0/tc0");
                                }
                                if (Form == "1")
                                {
                                    dataSet.Add("w Позиционный маркер/#32770/0/go>/ToolbarWindow32/0/tc1");
                                }
                                if (Form == "2")
                                {
                                    dataSet.Add("w Позиционный маркер/#32770/0/go>/ToolbarWindow32/0/tc2");
                                }
                                {

                                    string Pos = p.Value["Позиция"];
                                    // Position and text height go to RICHEDIT controls 0 and 1,
                                    // while the marker size goes to the first Edit control.
                                    dataSet.Add("w Позиционный маркер/#32770/0/go>/RICHEDIT/0/st" + Pos);
                                    {
                                        string SizMark = p.Value["Размер маркера"];
                                        dataSet.Add("w Позиционный маркер/#32770/0/go>/Edit/0/st" + SizMark );
                                        {
                                            string HightText = p.Value["Высота текста"];
                                            dataSet.Add("w Позиционный маркер/#32770/0/go>/RICHEDIT/1/st" + HightText );
                                            // OK is added last, after the form and all three text
                                            // fields.
                                            dataSet.Add("w Позиционный маркер/#32770/0/go>ОК/Button/0/bc0");
                              #endregion
                                            // Runs edit with the dialog entries only; the object
                                            // check has already run on the marker as placed.
                                            Test.ExecuteCommand("edit", "", dataSet);
              
                                            }
                                    }
                                }
                            }
                    }
                    else McContext.ShowNotification("Не указана точка вставки");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            testSet.testCheck();

        }

        /// <summary>
        /// Проверка символа "Пикетаж"
        /// </summary>
        /// 
        [CommandMethod(T_SPDSSYMBOLS_CREATE_STATIONING_EX, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TestCommand)]
        public void test_T_SPDSSYMBOLS_CREATE_STATIONING_EX()
        {
            // As in the base stationing test, no field is required, so every row runs the command.
            string[] keys = { "Текст", "ПК/КМ", "Номер ПК", "Расстояние", "Расстояние между ПК", "Тип выноски", "Выноски", "Объекты", "Образец" };//ключи с возможными значениями
            testSet = new Common("Объекты", keys, T_SPDSSYMBOLS_CREATE_STATIONING_EX);
            // Refers to the test set's DataList, which is cleared at the start of each row.
            List<string> dataSet = testSet.DataList;


            //отработка варьирования параметров
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    //список, в который запоминаются все ID объектов, имевшиеся в чертеже до простановки данного символа
                    List<McObjectId> firstIds = Test.GetIds();
                    // Cleared before the dialog entries, so each row starts with an empty list.
                    dataSet.Clear();
                    #region{"ПК" "КМ" "ПикетПлюсКМ" "Дистанция" "РасстПромежутком" "Текст" "КоорРаботКомандой"}
                    #region{"ПК" "Расст" "РасстПромежутком" "Текст"}
                    {
                        string PK = p.Value["Номер ПК"];
                        // The station number, distance and spacing go to Edit controls 2, 3 and 1;
                        // entry order does not follow control index order.
                        dataSet.Add("w Обозначение пикетажа/#32770/0/go>/Edit/2/st" + PK);
                        {
                            string CP = p.Value["Расстояние"];
                            dataSet.Add("w Обозначение пикетажа/#32770/0/go>/Edit/3/st" + CP );
                            {
                                string DCHP = p.Value["Расстояние между ПК"];
                                dataSet.Add("w Обозначение пикетажа/#32770/0/go>/Edit/1/st" + DCHP );
                                {
                                    string Text = p.Value["Текст"];
                                    // The text goes to the RichEdit20W control, not to a RICHEDIT
                                    // control as in the other dialogs.
                                    dataSet.Add("w Обозначение пикетажа/#32770/0/go>/RichEdit20W/0/st" + Text);
                    #endregion
                                }
                            }
                        }
                        #region{"КМ"}
                        // "0" enters the string КМ and "1" enters ПК in ComboBox 1; any other
                        // value adds no entry.
                        string KM = p.Value["ПК/КМ"];
                        if (KM == "0")
                        {
                            dataSet.Add("w Обозначение пикетажа/#32770/0/go>/ComboBox/1/stКМ");
                        }
                        if (KM == "1")
                        {
                            dataSet.Add("w Обозначение пикетажа/#32770/0/go>/ComboBox/1/stПК");
                        }
                        #endregion
                        #region{"Схематичная" "Ломаная"}
                        // Only "1" adds a toolbar click; "0" or any other value leaves the leader
                        // type as it is.
                        if (p.Value["Тип выноски"] == "1")
                        {
                            dataSet.Add("w Обозначение пикетажа/#32770/0/go>/Static/1/go>/ToolbarWindow32/0/tc4");
                        }
                        #endregion
                        // OK is queued after all dialog entries and before the points, matching
                        // the base test's order of dialog first, points after.
                        dataSet.Add("w Обозначение пикетажа/#32770/0/go>ОК/Button/0/bc0");
                        // Each ';' part is a '#'-separated start and end point, so "A#B;C#D" adds
                        // four point entries. A part without '#' makes Cord[1] throw and the row
                        // is recorded.
                        foreach (string sP in p.Value["Выноски"].Split(';'))
                        {
                            // расчет позиции и запись ее в параметры команды spstationing (действует для режима указания точек курсором)
                            string[] Cord = sP.Split('#');
                            Point3d point;
                            point = Test.getPositionFromPoint(Cord[0]);
                            // The start point of the pair is added as a point entry with ENT.
                            dataSet.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);

                            point = Test.getPositionFromPoint(Cord[1]);
                            // The end point follows immediately, so each leader contributes a
                            // consecutive pair of entries.
                            dataSet.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        }
                        // One bare Enter after all leader points ends point input for the command.
                        dataSet.Add(cStr + ENT);
                        #endregion


                        // простановка пикетажа
                        Test.ExecuteCommand("spstationing", "", dataSet);
                        //проверка ключа "Объекты"
                        testSet.handleCheck1("Объекты", p, firstIds);// пикетаж вставлен
                    }


                }
                catch (Exception e)
                {
                    // Records the exception, including any thrown while reading the leader value,
                    // and moves on to the next row.
                    testSet.falseTestRun(e);
                    continue;
                }
            }
            // Runs once after all rows, whether or not any of them failed.
            testSet.testCheck();

        }




        #endregion
    }
}
