/*
 * Registers commands that feed rows from a Common test set to the hatch tools spbhatch, spdband,
 * sphisol, spwisol and spgborder. The window-driven group packs each row into a token string of
 * NUM=, PT=, OPT= and OBJ= entries ending with a dialog OK token. The cursor-driven group types
 * each value and clicks dialog controls through a list given to Test.ExecuteCommand. Every test
 * creates its Common, calls showRow per row, reports exceptions through falseTestRun and calls
 * testCheck once after all rows. Column values are read by position in columnsStr, so the index
 * comments must track the array.
 */
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.ObjectModel;
using TestTool;
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace SymbolsTests
{
    #region Штриховая полоса

    public class Hatch
    {
        /// <summary>
        /// Command names registered through CommandMethod; the string value is the name of the
        /// command, so changing it renames the command.
        /// </summary>
        private const string T_HATCH_CREATE = "T_HATCH_CREATE";
        private const string T_HATCH_CREATE_BHATCH = "T_HATCH_CREATE_BHATCH";
        private const string T_HATCH_CREATE_DBAND = "T_HATCH_CREATE_DBAND";
        private const string T_HATCH_CREATE_HISOL = "T_HATCH_CREATE_HISOL";
        private const string T_HATCH_CREATE_WISOL = "T_HATCH_CREATE_WISOL";
        private const string T_HATCH_CREATE_GBORDER = "T_HATCH_CREATE_GBORDER";
        private const string T_HATCH_CREATE_BHATCH_EX = "T_HATCH_CREATE_BHATCH_EX";
        private const string T_HATCH_CREATE_DBAND_EX = "T_HATCH_CREATE_DBAND_EX";
        private const string T_HATCH_CREATE_HISOL_EX = "T_HATCH_CREATE_HISOL_EX";
        private const string T_HATCH_CREATE_WISOL_EX = "T_HATCH_CREATE_WISOL_EX";
        private const string T_HATCH_CREATE_GBORDER_EX = "T_HATCH_CREATE_GBORDER_EX";
        /// <summary>
        /// cStr prefixes typed input and wStr a dialog control path in the lists passed to
        /// Test.ExecuteCommand; typed entries end with ENT.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Each test method replaces this field at its start; showRow, falseTestRun and testCheck
        /// then act on the Common built by that method.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Меню команд для отладки
        /// </summary>
        [CommandMethod(T_HATCH_CREATE, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session)]
		public void test000() {

            // Each line is built from the command constants, so the listing follows any rename of
            // them.
            McContext.ShowNotification("001 " + T_HATCH_CREATE_BHATCH + " - Граничная штриховка");
            McContext.ShowNotification("002 " + T_HATCH_CREATE_DBAND + " - Штриховая полоса");
            McContext.ShowNotification("003 " + T_HATCH_CREATE_HISOL + " - Теплоизоляция");
            McContext.ShowNotification("004 " + T_HATCH_CREATE_WISOL + " - Гидроизоляция");
            McContext.ShowNotification("005 " + T_HATCH_CREATE_GBORDER + " - Граница грунта");
        }

		#region Тесты команд инициированных окном

		/// <summary>
		/// Штриховка
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_BHATCH, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void TEST_HATCH_CREATE_BHATCH()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Траектория",		// 0
 								   "Полилиния",			// 1
								   "Тип",				// 2
								   "Сторона",			// 3
								   "Объекты",			// 4
								   "Образец"			// 5
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_BHATCH);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			// Each Param is one data row; its Value is read by the names held in columnsStr.
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					// GetIds and the clear run before the check, so they happen for rejected rows
					// too.
					Test.GetIds();
					cmd.Clear();

					// columnsStr[0] is Траектория and [1] is Полилиния here. Either one makes the
					// row usable, and the trajectory wins when both are filled because the
					// polyline branch is an else-if.
					if (cd.Value[columnsStr[0]].Length != 0 || cd.Value[columnsStr[1]].Length != 0)
					{
						// Траектория
						string str = "";
						// Split on ';' keeps empty pieces, so a trailing ';' adds an empty piece
						// that becomes a bare " OPT=" token.
						string[] T = cd.Value[columnsStr[0]].Split(';');
						// Полилиния
						string pl=cd.Value[columnsStr[1]];
						// Тип
						string t = cd.Value[columnsStr[2]];
						// Сторона
						string s = cd.Value[columnsStr[3]];
						if (cd.Value[columnsStr[0]].Length != 0)
						{
							for (int i = 0; i < T.Length; i++)
							{
								// Pieces shorter than two characters skip the prefix test, which
								// would otherwise read past their end, and are sent as " OPT="
								// without their text.
								if (T[i].Length > 1)
								{
									// A "0x" piece is resolved by Test.getStringPositionFromPoint
									// into a PT= token; other pieces pass as OPT= tokens, so
									// "10,20;AB" gives " OPT=10,20 OPT=AB".
									if (T[i][0] == '0' && T[i][1] == 'x')
									{
										str += " PT=" + Test.getStringPositionFromPoint(T[i]);
									}
									else
									{
										str += " OPT=" + T[i];
									}
								}
								else
								{
									str += " OPT=";
								}
							}
						}
						else if (pl.Length != 0)
						{
							// The raw Полилиния value follows OBJ=, without resolving it to a
							// point.
							str += " OPT=Полилиния OBJ=" + pl;
						}
						// cmd holds the dialog clicks sent with the parameter string below.
						if (s == "1")
						{
							cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
						}

						// OK click
						str += " WM=DLG,WM_COMMAND,IDOK";
 
                        // Echoes the exact string so the log shows what the row sent, even if the
                        // command throws.
                        McContext.ShowNotification("spbhatch " + str);
						// The side click in cmd and the token string are sent together.
						Test.ExecuteCommand("spbhatch", str, cmd);
					}
					else
					{
						// Rows with no path only notify; the tool does not run.
						McContext.ShowNotification("Не указаны траектория, тип, полилиния");
					}
				}
				catch (System.Exception e)
				{
                    // The exception is recorded for this row only, and the loop continues with the
                    // next row.
                    testSet.falseTestRun(e);
				}
			}
			// Called once, after every row has run or been skipped.
			testSet.testCheck();
		}

		/// <summary>
		/// Штриховая полоса
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_DBAND, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void TEST_HATCH_CREATE_DBAND()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Траектория",		// 0
 								   "Полилиния",			// 1
								   "Сторона",			// 2
								   "Высота",			// 3
								   "Шаг штриха",		// 4
								   "Объекты",			// 5
								   "Образец"			// 6
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_DBAND_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					Test.GetIds();
					cmd.Clear();
					if (cd.Value[columnsStr[0]].Length != 0 || cd.Value[columnsStr[1]].Length != 0)
                    {
                        // columnsStr[4] is Шаг штриха and [3] is Высота in this array; both must
                        // be non-empty.
                        if (cd.Value[columnsStr[4]].Length != 0 && cd.Value[columnsStr[3]].Length != 0)
                        {
                            // Траектория
                            string str = "";
							// Траектория
							string[] T = cd.Value[columnsStr[0]].Split(';');
							// Полилиния
							string pl = cd.Value[columnsStr[1]];
							// Высота штриха
							string hh = cd.Value[columnsStr[3]];
							// Шаг штриха
							string ss = cd.Value[columnsStr[4]];
							// Сторона
							string s = cd.Value[columnsStr[2]];
							// Размер штриха
							str += " NUM=" + hh;
							// Step follows height, so height 5 and step 2 give " NUM=5 NUM=2"
							// before the path tokens.
							str += " NUM=" + ss;

							if (cd.Value[columnsStr[0]].Length != 0)
							{
								for (int i = 0; i < T.Length; i++)
								{
									if (T[i].Length > 1)
									{
										if (T[i][0] == '0' && T[i][1] == 'x')
										{
											str += " PT=" + Test.getStringPositionFromPoint(T[i]);
										}
										else
										{
											str += " OPT=" + T[i];
										}
									}
									else
									{
										str += " OPT=";
									}
								}
							}
							else if (cd.Value[columnsStr[1]].Length != 0)
							{
								str += " OPT=Полилиния OBJ=" + pl;
							}

							// OK click
							str += " WM=DLG,WM_COMMAND,IDOK";

                            McContext.ShowNotification("spdband " + str);
							// This call takes no click list, so all input travels in str.
							McContext.TestExecuteCommand("spdband", str);
						}
						else
						{
							// The nested else branches show the same message, so the log does not
							// say whether the path or a numeric value was missing.
							McContext.ShowNotification("Не указаны траектория, шаг, высота");
						}
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, шаг, высота");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Тепловой изоляции
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_HISOL, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void TEST_HATCH_CREATE_HISOL()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Стек",				// 0
								   "Траектория",		// 1
 								   "Полилиния",			// 2
								   "Сторона",			// 3
								   "Высота",			// 4
								   "Объекты",			// 5
								   "Образец"			// 6
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_HISOL_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					// Стек occupies index 0 in this array, which moves Траектория and Полилиния to
					// 1 and 2 and Высота to 4.
					if (cd.Value[columnsStr[1]].Length != 0 || cd.Value[columnsStr[2]].Length != 0)
                    {
                        if (cd.Value[columnsStr[4]].Length != 0)
                        {
							// GetIds and the clear run only after both checks pass.
							Test.GetIds();
							cmd.Clear();

							// Траектория
							string str = "";
							// Траектория
							string[] T = cd.Value[columnsStr[1]].Split(';');
							// Полилиния
							string pl = cd.Value[columnsStr[2]];
							// Высота
							string h = cd.Value[columnsStr[4]];
							// Сторона
							string s = cd.Value[columnsStr[3]];

							// Высота
							str += " NUM=" + h;
							// The height token is already in str, so height 40 with trajectory
							// "0,0;100,0" gives " NUM=40 OPT=0,0 OPT=100,0".
							if (cd.Value[columnsStr[1]].Length != 0)
							{
								for (int i = 0; i < T.Length; i++)
								{
									if (T[i].Length > 1)
									{
										if (T[i][0] == '0' && T[i][1] == 'x')
										{
											str += " PT=" + Test.getStringPositionFromPoint(T[i]);
										}
										else
										{
											str += " OPT=" + T[i];
										}
									}
									else
									{
										str += " OPT=";
									}
								}
							}
							else if (cd.Value[columnsStr[2]].Length != 0)
							{
								str += " OPT=Полилиния OBJ=" + pl;
							}
							// The side switch is added to cmd, which is sent with str.
							if (s == "1")
							{
								cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
							}

							// OK click
							str += " WM=DLG,WM_COMMAND,IDOK";

                            McContext.ShowNotification("sphisol " + str);
							// Sent through Test.ExecuteCommand because the side click lives in
							// cmd.
							Test.ExecuteCommand("sphisol", str, cmd);
						}
						else
						{
							McContext.ShowNotification("Не указаны траектория, высота");
						}
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, высота");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Гидросизоляция
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_WISOL, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void TEST_HATCH_CREATE_WISOL()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Траектория",		// 0
 								   "Полилиния",			// 1
								   "Сторона",			// 2
								   "Радиус",			// 3
								   "Объекты",			// 4
								   "Образец"			// 5
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_WISOL_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (cd.Value[columnsStr[0]].Length != 0 || cd.Value[columnsStr[1]].Length != 0)
                    {
                        // columnsStr[3] is Радиус here and must be non-empty as well as a path.
                        if (cd.Value[columnsStr[3]].Length != 0)
                        {
                            // Траектория
                            string str = "";
							Test.GetIds();
							cmd.Clear();
							// Траектория
							string[] T = cd.Value[columnsStr[0]].Split(';');
							// Полилиния
							string pl = cd.Value[columnsStr[1]];
							// Радиус
							string r = cd.Value[columnsStr[3]];
							// Сторона
							string s = cd.Value[columnsStr[2]];

							// Радиус
							str += " NUM=" + r;

							// Radius 3 has already produced " NUM=3", so path tokens follow it.
							if (cd.Value[columnsStr[0]].Length != 0)
							{
								for (int i = 0; i < T.Length; i++)
								{
									if (T[i].Length > 1)
									{
										if (T[i][0] == '0' && T[i][1] == 'x')
										{
											str += " PT=" + Test.getStringPositionFromPoint(T[i]);
										}
										else
										{
											str += " OPT=" + T[i];
										}
									}
									else
									{
										str += " OPT=";
									}
								}
							}
							else if (cd.Value[columnsStr[1]].Length != 0)
							{
								str += " OPT=Полилиния OBJ=" + pl;
							}

							// OK click
							str += " WM=DLG,WM_COMMAND,IDOK";

                            McContext.ShowNotification("spwisol " + str);
							// All input, the OK token included, is in str.
							McContext.TestExecuteCommand("spwisol", str);
						}
						else
						{
							McContext.ShowNotification("Не указаны траектория, радиус");
						}
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, радиус");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Граница грунта
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_GBORDER, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void TEST_HATCH_CREATE_GBORDER()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Траектория",		// 0
 								   "Полилиния",			// 1
								   "Сторона",			// 2
								   "Объекты",			// 3
								   "Образец"			// 4
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_GBORDER_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					// Only a path is required; no numeric value is read.
					if (cd.Value[columnsStr[0]].Length != 0 || cd.Value[columnsStr[1]].Length != 0)
					{
						Test.GetIds();
						cmd.Clear();
						// Траектория
						string str = "";
						// Траектория
						string[] T = cd.Value[columnsStr[0]].Split(';');
						// Полилиния
						string pl = cd.Value[columnsStr[1]];
						// Сторона
						string s = cd.Value[columnsStr[2]];

						if (cd.Value[columnsStr[0]].Length != 0)
						{
							for (int i = 0; i < T.Length; i++)
							{
								if (T[i].Length > 1)
								{
									if (T[i][0] == '0' && T[i][1] == 'x')
									{
										str += " PT=" + Test.getStringPositionFromPoint(T[i]);
									}
									else
									{
										str += " OPT=" + T[i];
									}
								}
								else
								{
									str += " OPT=";
								}
							}
						}
						else if (cd.Value[columnsStr[1]].Length != 0)
						{
							str += " OPT=Полилиния OBJ=" + pl;
						}

						// OK click
						str += " WM=DLG,WM_COMMAND,IDOK";

                        McContext.ShowNotification("spgborder " + str);
						// Sent with the token string alone.
						McContext.TestExecuteCommand("spgborder", str);

					}
					else
					{
						// Reached only when both path columns are empty.
						McContext.ShowNotification("Не указана траектория");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		#endregion  Тесты команд инициированных окном

		#region Тесты команд инициированных курсором

		/// <summary>
		/// Штриховка
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_BHATCH_EX, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void test_T_HATCH_CREATE_BHATCH_EX()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Стек",				// 0
								   "Траектория",		// 1
 								   "Полилиния",			// 2
								   "Тип",				// 3
								   "Сторона",			// 4
								   "Объекты",			// 5
								   "Образец"			// 6
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_BHATCH_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					// GetIds and the clear run before the check here.
					Test.GetIds();
					cmd.Clear();
					// Trajectory is columnsStr[1] and polyline [2] because Стек sits at 0.
					if (cd.Value[columnsStr[1]].Length != 0 || cd.Value[columnsStr[2]].Length != 0)
					{
						// Приближение к объекту
						Test.zoom(cd.Value[columnsStr[0]].Split(';')[0]);
						// Траектория
						string[] T = cd.Value[columnsStr[1]].Split(';');
						// Тип
						string t = cd.Value[columnsStr[3]];
						// Сторона
						string s = cd.Value[columnsStr[4]];

						// Each piece becomes one typed entry, in order.
						if (cd.Value[columnsStr[1]].Length != 0)
						{
							for (int i = 0; i < T.Length; i++)
							{
								if (T[i].Length > 1)
								{
									if (T[i][0] == '0' && T[i][1] == 'x')
									{
										Point3d P = Test.getPositionFromPoint(T[i]);
										// Coordinates are printed with the current culture and ','
										// is turned into '.', since ',' separates X, Y and Z;
										// (12.5, 3, 0) under a decimal-comma culture becomes "c
										// 12.5,3,0{ENTER}".
										cmd.Add(cStr + P.X.ToString().Replace(',','.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
									}
									else
									{
										// Other pieces, including one-character ones, are typed
										// unchanged, so "P" becomes "c P{ENTER}".
										cmd.Add(cStr + T[i] + ENT);
									}
								}
								else
								{
									cmd.Add(cStr + T[i] + ENT);
								}
							}
						}
						else if (cd.Value[columnsStr[2]].Length != 0)
						{
							// Types the option P, then the point resolved from Полилиния.
							cmd.Add("c P{ENTER}");
							Point3d P = Test.getPositionFromPoint(cd.Value[columnsStr[2]]);
							cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
						}
						// The type click comes first and uses Тип verbatim as the path suffix; Тип
						// "2" ends it in "tc2".
						cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/1/tc" + t);
						if (s == "1")
						{
							cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
						}
						// The OK click is always the last entry.
						cmd.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
						// The token string is empty; the list carries everything in order.
						Test.ExecuteCommand("spbhatch", "", cmd);
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, тип, полилиния");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Штриховая полоса
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_DBAND_EX, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void test_T_HATCH_CREATE_DBAND_EX()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Стек",				// 0
								   "Траектория",		// 1
 								   "Полилиния",			// 2
								   "Сторона",			// 3
								   "Высота",			// 4
								   "Шаг штриха",		// 5
								   "Объекты",			// 6
								   "Образец"			// 7
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_DBAND_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List) {
				testSet.showRow();
				try
				{
					Test.GetIds();
					cmd.Clear();
					if (cd.Value[columnsStr[1]].Length != 0 || cd.Value[columnsStr[2]].Length != 0)
                    {
                        // columnsStr[5] is Шаг штриха and [4] is Высота; both must be filled.
                        if (cd.Value[columnsStr[5]].Length != 0 && cd.Value[columnsStr[4]].Length != 0)
                        {
                            // Приближение к объекту
                            Test.zoom(cd.Value[columnsStr[0]].Split(';')[0]);
							// Траектория
							string[] T = cd.Value[columnsStr[1]].Split(';');
							// Высота штриха
							string hh = cd.Value[columnsStr[4]];
							// Шаг штриха
							string ss = cd.Value[columnsStr[5]];
							// Сторона
							string s = cd.Value[columnsStr[3]];

							// Each value is entered as two points whose X distance equals it;
							// height 5 and step 2 give "c 0,0,0", "c 5,0,0", "c 0,0,0", "c 2,0,0".
							// The values are inserted raw, so they must use '.' for decimals.
							cmd.Add("c 0,0,0{ENTER}");
							cmd.Add(cStr + hh + ",0,0{ENTER}");

							cmd.Add("c 0,0,0{ENTER}");
							cmd.Add(cStr + ss + ",0,0{ENTER}");

							if (cd.Value[columnsStr[1]].Length != 0)
							{
								for (int i = 0; i < T.Length; i++) {
									if (T[i].Length > 1) {
										if (T[i][0] == '0' && T[i][1] == 'x')
										{
											Point3d P = Test.getPositionFromPoint(T[i]);
											cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
										} else
										{
											cmd.Add(cStr + T[i] + ENT);
										}
									} else {
										cmd.Add(cStr + T[i] + ENT);
									}
								}

							} else if (cd.Value[columnsStr[2]].Length != 0)
							{
								cmd.Add("c P{ENTER}");
								Point3d P = Test.getPositionFromPoint(cd.Value[columnsStr[2]]);
								cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
							}

							if (s == "1")
							{
								cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
							}

							cmd.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
							// Values, path, optional side click and OK go in that order.
							Test.ExecuteCommand("spdband", "", cmd);
						}
						else
						{
							McContext.ShowNotification("Не указаны траектория, шаг, высота");
						}
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, шаг, высота");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Тепловой изоляции
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_HISOL_EX, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void test_T_HATCH_CREATE_HISOL_EX()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Стек",				// 0
								   "Траектория",		// 1
 								   "Полилиния",			// 2
								   "Сторона",			// 3
								   "Высота",			// 4
 								   "Объекты",			// 5
								   "Образец"			// 6
								};
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_HISOL_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
                    // A path is required first, then Высота at index 4.
                    if ((cd.Value[columnsStr[1]].Length != 0 || cd.Value[columnsStr[2]].Length != 0))
					{
						if (cd.Value[columnsStr[4]].Length != 0)
						{
							// GetIds, the clear and then the zoom run only for rows that pass.
							Test.GetIds();
							cmd.Clear();
							// Приближение к объекту
							Test.zoom(cd.Value[columnsStr[0]].Split(';')[0]);
							// Траектория
							string[] T = cd.Value[columnsStr[1]].Split(';');
							// Высота
							string h = cd.Value[columnsStr[4]];
							// Сторона
							string s = cd.Value[columnsStr[3]];

							// Height 40 is entered as "c 0,0,0{ENTER}" then "c 40,0,0{ENTER}"; it
							// is typed raw and must use '.' for decimals.
							cmd.Add("c 0,0,0{ENTER}");
							cmd.Add(cStr + h + ",0,0{ENTER}");
                            if (cd.Value[columnsStr[1]].Length != 0)
							{
								for (int i = 0; i < T.Length; i++)
								{
									if (T[i].Length > 1)
									{
										if (T[i][0] == '0' && T[i][1] == 'x')
										{
                                            Point3d P = Test.getPositionFromPoint(T[i]);
											cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
										}
										else
										{
											cmd.Add(cStr + T[i] + ENT);
										}
									}
									else
									{
										cmd.Add(cStr + T[i] + ENT);
									}
								}
							}
							else if (cd.Value[columnsStr[2]].Length != 0)
							{
								cmd.Add("c P{ENTER}");
								Point3d P = Test.getPositionFromPoint(cd.Value[columnsStr[2]]);
								cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
							}
							if (s == "1")
							{
								cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
							}
							cmd.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
							// All input is in cmd, ending with the OK click.
							Test.ExecuteCommand("sphisol", "", cmd);
						}
						else
						{
							McContext.ShowNotification("Не указаны траектория, высота");
						}
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, высота");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Гидросизоляции
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_WISOL_EX, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void test_T_HATCH_CREATE_WISOL_EX()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Стек",				// 0
								   "Траектория",		// 1
 								   "Полилиния",			// 2
								   "Сторона",			// 3
								   "Радиус",			// 4
 								   "Объекты",			// 5
								   "Образец"			// 6
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_WISOL_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					if ((cd.Value[columnsStr[1]].Length != 0 || cd.Value[columnsStr[2]].Length != 0))
					{
						// A path is required first, then Радиус at index 4.
						if (cd.Value[columnsStr[4]].Length != 0)
						{
							// Приближение к объекту
                            Test.zoom(cd.Value[columnsStr[0]].Split(';')[0]);

							// Here GetIds runs after the zoom, the reverse of the heat insulation
							// test.
							Test.GetIds();
							cmd.Clear();
							// Траектория
							string[] T = cd.Value[columnsStr[1]].Split(';');
							// Радиус
							string r = cd.Value[columnsStr[4]];
							// Сторона
							string s = cd.Value[columnsStr[3]];

							// Radius 3 is entered as "c 0,0,0{ENTER}" then "c 3,0,0{ENTER}", typed
							// raw.
							cmd.Add("c 0,0,0{ENTER}");
							cmd.Add(cStr + r + ",0,0{ENTER}");

							if (cd.Value[columnsStr[1]].Length != 0)
							{
								for (int i = 0; i < T.Length; i++)
								{
									if (T[i].Length > 1)
									{
										if (T[i][0] == '0' && T[i][1] == 'x')
										{
											Point3d P = Test.getPositionFromPoint(T[i]);
											cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
										}
										else
										{
											cmd.Add(cStr + T[i] + ENT);
										}
									}
									else
									{
										cmd.Add(cStr + T[i] + ENT);
									}
								}
							}
							else if (cd.Value[columnsStr[2]].Length != 0)
							{
								cmd.Add("c P{ENTER}");
								Point3d P = Test.getPositionFromPoint(cd.Value[columnsStr[2]]);
								cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
							}
							if (s == "1")
							{
								cmd.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
							}
							cmd.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
							// All input is in cmd, ending with the OK click.
							Test.ExecuteCommand("spwisol", "", cmd);
						}
						else
						{
							McContext.ShowNotification("Не указаны траектория, радиус");
						}
					}
					else
					{
						McContext.ShowNotification("Не указаны траектория, радиус");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Граница грунта
		/// </summary>
		[CommandMethod(T_HATCH_CREATE_GBORDER_EX, CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.Interruptible)]
		public void test_T_HATCH_CREATE_GBORDER_EX()
		{
			// Имя колонок в тестовом документе
			string[] columnsStr = {"Стек",				// 0
								   "Траектория",		// 1
 								   "Полилиния",			// 2
								   "Сторона",			// 3
 								   "Объекты",			// 4
								   "Образец"			// 5
								  };
			// Коллекция тестов
			testSet = new Common("Объекты", columnsStr, T_HATCH_CREATE_GBORDER_EX);
			// Ввод в комманднй строке
			List<String> cmd = testSet.DataList;
			foreach(Param cd in testSet.List)
			{
				testSet.showRow();
				try
				{
					// Only a path is needed; the zoom then follows GetIds and the clear.
					if (cd.Value[columnsStr[1]].Length != 0 || cd.Value[columnsStr[2]].Length != 0)
					{
 						Test.GetIds();
						cmd.Clear();

						// Приближение к объекту
						Test.zoom(cd.Value[columnsStr[0]].Split(';')[0]);
						// Траектория
						string[] T = cd.Value[columnsStr[1]].Split(';');
						// Сторона
						string s = cd.Value[columnsStr[3]];

						// No numeric value precedes the path in this test.
						if (cd.Value[columnsStr[1]].Length != 0)
						{
							for (int i = 0; i < T.Length; i++)
							{
								if (T[i].Length > 1)
								{
									if (T[i][0] == '0' && T[i][1] == 'x')
									{
										Point3d P = Test.getPositionFromPoint(T[i]);
										cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
									}
									else
									{
										cmd.Add(cStr + T[i] + ENT);
									}
								}
								else
								{
									cmd.Add(cStr + T[i] + ENT);
								}
							}
						}
						else if (cd.Value[columnsStr[2]].Length != 0)
						{
							cmd.Add("c P{ENTER}");
							Point3d P = Test.getPositionFromPoint(cd.Value[columnsStr[2]]);
							cmd.Add(cStr + P.X.ToString().Replace(',', '.') + "," + P.Y.ToString().Replace(',', '.') + "," + P.Z.ToString().Replace(',', '.') + ENT);
						}
						if (s == "1")
						{
							// The control path is split across two literals, but the result
							// matches the side click used by the other tests.
							cmd.Add(wStr + "Граничные формы/#32770/0/"
								+ "go>/ToolbarWindow32/0/tc4");
						}
						cmd.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
						// All input is in cmd; the token string stays empty.
						Test.ExecuteCommand("spgborder", "", cmd);
					}
					else
					{
						McContext.ShowNotification("Не указана траектория");
					}
				}
				catch (System.Exception e)
				{
                    testSet.falseTestRun(e);
				}
			}
			testSet.testCheck();
		}
        #endregion Тесты команд инициированных курсором
    }
    #endregion Штриховая полоса
}
