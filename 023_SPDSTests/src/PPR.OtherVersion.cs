/*
 * Runs table-driven checks of PPR drawing commands. Each handler reads rows through Common, turns
 * a row's "Построения" tokens into an argument string, runs the row's "Команда" with
 * McContext.TestExecuteCommand, and passes the row and a pre-run id list to handleCheckFull. Each
 * row has its own try block, so an exception goes to falseTestRun and the loop continues;
 * testCheck runs once after the last row. The handlers share the testSet field, which is replaced
 * at the start of each run. The area test also rewrites the last word of DbText objects, and the
 * GNB test appends parent handles to the "Объекты" cell.
 */
using System;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.Customization;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DatabaseGraph;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices.McodeContext;
using Pelvira.Json;
using Pelvira.Symbols.Tables;
using Pelvira.UI;
using Pelvira.GraphComponents;
using Pelvira.Symbols;
using Pelvira.CategoryFilterNs;
using Pelvira.MathExpressionsNs;
using TestTool;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Pelvira.CodeGeneration.Expressions;
using Pelvira.CodeGeneration.Context;

namespace SPDSTests
{
    /// <summary>
    /// The only instance state is testSet; everything else is constant command names and key
    /// strings.
    /// </summary>
    class PPR
    {
        /// <summary>
        /// Names under which the handlers are registered; T_PPR_CREATE_AREAS, T_PPR_CREATE_ROADS
        /// and T_PPR_CREATE_GNBPROFILE are also passed to Common as the test name.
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

