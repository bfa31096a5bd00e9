/*
 * Registers test commands that create symbols with the spnode, spfr, spcorrmrk, spmrku and
 * spstationing commands, driven row by row from tables read through Common. For each row, a test
 * records the existing object ids, runs the creation command with a scripted input, checks the
 * resulting objects against that snapshot and, for several symbols, selects the new entity and
 * runs edit to fill its dialog. The plain tests pass one string of PT= and WM= tokens to
 * McContext.TestExecuteCommand. The _EX tests instead fill the shared DataList with prefixed
 * script lines and call Test.ExecuteCommand. Exceptions from a row go to falseTestRun, so the
 * remaining rows still run, and testCheck runs once after the loop.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.ApplicationServices;
using Pelvira.ApplicationServices.UI;

using TestTool;

namespace SymbolsTests
{
    /// <summary>
    /// SPDS, Теги
    /// </summary>
    public class SPDS
    {
        // шифры тестов
        const string T_SPDSSYMBOLS_CREATE_NODE = "T_SPDSSYMBOLS_CREATE_NODE";
        /// <summary>
        /// Each test code is passed to the Common constructor of the matching command method and is
        /// also the name that method is registered under.
        /// </summary>
        const string T_SYMBOLS_CREATE_FRAG = "T_SYMBOLS_CREATE_FRAG";
        const string T_SPDSSYMBOLS_CREATE_CORRMRK = "T_SPDSSYMBOLS_CREATE_CORRMRK";
        const string T_SPDSSYMBOLS_CREATE_MRKU = "T_SPDSSYMBOLS_CREATE_MRKU";
        const string T_SPDSSYMBOLS_CREATE_STATIONING = "T_SPDSSYMBOLS_CREATE_STATIONING";

        // шифры тестов для автоматических прогонов
        const string T_SPDSSYMBOLS_CREATE_NODE_EX = "T_SPDSSYMBOLS_CREATE_NODE_EX";
        /// <summary>
        /// Codes of the _EX variants; their methods build a DataList script instead of a single
        /// parameter string.
        /// </summary>
        const string T_SYMBOLS_CREATE_FRAG_EX = "T_SYMBOLS_CREATE_FRAG_EX";
        const string T_SPDSSYMBOLS_CREATE_CORRMRK_EX = "T_SPDSSYMBOLS_CREATE_CORRMRK_EX";
        const string T_SPDSSYMBOLS_CREATE_MRKU_EX = "T_SPDSSYMBOLS_CREATE_MRKU_EX";
        const string T_SPDSSYMBOLS_CREATE_STATIONING_EX = "T_SPDSSYMBOLS_CREATE_STATIONING_EX";

        /// <summary>
        /// Line prefixes for DataList scripts: cStr starts lines holding a coordinate triple or a
        /// key name such as {ENTER}, and wStr starts lines that address a dialog element by a
        /// slash-separated path.
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        /// <summary>
        /// ENT follows every coordinate triple in the _EX scripts; closing lines write the same
        /// text inline as "{ENTER}".
        /// </summary>
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";

        /// <summary>
        /// Replaced by a new Common at the start of every test command, so it holds the table rows,
        /// DataList and results only for the test that ran last.
        /// </summary>
        Common testSet;

        /// <summary>
        /// Теги SPDS
        /// </summary>
        [CommandMethod("T_SPDS_CREATE", CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.NoUndoMarker)]
        public void test000()
        {
            // Prints one notification per creation test code, numbered 001 to 005, with the same
            // fixed suffix for each; nothing is executed.
            McContext.ShowNotification("001 T_SPDSSYMBOLS_CREATE_NODE - Нет. ");
            McContext.ShowNotification("002 T_SYMBOLS_CREATE_FRAG - Нет. ");
            McContext.ShowNotification("003 T_SPDSSYMBOLS_CREATE_CORRMRK - Нет. ");
            McContext.ShowNotification("004 T_SPDSSYMBOLS_CREATE_MRKU - Нет. ");
            McContext.ShowNotification("005 T_SPDSSYMBOLS_CREATE_STATIONING - Нет. ");
        }

        /// <summary>
        /// Узел
        /// </summary>
        /// 
        [CommandMethod("T_SPDSSYMBOLS_CREATE_NODE", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void TEST_SPDSSYMBOLS_CREATE_NODE()
        {
            // Column names passed to Common; every key read from res.Value in this method appears
            // in this array.
            string[] table = { "Точка вставки", "Текст", "Страница", "Объекты" };

            // The first argument names the column of expected objects, the same name later given
            // to handleCheckFull.
            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_NODE);

            // One iteration per table row; each row is handled on its own inside the try block.
            foreach (var res in testSet.List)
            {
                // Called before anything else in the row, so the row is announced even if building
                // its script throws.
                testSet.showRow();

                try
                {
                    // A row without an insertion point is skipped with a notification and does not
                    // reach the try's catch.
                    if (res.Value["Точка вставки"].Length != 0)
                    {
                        // The id snapshot must be taken before spnode runs; it is later handed
                        // both to the check and to Test.GetIds to find what the command added.
                        var oldIdList = Test.GetIds();

                        var cmd = "";
                        {
                            var pt = Test.getPositionFromPoint(res.Value["Точка вставки"]);
                            // Each coordinate is formatted with the current culture and any comma
                            // is turned into a dot, so a culture that writes 12,5 yields 12.5;
                            // X=12.5, Y=3, Z=0 gives " PT=12.5,3,0", leaving the comma only as the
                            // separator between coordinates.
                            cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        }
                        // OPT= is the last token of the creation string in every plain test.
                        cmd += " OPT=";

                        McContext.ShowNotification("spnode " + cmd);
                        // The same string is shown first and then executed, so the notification
                        // shows the exact parameters used.
                        McContext.TestExecuteCommand("spnode", cmd);

                        // The check runs between creation and editing, so it sees the symbol as
                        // spnode created it, before the dialog values are applied.
                        testSet.handleCheckFull("Объекты", res, oldIdList);

                        // cmd is reused for the edit script; clearing it drops the creation
                        // tokens.
                        cmd = "";

                        var note = res.Value["Текст"];
                        // WM_SETTEXT puts the column text, wrapped in double quotes, into the
                        // dialog element addressed by the path; an empty cell sends an empty
                        // string.
                        cmd += " WM=DLG/0x1B58,WM_SETTEXT,0,\"" + note + "\" ";

                        var page = res.Value["Страница"];
                        cmd += " WM=DLG/0x1B59,WM_SETTEXT,0,\"" + page + "\" ";

                        // WM_COMMAND with IDOK is the standard dialog OK command and is appended
                        // after the text fields so they are filled first.
                        cmd += " WM=DLG,WM_COMMAND,IDOK ";

                        // идентификация символа
                        {
                            // Takes the first id returned for the snapshot, so the row depends on
                            // spnode having produced an entity; any failure here lands in the
                            // catch block.
                            var node = Test.GetIds(oldIdList)[0].GetObjectOfType<McDbEntity>();

                            // The entity is added to the selection and then made the selection
                            // before edit runs, so edit works on this entity and not on an earlier
                            // one.
                            McObjectManager.SelectionSet.AddToSelection(node.ID);
                            McObjectManager.SelectionSet.SetSelection(node.ID);
                        }

                        // The edit script was built before the selection step, but it only runs
                        // here, once the new entity is selected.
                        McContext.TestExecuteCommand("edit",
                                                            cmd);
                    }
                    else
                    {
                        // No command runs for this row, and no exception is raised for it.
                        McContext.ShowNotification("Не указаны координаты вставки");
                    }


                }
                catch (Exception ex)
                {
                    // Reports the row as failed and lets the loop continue with the next row.
                    testSet.falseTestRun(ex);
                }
            };

            // Runs once after every row has been processed.
            testSet.testCheck();
        }

        /// <summary>
        /// Фрагмент
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_FRAG", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]
        public void TEST_SYMBOLS_CREATE_FRAG()
        {
            // Column names for spfr rows; Объекты and Образец are not read directly in this
            // method.
            string[] table = { "Точка1", "Точка2", "Текст", "Положение полки", "Объекты", "Образец" };
            testSet = new Common("Объекты", table, T_SYMBOLS_CREATE_FRAG);

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // All three cells must be non-empty; Текст is not required here even though it
                    // is written into the dialog.
                    if (res.Value["Точка1"].Length > 0
                     && res.Value["Точка2"].Length > 0
                     && res.Value["Положение полки"].Length > 0)
                    {
                        var oldIdList = Test.GetIds();

                        var cmd = "";
                        {
                            var pt = Test.getPositionFromPoint(res.Value["Точка1"]);
                            cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');

                            pt = Test.getPositionFromPoint(res.Value["Точка2"]);
                            cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');

                            var note = res.Value["Текст"];
                            // Tokens are appended in this order: first point, second point, dialog
                            // text, OK, then the shelf point if there is one.
                            cmd += " WM=DLG/0x1B97,WM_SETTEXT,0,\"" + note + "\" ";
                            cmd += " WM=DLG,WM_COMMAND,IDOK ";

                            // The shelf point is added only when the text is non-empty; with empty
                            // text the string ends with IDOK followed by OPT=.
                            if (res.Value["Текст"].Length > 0)
                            {
                                pt = Test.getPositionFromPoint(res.Value["Положение полки"]);
                                cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            }

                        }
                        cmd += " OPT=";

                        McContext.ShowNotification("spfr " + cmd);
                        McContext.TestExecuteCommand("spfr", cmd);
                    }
                    else
                    {
                        // The row is skipped with a notification and spfr does not run.
                        McContext.ShowNotification("Не указаны точки вставки 1,2 и текст");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };

            // Only rows that threw are reported during the loop; the overall result comes from
            // this call.
            testSet.testCheck();

        }

        /// <summary>
        /// Положение отметки
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_CORRMRK", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void TEST_SPDSSYMBOLS_CREATE_CORRMRK()
        {
            // The angle column is matched against exact strings below, so its cells must hold
            // values such as 90, not 90.0.
            string[] table = { "Положение отметки", "Выноски", "Номер", "Примечание", "Угол(град)", "Объекты", "Образец" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_CORRMRK);

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Only the mark position is required; leader points are read even when their
                    // cell is empty.
                    if (res.Value["Положение отметки"].Length != 0)
                    {
                        var oldIdList = Test.GetIds();

                        var cmd = "";
                        {
                            // положение отметки
                            var pt = Test.getPositionFromPoint(res.Value["Положение отметки"]);
                            cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');

                            // выноски
                            var kolObv = res.Value["Выноски"].Split(';').Length;
                            // String.Split on an empty cell returns one empty element, so the loop
                            // always runs at least once; "a;b" gives two iterations.
                            for (int i = 0; i < kolObv; i++)
                            {
                                // The cell is split again on each pass; element i matches the
                                // count computed before the loop.
                                pt = Test.getPositionFromPoint(res.Value["Выноски"].Split(';')[i]);
                                cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            }

                        }

                        McContext.ShowNotification("spcorrmrk " + cmd);
                        // The mark position comes first and each leader point follows in column
                        // order; unlike the other plain creation strings, this one has no OPT=
                        // token.
                        McContext.TestExecuteCommand("spcorrmrk", cmd);

                        // Checks the created objects against the snapshot before the edit changes
                        // the symbol.
                        testSet.handleCheckFull("Объекты", res, oldIdList);

                        cmd = "";

                        // идентификация символа
                        {
                            // The first new id is taken as the symbol to edit, as in the spnode
                            // test.
                            var tune = Test.GetIds(oldIdList)[0].GetObjectOfType<McDbEntity>();

                            McObjectManager.SelectionSet.AddToSelection(tune.ID);
                            McObjectManager.SelectionSet.SetSelection(tune.ID);
                        }

                        // номер с заменой симовлов
                        {
                            var num = res.Value["Номер"];
                            // The number and the note go to two different dialog elements, each
                            // quoted as in the other WM_SETTEXT tokens.
                            cmd += " WM=DLG/0x1B5A,WM_SETTEXT,0,\"" + num + "\" ";
                        }

                        // примечание с заменой симовлов
                        {
                            var note = res.Value["Примечание"];
                            cmd += " WM=DLG/0x1B5B,WM_SETTEXT,0,\"" + note + "\" ";
                        }

                        // угол
                        {
                            var ang = res.Value["Угол(град)"];
                            // CB_SETCURSEL selects a combo box item by zero-based index: "0"→0,
                            // "15"→1, "30"→2, "45"→3, "90"→4; any other value, including an empty
                            // cell, adds nothing and leaves the dialog's current choice.
                            switch (ang)
                            {
                                case "0":
                                    cmd += " WM=DLG/0x36B4,CB_SETCURSEL,0 ";
                                    break;
                                case "15":
                                    cmd += " WM=DLG/0x36B4,CB_SETCURSEL,1 ";
                                    break;
                                case "30":
                                    cmd += " WM=DLG/0x36B4,CB_SETCURSEL,2 ";
                                    break;
                                case "45":
                                    cmd += " WM=DLG/0x36B4,CB_SETCURSEL,3 ";
                                    break;
                                case "90":
                                    cmd += " WM=DLG/0x36B4,CB_SETCURSEL,4 ";
                                    break;
                            }
                        }

                        // OK comes after the number, note and angle, so all three are set before
                        // the dialog closes.
                        cmd += " WM=DLG,WM_COMMAND,IDOK ";

                        McContext.ShowNotification("edit " + cmd);
                        // Runs with the new symbol selected by the block above.
                        McContext.TestExecuteCommand("edit", cmd);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };
            testSet.testCheck();
        }

        /// <summary>
        /// Позиционный маркер(узел)
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_MRKU", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void TEST_SPDSSYMBOLS_CREATE_MRKU()
        {
            // Column names for spmrku rows; Форма selects one of three shapes by the digits 0, 1
            // or 2.
            string[] table = { "Точка вставки", "Форма", "Позиция", "Размер маркера", "Высота текста", "Объекты", "Образец" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_MRKU);

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (res.Value["Точка вставки"].Length != 0)
                    {
                        var oldIdList = Test.GetIds();

                        {
                            var pt = Test.getPositionFromPoint(res.Value["Точка вставки"]);

                            string cmd = "";
                            // The insertion point is the only creation input besides the closing
                            // OPT=.
                            cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            cmd += " OPT=";

                            McContext.ShowNotification("spmrku " + cmd);
                            McContext.TestExecuteCommand("spmrku",
                                                                cmd);

                            // Checks against the snapshot before the edit; this happens inside the
                            // block so it uses the same cmd.
                            testSet.handleCheckFull("Объекты", res, oldIdList);
                        }

                        // идентификация символа
                        {
                            // The snapshot from before spmrku finds the new entity, which is then
                            // made the current selection.
                            var tune = Test.GetIds(oldIdList)[0].GetObjectOfType<McDbEntity>();

                            McObjectManager.SelectionSet.AddToSelection(tune.ID);
                            McObjectManager.SelectionSet.SetSelection(tune.ID);
                        }

                        var cmd2 = "";

                        // форма
                        {
                            var form = res.Value["Форма"];
                            // Each shape digit sends its own WM_COMMAND code to the same element;
                            // the checks are separate ifs, so only the matching one adds a token,
                            // and other values add none.
                            if (form == "0")
                            {
                                cmd2 += "WM=DLG/0xE800,WM_COMMAND,0x8003,0";
                            }
                            if (form == "1")
                            {
                                cmd2 += "WM=DLG/0xE800,WM_COMMAND,0x8004,0";
                            }
                            if (form == "2")
                            {
                                cmd2 += "WM=DLG/0xE800,WM_COMMAND,0x8005,0";
                            }
                        }

                        // Позиция 
                        {
                            var num = res.Value["Позиция"];
                            // Unlike the tokens that follow, the shape token has no leading space;
                            // it is the first token in cmd2, so nothing runs into it.
                            cmd2 += " WM=DLG/0x1B5E,WM_SETTEXT,0,\"" + num + "\" ";
                        }

                        // Размер маркера 
                        {
                            var num = res.Value["Размер маркера"];
                            cmd2 += " WM=DLG/0x1B5F,WM_SETTEXT,0,\"" + num + "\" ";
                        }

                        // Высота текста 
                        {
                            var num = res.Value["Высота текста"];
                            cmd2 += " WM=DLG/0x1B60,WM_SETTEXT,0,\"" + num + "\" ";
                        }

                        // OK closes the dialog after shape, position, marker size and text height
                        // are set.
                        cmd2 += " WM=DLG,WM_COMMAND,IDOK ";

                        McContext.ShowNotification("edit " + cmd2);
                        // cmd2 is executed with the new entity selected.
                        McContext.TestExecuteCommand("edit", cmd2);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };
            testSet.testCheck();
        }

        /// <summary>
        /// Маркер пикетажа
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_STATIONING", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void TEST_SPDSSYMBOLS_CREATE_STATIONING()
        {
            // Stationing rows have no required column; the leader cell holds pairs separated by
            // ';' with the two points of a pair separated by '#'.
            string[] table = { "Текст", "ПК/КМ", "Номер ПК", "Расстояние", "Расстояние между ПК", "Тип выноски", "Выноски", "Объекты", "Образец" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_STATIONING);
            // A local reference to the shared DataList; this method only clears it.
            var Data = testSet.DataList;

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The snapshot is taken unconditionally because no cell is checked before
                    // running the command.
                    var oldIdList = Test.GetIds();

                    // Clearing the list at the start of every row keeps earlier rows' content out
                    // of it.
                    Data.Clear();

                    var cmd = "";

                    // номер ПК
                    {
                        var num = res.Value["Номер ПК"];
                        // The dialog fields are set in this order: number, distance, distance
                        // between markers, text; each value is quoted as in the other tests.
                        cmd += " WM=DLG/0x1B5A,WM_SETTEXT,0,\"" + num + "\" ";
                    }

                    // расстояние
                    {
                        var num = res.Value["Расстояние"];
                        cmd += " WM=DLG/0x3E9,WM_SETTEXT,0,\"" + num + "\" ";
                    }

                    // расстояние между ПК
                    {
                        var num = res.Value["Расстояние между ПК"];
                        cmd += " WM=DLG/0x1C13,WM_SETTEXT,0,\"" + num + "\" ";
                    }

                    // текст
                    {
                        var note = res.Value["Текст"];
                        cmd += " WM=DLG/0x1C18,WM_SETTEXT,0,\"" + note + "\" ";
                    }

                    // ПК//КМ
                    {
                        var pos = res.Value["ПК/КМ"];
                        // "0" selects item 0 and "1" selects item 1 of the combo box; any other
                        // value leaves it as it is.
                        if (pos == "0")
                        {
                            cmd += " WM=DLG/0x36B4,CB_SETCURSEL,0 ";
                        }
                        if (pos == "1")
                        {
                            cmd += " WM=DLG/0x36B4,CB_SETCURSEL,1 ";
                        }
                    }


                    // тип выноски
                    {
                        // Both values send two messages to the same toolbar path with opposite 1/0
                        // flags on the two ids; any other value sends neither.
                        if (res.Value["Тип выноски"] == "0")
                        {
                            cmd += " WM=DLG/0x1C17/0xE800,0x402,0xE2B4,1 ";
                            cmd += " WM=DLG/0x1C17/0xE800,0x402,0xE2B5,0 ";
                        }
                        if (res.Value["Тип выноски"] == "1")
                        {
                            cmd += " WM=DLG/0x1C17/0xE800,0x402,0xE2B5,1 ";
                            cmd += " WM=DLG/0x1C17/0xE800,0x402,0xE2B4,0 ";
                        }
                    }

                    {
                        // OK is appended before the leader points, so the dialog is closed before
                        // any PT= token is consumed.
                        cmd += " WM=DLG,WM_COMMAND,IDOK";
                        // An empty cell yields one empty entry, so the loop runs at least once.
                        var kolObv = res.Value["Выноски"].Split(';').Length;
                        for (int i = 0; i < kolObv; i++)
                        {
                            // Each ';' entry is split on '#'; an entry without '#' has one
                            // element, so exts[1] throws and the row ends in the catch block.
                            var exts = res.Value["Выноски"].Split(';')[i].Split('#');

                            {
                                var pt = Test.getPositionFromPoint(exts[0]);
                                cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');

                                // Both points of a pair are written one after the other, so
                                // "A#B;C#D" produces four PT= tokens in the order A, B, C, D.
                                pt = Test.getPositionFromPoint(exts[1]);
                                cmd += " PT=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            }
                        }
                        cmd += " OPT=";
                    }

                    McContext.ShowNotification("spstationing " + cmd);
                    // Unlike the node and mark tests, this command takes all its dialog and point
                    // input in one string, and no edit follows.
                    McContext.TestExecuteCommand("spstationing", cmd);

                    // The check runs right after creation.
                    testSet.handleCheckFull("Объекты", res, oldIdList);

                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };
            testSet.testCheck();
        }

        /// <summary>
        /// Узел 
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_NODE_EX", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void test_T_SPDSSYMBOLS_CREATE_NODE_EX()
        {
            // Same columns as the plain node test, without Образец.
            string[] table = { "Точка вставки", "Текст", "Страница", "Объекты" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_NODE_EX);
            var Data = testSet.DataList;

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Only the insertion point is required; Страница may be empty.
                    if (res.Value["Точка вставки"].Length != 0)
                    {
                        var oldIdList = Test.GetIds();


                        // Clearing the shared list first keeps lines from an earlier row out of
                        // this row's script.
                        Data.Clear();

                        var note = res.Value["Текст"];

                        {
                            var pt = Test.getPositionFromPoint(res.Value["Точка вставки"]);
                            // Produces a line such as "c 12.5,3,0{ENTER}" for X=12.5, Y=3, Z=0,
                            // using the same comma-to-dot conversion as the plain tests.
                            Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        }
                        // A second {ENTER} line follows the point in the spnode script.
                        Data.Add(cStr + "{ENTER}");

                        // The second argument is empty; all input comes from the Data lines.
                        Test.ExecuteCommand("spnode", "", Data);


                        // The _EX tests call handleCheck1 where the plain tests call
                        // handleCheckFull, with the same arguments.
                        testSet.handleCheck1("Объекты", res, oldIdList);

                        // идентификация символа
                        {
                            var node = Test.GetIds(oldIdList)[0].GetObjectOfType<McDbEntity>();

                            McObjectManager.SelectionSet.AddToSelection(node.ID);
                            McObjectManager.SelectionSet.SetSelection(node.ID);

                            // The text is set directly as an object property instead of through
                            // the edit dialog.
                            node.ObjectProperties["Text"] = note;

                            // An empty page cell leaves the Comment property unchanged.
                            if (res.Value["Страница"].Length != 0)
                            {
                                // int.Parse rejects non-numeric cells with an exception, which
                                // ends the row in the catch block; "007" is parsed to 7 and stored
                                // as "7".
                                var page = int.Parse(res.Value["Страница"]);
                                node.ObjectProperties["Comment"] = page.ToString();
                            }
                        }
                    }
                    else
                    {
                        // The row is skipped with a notification and spnode does not run.
                        McContext.ShowNotification("Не указаны координаты вставки или не указана страница");
                    }


                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };

            testSet.testCheck();
        }

        /// <summary>
        /// Фрагмент
        /// </summary>
        [CommandMethod("T_SYMBOLS_CREATE_FRAG_EX", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]
        public void test_T_SYMBOLS_CREATE_FRAG_EX()
        {
            // Same columns as the plain fragment test.
            string[] table = { "Точка1", "Точка2", "Текст", "Положение полки", "Объекты", "Образец" };
            testSet = new Common("Объекты", table, T_SYMBOLS_CREATE_FRAG_EX);
            var Data = testSet.DataList;

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Same preconditions as the plain test: both points and the shelf position
                    // must be non-empty.
                    if (res.Value["Точка1"].Length != 0
                     && res.Value["Точка2"].Length != 0
                     && res.Value["Положение полки"].Length != 0)
                    {
                        var oldIdList = Test.GetIds();

                        Data.Clear();

                        {
                            var pt = Test.getPositionFromPoint(res.Value["Точка1"]);
                            Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                            pt = Test.getPositionFromPoint(res.Value["Точка2"]);
                            Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                            var note = res.Value["Текст"];
                            // The note text is appended straight after the element path.
                            Data.Add(wStr + "Фрагмент/#32770/0/go>/RICHEDIT/0/st" + note);

                            // The OK button line follows the text line, so the text is in place
                            // before OK is pressed.
                            Data.Add(wStr + "Фрагмент/#32770/0/go>ОК/Button/0/bc0");

                            pt = Test.getPositionFromPoint(res.Value["Положение полки"]);
                            // The shelf point is always added here, even when Текст is empty.
                            Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                            // A final {ENTER} line closes the spfr script.
                            Data.Add(cStr + "{ENTER}");

                        }

                        // No object check follows the creation here; rows are only reported
                        // through falseTestRun and testCheck.
                        Test.ExecuteCommand("spfr", "", Data);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки 1,2 и текст");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };

            testSet.testCheck();

        }

        /// <summary>
        /// Положение отметки
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_CORRMRK_EX", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void test_T_SPDSSYMBOLS_CREATE_CORRMRK_EX()
        {
            // Same columns as the plain mark test; Угол(град) is not read in this variant.
            string[] table = { "Положение отметки", "Выноски", "Номер", "Примечание", "Угол(град)", "Объекты", "Образец" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_CORRMRK_EX);
            var Data = testSet.DataList;

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (res.Value["Положение отметки"].Length != 0)
                    {
                        var oldIdList = Test.GetIds();

                        Data.Clear();

                        {
                            // положение отметки
                            var pt = Test.getPositionFromPoint(res.Value["Положение отметки"]);
                            // The mark position is the first line of the spcorrmrk script.
                            Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                            // выноски
                            var kolObv = res.Value["Выноски"].Split(';').Length;
                            // As in the plain test, an empty leader cell still gives one pass,
                            // with an empty point string.
                            for (int i = 0; i < kolObv; i++)
                            {
                                pt = Test.getPositionFromPoint(res.Value["Выноски"].Split(';')[i]);
                                Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                            }
                            // Two {ENTER} lines follow the last leader point.
                            Data.Add(cStr + "{ENTER}");
                            Data.Add(cStr + "{ENTER}");
                        }

                        // Runs with the point script built above.
                        Test.ExecuteCommand("spcorrmrk", "", Data);

                        // Clearing the list here lets it be reused for the edit script without the
                        // creation lines.
                        Data.Clear();

                        // Checks the created objects against the snapshot before the edit.
                        testSet.handleCheck1("Объекты", res, oldIdList);

                        // идентификация символа
                        {
                            // Selects the first new entity so the following edit script acts on
                            // it.
                            var tune = Test.GetIds(oldIdList)[0].GetObjectOfType<McDbEntity>();

                            McObjectManager.SelectionSet.AddToSelection(tune.ID);
                            McObjectManager.SelectionSet.SetSelection(tune.ID);
                        }

                        // номер с заменой симовлов
                        {
                            var num = res.Value["Номер"];
                            // The number goes to the first RICHEDIT and the note, below, to the
                            // second, both in the same dialog.
                            Data.Add(wStr + "Маркер изменения/#32770/0/go>/RICHEDIT/0/st" + num);
                        }

                        // примечание с заменой симовлов
                        {
                            var note = res.Value["Примечание"];
                            Data.Add(wStr + "Маркер изменения/#32770/0/go>/RICHEDIT/1/st" + note);
                            Data.Add(wStr + "Маркер изменения/#32770/0/go>ОК/Button/0/bc0");
                            // Called inside this block after the OK line, so the edit runs with
                            // both fields filled and the new entity selected.
                            Test.ExecuteCommand("edit", "", Data);
                        }

                    }
                    else
                    {
                        // The row is skipped with a notification and spcorrmrk does not run.
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };
            testSet.testCheck();
        }

        /// <summary>
        /// Позиционный маркер(узел)
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_MRKU_EX", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void test_T_SPDSSYMBOLS_CREATE_MRKU_EX()
        {
            // Same columns as the plain spmrku test.
            string[] table = { "Точка вставки", "Форма", "Позиция", "Размер маркера", "Высота текста", "Объекты", "Образец" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_MRKU_EX);
            var Data = testSet.DataList;

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (res.Value["Точка вставки"].Length != 0)
                    {
                        var oldIdList = Test.GetIds();

                        {
                            // The list is cleared inside the block, right before the insertion
                            // point is added.
                            Data.Clear();

                            var pt = Test.getPositionFromPoint(res.Value["Точка вставки"]);
                            Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                            // The creation script is the point line followed by one {ENTER} line.
                            Data.Add(cStr + "{ENTER}");

                        }

                        // Runs with the two-line script built above.
                        Test.ExecuteCommand("spmrku", "", Data);

                        // Cleared so the edit script starts empty.
                        Data.Clear();

                        // Checks against the snapshot taken before spmrku ran.
                        testSet.handleCheck1("Объекты", res, oldIdList);

                        // идентификация символа
                        {
                            // The first new id is selected for the edit.
                            var node = Test.GetIds(oldIdList)[0].GetObjectOfType<McDbEntity>();

                            McObjectManager.SelectionSet.AddToSelection(node.ID);
                            McObjectManager.SelectionSet.SetSelection(node.ID);
                        }

                        // форма
                        {
                            var form = res.Value["Форма"];
                            // Each shape digit picks one toolbar button through its own line;
                            // other values add nothing, so the dialog keeps its current shape.
                            if (form == "0")
                            {
                                Data.Add(wStr + "Позиционный маркер/#32770/0/go>/ToolbarWindow32/0/tc0");
                            }
                            if (form == "1")
                            {
                                Data.Add(wStr + "Позиционный маркер/#32770/0/go>/ToolbarWindow32/0/tc1");
                            }
                            if (form == "2")
                            {
                                Data.Add(wStr + "Позиционный маркер/#32770/0/go>/ToolbarWindow32/0/tc2");
                            }
                        }

                        // Позиция 
                        {
                            var num = res.Value["Позиция"];
                            // Position goes to the first RICHEDIT, marker size to an Edit element
                            // and text height to the second RICHEDIT.
                            Data.Add(wStr + "Позиционный маркер/#32770/0/go>/RICHEDIT/0/st" + num);
                        }

                        // Размер маркера 
                        {
                            var num = res.Value["Размер маркера"];
                            Data.Add(wStr + "Позиционный маркер/#32770/0/go>/Edit/0/st" + num);
                        }

                        // Высота текста 
                        {
                            var num = res.Value["Высота текста"];
                            Data.Add(wStr + "Позиционный маркер/#32770/0/go>/RICHEDIT/1/st" + num);
                        }

                        // OK is the last line, after every field has been set.
                        Data.Add(wStr + "Позиционный маркер/#32770/0/go>ОК/Button/0/bc0");

                        // Runs edit on the selected marker with the lines built above.
                        Test.ExecuteCommand("edit", "", Data);
                    }
                    else
                    {
                        // The row is skipped with a notification and spmrku does not run.
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };

            testSet.testCheck();
        }

        /// <summary>
        /// Маркер пикетажа
        /// </summary>
        [CommandMethod("T_SPDSSYMBOLS_CREATE_STATIONING_EX", CommandFlags.Session | CommandFlags.NoBlockEditor | CommandFlags.NoUndoMarker)]

        public void test_T_SPDSSYMBOLS_CREATE_STATIONING_EX()
        {
            // Same columns as the plain stationing test.
            string[] table = { "Текст", "ПК/КМ", "Номер ПК", "Расстояние", "Расстояние между ПК", "Тип выноски", "Выноски", "Объекты", "Образец" };

            testSet = new Common("Объекты", table, T_SPDSSYMBOLS_CREATE_STATIONING_EX);
            var Data = testSet.DataList;

            foreach (var res in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // As in the plain test, no cell is checked, so every row runs the command.
                    var oldIdList = Test.GetIds();

                    // Each row starts from an empty script.
                    Data.Clear();

                    // номер ПК
                    {
                        var num = res.Value["Номер ПК"];
                        // The dialog is addressed by Edit index: number to 2, distance to 3,
                        // distance between markers to 1.
                        Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/Edit/2/st" + num);
                    }

                    // расстояние
                    {
                        var num = res.Value["Расстояние"];
                        Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/Edit/3/st" + num);
                    }

                    // расстояние между ПК
                    {
                        var num = res.Value["Расстояние между ПК"];
                        Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/Edit/1/st" + num);
                    }

                    // текст
                    {
                        var note = res.Value["Текст"];
                        Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/RichEdit20W/0/st" + note);
                    }

                    // ПК//КМ
                    {
                        var pos = res.Value["ПК/КМ"];
                        // The combo box item is chosen by its text: "0" gives КМ and "1" gives ПК;
                        // other values add nothing.
                        if (pos == "0")
                        {
                            Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/ComboBox/1/stКМ");
                        }
                        if (pos == "1")
                        {
                            Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/ComboBox/1/stПК");
                        }
                    }


                    // тип выноски
                    {
                        // Only "1" adds a toolbar step; "0" and any other value leave the dialog's
                        // current leader type.
                        if (res.Value["Тип выноски"] == "1")
                        {
                            Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>/Static/1/go>/ToolbarWindow32/0/tc4");
                        }
                    }

                    // OK is added before the leader points, so the dialog lines come first in the
                    // script.
                    Data.Add(wStr + "Обозначение пикетажа/#32770/0/go>ОК/Button/0/bc0");

                    // задание выносок
                    {
                        // Each ';' entry adds two point lines, and an empty cell still gives one
                        // pass.
                        var kolObv = res.Value["Выноски"].Split(';').Length;
                        for (int i = 0; i < kolObv; i++)
                        {
                            // An entry without '#' has one element, so exts[1] throws and the row
                            // ends in the catch block.
                            var exts = res.Value["Выноски"].Split(';')[i].Split('#');
                            Point3d pt;
                            // 1
                            {
                                pt = Test.getPositionFromPoint(exts[0]);
                                Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                            }
                            // 2
                            {
                                pt = Test.getPositionFromPoint(exts[1]);
                                Data.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                            }
                        }
                        // One {ENTER} line after the last leader pair ends the spstationing
                        // script.
                        Data.Add(cStr + "{ENTER}");
                    }

                    // The empty second argument leaves all input to the Data lines.
                    Test.ExecuteCommand("spstationing", "", Data);

                    // Checks the created objects against the snapshot taken at the start of the
                    // row.
                    testSet.handleCheck1("Объекты", res, oldIdList);
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            };

            // Runs once after all rows, including those that ended in the catch block.
            testSet.testCheck();
        }
    }
}
