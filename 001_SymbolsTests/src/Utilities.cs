/*
 * Anchor-construction tests driven by rows of a test data set and run through the "spanchor"
 * command. Each data-driven command processes a row only when both "Стек" and "Построение" are
 * non-empty; otherwise it reports and moves on. An accepted row takes an object id snapshot, zooms
 * to the part of "Стек" before the first ';', runs spanchor, and hands the row and snapshot to
 * handleCheck. One command passes spanchor an argument string; the other replays a script that
 * fills the dialog, clicks OK and enters the construction point.
 */
using Pelvira;
using System;
using System.Collections.Generic;

using Pelvira.Runtime;
using Pelvira.AplicationServices;
using TestTool;

namespace SymbolsTests
{
    public class Utilities
    {
        /// <summary>
        /// These are the registered command names, also passed to Common as test names.
        /// </summary>
        private const string T_UTILITS_CREATE_ANCHOR = "T_UTILITS_CREATE_ANCHOR";
        private const string T_UTILITS_CREATE_ANCHOR_EX = "T_UTILITS_CREATE_ANCHOR_EX";

        /// <summary>
        /// Script prefixes: wStr for dialog controls, sStr for point entries, cStr for the closing
        /// command-line entry.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";

        /// <summary>
        /// Replaced by each data-driven command, so rows, script list and report belong to the
        /// command last started.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Prints a fixed line only.
        /// </summary>
        [CommandMethod("T_UTILITS_CREATE", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public void test000()
        {
            McContext.ShowNotification("001 T_UTILITS_CREATE_ANCHOR - Нет. ");
        }

        [CommandMethod(T_UTILITS_CREATE_ANCHOR, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        /// <summary>
        /// Assigned command for test Anchor
        /// </summary>
        public void TEST_UTILITS_CREATE_ANCHOR()
        {
            // Common.OBJOUT and Common.OBJSAMPLE appear here as headers. OBJOUT is also passed as
            // the output column to the constructor and to handleCheck.
            string[] testKeys = { "Стек",
                "Построение",
                "Маркер1",
                "Маркер2",
                "Стрелка1",
                "Стрелка2",
                "А1",
                "А2",
                "Б1",
                "Б2",
                Common.OBJOUT,
                Common.OBJSAMPLE};

            testSet = new Common(Common.OBJOUT, testKeys, T_UTILITS_CREATE_ANCHOR);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                // An exception in zoom, the command or the check is recorded for this row only.
                try
                {
                    // Both cells must be non-empty; otherwise the row is only reported and no
                    // check is made.
                    if (p.Value["Стек"].Length != 0 && p.Value["Построение"].Length != 0)
                    {
                        List<Pelvira.McObjectId> ids = Test.GetIds();

                        // A "Стек" of "S1;S2" zooms to "S1"; a value without ';' is used whole.
                        Test.zoom(p.Value["Стек"].Split(';')[0]);
                        // Задание параметров построения
                        string strRun = "";
                        // Starts with a space, so the OBJ part is appended as a separate token,
                        // giving " WM=DLG,WM_COMMAND,IDOK OBJ=" plus the cell text.
                        strRun += " WM=DLG,WM_COMMAND,IDOK";
                        strRun += " OBJ=" + p.Value["Построение"];

                        McContext.ShowNotification("spanchor " + strRun);
                        // Runs through McContext.TestExecuteCommand with the argument string,
                        // unlike the script-driven command below, which uses Test.ExecuteCommand.
                        McContext.TestExecuteCommand("spanchor", strRun);


                        // The snapshot taken before the command is what handleCheck compares
                        // against.
                        testSet.handleCheck(Common.OBJOUT, p, ids, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указано построение");
                    }
                }
                catch (Exception e)
                {
                    // Records the failure, and the loop continues with the next row.
                    testSet.falseTestRun(e);
                }
            }
            //Проверка завершения теста
            testSet.testCheck();
            return;
        }


        [CommandMethod(T_UTILITS_CREATE_ANCHOR_EX, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        /// <summary>
        /// Assigned command for test Anchor
        /// </summary>
        public void TEST_UTILITS_CREATE_ANCHOR_EX()
        {
            string[] testKeys = { "Стек",
                "Построение",
                "Маркер1",
                "Маркер2",
                "Стрелка1",
                "Стрелка2",
                "А1",
                "А2",
                "Б1",
                "Б2",
                Common.OBJOUT,
                Common.OBJSAMPLE};

            testSet = new Common(Common.OBJOUT, testKeys, T_UTILITS_CREATE_ANCHOR_EX);

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Построение"].Length != 0)
                    {
                        // The script buffer comes from testSet, and Test.ExecuteCommand receives
                        // it below.
                        List<string> strList = testSet.DataList;
                        List<Pelvira.McObjectId> ids = Test.GetIds();

                        // Cleared after the snapshot so only this row's entries are replayed.
                        strList.Clear();

                        // Zooms before the script is built, so the point conversion below runs
                        // after the zoom.
                        Test.zoom(p.Value["Стек"].Split(';')[0]);
                        // Задание параметров построения

                        if (p.Value["А1"].Length != 0)
                        {
                            // Only non-empty cells add an entry. Note the control indices: А1 goes
                            // to Edit 0, А2 to Edit 2, Б1 to Edit 1 and Б2 to Edit 3.
                            string s = p.Value["А1"].ToString();
                            strList.Add(wStr + "Конечные маркеры линий/#32770/0/go>/Edit/0/st" + s);

                        }
                        if (p.Value["А2"].Length != 0)
                        {
                            string s = p.Value["А2"].ToString();
                            strList.Add(wStr + "Конечные маркеры линий/#32770/0/go>/Edit/2/st" + s);

                        }

                        if (p.Value["Б1"].Length != 0)
                        {          
                            string s = p.Value["Б1"].ToString();
                            strList.Add(wStr + "Конечные маркеры линий/#32770/0/go>/Edit/1/st" + s);
                        }
                        if (p.Value["Б2"].Length != 0)
                        {
                            string s = p.Value["Б2"].ToString();
                            strList.Add(wStr + "Конечные маркеры линий/#32770/0/go>/Edit/3/st" + s);
                        }

                        //Нажатие кнопки ОК
                        strList.Add(wStr + "Конечные маркеры линий/#32770/0/go>ОК/Button/0/bc0");

                        //Левый нижний угол построения
                        System.Drawing.Point p1 = Test.getWorldPositionFromPoint(p.Value["Построение"]);
                        // The same integer point is entered twice, the second time followed by
                        // LEFT. Both entries follow the OK click.
                        strList.Add(sStr + p1.X.ToString() + "," + p1.Y.ToString());
                        strList.Add(sStr + p1.X.ToString() + "," + p1.Y.ToString() + LEFT);
                        // The script ends with a command-line ENT.
                        strList.Add(cStr + ENT);


                        Test.ExecuteCommand("spanchor", "", strList);


                        testSet.handleCheck(Common.OBJOUT, p, ids, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указано построение");
                    }
                }
                catch (Exception e)
                {
                    // Records the failure; testCheck still reports after all rows.
                    testSet.falseTestRun(e);
                }
            }
            //Проверка завершения теста
            testSet.testCheck();
            return;
        }

    }
}
