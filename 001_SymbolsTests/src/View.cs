/*
 * Nine test commands exercise the drawing commands mcsect, mcview and mceview, grouped into three
 * regions, and T_VIEWS_CREATE only prints a list. Each test creates a Common from its headers and
 * command-name constant, then for every Param row shows the row, records object ids with
 * Test.GetIds, acts, and passes those ids to handleCheckFull; testCheck follows the loop. Tests
 * API send one input string with point tokens and dialog messages to McContext.TestExecuteCommand.
 * Tests API MCAD set properties on McSectionVS, McEntityView, McNoteVS, McParametricObject and
 * McSymbolVS and add each DbEntity through Common.addObject, while Tests EX fill testSet.DataList
 * with scripted steps for Test.ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Pelvira.AplicationServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols;
using TestTool;
namespace SymbolsTests
{
    /// <summary>
    /// Its only state is testSet, which each table-driven test replaces at its start, so it refers
    /// to the most recently started test's table.
    /// </summary>
    class View
    {
        #region Comands names

        /// <summary>
        /// Each constant is used both as the CommandMethod name and as the name passed to Common,
        /// so the registered command and the Common it builds change together.
        /// </summary>
        const string T_VIEWS_CREATE_SECT = "T_VIEWS_CREATE_SECT";
        const string T_VIEWS_CREATE_VIEW = "T_VIEWS_CREATE_VIEW";
        const string T_VIEWS_CREATE_EVIEW = "T_VIEWS_CREATE_EVIEW";
        const string T_VIEWS_CREATE_SECT_MCAD = "T_VIEWS_CREATE_SECT_MCAD";
        const string T_VIEWS_CREATE_VIEW_MCAD = "T_VIEWS_CREATE_VIEW_MCAD";
        const string T_VIEWS_CREATE_EVIEW_MCAD = "T_VIEWS_CREATE_EVIEW_MCAD";
        const string T_VIEWS_CREATE_SECT_EX = "T_VIEWS_CREATE_SECT_EX";
        const string T_VIEWS_CREATE_VIEW_EX = "T_VIEWS_CREATE_VIEW_EX";
        const string T_VIEWS_CREATE_EVIEW_EX = "T_VIEWS_CREATE_EVIEW_EX";
        #endregion Comands names

        #region Commands parameters

        /// <summary>
        /// cStr starts coordinate entries and is followed by _ENT. sStr starts the two screen-point
        /// entries for the direction, and _LEFT is appended to the second of them.
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        const string _ENT = "{ENTER}";
        const string _LEFT = "{Left}";
        const string _ESC = "{ESC}";
        #endregion Commands parameters

        /// <summary>
        /// This is the shared context that supplies the rows (List), the EX script list (DataList)
        /// and the reporting calls.
        /// </summary>
        Common testSet;

        /// <summary>
        /// Registered with Redraw only. It prints three fixed lines and reads no table.
        /// </summary>
        [CommandMethod("T_VIEWS_CREATE", CommandFlags.Redraw)]
        public void test000()
        {
            McContext.ShowNotification("001 T_VIEWS_CREATE_SECT - Нет. ");
            McContext.ShowNotification("002 T_VIEWS_CREATE_VIEW - Нет. ");
            McContext.ShowNotification("003 T_VIEWS_CREATE_EVIEW - Нет. ");
        }

        #region Tests

        #region Tests API

        /// <summary>
        /// Builds one mcsect input string per row: trajectory tokens, OPT=, the direction token,
        /// dialog messages, IDOK, then the designation point. The row runs only when Траектории and
        /// Направление are both non-empty.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_SECT, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void TEST_VIEWS_CREATE_SECT()
        {
            // These strings are also the keys used with par.Value below, so a header renamed here
            // must be renamed at every lookup.
            string[] testParams = { 
                                    "Траектории", "Направление", 
                                    "Разрез/Сечение", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто",
                                    "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"};

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_SECT);

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The ids are recorded before mcsect runs and handed to handleCheckFull
                    // afterwards.
                    List<McObjectId> ids = Test.GetIds();

                    if (par.Value["Траектории"].Length != 0 && par.Value["Направление"].Length != 0)
                    {
                        string cmdStr = "";
                        // Split(';') keeps the table order, and each piece produces one " pt=x,y,z
                        // " token; for example, "A;B" yields two tokens.
                        foreach (string pointTr in par.Value["Траектории"].Split(';'))
                        {
                            Point3d position = Test.getPositionFromPoint(pointTr);
                            // ToString follows the current culture. In a comma-decimal culture
                            // 12.5 prints as "12,5", the replace turns it into "12.5", and only
                            // then are the parts joined with ',' characters, giving for example
                            // "12.5,3,0".
                            string strX = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');
                            cmdStr = cmdStr + " pt=" + strX + " ";
                        }

                        // OPT= is placed between the last trajectory token and the direction
                        // token.
                        cmdStr += " OPT=";

                        Point3d pointDir = Test.getPositionFromPoint(par.Value["Направление"]);

                        string strXYZ = pointDir.X.ToString().Replace(',', '.') + ',' + pointDir.Y.ToString().Replace(',', '.') + ',' + pointDir.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";

                        // Дополнительные свойства
                        // 0x1605 - Разрез
                        // 0x1606 - Сечение
                        string answer = par.Value["Разрез/Сечение"];

                        // Only the exact text "1" checks 0x1606 and unchecks 0x1605. Every other
                        // value, including "0" and an empty cell, falls to default and does the
                        // reverse; in both branches the uncheck is sent first.
                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x1605,BM_SETCHECK,BST_UNCHECKED ";
                                cmdStr += " WM=DLG/0x1606,BM_SETCHECK,BST_CHECKED ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x1606,BM_SETCHECK,BST_UNCHECKED ";
                                cmdStr += " WM=DLG/0x1605,BM_SETCHECK,BST_CHECKED ";
                                break;
                        }
                        // Дополнительные свойства
                        // 0x9CE0 - Повернуто
                        // 0x9CE1 - Развернуто
                        answer = par.Value["Повернуто"];
                        // Each flag is sent as message 0x402 to control 0x8CA2 with its item ID
                        // and a state of 1 only for the exact text "1"; anything else sends 0.
                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE0,1 ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE0,0 ";
                                break;
                        }
                        answer = par.Value["Развернуто"];
                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE1,1 ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE1,0 ";
                                break;
                        }

                        // Масштаб
                        cmdStr += " WM=DLG/0x1602/0x3E9,WM_SETTEXT,0,\"" + par.Value["Масштаб"] + "\" ";

                        // Буква
                        cmdStr += " WM=DLG/0x15FC,WM_SETTEXT,0,\"" + par.Value["Буква"] + "\" ";
                        // The letter is sent a second time to 0x15FE, and the index likewise to
                        // both 0x15FD and 0x15FF. Every value is inserted between double quotes
                        // exactly as read, so an empty cell sends "".
                        cmdStr += " WM=DLG/0x15FE,WM_SETTEXT,0,\"" + par.Value["Буква"] + "\" ";

                        // Индекс
                        cmdStr += " WM=DLG/0x15FD,WM_SETTEXT,0,\"" + par.Value["Индекс"] + "\" ";
                        cmdStr += " WM=DLG/0x15FF,WM_SETTEXT,0,\"" + par.Value["Индекс"] + "\" ";

                        // Зона
                        cmdStr += " WM=DLG/0x1603,WM_SETTEXT,0,\"" + par.Value["Зона"] + "\" ";

                        // Лист
                        cmdStr += " WM=DLG/0x160B,WM_SETTEXT,0,\"" + par.Value["Лист"] + "\" ";

                        // 0x1609 - Вставка обозначения
                        cmdStr += " WM=DLG/0x1609,BM_SETCHECK,BST_CHECKED ";


                        // ОК
                        cmdStr += " WM=DLG,WM_COMMAND,IDOK ";

                        // The designation point is resolved and appended on every row, even when
                        // its cell is empty, because the guard checks only the trajectory and
                        // direction cells. The 0x1609 checkbox above is likewise set on every row.
                        Point3d pointStyle = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);

                        string strXYZStyle = pointStyle.X.ToString().Replace(',', '.') + ',' + pointStyle.Y.ToString().Replace(',', '.') + ',' + pointStyle.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZStyle + " ";

                        // The string is shown before execution, so the log records exactly what
                        // mcsect received.
                        McContext.ShowNotification("mcsect " + cmdStr);
                        McContext.TestExecuteCommand("mcsect", cmdStr);
                        // The check follows execution directly, with the row and the ids recorded
                        // earlier.
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            // This runs after every row, including rows that were skipped or that threw.
            testSet.testCheck();
        }

        /// <summary>
        /// Builds an mcview input string from an insertion point and a direction point, with no cut
        /// or section choice. The designation checkbox and point are optional.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_VIEW, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void TEST_VIEWS_CREATE_VIEW()
        {
            string[] testParams = { 
                                    "Точка вставки", "Направление", 
                                    "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто",
                                    "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"};

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_VIEW);

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids = Test.GetIds();

                    if (par.Value["Точка вставки"].Length != 0 && par.Value["Направление"].Length != 0)
                    {
                        string cmdStr = "";
                        // Insertion point first, then direction; strXYZ is overwritten between the
                        // two tokens.
                        Point3d position = Test.getPositionFromPoint(par.Value["Точка вставки"]);
                        string strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";
                        Point3d pointDir = Test.getPositionFromPoint(par.Value["Направление"]);
                        strXYZ = pointDir.X.ToString().Replace(',', '.') + ',' + pointDir.Y.ToString().Replace(',', '.') + ',' + pointDir.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";


                        // Дополнительные свойства
                        // 0x9CE0 - Повернуто
                        // 0x9CE1 - Развернуто

                        string answer = par.Value["Повернуто"];
                        // As in the section test, only "1" sends state 1 for each flag, and any
                        // other cell content sends 0.
                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE0,1 ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE0,0 ";
                                break;
                        }

                        answer = par.Value["Развернуто"];

                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE1,1 ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE1,0 ";
                                break;
                        }

                        // Масштаб
                        cmdStr += " WM=DLG/0x1602/0x3E9,WM_SETTEXT,0,\"" + par.Value["Масштаб"] + "\" ";

                        // Буква
                        cmdStr += " WM=DLG/0x15FC,WM_SETTEXT,0,\"" + par.Value["Буква"] + "\" ";
                        cmdStr += " WM=DLG/0x15FE,WM_SETTEXT,0,\"" + par.Value["Буква"] + "\" ";

                        // Индекс
                        cmdStr += " WM=DLG/0x15FD,WM_SETTEXT,0,\"" + par.Value["Индекс"] + "\" ";
                        cmdStr += " WM=DLG/0x15FF,WM_SETTEXT,0,\"" + par.Value["Индекс"] + "\" ";

                        // Зона
                        cmdStr += " WM=DLG/0x1603,WM_SETTEXT,0,\"" + par.Value["Зона"] + "\" ";

                        // Лист
                        cmdStr += " WM=DLG/0x160B,WM_SETTEXT,0,\"" + par.Value["Лист"] + "\" ";

                        // 0x1609 - Вставка обозначения
                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            cmdStr += " WM=DLG/0x1609,BM_SETCHECK,BST_CHECKED ";
                        }

                        // ОК
                        cmdStr += " WM=DLG,WM_COMMAND,IDOK ";

                        // This tests the same cell as the checkbox above, so the checkbox and the
                        // trailing point appear together or not at all. With an empty cell the
                        // string ends right after IDOK.
                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d pointStyle = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);
                            string strXYZStyle = pointStyle.X.ToString().Replace(',', '.') + ',' + pointStyle.Y.ToString().Replace(',', '.') + ',' + pointStyle.Z.ToString().Replace(',', '.');
                            cmdStr = cmdStr + " pt=" + strXYZStyle + " ";
                        }

                        McContext.ShowNotification("mcview " + cmdStr);
                        // TestExecuteCommand gets the command name and the assembled string, and
                        // handleCheckFull follows.
                        McContext.TestExecuteCommand("mcview", cmdStr);
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }


        /// <summary>
        /// Drives mceview with up to five points and the standard dialog messages. The guard
        /// requires four point cells; the designation point is optional. The ids are recorded
        /// inside the guard, so a skipped row never calls GetIds.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_EVIEW, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void test_T_VIEWS_CREATE_EVIEW()
        {
            string[] testParams = { "Точка вставки", "Размер(точка)", "Точка вставки полки", "Точка вставки обозначения",
                "Точка вставки пар.объекта", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", 
                "Лист", "Объекты", "Количество объектов", "Образец" };

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_EVIEW);

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Точка вставки обозначения is absent from this guard; it is tested separately
                    // at each place it is used.
                    if (par.Value["Точка вставки"].Length != 0
                        && par.Value["Точка вставки полки"].Length != 0
                        && par.Value["Точка вставки пар.объекта"].Length != 0
                        && par.Value["Размер(точка)"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string cmdStr = "";
                        Point3d position = Test.getPositionFromPoint(par.Value["Точка вставки"]);

                        string strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";

                        // This variable holds the Размер(точка) cell; the shelf insertion point
                        // comes next, so the token order is insertion, size, shelf.
                        Point3d shelfPoint = Test.getPositionFromPoint(par.Value["Размер(точка)"]);
                        strXYZ = shelfPoint.X.ToString().Replace(',', '.') + ',' + shelfPoint.Y.ToString().Replace(',', '.') + ',' + shelfPoint.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";

                        Point3d shelfPointInsert = Test.getPositionFromPoint(par.Value["Точка вставки полки"]);
                        strXYZ = shelfPointInsert.X.ToString().Replace(',', '.') + ',' + shelfPointInsert.Y.ToString().Replace(',', '.') + ',' + shelfPointInsert.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";


                        // Дополнительные свойства
                        // 0x9CE0 - Повернуто
                        // 0x9CE1 - Развернуто
                        string answer = par.Value["Повернуто"];

                        // Each flag gives 1 only for the exact text "1", and both are sent before
                        // the text fields.
                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE0,1 ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE0,0 ";
                                break;
                        }

                        answer = par.Value["Развернуто"];

                        switch (answer)
                        {
                            case "1":
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE1,1 ";
                                break;

                            default:
                                cmdStr += " WM=DLG/0x8CA2,0x402,0x9CE1,0 ";
                                break;
                        }

                        // Масштаб
                        cmdStr += " WM=DLG/0x1602/0x3E9,WM_SETTEXT,0,\"" + par.Value["Масштаб"] + "\" ";

                        // Буква
                        cmdStr += " WM=DLG/0x15FC,WM_SETTEXT,0,\"" + par.Value["Буква"] + "\" ";
                        cmdStr += " WM=DLG/0x15FE,WM_SETTEXT,0,\"" + par.Value["Буква"] + "\" ";

                        // Индекс
                        cmdStr += " WM=DLG/0x15FD,WM_SETTEXT,0,\"" + par.Value["Индекс"] + "\" ";
                        cmdStr += " WM=DLG/0x15FF,WM_SETTEXT,0,\"" + par.Value["Индекс"] + "\" ";

                        // Зона
                        cmdStr += " WM=DLG/0x1603,WM_SETTEXT,0,\"" + par.Value["Зона"] + "\" ";

                        // Лист
                        cmdStr += " WM=DLG/0x160B,WM_SETTEXT,0,\"" + par.Value["Лист"] + "\" ";

                        // 0x1609 - Вставка обозначения
                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            // The checkbox and the final designation token depend on the same
                            // cell.
                            cmdStr += " WM=DLG/0x1609,BM_SETCHECK,BST_CHECKED ";
                        }

                        // ОК
                        cmdStr += " WM=DLG,WM_COMMAND,IDOK ";

                        // The пар.объекта point is placed after IDOK, so it is the first input
                        // after the dialog messages. The designation point, when given, follows
                        // it.
                        Point3d symbolPoint = Test.getPositionFromPoint(par.Value["Точка вставки пар.объекта"]);
                        strXYZ = symbolPoint.X.ToString().Replace(',', '.') + ',' + symbolPoint.Y.ToString().Replace(',', '.') + ',' + symbolPoint.Z.ToString().Replace(',', '.');
                        cmdStr = cmdStr + " pt=" + strXYZ + " ";

                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d pointCross = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);
                            strXYZ = pointCross.X.ToString().Replace(',', '.') + ',' + pointCross.Y.ToString().Replace(',', '.') + ',' + pointCross.Z.ToString().Replace(',', '.');
                            cmdStr = cmdStr + " pt=" + strXYZ + " ";
                        }

                        McContext.ShowNotification("mceview " + cmdStr);
                        // The assembled string is executed as shown in the previous notification.
                        McContext.TestExecuteCommand("mceview", cmdStr);
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            // The overall result is reported once, after the loop.
            testSet.testCheck();
        }

        #endregion Tests API

        #region Tests API MCAD

        /// <summary>
        /// Builds a McSectionVS and a McSymbolVS from the row without running a command, adds both
        /// through Common.addObject, then checks.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_SECT_MCAD, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void TEST_VIEWS_CREATE_SECT_MCAD()
        {
            string[] testParams = { 
                                    "Траектории", "Направление", 
                                    "Разрез/Сечение", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто",
                                    "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"};

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_SECT_MCAD);

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids = Test.GetIds();

                    if (par.Value["Траектории"].Length != 0 && par.Value["Направление"].Length != 0)
                    {
                        McSectionVS section = new McSectionVS();
                        // The points are collected into a new McPointCollection and assigned to
                        // section.Points in a single step after the loop.
                        McPointCollection points = new McPointCollection();
                        string[] polls = par.Value["Траектории"].Split(';');
                        for (int i = 0; i < polls.Length; i++)
                        {
                            Point3d point = Test.getPositionFromPoint(polls[i]);
                            points.Add(point);
                        }

                        section.Points = points;
                        // Despite its name, firstPoint is the last trajectory point, and the angle
                        // runs from it to the direction point. For example, a last point of
                        // (10,0,0) and a direction of (10,5,0) give Atan2(5,0) = π/2, which
                        // becomes Dir 90 below.
                        Point3d firstPoint = Test.getPositionFromPoint(polls[polls.Length - 1]);
                        Point3d dir = Test.getPositionFromPoint(par.Value["Направление"]);
                        // The designation point is resolved on every row, even though the guard
                        // does not require that cell.
                        Point3d pos = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);

                        double d = Math.Atan2(dir.Y - firstPoint.Y, dir.X - firstPoint.X);

                        string sheet = "";
                        // int.Parse followed by Convert.ToString normalises "007" to "7".
                        // Non-numeric text throws FormatException, which the catch passes to
                        // falseTestRun. An empty cell leaves section.Sheet unassigned.
                        if (par.Value["Лист"].Length != 0)
                            sheet = Convert.ToString(int.Parse(par.Value["Лист"]));
                        string letter = par.Value["Буква"];
                        string index = par.Value["Индекс"];
                        bool isSection = false;
                        // Each flag is false only for the exact text "0"; an empty cell or any
                        // other text gives true. This is the opposite default from the string
                        // tests, where only "1" turns an option on.
                        if (par.Value["Разрез/Сечение"] == "0") isSection = false;
                        else isSection = true;
                        string zone = par.Value["Зона"];
                        string scale = par.Value["Масштаб"];
                        
                        bool unf = false;
                        if (par.Value["Развернуто"] == "0") unf = false;
                        else unf = true;
                        bool tur = false;
                        if (par.Value["Повернуто"] == "0") tur = false;
                        else tur = true;

                        // Radians are converted to degrees and rounded with Math.Round, which
                        // rounds exact halves to even, so 44.5 becomes 44 and 45.5 becomes 46.
                        section.Dir = (int)Math.Round(d * 180.0 / Math.PI);
                        if (sheet.Length != 0) section.Sheet = int.Parse(sheet);
                        section.Word = letter;
                        section.Index = index;
                        section.IsSection = isSection;
                        section.Zone = zone;
                        // Len is set to 20 on every row; no column feeds it.
                        section.Len = 20;

                        McSymbolVS symbol = new McSymbolVS();
                        // The symbol copies Index, Word, Zone and Sheet from section, so it must
                        // be filled after section's properties are set. Its Origin is the
                        // designation point.
                        symbol.Type = McEntityVS.VSTypesType.SYMBOL_SHEET_LINK;
                        symbol.Index = section.Index;
                        symbol.Word = section.Word;
                        symbol.Zone = section.Zone;
                        symbol.Sheet = section.Sheet;
                        symbol.Origin = pos;
                        symbol.LScale = scale;
                        symbol.IsUnfolded = unf;
                        symbol.IsTurned = tur;

                        // These notifications dump the assembled values. Sheet shows section's own
                        // initial value when Лист is empty.
                        McContext.ShowNotification("SECTION");
                        McContext.ShowNotification("Pointscont " + points.Count.ToString());
                        McContext.ShowNotification("Zone " + section.Zone.ToString());
                        McContext.ShowNotification("Word " + section.Word.ToString());
                        McContext.ShowNotification("Index " + section.Index.ToString());
                        McContext.ShowNotification("Sheet " + section.Sheet.ToString());
                        McContext.ShowNotification("Dir " + section.Dir.ToString());
                        McContext.ShowNotification("is section " + section.IsSection.ToString());

                        McContext.ShowNotification("SYMBOL");
                        McContext.ShowNotification("isturned " + symbol.IsTurned.ToString());
                        McContext.ShowNotification("isunfolded " + symbol.IsUnfolded.ToString());
                        McContext.ShowNotification("scale" + symbol.LScale.ToString());
                        
                        // The section is added before the symbol. The check compares against the
                        // ids recorded before either was added.
                        Common.addObject(section.DbEntity);
                        Common.addObject(symbol.DbEntity);

                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }


        /// <summary>
        /// Creates a McEntityView at the insertion point. When a designation point is given it also
        /// creates a McSymbolVS that carries the view's letter, index, zone and sheet plus the
        /// row's scale and flags.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_VIEW_MCAD, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void TEST_VIEWS_CREATE_VIEW_MCAD()
        {
            string[] testParams = { 
                                    "Точка вставки", "Направление",
                                    "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто",
                                    "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"};

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_VIEW_MCAD);

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids = Test.GetIds();

                    if (par.Value["Точка вставки"].Length != 0 && par.Value["Направление"].Length != 0)
                    {
                        McEntityView view = new McEntityView();
                        Point3d point = Test.getPositionFromPoint(par.Value["Точка вставки"]);
                        Point3d dir = Test.getPositionFromPoint(par.Value["Направление"]);
                        // The angle from the insertion point to the direction point stays in
                        // radians for view.Angle. For example, from (0,0,0) to (-5,0,0) it is
                        // Atan2(0,-5) = π ≈ 3.1416.
                        double d = Math.Atan2(dir.Y - point.Y, dir.X - point.X);

                        string letter = par.Value["Буква"];
                        string index = par.Value["Индекс"];
                        string sheet = "";
                        if (par.Value["Лист"].Length != 0)
                            sheet = Convert.ToString(int.Parse(par.Value["Лист"]));
                        string zone = par.Value["Зона"];
                        // Both flags are true unless their cell is exactly "0", and they reach
                        // only the optional symbol.
                        bool unf = false;
                        if (par.Value["Развернуто"] == "0") unf = false;
                        else unf = true;
                        bool tur = false;
                        if (par.Value["Повернуто"] == "0") tur = false;
                        else tur = true;

                        string scale = par.Value["Масштаб"];

                        view.Angle = d;
                        view.Index = index;
                        view.Origin = point;
                        // Sheet is assigned only when Лист was given. The symbol reads view.Sheet
                        // back, so an empty cell passes on the view's initial value.
                        if (sheet.Length != 0)
                            view.Sheet = int.Parse(sheet);
                        view.Word = letter;
                        view.Zone = zone;

                        // The view is added before the symbol is built. The symbol reads Word,
                        // Zone, Sheet and Index back from the view object.
                        Common.addObject(view.DbEntity);

                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d sym = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);
                            McSymbolVS symView = new McSymbolVS();
                            symView.Type = McEntityVS.VSTypesType.SYMBOL_SHEET_LINK;

                            symView.Origin = sym;

                            symView.Word = view.Word;
                            symView.Zone = view.Zone;
                            symView.Sheet = view.Sheet;
                            symView.Index = view.Index;
                            symView.LScale = scale;
                            symView.IsTurned = tur;
                            symView.IsUnfolded = unf;

                            Common.addObject(symView.DbEntity);
                        }

                        // The check runs whether or not the symbol was added.
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Builds a McNoteVS with a rack, a McParametricObject and an optional McSymbolVS from one
        /// row. The guard requires the four point cells used by the note and the parametric object.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_EVIEW_MCAD, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void TEST_VIEWS_CREATE_EVIEW_MCAD()
        {
            string[] testParams = { "Точка вставки", "Размер(точка)", "Точка вставки полки", "Точка вставки обозначения",
                "Точка вставки пар.объекта", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", 
                "Лист", "Объекты", "Количество объектов", "Образец" };

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_EVIEW_MCAD);

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (par.Value["Точка вставки"].Length != 0
                        && par.Value["Точка вставки полки"].Length != 0
                        && par.Value["Точка вставки пар.объекта"].Length != 0
                        && par.Value["Размер(точка)"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();

                        Point3d point = Test.getPositionFromPoint(par.Value["Точка вставки"]);
                        Point3d p = Test.getPositionFromPoint(par.Value["Точка вставки полки"]);
                        Point3d pp = Test.getPositionFromPoint(par.Value["Точка вставки пар.объекта"]);
                        // Only the X and Y of the Размер(точка) point are used, as XRadius and
                        // YRadius; Z is ignored. A point that resolves to (30,15,0) gives radii of
                        // 30 and 15.
                        Point3d xyR = Test.getPositionFromPoint(par.Value["Размер(точка)"]);
                        double x = xyR.X;
                        double y = xyR.Y;

                        string letter = par.Value["Буква"];
                        string index = par.Value["Индекс"];
                        string sheet = "";
                        if (par.Value["Лист"].Length != 0)
                            sheet = Convert.ToString(int.Parse(par.Value["Лист"]));
                        string scale = par.Value["Масштаб"];
                        string zone = par.Value["Зона"];
                        bool unf = false;
                        if (par.Value["Развернуто"] == "0") unf = false;
                        else unf = true;
                        bool tur = false;
                        if (par.Value["Повернуто"] == "0") tur = false;
                        else tur = true;

                        McNoteVS note = new McNoteVS();
                        note.Center = point;
                        // DrawRack is set true on every row, and Rack is the shelf insertion point
                        // p.
                        note.DrawRack = true;
                        note.Rack = p;
                        note.XRadius = x;
                        note.YRadius = y;
                        // The note type is Rectangle on every row; no column selects it.
                        note.Type = McNoteVS.TypesViews.Rectangle;
                        note.Index = index;
                        if (sheet.Length != 0)
                            note.Sheet = int.Parse(sheet);
                        note.Word = letter;
                        note.Zone = zone;

                        McParametricObject mPar = new McParametricObject();
                        mPar.Origin = pp;
                        // The parametric object's direction, name and view type are the same on
                        // every row; only its Origin, pp, comes from the table.
                        mPar.Direction = new Vector3d(100, 50, 0);
                        mPar.Name = "parametric";
                        mPar.ViewInXY = McParametricObject.ViewType.VIEW_SCALABLE_BLOCK;

                        // Objects are added in this order: note, then parametric object, then the
                        // optional symbol, each after all its properties are set.
                        Common.addObject(note.DbEntity);
                        Common.addObject(mPar.DbEntity);

                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d ppp = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);
                            McSymbolVS sym = new McSymbolVS();
                            // The symbol copies Word, Zone, Sheet and Index from the note, so the
                            // note must be filled before this point.
                            sym.Type = McEntityVS.VSTypesType.SYMBOL_SHEET_LINK;
                            sym.Word = note.Word;
                            sym.Zone = note.Zone;
                            sym.LScale = scale;
                            sym.Sheet = note.Sheet;
                            sym.Origin = ppp;
                            sym.Index = note.Index;
                            sym.IsTurned = tur;
                            sym.IsUnfolded = unf;
                            Common.addObject(sym.DbEntity);
                        }

                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            // testCheck follows the last row.
            testSet.testCheck();
        }

        #endregion Tests API MCAD

        #region Tests EX

        /// <summary>
        /// Scripts mcsect through Test.ExecuteCommand using testSet.DataList. The script runs in
        /// this order: coordinate entries for the trajectory, an entry with no coordinates, two
        /// screen-point entries for the direction, dialog steps, OK, then the optional designation
        /// point.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_SECT_EX, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void test_T_VIEWS_CREATE_SECT_EX()
        {
            string[] testParams = { 
                                    "Траектории", "Направление", 
                                    "Разрез/Сечение", "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто",
                                    "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"};

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_SECT_EX);

            List<string> ls = testSet.DataList;

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids = Test.GetIds();
                    // ls is cleared before the guard, so a row that is skipped leaves it empty
                    // instead of holding the previous script.
                    ls.Clear();

                    if (par.Value["Траектории"].Length != 0 && par.Value["Направление"].Length != 0)
                    {
                        string[] polls = par.Value["Траектории"].Split(';');
                        string sheet = "";
                        if (par.Value["Лист"].Length != 0)
                            sheet = Convert.ToString(int.Parse(par.Value["Лист"]));
                        string letter = par.Value["Буква"];
                        string index = par.Value["Индекс"];
                        bool isSection = false;
                        // isSection is true unless the cell is exactly "0", and it decides which
                        // of the two radio buttons is pressed below.
                        if (par.Value["Разрез/Сечение"] == "0") isSection = false;
                        else isSection = true;
                        string zone = par.Value["Зона"];
                        string scale = par.Value["Масштаб"];
                        bool unf = false;
                        if (par.Value["Развернуто"] == "0") unf = false;
                        else unf = true;
                        bool tur = false;
                        if (par.Value["Повернуто"] == "0") tur = false;
                        else tur = true;

                        for (int i = 0; i < polls.Length; i++)
                        {
                            Point3d point = Test.getPositionFromPoint(polls[i]);
                            string strX = point.X.ToString().Replace(',', '.') + ',' + point.Y.ToString().Replace(',', '.') + ',' + point.Z.ToString().Replace(',', '.');
                            // Each trajectory point becomes one line made of cStr, the x,y,z text
                            // and _ENT, kept in table order.
                            ls.Add(cStr + strX + _ENT);
                        }

                        // An entry with the "c " prefix and _ENT but no coordinates follows the
                        // last trajectory point, before the direction entries.
                        ls.Add("c " + _ENT);

                        // The direction resolves to a System.Drawing.Point, so only the integer X
                        // and Y are written, for example "412,230". The comma replace has nothing
                        // to change there. The same text is sent twice, the second time with _LEFT
                        // appended.
                        Point worldDir = Test.getWorldPositionFromPoint(par.Value["Направление"]);

                        string strXY = worldDir.X.ToString().Replace(',', '.') + ',' + worldDir.Y.ToString().Replace(',', '.');
                        ls.Add(sStr + strXY);
                        ls.Add(sStr + strXY + _LEFT);

                        // Letter, index, zone and sheet go to Edit controls 1, 2, 5 and 6, each
                        // with the value appended straight after the path. An empty cell sends the
                        // bare path.
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/1/st" + letter);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/2/st" + index);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/5/st" + zone);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/6/st" + sheet.ToString());

                        // Scale goes to the Edit nested inside the first ComboBox.
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + scale);

                        // A toggle step is added only when its flag is true, so a false flag
                        // leaves the toolbar control unchanged. The string tests always send an
                        // explicit 0 or 1 instead.
                        if (tur)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc0");
                        }

                        if (unf)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc1");
                        }

                        // Exactly one of the two buttons is pressed on every row.
                        if (isSection)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>Сечение/Button/0/bc0");
                        }
                        else
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>Разрез/Button/0/bc0");
                        }

                        // Вставить обозначение
                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>Вставить обозначение/Button/0/bc0");
                        }

                        // OK is the last dialog step, and the designation point entry, when
                        // present, comes after it.
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>ОК/Button/0/bc0");

                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d point = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);
                            string strX = point.X.ToString().Replace(',', '.') + ',' + point.Y.ToString().Replace(',', '.') + ',' + point.Z.ToString().Replace(',', '.');
                            ls.Add(cStr + strX + _ENT);
                        }

                        // Command name, an empty second argument and the script list go to
                        // Test.ExecuteCommand. The check then uses the ids recorded before ls was
                        // cleared.
                        Test.ExecuteCommand("mcsect", "", ls);
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Scripts mcview with a single insertion point, the direction's two screen-point entries,
        /// dialog steps, OK and an optional designation point. There is no empty entry and no cut
        /// or section button.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_VIEW_EX, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void test_T_VIEWS_CREATE_VIEW_EX()
        {
            string[] testParams = { "Точка вставки", "Направление", 
                                      "Точка вставки обозначения", "Буква", "Индекс", "Масштаб", "Повернуто",
                                      "Развернуто", "Зона", "Лист", "Объекты", "Количество объектов", "Образец", "Примечание"
                                  };
            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_VIEW_EX);

            List<string> ls = testSet.DataList;

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> ids = Test.GetIds();
                    // Cleared before the guard, as in the section script test.
                    ls.Clear();

                    if (par.Value["Точка вставки"].Length != 0 && par.Value["Направление"].Length != 0)
                    {
                        string letter = par.Value["Буква"];
                        string index = par.Value["Индекс"];
                        string sheet = "";
                        if (par.Value["Лист"].Length != 0)
                            sheet = Convert.ToString(int.Parse(par.Value["Лист"]));
                        string zone = par.Value["Зона"];
                        bool unf = false;
                        if (par.Value["Развернуто"] == "0") unf = false;
                        else unf = true;
                        bool tur = false;
                        if (par.Value["Повернуто"] == "0") tur = false;
                        else tur = true;
                        string scale = par.Value["Масштаб"];

                        Point3d pointPar = Test.getPositionFromPoint(par.Value["Точка вставки"]);
                        string strXYZ = pointPar.X.ToString().Replace(',', '.') + ',' + pointPar.Y.ToString().Replace(',', '.') + ',' + pointPar.Z.ToString().Replace(',', '.');
                        // The insertion point is the first entry, placed before the direction's
                        // screen-point entries.
                        ls.Add(cStr + strXYZ + _ENT);

                        Point worldDir = Test.getWorldPositionFromPoint(par.Value["Направление"]);

                        string strXY = worldDir.X.ToString().Replace(',', '.') + ',' + worldDir.Y.ToString().Replace(',', '.');
                        ls.Add(sStr + strXY);
                        ls.Add(sStr + strXY + _LEFT);

                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/1/st" + letter);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/2/st" + index);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/5/st" + zone);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/6/st" + sheet.ToString());

                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ComboBox/0/go>/Edit/0/st" + scale);

                        if (tur)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc0");
                        }

                        if (unf)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc1");
                        }

                        // The insert-designation button and the trailing point depend on the same
                        // cell, so they appear together or not at all.
                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>Вставить обозначение/Button/0/bc0");
                        }

                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>ОК/Button/0/bc0");

                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            Point3d point = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);
                            string strXYZ2 = point.X.ToString().Replace(',', '.') + ',' + point.Y.ToString().Replace(',', '.') + ',' + point.Z.ToString().Replace(',', '.');
                            ls.Add(cStr + strXYZ2 + _ENT);
                        }

                        // The script is executed in the order its entries were added, then
                        // checked.
                        Test.ExecuteCommand("mcview", "", ls);
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки вставки");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }


        /// <summary>
        /// Scripts mceview in this order: three coordinate entries (insertion point, Размер(точка),
        /// shelf point), dialog steps, OK, the пар.объекта point and the optional designation
        /// point.
        /// </summary>
        [CommandMethod(T_VIEWS_CREATE_EVIEW_EX, CommandFlags.Redraw | CommandFlags.Session | CommandFlags.NoHistory)]
        public void test_T_VIEWS_CREATE_EVIEW_EX()
        {
            string[] testParams = { "Точка вставки", "Размер(точка)", "Точка вставки полки", "Точка вставки обозначения",
                "Точка вставки пар.объекта", "Буква", "Индекс", "Масштаб", "Повернуто", "Развернуто", "Зона", 
                "Лист", "Объекты", "Количество объектов", "Образец" };

            testSet = new Common("Объекты", testParams, T_VIEWS_CREATE_EVIEW_EX);

            List<string> ls = testSet.DataList;

            foreach (Param par in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (par.Value["Точка вставки"].Length != 0
                        && par.Value["Точка вставки полки"].Length != 0
                        && par.Value["Точка вставки пар.объекта"].Length != 0
                        && par.Value["Размер(точка)"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();

                        // Here ls is cleared only inside the guard, so after a skipped row it
                        // still holds the previous row's script until the next passing row clears
                        // it.
                        ls.Clear();
                        // position and strXYZ are declared once and overwritten for every point,
                        // so each ls.Add must come before the next point is resolved.
                        Point3d position;
                        string strXYZ;

                        string letter = par.Value["Буква"];
                        string index = par.Value["Индекс"];
                        string sheet = "";
                        if (par.Value["Лист"].Length != 0)
                            sheet = Convert.ToString(int.Parse(par.Value["Лист"]));
                        string scale = par.Value["Масштаб"];
                        string zone = par.Value["Зона"];
                        bool unf = false;
                        if (par.Value["Развернуто"] == "0") unf = false;
                        else unf = true;
                        bool tur = false;
                        if (par.Value["Повернуто"] == "0") tur = false;
                        else tur = true;

                        // The three entries before the dialog are always, in order, the insertion
                        // point, Размер(точка) and the shelf insertion point.
                        position = Test.getPositionFromPoint(par.Value["Точка вставки"]);

                        strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');

                        ls.Add(cStr + strXYZ + _ENT);

                        position = Test.getPositionFromPoint(par.Value["Размер(точка)"]);

                        strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');

                        ls.Add(cStr + strXYZ + _ENT);

                        position = Test.getPositionFromPoint(par.Value["Точка вставки полки"]);

                        strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');

                        ls.Add(cStr + strXYZ + _ENT);

                        // Scale is sent to the ComboBox itself rather than to its nested Edit, and
                        // before the toggles and text fields, unlike the other two script tests.
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ComboBox/0/st" + scale);

                        if (tur)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc0");
                        }

                        if (unf)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>/ToolbarWindow32/1/tc1");
                        }

                        // The text fields follow the toggles here, each value appended directly
                        // after its Edit path.
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/1/st" + letter);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/2/st" + index);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/5/st" + zone);
                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>/Edit/6/st" + sheet.ToString());

                        // Вставить обозначение
                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            ls.Add("w Виды, разрезы, сечения/#32770/0/go>Вставить обозначение/Button/0/bc0");
                        }

                        ls.Add("w Виды, разрезы, сечения/#32770/0/go>ОК/Button/0/bc0");

                        // The пар.объекта point follows OK, and the designation point, when given,
                        // comes last.
                        position = Test.getPositionFromPoint(par.Value["Точка вставки пар.объекта"]);

                        strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');

                        ls.Add(cStr + strXYZ + _ENT);

                        if (par.Value["Точка вставки обозначения"].Length != 0)
                        {
                            position = Test.getPositionFromPoint(par.Value["Точка вставки обозначения"]);

                            strXYZ = position.X.ToString().Replace(',', '.') + ',' + position.Y.ToString().Replace(',', '.') + ',' + position.Z.ToString().Replace(',', '.');

                            ls.Add(cStr + strXYZ + _ENT);
                        }

                        // Execution and check follow with the ids recorded inside the guard.
                        Test.ExecuteCommand("mceview", "", ls);
                        testSet.handleCheckFull("Объекты", par, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            // testCheck runs once, after the last row.
            testSet.testCheck();
        }

        #endregion Tests EX

        #endregion Tests
    }
}
