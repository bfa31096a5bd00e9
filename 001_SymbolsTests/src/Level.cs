/*
 * Data-driven tests for the splevel, splevel2 and sppllevel commands. Each test builds a Common
 * from its column names. For every row it shows the row, takes a snapshot of the existing ids,
 * zooms to the first part of "Стек", converts point references to coordinates, drives the command
 * and then calls handleCheckFull with the snapshot. An exception in a row goes to falseTestRun,
 * and testCheck closes the run. The plain tests pack the points and an IDOK dialog message into
 * one argument string for McContext.TestExecuteCommand. The _EX tests fill the script list taken
 * from testSet.DataList with click and window lines and pass it to tools.ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Takeoffs;
using Pelvira.Takeoffs.Symbols;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using SymbolsTests;
using tools = TestTool.Test;
namespace SymbolsTests
{
    /// <summary>
    /// Every test writes to the single testSet field and replaces it first thing, so results from
    /// one test command never reach the next.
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
        /// cStr starts a line that feeds coordinates or keys to the command prompt. ENT confirms a
        /// point, and ESC is used to end a chain of points.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Holds the current test's rows and script buffer. It is only meaningful after the
        /// constructor call at the top of each test.
        /// </summary>
        private Common testSet;


        /// <summary>
        /// Prints the names of the three argument-string tests as notifications. The names are
        /// written out as literals here, so they have to be kept in step with the constants by
        /// hand.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE, CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public void test000()
        {

            McContext.ShowNotification("001 T_LEVEL_CREATE_LEVEL - Нет");
            McContext.ShowNotification("002 T_LEVEL_CREATE_LEVEL2 - Нет");
            McContext.ShowNotification("003 T_LEVEL_CREATE_PLLEVEL - Нет");
        }

        [CommandMethod(T_LEVEL_CREATE_LEVEL, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_LEVEL_CREATE_LEVEL()
        {

            // The expected row columns. "Объекты" appears both here and as the first argument to
            // Common, and handleCheckFull uses the same name.
            string[] atrName = { "Стек", "Отметка уровня", "Примечание", "Выноски", "Объекты", "Образец" };

            testSet = new Common("Объекты", atrName, T_LEVEL_CREATE_LEVEL);

            /* Подключение к базе */
            List<string> script = testSet.DataList;
            // One iteration per parameter row; the try inside keeps one bad row from stopping the
            // rest.
            foreach (TestTool.Param t in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // A row without leaders gets a notification and is skipped: no snapshot, no
                    // zoom and no check happen for it.
                    if (t.Value["Выноски"].Length > 0)
                    {
                        /* Получение списка объектов моделирования */
                        List<McObjectId> ids = tools.GetIds();

                        script.Clear();
                        // cmd collects " PT=x,y,z" tokens. Each one starts with a space, so they
                        // can be concatenated directly.
                        string cmd = "";
                        /* Масштабирование вида до объекта */
                        tools.zoom(t.Value["Стек"].Split(';')[0]);
                        /* Получение координат для_вставки объекта */
                        string[] points = t.Value["Выноски"].Split(';');
                        Point3d p;
                        // Exactly two leader points are given before the dialog. A row with fewer
                        // than two entries throws on points[1] and is reported by falseTestRun, so
                        // test data must list at least two.
                        for (int i = 0; i < 2; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            // Example: a point formatted under a culture with comma decimals reads
                            // "3,5", "0" and "1,25"; after Replace the token is " PT=3.5,0,1.25",
                            // so commas remain only as separators.
                            cmd += " PT=" + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        }
                        // Windows message that closes the dialog with IDOK. Its trailing space is
                        // followed by the leading space of the next PT token.
                        cmd += " WM=DLG,WM_COMMAND,IDOK ";

                        // Leader entries from index 2 on are passed after the dialog. For
                        // "p1;p2;p3" one point follows IDOK, and for exactly two entries none do.
                        for (int i = 2; i < points.Length; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            cmd += " PT=" + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        }
                        /* Запуск на выполнения тестируемую команду */
                        McContext.ShowNotification("splevel " + cmd);
                        // The command receives exactly the text the notification before it
                        // displays.
                        McContext.TestExecuteCommand("splevel", cmd);
                        /* Проверка результата выполнения команды */
                        testSet.handleCheckFull("Объекты", t, ids);
                    }
                    else
                    {
                        // Only reported; rows without leaders never reach handleCheckFull.
                        McContext.ShowNotification("Не указаны выноски");
                    }
                }
                catch (Exception e)
                {
                    /* Сообщение о критической ошибке */
                    testSet.falseTestRun(e);
                }
            }
            /* Итоговое табло */
            testSet.testCheck();
        }
        /// <summary>
        /// Same flow as TEST_LEVEL_CREATE_LEVEL, driving splevel2. It does not take the script
        /// list, because it builds no script lines.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_LEVEL2, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_LEVEL_CREATE_LEVEL2()
        {

            string[] atrName = { "Стек", "Отметка уровня", "Примечание", "Выноски", "Объекты", "Образец" };

            testSet = new Common("Объекты", atrName, T_LEVEL_CREATE_LEVEL2);


            foreach (TestTool.Param t in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (t.Value["Выноски"].Length > 0)
                    {
                        /* Получение списка объектов моделирования */
                        List<McObjectId> ids = tools.GetIds();


                        // cmd is declared inside the row branch, so each row starts from an empty
                        // string.
                        string cmd = "";
                        /* Масштабирование вида до объекта */
                        tools.zoom(t.Value["Стек"].Split(';')[0]);
                        /* Получение координат для_вставки объекта */
                        string[] points = t.Value["Выноски"].Split(';');
                        Point3d p;
                        // As in the splevel test, at least two leader entries are needed before
                        // IDOK.
                        for (int i = 0; i < 2; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            cmd += " PT=" + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        }
                        cmd += " WM=DLG,WM_COMMAND,IDOK ";

                        for (int i = 2; i < points.Length; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            cmd += " PT=" + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        }
                        /* Запуск на выполнения тестируемую команду */
                        McContext.ShowNotification("splevel2 " + cmd);
                        McContext.TestExecuteCommand("splevel2", cmd);
                        /* Проверка результата выполнения команды */
                        testSet.handleCheckFull("Объекты", t, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны выноски");
                    }
                }
                catch (Exception e)
                {
                    /* Сообщение о критической ошибке */
                    testSet.falseTestRun(e);
                }
            }
            /* Итоговое табло */
            testSet.testCheck();
        }

        /// <summary>
        /// Plan level mark test: the insertion point comes first, the dialog is confirmed, leader
        /// points follow if given, and " OPT=" ends the input.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_PLLEVEL, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_LEVEL_CREATE_PLLEVEL()
        {

            string[] atrName = { "Стек", "Значение", "Точка вставки", "Выноски", "Оформление", "Объекты", "Образец" };

            testSet = new Common("Объекты", atrName, T_LEVEL_CREATE_PLLEVEL);

            /* Подключение к базе */
            List<string> script = testSet.DataList;
            foreach (TestTool.Param t in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the insertion point is required. A row without one is passed over
                    // silently: no notification is shown and no check is made.
                    if (t.Value["Точка вставки"].Length > 0)
                    {
                        /* Получение списка объектов моделирования */
                        List<McObjectId> ids = tools.GetIds();

                        script.Clear();
                        string cmd = "";
                        /* Масштабирование вида до объекта */
                        tools.zoom(t.Value["Стек"].Split(';')[0]);
                        /* Получение точки вставки */
                        Point3d p = tools.getPositionFromPoint(t.Value["Точка вставки"]);
                        // The insertion point token, formatted like the leader tokens with '.' as
                        // the decimal separator.
                        cmd += " PT=" + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        // No trailing space: the leader tokens and " OPT=" bring their own leading
                        // space.
                        cmd += " WM=DLG,WM_COMMAND,IDOK";
                        /* Получение координат линий выноски */
                        if (t.Value["Выноски"].Length > 0)
                        {
                            // Every leader entry is used, in order. When "Выноски" is empty this
                            // block is skipped, and the confirmation is followed straight by OPT=.
                            string[] points = t.Value["Выноски"].Split(';');
                            foreach (string point in points)
                            {
                                p = tools.getPositionFromPoint(point);
                                cmd += " PT=" + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                            }
                        }
                        /* Окончание ввода ввод точки */
                        cmd += " OPT=";
                        /* Запуск на выполнения тестируемую команду */
                        McContext.ShowNotification("sppllevel " + cmd);
                        McContext.TestExecuteCommand("sppllevel", cmd);
                        /* Проверка результата выполнения команды */
                        testSet.handleCheckFull("Объекты", t, ids);
                    }

                }
                catch (Exception e)
                {
                    /* Сообщение о критической ошибке */
                    testSet.falseTestRun(e);
                }
            }
            /* Итоговое табло */
            testSet.testCheck();
        }

        /// <summary>
        /// Script form of the splevel test. It keeps the same order of two points before the dialog
        /// and the rest after it, but fills the dialog fields from the row instead of confirming
        /// them as they stand.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_LEVEL_EX, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_LEVEL_CREATE_LEVEL_EX()
        {

            string[] atrName = { "Стек", "Отметка уровня", "Примечание", "Выноски", "Объекты", "Образец" };

            testSet = new Common("Объекты", atrName, T_LEVEL_CREATE_LEVEL_EX);

            /* Подключение к базе */
            List<string> script = testSet.DataList;
            foreach (TestTool.Param t in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (t.Value["Выноски"].Length > 0)
                    {
                        /* Получение списка объектов моделирования */
                        List<McObjectId> ids = tools.GetIds();

                        // The script list is reused across rows, so it is emptied before this
                        // row's lines are added.
                        script.Clear();
                        /* Масштабирование вида до объекта */
                        tools.zoom(t.Value["Стек"].Split(';')[0]);
                        /* Получение координат для_вставки объекта */
                        string[] points = t.Value["Выноски"].Split(';');
                        Point3d p;
                        for (int i = 0; i < 2; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            // One point line per pick: "c " + "x,y,z" + "{ENTER}", for example "c
                            // 3.5,0,1.25{ENTER}".
                            script.Add(cStr + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string s;
                        /* Отметки */
                        s = t.Value["Отметка уровня"];
                        // The level value goes to RICHEDIT index 1 and the note to index 0. An
                        // empty cell still adds its line, with nothing after the final marker.
                        script.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/1/st" + s);
                        /* Примечание */
                        s = t.Value["Примечание"];
                        script.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/0/st" + s);
                        /* Кнопка Ок */
                        script.Add("w Отметка уровня/#32770/0/go>ОК/Button/0/bc0");

                        /* Цепочка точек */
                        for (int i = 2; i < points.Length; i++)
                        {
                            // The remaining picks come after OK; this loop runs zero times when
                            // the row has exactly two entries.
                            p = tools.getPositionFromPoint(points[i]);
                            script.Add(cStr + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.') + ENT);
                        }
                        /* Отмена ввода цепочки точек */
                        script.Add(cStr + "{ESC}");


                        /* Запуск на выполнения тестируемую команду */
                        tools.ExecuteCommand("splevel", "", script);
                        /* Проверка результата выполнения команды */
                        testSet.handleCheckFull("Объекты", t, ids);
                    }
                    else
                    {
                        // Rows without leaders are reported here and never reach the script stage.
                        McContext.ShowNotification("Не указаны выноски");
                    }
                }
                catch (Exception e)
                {
                    /* Сообщение о критической ошибке */
                    testSet.falseTestRun(e);
                }
            }
            /* Итоговое табло */
            testSet.testCheck();
        }
        /// <summary>
        /// Same script as TEST_LEVEL_CREATE_LEVEL_EX, run as splevel2, with the same two-entry
        /// minimum for "Выноски".
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_LEVEL2_EX, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_LEVEL_CREATE_LEVEL2_EX()
        {

            string[] atrName = { "Стек", "Отметка уровня", "Примечание", "Выноски", "Объекты", "Образец" };
            testSet = new Common("Объекты", atrName, T_LEVEL_CREATE_LEVEL2_EX);

            /* Подключение к базе */
            List<string> script = testSet.DataList;
            foreach (TestTool.Param t in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (t.Value["Выноски"].Length > 0)
                    {
                        /* Получение списка объектов моделирования */
                        List<McObjectId> ids = tools.GetIds();

                        // Emptied per row for the same reason as in the splevel script test.
                        script.Clear();

                        /* Масштабирование вида до объекта */
                        tools.zoom(t.Value["Стек"].Split(';')[0]);
                        /* Получение координат для_вставки объекта */
                        string[] points = t.Value["Выноски"].Split(';');
                        Point3d p;
                        for (int i = 0; i < 2; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            script.Add(cStr + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string s;
                        /* Отметки */
                        s = t.Value["Отметка уровня"];
                        script.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/1/st" + s);
                        /* Примечание */
                        s = t.Value["Примечание"];
                        script.Add("w Отметка уровня/#32770/0/go>/RICHEDIT/0/st" + s);
                        /* Кнопка Ок */
                        script.Add("w Отметка уровня/#32770/0/go>ОК/Button/0/bc0");
                        /* Цепочка точек */
                        for (int i = 2; i < points.Length; i++)
                        {
                            p = tools.getPositionFromPoint(points[i]);
                            script.Add(cStr + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.') + ENT);
                        }
                        /* Отмена ввода цепочки точек */
                        script.Add(cStr + "{ESC}");

                        /* Запуск на выполнения тестируемую команду */
                        tools.ExecuteCommand("splevel2", "", script);
                        /* Проверка результата выполнения команды */
                        testSet.handleCheckFull("Объекты", t, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны выноски");
                    }
                }
                catch (Exception e)
                {
                    /* Сообщение о критической ошибке */
                    testSet.falseTestRun(e);
                }
            }
            /* Итоговое табло */
            testSet.testCheck();
        }

        /// <summary>
        /// Script form of the plan level mark test. Unlike TEST_LEVEL_CREATE_PLLEVEL, it needs both
        /// an insertion point and at least one leader, and it sets the value and the style in the
        /// dialog.
        /// </summary>
        [CommandMethod(T_LEVEL_CREATE_PLLEVEL_EX, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_LEVEL_CREATE_PLLEVEL_EX()
        {

            // The result column name here is "Объектыы". The Common constructor and
            // handleCheckFull use the same string, and all three must stay identical.
            string[] atrName = { "Стек", "Значение", "Точка вставки", "Выноски", "Оформление", "Объектыы", "Образец" };

            testSet = new Common("Объектыы", atrName, T_LEVEL_CREATE_PLLEVEL_EX);


            /* Подключение к базе */
            List<string> script = testSet.DataList;
            foreach (TestTool.Param t in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both cells must be non-empty; otherwise the row is passed over without any
                    // notification.
                    if (t.Value["Точка вставки"].Length > 0 && t.Value["Выноски"].Length > 0)
                    {
                        /* Получение списка объектов моделирования */
                        List<McObjectId> ids = tools.GetIds();

                        script.Clear();

                        /* Масштабирование вида до объекта */
                        tools.zoom(t.Value["Стек"].Split(';')[0]);
                        /* Получение точки вставки */
                        Point3d p = tools.getPositionFromPoint(t.Value["Точка вставки"]);
                        // The insertion point line is the first script line, ahead of every dialog
                        // line.
                        script.Add(cStr + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.') + ENT);
                        string s;
                        /* Отметка */
                        s = t.Value["Значение"];
                        // The value goes into the dialog's RICHEDIT control with index 0.
                        script.Add("w Отметка уровня на плане/#32770/0/go>/RICHEDIT/0/st" + s);
                        /* Вид оформления */
                        s = t.Value["Оформление"];
                        // Three separate checks on the exact strings "0", "1" and "2". At most one
                        // matches, and any other text, such as "00" or " 1", adds no style line.
                        if (s == "0")
                        {
                            script.Add("w Отметка уровня на плане/#32770/0/go>в &рамке/Button/0/bc0");
                        }
                        if (s == "1")
                        {
                            script.Add("w Отметка уровня на плане/#32770/0/go>&подчеркнуто/Button/0/bc0");
                        }
                        if (s == "2")
                        {
                            script.Add("w Отметка уровня на плане/#32770/0/go>только &текст/Button/0/bc0");
                        }
                        /* Кнопка Ок */
                        script.Add("w Отметка уровня на плане/#32770/0/go>ОК/Button/0/bc0");



                        /* Цепочка точек */
                        foreach (string point in t.Value["Выноски"].Split(';'))
                        {
                            // Each leader entry becomes a point line after OK, and the ESC line
                            // then closes the chain.
                            p = tools.getPositionFromPoint(point);
                            script.Add(cStr + p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.') + ENT);
                        }
                        /* Отмена ввода цепочки точек */
                        script.Add(cStr + "{ESC}");


                        /* Запуск на выполнения тестируемую команду */
                        tools.ExecuteCommand("sppllevel", "", script);
                        /* Проверка результата выполнения команды */
                        testSet.handleCheckFull("Объектыы", t, ids);
                    }
                }
                catch (Exception e)
                {
                    /* Сообщение о критической ошибке */
                    testSet.falseTestRun(e);
                }
            }
            /* Итоговое табло */
            testSet.testCheck();
        }
    }
}
