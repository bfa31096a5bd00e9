/*
 * Registers test commands that build tables through the "table" command's creation dialog, one
 * table per row of a test data set. For each row, the parameter-driven commands skip rows that
 * lack row or column counts and snapshot the drawing's object ids. They then refill the shared
 * script list with dialog-field entries, an OK click and a final command-line entry, run it with
 * Test.ExecuteCommand, and pass the row and snapshot to handleCheck1. The testSet field is
 * reassigned at the start of each data-driven command, and testCheck runs once after all rows.
 */
using Pelvira;
using System;
using System.Collections.Generic;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using TestTool;

namespace SymbolsTests
{
    /// <summary>
    /// The class keeps no state between commands other than testSet, which each data-driven command
    /// replaces before it reads any rows.
    /// </summary>
    class Table
    {
        /// <summary>
        /// These strings are the registered command names. For the two parameter-driven tests they
        /// are also the test name handed to the Common constructor.
        /// </summary>
        private const string TEST_TABLE_CREATE = "TEST_TABLE_CREATE";
        private const string T_TABLE_CREATE_TABLEBYPARAMS = "T_TABLE_CREATE_TABLEBYPARAMS";
        private const string T_TABLE_CREATE_TABLEBYIMPORT = "T_TABLE_CREATE_TABLEBYIMPORT";
        private const string T_TABLE_CREATE_TABLEBYPARAMS_MCAD = "T_TABLE_CREATE_TABLEBYPARAMS_MCAD";
        private const string T_TABLE_CREATE_TABLEBYIMPORT_MCAD = "T_TABLE_CREATE_TABLEBYIMPORT_MCAD";
        private const string T_TABLE_CREATE_TABLEBYPARAMS_EX = "T_TABLE_CREATE_TABLEBYPARAMS_EX";

        /// <summary>
        /// ENT is the key token that closes the final command-line entry of each script.
        /// </summary>
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";

        /// <summary>
        /// Holds the Common instance of the command currently running. Both data-driven commands
        /// assign it, so the row list, the script list and the final report belong to the latest
        /// command started.
        /// </summary>
        private Common testSet;

        //Константы с Дефолтными значениями таблицы
        private const string cStr = "c ";
        /// <summary>
        /// wStr starts every dialog-control entry and cStr starts the command-line entry in the
        /// script lists that Test.ExecuteCommand replays.
        /// </summary>
        private const string wStr = "w ";
        /// <summary>
        /// These are the fallbacks passed as the first argument of Common.setValue for the optional
        /// size and count cells. The row and column counts have no fallback because a row without
        /// them is skipped.
        /// </summary>
        private const int columnWidthDefault = 25;
        private const int headerHeightDefault = 12;
        private const int footerHeightDefault = 12;
        private const int rowHeightDefault = 8;
        private const int headerCountDefault = 0;
        private const int footerCountDefault = 0;

        /// <summary>
        /// Writes five notification lines describing one table. Each command calls it twice per
        /// row: first with the raw cell strings, then with the resolved integers. An empty "Строка
        /// высота" therefore shows as a blank height in the first block and as whatever setValue
        /// returned in the second. Arguments are positional, and callers pass the row count before
        /// the column count, unlike the key order of the data rows.
        /// </summary>
        private static void showParameters(
            string rowCount,
            string columnCount,
            string columnWidth,
            string rowHeight,
            string headerCount,
            string footerCount,
            string headerHeight,
            string footerHeight,
            string tableName)
        {
            McContext.ShowNotification("\n-------------------\n" + "1) Name: " + tableName + "\n" );
            McContext.ShowNotification("2) Columns Width: " + columnWidth + ", Rows Height: " + rowHeight + "\n" );
            McContext.ShowNotification("3) Columns Count: " + columnCount + ", Rows Count: " + rowCount + "\n" );
            McContext.ShowNotification("4) Header Height: " + headerHeight + ", Header Count: " + headerCount + "\n");
            McContext.ShowNotification("5) Footer Height: " + footerHeight + ", Footer Count: " + footerCount + "\n");
        }


        
        /// <summary>
        /// Builds a path from "%NAME%rest" by reading the environment variable NAME and appending
        /// rest. For "%TEMP%\a.txt", IndexOf gives 0 and LastIndexOf gives 5, so Substring(0, 5) is
        /// "%TEMP", trimmed to "TEMP". Substring(5) is "%\a.txt", trimmed to "\a.txt". A path with
        /// no '%' makes IndexOf return -1, and the first Substring then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string getPath(string filePath)
        {
            //get the start and end indexes of the variable digit

            string envVar = System.Environment.GetEnvironmentVariable(filePath.Substring(filePath.IndexOf('%'), filePath.LastIndexOf('%')).Trim('%'));
            string path = filePath.Substring(filePath.LastIndexOf('%')).Trim('%');

            // If the variable is not set, envVar is null and the concatenation treats it as empty,
            // so the result is just the remainder.
            filePath = envVar + path;

            return filePath;
        }


