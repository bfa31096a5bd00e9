/*
 * Runs data-driven tests of the level-mark commands. Each test loads rows of parameters through
 * Common. For every row it turns the point references into drawing coordinates, drives the command
 * under test, and has Common compare what the command added with the row's expected objects. Three
 * tests pass the points and a dialog confirmation as one argument string to
 * McContext.TestExecuteCommand. The three _EX tests instead build a script of click and window
 * lines in the shared DataList and hand it to Test.ExecuteCommand. Every test takes an id snapshot
 * before the command, reports a failed row through falseTestRun and ends with testCheck.
 */
using System.Collections.Generic;
using TestTool;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;

using Pelvira.Objects;
using Pelvira.DatabaseServices;
using System;
using Pelvira.ApplicationServices;

namespace SymbolsTests
{
    /// <summary>
    /// Each command method replaces testSet before it touches any rows, so no state carries over
    /// from one test command to the next and the commands can run in any order.
    /// </summary>
    public class Level
    {
        private const string T_LEVEL_CREATE = "T_LEVEL_CREATE";
        private const string T_LEVEL_CREATE_LEVEL = "T_LEVEL_CREATE_LEVEL";
        private const string T_LEVEL_CREATE_LEVEL2 = "T_LEVEL_CREATE_LEVEL2";
        private const string T_LEVEL_CREATE_PLLEVEL = "T_LEVEL_CREATE_PLLEVEL";
        private const string T_LEVEL_CREATE_LEVEL_EX = "T_LEVEL_CREATE_LEVEL_EX";
        private const string T_LEVEL_CREATE_LEVEL2_EX = "T_LEVEL_CREATE_LEVEL2_EX";
        private const string T_LEVEL_CREATE_PLLEVEL_EX = "T_LEVEL_CREATE_PLLEVEL_EX";
        /// <summary>
        /// These are the pieces of a script line. A point line is cStr, then the coordinates, then
        /// ENT, and the chain of points is closed by a cStr line carrying ESC.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Replaced at the start of every test command. It supplies the parameter rows (List), the
        /// reusable script buffer (DataList) and the row display, check and summary calls used
        /// below.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Lists the three argument-string test commands by name, one notification each, and runs
        /// nothing itself.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE, CommandFlags.Test | CommandFlags.UsePickSet)]
        public void test000()
        {
            McContext.ShowNotification("001 " + T_LEVEL_CREATE_LEVEL + " - Нет");
            McContext.ShowNotification("002 " + T_LEVEL_CREATE_LEVEL2 + " - Нет");
            McContext.ShowNotification("003 " + T_LEVEL_CREATE_PLLEVEL + " - Нет");
        }