        //стрингсы для окна команд
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Created anew by each row-driven handler before showRow, handleCheckFull, falseTestRun or
        /// testCheck touch it, so those calls always act on the current run's table.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Тестовая команда
        /// </summary>
        [CommandMethod(T_PPR, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        public void test()
		{
            // Only prints the numbered list of test commands; it reads no table and builds no
            // objects.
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

        /// <summary>
        /// Тестовая команда1
        /// </summary>
        [CommandMethod(T_PPR_CREATE_AREAS, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        public void test_T_PPR_CREATE_AREAS()
        {
            // Column titles handed to Common; the lookups below by "Команда", "Построения" and
            // "Объекты" rely on these titles being present.
            String[] headers = { "Стек", "Команда", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, T_PPR_CREATE_AREAS);

            // Each Param is one table row: p.Value maps a column title to cell text, while
            // p.Table, p.Row and p.Column locate that cell in the McTable.
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                // An exception in one row is caught below, so the remaining rows still run.
                try
                {
                    // A row with an empty command or construction cell is not run; it only gets a
                    // notification.
                    if (p.Value["Построения"].Length != 0 && p.Value["Команда"].Length != 0)
                    {
                        // Taken before the command runs, so handleCheckFull receives the ids that
                        // existed beforehand.
                        var NoProd = Test.GetIds();
                        string str1;
                        string nameCommand = p.Value["Команда"];
                        string nameConstr = "";
                        Point3d point;
                        // Split on single spaces: an empty token, as two adjacent spaces produce,
                        // or the one-letter token "P" fails on the character index and sends the
                        // row to the catch.
                        string[] str = p.Value["Построения"].Split(' ');
                        for (int i = 0; i < str.Length; i++)
                        {
                            // A token starting with uppercase "PT" names a point: its first three
                            // characters are dropped and the rest is resolved by
                            // Test.getPositionFromPoint, so "PT_A1" looks up "A1". Any other token
                            // is copied unchanged.
                            if (str[i][0] == 'P' && str[i][1] == 'T')
                            {
                                point = Test.getPositionFromPoint(str[i].Remove(0, 3));
                                // Coordinates come from ToString in the current culture, then any
                                // comma becomes a dot, so X=12,5 Y=3 Z=0 under a comma culture
                                // gives "pt=12.5,3,0".
                                str1 = "pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                                // Every token is preceded by a space, so the result starts with
                                // one: a point at 1,2,0 followed by "r=5" yields " pt=1,2,0 r=5".
                                nameConstr = nameConstr + " " + str1;
                            }
                            else
                            {
                                nameConstr = nameConstr + " " + str[i];
                            }
                        }
                        McContext.ShowNotification(nameCommand + " -- " + nameConstr);
                        // The command runs twice, first with only "opt=Т" and then with the built
                        // arguments, and handleCheckFull is called only after both.
                        McContext.TestExecuteCommand(nameCommand, "opt=Т");
                        McContext.TestExecuteCommand(nameCommand, nameConstr);
                        testSet.handleCheckFull("Объекты", p, NoProd);
                        // The cell is read after handleCheckFull. Handles are separated by ';',
                        // and the loop stops one short of the last segment, which is empty when
                        // the value ends with ';': "1A;2B;" yields two handles.
                        string[] handles = (p.Table.GetObject() as McTable)[p.Row, p.Column["Объекты"]].Value.Split(';');
                        for (int i = 0; i < handles.Length - 1; i++)
                        {
                            McObjectId id = (McObjectId.FromHandle(Test.strHandleToLong(handles[i])));
                            // Only objects whose runtime type name is exactly "DbText" are edited;
                            // every other object is left as it was created.
                            if (id.GetObject().GetType().Name == "DbText")
                            {
                                var text = id.GetObject().Cast<McDbEntity>();
                                string str2 = text.ObjectProperties.GetProperty("Text").GetValue().ToString();
                                // Keeps the text up to and including the last space and replaces
                                // the final word with "1", so "Area 3" becomes "Area 1"; with no
                                // space, index is 0 and the whole text becomes "1".
                                int index = str2.LastIndexOf(' ') + 1;
                                string str3 = str2.Remove(index, str2.Length - index) + "1";
                                text.ObjectProperties.GetProperty("Text").SetValue(str3);
                                // Called after SetValue so the entity takes the new Text value.
                                text.Update();
                            }
                        }
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение или команда");
                    }
                }
                catch (Exception ex)
                {
                    // Reports this row's exception; the foreach then moves on to the next row.
                    testSet.falseTestRun(ex);
                }
            }
            // Runs once after all rows, including rows that failed or were skipped.
            testSet.testCheck();
        }

        /// <summary>
        /// Тестовая команда2
        /// </summary>
        [CommandMethod(T_PPR_CREATE_SLOPES, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_WINDROSE, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_ROADSECTION, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_ROADMAKELAYOUT, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_NORTHDIR, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_CROSSROAD, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_ZONES, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_ROADS, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_GNBGRID, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        public void test_T_PPR_CREATE_ROADS()
        {
            // Nine command names reach this handler, and each builds Common with
            // T_PPR_CREATE_ROADS as the test name. The steps are those of the area test, without
            // the "opt=Т" call and without the DbText edit.
            String[] headers = { "Стек", "Команда", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, T_PPR_CREATE_ROADS);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Построения"].Length != 0 && p.Value["Команда"].Length != 0)
                    {
                        var NoProd = Test.GetIds();
                        string str1;
                        string nameCommand = p.Value["Команда"];
                        string nameConstr = "";
                        Point3d point;
                        // Same token rules: an empty token fails on the index, and "PT" tokens
                        // become "pt=x,y,z" with dots as decimal separators.
                        string[] str = p.Value["Построения"].Split(' ');
                        for (int i = 0; i < str.Length; i++)
                        {
                            if (str[i][0] == 'P' && str[i][1] == 'T')
                            {
                                point = Test.getPositionFromPoint(str[i].Remove(0, 3));
                                str1 = "pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                                nameConstr = nameConstr + " " + str1;
                            }
                            else
                            {
                                nameConstr = nameConstr + " " + str[i];
                            }
                        }
                        McContext.ShowNotification(nameCommand + " -- " + nameConstr);
                        // A single run with the built arguments; no option call comes before it.
                        McContext.TestExecuteCommand(nameCommand, nameConstr);
                        testSet.handleCheckFull("Объекты", p, NoProd);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение или команда");
                    }
                }
                catch (Exception ex)
                {
                    // Logs the failure; the remaining rows still run.
                    testSet.falseTestRun(ex);
                }
            }
            // Final verdict for the whole table after every row has been handled.
            testSet.testCheck();
        }

        /// <summary>
        /// Тестовая команда3
        /// </summary>
        [CommandMethod(T_PPR_CREATE_GNBPROFILE, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_GNBTRACE, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        [CommandMethod(T_PPR_CREATE_GNBBUL, CommandFlags.Modal | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.TransparentCommand)]
        public void test_T_PPR_CREATE_GNB()
        {
            // Adds a "Родительские объекты" column. All three GNB commands build Common with
            // T_PPR_CREATE_GNBPROFILE as the test name.
            String[] headers = { "Стек", "Команда", "Построения", "Родительские объекты", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, T_PPR_CREATE_GNBPROFILE);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Построения"].Length != 0 && p.Value["Команда"].Length != 0)
                    {
                        var NoProd = Test.GetIds();
                        string str1;
                        string nameCommand = p.Value["Команда"];
                        string nameConstr = "";
                        Point3d point;
                        string[] str = p.Value["Построения"].Split(' ');
                        for (int i = 0; i < str.Length; i++)
                        {
                            if (str[i][0] == 'P' && str[i][1] == 'T')
                            {
                                point = Test.getPositionFromPoint(str[i].Remove(0, 3));
                                str1 = "pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                                nameConstr = nameConstr + " " + str1;
                            }
                            else
                            {
                                nameConstr = nameConstr + " " + str[i];
                            }
                        }
                        McContext.ShowNotification(nameCommand + " -- " + nameConstr);
                        McContext.TestExecuteCommand(nameCommand, nameConstr);
                        // The parent handles are appended only after this check, so they are not
                        // part of what it compares.
                        testSet.handleCheckFull("Объекты", p, NoProd);
                        // Appends the row's parent handle text to its "Объекты" cell as plain
                        // concatenation with no separator: "1A;" plus "3C;" gives "1A;3C;".
                        var mcTable = p.Table.GetObject() as McTable;
                        var gbnHandle = mcTable[p.Row, p.Column["Родительские объекты"]].Value;
                        mcTable[p.Row, p.Column["Объекты"]].Value = mcTable[p.Row, p.Column["Объекты"]].Value + gbnHandle;
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение или команда");
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from the command, the check or the cell edit alike.
                    testSet.falseTestRun(ex);
                }
            }
            // Runs after every GNB row.
            testSet.testCheck();
        }
    }
}
