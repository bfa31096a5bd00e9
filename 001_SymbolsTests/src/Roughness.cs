/*
 * Registers drawing commands that run table-driven tests creating roughness objects. Each test
 * names its columns and builds a Common from them, then walks testSet.List one Param row at a
 * time. A row with a blank "Точка вставки" is skipped. Otherwise a row is turned into input for
 * the "mcsurf" or "mcsurfold" command (a parameter string, or a scripted list in DataList), or
 * into an McOldRoughness/McRoughness entity that is added directly. Each row ends in handleCheck1,
 * or in falseTestRun if it throws, and testCheck runs once after the last row.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Runtime;

using TestTool;


namespace SymbolsTests
{
    /// <summary>
    /// Holds one command method per test variant, and they all share the testSet field. Each
    /// variant runs the same cycle: build a Common, loop over its rows with a try/catch per row,
    /// then call testCheck. The variants differ only in how a row becomes a roughness object.
    /// </summary>
    class Roughness
    {
        #region Константы

        /// <summary>
        /// These names are passed as the third argument of the Common constructor, each matching
        /// the command name of the method that uses it.
        /// </summary>
        private const string T_ROUGHNESS_CREATE_OLD = "T_ROUGHNESS_CREATE_OLD";
        private const string T_ROUGHNESS_CREATE_NEW = "T_ROUGHNESS_CREATE_NEW";
        private const string T_ROUGHNESS_CREATE_OLD_EX = "T_ROUGHNESS_CREATE_OLD_EX";
        private const string T_ROUGHNESS_CREATE_NEW_EX = "T_ROUGHNESS_CREATE_NEW_EX";
        private const string T_ROUGHNESS_CREATE_OLD_MCAD = "T_ROUGHNESS_CREATE_OLD_MCAD";
        private const string T_ROUGHNESS_CREATE_NEW_MCAD = "T_ROUGHNESS_CREATE_NEW_MCAD";

        /// <summary>
        /// The EX tests start every DataList entry with one of these prefixes: cStr for entries
        /// holding a point and ending in ENT, wStr for entries that name a dialog path.
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";
        #endregion

        #region Атрибуты

        /// <summary>
        /// Every test command assigns a new Common here as its first step, so the field only holds
        /// the set of the command that ran last; testCheck and the row helpers are always called on
        /// that current instance.
        /// </summary>
        Common testSet;// класс по работе с тестами из excel

        #endregion
        /// <summary>
        /// Runs no test; it only shows two notifications listing test names.
        /// </summary>
        [CommandMethod("T_ROUGHNESS_CREATE", CommandFlags.Transparent | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void test000()
        {
            McContext.ShowNotification("001 T_ROUGHNESS_CREATE_OLD - Нет. Создание старой штриховки");
            McContext.ShowNotification("002 T_ROUGHNESS_CREATE_NEW - Нет. Создание новой штриховки");
        }

        /// <summary>
        /// Создание старой шероховатости со всеми входными параметрами
        /// </summary>
        [CommandMethod("T_ROUGHNESS_CREATE_OLD", CommandFlags.Redraw | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void TEST_ROUGHNESS_CREATE_OLD()
        {
            // массив всех столбцов-заголовков из exel таблицы 
            string[] headers = { "Точка вставки", "Параметр1", "Параметр2", "Метод обработки", "Базовая длина", "Длина полки", "Положение знака(точка)", "Тип", "Главный тип", "Выноски", "Объекты" };
            // читаем euxel
            testSet = new Common("Объекты", headers, T_ROUGHNESS_CREATE_OLD);

            // Запуск новых тестов
            foreach (Param p in testSet.List)
            {
                // Runs before the try, so the row is shown even when building its input throws.
                testSet.showRow();

                try
                {
                    // A blank insertion point makes the whole row a no-op: no command runs, and
                    // neither handleCheck1 nor falseTestRun is called for it.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string paramString = "";

                        // Read before mcsurf runs and handed to handleCheck1 after it, so it must
                        // stay ahead of TestExecuteCommand.
                        var idList = Test.GetIds();

                        // Split on an empty cell yields a one-element array holding "", so
                        // leaders[0] is only used inside the non-empty branch below.
                        string[] leaders = p.Value["Выноски"].Split(';');
                        if (p.Value["Выноски"].Length != 0)
                        {
                            // Only the first leader point goes into the string; with "Выноски" =
                            // "10,10;20,20", insertion "0,0" and sign "5,5", paramString becomes "
                            // PT=10,10 PT=0,0 PT=5,5", and "20,20" is ignored.
                            paramString = paramString + " PT=" + leaders[0];
                            paramString = paramString + " PT=" + p.Value["Точка вставки"];
                            paramString = paramString + " PT=" + p.Value["Положение знака(точка)"];
                        }
                        else
                        {
                            // Without leaders the string takes one point and an empty OPT, for
                            // example " PT=0,0 OPT=" for insertion "0,0".
                            paramString = paramString + " PT=" + p.Value["Точка вставки"];
                            paramString = paramString + " OPT=";
                        }
                        // Appended in both branches, so every mcsurf call in this test ends with
                        // the same WM= token after its points.
                        paramString = paramString + " WM=DLG,WM_COMMAND,IDOK";

                        McContext.ShowNotification("mcsurf " + paramString);

                        // Выполнение кода
                        McContext.TestExecuteCommand("mcsurf", paramString);

                        // обработка результатов
                        testSet.handleCheck1("Объекты", p, idList);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown by parsing, the command or the check is recorded here,
                    // and the loop goes on with the next row instead of ending the test.
                    testSet.falseTestRun(ex);
                }
            }
            // Called once after all rows, whether they passed, failed or were skipped.
            testSet.testCheck();
        }

        /// <summary>
        /// Создание новой шероховатости со всеми входными параметрами
        /// </summary>
        [CommandMethod("T_ROUGHNESS_CREATE_NEW", CommandFlags.Redraw | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void TEST_ROUGHNESS_CREATE_NEW()
        {
            // массив всех столбцов-заголовков из exel таблицы 

            string[] headers = { "Точка вставки", "Угол", "Параметр1", "Параметр2", "Параметр3", "Метод обработки", "Припуск", "Тип", "Главный тип", "Длина полки", "Положение знака(точка)", "Выноски", "Объекты", "Стрелка" };
            // читаем euxel
            testSet = new Common("Объекты", headers, T_ROUGHNESS_CREATE_NEW);

            // Запуск новых тестов
            foreach (Param p in testSet.List)
            {
                // Unlike the OLD test, showRow sits inside the try here, so an exception from it
                // is caught and recorded for the row.
                try
                {
                    testSet.showRow();
                    string paramString = "";
                    // Taken for every row, including rows skipped below for a blank insertion
                    // point.
                    var idList = Test.GetIds();

                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string[] leaders = p.Value["Выноски"].Split(';');
                        if (p.Value["Выноски"].Length != 0)
                        {
                            paramString = paramString + " PT=" + leaders[0];
                            paramString = paramString + " PT=" + p.Value["Точка вставки"];
                            // With leaders present, a blank sign position is replaced by " NUM=",
                            // so "0,0;1,1" with insertion "2,2" and no sign gives " PT=0,0 PT=2,2
                            // NUM=".
                            if (p.Value["Положение знака(точка)"] != "")
                            {
                                paramString = paramString + " PT=" + p.Value["Положение знака(точка)"];
                            }
                            else
                            {
                                // Goes only into leader rows; rows without leaders always end
                                // their points with " OPT=", whatever this column holds.
                                paramString = paramString + " NUM=";
                            }
                        }
                        else
                        {
                            paramString = paramString + " PT=" + p.Value["Точка вставки"];
                            paramString = paramString + " OPT=";
                        }

                        paramString = paramString + " WM=DLG,WM_COMMAND,IDOK";

                        McContext.ShowNotification("mcsurf " + paramString);

                        // Выполнение кода
                        McContext.TestExecuteCommand("mcsurf", paramString);

                        // обработка результатов
                        testSet.handleCheck1("Объекты", p, idList);
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // Only adds a notification in debug mode; testCheck below runs either way.
            if (Test.IsDebug())
            {
                McContext.ShowNotification("Возвращаем результат теста");
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ROUGHNESS_CREATE_OLD_MCAD", CommandFlags.Redraw | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void TEST_ROUGHNESS_CREATE_OLD_MCAD()
        {
            // массив всех столбцов-заголовков из exel таблицы 
            string[] headers = { "Точка вставки", "Угол", "Параметр1", "Параметр2", "Метод обработки", "Базовая длина", "Длина полки", "Положение знака", "Тип", "Главный тип", "Выноски", "Объекты" };
            // читаем euxel
            testSet = new Common("Объекты", headers, T_ROUGHNESS_CREATE_OLD_MCAD);
            // Taken as in the EX tests, but this test builds the entity directly and never reads
            // the list.
            List<string> DList = testSet.DataList;

            // Запуск новых тестов
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        var idList = Test.GetIds();

                        // The entity is filled from the row and added to the drawing; no command
                        // is run for it.
                        McOldRoughness rough = new McOldRoughness();

                        // Common.setPoint takes the split parts of "x,y"-style text, so "10,20"
                        // reaches it as {"10","20"}.
                        rough.Origin = Common.setPoint(p.Value["Точка вставки"].Split(','));
                        // double.Parse follows the current culture, so the decimal separator in
                        // the sheet must match it; a blank cell throws and the row is recorded by
                        // falseTestRun.
                        rough.Angle = double.Parse(p.Value["Угол"]);
                        rough.FirstParam = p.Value["Параметр1"];
                        rough.SecondParam = p.Value["Параметр2"];
                        rough.ProcessingMethod = p.Value["Метод обработки"];
                        rough.BaseLength = p.Value["Базовая длина"];
                        rough.RackLen = double.Parse(p.Value["Длина полки"]);
                        rough.SurfPos = double.Parse(p.Value["Положение знака"]);
                        // "Тип" is required here as a number; the command-driven tests instead
                        // skip the type step when this cell is blank.
                        rough.Type = int.Parse(p.Value["Тип"]);
                        // The integer from the sheet is cast to the enum as it is, so the sheet
                        // must hold values that enum defines.
                        rough.DirectionType = (McOldRoughness.EDirectionType)int.Parse(p.Value["Главный тип"]);

                        McBaseLeader leader = rough.Leader;
                        string[] leaders = p.Value["Выноски"].Split(';');
                        foreach (string value in leaders)
                        {
                            // Every leader point, the first one included, adds a segment ending at
                            // rough.Origin; "5,5;7,7" adds two segments, each ending at Origin.
                            leader.AddSegment(Common.setPoint(value.Split(',')), rough.Origin);
                        }
                        // Arrows are set after all segments exist, with the same arrow style and
                        // the value 5 for every row.
                        leader.SetArrows(Arrows.Arrow, 5);

                        // Called only after every property and leader is set, so the entity is
                        // added in its final form before handleCheck1 checks the row.
                        Common.addObject(rough.DbEntity);
                        // обработка результатов
                        testSet.handleCheck1("Объекты", p, idList);
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ROUGHNESS_CREATE_NEW_MCAD", CommandFlags.Redraw | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void TEST_ROUGHNESS_CREATE_NEW_MCAD()
        {
            // массив всех столбцов-заголовков из exel таблицы 
            string[] headers = { "Точка вставки", "Угол", "Параметр1", "Параметр2", "Параметр3", "Метод обработки", "Припуск", "Тип", "Главный тип", "Длина полки", "Положение знака", "Выноски", "Объекты", "Стрелка" };
            // читаем euxel
            testSet = new Common("Объекты", headers, T_ROUGHNESS_CREATE_NEW_MCAD);
            List<string> DList = testSet.DataList;

            // Запуск новых тестов
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Rows with a blank insertion point are skipped before any entity is made, as
                    // in the other tests.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        var idList = Test.GetIds();

                        McRoughness rough = new McRoughness();

                        rough.Origin = Common.setPoint(p.Value["Точка вставки"].Split(','));
                        rough.Angle = double.Parse(p.Value["Угол"]);
                        rough.FirstParam = p.Value["Параметр1"];
                        rough.SecondParam = p.Value["Параметр2"];
                        rough.ThirdParam = p.Value["Параметр3"];
                        rough.Method = p.Value["Метод обработки"];
                        rough.Allowance = p.Value["Припуск"];
                        rough.Type = int.Parse(p.Value["Тип"]);
                        rough.RackLen = double.Parse(p.Value["Длина полки"]);
                        rough.RougPos = double.Parse(p.Value["Положение знака"]);
                        // Cast straight from the sheet's integer; a blank "Стрелка" makes
                        // int.Parse throw, so that column is required for every row with an
                        // insertion point.
                        rough.Arrow = (Arrows)int.Parse(p.Value["Стрелка"]);

                        McBaseLeader leader = rough.Leader;
                        // Unlike the OLD_MCAD test, a blank or whitespace-only leader cell adds no
                        // segments and leaves the leader's arrows unset.
                        if (p.Value["Выноски"].Trim() != "")
                        {
                            string[] leaders = p.Value["Выноски"].Split(';');
                            foreach (string value in leaders)
                            {
                                leader.AddSegment(Common.setPoint(value.Split(',')), rough.Origin);
                            }
                            // Only the value 1 selects Arrows.Arrow for the leader; any other
                            // number, such as 0 or 2, gives default(Arrows), while rough.Arrow
                            // above still holds the cast value.
                            if (int.Parse(p.Value["Стрелка"]) == 1)
                            {
                                leader.SetArrows(Arrows.Arrow, 5);
                            }
                            else
                            {
                                // default(Arrows) is the enum value whose number is 0.
                                leader.SetArrows(default(Arrows), 5);
                            }
                        }

                        // The entity goes into the drawing with or without leaders; handleCheck1
                        // then checks it against the row's "Объекты" value and the ids read
                        // earlier.
                        Common.addObject(rough.DbEntity);
                        // обработка результатов
                        testSet.handleCheck1("Объекты", p, idList);
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ROUGHNESS_CREATE_OLD_EX", CommandFlags.Redraw | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void test_T_ROUGHNESS_CREATE_OLD_EX()
        {
            // массив всех столбцов-заголовков из exel таблицы 
            string[] headers = { "Точка вставки", "Параметр1", "Параметр2", "Метод обработки", "Базовая длина", "Длина полки", "Положение знака(точка)", "Тип", "Главный тип", "Выноски", "Объекты" };
            // читаем euxel
            testSet = new Common("Объекты", headers, T_ROUGHNESS_CREATE_OLD_EX);
            // This list is filled anew for each row and passed to Test.ExecuteCommand as that
            // row's scripted input.
            List<string> DList = testSet.DataList;

            // Запуск новых тестов
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        // Clearing happens only for rows that will run, so a skipped row leaves
                        // the previous row's entries in the list until the next row that runs
                        // clears them.
                        DList.Clear();

                        var idList = Test.GetIds();

                        // As in the OLD test, only leaders[0] is a start point; each further entry
                        // is added later through the extra-leader loop.
                        string[] leaders = p.Value["Выноски"].Split(';');
                        if (p.Value["Выноски"].Length != 0)
                        {
                            // The order of these three point entries is fixed: leader start,
                            // insertion point, then sign position, each ending in ENT.
                            DList.Add(cStr + leaders[0] + ENT);
                            DList.Add(cStr + p.Value["Точка вставки"] + ENT);
                            DList.Add(cStr + p.Value["Положение знака(точка)"] + ENT);
                        }
                        else
                        {
                            // Without leaders the insertion point is followed by a "c " entry with
                            // ENT and no point.
                            DList.Add(cStr + p.Value["Точка вставки"] + ENT);
                            DList.Add("c " + ENT);
                        }
                        if (p.Value["Тип"].Length != 0)
                        {
                            // The type is split into its remainder modulo 4 and the rest. For 13,
                            // ugol = 1 and type becomes 12, which adds entries ending in tc1, tc4
                            // and tc5.
                            int type = int.Parse(p.Value["Тип"]);
                            int ugol = type % 4;
                            type -= ugol;

                            if (ugol != 0)
                            {
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + ugol.ToString());
                            }

                            // Only the remainders 4, 8, 12, 24 and 28 add entries; others, such as
                            // 16 or 20, add nothing after the ugol entry.
                            if (type != 0)
                            {
                                if (type == 8)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 5);
                                }
                                if (type == 24)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 5);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 6);
                                }
                                if (type == 4)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 4);
                                }
                                if (type == 12)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 4);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 5);
                                }
                                if (type == 28)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 4);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 5);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/1/tc" + 6);
                                }
                            }
                        }

                        // выбор главного типа в черном квадратном окне
                        if (p.Value["Главный тип"].Length != 0)
                        {
                            // A value of 0 adds nothing, and so does a blank cell; any other
                            // integer is appended as the suffix of the entry, so 2 gives an entry
                            // ending in tc2.
                            if (int.Parse(p.Value["Главный тип"]) != 0)
                            {
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/#32770/0/go>/ToolbarWindow32/0/tc" + p.Value["Главный тип"]);
                            }
                        }

                        // Runs once for each leader point after the first. With "1,1;2,2;3,3" it
                        // adds two pairs, each a dialog entry followed by a point entry for "2,2"
                        // and then "3,3".
                        if (leaders.Length > 1)
                        {
                            for (int i = 1; i < leaders.Length; i++)
                            {
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/3/tc1");
                                DList.Add(cStr + leaders[i] + ENT);
                            }
                        }

                        // Each text column fills its own indexed field (Edit 0 to 3 in this
                        // order). A blank cell adds no entry, so a row may set only some of the
                        // fields.
                        if (p.Value["Параметр1"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/Edit/0/st" + p.Value["Параметр1"]);
                        }
                        if (p.Value["Параметр2"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/Edit/1/st" + p.Value["Параметр2"]);
                        }
                        if (p.Value["Метод обработки"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/Edit/2/st" + p.Value["Метод обработки"]);
                        }
                        if (p.Value["Базовая длина"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/Edit/3/st" + p.Value["Базовая длина"]);
                        }
                        // Always the last entry, added after the points, toolbar choices, leaders
                        // and text fields, so the list ends with the OK entry for every row.
                        DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "ОК" + "/" + "Button/0" + "/bc0");

                        // Выполнение кода
                        Test.ExecuteCommand("mcsurfold", "", DList);

                        // обработка результатов
                        testSet.handleCheck1("Объекты", p, idList);
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ROUGHNESS_CREATE_NEW_EX", CommandFlags.Redraw | CommandFlags.NoBlockEditor | CommandFlags.NoActionRecording | CommandFlags.Session)]
        public void test_T_ROUGHNESS_CREATE_NEW_EX()
        {
            // массив всех столбцов-заголовков из exel таблицы 

            string[] headers = { "Точка вставки", "Угол", "Параметр1", "Параметр2", "Параметр3", "Метод обработки", "Припуск", "Тип", "Главный тип", "Длина полки", "Положение знака(точка)", "Выноски", "Объекты", "Стрелка" };
            // читаем euxel
            testSet = new Common("Объекты", headers, T_ROUGHNESS_CREATE_NEW_EX);
            // Shared with the other EX method through testSet; here it is cleared at the start of
            // every row, before the insertion-point check.
            List<string> DList = testSet.DataList;

            // Запуск новых тестов
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    testSet.showRow();
                    DList.Clear();
                    var idList = Test.GetIds();

                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string[] leaders = p.Value["Выноски"].Split(';');
                        if (p.Value["Выноски"].Length != 0)
                        {
                            DList.Add(cStr + leaders[0] + ENT);
                            DList.Add(cStr + p.Value["Точка вставки"] + ENT);
                            // Without a sign position the entry is a bare "c  " with no point and
                            // no ENT, unlike the OLD_EX test, which adds ENT to it.
                            if (p.Value["Положение знака(точка)"] != "")
                            {
                                DList.Add(cStr + p.Value["Положение знака(точка)"] + ENT);
                            }
                            else
                            {
                                // Rows without leaders get this same bare entry after the
                                // insertion point.
                                DList.Add("c  ");
                            }
                        }
                        else
                        {
                            DList.Add(cStr + p.Value["Точка вставки"] + ENT);
                            DList.Add("c  ");
                        }
                        if (p.Value["Тип"].Length != 0)
                        {
                            // The same split as in OLD_EX: 25 gives ugol = 1 and type = 24, adding
                            // entries ending in tc1, tc5 and tc6. Here the toolbar index in the
                            // path is 0, not 1.
                            int type = int.Parse(p.Value["Тип"]);
                            int ugol = type % 4;
                            type -= ugol;

                            if (ugol != 0)
                            {
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + ugol.ToString());
                            }

                            if (type != 0)
                            {
                                if (type == 8)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 5);
                                }
                                if (type == 24)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 5);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 6);
                                }
                                if (type == 4)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 4);
                                }
                                if (type == 12)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 4);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 5);
                                }
                                if (type == 28)
                                {
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 4);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 5);
                                    DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/0/tc" + 6);
                                }
                            }
                        }

                        // выбор главного типа в черном квадратном окне
                        if (p.Value["Главный тип"].Length != 0)
                        {
                            if (int.Parse(p.Value["Главный тип"]) != 0)
                            {
                                // For a nonzero main type, this extra entry comes before the one
                                // carrying the value, so main type 3 adds two entries, the second
                                // ending in tc3.
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/3/tc0");
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/#32770/0/go>/ToolbarWindow32/0/tc" + p.Value["Главный тип"]);
                            }
                        }

                        // выбор стрелки диапазона при нанесении выноски
                        if (p.Value["Стрелка"].Length != 0)
                        {
                            // A blank cell adds nothing, and so does 1; any other number adds this
                            // pair of entries before the extra leaders are scripted.
                            if (int.Parse(p.Value["Стрелка"]) != 1)
                            {
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/2/tc4");
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/Static/0/go>" + "/ToolbarWindow32/0/tc0");
                            }
                        }

                        // Each extra leader point is preceded by a dialog entry, and here the
                        // toolbar index in that entry is 2 rather than 3.
                        if (leaders.Length > 1)
                        {
                            for (int i = 1; i < leaders.Length; i++)
                            {
                                DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/ToolbarWindow32/2/tc1");
                                DList.Add(cStr + leaders[i] + ENT);
                            }
                        }

                        // Text fields are RichEdit20W controls indexed 1, 2, 3, 0 and 4 for the
                        // three parameters, method and allowance; blank cells are skipped one by
                        // one.
                        if (p.Value["Параметр1"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/RichEdit20W/1/st" + p.Value["Параметр1"]);
                        }
                        if (p.Value["Параметр2"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/RichEdit20W/2/st" + p.Value["Параметр2"]);
                        }
                        if (p.Value["Параметр3"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/RichEdit20W/3/st" + p.Value["Параметр3"]);
                        }
                        if (p.Value["Метод обработки"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/RichEdit20W/0/st" + p.Value["Метод обработки"]);
                        }
                        if (p.Value["Припуск"].Length != 0)
                        {
                            DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "/RichEdit20W/4/st" + p.Value["Припуск"]);
                        }
                        // Always appended last, after every optional entry, as in OLD_EX.
                        DList.Add(wStr + "Шероховатость поверхности" + "/" + "#32770/0/go>" + "ОК" + "/" + "Button/0" + "/bc0");

                        // Выполнение кода
                        Test.ExecuteCommand("mcsurf", "", DList, 1000, 1000);

                        // обработка результатов
                        testSet.handleCheck1("Объекты", p, idList);
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // Only adds a notification in debug mode; the result is still returned through
            // testCheck below.
            if (Test.IsDebug())
            {
                McContext.ShowNotification("Возвращаем результат теста");
            }
            // Runs once after all rows, including rows that failed or were skipped.
            testSet.testCheck();
        }
    }
}