        [CommandMethod(T_LEVEL_CREATE_LEVEL, CommandFlags.Test | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
        public void TEST_LEVEL_CREATE_LEVEL()
        {
            // Column names read for each row. "Выноски" holds ';'-separated point references and
            // "Стек" names the view to zoom to. "Объекты" is also passed as the first argument of
            // the Common constructor and of handleCheckFull.
            string[] set = { "Стек",
                "Отметка уровня",
                "Примечание",
                "Выноски",
                "Объекты",
                "Образец"};

            testSet = new Common("Объекты", set, T_LEVEL_CREATE_LEVEL);

            List<string> DataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // A row with no leader points has nothing to draw, so it is reported with a
                    // notification and skipped instead of being checked.
                    if (param.Value["Выноски"].Length != 0)
                    {
                        // These are the ids present before the command runs. handleCheckFull
                        // receives this list so it can look at what the command added.
                        List<McObjectId> oldObjects = Test.GetIds();

                        DataList.Clear();
                        string srt = "";
                        // Only the first ';'-separated part of "Стек" is used as the zoom target;
                        // a cell with no ';' is used whole.
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        String[] leaders = param.Value["Выноски"].Split(';');
                        Point3d point;
                        // The first two leader entries are given before the dialog is confirmed,
                        // so "Выноски" needs at least two entries. With only one, leaders[1]
                        // throws IndexOutOfRangeException and the row is reported through
                        // falseTestRun.
                        for (int i = 0; i < 2; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            // ToString follows the current culture, so a comma decimal separator
                            // is turned into a period to keep the comma free as the x,y,z
                            // separator. For example, 12,5 / 40 / 0 becomes " PT=12.5,40,0".
                            srt += " PT=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        }
                        // Confirms the dialog with IDOK. Its place in the string puts the
                        // confirmation after the first two points and before the rest.
                        srt += " WM=DLG,WM_COMMAND,IDOK ";

                        // Entries from the third one on are passed after the confirmation; for
                        // "a;b;c;d" that is c, then d.
                        for (int i = 2; i < leaders.Length; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            srt += " PT=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        }

                        McContext.ShowNotification("splevel " + srt);
                        // The command receives exactly the string shown in the notification just
                        // above.
                        McContext.TestExecuteCommand("splevel", srt);

                        // Runs after the command returns, with the pre-command snapshot and the
                        // current row.
                        testSet.handleCheckFull("Объекты", param, oldObjects);
                    }
                    else{ McContext.ShowNotification("Не указаны выноски");}
                }
                catch (Exception ex){testSet.falseTestRun(ex);}
            }
            // Called once after every row has been tried, including rows that were skipped or
            // failed.
            testSet.testCheck();
        }

        /// <summary>
        /// Same row handling as TEST_LEVEL_CREATE_LEVEL, but it drives splevel2 and never touches
        /// DataList, because its only input is the argument string.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_LEVEL2, CommandFlags.Test | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
        public void TEST_LEVEL_CREATE_LEVEL2()
        {
            string[] set = { "Стек",
                "Отметка уровня",
                "Примечание",
                "Выноски",
                "Объекты",
                "Образец"};

            testSet = new Common("Объекты", set, T_LEVEL_CREATE_LEVEL2);

            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> oldObjects = Test.GetIds();

                        string srt = "";
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        String[] leaders = param.Value["Выноски"].Split(';');
                        Point3d point;
                        for (int i = 0; i < 2; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            srt += " PT=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        }
                        srt += " WM=DLG,WM_COMMAND,IDOK ";

                        for (int i = 2; i < leaders.Length; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            srt += " PT=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        }

                        McContext.ShowNotification("splevel2 " + srt);
                        McContext.TestExecuteCommand("splevel2", srt);

                        testSet.handleCheckFull("Объекты", param, oldObjects);                    
                    }
                    else { McContext.ShowNotification("Не указаны выноски"); }
                }
                catch (Exception ex) { testSet.falseTestRun(ex); }
            }

            testSet.testCheck();
        }

        /// <summary>
        /// Plan level mark: one insertion point, then the dialog confirmation, then any leader
        /// points, then OPT= to end the input.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_PLLEVEL, CommandFlags.Test | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
        public void TEST_LEVEL_CREATE_PLLEVEL()
        {
            string[] set = { "Стек",
                "Значение",
                "Точка вставки",
                "Выноски",
                "Оформление",
                "Объекты",
                "Образец"};

            testSet = new Common("Объекты", set, T_LEVEL_CREATE_PLLEVEL);

            List<string> DataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // A row with an empty insertion point is skipped without any notification,
                    // unlike the leader check in the level tests.
                    if (param.Value["Точка вставки"].Length != 0)
                    {
                        List<McObjectId> oldObjects = Test.GetIds();

                        DataList.Clear();
                        string srt = "";
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        Point3d point = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        srt += " PT=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        // No trailing space is needed here, because every token that follows
                        // starts with its own space.
                        srt += " WM=DLG,WM_COMMAND,IDOK";

                        // Leaders are optional here; when "Выноски" is empty, no extra points
                        // follow the confirmation.
                        if (param.Value["Выноски"].Length > 0)
                        {
                            String[] leaders = param.Value["Выноски"].Split(';');
                            foreach (string s in leaders)
                            {
                                point = Test.getPositionFromPoint(s);
                                srt += " PT=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                            }
                        }
                        // Closing token after the last point; with no leaders it follows IDOK
                        // directly.
                        srt += " OPT=";

                        McContext.ShowNotification("sppllevel " + srt);
                        McContext.TestExecuteCommand("sppllevel", srt);

                        testSet.handleCheckFull("Объекты", param, oldObjects);
                    }
                }
                catch (Exception ex) { testSet.falseTestRun(ex); }
            }

            testSet.testCheck();
        }

