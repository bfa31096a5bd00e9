/*
 * Runs table-driven tests of the break command in two ways, one test per row of parameters. Each
 * command method builds a fresh Common from the column names. Common loads the rows and clears the
 * "Объекты" result cell of each one. For every row the method checks that the three required
 * points are present, converts them to coordinate text and starts the command. The EX variant
 * feeds the command a list of typed answers, and the other variant passes a single argument string
 * of pt= and cmdid= pairs. A row that throws is recorded through falseTestRun and the loop goes on
 * to the next row. testCheck reports one pass or fail result after all rows.
 */
using System.Collections.Generic;
using MapiBaseTypes;

using TestTool;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Symbols.Tables;
using PelviraApp = Pelvira.AplicationServices.McContext;


/// <summary>
/// Класс реализате тесты для команд разрывов(обрывов).
/// </summary>

namespace SymbolsTests
{

    /// <summary>
    /// Holds the platform commands for the break tests; both test commands reuse the single testSet
    /// field.
    /// </summary>
    public class Breaks
    {
		/// <summary>
		/// Command names under which the test methods are registered; they are also passed to
		/// Common as the test name.
		/// </summary>
		const string T_BREAKS_CREATE_BREAK_EX = "T_BREAKS_CREATE_BREAK_EX";
		const string T_BREAKS_CREATE_BREAK = "T_BREAKS_CREATE_BREAK";
		const string T_BREAKS_CREATE = "T_BREAKS_CREATE";
 
        /// <summary>
        /// Prefix put before every typed answer in the input list; each answer ends with ENT.
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";



        /// <summary>
        /// Replaced with a new Common at the start of each test command, so its row counter and
        /// failure state never carry over between commands.
        /// </summary>
        Common testSet;
		
		/// <summary>
		/// Only shows a caption notification and creates no objects.
		/// </summary>
		[CommandMethod(T_BREAKS_CREATE, CommandFlags.Session | CommandFlags.Modal | CommandFlags.InModal)]
		public void test000()
		{
        	PelviraApp.ShowNotification("001 T_BREAKS_CREATE_BREAK - Разрывы, обрывы");
		}

		/// <summary>
		/// Проверка разрывов(обрывов)
		/// </summary>
        [CommandMethod(T_BREAKS_CREATE_BREAK_EX, CommandFlags.Session | CommandFlags.Modal | CommandFlags.InPaperSpace | CommandFlags.InModal)]
        public void TEST_BREAKS_CREATE_BREAK_EX()
		{
			///Инициализация
            string[] parameters = new string[] { "Стек", "Команда", "Точка вставки", "Тип", "Длина(точка)", "Свободно/Ортогонально", "Ширина(точка)", "Объекты", "Образец" };
            // Building Common loads the table rows for the listed columns and empties the
            // "Объекты" cell of every row before any command runs.
            testSet = new Common("Объекты", parameters, T_BREAKS_CREATE_BREAK_EX);
            // The DataList getter returns Common's own list, so clearing or filling this local
            // variable changes the list held by testSet.
            List<string> dataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                ///Отображения, конфигурирования на строке
                testSet.showRow();
				// Exceptions are caught per row, so one failing row records a failure and the loop
				// still runs the remaining rows.
				try
                {
                    #region Проверка наличия необходимых значений для выполнения
                    // All three points are required. If any of them is empty, the row only gets a
                    // notification and does not mark the test as failed.
                    if (param.Value["Точка вставки"].Length == 0 || param.Value["Длина(точка)"].Length == 0 || param.Value["Ширина(точка)"].Length == 0)
                    {
                        PelviraApp.ShowNotification("Не указана точка вставки");
                    }
					else
                    {
						#endregion
						#region Выполнение команды
                        Test.GetIds();
                        // Cleared for each row so that answers from the previous row are not sent
                        // again.
                        dataList.Clear();
                        // Zooms to the first ';'-separated part of "Стек", e.g. "A;B" gives "A".
                        // An empty cell gives "".
                        Test.zoom(param.Value["Стек"].Split(';')[0]);
                        // The default command is spbreak. A non-empty "Команда" value X becomes
                        // "spX".
                        string command = "spbreak";
                        if (param.Value["Команда"].Length > 0)
                        {
                            command = "sp" + param.Value["Команда"];
                        }
                        Point3d point;
                        point = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        // Commas become dots so that a decimal-comma culture still produces dotted
                        // numbers, e.g. (12,5; 3; 0) gives "c 12.5,3,0{ENTER}".
                        dataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        string command2 = "Л";
                        // Maps "Тип" values "0".."4" to single-letter answers. Any other value
                        // keeps the default "Л".
                        switch (param.Value["Тип"])
                        {
                            case "0":
                                command2 = "Л";
                                break;
                            case "1":
                                command2 = "Р";
                                break;
                            case "2":
                                command2 = "К";
                                break;
                            case "3":
                                command2 = "В";
                                break;
                            case "4":
                                command2 = "Ц";
                                break;
                        }
                        // Answers are added in list order: insertion point, type letter, length
                        // point, mode letter, width point.
                        dataList.Add(cStr + command2 + ENT);
                        point = Test.getPositionFromPoint(param.Value["Длина(точка)"]);
                        dataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        // "0" gives "F" and "1" gives "O". Any other value keeps "F".
                        string command3 = "F";
                        switch (param.Value["Свободно/Ортогонально"])
                        {
                            case "0":
                                command3 = "F";
                                break;
                            case "1":
                                command3 = "O";
                                break;
                        }
                        dataList.Add(cStr + command3 + ENT);
                        point = Test.getPositionFromPoint(param.Value["Ширина(точка)"]);
                        dataList.Add(cStr + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.') + ENT);
                        // Sends the command with the collected answer list. The results are
                        // checked only through exceptions and testCheck.
                        Test.ExecuteCommand(command, "", dataList);
                        
                    }
                #endregion
	                #region Обработка исключения фатальных ошибок
                }
                catch (System.Exception ex)
                {
                    // Marks the whole test as failed and keeps only this exception's text as the
                    // final message.
                    testSet.falseTestRun(ex);
                }
			#endregion
            }
                #region Проверка результата в целом 
            // Runs once after all rows and reports failure if any row failed.
            testSet.testCheck();
			#endregion
	    }
	
