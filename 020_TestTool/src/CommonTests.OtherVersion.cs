/*
 * Registers editor test commands that read table rows through a Common object kept in testSet or
 * straight from Test.getParams. Command tests clear the selection, add the entities whose
 * hexadecimal handles a cell lists, then send the command name and its inputs to
 * McContext.TestExecuteCommand, with point handles turned into "X,Y,Z" text. Comparison tests send
 * nothing to the editor: compare_geometry matches two columns' geometry piece by piece after
 * moving each set to its own minimum corner, compare_count checks how many handles a cell holds,
 * and COMPARE_PARAMS checks property values. Results go to Test.testSuccess, Test.testError or the
 * Common object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Symbols;
using Pelvira.Symbols.Tables;
using Pelvira.EditorInput;

using System.Windows.Forms;
using System.Net;

namespace TestTool
{
	/// <summary>
	/// Each command method stands alone; the only state shared between them is testSet, and the
	/// static Compare methods work on geometry passed in together with one reference point for each
	/// side.
	/// </summary>
	class CommonTests
	{
		/// <summary>
		/// Each constant is the name given to its CommandMethod attribute, so renaming a value
		/// renames the command that tests call.
		/// </summary>
		const string T_COMMON_COPY = "T_COMMON_COPY";
		const string T_COMMON_COPYBASE = "T_COMMON_COPYBASE";
		const string T_COMMON_COPYCLIP = "T_COMMON_COPYCLIP";

		const string T_COMMON_MOVE = "T_COMMON_MOVE";
		const string T_COMMON_ROTATE = "T_COMMON_ROTATE";
		const string T_COMMON_MIRROR = "T_COMMON_MIRROR";
		const string T_COMMON_OFFSET = "T_COMMON_OFFSET";
		const string T_COMMON_SCALE = "T_COMMON_SCALE";
		
		const string T_COMMON_COMPARE_GEOMETRY = "T_COMMON_COMPARE_GEOMETRY";
		const string T_COMMON_COMPARE_GEOMETRY_F = "T_COMMON_COMPARE_GEOMETRY_F";
		const string T_COMMON_COMPARE_COUNT = "T_COMMON_COMPARE_COUNT";
		const string T_COMMON_COMPARE_COUNT_F = "T_COMMON_COMPARE_COUNT_F";
		const string T_COMMON_COMPARE_PARAMS = "T_COMMON_COMPARE_PARAMS";
		
		const string T_COMMON_WRITE_IDS = "T_COMMON_WRITE_IDS";
		const string T_COMMON_WRITE_IDS_F = "T_COMMON_WRITE_IDS_F";
		/// <summary>
		/// The identifiers WORK_TEST and WORK_TEST2 register the names "T_COMMON_TEST" and
		/// "T_COMMON_TEST2", which differ from the identifiers themselves.
		/// </summary>
		const string T_COMMON_WORK_TEST = "T_COMMON_TEST";
		const string T_COMMON_WORK_TEST2 = "T_COMMON_TEST2";
		const string T_COMMON_EXPLODE = "T_COMMON_EXPLODE";

		/// <summary>
		/// Every command built on Common assigns a new instance here before reading rows, so the
		/// reference from a previous command is replaced and its rows are not reused.
		/// </summary>
		Common testSet;

		/// <summary>
		/// Selects the objects listed in one column of each row and runs explode on them. isPassed
		/// starts true and only an exception clears it, so a table with no rows, or only rows with
		/// an empty cell, still ends in testSuccess.
		/// </summary>
		[CommandMethod(T_COMMON_EXPLODE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_EXPLODE()
		{
			string param = "Объекты";
			var inputJig = new InputJig();
			var str = inputJig.GetText("Введите колонку");
			// The column name defaults to "Объекты"; a non-empty reply replaces it, with every
			// "%20" turned into a space, so "Col%201" becomes "Col 1".
			if (str.Length>0)
            {
				param = str.Replace("%20", " ");
			}
			string[] columns = { param };
						
			// The chosen name is the only column requested and is also the key read from each row
			// below, so both uses must agree.
			testSet = new Common("", columns, T_COMMON_EXPLODE);
			var isPassed = true;

			if (testSet.List.Count>0)
			{
				foreach (var param1 in testSet.List)
				{
					try
					{
						if (param1.Value[param].Length > 0)
						{
							Test.getListBefore();
							var listBefore = Test.listBefore;
							var strings = param1.Value[param].Split(';');
							// The selection is cleared first so that it holds only this row's
							// handles, and nothing from an earlier row or command, when explode is
							// sent.
							McObjectManager.SelectionSet.ClearSelection();
							foreach (var str1 in strings)
							{
								// Empty pieces, like the one after a trailing ';', are skipped, so
								// "0x1A;0x2B;" adds two objects.
								if(str1.Length > 0)
                                {
									McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));
								}
								
							}
							// explode is sent with an empty parameter string right after the
							// selection is built.
							McContext.TestExecuteCommand("explode", "");
						}
						else
						{
							McContext.ShowNotification("Не указаны объекты");
						}
					}
					catch (System.Exception ex)
					{
						// A failing row marks the run as failed but the loop goes on; later rows
						// are still exploded.
						isPassed = false;
						testSet.falseTestRun(ex);
					}
				}
            }
			
			if (isPassed)
				Test.testSuccess();
			else
				Test.testError();
		}

		/// <summary>
		/// For each row with a "Команда" cell, runs that command with parameters built from
		/// "Параметры", then colours every object that Test.GetIds reports and appends its handle
		/// to the row's "Объекты" cell. An exception or an empty table makes the run fail.
		/// </summary>
		[CommandMethod(T_COMMON_WORK_TEST, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible | CommandFlags.Transparent)]
		public void test_T_COMMON_WORK_TEST()
		{
			bool isPassed = true;
			string errorMessage = "";
			// Test.Initialize runs before Test.getParams; this command reads the three columns
			// directly as one ';'-joined string instead of going through Common.
			Test.Initialize();
			
			var param = Test.getParams("Команда;Параметры;Объекты");
			var listArr = new List<string>();
            if (param.Count>0)
            {
                foreach (var param1 in param)
                {
                    try
                    {
						// Rows with an empty command are skipped without changing isPassed.
						if (param1.Value["Команда"].Length > 0)
						{
							Test.getListBefore();
							var listBefore = Test.listBefore;

							// Split(' ') keeps empty tokens, so doubled spaces or an empty cell
							// give "" tokens, which parseParam turns into a lone space.
							var listPar = param1.Value["Параметры"].Split(' ').ToList();
							var param2 = ""; 
							foreach (var param3 in listPar)
							{
								// The prefix test uses the upper-cased token, so "arr=" also
								// matches; Substring(4) then drops exactly those four characters
								// from the token as typed.
								if (param3.ToUpper().IndexOf("ARR=") == 0)
								{
									//AddAnnotation ARR=c;o PT=0x35AF;
									var str = param3.Substring(4);
									var strings = str.Split(';');
									// The last ';'-separated piece is a template and every earlier
									// piece is substituted for "#ARR" in it. E.g. "ARR=a;b;X#ARR"
									// splits into a, b and X#ARR, i is 2, j runs over 0 and 1, and
									// "Xa Xb " is added. With a single piece the loop does not run
									// and the token adds nothing.
									for (int i = strings.Length-1, j = 0; j < i; j++)
									{
										param2 += parseParam(strings[i].Replace("#ARR",strings[j]));
									}
								}
								else
								{
									param2 += parseParam(param3);
								}
							}							

							// The command name and the whole joined parameter string go out in one
							// call; the trailing space each parseParam result carries keeps the
							// tokens apart.
							McContext.TestExecuteCommand(param1.Value["Команда"], param2);
							
							// Test.GetIds receives the snapshot taken before the command, which is
							// why getListBefore must run ahead of TestExecuteCommand.
							var list = Test.GetIds(listBefore);
							for (int i = 0; i<list.Count; i++)
							{
								var mcObj = list[i].GetObjectOfType<McDbEntity>();
								// Each reported object is given Test.trueColor and written back
								// with Update before its handle is recorded.
								mcObj.Color = Test.trueColor;
								mcObj.Update();
								long low = 0;
								McObjectId hi = McObjectId.Null;
								// Only the low part of the handle is kept and written in
								// upper-case hex, so a handle of 26 is stored as "0x1A;".
								mcObj.ID.ToHandle(ref low, ref hi);

								// The table is fetched again for every object, and += appends, so
								// handles already in the cell from earlier runs stay in front of
								// the new ones.
								var mcTab = param1.Table.GetObject() as McTable;
								mcTab[param1.Row, param1.Column["Объекты"]].Value += $"0x{(low.ToString("X"))};";
							}
							
						}
                    }
                    catch (Exception ex)
                    {
						// Only the latest exception message is kept for testError; the loop still
						// moves on to the next row.
						errorMessage = ex.Message;
						isPassed = false;
					}


				}
            }
            else
            {
				// A table with no rows counts as a failure here, unlike T_COMMON_EXPLODE.
				isPassed = false;
            }
						
			if(isPassed)
				Test.testSuccess();
            else
				Test.testError(errorMessage);
		}

		/// <summary>
		/// Rewrites one parameter token for TestExecuteCommand and appends a space on every path. A
		/// "PT=" token whose value starts with "0x" gets that value replaced by
		/// Test.getStringPositionFromPoint's text; an "OBJ=" token containing "PT=0x..." keeps its
		/// part before "PT=" and has the rest converted. Any other token comes back as typed plus
		/// the space.
		/// </summary>
		public string parseParam(string param)
		{
			string par = param+" ";
			if (param.ToUpper().IndexOf("PT=") == 0)
			{
				// Split('=') on "PT=0x1A" gives "PT" and "0x1A". The value test is case-sensitive,
				// so "PT=0X1A" or "PT=10,20" pass through unchanged; a bare "PT=" gives an empty
				// value and is left as it is.
				var stringsPoint = param.Split('=');
				if (stringsPoint[1].IndexOf("0x") == 0)
				{
					par = "PT=" + Test.getStringPositionFromPoint(stringsPoint[1])+" ";
				}
			}

			if(param.ToUpper().IndexOf("OBJ=")==0)
            {
				// The search runs on the upper-cased token and finds the first "PT=". E.g.
				// "OBJ=5;PT=0x1A" gives index 6, str "0x1A" and str2 "OBJ=5;", so the result is
				// "OBJ=5;PT=" followed by the converted position and a space.
				var pt=param.ToUpper().IndexOf("PT=");
				if(pt!=-1)
                {
					var str = param.Substring(pt + 3);
					var str2 = param.Substring(0, pt);
					if (str.IndexOf("0x") == 0)
					{
						par = str2 + "PT=" + Test.getStringPositionFromPoint(str) + " ";
					}
				}
			}
			return par;
		}


		/// <summary>
		/// Sends the command and each parameter token as separate calls with empty parameter
		/// strings and writes nothing back to the table; tokens starting with "0x" become
		/// coordinate text through Test.getStringPositionFromPoint.
		/// </summary>
		[CommandMethod(T_COMMON_WORK_TEST2, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible | CommandFlags.Transparent)]
		public void test_T_COMMON_WORK_TEST2()
		{
			bool isPassed = true;
			string[] param = { "Объекты", "Команда", "Параметры" };
			testSet = new Common("Объекты", param, T_COMMON_WORK_TEST2);
			if (testSet.List.Count > 0)
			{
				foreach (var param1 in testSet.List)
				{
					try
					{
						if (param1.Value["Команда"].Length > 0)
						{
							Test.getListBefore();
							var listBefore = Test.listBefore;

							// An empty "Параметры" cell still splits into one empty token, so one
							// empty call follows the command.
							var listPar = param1.Value["Параметры"].Split(' ').ToList();
							var listexecute = new List<string>();
							listexecute.Add(param1.Value["Команда"]);
							foreach (var param2 in listPar)
							{
								var param3 = param2;
								if(param2.IndexOf("0x") == 0)
								{
									param3 = Test.getStringPositionFromPoint(param2);
								}
								listexecute.Add(param3);
							}
							// Calls go out in list order: the command first, then the parameters
							// left to right as they appear in the cell.
							for (int i = 0; i < listexecute.Count; i++)
							{
								McContext.TestExecuteCommand(listexecute[i], "");

							}
								
						}
					}
					catch (System.Exception ex)
					{
						testSet.falseTestRun(ex);
						isPassed = false;
					}
				}

			}
			else
			{
				// A table with no rows counts as a failure, as in T_COMMON_TEST.
				isPassed = false;
			}


			if (isPassed)
				Test.testSuccess();
			else
				Test.testError();
		}

		/// <summary>
		/// Does the same check as T_COMMON_WRITE_IDS but asks for the column first; an empty reply
		/// keeps "Объекты" and "%20" becomes a space.
		/// </summary>
		[CommandMethod(T_COMMON_WRITE_IDS_F, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_WRITE_IDS_F()
		{
			string objectsStr = "Объекты";
			var inputJig = new InputJig();
			var str = inputJig.GetText("Введите колонку");
			if (str.Length > 0)
			{
				objectsStr = str.Replace("%20", " ");
			}
			string[] param = { objectsStr };
			// The chosen column is Common's first argument, its only column, and later the column
			// handed to handleCheckWithCount.
			testSet = new Common(objectsStr, param, T_COMMON_WRITE_IDS_F);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					// A fresh after-snapshot is taken for every row and passed on with that row;
					// testCheck then runs per row rather than once after the loop.
					Test.getListAfter();
					var listAfter = Test.listAfter;
					testSet.handleCheckWithCount(objectsStr, param1, listAfter);
					testSet.testCheck();
				}
				catch (System.Exception ex)
				{
					// An exception is handed to falseTestRun and the next row is still processed.
					testSet.falseTestRun(ex);
				}
			}
		}

		/// <summary>
		/// Runs no editor command: each row's "Объекты" cell goes to handleCheckWithCount together
		/// with the current Test.listAfter, and testCheck follows for that row.
		/// </summary>
		[CommandMethod(T_COMMON_WRITE_IDS, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_WRITE_IDS()
		{
			string[] param = { "Объекты" };
			testSet = new Common("Объекты", param, T_COMMON_WRITE_IDS);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					Test.getListAfter();
					var listAfter = Test.listAfter;
					testSet.handleCheckWithCount("Объекты", param1, listAfter);
					testSet.testCheck();
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
		}

		/// <summary>
		/// Compares property values of listed entities. "Образец параметров" holds ';'-separated
		/// name#value pairs such as "A#1;B#x"; for every handle in "Объекты" the Entity-type
		/// properties are read and each named value, as text, must equal its expected text.
		/// </summary>
		[CommandMethod(T_COMMON_COMPARE_PARAMS, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COMPARE_PARAMS()
		{
			string[] param = { "Объекты", "Образец параметров" };
			testSet = new Common("", param, T_COMMON_COMPARE_PARAMS);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					// Both cells must be non-empty; otherwise only a notification is shown, and
					// testCheck still runs for the row.
					if (param1.Value["Образец параметров"].Length > 0 && param1.Value["Объекты"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						bool isEqual = true;
						var strings = param1.Value["Объекты"].Split(';');
						// Empty pieces, such as the one after a trailing ';', are skipped.
						for (int i = 0; i < strings.Length; i++)
						{
							if (strings[i] != "")
							{
								var idEnt = McObjectId.FromHandle(Test.strHandleToLong(strings[i]));
								McProperties mcp = idEnt.GetObjectOfType<McEntity>().DbEntity.GetProperties(McProperties.PropertyType.Entity);
								// The sample cell is split again for each object, so every object
								// is checked against the same pairs.
								var strings2 = param1.Value[param[1]].Split(';');
								foreach (var str1 in strings2)
								{
									// A piece without '#' gives a single element, so str[1] throws
									// and the row goes to falseTestRun; an empty piece gives an
									// empty name and is skipped.
									var str = str1.Split('#');
									if (str[0] != "") 
									{
										// The comparison is on strings, so the value's ToString
										// form must match the cell exactly; a value printed as
										// "1.5" does not equal a cell holding "1,5".
										var str2 = mcp.GetProperty(str[0]).GetValue().ToString();
										McContext.ShowNotification(str2+ " = " + str[1]);
										if (str2 != str[1])
										{
											isEqual = false;
											// break leaves only the loop over pairs; the remaining
											// objects are still read, but isEqual cannot turn true
											// again within this row.
											break;
										}
									}
									
								}
							}
						}

						// The outcome is only shown as a notification; isEqual itself is not
						// passed to testSet.
						if (isEqual)
							McContext.ShowNotification("Test success");
						else
							McContext.ShowNotification("Test failure");

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}

					testSet.testCheck();
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
		}

		/// <summary>
		/// Selects the row's handles and sends scale, the base point and the factor as three calls.
		/// Only objects and base point are required, so an empty "Масштаб" is sent as an empty
		/// input.
		/// </summary>
		[CommandMethod(T_COMMON_SCALE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_SCALE()
		{
			string[] param = { "Объекты", "Базовая точка", "Масштаб" };
			testSet = new Common("", param, T_COMMON_SCALE);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Базовая точка"].Length > 0 && param1.Value["Объекты"].Length > 0)
					{
							Test.getListBefore();
							var listBefore = Test.listBefore;
							var parBazaP = param1.Value["Базовая точка"];
							var parMassst = param1.Value["Масштаб"];
							var strings = param1.Value["Объекты"].Split(';');
							var point = Test.getPositionFromPoint(parBazaP);
							// Each coordinate has ',' replaced by '.' before the parts are joined
							// with ',', so a culture that prints decimals with a comma cannot
							// break the X,Y,Z form: X 1,5, Y 2 and Z 0 give "1.5,2,0".
							var pointStr = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
							// The factor gets the same change, so "0,5" is sent as "0.5".
							var massstStr = parMassst.Replace(',', '.');
							McObjectManager.SelectionSet.ClearSelection();
							// Every piece of the split, including an empty one after a trailing
							// ';', goes to Test.strHandleToLong here.
							foreach (var str1 in strings)
							{
								McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

							}
							McContext.TestExecuteCommand("scale", "");
							McContext.TestExecuteCommand(pointStr, "");
							McContext.TestExecuteCommand(massstStr, "");

						
					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			// testCheck runs once after all rows, not per row as in the WRITE_IDS commands.
			testSet.testCheck();
		}

		/// <summary>
		/// Sends offset, the distance, the side point and then "Выход". The distance cell goes
		/// through as typed, without the ',' to '.' change applied to coordinates.
		/// </summary>
		[CommandMethod(T_COMMON_OFFSET, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_OFFSET()
		{
			string[] param = { "Объекты", "Точка смещения", "Расстояние", "Объекты копия", "Количество копия" };
			testSet = new Common("Объекты копия", param, T_COMMON_OFFSET);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Точка смещения"].ToString().Length > 0 && param1.Value["Расстояние"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parOb = param1.Value["Объекты"];
						var parTochka = param1.Value["Точка смещения"];
						var parRasst = param1.Value["Расстояние"];

						var strings = parOb.Split(';');
						var point = Test.getPositionFromPoint(parTochka);
						var pointStr = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
						var rasst = parRasst;
						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}
						McContext.TestExecuteCommand("offset", "");
						McContext.TestExecuteCommand(rasst, "");
						McContext.TestExecuteCommand(pointStr, "");
						McContext.TestExecuteCommand("Выход", "");
						
					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends mirror, the two axis points from "Точка1" and "Точка2", and "Нет" as the last
		/// input; objects and both points must be non-empty.
		/// </summary>
		[CommandMethod(T_COMMON_MIRROR, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_MIRROR()
		{
			string[] param = { "Объекты", "Точка1", "Точка2", "Объекты копия", "Количество копия" };
			testSet = new Common("Объекты копия", param, T_COMMON_MIRROR);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Точка1"].Length > 0 && param1.Value["Точка2"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parOb = param1.Value["Объекты"];
						var parTochka1 = param1.Value["Точка1"];
						var parTochka2 = param1.Value["Точка2"];

						var strings = parOb.Split(';');
						string pointStr = "";
						var point1 = Test.getPositionFromPoint(parTochka1);
						var pointStr1 = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
						var point2 = Test.getPositionFromPoint(parTochka2);
						pointStr = point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');

						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}
						McContext.TestExecuteCommand("mirror", "");
						McContext.TestExecuteCommand(pointStr1, "");
						McContext.TestExecuteCommand(pointStr, "");
						McContext.TestExecuteCommand("Нет", "");

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends rotate, the base point and the angle, then hands the before-snapshot to
		/// handleCheckFull with an empty column name inside the row's try block. Only objects and
		/// base point are required; an empty angle is sent as an empty input.
		/// </summary>
		[CommandMethod(T_COMMON_ROTATE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_ROTATE()
		{
			string[] param = { "Объекты", "Базовая точка", "Угол" };
			testSet = new Common("", param, T_COMMON_ROTATE);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Базовая точка"].Length>0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parObj = param1.Value["Объекты"];
						var parBaz = param1.Value["Базовая точка"];

						var strings = parObj.Split(';');
						string param3 = "";
						var point1 = Test.getPositionFromPoint(parBaz);
						var pointStr1 = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
						// The angle cell is either a value or a handle: only text of at least two
						// characters starting with '0' then a lower-case 'x' becomes point
						// coordinates. "90" and "5" are sent as typed, "0x1A" becomes X,Y,Z text,
						// and "0X1A" is sent unchanged.
						if (param1.Value["Угол"].Length > 1)
						{
							if(param1.Value["Угол"][0] == '0' && param1.Value["Угол"][1] == 'x')
							{
								
								var point2 = Test.getPositionFromPoint(param1.Value["Угол"]);
								param3 = point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');
							}
							else
							{
								param3 = param1.Value["Угол"];
							}

						}
						else
						{
							param3 = param1.Value["Угол"];
						}
						

						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}

						// The notification shows the exact base point and angle text about to be
						// sent.
						McContext.ShowNotification(pointStr1 + " --  "+ param3);
						McContext.TestExecuteCommand("rotate", "");
						McContext.TestExecuteCommand(pointStr1, "");
						McContext.TestExecuteCommand(param3, "");
						testSet.handleCheckFull("", param1, listBefore);

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends move, base point, destination and "Выход", then passes the snapshot taken before
		/// this row's command to handleCheckFull with an empty column name.
		/// </summary>
		[CommandMethod(T_COMMON_MOVE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_MOVE()
		{
			string[] param = { "Объекты", "Базовая точка", "Точка вставки" };
			testSet = new Common("", param, T_COMMON_MOVE);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Базовая точка"].Length > 0 && param1.Value["Точка вставки"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parObj = param1.Value["Объекты"];
						var parBaz = param1.Value["Базовая точка"];
						var parTochVst = param1.Value["Точка вставки"];

						var strings = parObj.Split(';');
						var point1 = Test.getPositionFromPoint(parBaz);
						var pointStr1 = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
						var point2 = Test.getPositionFromPoint(parTochVst);
						var pointStr2 = point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');

						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}
						McContext.TestExecuteCommand("move", "");
						McContext.TestExecuteCommand(pointStr1, "");
						McContext.TestExecuteCommand(pointStr2, "");
						McContext.TestExecuteCommand("Выход", "");
						testSet.handleCheckFull("", param1, listBefore);

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends the same inputs as move but with movecopy; no handleCheckFull follows, so rows
		/// only reach testCheck after the loop.
		/// </summary>
		[CommandMethod(T_COMMON_COPY, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COPY()
		{
			string[] param = { "Объекты", "Базовая точка", "Точка вставки", "Объекты копия", "Количество копия" };
			testSet = new Common("Объекты копия", param, T_COMMON_COPY);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Базовая точка"].Length > 0 && param1.Value["Точка вставки"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parOb = param1.Value["Объекты"];
						var parBaz = param1.Value["Базовая точка"];
						var parTochVst = param1.Value["Точка вставки"];

						var strings = parOb.Split(';');
						var point1 = Test.getPositionFromPoint(parBaz);
						var pointStr1 = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
						var point2 = Test.getPositionFromPoint(parTochVst);
						var pointStr2 = point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');
						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}
						McContext.TestExecuteCommand("movecopy", "");
						McContext.TestExecuteCommand(pointStr1, "");
						McContext.TestExecuteCommand(pointStr2, "");
						McContext.TestExecuteCommand("Выход", "");

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Copies with copybase at the base point and pastes with pasteclip at the insertion point,
		/// then passes "Объекты копия" to handleCheckFull, where move and rotate pass an empty
		/// name.
		/// </summary>
		[CommandMethod(T_COMMON_COPYBASE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COPYBASE()
		{
			string[] param = { "Объекты", "Базовая точка", "Точка вставки", "Объекты копия" };
			testSet = new Common("Объекты копия", param, T_COMMON_COPYBASE);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Базовая точка"].Length > 0 && param1.Value["Точка вставки"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parBaz = param1.Value["Базовая точка"];
						var point1 = Test.getPositionFromPoint(parBaz);
						var pointStr1 = point1.X.ToString().Replace(',', '.') + "," + point1.Y.ToString().Replace(',', '.') + "," + point1.Z.ToString().Replace(',', '.');
						var parOb = param1.Value["Объекты"];
						var strings = parOb.Split(';');
						var parTochVst = param1.Value["Точка вставки"];
						var point2 = Test.getPositionFromPoint(parTochVst);
						var pointStr2 = point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');

						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}
						// The base point is sent right after copybase, and the insertion point
						// right after pasteclip.
						McContext.TestExecuteCommand("copybase", "");
						McContext.TestExecuteCommand(pointStr1, "");
						McContext.TestExecuteCommand("pasteclip", "");
						McContext.TestExecuteCommand(pointStr2, "");
						testSet.handleCheckFull("Объекты копия", param1, listBefore);

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends copyclip, then pasteclip and the insertion point; "Базовая точка" must still be
		/// non-empty to pass the check below.
		/// </summary>
		[CommandMethod(T_COMMON_COPYCLIP, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COPYCLIP()
		{
			string[] param = { "Объекты", "Базовая точка", "Точка вставки", "Объекты копия" }; ;
			testSet = new Common("Объекты копия", param, T_COMMON_COPYCLIP);
			foreach (var param1 in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (param1.Value["Объекты"].Length > 0 && param1.Value["Базовая точка"].Length > 0 && param1.Value["Точка вставки"].Length > 0)
					{
						Test.getListBefore();
						var listBefore = Test.listBefore;
						var parOb = param1.Value["Объекты"];
						var parTochVst = param1.Value["Точка вставки"];

						var strings = parOb.Split(';');
						var point2 = Test.getPositionFromPoint(parTochVst);
						var pointStr2 = point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');
						McObjectManager.SelectionSet.ClearSelection();
						foreach (var str1 in strings)
						{
							McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(str1)));

						}
						McContext.TestExecuteCommand("copyclip", "");
						McContext.TestExecuteCommand("pasteclip", "");
						McContext.TestExecuteCommand(pointStr2, "");
						testSet.handleCheckFull("Объекты копия", param1, listBefore);

					}
					else
					{
						McContext.ShowNotification("Не указаны параметры");
					}
				}
				catch (System.Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}
		/// <summary>
		/// Compares the fixed columns "Объекты" and "Образец".
		/// </summary>
		[CommandMethod(T_COMMON_COMPARE_GEOMETRY, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COMPARE_GEOMETRY()
		{

			compare_geometry("Объекты", "Образец", T_COMMON_COMPARE_GEOMETRY);
		}

		/// <summary>
		/// Asks for both column names; an empty reply keeps its default and "%20" becomes a space.
		/// </summary>
		[CommandMethod(T_COMMON_COMPARE_GEOMETRY_F, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COMPARE_GEOMETRY_F()
		{
			string objectsStr = "Объекты";
			string sampleStr = "Образец";
			var inputJig = new InputJig();
			var str = inputJig.GetText("Введите первую колонку");
			if (str.Length > 0)
			{
				objectsStr = str.Replace("%20", " ");
			}
			str = inputJig.GetText("Введите вторую колонку");
			if (str.Length > 0)
			{
				sampleStr = str.Replace("%20", " ");
			}
			compare_geometry(objectsStr, sampleStr, T_COMMON_COMPARE_GEOMETRY_F);
		}

		/// <summary>
		/// For each row with a non-empty object cell, gathers the geometry pieces of both columns
		/// with setList and requires equal counts, then looks for each object piece among the
		/// sample pieces of the same type after moving both sets to their own minimum corner. A
		/// sample piece may satisfy several object pieces, so the matching is not one-to-one.
		/// </summary>
		public void compare_geometry(string objectStr, string sampleStr, string testName)
		{
			// isPassed turns true only when rows exist; with none, the message is "Пустой список".
			bool isPassed = false;
			string errorMessage = "Объекты не равны";
			string[] param = { objectStr, sampleStr };
			testSet = new Common("", param, testName);
			if (testSet.List.Count > 0)
			{
				isPassed = true;
				foreach (var param1 in testSet.List)
				{
					// Rows with an empty object cell are skipped and cannot fail the run; if every
					// row is skipped, the result is success.
					if (param1.Value[objectStr].Length > 0)
					{
						List<EntityGeometry> listBefor = new List<EntityGeometry>();
						// listBefor is only scratch space handed to setList and shared by both
						// calls; the gathered pieces come back in listAfter and listAfter1.
						List<EntityGeometry> listAfter = new List<EntityGeometry>();
						listAfter.Clear();
						// Задабаем объект для сравнения
						var strings = param1.Value[objectStr].Split(';');
						listAfter = setList(strings, listBefor, listAfter);

						List<EntityGeometry> listAfter1 = new List<EntityGeometry>();
						listAfter1.Clear();
						// Задабаем объект для эталона
						var strings1 = param1.Value[sampleStr].Split(';');
						listAfter1 = setList(strings1, listBefor, listAfter1);

						//Проверка объектов на пустоту
						if (listAfter.Count + listAfter1.Count != 0)
						{
							// Both lists empty fails with "Пустые объекты"; if only one is empty
							// the counts differ and the count message is used. Inside this branch
							// both lists hold the same non-zero count, which getMinPoint needs.
							if (listAfter.Count == listAfter1.Count)
							{

								// Each set is measured from its own minimum corner, so equal
								// shapes in different places match. If the object set's minimum is
								// (10,10) and the sample set's is (110,50), an object line
								// (10,10)-(20,10) and a sample line (110,50)-(120,50) both become
								// (0,0)-(10,0).
								var minPoint = getMinPoint(listAfter);
								var minPoint1 = getMinPoint(listAfter1);

								// пройтись по первому циклу
								foreach (var entity in listAfter)
								{
									// isEqual is reset for every object piece and set by any
									// sample piece that matches; two Goup pieces match without
									// comparing geometry, and type pairs not listed below never
									// match.
									bool isEqual = false;
									// по второму циклу
									foreach (var entity1 in listAfter1)
									{
										//Круг
										if (entity.GeometryType == EntityGeomType.Goup && entity1.GeometryType == EntityGeomType.Goup)
											isEqual = true;
										if (entity.GeometryType == EntityGeomType.CircArc && entity1.GeometryType == EntityGeomType.CircArc)
											if (CompareCircArc(entity.CircArc, minPoint, entity1.CircArc, minPoint1)) isEqual = true;
										//Линия
										if (entity.GeometryType == EntityGeomType.LineSeg && entity1.GeometryType == EntityGeomType.LineSeg)
											if (CompareLine(entity.LineSeg, minPoint, entity1.LineSeg, minPoint1)) isEqual = true;
										//Аркр
										if (entity.GeometryType == EntityGeomType.EllipArc && entity1.GeometryType == EntityGeomType.EllipArc)
											if (CompareEllipArc(entity.EllipArc, minPoint, entity1.EllipArc, minPoint1)) isEqual = true;
										//Полилиния
										if (entity.GeometryType == EntityGeomType.PolyLine && entity1.GeometryType == EntityGeomType.PolyLine)
											if (ComparePolyLine(entity.Polyline, minPoint, entity1.Polyline, minPoint1)) isEqual = true;
										//Текст
										if (entity.GeometryType == EntityGeomType.Text && entity1.GeometryType == EntityGeomType.Text)
											if (CompareTextGeom(entity.Text, minPoint, entity1.Text, minPoint1)) isEqual = true;
										//Точка
										if (entity.GeometryType == EntityGeomType.Point && entity1.GeometryType == EntityGeomType.Point)
										{
											// Point pieces are compared on X and Y only, with Z
											// set to 0 on both sides.
											Point3d p1 = new Point3d(entity.Point.X - minPoint.X, entity.Point.Y - minPoint.Y, 0.0);
											Point3d p2 = new Point3d(entity1.Point.X - minPoint1.X, entity1.Point.Y - minPoint1.Y, 0.0);
											if (ComparePoint(p1, p2)) isEqual = true;
										}
										//Сплайн
										if (entity.GeometryType == EntityGeomType.NurbCurve && entity1.GeometryType == EntityGeomType.NurbCurve)
											if (CompareSpline(entity.Nurb, entity1.Nurb, minPoint, minPoint1)) isEqual = true;
										//Штриховка
										if (entity.GeometryType == EntityGeomType.Hatch && entity1.GeometryType == EntityGeomType.Hatch)
											if (CompareHatch(entity.HatchGeom, entity1.HatchGeom, minPoint, minPoint1)) isEqual = true;
									}
									// One unmatched piece fails the run; a later match never sets
									// isPassed back to true.
									if (!isEqual)
									{
										isPassed = isEqual;
									}
								}

								

							}
							else
							{
								isPassed = false;
								// errorMessage holds the reason set most recently, so a later row
								// can overwrite an earlier row's text; a row failing only on
								// unmatched pieces keeps whatever text was already there.
								errorMessage = "Не совпадает количество сущностей объектов";
							}

						}
						else
						{
							isPassed = false;
							errorMessage = "Пустые объекты";
						}

					}
				}
			}
			else
				errorMessage = "Пустой список";

			if (isPassed)
				Test.testSuccess("Все объекты равны");
			else
				Test.testError(errorMessage);

		}

		/// <summary>
		/// Turns handles into geometry pieces and appends them to list, which is also returned.
		/// Groups and block references on layer "TEST", compared after ToUpper so "test" also
		/// matches, contribute their members' geometry or the decomposed block's; other entities
		/// contribute their own GeometryCache. testList is only scratch: it is cleared for each
		/// handle and then replaced by the list that applies.
		/// </summary>
		List<EntityGeometry> setList(string[] array, List<EntityGeometry> testList, List<EntityGeometry> list)
        {
			foreach(var str in array)
            {
				if(str.Length>0)
                {
					// Handles resolve in the active document; empty pieces from a trailing ';'
					// never reach this line because of the length check.
					var mcId = McObjectId.FromHandle(Test.strHandleToLong(str), McDocument.ActiveDocument.ID);
					testList.Clear();
					var mcEnt = mcId.GetObjectOfType<McEntity>();
					// Both the group and block tests read the layer through mcEnt, so the McEntity
					// lookup comes first; a group or block on another layer falls through to the
					// plain entity test.
					if (mcId.IdentifiesObjectOfType<McGroup>() && mcEnt.DbEntity.Layer.ToUpper() == "TEST")
					{
						var mcGroup = mcId.GetObjectOfType<McGroup>();
						testList = getEntityGeometryFromGroup(mcGroup);
					}
					else if (mcId.IdentifiesObjectOfType<McBlockRef>() && mcEnt.DbEntity.Layer.ToUpper() == "TEST")
					{
						var mcBlockR = mcId.GetObjectOfType<McBlockRef>();
						testList = getEntityGeometryFromBlock(mcBlockR);
					}
					else if (mcId.IdentifiesObjectOfType<McEntity>())
					{
						testList = mcId.GetObjectOfType<McEntity>().GeometryCache;
					}
					// If none of the three tests passed, testList is the list just cleared, so the
					// handle adds nothing.
					foreach(var ent in testList)
                    {					
						list.Add(ent);
					}


				}
				
			}
			return list;
        }


		/// <summary>
		/// Checks each row's "Объекты" cell against the number in "Количество объектов".
		/// </summary>
		[CommandMethod(T_COMMON_COMPARE_COUNT, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COMPARE_COUNT()
		{
			compare_count("Объекты", "Количество объектов");
		}

		/// <summary>
		/// Asks for both column names; an empty reply keeps its default and "%20" becomes a space.
		/// </summary>
		[CommandMethod(T_COMMON_COMPARE_COUNT_F, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.DocExclusiveLock | CommandFlags.Interruptible)]
		public void test_T_COMMON_COMPARE_COUNT_F()
		{
			string objectsStr = "Объекты";
			string objectCountStr = "Количество объектов";
			var inputJig = new InputJig();
			var str = inputJig.GetText("Введите первую колонку");
			if (str.Length > 0)
			{
				objectsStr = str.Replace("%20", " ");
			}
			str = inputJig.GetText("Введите вторую колонку");
			if (str.Length > 0)
			{
				objectCountStr = str.Replace("%20", " ");
			}
			compare_count(objectsStr, objectCountStr);
		}

		/// <summary>
		/// Reads rows through Test.getParams after Test.Initialize. A row is checked when either
		/// cell is non-empty, and a mismatch colours it with Test.falseColor while the loop goes
		/// on. Any exception, such as int.Parse on an empty or non-numeric count, jumps to the
		/// catch outside the loop, fails the run and leaves the remaining rows unchecked.
		/// </summary>
		private static void compare_count(string objectsStr, string objectCountStr)
        {
			Test.Initialize();
			bool isPassed = false;
			try
			{
				var listParam = Test.getParams(objectsStr+";"+ objectCountStr);
                if (listParam.Count > 0)
                {
					isPassed = true;
					foreach(var param in listParam)
                    {
						var strObjects = param.Value[objectsStr];
						var strObjectsCount = param.Value[objectCountStr];

						if (!string.IsNullOrEmpty(strObjects) || !string.IsNullOrEmpty(strObjectsCount))
						{

							// The cell is expected to end each handle with ';', so the piece count
							// minus one is the handle count: "0x10;" splits into two pieces and
							// counts as one, while "0x10" without ';' counts as zero.
							if (strObjects.Split(';').Length-1 != int.Parse(strObjectsCount))
							{
								isPassed = false;
								Test.setColorTable(param, Test.falseColor);
							}
						}
					}


				}

			}
			catch
			{
				isPassed = false;
			}
			
			if (isPassed)
				Test.testSuccess();
			else
				Test.testError();
		}

		/// <summary>
		/// Rounds each coordinate to three decimals and compares exactly, so the tolerance depends
		/// on where values fall: 1.0004 and 0.9996 both round to 1.000 and match, while 1.0004 and
		/// 1.0006 round to 1.000 and 1.001 and do not.
		/// </summary>
		public static bool ComparePoint(Point3d point1, Point3d point2)
		{
			if (Math.Round(point1.X, 3) == Math.Round(point2.X, 3) &&
				Math.Round(point1.Y, 3) == Math.Round(point2.Y, 3) &&
				Math.Round(point1.Z, 3) == Math.Round(point2.Z, 3))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Compares two hatches contour by contour and point by point, pairing both by index and
		/// using X and Y relative to each side's reference point with Z set to 0. Unequal contour
		/// counts give false; every step and every point pair is also shown as a notification.
		/// </summary>
		public static bool CompareHatch(Hatch hatch1, Hatch hatch2, Point3d point1, Point3d point2)
		{
			bool isEqual = false;
			bool isMismatch = false;
			Point3d basePoint = new Point3d(hatch1.Origin.X - point1.X, hatch1.Origin.Y - point1.Y, 0.0);
			Point3d basePoint1 = new Point3d(hatch2.Origin.X - point2.X, hatch2.Origin.Y - point2.Y, 0.0);
			if (hatch1.Contours.Count == hatch2.Contours.Count)
			{
				McContext.ShowNotification("if1");
				for (int i = 0; i < hatch1.Contours.Count; i++)
				{
					McContext.ShowNotification("for1");
					// A differing point count is recorded in isMismatch, and that contour's points
					// are not compared.
					if (hatch1.Contours[i].Points.Count != hatch2.Contours[i].Points.Count)
					{
						isMismatch = true;
						isEqual = false;
					}
					if (hatch1.Contours[i].Points.Count == hatch2.Contours[i].Points.Count)
					{
						McContext.ShowNotification("if2");
						bool isTrue = false;
						bool isFalse = false;
						// A contour with no points sets neither flag and leaves isEqual as it was.
						for (int j = 0; j < hatch1.Contours[i].Points.Count; j++)
						{
							McContext.ShowNotification("for2");
							Point3d p1 = new Point3d(hatch1.Contours[i].Points[j].X - point1.X, hatch1.Contours[i].Points[j].Y - point1.Y, 0.0);
							Point3d p2 = new Point3d(hatch2.Contours[i].Points[j].X - point2.X, hatch2.Contours[i].Points[j].Y - point2.Y, 0.0);
							McContext.ShowNotification($"{p1.ToString()}=={p2.ToString()}");
							if (ComparePoint(p1, p2))
								isTrue = true;
							else
								isFalse = true;
						}
						// A fully matching contour sets isEqual only if no earlier contour
						// differed. Any differing contour makes the result false. With no
						// contours, the result is false.
						if (isTrue && !isFalse)
                        {
							McContext.ShowNotification("true");
							isEqual = !isMismatch;
						}
							
						if (!isTrue || isTrue)
							if (isFalse)
                            {
								McContext.ShowNotification("false");
								isMismatch = true;
								isEqual = false;
							}
								
					}

				}
			}
			return isEqual;
		}

		/// <summary>
		/// Compares control points by index only after a gate: the same control point count, the
		/// same IsClosed result and matching start and end points, all in X and Y relative to each
		/// reference point with Z set to 0. Failing the gate returns false.
		/// </summary>
		public static bool CompareSpline(NurbCurve3d nurb1, NurbCurve3d nurb2, Point3d point1, Point3d point2)
		{
			bool isEqual = false;
			Point3d basePoint = new Point3d(nurb1.StartPoint.X - point1.X, nurb1.StartPoint.Y - point1.Y, 0.0);
			Point3d basePoint1 = new Point3d(nurb2.StartPoint.X - point2.X, nurb2.StartPoint.Y - point2.Y, 0.0);
			Point3d basePoint2 = new Point3d(nurb1.EndPoint.X - point1.X, nurb1.EndPoint.Y - point1.Y, 0.0);
			Point3d basePoint3 = new Point3d(nurb2.EndPoint.X - point2.X, nurb2.EndPoint.Y - point2.Y, 0.0);
			if (nurb1.NumControlPoints == nurb2.NumControlPoints && nurb1.IsClosed() == nurb2.IsClosed() && ComparePoint(basePoint, basePoint1) && ComparePoint(basePoint2, basePoint3))
			{
				bool isTrue = false;
				bool isFalse = false;
				for (int i = 0; i < nurb1.NumControlPoints; i++)
				{
					Point3d p1 = new Point3d(nurb1[i].X - point1.X, nurb1[i].Y - point1.Y, 0.0);
					Point3d p2 = new Point3d(nurb2[i].X - point2.X, nurb2[i].Y - point2.Y, 0.0);
					if (ComparePoint(p1, p2))
						isTrue = true;
					else
						isFalse = true;
				}
				// Taken together, the two checks give true only when at least one control point
				// was compared and none differed.
				if (isTrue && !isFalse)
					isEqual = true;
				if (!isTrue || isTrue)
					if (isFalse)
						isEqual = false;
			}
			return isEqual;
		}

		/// <summary>
		/// Matches two segments by endpoints relative to each reference point, in all three
		/// coordinates, in either direction: (0,0,0)-(10,0,0) matches (10,0,0)-(0,0,0) through the
		/// second check.
		/// </summary>
		public static bool CompareLine(LineSeg3d line1, Point3d point1, LineSeg3d line2, Point3d point2)
		{
			bool isEqual = false;
			Point3d p1 = new Point3d();
			Point3d p3 = new Point3d();
			Point3d p4 = new Point3d();
			Point3d pl1 = new Point3d(line1.StartPoint.X - point1.X, line1.StartPoint.Y - point1.Y, line1.StartPoint.Z - point1.Z);
			p1 = new Point3d(line1.EndPoint.X - point1.X, line1.EndPoint.Y - point1.Y, line1.EndPoint.Z - point1.Z);
			p3 = new Point3d(line2.StartPoint.X - point2.X, line2.StartPoint.Y - point2.Y, line2.StartPoint.Z - point2.Z);
			p4 = new Point3d(line2.EndPoint.X - point2.X, line2.EndPoint.Y - point2.Y, line2.EndPoint.Z - point2.Z);

			if (ComparePoint(pl1, p3))
				if (ComparePoint(p1, p4))
					isEqual = true;
			if (ComparePoint(pl1, p4))
				if (ComparePoint(p1, p3))
					isEqual = true;

			return isEqual;
		}

		/// <summary>
		/// Requires equal relative centers plus start and end points that match either in order or
		/// swapped; with matching center and start point, the distance between them, and so the
		/// radius, agrees as well.
		/// </summary>
		public static bool CompareCircArc(CircArc3d circle1, Point3d point1, CircArc3d circle2, Point3d point2)
		{
			bool isEqual = false;
			Point3d basePoint = new Point3d(circle1.Center.X - point1.X, circle1.Center.Y - point1.Y, circle1.Center.Z - point1.Z);
			Point3d basePoint2 = new Point3d(circle2.Center.X - point2.X, circle2.Center.Y - point2.Y, circle2.Center.Z - point2.Z);
			//cirle1.point
			Point3d p1 = new Point3d(circle1.StartPoint.X - point1.X, circle1.StartPoint.Y - point1.Y, circle1.StartPoint.Z - point1.Z);
			Point3d p2 = new Point3d(circle1.EndPoint.X - point1.X, circle1.EndPoint.Y - point1.Y, circle1.EndPoint.Z - point1.Z);
			//cirle2.point
			Point3d p3 = new Point3d(circle2.StartPoint.X - point2.X, circle2.StartPoint.Y - point2.Y, circle2.StartPoint.Z - point2.Z);
			Point3d p4 = new Point3d(circle2.EndPoint.X - point2.X, circle2.EndPoint.Y - point2.Y, circle2.EndPoint.Z - point2.Z);
			if (ComparePoint(p1, p3) && ComparePoint(p2, p4) && ComparePoint(basePoint, basePoint2))
				isEqual = true;

			if (ComparePoint(p1, p4) && ComparePoint(p2, p3) && ComparePoint(basePoint, basePoint2))
				isEqual = true;
			return isEqual;
		}

		/// <summary>
		/// Uses the same rule as CompareCircArc for elliptical arcs: relative centers must match,
		/// and start and end points must match in order or swapped.
		/// </summary>
		public static bool CompareEllipArc(EllipArc3d circle1, Point3d point1, EllipArc3d circle2, Point3d point2)
		{
			bool isEqual = false;
			Point3d basePoint = new Point3d(circle1.Center.X - point1.X, circle1.Center.Y - point1.Y, circle1.Center.Z - point1.Z);
			Point3d basePoint2 = new Point3d(circle2.Center.X - point2.X, circle2.Center.Y - point2.Y, circle2.Center.Z - point2.Z);

			Point3d p1 = new Point3d(circle1.StartPoint.X - point1.X, circle1.StartPoint.Y - point1.Y, circle1.StartPoint.Z - point1.Z);
			Point3d p2 = new Point3d(circle1.EndPoint.X - point1.X, circle1.EndPoint.Y - point1.Y, circle1.EndPoint.Z - point1.Z);

			Point3d p3 = new Point3d(circle2.StartPoint.X - point2.X, circle2.StartPoint.Y - point2.Y, circle2.StartPoint.Z - point2.Z);
			Point3d p4 = new Point3d(circle2.EndPoint.X - point2.X, circle2.EndPoint.Y - point2.Y, circle2.EndPoint.Z - point2.Z);

			if (ComparePoint(p1, p3) && ComparePoint(p2, p4) && ComparePoint(basePoint, basePoint2))
				isEqual = true;

			if (ComparePoint(p1, p4) && ComparePoint(p2, p3) && ComparePoint(basePoint, basePoint2))
				isEqual = true;
			return isEqual;
		}

		/// <summary>
		/// Compares vertices by index after subtracting each reference point, in all three
		/// coordinates, and needs equal counts. Two empty polylines compare equal, while the same
		/// vertices in reverse order, such as (0,0)-(1,0) against (1,0)-(0,0), do not.
		/// </summary>
		public static bool ComparePolyLine(Polyline3d line1, Point3d point1, Polyline3d line2, Point3d point2)
		{
			bool isEqual = false;

			List<Point3d> listL1 = line1.Points.ToList<Point3d>();
			List<Point3d> listL2 = line2.Points.ToList<Point3d>();

			//проверка на равность длинны полилиний
			if (listL1.Count == listL2.Count)
			{
				//точки отличаются на точку вставки
				isEqual = true;
				// The loop does not stop at the first mismatch, but one mismatch is enough for
				// false.
				for (int i = 0; i < listL1.Count; i++)
				{
					Point3d p1 = new Point3d(listL1[i].X - point1.X, listL1[i].Y - point1.Y, listL1[i].Z - point1.Z);
					Point3d p2 = new Point3d(listL2[i].X - point2.X, listL2[i].Y - point2.Y, listL2[i].Z - point2.Z);
					if (!ComparePoint(p1, p2))
					{
						isEqual = false;
					}

				}
			}
			return isEqual;
		}

		/// <summary>
		/// Matches text by relative origin in all three coordinates, height rounded to three
		/// decimals, exact text and direction; Direction uses its type's == with no rounding.
		/// </summary>
		public static bool CompareTextGeom(TextGeom text1, Point3d point1, TextGeom text2, Point3d point2)
		{
			bool isEqual = false;
			Point3d basePoint = new Point3d(text1.Origin.X - point1.X, text1.Origin.Y - point1.Y, text1.Origin.Z - point1.Z);
			Point3d basePoint1 = new Point3d(text2.Origin.X - point2.X, text2.Origin.Y - point2.Y, text2.Origin.Z - point2.Z);
			if (ComparePoint(basePoint, basePoint1) && Math.Round(text1.Height, 3) == Math.Round(text2.Height, 3) && text1.Text == text2.Text && text1.Direction == text2.Direction)
				isEqual = true;
			return isEqual;
		}

		/// <summary>
		/// Flattens the GeometryCache of every id into one list, keeping id order and the order
		/// within each cache.
		/// </summary>
		public static List<EntityGeometry> getEntityGeometry(List<McObjectId> listId)
		{
			List<EntityGeometry> textGeom = new List<EntityGeometry>();

			foreach (var id in listId)
			{
				var entity = id.GetObjectOfType<McEntity>();
				var cache = entity.GeometryCache;
				foreach (var geom in cache)
				{
					textGeom.Add(geom);
				}
			}
			return textGeom;
		}

		/// <summary>
		/// list stays null unless GetObjects fills it; when GetObjects returns false an empty list
		/// comes back.
		/// </summary>
		public static List<EntityGeometry> getEntityGeometryFromGroup(McGroup group)
		{
			List<EntityGeometry> textGeom = new List<EntityGeometry>();
			List<McObjectId> list = null;
			if (group.GetObjects(ref list))
			{
				textGeom = getEntityGeometry(list);
			}
			return textGeom;
		}

		/// <summary>
		/// The reference is decomposed into list, and an empty list is returned when no ids come
		/// back.
		/// </summary>
		public static List<EntityGeometry> getEntityGeometryFromBlock(McBlockRef block)
		{
			List<EntityGeometry> textGeom = new List<EntityGeometry>();
			List<McObjectId> list = new List<McObjectId>();
			block.Decompose(list);
			if (list.Count > 0)
			{
				textGeom = getEntityGeometry(list);
			}
			return textGeom;
		}

		/// <summary>
		/// Builds the per-axis minimum of every BndBlock.BasePoint, which need not be any single
		/// item's point: (5,2,0) and (3,7,0) give (3,2,0). The list must not be empty, since
		/// list[0] is read first.
		/// </summary>
		public static Point3d getMinPoint(List<EntityGeometry> list)
		{
			Point3d minPoint = list[0].BndBlock.BasePoint;
			foreach (var block in list)
			{

				Point3d p = block.BndBlock.BasePoint;
				if (p.X < minPoint.X)
					minPoint.X = p.X;
				if (p.Y < minPoint.Y)
					minPoint.Y = p.Y;
				if (p.Z < minPoint.Z)
					minPoint.Z = p.Z;

			}
			return minPoint;
		}

		/// <summary>
		/// Writes the handles in Test.listAfter into the given column of the row's table, replacing
		/// its text, and updates the table entity; ids with low handles 10 and 31 give "0xA;0x1F;".
		/// Returns true when at least one id was written.
		/// </summary>
		public static bool idsToTable(Param param, string column)
		{
			bool isError = false;
			Test.getListAfter();
			var listAfter = Test.listAfter;
			string str = "";
			if (listAfter.Count > 0)
			{
				isError = true;
			}
			foreach (var mcId in listAfter)
			{
				long low = 0;
				McObjectId hi = McObjectId.Null;
				mcId.ToHandle(ref low, ref hi);
				str += $"0x{(low.ToString("X"))};";

			}
			var mcObject = param.Table.GetObject() as McTable;
			mcObject[param.Row, param.Column[column]].Value = str;
			mcObject.DbEntity.Update();
			return isError;
		}
	}
}
