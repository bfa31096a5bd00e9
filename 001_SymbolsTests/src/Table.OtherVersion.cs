using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using System.Text;
using Pelvira.Symbols.Tables;
using TestTool;
using Encoding = System.Text.Encoding;
using Pelvira.DatabaseServices.StandardObjects;

namespace SymbolsTests
{
    /// <summary>
    /// Test commands for table creation. Each command reads rows of values through Common, scripts
    /// the table creation dialog for each row, runs the "table" command and checks the result. A
    /// failing row is reported and the loop moves on to the next row.
    /// </summary>
    internal class Table
    {
        #region Имена тестов
        /// <summary>
        /// Each test name is both the registered command name and the name given to Common together
        /// with the column headers.
        /// </summary>
        private const string TEST_TABLE_CREATE = "TEST_TABLE_CREATE";
        private const string T_TABLE_CREATE_TABLEBYPARAMS = "T_TABLE_CREATE_TABLEBYPARAMS";
        private const string T_TABLE_CREATE_TABLEBYIMPORT = "T_TABLE_CREATE_TABLEBYIMPORT";
        private const string T_TABLE_CREATE_TABLEBYPARAMS_MCAD = "T_TABLE_CREATE_TABLEBYPARAMS_MCAD";
        private const string T_TABLE_CREATE_TABLEBYIMPORT_MCAD = "T_TABLE_CREATE_TABLEBYIMPORT_MCAD";
        private const string T_TABLE_CREATE_TABLEBYPARAMS_EX = "T_TABLE_CREATE_TABLEBYPARAMS_EX";
        private Common testSet;
        #endregion
        #region string константы для команд
        /// <summary>
        /// Key tokens and step prefixes used in the scripted input. Lines starting with "w "
        /// address controls of the dialog, and the line starting with "c " carries the insertion
        /// point typed after the dialog closes.
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";
        private const string cStr = "c ";
        private const string wStr = "w ";
        #endregion
        #region int константы значений по умолчанию
        /// <summary>
        /// Fallbacks given to Common.setValue for optional cells: column width 25, header and
        /// footer height 12, row height 8, header and footer count 0. Row and column counts have no
        /// fallback because the row is skipped without them.
        /// </summary>
        private const int columnWidthDefault = 25;
        private const int headerHeightDefault = 12;
        private const int footerHeightDefault = 12;
        private const int rowHeightDefault = 8;
        private const int headerCountDefault = 0;
        private const int footerCountDefault = 0;
        #endregion
        #region метод showParameters
        /// <summary>
        /// метод, показывающий значения ParamDictionary для отладки 
        /// тестов
        /// </summary>
        private static void showParameters(string rowCount, string columnCount, string columnWidth, string rowHeight, string headerCount, string footerCount, string headerHeight, string footerHeight, string tableName)
        {
                     
            // Called twice per row: first with the raw cell text, then with the values actually
            // typed, so defaults substituted for empty cells can be compared. Note that the row
            // count comes before the column count in the argument list.
            McContext.ShowNotification("\n-------------------\n1) Name: " + tableName + "\n");
            McContext.ShowNotification("2) Columns Width: " + columnWidth + ", Rows Height: " + rowHeight + "\n");
            McContext.ShowNotification("3) Columns Count: " + columnCount + ", Rows Count: " + rowCount + "\n");
            McContext.ShowNotification("4) Header Height: " + headerHeight + ", Header Count: " + headerCount + "\n");
            McContext.ShowNotification("5) Footer Height: " + footerHeight + ", Footer Count: " + footerCount + "\n");
        }
        #endregion
        /// <summary>
        /// метод обработки путей, в которых встречается % это означают переменные окружения, её надо перепределять
        /// для каждой машины
        /// </summary>
        /// <param name="filePath">собственно путь до файла который нужно обработать</param>
        /// <returns></returns>
        private static string getPath(string filePath)
        {

            // Works for a path that starts with a variable. For "%X%\a.txt", IndexOf gives 0 and
            // LastIndexOf gives 2. Substring(0, 2) is "%X", which trims to "X", and that name is
            // looked up in the environment.
            string strPathFirst = System.Environment.GetEnvironmentVariable(filePath.Substring(filePath.IndexOf('%'), filePath.LastIndexOf('%')).Trim('%'));
            // The tail after the last '%' is appended as is. For "%X%\a.txt" this is "%\a.txt",
            // which trims to "\a.txt", so the result is the value of X followed by "\a.txt".
            string strPathLast = filePath.Substring(filePath.LastIndexOf('%')).Trim('%');

            return strPathFirst + strPathLast;
        }
        /// <summary>
        /// тестовая команда
        /// </summary>
        [CommandMethod(TEST_TABLE_CREATE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.InProcess | CommandFlags.Interruptible)]
        public static void test_TEST_TABLE_CREATE()
        {
            // Only prints a notice; it creates no objects and reads no data.
            McContext.ShowNotification("001 T_TABLE_CREATE_TABLEBYPARAMS - Нет. ");
        }
        /// <summary>
        /// команда, предназначенная создать таблицу используя параметры
        /// </summary>
        [CommandMethod(T_TABLE_CREATE_TABLEBYPARAMS, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.InProcess | CommandFlags.Interruptible | CommandFlags.UsePickSet)]
        public void TEST_TABLE_CREATE_TABLEBYPARAMS()
        {
            //добавляем в массив значений заголовки колонок (они потом попадут в файл) из которого будут браться значения для теста
            string[] dictArr = {
                        "Наименование",
                        "Колонка количество",
                        "Колонка ширина",
                        "Строка количество",
                        "Строка высота",
                        "Верх.кол количество",
                        "Верх.кол высота",
                        "Ниж.кол количество",
                        "Ниж.кол высота",
                        "Объекты"
                        };

            //запускаем тест на основе файла
            testSet = new Common("Объекты", dictArr, T_TABLE_CREATE_TABLEBYPARAMS);
            //сслыка на его список строк
            List<string> dataList = testSet.DataList;

            //далее весь код команды исполняется для каждой строки со значениями
            foreach (Param row in testSet.List)
            {
                //выводим сообщение о текущей строке текущего теста
                testSet.showRow();

                // Everything for one row sits inside the try, so an exception marks only this row
                // as failed and the loop continues.
                try
                {
                    // Empty counts would make Convert.ToInt32 throw, and a count of zero gives no
                    // table, so such rows are skipped with a notice. Only the exact text "0" is
                    // caught here. Other non-numeric text reaches Convert.ToInt32 and ends in the
                    // catch below.
                    if (row.Value["Колонка количество"].Length == 0 || row.Value["Строка количество"].Length == 0
                        || row.Value["Колонка количество"].ToString() == "0" || row.Value["Строка количество"].ToString() == "0")
                    {
                        // The continue skips the snapshot and the check, so a skipped row is
                        // neither counted as created nor compared.
                        McContext.ShowNotification("\nНет строк или колонок\n НЕ СОЗДАЛ \n");
                        continue;
                    }
                    //получаем текущие значения базы данных тестов
                    List<McObjectId> ids = Test.GetIds();
                    //очищаем тестовый список строк для ввода значений в окна
                    dataList.Clear();

                    // отладка значений 
                    showParameters(
                        row.Value["Строка количество"],
                        row.Value["Колонка количество"],
                        row.Value["Колонка ширина"],
                        row.Value["Строка высота"],
                        row.Value["Верх.кол количество"],
                        row.Value["Ниж.кол количество"],
                        row.Value["Верх.кол высота"],
                        row.Value["Ниж.кол высота"],
                        row.Value["Наименование"]
                    );
                    // объявление локальных переменных
                    int column_count;
                    // The snapshot of existing objects is taken before any input is built, so the
                    // check after the command receives the state before drawing.
                    int row_count;
                    int row_height;
                    int column_width;
                    int header_height;
                    int header_count;
                    int footer_height;
                    int footer_count;
                    string name;

                    //присваивание значений
                    //параметры строки названия, где заранее известно, что оно всегда будет
                    name = row.Value["Наименование"];

                    //параметры ширин | высот с возможностью нулл, там где ноль-значит не было данных
                    column_count = Convert.ToInt32(row.Value["Колонка количество"]);
                    // DataList is one shared list reused for every row, so it is cleared before
                    // new input is added. Without the clear, the previous row's dialog steps would
                    // be replayed.
                    row_count = Convert.ToInt32(row.Value["Строка количество"]);
                    // Optional cells go through Common.setValue with the class defaults, so an
                    // empty cell still types a number. The comments below record a conversion
                    // error that appeared when an empty value was typed.
                    row_height = Common.setValue(rowHeightDefault, row.Value["Строка высота"]);
                    column_width = Common.setValue(columnWidthDefault, row.Value["Колонка ширина"]);
                    header_height = Common.setValue(headerHeightDefault, row.Value["Верх.кол высота"]);
                    header_count = Common.setValue(headerCountDefault, row.Value["Верх.кол количество"]);
                    footer_height = Common.setValue(footerHeightDefault, row.Value["Ниж.кол высота"]);
                    footer_count = Common.setValue(footerCountDefault, row.Value["Ниж.кол количество"]);

                    // производим тест используя значения из файла с тестами
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/RichEdit20W/0/st" + name			// имя таблицы                (Наименование)  	
                    );
                    // The number after "Edit/" selects the field in the dialog, not the order of
                    // entry. Column count is 4, row count 5, header count 6, footer count 7, row
                    // height 8, column width 9, header height 10 and footer height 11.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/4/st" + column_count.ToString()			// кол-во  (Колонка | Количество)                
                    );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/5/st" + row_count.ToString()				// кол-во  (Строка | Количество)  
                     );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/8/st" + row_height.ToString()				// высота  
                    ); //столбец сверху и снизу с таблицы (параметры)
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/9/st" + column_width.ToString()				// ширина 
                    );
                    // строка выдавала ошибку в логе при подстановке пустого значения --  ERROR: RTERROR: ошибка преобразования строки.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/10/st" + header_height.ToString()			// высота  
                    );
                    // Header count is typed after header height, and footer count after footer
                    // height. Each step addresses its field by index, so the order of these
                    // entries only matters relative to the OK button step.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/6/st" + header_count.ToString()			// кол-во 
                    );
                    // строка выдавала ошибку в логе при подстановке пустого значения --  ERROR: RTERROR: ошибка преобразования строки.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/11/st" + footer_height.ToString()		// высота  
                    );
                    // All field entries must come before the OK button step, because once the
                    // dialog is confirmed the later "w" steps have no window to address.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/7/st" + footer_count.ToString()			// кол-во  
                    );

                    // кнопка
                    dataList.Add("w Создание таблицы/#32770/0/go>ОК/Button/0/bc0");

                    // отладка значений 
                    showParameters(
                        row_count.ToString(),
                        column_count.ToString(),
                        column_width.ToString(),
                        row_height.ToString(),
                        header_count.ToString(),
                        footer_count.ToString(),
                        header_height.ToString(),
                        footer_height.ToString(),
                        name
                    );

                    //выполняем команду таблицы
                    dataList.Add(
                        cStr + "0,0,0" + ENT);

                    // The "c 0,0,0" step is added after the OK button, so the table is placed at
                    // the origin once the dialog has closed.
                    Test.ExecuteCommand("table", "", dataList);

                    // The ids snapshot from before the command is passed here together with the
                    // row, whose "Объекты" column holds the expected objects.
                    testSet.handleCheck1("Объекты", row, ids);
                }
                catch (Exception exc)
                {
                    // Passes the exception to the test set as a failed row instead of rethrowing,
                    // so the remaining rows still run and testCheck still reports.
                    testSet.falseTestRun(exc);
                }
            }

            // отчитываемся
            testSet.testCheck();
        }
        /// <summary>
        /// Команда, предназначенная для создания таблицы
        /// </summary>
        [CommandMethod(T_TABLE_CREATE_TABLEBYPARAMS_EX, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.InProcess | CommandFlags.Interruptible | CommandFlags.UsePickSet)]
        public void test_T_TABLE_CREATE_TABLEBYPARAMS_EX()
        {
            //добавляем в массив значений заголовки колонок (они потом попадут в файл) из которого будут браться значения для теста
            string[] dictArr = {
                        "Наименование",
                        "Колонка количество",
                        "Колонка ширина",
                        "Строка количество",
                        "Строка высота",
                        "Верх.кол количество",
                        "Верх.кол высота",
                        "Ниж.кол количество",
                        "Ниж.кол высота",
                        "Объекты"
                        };

            //запускаем тест на основе файла
            testSet = new Common("Объекты", dictArr, T_TABLE_CREATE_TABLEBYPARAMS_EX);
            //сслыка на его список строк
            List<string> dataList = testSet.DataList;

            //далее весь код команды исполняется для каждой строки со значениями
            foreach (Param row in testSet.List)
            {
                //выводим сообщение о текущей строке текущего теста
                testSet.showRow();

                // Same input checks, defaults and dialog script as T_TABLE_CREATE_TABLEBYPARAMS.
                // Only the test name given to Common differs.
                try
                {
                    // Rows without a row or column count, or with either equal to "0", are skipped
                    // before any input is built.
                    if (row.Value["Колонка количество"].Length == 0 || row.Value["Строка количество"].Length == 0
                        || row.Value["Колонка количество"].ToString() == "0" || row.Value["Строка количество"].ToString() == "0")
                    {
                        McContext.ShowNotification("\nНет строк или колонок\n НЕ СОЗДАЛ \n");
                        continue;
                    }
                    //получаем текущие значения базы данных тестов
                    List<McObjectId> ids = Test.GetIds();
                    //очищаем тестовый список строк для ввода значений в окна
                    dataList.Clear();

                    // отладка значений 
                    showParameters(
                        row.Value["Строка количество"],
                        row.Value["Колонка количество"],
                        row.Value["Колонка ширина"],
                        row.Value["Строка высота"],
                        row.Value["Верх.кол количество"],
                        row.Value["Ниж.кол количество"],
                        row.Value["Верх.кол высота"],
                        row.Value["Ниж.кол высота"],
                        row.Value["Наименование"]
                    );
                    // объявление локальных переменных
                    int column_count;
                    int row_count;
                    int row_height;
                    int column_width;
                    int header_height;
                    int header_count;
                    int footer_height;
                    int footer_count;
                    string name;

                    //присваивание значений
                    //параметры строки названия, где заранее известно, что оно всегда будет
                    name = row.Value["Наименование"];

                    //параметры ширин | высот с возможностью нулл, там где ноль-значит не было данных
                    column_count = Convert.ToInt32(row.Value["Колонка количество"]);
                    row_count = Convert.ToInt32(row.Value["Строка количество"]);
                    row_height = Common.setValue(rowHeightDefault, row.Value["Строка высота"]);
                    column_width = Common.setValue(columnWidthDefault, row.Value["Колонка ширина"]);
                    header_height = Common.setValue(headerHeightDefault, row.Value["Верх.кол высота"]);
                    header_count = Common.setValue(headerCountDefault, row.Value["Верх.кол количество"]);
                    footer_height = Common.setValue(footerHeightDefault, row.Value["Ниж.кол высота"]);
                    footer_count = Common.setValue(footerCountDefault, row.Value["Ниж.кол количество"]);

                    // производим тест используя значения из файла с тестами
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/RichEdit20W/0/st" + name			// имя таблицы                (Наименование)  	
                    );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/4/st" + column_count.ToString()			// кол-во  (Колонка | Количество)                
                    );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/5/st" + row_count.ToString()				// кол-во  (Строка | Количество)  
                     );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/8/st" + row_height.ToString()				// высота  
                    ); //столбец сверху и снизу с таблицы (параметры)
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/9/st" + column_width.ToString()				// ширина 
                    );
                    // строка выдавала ошибку в логе при подстановке пустого значения --  ERROR: RTERROR: ошибка преобразования строки.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/10/st" + header_height.ToString()			// высота  
                    );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/6/st" + header_count.ToString()			// кол-во 
                    );
                    // строка выдавала ошибку в логе при подстановке пустого значения --  ERROR: RTERROR: ошибка преобразования строки.
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/11/st" + footer_height.ToString()		// высота  
                    );
                    dataList.Add(
                        "w Создание таблицы/#32770/0/go>/Edit/7/st" + footer_count.ToString()			// кол-во  
                    );

                    // кнопка
                    dataList.Add("w Создание таблицы/#32770/0/go>ОК/Button/0/bc0");

                    // отладка значений 
                    showParameters(
                        row_count.ToString(),
                        column_count.ToString(),
                        column_width.ToString(),
                        row_height.ToString(),
                        header_count.ToString(),
                        footer_count.ToString(),
                        header_height.ToString(),
                        footer_height.ToString(),
                        name
                    );

                    //выполняем команду таблицы
                    dataList.Add(
                        cStr + "0,0,0" + ENT);

                    // Runs the "table" command with the same scripted steps: fields first, then
                    // OK, then the insertion point at the origin.
                    Test.ExecuteCommand("table", "", dataList);

                    testSet.handleCheck1("Объекты", row, ids);
                }
                catch (Exception exc)
                {
                    testSet.falseTestRun(exc);
                }
            }

            // отчитываемся
            testSet.testCheck();
        }

    }
}
