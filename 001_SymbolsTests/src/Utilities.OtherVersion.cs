/*
 * Registers anchor-construction test commands that run "spanchor" once for each row of a test data
 * set. Both data-driven commands skip rows with an empty "Стек" or "Построение", snapshot the
 * object ids, and zoom to the first ';'-separated part of "Стек". They then run the command and
 * call handleCheck with the output column, the row, the snapshot and 1. The first passes spanchor
 * a single argument string. The second replays a script that fills only the non-empty А1, А2, Б1
 * and Б2 fields, clicks OK, enters the construction point twice and ends with Enter.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using TestTool;
using System.Drawing;

namespace SymbolsTests
{
    /// <summary>
    /// The only state is testSet, which each data-driven command reassigns before reading rows.
    /// </summary>
    public class Utilities
    {
        #region Имена тестов
        /// <summary>
        /// Each name serves both as a registered command name and as the test name handed to
        /// Common.
        /// </summary>
        private const string T_UTILITS_CREATE_ANCHOR = "T_UTILITS_CREATE_ANCHOR";
        private const string T_UTILITS_CREATE_ANCHOR_EX = "T_UTILITS_CREATE_ANCHOR_EX";
        private Common testSet;
        #endregion

        #region string константы для команд
        /// <summary>
        /// sStr starts the point entries of the scripted command, next to wStr for dialog controls
        /// and cStr for the closing command-line entry.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";
        #endregion

        /// <summary>
        /// тестовая команда
        /// </summary>
        [CommandMethod("T_UTILITS_CREATE", CommandFlags.Session | CommandFlags.Redraw | CommandFlags.InProcess | CommandFlags.Interruptible)]
        public void test000()
        {
            // Prints a fixed line only; no data is read and spanchor is not run.
            McContext.ShowNotification("001 T_UTILITS_CREATE_ANCHOR - Нет. ");
        }
        /// <summary>
        ///Команда, предназначенная проверки построений Конечные маркеры линий		
        /// </summary>
        [CommandMethod(T_UTILITS_CREATE_ANCHOR, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.InProcess | CommandFlags.Interruptible | CommandFlags.UsePickSet)]
        public void TEST_UTILITS_CREATE_ANCHOR()
        {
            // Column headers of the data rows. The code below reads "Стек", "Построение" and the
            // four А/Б cells.
            string[] dictArr = {
                        "Стек", 
                        "Построение",
                        "Маркер1",
                        "Маркер2",
                        "Стрелка1", 
                        "Стрелка2",
                        "А1",
                        "А2",
                        "Б1",
                        "Б2",
                        "Объекты",
                        "Образец"
                        };

            //запускаем тест на основе файла
            testSet = new Common("Объекты", dictArr, T_UTILITS_CREATE_ANCHOR);

            //далее весь код команды исполняется для каждой строки со значениями
            foreach (Param row in testSet.List)
            {
                //выводим сообщение о текущей строке текущего теста
                testSet.showRow();

                // Any exception from zoom, the command or the check is confined to this row.
                try
                {

                    // A row missing either cell is reported and skipped via continue, before the
                    // ids snapshot or the zoom.
                    if (row.Value["Стек"].Length == 0 || row.Value["Построение"].Length == 0)
                    {
                        McContext.ShowNotification("Не указано построение");
                        continue;
                    }
                    //получаем текущие значения базы данных тестов
                    List<McObjectId> ids = Test.GetIds();

                    //увеличиваем масштаб до нужного стека
                    Test.zoom(row.Value["Стек"].Split(';')[0]);
                    // For a "Построение" value of "P1", the argument becomes "
                    // WM=DLG,WM_COMMAND,IDOK OBJ=P1", with a leading space. The same text is
                    // echoed as a notification before the command runs.
                    string sb = "";
                    sb += " WM=DLG,WM_COMMAND,IDOK";
                    sb += " OBJ=" + row.Value["Построение"];
                    McContext.ShowNotification("spanchor " +  sb);
                    McContext.TestExecuteCommand("spanchor", sb);

                    // Receives the output column, the row and the pre-command snapshot; the
                    // trailing 1 is passed unchanged in both commands.
                    testSet.handleCheck("Объекты", row, ids, 1);
                }
                catch (Exception exc)
                {
                    // Records the failure and lets the loop continue with the next row.
                    testSet.falseTestRun(exc);
                }
            }

            // отчитываемся
            testSet.testCheck();
        }
        /// <summary>
        ///Команда, предназначенная проверки построений Конечные маркеры линий		
        /// </summary>
        [CommandMethod(T_UTILITS_CREATE_ANCHOR_EX, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.InProcess | CommandFlags.Interruptible | CommandFlags.UsePickSet)]
        public void TEST_UTILITS_CREATE_ANCHOR_EX()
        {
            //добавляем в массив значений заголовки колонок (они потом попадут в файл) из которого будут браться значения для теста
            string[] dictArr = {
                        "Стек", 
                        "Построение",
                        "Маркер1",
                        "Маркер2",
                        "Стрелка1", 
                        "Стрелка2",
                        "А1",
                        "А2",
                        "Б1",
                        "Б2",
                        "Объекты",
                        "Образец"
                        };

            //запускаем тест на основе файла
            testSet = new Common("Объекты", dictArr, T_UTILITS_CREATE_ANCHOR_EX);

            //далее весь код команды исполняется для каждой строки со значениями
            foreach (Param row in testSet.List)
            {
                //выводим сообщение о текущей строке текущего теста
                testSet.showRow();

                try
                {

                    if (row.Value["Стек"].Length == 0 || row.Value["Построение"].Length == 0)
                    {
                        McContext.ShowNotification("Не указано построение");
                        continue;
                    }
                    // Fetched inside the loop and cleared just after the snapshot, so each
                    // accepted row starts with an empty script.
                    List<string> dataList = testSet.DataList;
                    //получаем текущие значения базы данных тестов
                    List<McObjectId> ids = Test.GetIds();

                    //очищаем тестовый список строк для ввода значений в окна
                    dataList.Clear();

                    //увеличиваем масштаб до нужного стека
                    Test.zoom(row.Value["Стек"].Split(';')[0]);

                    // An empty cell adds no entry, so the script leaves that control untouched.
                    // The control indices do not follow key order: А1 goes to Edit 0, А2 to Edit
                    // 2, Б1 to Edit 1 and Б2 to Edit 3.
                    if (row.Value["А1"].Length != 0)
                    {
                        string a1 = row.Value["А1"].ToString();
                        dataList.Add(
                            @"w Конечные маркеры линий/#32770/0/go>/Edit/0/st" + a1
                        );
                    }
                    if (row.Value["А2"].Length != 0)
                    {
                        string a2 = row.Value["А2"].ToString();
                        dataList.Add(
                             @"w Конечные маркеры линий/#32770/0/go>/Edit/2/st" + a2
                        );
                    }
                    if (row.Value["Б1"].Length != 0)
                    {
                        string b1 = row.Value["Б1"].ToString();
                        dataList.Add(
                             @"w Конечные маркеры линий/#32770/0/go>/Edit/1/st" + b1
                        );
                    }
                    if (row.Value["Б2"].Length != 0)
                    {
                        string b2 = row.Value["Б2"].ToString();
                        dataList.Add(
                             @"w Конечные маркеры линий/#32770/0/go>/Edit/3/st" + b2
                        );
                    }
                    // кнопка
                    dataList.Add(@"w Конечные маркеры линий/#32770/0/go>ОК/Button/0/bc0"); //        Кнопка ОК=1   

                    // Converts the "Построение" cell to a System.Drawing.Point, so the coordinates
                    // typed below are integers.
                    Point spPt = Test.getWorldPositionFromPoint(row.Value["Построение"]);
                    // The same point is entered twice, the second time followed by the LEFT key
                    // token. Both entries come after the OK click, so they are replayed once the
                    // dialog is done.
                    dataList.Add(sStr + spPt.X.ToString() + "," + spPt.Y.ToString()); //pick point
                    dataList.Add(sStr + spPt.X.ToString() + "," + spPt.Y.ToString() + LEFT);
                    // The closing command-line entry is just ENT.
                    dataList.Add(cStr + ENT);

                    // Runs spanchor with an empty argument string and the script built above.
                    Test.ExecuteCommand("spanchor", "", dataList);
                    testSet.handleCheck("Объекты", row, ids, 1);
                }
                catch (Exception exc)
                {
                    // Records this row's exception; testCheck after the loop still runs.
                    testSet.falseTestRun(exc);
                }
            }

            // отчитываемся
            testSet.testCheck();
        }
    }
}