		/// <summary>
		/// Проверка разрывов(обрывов)
		/// </summary>
        [CommandMethod(T_BREAKS_CREATE_BREAK, CommandFlags.Session | CommandFlags.Modal | CommandFlags.InPaperSpace | CommandFlags.InModal)]
        public void TEST_BREAKS_CREATE_BREAK()
		{
			///Инициализация
            string[] parameters = new string[] { "Команда", "Точка вставки", "Тип", "Длина(точка)", "Свободно/Ортогонально", "Ширина(точка)", "Объекты", "Образец" };
            // This test registers its Common under its own command name.
            testSet = new Common("Объекты", parameters, T_BREAKS_CREATE_BREAK);
            // As in the EX variant, this list is the one held by testSet. This variant clears it
            // but does not fill it.
            List<string> dataList = testSet.DataList;
            foreach (Param param in testSet.List)
            {
                ///Отображения, конфигурирования на строке
                testSet.showRow();
				try
                {
                    #region Проверка наличия необходимых значений для выполнения
                    // Rows that are missing a point are skipped with a notification and do not
                    // cause a failure.
                    if (param.Value["Точка вставки"].Length == 0 || param.Value["Длина(точка)"].Length == 0 || param.Value["Ширина(точка)"].Length == 0)
                    {
                        PelviraApp.ShowNotification("Не указана точка вставки");
                    }
					else
                    {
						#endregion
						#region Выполнение команды
                        Test.GetIds();
                        dataList.Clear();
                        string command = "spbreak";
                        if (param.Value["Команда"].Length > 0)
                        {
                            command = "sp" + param.Value["Команда"];
                        }
						// Collects space-separated tokens, each with a leading space, in prompt
						// order.
						string argString = "";
                        Point3d point;
                        string pointStr;
                        point = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        // For example, a point (10; 20; 0) gives "pt=10,20,0". Commas in the
                        // numbers are changed to dots, so commas separate only the coordinates.
                        pointStr = "pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        argString += " " + pointStr;
                        string command2 = "";
                        // Type "0".."4" maps to cmdid 1..5. Any other value leaves command2 empty,
                        // so no cmdid token is added.
                        switch (param.Value["Тип"])
                        {
                            case "0":
                                command2 = "1";
                                break;
                            case "1":
                                command2 = "2";
                                break;
                            case "2":
                                command2 = "3";
                                break;
                            case "3":
                                command2 = "4";
                                break;
                            case "4":
                                command2 = "5";
                                break;
                        }
                        if (command2.Length > 0)
                        {
                            argString += " cmdid=" + command2;
                        }
                        point = Test.getPositionFromPoint(param.Value["Длина(точка)"]);
                        pointStr = "pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        argString += " " + pointStr;
                        // "0" gives cmdid=1 and "1" gives cmdid=2. Any other value keeps "F", so
                        // the token becomes " cmdid=F".
                        string command3 = "F";
                        switch (param.Value["Свободно/Ортогонально"])
                        {
                            case "0":
                                command3 = "1";
                                break;
                            case "1":
                                command3 = "2";
                                break;
                        }
                        // Example result: " pt=10,20,0 cmdid=3 pt=30,20,0 cmdid=2 pt=30,25,0" for
                        // type "2" and mode "1".
                        argString += " cmdid=" + command3;
                        point = Test.getPositionFromPoint(param.Value["Ширина(точка)"]);
                        pointStr = "pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        argString += " " + pointStr;
                        // Shows the exact command and argument string that are about to run, e.g.
                        // "spbreak-- pt=...".
                        PelviraApp.ShowNotification(command + "--" + argString);
                        // Runs the command with the argument string and not with the typed answer
                        // list.
                        PelviraApp.TestExecuteCommand(command, argString);

                    }
                #endregion
	                #region Обработка исключения фатальных ошибок
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
			#endregion
            }
                #region Проверка результата в целом 
            // Reports the overall pass or fail result once, after every row has run.
            testSet.testCheck();
			#endregion
	    }
     
     }
}
