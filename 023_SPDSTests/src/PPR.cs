/*
 * Runs PPR command tests from a test table. For each row a handler builds an argument string from
 * the "Построения" tokens, replacing each "PT" token with resolved coordinates, runs the "Команда"
 * command, and checks the result with handleCheckFull against ids gathered before the run.
 * Failures are caught per row and passed to falseTestRun, and testCheck closes each run. The area
 * handler also resets the last word of DbText objects to "1", and the GNB handler appends parent
 * handles to the row's "Объекты" cell.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Runtime;
using Pelvira.Symbols.Tables;
using System;
using System.Collections.Generic;
using TestTool;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

namespace SPDSTests
{
    /// <summary>
    /// Its only state is the testSet field, which every row-driven handler rebuilds at the start.
    /// </summary>
    class PPR
    {
        /// <summary>
        /// Registered command names; three of them also serve as the test name passed to Common.
        /// </summary>
        private const string T_PPR = "T_PPR";
        private const string T_PPR_CREATE_AREAS = "T_PPR_CREATE_AREAS";
        private const string T_PPR_CREATE_ROADS = "T_PPR_CREATE_ROADS";
        private const string T_PPR_CREATE_ZONES = "T_PPR_CREATE_ZONES";
        private const string T_PPR_CREATE_CROSSROAD = "T_PPR_CREATE_CROSSROAD";
        private const string T_PPR_CREATE_GNBGRID = "T_PPR_CREATE_GNBGRID";
        private const string T_PPR_CREATE_GNBPROFILE = "T_PPR_CREATE_GNBPROFILE";
        private const string T_PPR_CREATE_GNBTRACE = "T_PPR_CREATE_GNBTRACE";
        private const string T_PPR_CREATE_GNBBUL = "T_PPR_CREATE_GNBBUL";
        private const string T_PPR_CREATE_NORTHDIR = "T_PPR_CREATE_NORTHDIR";
        private const string T_PPR_CREATE_ROADMAKELAYOUT = "T_PPR_CREATE_ROADMAKELAYOUT";
        private const string T_PPR_CREATE_ROADSECTION = "T_PPR_CREATE_ROADSECTION";
        private const string T_PPR_CREATE_WINDROSE = "T_PPR_CREATE_WINDROSE";
        private const string T_PPR_CREATE_SLOPES = "T_PPR_CREATE_SLOPES";


        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Shared by all handlers and replaced on each run; showRow, handleCheckFull, falseTestRun
        /// and testCheck all act on this instance.
        /// </summary>
        private Common testSet;


        /// <summary>
        /// Every handler here is registered with Redraw, NoPaperSpace and NoMultiple.
        /// </summary>
        [CommandMethod(T_PPR, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public void test()
        {
            // Only lists the test commands with their numbers; no table is read.
            McContext.ShowNotification("001 T_PPR_CREATE_AREAS - Создание объектов ППР");
            McContext.ShowNotification("002 T_PPR_CREATE_ROADS - Создание дорог");
            McContext.ShowNotification("003 T_PPR_CREATE_ZONES - Создание зон");
            McContext.ShowNotification("004 T_PPR_CREATE_CROSSROAD - Создание перекрестка");
            McContext.ShowNotification("005 T_PPR_CREATE_GNBGRID - Создание объектов ГНБ");
            McContext.ShowNotification("006 T_PPR_CREATE_GNBPROFILE - Создание объектов ГНБ");
            McContext.ShowNotification("007 T_PPR_CREATE_GNBTRACE - Создание объектов ГНБ");
            McContext.ShowNotification("008 T_PPR_CREATE_GNBBUL - Создание объектов ГНБ");
            McContext.ShowNotification("009 T_PPR_CREATE_NORTHDIR - Направление на север");
            McContext.ShowNotification("010 T_PPR_CREATE_ROADMAKELAYOUT - Создание раскладки плит");
            McContext.ShowNotification("011 T_PPR_CREATE_ROADSECTION - Создание сечения дороги");
            McContext.ShowNotification("012 T_PPR_CREATE_WINDROSE - Создание розы ветров");
            McContext.ShowNotification("013 T_PPR_CREATE_SLOPES - Создание откосов");
        }


        [CommandMethod(T_PPR_CREATE_AREAS, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public void test_T_PPR_CREATE_AREAS()
        {
            // Titles for Common; "Команда", "Построения" and "Объекты" are looked up by these
            // exact strings below.
            string[] titles = { "Стек", "Команда", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", titles, T_PPR_CREATE_AREAS);

            // param.Value gives cell text by title; param.Table, param.Row and param.Column
            // address the same cell in the McTable.
            foreach (var param in testSet.List)
            {
                testSet.showRow();

                // Keeps a failing row from stopping the rows after it.
                try
                {
                    // Both the command and construction cells must be non-empty, otherwise the row
                    // is only reported.
                    if (param.Value["Построения"].Length != 0 && param.Value["Команда"].Length != 0)
                    {

                        // Captured before the command runs and handed to handleCheckFull
                        // afterwards.
                        List<McObjectId> ids = Test.GetIds();

                        string cmd = param.Value["Команда"];
                        string data = "";


                        // Split on single spaces. An empty token, or a one-letter "P", throws on
                        // the character index and the row ends in the catch.
                        string[] strs1 = param.Value["Построения"].Split(' ');
                        for (int i = 0; i < strs1.Length; i++)
                        {
                            // Uppercase "PT" marks a point reference: the first three characters
                            // are removed, so "PT_B2" resolves "B2".
                            if (strs1[i][0] == 'P' && strs1[i][1] == 'T')
                            {
                                Point3d pt = Test.getPositionFromPoint(strs1[i].Remove(0, 3));
                                // ToString uses the current culture, so a comma decimal separator
                                // is turned into a dot: Y=7,25 gives "7.25" inside "pt=x,7.25,z".
                                string str = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                // A space goes before every token, so data starts with a space.
                                data = data + " " + str;
                            }
                            else
                            {
                                data += " " + strs1[i];
                            }
                        }

                        McContext.ShowNotification(cmd + " -- " + data);

                        //Не передается атрибут модификации SPDS, его указываем руками
                        McContext.TestExecuteCommand(cmd, "opt=Т");

                        // Second run with the built arguments; handleCheckFull follows both runs.
                        McContext.TestExecuteCommand(cmd, data);

                        testSet.handleCheckFull("Объекты", param, ids);

                        // The cell is read after the check. Handles are separated by ';', and the
                        // final segment is skipped, which is empty when the text ends with ';':
                        // "4F;5A;" yields two handles.
                        string[] strO = (param.Table.GetObject() as McTable)[param.Row, param.Column["Объекты"]].Value.Split(';');
                        for (int i = 0; i < strO.Length - 1; i++)
                        {
                            McObjectId objId = McObjectId.FromHandle(Test.strHandleToLong(strO[i]));
                            // Edits only objects whose runtime type name is exactly "DbText".
                            if (objId.GetObject().GetType().Name == "DbText")
                            {
                                var ent = objId.GetObject().Cast<McDbEntity>();
                                // The Text property is read through McPropertySource and edited as
                                // a string.
                                var attrRead = (ent as McPropertySource).ObjectProperties.GetProperty("Text").GetValue().ToString();

                                // Everything after the last space is replaced with "1": "Slope 12"
                                // becomes "Slope 1", and text with no space becomes "1".
                                int index = attrRead.LastIndexOf(' ') + 1;
                                string newText = attrRead.Remove(index, attrRead.Length - index) + "1";
                                (ent as McPropertySource).ObjectProperties.GetProperty("Text").SetValue(newText);

                                (ent as McDbObject).Update();
                            }
                        }

                    }
                    else
                    {
                        // Reported, not counted as a run.
                        McContext.ShowNotification("Не указаны построение или команда");
                    }
                }
                catch (Exception e)
                {
                    // Logs this row's exception; the loop then takes the next row.
                    testSet.falseTestRun(e);
                }
            }
            // One verdict after all rows.
            testSet.testCheck();
        }


        [CommandMethod(T_PPR_CREATE_ROADS, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_ZONES, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_CROSSROAD, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_NORTHDIR, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_ROADMAKELAYOUT, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_ROADSECTION, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_WINDROSE, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_SLOPES, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_GNBGRID, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public void test_T_PPR_CREATE_ROADS()
        {
            // Nine commands share this handler, and all of them build Common with
            // T_PPR_CREATE_ROADS as the test name.
            string[] titles = { "Стек", "Команда", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", titles, T_PPR_CREATE_ROADS);

            foreach (var param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (param.Value["Построения"].Length != 0 && param.Value["Команда"].Length != 0)
                    {

                        List<McObjectId> ids = Test.GetIds();

                        string cmd = param.Value["Команда"];
                        string data = "";


                        // Same conversion as the area test: "PT" tokens become "pt=x,y,z", other
                        // tokens pass as written.
                        string[] strs1 = param.Value["Построения"].Split(' ');
                        for (int i = 0; i < strs1.Length; i++)
                        {
                            if (strs1[i][0] == 'P' && strs1[i][1] == 'T')
                            {
                                Point3d pt = Test.getPositionFromPoint(strs1[i].Remove(0, 3));
                                string str = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                data = data + " " + str;

                            }
                            else
                            {
                                data += " " + strs1[i];
                            }
                        }

                        McContext.ShowNotification(cmd + " -- " + data);
                        // A single run with the built arguments and no option call.
                        McContext.TestExecuteCommand(cmd, data);
                        // Checks against the ids taken before the run.
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение или команда");
                    }
                }
                catch (Exception e)
                {
                    // A failure here does not stop the following rows.
                    testSet.falseTestRun(e);
                }
            }
            // Closes the run once all rows are handled.
            testSet.testCheck();
        }


        [CommandMethod(T_PPR_CREATE_GNBPROFILE, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_GNBTRACE, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        [CommandMethod(T_PPR_CREATE_GNBBUL, CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public void test_T_PPR_CREATE_GNB()
        {
            // Adds "Родительские объекты"; the three GNB commands use T_PPR_CREATE_GNBPROFILE as
            // the test name.
            string[] titles = { "Стек", "Команда", "Построения", "Родительские объекты", "Объекты", "Образец" };
            testSet = new Common("Объекты", titles, T_PPR_CREATE_GNBPROFILE);

            foreach (var param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (param.Value["Построения"].Length != 0 && param.Value["Команда"].Length != 0)
                    {

                        List<McObjectId> ids = Test.GetIds();

                        string cmd = param.Value["Команда"];
                        string data = "";


                        string[] strs1 = param.Value["Построения"].Split(' ');
                        for (int i = 0; i < strs1.Length; i++)
                        {
                            if (strs1[i][0] == 'P' && strs1[i][1] == 'T')
                            {
                                Point3d pt = Test.getPositionFromPoint(strs1[i].Remove(0, 3));
                                string str = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                data = data + " " + str;

                            }
                            else
                            {
                                data += " " + strs1[i];
                            }
                        }

                        McContext.ShowNotification(cmd + " -- " + data);
                        McContext.TestExecuteCommand(cmd, data);
                        // The check runs before the parent handles are appended below.
                        testSet.handleCheckFull("Объекты", param, ids);


                        McTable tbl = param.Table.GetObject() as McTable;
                        string strParent = tbl[param.Row, param.Column["Родительские объекты"]].Value;
                        // Plain concatenation with no separator, so "7D;" plus parent "2B;"
                        // becomes "7D;2B;".
                        tbl[param.Row, param.Column["Объекты"]].Value = tbl[param.Row, param.Column["Объекты"]].Value + strParent;
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение или команда");
                    }
                }
                catch (Exception e)
                {
                    // Covers the command, the check and the cell write.
                    testSet.falseTestRun(e);
                }
            }
            // Runs once after the last GNB row.
            testSet.testCheck();
        }
    }
}
