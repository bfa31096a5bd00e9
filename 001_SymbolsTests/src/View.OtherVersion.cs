/*
 * Nine test commands exercise the drawing commands mcsect, mcview and mceview, and T_VIEWS_CREATE
 * only prints a list. Each test builds a Common from its column headers and command name, then
 * handles every Param row the same way: show the row, record object ids with Test.GetIds, act, and
 * pass those ids to handleCheckFull; testCheck runs once after the loop. The API tests join point
 * tokens and dialog messages into one input string for McContext.TestExecuteCommand. The MCAD
 * tests set properties on McSectionVS, McEntityView, McNoteVS, McParametricObject and McSymbolVS
 * and add each DbEntity, while the EX tests fill testSet.DataList with scripted steps for
 * Test.ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using TestTool;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.EditorInput;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Runtime;
using Pelvira.Symbols;

namespace SymbolsTests
{
    /// <summary>
    /// The only field is testSet, and every test command except test000 assigns a new Common to it
    /// at its start, so after a run it refers to the table of the last test that ran.
    /// </summary>
    class View
    {
        /// <summary>
        /// These names are passed to Common as the third constructor argument. The CommandMethod
        /// attributes below repeat the same text as literals rather than using these constants, so
        /// a rename has to be made in both places.
        /// </summary>
        private const string T_VIEWS_CREATE_SECT = "T_VIEWS_CREATE_SECT";
        private const string T_VIEWS_CREATE_VIEW = "T_VIEWS_CREATE_VIEW";
        private const string T_VIEWS_CREATE_EVIEW = "T_VIEWS_CREATE_EVIEW";

        private const string T_VIEWS_CREATE_SECT_MCAD = "T_VIEWS_CREATE_SECT_MCAD";
        private const string T_VIEWS_CREATE_VIEW_MCAD = "T_VIEWS_CREATE_VIEW_MCAD";
        private const string T_VIEWS_CREATE_EVIEW_MCAD = "T_VIEWS_CREATE_EVIEW_MCAD";

        private const string T_VIEWS_CREATE_SECT_EX = "T_VIEWS_CREATE_SECT_EX";
        private const string T_VIEWS_CREATE_VIEW_EX = "T_VIEWS_CREATE_VIEW_EX";
        private const string T_VIEWS_CREATE_EVIEW_EX = "T_VIEWS_CREATE_EVIEW_EX";

        /// <summary>
        /// In the EX tests cStr starts every coordinate entry and ENT is appended after the
        /// coordinates. sStr starts the two screen-point entries for the direction, and LEFT is
        /// appended to the second of them.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// This is the shared test context. It supplies the rows through List and the script list
        /// through DataList, and it takes the reports through showRow, handleCheckFull,
        /// falseTestRun and testCheck.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Shows three fixed notification lines naming the first three tests. It reads no table,
        /// builds nothing and does not touch testSet.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock)]
        public void test000()
        {
            McContext.ShowNotification("001 T_VIEWS_CREATE_SECT - Нет. ");
            McContext.ShowNotification("002 T_VIEWS_CREATE_VIEW - Нет. ");
            McContext.ShowNotification("003 T_VIEWS_CREATE_EVIEW - Нет. ");
        }

        /// <summary>
        /// Builds one input string per row for mcsect in this order: trajectory tokens, OPT=, the
        /// direction token, dialog messages, IDOK, then the designation point. A row runs only if
        /// both Траектории and Направление are non-empty; otherwise it gets only a notification and
        /// no handleCheckFull call.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE_SECT", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw)]
        public void TEST_VIEWS_CREATE_SECT()
        {
            // The same strings are used as keys in param.Value further down. A header changed here
            // must also be changed at every lookup, or the lookup will not find the column.
            string[] testHeaders = { "Траектории", "Направление", "Разрез/Сечение", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"};
            testSet = new Common("Объекты", testHeaders, T_VIEWS_CREATE_SECT);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Object ids are recorded before mcsect runs. handleCheckFull receives this
                    // list, which reflects the drawing as it was before the command.
                    List<McObjectId> ids0 = Test.GetIds();
                    if (param.Value["Траектории"].Length != 0 && param.Value["Направление"].Length != 0)
                    {
                        //curves
                        string pts = "";
                        // Trajectory points are separated by ';' and each piece becomes one "
                        // pt=x,y,z " token, kept in table order. For example, "A;B;C" yields three
                        // tokens, one after another.
                        string[] curves = param.Value["Траектории"].Split(";");
                        for (int i = 0; i < curves.Length; i++)
                        {
                            Point3d pt = Test.getPositionFromPoint(curves[i]);
                            // ToString uses the current culture, so in a comma-decimal culture
                            // 12.5 prints as "12,5". Replacing ',' with '.' turns it into "12.5",
                            // and only then are the parts joined with commas, giving for example
                            // "12.5,3,0". Doing the replace after the join would also turn the
                            // separators into dots.
                            string xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            pts = pts + " pt=" + xyz + " ";
                        }
                        // OPT= is placed between the last trajectory token and the direction
                        // token, so the direction must be appended after this step.
                        pts = pts + " OPT=";
                        {
                            Point3d pt = Test.getPositionFromPoint(param.Value["Направление"]);
                            string xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            pts = pts + " pt=" + xyz + " ";
                        }
                        string checkValue = param.Value["Разрез/Сечение"];
                        // Only the exact text "1" unchecks 0x1605 and checks 0x1606. Any other
                        // value, including "0", an empty cell or " 1" with a space, does the
                        // reverse. Each branch sends the uncheck before the check.
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x1606,BM_SETCHECK,BST_UNCHECKED ";
                            pts = pts + " WM=DLG/0x1605,BM_SETCHECK,BST_CHECKED ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x1605,BM_SETCHECK,BST_UNCHECKED ";
                            pts = pts + " WM=DLG/0x1606,BM_SETCHECK,BST_CHECKED ";
                        }
                        // The flag is sent as message 0x402 to control 0x8CA2 with 0x9CE0 as the
                        // item and 1 or 0 as the state. As above, only the exact text "1" produces
                        // 1; an empty cell produces 0.
                        checkValue = param.Value["Повернуто"];
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE0,0 ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE0,1 ";
                        }

                        // This uses the same message form as the previous flag but with item
                        // 0x9CE1, and again only "1" sends 1.
                        checkValue = param.Value["Развернуто"];
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE1,0 ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE1,1 ";
                        }
                        // Text fields are set with WM_SETTEXT, and the raw cell value is placed
                        // between double quotes, so an empty cell sends "". The letter and the
                        // index are each sent to two controls: 0x15FC and 0x15FE for the letter,
                        // 0x15FD and 0x15FF for the index.
                        pts = pts + " WM=DLG/0x1602/0x3E9,WM_SETTEXT,0,\"" + param.Value["Масштаб"] + "\" ";
                        pts = pts + " WM=DLG/0x15FC,WM_SETTEXT,0,\"" + param.Value["Буква"] + "\" ";
                        pts = pts + " WM=DLG/0x15FE,WM_SETTEXT,0,\"" + param.Value["Буква"] + "\" ";
                        pts = pts + " WM=DLG/0x15FD,WM_SETTEXT,0,\"" + param.Value["Индекс"] + "\" ";
                        pts = pts + " WM=DLG/0x15FF,WM_SETTEXT,0,\"" + param.Value["Индекс"] + "\" ";
                        pts = pts + " WM=DLG/0x1603,WM_SETTEXT,0,\"" + param.Value["Зона"] + "\" ";
                        pts = pts + " WM=DLG/0x160B,WM_SETTEXT,0,\"" + param.Value["Лист"] + "\" ";
                        // In this test 0x1609 is checked on every row, and the designation point
                        // below is always resolved. The guard tests only the trajectory and
                        // direction cells, so an empty designation cell still reaches
                        // getPositionFromPoint.
                        pts = pts + " WM=DLG/0x1609,BM_SETCHECK,BST_CHECKED ";
                        // IDOK comes before the designation token, so that point is the first
                        // input after the dialog message sequence ends.
                        pts = pts + " WM=DLG,WM_COMMAND,IDOK ";
                        {
                            Point3d pt = Test.getPositionFromPoint(param.Value["Точка вставки обозначения"]);
                            string xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            pts = pts + " pt=" + xyz + " ";
                        }

                        // The whole string is shown before it is executed, so the notification log
                        // records exactly what mcsect was given.
                        McContext.ShowNotification("mcsect " + pts);
                        // The command name and the assembled string go to TestExecuteCommand.
                        // handleCheckFull then follows directly, with the same row and the ids
                        // recorded before the command.
                        McContext.TestExecuteCommand("mcsect", pts);
                        testSet.handleCheckFull("Объекты", param, ids0);
                    }
                    else McContext.ShowNotification("Не указаны точки вставки");
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            // This runs once after all rows, whether they passed, were skipped by the guard or
            // threw and were reported through falseTestRun.
            testSet.testCheck();
        }

        /// <summary>
        /// Builds an mcview input string from an insertion point and a direction point, and has no
        /// cut or section choice. The 0x1609 checkbox and the trailing designation point are added
        /// only when Точка вставки обозначения is non-empty; otherwise the string ends right after
        /// IDOK.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE_VIEW", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw)]
        public void TEST_VIEWS_CREATE_VIEW()
        {
            string[] testHeaders = { "Точка вставки", "Направление", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", testHeaders, T_VIEWS_CREATE_VIEW);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids0 = Test.GetIds();
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Направление"].Length != 0)
                    {
                        string pts = "";
                        // pt and xyz are overwritten for each point before the token is appended,
                        // so the tokens go out as insertion point first, then direction.
                        Point3d pt = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        string xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        pts = pts + " pt=" + xyz + " ";
                        pt = Test.getPositionFromPoint(param.Value["Направление"]);
                        xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        pts = pts + " pt=" + xyz + " ";

                        // Each flag sends 1 only for the exact text "1"; an empty cell or "0"
                        // sends 0.
                        string checkValue = param.Value["Повернуто"];
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE0,0 ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE0,1 ";
                        }
                        checkValue = param.Value["Развернуто"];
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE1,0 ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE1,1 ";
                        }


                        // The scale, letter, index, zone and sheet values are sent in the same
                        // order and to the same controls as in the section test.
                        pts = pts + " WM=DLG/0x1602/0x3E9,WM_SETTEXT,0,\"" + param.Value["Масштаб"] + "\" ";
                        pts = pts + " WM=DLG/0x15FC,WM_SETTEXT,0,\"" + param.Value["Буква"] + "\" ";
                        pts = pts + " WM=DLG/0x15FE,WM_SETTEXT,0,\"" + param.Value["Буква"] + "\" ";
                        pts = pts + " WM=DLG/0x15FD,WM_SETTEXT,0,\"" + param.Value["Индекс"] + "\" ";
                        pts = pts + " WM=DLG/0x15FF,WM_SETTEXT,0,\"" + param.Value["Индекс"] + "\" ";
                        pts = pts + " WM=DLG/0x1603,WM_SETTEXT,0,\"" + param.Value["Зона"] + "\" ";
                        pts = pts + " WM=DLG/0x160B,WM_SETTEXT,0,\"" + param.Value["Лист"] + "\" ";
                        // This and the condition below test the same cell, so the checkbox and the
                        // trailing point are either both present or both absent.
                        if (param.Value["Точка вставки обозначения"].Length != 0)
                        {
                            pts = pts + " WM=DLG/0x1609,BM_SETCHECK,BST_CHECKED ";
                        }
                        pts = pts + " WM=DLG,WM_COMMAND,IDOK ";
                        // The designation point is appended after IDOK, so it is the input that
                        // follows the dialog.
                        if (param.Value["Точка вставки обозначения"].Length != 0)
                        {
                            pt = Test.getPositionFromPoint(param.Value["Точка вставки обозначения"]);
                            xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            pts = pts + " pt=" + xyz + " ";
                        }

                        McContext.ShowNotification("mcview " + pts);
                        McContext.TestExecuteCommand("mcview", pts);
                        // handleCheckFull runs even if the command created nothing; the check
                        // compares the result against the row using the ids recorded before
                        // mcview.
                        testSet.handleCheckFull("Объекты", param, ids0);

                    }
                    else McContext.ShowNotification("Не указаны точки вставки");
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Drives mceview with up to five points and the same dialog messages. The guard requires
        /// Точка вставки, Точка вставки полки, Точка вставки пар.объекта and Размер(точка); Точка
        /// вставки обозначения is optional. The ids are recorded inside the guard, so a row that
        /// fails the guard never calls GetIds.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE_EVIEW", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw)]
        public void test_T_VIEWS_CREATE_EVIEW()
        {
            string[] testHeaders = { "Точка вставки", "Размер(точка)", "Точка вставки полки", "Точка вставки обозначения", "Точка вставки пар.объекта", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", testHeaders, T_VIEWS_CREATE_EVIEW);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка вставки полки"].Length != 0 && param.Value["Точка вставки пар.объекта"].Length != 0 && param.Value["Размер(точка)"].Length != 0)
                    {
                        List<McObjectId> ids0 = Test.GetIds();

                        string pts = "";

                        // The first three tokens are always the insertion point, the Размер(точка)
                        // point and the shelf insertion point, in that order, and all come before
                        // the dialog messages.
                        Point3d pt = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        string xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        pts = pts + " pt=" + xyz + " ";

                        pt = Test.getPositionFromPoint(param.Value["Размер(точка)"]);
                        xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        pts = pts + " pt=" + xyz + " ";

                        pt = Test.getPositionFromPoint(param.Value["Точка вставки полки"]);
                        xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        pts = pts + " pt=" + xyz + " ";

                        string checkValue = param.Value["Повернуто"];
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE0,0 ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE0,1 ";
                        }
                        checkValue = param.Value["Развернуто"];
                        if (checkValue != "1")
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE1,0 ";
                        }
                        else
                        {
                            pts = pts + " WM=DLG/0x8CA2,0x402,0x9CE1,1 ";
                        }

                        pts = pts + " WM=DLG/0x1602/0x3E9,WM_SETTEXT,0,\"" + param.Value["Масштаб"] + "\" ";
                        pts = pts + " WM=DLG/0x15FC,WM_SETTEXT,0,\"" + param.Value["Буква"] + "\" ";
                        pts = pts + " WM=DLG/0x15FE,WM_SETTEXT,0,\"" + param.Value["Буква"] + "\" ";
                        pts = pts + " WM=DLG/0x15FD,WM_SETTEXT,0,\"" + param.Value["Индекс"] + "\" ";
                        pts = pts + " WM=DLG/0x15FF,WM_SETTEXT,0,\"" + param.Value["Индекс"] + "\" ";
                        pts = pts + " WM=DLG/0x1603,WM_SETTEXT,0,\"" + param.Value["Зона"] + "\" ";
                        pts = pts + " WM=DLG/0x160B,WM_SETTEXT,0,\"" + param.Value["Лист"] + "\" ";
                        // The checkbox is tied to the same cell as the final designation token, so
                        // both appear together or not at all.
                        if (param.Value["Точка вставки обозначения"].Length != 0)
                        {
                            pts = pts + " WM=DLG/0x1609,BM_SETCHECK,BST_CHECKED ";
                        }
                        pts = pts + " WM=DLG,WM_COMMAND,IDOK ";

                        // The пар.объекта point is placed after IDOK, so it is the first input
                        // once the dialog messages end. The designation point, when present,
                        // follows it.
                        pt = Test.getPositionFromPoint(param.Value["Точка вставки пар.объекта"]);
                        xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        pts = pts + " pt=" + xyz + " ";

                        if (param.Value["Точка вставки обозначения"].Length != 0)
                        {
                            pt = Test.getPositionFromPoint(param.Value["Точка вставки обозначения"]);
                            xyz = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            pts = pts + " pt=" + xyz + " ";
                        }

                        // The string is shown and then executed unchanged. A row that throws
                        // during point resolution never gets here and is reported through
                        // falseTestRun instead.
                        McContext.ShowNotification("mceview " + pts);
                        McContext.TestExecuteCommand("mceview", pts);
                        testSet.handleCheckFull("Объекты", param, ids0);

                    }
                    else McContext.ShowNotification("Не указаны координаты");
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            // testCheck is called once, after the loop has visited every row.
            testSet.testCheck();
        }

        /// <summary>
        /// Builds a McSectionVS and a McSymbolVS straight from the row, without running a command,
        /// and adds both entities through Common.addObject before the check. It uses the same
        /// columns as the mcsect test.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE_SECT_MCAD", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw)]
        public void TEST_VIEWS_CREATE_SECT_MCAD()
        {
            string[] testHeaders = { "Траектории", "Направление", "Разрез/Сечение", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", testHeaders, T_VIEWS_CREATE_SECT_MCAD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids0 = Test.GetIds();

                    if (param.Value["Траектории"].Length != 0 && param.Value["Направление"].Length != 0)
                    {
                        McSectionVS sec = new McSectionVS();
                        // Each ';'-separated piece is resolved to a Point3d and added to
                        // sec.Points in table order.
                        string[] curves = param.Value["Траектории"].Split(";");
                        for (int i = 0; i < curves.Length; i++)
                        {
                            Point3d pt = Test.getPositionFromPoint(curves[i]);
                            sec.Points.Add(pt);
                        }

                        // The angle is measured from the last trajectory point, not the first, to
                        // the direction point. For example, a last point of (10,0,0) and a
                        // direction of (10,5,0) give Atan2(5,0) = π/2, which is later stored as
                        // Dir 90.
                        Point3d ptStart = Test.getPositionFromPoint(curves[curves.Length - 1]);
                        Point3d dir = Test.getPositionFromPoint(param.Value["Направление"]);
                        // The designation point is resolved on every row, even though the guard
                        // does not require that cell.
                        Point3d rack = Test.getPositionFromPoint(param.Value["Точка вставки обозначения"]);
                        double angle = Math.Atan2(dir.Y - ptStart.Y, dir.X - ptStart.X);
                        String sheet = "";
                        if (param.Value["Лист"].Length != 0)
                        {

                            // int.Parse followed by Convert.ToString normalises the sheet text, so
                            // "007" becomes "7". Non-numeric text such as "A1" throws
                            // FormatException, which the row's catch passes to falseTestRun. An
                            // empty cell leaves sheet empty, and sec.Sheet is then not assigned.
                            sheet = Convert.ToString(int.Parse(param.Value["Лист"]));
                        }
                        string word = param.Value["Буква"];
                        string index = param.Value["Индекс"];
                        // Each flag is false only for the exact text "0"; an empty cell, "1" or
                        // any other text gives true. This is the opposite default from the mcsect
                        // string test, where only "1" turns an option on.
                        bool isSection = false;
                        if (param.Value["Разрез/Сечение"] == "0")
                        {
                            isSection = false;
                        }
                        else
                        {
                            isSection = true;
                        }
                        string zone = param.Value["Зона"];
                        string lscale = param.Value["Масштаб"];
                        bool isUnfolded = false;
                        if (param.Value["Развернуто"] == "0")
                        {
                            isUnfolded = false;
                        }
                        else
                        {
                            isUnfolded = true;
                        }
                        bool isTurned = false;
                        if (param.Value["Повернуто"] == "0")
                        {
                            isTurned = false;
                        }
                        else
                        {
                            isTurned = true;
                        }

                        // Radians are converted to degrees and rounded to a whole number with
                        // Math.Round, which rounds exact halves to even, so 44.5 becomes 44 and
                        // 45.5 becomes 46.
                        sec.Dir = (int)Math.Round(angle * 180.0 / Math.PI);
                        if (sheet.Length != 0)
                        {
                            // The normalised text is parsed again here, and only when Лист was
                            // given.
                            sec.Sheet = int.Parse(sheet);
                        }
                        sec.Word = word;
                        sec.Index = index;
                        sec.IsSection = isSection;
                        sec.Zone = zone;
                        // Len is set to 20 on every row; no column feeds it.
                        sec.Len = 20;

                        // The symbol copies Index, Word, Zone and Sheet from sec, so it must be
                        // filled after sec's properties are set. Its Origin is the designation
                        // point, and its scale and flags come from the row.
                        McSymbolVS symbol = new McSymbolVS();
                        symbol.Type = McSymbolVS.VSTypesType.Section;
                        symbol.Index = sec.Index;
                        symbol.Word = sec.Word;
                        symbol.Zone = sec.Zone;
                        symbol.Sheet = sec.Sheet;
                        symbol.Origin = rack;
                        symbol.LScale = lscale;
                        symbol.IsUnfolded = isUnfolded;
                        symbol.IsTurned = isTurned;

                        // These notifications dump the assembled values. Sheet shows whatever sec
                        // holds, so when Лист is empty it shows the value sec had when it was
                        // created.
                        McContext.ShowNotification("SECTION");
                        McContext.ShowNotification("Pointscont " + sec.Points.Count.ToString());
                        McContext.ShowNotification("Zone " + sec.Zone.ToString());
                        McContext.ShowNotification("Word " + sec.Word.ToString());
                        McContext.ShowNotification("Index " + sec.Index.ToString());
                        McContext.ShowNotification("Sheet " + sec.Sheet.ToString());
                        McContext.ShowNotification("Dir " + sec.Dir.ToString());
                        McContext.ShowNotification("is section " + sec.IsSection.ToString());
                        McContext.ShowNotification("SYMBOL");
                        McContext.ShowNotification("isturned " + symbol.IsTurned.ToString());
                        McContext.ShowNotification("isunfolded " + symbol.IsUnfolded.ToString());
                        McContext.ShowNotification("scale" + symbol.LScale.ToString());
                        // The section is added before the symbol. The check then runs against the
                        // ids recorded before either was added.
                        Common.addObject(sec.DbEntity);
                        Common.addObject(symbol.DbEntity);
                        testSet.handleCheckFull("Объекты", param, ids0);
                    }
                    else McContext.ShowNotification("Не указаны точки вставки");
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            // The overall result is reported once all rows have been handled.
            testSet.testCheck();
        }

        /// <summary>
        /// Creates a McEntityView at the insertion point. When a designation point is given it also
        /// creates a McSymbolVS carrying the view's letter, index, zone and sheet, plus the row's
        /// scale and flags.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE_VIEW_MCAD", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw)]
        public void TEST_VIEWS_CREATE_VIEW_MCAD()
        {
            string[] testHeaders = { "Точка вставки", "Направление", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", testHeaders, T_VIEWS_CREATE_VIEW_MCAD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids0 = Test.GetIds();
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Направление"].Length != 0)
                    {
                        McEntityView view = new McEntityView();

                        Point3d pt = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        Point3d dir = Test.getPositionFromPoint(param.Value["Направление"]);
                        // This is the angle from the insertion point to the direction point, and
                        // it stays in radians for view.Angle. For example, from (0,0,0) to
                        // (-5,0,0) gives Atan2(0,-5) = π ≈ 3.1416.
                        double angle = Math.Atan2(dir.Y - pt.Y, dir.X - pt.X);
                        string word = param.Value["Буква"];
                        string index = param.Value["Индекс"];
                        String sheet = "";
                        if (param.Value["Лист"].Length != 0)
                        {

                            sheet = Convert.ToString(int.Parse(param.Value["Лист"]));
                        }
                        string zone = param.Value["Зона"];
                        // Both flags become true unless their cell is exactly "0". They affect
                        // only the optional symbol, never the view.
                        bool isUnfolded = false;
                        if (param.Value["Развернуто"] == "0")
                        {
                            isUnfolded = false;
                        }
                        else
                        {
                            isUnfolded = true;
                        }
                        bool isTurned = false;
                        if (param.Value["Повернуто"] == "0")
                        {
                            isTurned = false;
                        }
                        else
                        {
                            isTurned = true;
                        }
                        string lscale = param.Value["Масштаб"];

                        view.Angle = angle;
                        view.Index = index;
                        view.Origin = pt;
                        // Sheet is assigned only when Лист was given. The symbol reads view.Sheet
                        // back below, so an empty cell passes on the view's initial value.
                        if (sheet.Length != 0)
                        {
                            view.Sheet = int.Parse(sheet);
                        }
                        view.Word = word;
                        view.Zone = zone;
                        // The view is added before the symbol is built. The symbol then reads
                        // Word, Zone, Sheet and Index back from the view object.
                        Common.addObject(view.DbEntity);

                        if (param.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d rack = Test.getPositionFromPoint(param.Value["Точка вставки обозначения"]);
                            McSymbolVS symbol = new McSymbolVS();
                            symbol.Type = McSymbolVS.VSTypesType.Section;
                            symbol.Origin = rack;
                            symbol.Word = view.Word;
                            symbol.Zone = view.Zone;
                            symbol.Sheet = view.Sheet;
                            symbol.Index = view.Index;
                            symbol.LScale = lscale;
                            symbol.IsTurned = isTurned;
                            symbol.IsUnfolded = isUnfolded;
                            Common.addObject(symbol.DbEntity);
                        }
                        // The check runs whether or not a symbol was added.
                        testSet.handleCheckFull("Объекты", param, ids0);
                    }
                    else McContext.ShowNotification("Не указаны точки вставки");
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Builds a McNoteVS with a rack, a McParametricObject and an optional McSymbolVS from one
        /// row. The guard requires the four point cells used by the note and the parametric object.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE_EVIEW_MCAD", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw)]
        public void TEST_VIEWS_CREATE_EVIEW_MCAD()
        {
            string[] testHeaders = { "Точка вставки", "Размер(точка)", "Точка вставки полки", "Точка вставки обозначения", "Точка вставки пар.объекта", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", testHeaders, T_VIEWS_CREATE_EVIEW_MCAD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка вставки полки"].Length != 0 && param.Value["Точка вставки пар.объекта"].Length != 0 && param.Value["Размер(точка)"].Length != 0)
                    {
                        List<McObjectId> ids0 = Test.GetIds();

                        Point3d pt = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        Point3d rack = Test.getPositionFromPoint(param.Value["Точка вставки полки"]);
                        Point3d ptParam = Test.getPositionFromPoint(param.Value["Точка вставки пар.объекта"]);
                        // Only the X and Y of the Размер(точка) point are used, as the note's
                        // XRadius and YRadius; Z is ignored. A point that resolves to (30,15,0)
                        // gives radii of 30 and 15.
                        Point3d wXwY = Test.getPositionFromPoint(param.Value["Размер(точка)"]);
                        double wX = wXwY.X;
                        double wY = wXwY.Y;
                        string word = param.Value["Буква"];
                        string index = param.Value["Индекс"];
                        String sheet = "";
                        if (param.Value["Лист"].Length != 0)
                        {

                            sheet = Convert.ToString(int.Parse(param.Value["Лист"]));
                        }


                        string lScale = param.Value["Масштаб"];
                        string zone = param.Value["Зона"];
                        // Both flags are true unless the cell is exactly "0", and they are used
                        // only if the symbol is created.
                        bool isTurned = false;
                        if (param.Value["Повернуто"] == "0")
                        {
                            isTurned = false;
                        }
                        else
                        {
                            isTurned = true;
                        }
                        bool isUnfolded = false;
                        if (param.Value["Развернуто"] == "0")
                        {
                            isUnfolded = false;
                        }
                        else
                        {
                            isUnfolded = true;
                        }
                        
                        McNoteVS view = new McNoteVS();
                        view.Center = pt;
                        // DrawRack is set true on every row, and Rack takes the shelf insertion
                        // point.
                        view.DrawRack = true;
                        view.Rack = rack;
                        view.XRadius = wX;
                        view.YRadius = wY;
                        view.Type = McNoteVS.TypesViews.INVIEW;
                        view.Index = index;
                        if (sheet.Length != 0)
                        {
                            view.Sheet = int.Parse(sheet);
                        }
                        view.Word = word;
                        view.Zone = zone;
                        McParametricObject par = new McParametricObject();

                        par.Origin = ptParam;
                        // The parametric object's direction, name and view type are the same on
                        // every row; only its Origin comes from the table.
                        par.Direction = new Vector3d(100, 50, 0);
                        par.Name = "parametric";
                        par.ViewInXY = McParametricObject.ViewType.InXY;
                        // Objects are added in this order: note, then parametric object, then the
                        // optional symbol, each after all its properties are set.
                        Common.addObject(view.DbEntity);
                        Common.addObject(par.DbEntity);

                        if (param.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d ptV = Test.getPositionFromPoint(param.Value["Точка вставки обозначения"]);
                            McSymbolVS symbol = new McSymbolVS();
                            // The symbol copies Word, Zone, Sheet and Index from the note, so the
                            // note must be filled first.
                            symbol.Type = McSymbolVS.VSTypesType.Section;

                            symbol.Word = view.Word;
                            symbol.Zone = view.Zone;
                            symbol.LScale = lScale;
                            symbol.Sheet = view.Sheet;
                            symbol.Origin = ptV;
                            symbol.Index = view.Index;
                            symbol.IsTurned = isTurned;
                            symbol.IsUnfolded = isUnfolded;
                            Common.addObject(symbol.DbEntity);
                        }
                        testSet.handleCheckFull("Объекты", param, ids0);
                    }
                    else McContext.ShowNotification("Не указаны координаты");
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Scripts mcsect through Test.ExecuteCommand using testSet.DataList. The script runs in
        /// this order: one coordinate entry per trajectory point, an entry with no coordinates, two
        /// screen-point entries for the direction, dialog steps, OK, then the designation point if
        /// one is given.
        /// </summary>
        [CommandMethod ("T_VIEWS_CREATE_SECT_EX", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw) ]
        public void test_T_VIEWS_CREATE_SECT_EX ()
        {
            string []  testHeaders = {"Траектории","Направление","Разрез/Сечение",
            "Точка вставки обозначения","Буква","Индекс","Масштаб","Повернуто",
            "Развернуто","Зона","Лист","Объекты","Количество объектов","Образец","Примечание" };
            testSet = new Common ("Объекты", testHeaders , T_VIEWS_CREATE_SECT_EX ) ;
            // cmd is cleared at the start of every row, before the guard, so a row that is skipped
            // leaves it empty.
            List <string> cmd = testSet.DataList ;
            foreach( Param param in testSet.List)
            {
                testSet.showRow ();
                try 
                {
                List < McObjectId > ids0 = Test.GetIds ();
                cmd.Clear ();
                if ( param.Value [ "Траектории" ].Length !=0 && param.Value [ "Направление" ].Length !=0 )
                { string [ ]curves = param.Value [ "Траектории" ].Split ( ";" ) ;
                    string sheet = "" ;
                    if ( param.Value [ "Лист" ].Length !=0 )
                    { sheet = Convert.ToString ( int.Parse ( param.Value [ "Лист" ]  )  )   ; }
                    // Sheet is normalised through int.Parse, so non-numeric text throws before any
                    // script line is added. An empty cell sends the bare Edit path with no text
                    // after it.
                    string word = param.Value [ "Буква" ];
                    string index = param.Value [ "Индекс" ];
                    bool   isSection  = false ;
                    if ( param.Value [ "Разрез/Сечение" ] =="0" )
                    { isSection  =  false ; }
                    else
                    { isSection  = true ; }
                    string zone = param.Value [ "Зона" ] ;
                    string lScale = param.Value [ "Масштаб" ] ;
                    bool   isUnfolded  = false ;
                    if ( param.Value [ "Развернуто" ] =="0" )
                    { isUnfolded  = false ; }
                    else
                    { isUnfolded = true ; }
                    bool   isTurned  = false ;
                    if ( param.Value [ "Повернуто" ] =="0" )
                    { isTurned  = false ; }
                    else                    
                    { isTurned  =  true ; }
                    // Each trajectory point becomes one line made of cStr, the x,y,z text and ENT.
                    for ( int i = 0 ; i < curves.Length ; i++ )
                    { Point3d pt = Test.getPositionFromPoint ( curves [ i ] )  ;
                        string xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + ","
                        + pt.Y.ToString ( ).Replace ( ',', '.' ) + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                        cmd.Add ( cStr + xyz + ENT  )  ;
                    }
                    // An entry with the "c " prefix and ENT but no coordinates follows the last
                    // trajectory point, before the direction entries.
                    cmd.Add ( "c {ENTER}" ) ;
                    // The direction resolves to a System.Drawing.Point, so only the integer X and
                    // Y are written, for example "412,230". The comma replace has nothing to
                    // change in integers. The same text is sent twice, the second time with LEFT
                    // appended.
                    System.Drawing.Point dir = Test.getWorldPositionFromPoint ( param.Value [ "Направление" ] )  ;
                    string xyz = dir.X.ToString ( ).Replace ( ',', '.' ) + "," + dir.Y.ToString ( ).Replace ( ',', '.' )  ; 
                    cmd.Add ( sStr + xyz )     ;  
                    cmd.Add ( sStr + xyz + LEFT )  ;
                    // Letter, index, zone and sheet go to Edit controls 1, 2, 5 and 6 of the
                    // dialog, and scale goes to the Edit inside the first ComboBox. Each value is
                    // appended straight after the path with no separator.
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/1/st" + word )   ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/2/st" + index )  ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/5/st" + zone )   ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/6/st" + sheet.ToString ( ) )   ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + lScale )  ;
                    // A toggle step is added only when its flag is true, so a false flag leaves
                    // the toolbar control unchanged. The string tests, by contrast, always send an
                    // explicit 0 or 1.
                    if ( isTurned )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc0" )           ;}
                    if ( isUnfolded )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc1" ) ;}
                    // Exactly one of the two buttons is pressed on every row, chosen by isSection,
                    // which is true unless the cell is exactly "0".
                    if ( isSection )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>Сечение/Button/0/bc0" )  ;}
                    else
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>Разрез/Button/0/bc0" )   ;}

                    if ( param.Value [ "Точка вставки обозначения" ].Length !=0 )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>Вставить обозначение/Button/0/bc0" )  ;}
                    // OK is the last dialog step. The designation point entry, when present, comes
                    // after it.
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>ОК/Button/0/bc0" ) ;

                    if ( param.Value [ "Точка вставки обозначения" ].Length !=0 )
                    { Point3d pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки обозначения" ]  ) ;
                        xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                        + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                        cmd.Add ( cStr + xyz + ENT  )  ;
                    }
                    // The empty second argument and the script list go to Test.ExecuteCommand. The
                    // check then uses the ids recorded before cmd was cleared.
                    Test.ExecuteCommand ( "mcsect", "", cmd     )    ;
                    testSet.handleCheckFull  ( "Объекты" , param , ids0 )  ;
                    }
                    else McContext.ShowNotification ( "Не указаны точки вставки" ) ;
                }
                catch ( Exception e ) 
                { testSet.falseTestRun ( e )   ;  }
            }
            testSet.testCheck ( )  ;
        }
        /// <summary>
        /// Scripts mcview in the same way, but with a single insertion point instead of trajectory
        /// points, no empty entry and no cut or section button.
        /// </summary>
        [CommandMethod ( "T_VIEWS_CREATE_VIEW_EX", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw ) ]
        public void test_T_VIEWS_CREATE_VIEW_EX  ( )
        {
           string []  testHeaders = {"Точка вставки","Направление","Точка вставки обозначения",
            "Буква","Индекс","Масштаб","Повернуто","Развернуто","Зона","Лист","Объекты",
            "Количество объектов","Образец","Примечание" };
           testSet = new Common ("Объекты", testHeaders , T_VIEWS_CREATE_VIEW_EX ) ;
           List <string> cmd = testSet.DataList ;
            foreach( Param param in testSet.List)
            {
                testSet.showRow( ) ;
                try 
                {
                List < McObjectId > ids0 = Test.GetIds ();
                    // Clearing happens before the guard, so leftovers from the previous row never
                    // reach this row's script.
                    cmd.Clear ( )   ;
                    if ( param.Value [ "Точка вставки" ].Length !=0 && param.Value [ "Направление" ].Length !=0 )
                    { string word = param.Value [ "Буква" ];
                    string index = param.Value [ "Индекс" ];
                    string sheet = "" ;
                    if ( param.Value [ "Лист" ].Length !=0 )
                    { sheet = Convert.ToString ( int.Parse ( param.Value [ "Лист" ]  )  )   ; }
                    string zone = param.Value [ "Зона" ] ;
                    bool   isUnfolded  = false ;
                    if ( param.Value [ "Развернуто" ] =="0" )
                    { isUnfolded  = false ; }
                    else
                    { isUnfolded = true ; }
                    bool   isTurned  = false ;
                    if ( param.Value [ "Повернуто" ] =="0" )
                    { isTurned  = false ; }
                    else                    
                    { isTurned  =  true ; }
                    string lScale = param.Value [ "Масштаб" ] ;
                        // The insertion point is the first entry, placed before the direction's
                        // two screen-point entries.
                        Point3d pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки" ]  ) ;
                        string xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                        cmd.Add ( cStr + xyz + ENT  )  ;
                        System.Drawing.Point dir = Test.getWorldPositionFromPoint ( param.Value [ "Направление" ] )  ;
                        xyz = dir.X.ToString ( ).Replace ( ',', '.' ) + "," + dir.Y.ToString ( ).Replace ( ',', '.' )  ; 
                        cmd.Add ( sStr + xyz )     ;  
                        cmd.Add ( sStr + xyz + LEFT )  ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/1/st" + word )   ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/2/st" + index )  ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/5/st" + zone )   ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/6/st" + sheet.ToString ( ) )   ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + lScale )  ;
                    if ( isTurned )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc0" )           ;}
                    if ( isUnfolded )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc1" ) ;}

                    // The insert-designation button and the trailing point depend on the same
                    // cell, so they appear together or not at all.
                    if ( param.Value [ "Точка вставки обозначения" ].Length !=0 )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>Вставить обозначение/Button/0/bc0" )  ;}
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>ОК/Button/0/bc0" ) ;

                    if ( param.Value [ "Точка вставки обозначения" ].Length !=0 )
                    { pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки обозначения" ]  ) ;
                        xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                        + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                        cmd.Add ( cStr + xyz + ENT  )  ;
                    }
                        // The script is passed as it stands, with its entries in the order they
                        // were added.
                        Test.ExecuteCommand ( "mcview", "", cmd     )    ;
                        testSet.handleCheckFull  ( "Объекты" , param , ids0 )  ;

                    }
                    else McContext.ShowNotification ( "Не указаны точки вставки" ) ;
                }
                catch ( Exception e ) 
                {   testSet.falseTestRun ( e )   ;  }
            }
            testSet.testCheck ( )  ;
        }

        /// <summary>
        /// Scripts mceview in this order: three coordinate entries (insertion point, Размер(точка),
        /// shelf point), dialog steps, OK, the пар.объекта point and the optional designation
        /// point.
        /// </summary>
        [CommandMethod ( "T_VIEWS_CREATE_EVIEW_EX", CommandFlags.Session | CommandFlags.Interruptible | CommandFlags.NoInternalLock | CommandFlags.Redraw ) ]
        public void test_T_VIEWS_CREATE_EVIEW_EX  ( )
        {
            string [ ] testHeaders = {"Точка вставки","Размер(точка)","Точка вставки полки","Точка вставки обозначения",
            "Точка вставки пар.объекта","Буква","Индекс","Масштаб","Повернуто",
            "Развернуто","Зона","Лист","Объекты","Количество объектов","Образец" };
            testSet = new Common ("Объекты", testHeaders , T_VIEWS_CREATE_EVIEW_EX ) ;
            List <string> cmd = testSet.DataList ;
            foreach( Param param in testSet.List)
            {
                testSet.showRow ();
                try 
                { 
                    if ( param.Value [ "Точка вставки" ].Length !=0 
                    && param.Value [ "Точка вставки полки" ].Length !=0 
                    && param.Value [ "Точка вставки пар.объекта" ].Length !=0 
                    && param.Value [ "Размер(точка)" ].Length !=0 )
                {
                List < McObjectId > ids0 = Test.GetIds ();
                // Here cmd is cleared only inside the guard, so after a skipped row it still holds
                // the previous row's script until the next passing row clears it.
                cmd.Clear ( )   ;
                    Point3d pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки" ]  ) ;
                    string xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                    + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                    cmd.Add ( cStr + xyz + ENT  )  ;
                    pt = Test.getPositionFromPoint ( param.Value [ "Размер(точка)" ]  ) ;
                    xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                    + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                    cmd.Add ( cStr + xyz + ENT  )  ;
                    pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки полки" ]  ) ;
                    xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                    + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                    cmd.Add ( cStr + xyz + ENT  )  ;
                    string word = param.Value [ "Буква" ];
                    string index = param.Value [ "Индекс" ];
                    string sheet = "" ;
                    if ( param.Value [ "Лист" ].Length !=0 )
                    { sheet = Convert.ToString ( int.Parse ( param.Value [ "Лист" ]  )  )   ; }
                    string lScale = param.Value [ "Масштаб" ] ;
                    string zone = param.Value [ "Зона" ] ;
                    bool   isTurned  = false ;
                    if ( param.Value [ "Повернуто" ] =="0" )
                    { isTurned  = false ; }
                    else
                    { isTurned = true ; }
                    bool   isUnfolded  = false ;
                    if ( param.Value [ "Развернуто" ] =="0" )
                    { isUnfolded  = false ; }
                    else
                    { isUnfolded = true ; }

                    // Scale goes to the ComboBox itself rather than to the Edit nested in it. In
                    // this test it also comes before the toggles and text fields, unlike the other
                    // EX tests.
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ComboBox/0/st" + lScale   )  ;
                    if ( isTurned )
                    {cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc0" )            ;}
                    if ( isUnfolded )
                    {cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc1" ) ;}
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/1/st" + word )            ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/2/st" + index )          ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/5/st" + zone )              ;
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>/Edit/6/st" + sheet.ToString ( ) )  ;

                    if ( param.Value [ "Точка вставки обозначения" ].Length !=0 )
                    { cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>Вставить обозначение/Button/0/bc0" )  ;}
                    cmd.Add ( "w Виды, разрезы, сечения/#32770/0/go>ОК/Button/0/bc0" ) ;

                    // The пар.объекта point follows OK, and the designation point, when given,
                    // comes last.
                    pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки пар.объекта" ]  ) ;
                    xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                    + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                    cmd.Add ( cStr + xyz + ENT  )  ;
                    if ( param.Value [ "Точка вставки обозначения" ].Length !=0 )
                    { pt = Test.getPositionFromPoint ( param.Value [ "Точка вставки обозначения" ]  ) ;
                        xyz = pt.X.ToString ( ).Replace ( ',', '.' ) + "," + pt.Y.ToString ( ).Replace ( ',', '.' ) 
                        + "," + pt.Z.ToString ( ).Replace ( ',', '.' )  ; 
                        cmd.Add ( cStr + xyz + ENT  )  ;
                    }
                        TestTool.Test.ExecuteCommand ( "mceview", "", cmd     )    ;
                        // handleCheckFull runs after the script with the ids recorded inside the
                        // guard.
                        testSet.handleCheckFull  ( "Объекты" , param , ids0 )  ;
                    }
                    else McContext.ShowNotification ( "Не указаны координаты" ) ;
                }
                catch ( Exception e ) 
                { testSet.falseTestRun ( e )   ;  }
            }
            // testCheck runs once, after the last row.
            testSet.testCheck ( )  ;
        }
    }
}