        /// <summary>
        /// Only prints a fixed status line; it reads no data and runs no table command.
        /// </summary>
        [CommandMethod(TEST_TABLE_CREATE, CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        /// <summary>
        /// Assigned command for test Table
        /// </summary>
        static public void test_TEST_TABLE_CREATE()
        {
            McContext.ShowNotification("001 T_TABLE_CREATE_TABLEBYPARAMS - Нет. ");
        }

        /// <summary>
        /// Runs one table construction per data row. A row that throws is recorded, and the loop
        /// moves on, so one bad row does not stop the remaining ones.
        /// </summary>
        [CommandMethod(T_TABLE_CREATE_TABLEBYPARAMS, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void TEST_TABLE_CREATE_TABLEBYPARAMS()
        {
            // Column headers of the test data. Every p.Value lookup below uses one of these keys,
            // so a renamed header must change both here and in the lookups.
            string[] testKeys = {"Наименование",
                        "Колонка количество",
                        "Колонка ширина",
                        "Строка количество",
                        "Строка высота",
                        "Верх.кол количество",
                        "Верх.кол высота",
                        "Ниж.кол количество",
                        "Ниж.кол высота",
                        "Объекты"};

            // Common.OBJOUT is the output column given both to this constructor and to
            // handleCheck1; keep the two uses identical.
            testSet = new Common(Common.OBJOUT, testKeys, T_TABLE_CREATE_TABLEBYPARAMS);
            // This is the list later handed to Test.ExecuteCommand. It is cleared at the start of
            // each accepted row so the previous row's entries are not replayed.
            List<string> strings = testSet.DataList;
            
            // Each Param is one test case whose Value maps header text to the cell string.
            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                // Any exception for this row lands in the catch below: a FormatException from
                // Convert.ToInt32 on a non-integer count, or a failure of the command or the
                // check.
                try
                {
                    // Only an empty cell or the exact text "0" counts as missing. Such a row is
                    // reported and never reaches the ids snapshot or the dialog script.
                    if (p.Value["Колонка количество"].Length == 0 ||
                        p.Value["Строка количество"].Length == 0 ||
                        p.Value["Колонка количество"].ToString() == "0" ||
                        p.Value["Строка количество"].ToString() == "0")
                    {
                        McContext.ShowNotification("\nНет строк или колонок\n НЕ СОЗДАЛ \n");
                    }
                    else
                    {
                        // Taken before any input is replayed, so it describes the drawing before
                        // this row's table. It is handed to handleCheck1 after the command
                        // finishes.
                        List<Pelvira.McObjectId> ids = Test.GetIds();

                        // Cleared after the snapshot and before the first entry, so the script
                        // holds only this row's entries.
                        strings.Clear();
                        //Вывод параметров построения
                        showParameters(
                            p.Value["Строка количество"],
                            p.Value["Колонка количество"],
                            p.Value["Колонка ширина"],
                            p.Value["Строка высота"],
                            p.Value["Верх.кол количество"],
                            p.Value["Ниж.кол количество"],
                            p.Value["Верх.кол высота"],
                            p.Value["Ниж.кол высота"],
                            p.Value["Наименование"]);

                        // score holds the row count, column the column count and scale the row
                        // height. headH and headC hold header height and count; footH and footC
                        // hold footer height and count.
                        int score, column, scale, colWidth, headH, headC, footH, footC;

                        string name = p.Value["Наименование"];
                        // Both counts already passed the empty test, so Convert.ToInt32 never
                        // receives an empty string here. Text that is not an integer still throws
                        // FormatException into the catch.
                        column = Convert.ToInt32(p.Value["Колонка количество"]);
                        score = Convert.ToInt32(p.Value["Строка количество"]);
                        // Each optional cell goes through Common.setValue with its default
                        // constant as the first argument. What an empty or non-numeric cell
                        // becomes is decided there.
                        scale = Common.setValue(rowHeightDefault, p.Value["Строка высота"]);
                        colWidth = Common.setValue(columnWidthDefault, p.Value["Колонка ширина"]);
                        headH = Common.setValue(headerHeightDefault, p.Value["Верх.кол высота"]);
                        headC = Common.setValue(headerCountDefault, p.Value["Верх.кол количество"]);
                        footH = Common.setValue(footerHeightDefault, p.Value["Ниж.кол высота"]);
                        footC = Common.setValue(footerCountDefault, p.Value["Ниж.кол количество"]);

                        //Добавление комманд

                        //Вводим наименование
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/RichEdit20W/0/st" + name);

                        //Выставляем количество колонок rColumn
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/4/st" + column.ToString());

                        //Выставляем количество строк rRow
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/5/st" + score.ToString());

                        //Выставляем высоту  строк rRow
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/8/st" + scale.ToString());

                        //Выставляем ширину  колонок rColumn
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/9/st" + colWidth.ToString());

                        //Выставляем высоту  шапки rHeader
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/10/st" + headH.ToString());

                        //Выставляем количество шапки rHeader
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/6/st" + headC.ToString());

                        //Выставляем высоту футера rFooter
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/11/st" + footH.ToString());

                        //Выставляем количество футера rFotter
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>/Edit/7/st" + footC.ToString());

                        //Нажатие кнопки ОК
                        strings.Add(wStr+ "Создание таблицы/#32770/0/go>ОК/Button/0/bc0");

                        //Вывод параметров построения для контроля
                        showParameters(
                            score.ToString(),
                            column.ToString(),
                            colWidth.ToString(),
                            scale.ToString(),
                            headC.ToString(),
                            footC.ToString(),
                            headH.ToString(),
                            footH.ToString(),
                            name);


                        // Appended after the OK click, so it is replayed once the dialog has been
                        // filled: a command-line entry with the coordinates 0,0,0 followed by ENT.
                        strings.Add(cStr +  "0,0,0" + ENT);

                        //Вызов построения
                        Test.ExecuteCommand("table", "", strings);


                        //Проверка успешного завершения построения (сравнение списков построений)
                        //Передаем с каким построением произошла ошибка
                        testSet.handleCheck1(Common.OBJOUT, p, ids);
                    }
                }
                catch (Exception e)
                {
                    // Records this row's exception in testSet; the loop then continues with the
                    // next Param.
                    testSet.falseTestRun(e);
                }
            }
            //Проверка завершения теста
            testSet.testCheck();
            return;
        }



        /// <summary>
        /// Uses the same skip rule, script and check as the previous command. It differs only in
        /// the test name given to Common, so it runs and reports as a separately named test.
        /// </summary>
        [CommandMethod(T_TABLE_CREATE_TABLEBYPARAMS_EX, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_TABLE_CREATE_TABLEBYPARAMS_EX()
        {
            string[] testKeys = { "Наименование",
                        "Колонка количество",
                        "Колонка ширина",
                        "Строка количество",
                        "Строка высота",
                        "Верх.кол количество",
                        "Верх.кол высота",
                        "Ниж.кол количество",
                        "Ниж.кол высота",
                        "Объекты"};

            // Replaces testSet, so any list or report state from an earlier command is no longer
            // reachable through this field.
            testSet = new Common(Common.OBJOUT, testKeys, T_TABLE_CREATE_TABLEBYPARAMS_EX);
            List<string> strings = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Same skip rule as above: an empty or exactly "0" count reports the row and
                    // builds no script.
                    if (p.Value["Колонка количество"].Length == 0 ||
                        p.Value["Строка количество"].Length == 0 ||
                        p.Value["Колонка количество"].ToString() == "0" ||
                        p.Value["Строка количество"].ToString() == "0")
                    {
                        McContext.ShowNotification("\nНет строк или колонок\n НЕ СОЗДАЛ \n");
                    }
                    else
                    {
                        // The snapshot again precedes any replayed input so handleCheck1 compares
                        // against the drawing before this row.
                        List<Pelvira.McObjectId> ids = Test.GetIds();

                        strings.Clear();
                        //Вывод параметров построения
                        showParameters(
                            p.Value["Строка количество"],
                            p.Value["Колонка количество"],
                            p.Value["Колонка ширина"],
                            p.Value["Строка высота"],
                            p.Value["Верх.кол количество"],
                            p.Value["Ниж.кол количество"],
                            p.Value["Верх.кол высота"],
                            p.Value["Ниж.кол высота"],
                            p.Value["Наименование"]);

                        int score, column, scale, colWidth, headH, headC, footH, footC;

                        string name = p.Value["Наименование"];
                        // Counts go through Convert.ToInt32 directly, while sizes and
                        // header/footer counts go through setValue with defaults.
                        column = Convert.ToInt32(p.Value["Колонка количество"]);
                        score = Convert.ToInt32(p.Value["Строка количество"]);
                        scale = Common.setValue(rowHeightDefault, p.Value["Строка высота"]);
                        colWidth = Common.setValue(columnWidthDefault, p.Value["Колонка ширина"]);
                        headH = Common.setValue(headerHeightDefault, p.Value["Верх.кол высота"]);
                        headC = Common.setValue(headerCountDefault, p.Value["Верх.кол количество"]);
                        footH = Common.setValue(footerHeightDefault, p.Value["Ниж.кол высота"]);
                        footC = Common.setValue(footerCountDefault, p.Value["Ниж.кол количество"]);

                        //Добавление комманд

                        //Вводим наименование
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/RichEdit20W/0/st" + name);

                        //Выставляем количество колонок rColumn
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/4/st" + column.ToString());

                        //Выставляем количество строк rRow
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/5/st" + score.ToString());

                        //Выставляем высоту  строк rRow
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/8/st" + scale.ToString());

                        //Выставляем ширину  колонок rColumn
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/9/st" + colWidth.ToString());

                        //Выставляем высоту  шапки rHeader
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/10/st" + headH.ToString());

                        //Выставляем количество шапки rHeader
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/6/st" + headC.ToString());

                        //Выставляем высоту футера rFooter
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/11/st" + footH.ToString());

                        //Выставляем количество футера rFotter
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>/Edit/7/st" + footC.ToString());

                        //Нажатие кнопки ОК
                        strings.Add(wStr + "Создание таблицы/#32770/0/go>ОК/Button/0/bc0");

                        //Вывод параметров построения для контроля
                        showParameters(
                            score.ToString(),
                            column.ToString(),
                            colWidth.ToString(),
                            scale.ToString(),
                            headC.ToString(),
                            footC.ToString(),
                            headH.ToString(),
                            footH.ToString(),
                            name);


                        // Must stay last in the script: it follows the OK click so it is consumed
                        // after the dialog entries.
                        strings.Add(cStr + "0,0,0" + ENT);

                        //Вызов построения
                        Test.ExecuteCommand("table", "", strings);


                        //Проверка успешного завершения построения (сравнение списков построений)
                        //Передаем с каким построением произошла ошибка
                        testSet.handleCheck1(Common.OBJOUT, p, ids);
                    }
                }
                catch (Exception e)
                {
                    // Records the failure for this row only; later rows still run and testCheck
                    // still reports at the end.
                    testSet.falseTestRun(e);
                }
            }
            //Проверка завершения теста
            testSet.testCheck();
            return;
        }
    }
}