        /// <summary>
        /// Script-driven form of TEST_LEVEL_CREATE_LEVEL. Each point and each dialog action becomes
        /// one DataList line, in the order the command is fed.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_LEVEL_EX, CommandFlags.Test | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
        public void TEST_LEVEL_CREATE_LEVEL_EX()
        {
            string[] set = { "Стек",
                "Отметка уровня",
                "Примечание",
                "Выноски",
                "Объекты",
                "Образец"};

            testSet = new Common("Объекты", set, T_LEVEL_CREATE_LEVEL_EX);

            List<string> DataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> oldObjects = Test.GetIds();

                        // DataList is a single list shared by all rows of this test, so it is
                        // emptied first; otherwise this row's script would start with the previous
                        // row's lines.
                        DataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        String[] leaders = param.Value["Выноски"].Split(';');
                        Point3d point;
                        for (int i = 0; i < 2; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            // Each point line ends with ENT, for example "c 12.5,40,0{ENTER}", and
                            // uses the same decimal-point conversion as the argument-string tests.
                            DataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        }

                        string value = param.Value["Отметка уровня"];
                        // The level value goes to the RICHEDIT control with index 1 and the note
                        // to index 0 of the "Отметка уровня" dialog. The cell text is appended
                        // unchanged, and an empty cell still adds its line.
                        DataList.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/1/st" + value);
                        string note = param.Value["Примечание"];
                        DataList.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/0/st" + note);

                        // The OK line sits between the two groups of points, matching where
                        // TEST_LEVEL_CREATE_LEVEL places its IDOK token.
                        DataList.Add("w Отметка уровня/#32770/0/go>ОК/Button/0/bc0");

                        for (int i = 2; i < leaders.Length; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            DataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        }
                        // ESC closes the chain of points after the last leader line.
                        DataList.Add("c " + ESC);

                        // The argument string is empty; all input comes from the script lines.
                        Test.ExecuteCommand("splevel", "", DataList);

                        testSet.handleCheckFull("Объекты", param, oldObjects);
                    }
                    else { McContext.ShowNotification("Не указаны выноски"); }
                }
                catch (Exception ex) { testSet.falseTestRun(ex); }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Builds the same script as TEST_LEVEL_CREATE_LEVEL_EX and sends it to splevel2, so the
        /// same two-entry minimum for "Выноски" applies.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_LEVEL2_EX, CommandFlags.Test | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
        public void TEST_LEVEL_CREATE_LEVEL2_EX()
        {
            string[] set = { "Стек",
                "Отметка уровня",
                "Примечание",
                "Выноски",
                "Объекты",
                "Образец"};

            testSet = new Common("Объекты", set, T_LEVEL_CREATE_LEVEL2_EX);

            List<string> DataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> oldObjects = Test.GetIds();

                        DataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        String[] leaders = param.Value["Выноски"].Split(';');
                        Point3d point;
                        for (int i = 0; i < 2; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            DataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        }

                        string value = param.Value["Отметка уровня"];
                        DataList.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/1/st" + value);
                        string note = param.Value["Примечание"];
                        DataList.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/0/st" + note);

                        DataList.Add("w Отметка уровня/#32770/0/go>ОК/Button/0/bc0");

                        for (int i = 2; i < leaders.Length; i++)
                        {
                            point = Test.getPositionFromPoint(leaders[i]);
                            DataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        }
                        DataList.Add("c " + ESC);

                        Test.ExecuteCommand("splevel2", "", DataList);

                        testSet.handleCheckFull("Объекты", param, oldObjects);
                    }
                    else { McContext.ShowNotification("Не указаны выноски"); }
                }
                catch (Exception ex) { testSet.falseTestRun(ex); }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Script-driven plan level mark: insertion point, value, optional style button, OK, then
        /// every leader point and ESC.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_PLLEVEL_EX, CommandFlags.Test | CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal)]
        public void TEST_LEVEL_CREATE_PLLEVEL_EX()
        {
            string[] set = { "Стек",
                "Значение",
                "Точка вставки",
                "Выноски",
                "Оформление",
                "Объектыы",
                "Образец"};

            testSet = new Common("Объектыы", set, T_LEVEL_CREATE_PLLEVEL_EX);

            List<string> DataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Unlike the inline-script variant above, this one needs both an insertion
                    // point and at least one leader.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Выноски"].Length != 0)
                    {
                        List<McObjectId> oldObjects = Test.GetIds();

                        DataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        Point3d point = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        DataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);

                        string value = param.Value["Значение"];
                        DataList.Add("w Отметка уровня на плане/#32770/0/go>/RICHEDIT/0/st" + value);

                        string orem = param.Value["Оформление"];
                        // "Оформление" selects one of three style buttons with the exact text "0",
                        // "1" or "2". Any other value, including an empty one, adds no button line
                        // and leaves the dialog's current choice.
                        if (orem == "0") DataList.Add("w Отметка уровня на плане/#32770/0/go>в &рамке/Button/0/bc0");
                        if (orem == "1") DataList.Add("w Отметка уровня на плане/#32770/0/go>&подчеркнуто/Button/0/bc0");
                        if (orem == "2") DataList.Add("w Отметка уровня на плане/#32770/0/go>только &текст/Button/0/bc0");

                        DataList.Add("w Отметка уровня на плане/#32770/0/go>ОК/Button/0/bc0");

                        // All leader entries go after OK, unlike the level tests, which place two
                        // of them before it.
                        string[] leaders = param.Value["Выноски"].Split(';');
                        foreach (string s in leaders)
                        {
                            point = Test.getPositionFromPoint(s);
                            DataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        }

                        DataList.Add("c " + ESC);

                        Test.ExecuteCommand("sppllevel", "", DataList);

                        // The column name passed here must match the one given to Common above and
                        // listed in set, or the lookups will not agree.
                        testSet.handleCheckFull("Объектыы", param, oldObjects);
                    }
                }
                catch (Exception ex) { testSet.falseTestRun(ex); }
            }
            testSet.testCheck();
        }
    }
}
