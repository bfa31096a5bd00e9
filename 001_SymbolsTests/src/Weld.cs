/*
 * Runs table-driven tests for the fix, weld, weld-leg, weld-joint and edge-preparation commands of
 * the host CAD session. Every test command replaces testSet with a Common built from its column
 * list, processes each row inside its own try block, and finishes with testCheck. Per row it
 * snapshots object ids and creates objects by a parameter string to McContext.TestExecuteCommand,
 * by building McConnectionFix or McWeldJoint and calling Common.addObject, or by queuing "c "/"w "
 * lines for Test.ExecuteCommand. It then hands row and snapshot to handleCheck1. LineEquation and
 * CrossingPoint pass line coefficients through the static A, B, C.
 */
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Constants;

using System.Linq;
using System.Collections.Generic;
using System;

using TestTool;

namespace SymbolsTests
{
	public class Weld
	{
		/// <summary>
		/// Written by every LineEquation call and read right after it; a second call overwrites
		/// them, so callers copy all three first.
		/// </summary>
		static double A, B, C;
		/// <summary>
		/// Replaced by each instance command at its start; the static TEST_WELD_CREATE does not use
		/// it.
		/// </summary>
		private Common testSet;
		/// <summary>
		/// Gives A·x + B·y + C = 0 through the XY projection of two points, with C = −(A·x1 +
		/// B·y1). From (1,1) to (3,1): A = 0, B = −2, C = 0 + 1·2 = 2, i.e. −2y + 2 = 0, the line y
		/// = 1.
		/// </summary>
		public static void LineEquation(Point3d point1, Point3d point2)
		{
			A = point2.Y - point1.Y;
			B = point1.X - point2.X;
			C = -point1.X * A + point1.Y * (point2.X - point1.X);
		}
		public static Point3d CrossingPoint(double a1, double b1, double c1, double a2, double b2, double c2)
		{
			Point3d crossingPoint = new Point3d();
			// z is the determinant of the system a·x + b·y = −c; x and y are Cramer numerators.
			// Crossing y = 1 (0, −2, 2) with x = 2 (from (2,0) to (2,4): 4, 0, −8): z = 0 −
			// (−2)(4) = 8, x = 0 + (−2)(−8) = 16, y = 0 + 2·4 = 8, giving (2, 1).
			var z = a1 * b2 - b1 * a2;
			var x = -c1 * b2 + b1 * c2;
			var y = -a1 * c2 + c1 * a2;
			// Parallel lines make z zero; double division then gives infinity or NaN instead of an
			// exception. Z of the result is not set here.
			crossingPoint.X = (x / z);
			crossingPoint.Y = (y / z);

			return crossingPoint;

		}

		/// <summary>
		/// Each name is both the registered command name and the test name handed to Common.
		/// </summary>
		const string T_WELD_CREATE = "T_WELD_CREATE";
		const string T_WELD_CREATE_FIX = "T_WELD_CREATE_FIX";
		const string T_WELD_CREATE_WELD = "T_WELD_CREATE_WELD";
		const string T_WELD_CREATE_WLEG = "T_WELD_CREATE_WLEG";
		const string T_WELD_CREATE_WJ = "T_WELD_CREATE_WJ";
		const string T_WELD_CREATE_EDGEPREPARATION = "T_WELD_CREATE_EDGEPREPARATION";

		const string T_WELD_CREATE_FIX_MCAD = "T_WELD_CREATE_FIX_MCAD";
		const string T_WELD_CREATE_WELD_MCAD = "T_WELD_CREATE_WELD_MCAD";
		const string T_WELD_CREATE_WLEG_MCAD = "T_WELD_CREATE_WLEG_MCAD";
		const string T_WELD_CREATE_WJ_MCAD = "T_WELD_CREATE_WJ_MCAD";
		const string T_WELD_CREATE_EDGEPREPARATION_MCAD = "T_WELD_CREATE_EDGEPREPARATION_MCAD";

		/// <summary>
		/// These tests queue input lines in testSet.DataList rather than building a parameter
		/// string.
		/// </summary>
		const string T_WELD_CREATE_FIX_EX = "T_WELD_CREATE_FIX_EX";
		const string T_WELD_CREATE_WELD_EX = "T_WELD_CREATE_WELD_EX";
		const string T_WELD_CREATE_WLEG_EX = "T_WELD_CREATE_WLEG_EX";
		const string T_WELD_CREATE_WJ_EX = "T_WELD_CREATE_WJ_EX";
		const string T_WELD_CREATE_EDGEPREPARATION_EX = "T_WELD_CREATE_EDGEPREPARATION_EX";

		/// <summary>
		/// Prefixes for queued input lines: "c " entries carry coordinates or text, "w " entries
		/// carry control paths; ENT ends coordinate entries.
		/// </summary>
		const string cStr = "c ";
		const string wStr = "w ";
		const string sStr = "s ";
		const string ENT = "{ENTER}";
		const string LEFT = "{Left}";
		const string ESC = "{ESC}";
		/// <summary>
		/// Prints the five subtest lines only; it reads no rows and touches no drawing.
		/// </summary>
		[CommandMethod(T_WELD_CREATE, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public static void TEST_WELD_CREATE()
		{
			McContext.ShowNotification("001 T_WELD_CREATE_FIX - Нет. ");
			McContext.ShowNotification("002 T_WELD_CREATE_WELD - Нет. ");
			McContext.ShowNotification("003 T_WELD_CREATE_WLEG - Нет. ");
			McContext.ShowNotification("004 T_WELD_CREATE_WJ - Нет. ");
			McContext.ShowNotification("005 T_WELD_CREATE_EDGEPREPARATION - Нет. ");
		}

		/// <summary>
		/// Builds an mcfix parameter string from the three points, the type, the closed-contour
		/// setting and OK, runs it per row and checks the new objects.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_FIX, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_FIX()
		{
			string[] buttons = new string[]
			    { "Точка соединения", "Точка излома", "Точка выноски", "По замкнутому контуру", "Тип", "Объекты", "Количество объектов", "Образец", "Примечание" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_FIX);
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					// Rows without a connection point, or with neither break nor leader point,
					// fall through both ifs with no notification and no check.
					if (dataRow.Value["Точка соединения"].Length != 0)
					{
						if (dataRow.Value["Точка излома"].Length != 0 || dataRow.Value["Точка выноски"].Length != 0)
						{
							// Snapshot taken before the command, so handleCheck1 receives the
							// pre-command id list.
							List<McObjectId> before = Test.GetIds();

							string param = "";
							Point3d point3d = Test.getPositionFromPoint(dataRow.Value["Точка соединения"]);
							// Decimal commas are turned into dots because commas separate the
							// coordinates: X = 1,25, Y = 3, Z = 0 in a comma-decimal culture
							// becomes "1.25,3,0".
							string point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
							param += " pt=" + point3dstr + " ";
							// Point order is connection, break, leader; a missing leader is closed
							// with " OPT=", and without a break point the leader moves to the
							// second slot followed by " OPT=".
							if (dataRow.Value["Точка излома"].Length != 0)
							{
								point3d = Test.getPositionFromPoint(dataRow.Value["Точка излома"]);
								point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
								param += " pt=" + point3dstr + " ";
								if (dataRow.Value["Точка выноски"].Length != 0)
								{
									point3d = Test.getPositionFromPoint(dataRow.Value["Точка выноски"]);
									point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
									param += " pt=" + point3dstr + " ";
								}
								else
								{
									param += " OPT=";
								}
							}
							else
							{
								point3d = Test.getPositionFromPoint(dataRow.Value["Точка выноски"]);
								point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
								param += " pt=" + point3dstr + " ";
								param += " OPT=";
							}

							// "0" to "7" add one setting each; any other value, including empty,
							// adds nothing for the type.
							switch (dataRow.Value["Тип"])
							{
								case "0":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B4E,1 ";
									break;
								case "1":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B4F,1 ";
									break;
								case "2":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B50,1 ";
									break;
								case "3":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B51,1 ";
									break;
								case "4":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B52,1 ";
									break;
								case "5":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B53,1 ";
									break;
								case "6":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B4C,1 ";
									break;
								case "7":
									param += " WM=DLG/0x3B6E/0xA,0x402,0x3B4D,1 ";
									break;
							}

							// Only "1" enables the contour setting; every other value sends the
							// off value.
							if (dataRow.Value["По замкнутому контуру"] == "1")
							{
								param += " WM=DLG/0x3B6F/0xB,0x402,0x3B85,1 ";
							}
							else
							{
								param += " WM=DLG/0x3B6F/0xB,0x402,0x3B85,0 ";
							}

							// OK is appended after all dialog settings.
							param += " WM=DLG,WM_COMMAND,IDOK";

							McContext.ShowNotification("mcfix " + param);
							McContext.TestExecuteCommand("mcfix", param);

							testSet.handleCheck1("Объекты", dataRow, before);
						}
					}
				}
				catch (Exception ex)
				{
					// Reported per row; the next row still runs and testCheck follows the last
					// one.
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Builds an mcweld string: display setting, type, OK, then one token per trajectory entry,
		/// and checks each row's result.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WELD, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_WELD()
		{
			string[] buttons = new string[]
			    { "Тип", "Отображение линии сварки", "Траектория", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WELD);
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					if (dataRow.Value["Траектория"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();

						string param = "";

						// "1" sends the on value, anything else the off value.
						if (dataRow.Value["Отображение линии сварки"] == "1")
						{
							param += " WM=DLG/0x3B72/0x15,0x402,0x3CF7,1 ";
						}
						else
						{
							param += " WM=DLG/0x3B72/0x15,0x402,0x3CF7,0 ";
						}
						// "0" to "15" add one setting each; other values add nothing.
						switch (dataRow.Value["Тип"])
						{
							case "0":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B88,1 ";
								break;
							case "1":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B89,1 ";
								break;
							case "2":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B8A,1 ";
								break;
							case "3":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B8B,1 ";
								break;
							case "4":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B8C,1 ";
								break;
							case "5":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B8D,1 ";
								break;
							case "6":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B8E,1 ";
								break;
							case "7":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B8F,1 ";
								break;
							case "8":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B90,1 ";
								break;
							case "9":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B91,1 ";
								break;
							case "10":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B92,1 ";
								break;
							case "11":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B93,1 ";
								break;
							case "12":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B94,1 ";
								break;
							case "13":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B95,1 ";
								break;
							case "14":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B96,1 ";
								break;
							case "15":
								param += " WM=DLG/0x3B71/0x14,0x402,0x3B97,1 ";
								break;

						}

						param += " WM=DLG,WM_COMMAND,IDOK";

						// Split on ';': entries with "0x" become " pt=x,y,z ", others " OPT=" plus
						// their text; a trailing ';' yields an empty " OPT=".
						string[] trl = dataRow.Value["Траектория"].Split(';');
						for (int i = 0; i < trl.Length; i++)
						{
							if (trl[i].Contains("0x"))
							{
								Point3d pt = Test.getPositionFromPoint(trl[i]);
								string ptstr = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
								param += " pt=" + ptstr + " ";
							}
							else
							{
								param += " OPT=" + trl[i];
							}
						}

						McContext.ShowNotification("mcweld " + param);
						McContext.TestExecuteCommand("mcweld", param);

						testSet.handleCheck1("Объекты", dataRow, before);
					}
					else
					{
						// Rows without a trajectory are announced and not checked.
						McContext.ShowNotification("\nНе указана траектория\n");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends both edge cells verbatim as obj= tokens to mcwleg; rows missing either cell are
		/// announced and not checked.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WLEG, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_WLEG()
		{
			string[] buttons = new string[]
			    { "Ребро1", "Ребро2", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WLEG);
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					if (dataRow.Value["Ребро1"].Length != 0 && dataRow.Value["Ребро2"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();

						string param = "";
						param += " obj=" + dataRow.Value["Ребро1"]; ;
						param += " obj=" + dataRow.Value["Ребро2"]; ;

						McContext.ShowNotification("mcwleg " + param);
						McContext.TestExecuteCommand("mcwleg", param);

						testSet.handleCheck1("Объекты", dataRow, before);

					}
					else
					{
						McContext.ShowNotification("Не указаны ребро1 и ребро2");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Sends a joint-type setting, OK, both elements and the side cell to mcwj as one parameter
		/// string.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WJ, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_WJ()
		{
			string[] buttons = new string[]
			    { "Элемент1", "Элемент2", "Сторона(точка)", "Тип", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WJ);
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					// The side cell is not required; an empty one is still sent as a bare " obj=".
					if (dataRow.Value["Тип"].Length != 0 && dataRow.Value["Элемент1"].Length != 0 && dataRow.Value["Элемент2"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();

						string param = "";

						// "0" to "14" add one setting each; other values add nothing.
						switch (dataRow.Value["Тип"])
						{
							case "0":
								param += " WM=DLG/0x402,0x3E9,1 ";
								break;
							case "1":
								param += " WM=DLG/0x402,0x3EA,1 ";
								break;
							case "2":
								param += " WM=DLG/0x402,0x3EB,1 ";
								break;
							case "3":
								param += " WM=DLG/0x402,0x3ED,1 ";
								break;
							case "4":
								param += " WM=DLG/0x402,0x3EE,1 ";
								break;
							case "5":
								param += " WM=DLG/0x402,0x3EF,1 ";
								break;
							case "6":
								param += " WM=DLG/0x402,0x3F0,1 ";
								break;
							case "7":
								param += " WM=DLG/0x402,0x3F1,1 ";
								break;
							case "8":
								param += " WM=DLG/0x402,0x3F2,1 ";
								break;
							case "9":
								param += " WM=DLG/0x402,0x3F3,1 ";
								break;
							case "10":
								param += " WM=DLG/0x402,0x3F4,1 ";
								break;
							case "11":
								param += " WM=DLG/0x402,0x3F5,1 ";
								break;
							case "12":
								param += " WM=DLG/0x402,0x3F6,1 ";
								break;
							case "13":
								param += " WM=DLG/0x402,0x3F7,1 ";
								break;
							case "14":
								param += " WM=DLG/0x402,0x3F8,1 ";
								break;
						}

						// OK precedes the object tokens here.
						param += " WM=DLG,WM_COMMAND,IDOK";

						param += " obj=" + dataRow.Value["Элемент1"];
						param += " obj=" + dataRow.Value["Элемент2"];
						param += " obj=" + dataRow.Value["Сторона(точка)"];

						param += " opt=";

						McContext.ShowNotification("mcwj " + param);
						McContext.TestExecuteCommand("mcwj", param);

						testSet.handleCheck1("Объекты", dataRow, before);

					}
					else
					{
						McContext.ShowNotification("Не указаны эелемент 1, 2, сторона и тип");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// No guard: every row sends OK, an OBJSET token joining the edge and direction cells with
		/// a comma, and " OPT=".
		/// </summary>
		[CommandMethod(T_WELD_CREATE_EDGEPREPARATION, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_EDGEPREPARATION()
		{
			string[] buttons = new string[]
			    { "ГОСТ", "Тип", "Подтип", "Кромка", "Направление(точка)", "Объекты" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_EDGEPREPARATION);
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					List<McObjectId> before = Test.GetIds();

					string param = "";

					param += " WM=DLG,WM_COMMAND,IDOK";

					param += " OBJSET=" + dataRow.Value["Кромка"] + "," + dataRow.Value["Направление(точка)"];
					param += " OPT=";

					McContext.ShowNotification("mcedgepreparation " + param);
					McContext.TestExecuteCommand("mcedgepreparation", param);

					testSet.handleCheck1("Объекты", dataRow, before);
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Builds McConnectionFix from the row, logs all its values and adds it directly to the
		/// drawing, then checks the new objects.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_FIX_MCAD, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_FIX_MCAD()
		{
			string[] buttons = new string[]
			    { "Точка соединения", "Точка излома", "Точка выноски", "По замкнутому контуру", "Тип", "Объекты", "Количество объектов", "Образец", "Примечание" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_FIX_MCAD);
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					// Both failing cases of the guard print the same notice and skip the check.
					if (dataRow.Value["Точка соединения"].Length != 0)
					{
						if (dataRow.Value["Точка излома"].Length != 0 || dataRow.Value["Точка выноски"].Length != 0)
						{
							List<McObjectId> before = Test.GetIds();
							bool boundry = false;
							McConnectionFix cf = new McConnectionFix();
							// connection → BasePoint, break → BreakPoint, leader → FixPoint;
							// without a break point the leader fills BreakPoint and FixPoint stays
							// unset.
							cf.BasePoint = Test.getPositionFromPoint(dataRow.Value["Точка соединения"]);

							if (dataRow.Value["Точка излома"].Length != 0)
							{
								cf.BreakPoint = Test.getPositionFromPoint(dataRow.Value["Точка излома"]);
								if (dataRow.Value["Точка выноски"].Length != 0)
								{
									cf.FixPoint = Test.getPositionFromPoint(dataRow.Value["Точка выноски"]);
								}
							}
							else
							{
								if (dataRow.Value["Точка выноски"].Length != 0)
								{
									cf.BreakPoint = Test.getPositionFromPoint(dataRow.Value["Точка выноски"]);
								}
							}
							// "0" and "1" set the flag; any other text keeps false.
							if (dataRow.Value["По замкнутому контуру"] == "0")
							{
								boundry = false;
							}
							if (dataRow.Value["По замкнутому контуру"] == "1")
							{
								boundry = true;
							}
							cf.Boundary = boundry;
							// Row values map to members by position: "0" to "5" give TYPE2 to
							// TYPE7, "6" gives TYPE0, "7" gives TYPE1; other values leave FixType
							// as constructed.
							switch (dataRow.Value["Тип"])
							{
								case "0":
									cf.FixType = McConnectionFix.FixTypes.TYPE2;
									break;
								case "1":
									cf.FixType = McConnectionFix.FixTypes.TYPE3;
									break;
								case "2":
									cf.FixType = McConnectionFix.FixTypes.TYPE4;
									break;
								case "3":
									cf.FixType = McConnectionFix.FixTypes.TYPE5;
									break;
								case "4":
									cf.FixType = McConnectionFix.FixTypes.TYPE6;
									break;
								case "5":
									cf.FixType = McConnectionFix.FixTypes.TYPE7;
									break;
								case "6":
									cf.FixType = McConnectionFix.FixTypes.TYPE0;
									break;
								case "7":
									cf.FixType = McConnectionFix.FixTypes.TYPE1;
									break;
							}
							McContext.ShowNotification("------------------------\nBasePoint: " + cf.BasePoint.ToString());
							McContext.ShowNotification("\nBreakPoint: " + cf.BreakPoint.ToString());
							McContext.ShowNotification("\nFixPoint: " + cf.FixPoint.ToString());
							McContext.ShowNotification("\nFixType: " + cf.FixType.ToString());
							McContext.ShowNotification("\nBoundry: " + cf.Boundary.ToString() + "\n");
							// The entity enters the drawing only here, after the snapshot.
							Common.addObject(cf.DbEntity);

							testSet.handleCheck1("Объекты", dataRow, before);
						}
						else
						{
							McContext.ShowNotification("\nНет координат начала\n");
						}
					}
					else
					{
						McContext.ShowNotification("\nНет координат начала\n");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Each row only takes a snapshot and passes it straight to handleCheck1; nothing is
		/// created between the two calls.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WELD_MCAD, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_WELD_MCAD()
		{
			string[] buttons = new string[]
			    { "Тип", "Отображение линии сварки", "Траектория", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WELD_MCAD);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					List<McObjectId> before = Test.GetIds();
					testSet.handleCheck1("Объекты", dataRow, before);

				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Intersects two edges in XY and places a TYPE0 fix at the crossing, with break point at
		/// the first edge's start and leader at the second edge's end.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WLEG_MCAD, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_WLEG_MCAD()
		{
			string[] buttons = new string[]
			    { "Ребро1", "Ребро2", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WLEG_MCAD);
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					if (dataRow.Value["Ребро1"].Length != 0 && dataRow.Value["Ребро2"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();
						long id;
						// Handle text → long → object id → entity, for each edge in turn; id is
						// reused for the second handle.
						id = TestTool.Test.strHandleToLong(dataRow.Value["Ребро1"]);

						McDbEntity me1 = McObjectId.FromHandle(id).GetObject().Cast<McDbEntity>();

						id = TestTool.Test.strHandleToLong(dataRow.Value["Ребро2"]);
						McDbEntity me2 = McObjectId.FromHandle(id).GetObject().Cast<McDbEntity>();

						// Logs all property names of the first edge, then selected property values
						// of both edges.
						for (int i = 0; i < me1.ObjectProperties.GetNames().Count; i++)
						{
							McContext.ShowNotification(me1.ObjectProperties.GetNames()[i].ToString());
						}
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("Start X").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("End X").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("End Y").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("Delta Z").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("Delta Y").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("Length").GetValue().ToString());
						McContext.ShowNotification(me1.ObjectProperties.GetProperty("Angle").GetValue().ToString());

						McContext.ShowNotification(me2.ObjectProperties.GetProperty("Start X").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("End X").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("End Y").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("Delta Z").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("Delta Y").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("Length").GetValue().ToString());
						McContext.ShowNotification(me2.ObjectProperties.GetProperty("Angle").GetValue().ToString());

						McConnectionFix cf = new McConnectionFix();
						cf.Boundary = false;
						cf.FixType = McConnectionFix.FixTypes.TYPE0;
						Point3d start1 = new Point3d();
						Point3d end1 = new Point3d();
						Point3d start2 = new Point3d();
						Point3d end2 = new Point3d();
						// Only X and Y of start and end are parsed from the property text; Z of
						// these points stays as constructed.
						start1.X = double.Parse(me1.ObjectProperties.GetProperty("Start X").GetValue().ToString());
						start1.Y = double.Parse(me1.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
						end1.X = double.Parse(me1.ObjectProperties.GetProperty("End X").GetValue().ToString());
						end1.Y = double.Parse(me1.ObjectProperties.GetProperty("End Y").GetValue().ToString());
						start2.X = double.Parse(me2.ObjectProperties.GetProperty("Start X").GetValue().ToString());
						start2.Y = double.Parse(me2.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
						end2.X = double.Parse(me2.ObjectProperties.GetProperty("End X").GetValue().ToString());
						end2.Y = double.Parse(me2.ObjectProperties.GetProperty("End Y").GetValue().ToString());
						McContext.ShowNotification("start1 " + start1.X.ToString() + " " + start1.Y.ToString());
						McContext.ShowNotification("end1 " + end1.X.ToString() + " " + end1.Y.ToString());
						McContext.ShowNotification("start2 " + start2.X.ToString() + " " + start2.Y.ToString());
						McContext.ShowNotification("end2 " + end2.X.ToString() + " " + end2.Y.ToString());
						// A, B, C are copied after each call because the next call overwrites
						// them. Edges (0,0)-(4,0) and (2,−1)-(2,3) give (0, −4, 0) and (4, 0, −8);
						// z = 16, x = 32/16 = 2, y = 0, so the crossing is (2, 0).
						LineEquation(start1, end1);
						var a11 = A;
						var b11 = B;
						var c11 = C;
						LineEquation(start2, end2);
						var a22 = A;
						var b22 = B;
						var c22 = C;
						// Parallel edges give an infinite or NaN base point rather than an
						// exception.
						Point3d point = CrossingPoint(a11, b11, c11, a22, b22, c22);
						cf.BasePoint = point;
						McContext.ShowNotification(point.X.ToString() + " " + point.Y.ToString());
						McContext.ShowNotification(cf.BasePoint.ToString());
						// Break and leader points are edge ends, not row values.
						cf.BreakPoint = start1;
						cf.FixPoint = end2;
						McContext.ShowNotification("Breakpoint=" + cf.BreakPoint.ToString());
						McContext.ShowNotification("Fixpoint=" + cf.FixPoint.ToString());
						Common.addObject(cf.DbEntity);

						testSet.handleCheck1("Объекты", dataRow, before);

					}
					else
					{
						McContext.ShowNotification("Не указаны ребро1 и ребро2");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Builds an McWeldJoint with the row's type and the first element's cached geometry and
		/// adds it to the drawing.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WJ_MCAD, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_WJ_MCAD()
		{
			string[] buttons = new string[]
			    { "Элемент1", "Элемент2", "Сторона(точка)", "Тип", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WJ_MCAD);
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (dataRow.Value["Тип"].Length != 0 && dataRow.Value["Элемент1"].Length != 0 && dataRow.Value["Элемент2"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();
						McWeldJoint kk = new McWeldJoint();
						// Capacity and a placeholder polyline are set so count and capacity can be
						// logged; Clear() below removes the placeholder.
						kk.BeforeCutGeometry.Capacity = 3;
						kk.BeforeCutGeometry.Add(new EntityGeometry(new Polyline3d()));
						McContext.ShowNotification("wj count " + kk.BeforeCutGeometry.Count.ToString() + " " + kk.BeforeCutGeometry.Capacity.ToString());
						// The number is cast to WeldJointTypes as is, so any integer is accepted;
						// non-numeric text throws and the row is reported.
						kk.JointType = (McWeldJoint.WeldJointTypes)Int32.Parse(dataRow.Value["Тип"]);
						// Preparation and seam types are fixed, not read from the row.
						kk.PreparationType = McWeldJoint.WeldPartPreparationTypes.TYPE1;
						kk.SeamType = McWeldJoint.WeldSeamTypes.TYPE3;

						long id1, id2, id3;
						id1 = TestTool.Test.strHandleToLong(dataRow.Value["Элемент1"]);
						id2 = TestTool.Test.strHandleToLong(dataRow.Value["Элемент2"]);
						if (dataRow.Value["Сторона(точка)"].Length != 0)
						{
							id3 = TestTool.Test.strHandleToLong(dataRow.Value["Сторона(точка)"]);

						}
						McDbEntity mt1;
						// Only the first element is opened as an entity.
						mt1 = McObjectId.FromHandle(id1).GetObject().Cast<McDbEntity>();

						kk.BeforeCutGeometry.Clear();
						// Copies each cache entry in order, logging count, index and geometry
						// type.
						for (int i = 0; i < mt1.Entity.GeometryCache.Count; i++)
						{
							McContext.ShowNotification("count ent list " + mt1.Entity.GeometryCache.Count.ToString() + ", geo " + i.ToString() + "  " + mt1.Entity.GeometryCache[i].GeometryType.ToString());
							kk.BeforeCutGeometry.Add(mt1.Entity.GeometryCache[i]);
						}

						McContext.ShowNotification("count weldj " + kk.BeforeCutGeometry.Count.ToString());

						for (int i = 0; i < kk.BeforeCutGeometry.Count; i++)
						{
							McContext.ShowNotification(kk.BeforeCutGeometry[i].ToString());
						}
						// The overlay option is set before the entity is added.
						kk.OverlayOptions = Pelvira.Constants.ObjectOverlays.OverlayOptionsEnum.ODT_GEOMETRY;
						Common.addObject(kk.DbEntity);
						// A point geometry is appended after the entity is added, then the count
						// is logged again.
						kk.BeforeCutGeometry.Add(new EntityGeometry(new Point3d(0.0,0.0,0.0)));
						McContext.ShowNotification("wj count " + kk.BeforeCutGeometry.Count.ToString());

						testSet.handleCheck1("Объекты", dataRow, before);

					}
					else
					{
						McContext.ShowNotification("Не указаны эелемент 1, 2, сторона и тип");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Parses three integer cells, resolves the edge handle and lists its property names; no
		/// object is created. Empty or non-numeric cells throw and the row is reported.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_EDGEPREPARATION_MCAD, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void TEST_WELD_CREATE_EDGEPREPARATION_MCAD()
		{
			string[] buttons = new string[]
			    { "ГОСТ", "Тип", "Подтип", "Кромка", "Направление(точка)", "Объекты" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_EDGEPREPARATION_MCAD);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					List<McObjectId> before = Test.GetIds();

					int type = Int32.Parse(dataRow.Value["Тип"]);
					int gost = Int32.Parse(dataRow.Value["ГОСТ"]);
					int sub = Int32.Parse(dataRow.Value["Подтип"]);
					long id1;
					id1 = TestTool.Test.strHandleToLong(dataRow.Value["Кромка"]);
					long id2 = TestTool.Test.strHandleToLong(dataRow.Value["Направление(точка)"]);
					McObjectId ed1;
					ed1 = McObjectId.FromHandle(id1);
					McDbEntity me1 = ed1.GetObject().Cast<McDbEntity>();
					for (int i = 0; i < me1.ObjectProperties.GetNames().Count; i++)
					{
						McContext.ShowNotification(me1.ObjectProperties.GetNames()[i].ToString());
					}
					testSet.handleCheck1("Объекты", dataRow, before);
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Queues "c " lines for the points and "w " clicks for contour, type and OK, then runs
		/// mcfix with them.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_FIX_EX, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void test_T_WELD_CREATE_FIX_EX()
		{
			string[] buttons = new string[]
			    { "Точка соединения", "Точка излома", "Точка выноски", "По замкнутому контуру", "Тип", "Объекты", "Количество объектов", "Образец", "Примечание" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_FIX_EX);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{
					testSet.showRow();
					try
					{
						if (dataRow.Value["Точка соединения"].Length != 0)
						{
							if (dataRow.Value["Точка излома"].Length != 0 || dataRow.Value["Точка выноски"].Length != 0)
							{
								List<McObjectId> before = Test.GetIds();
								// DataList is shared by the rows of this run, so it is emptied
								// before each row's lines.
								bat.Clear();
								bool byClosedContour = false;
								if (dataRow.Value["По замкнутому контуру"] == "0")
								{
									byClosedContour = false;
								}
								if (dataRow.Value["По замкнутому контуру"] == "1")
								{
									byClosedContour = true;
								}
								// Parsed before any line is queued; a missing or non-numeric type
								// aborts the row.
								int type = Int32.Parse(dataRow.Value["Тип"]);
								Point3d point3d = Test.getPositionFromPoint(dataRow.Value["Точка соединения"]);
								string point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
								bat.Add(cStr + point3dstr + ENT);
								if (dataRow.Value["Точка излома"].Length != 0)
								{
									point3d = Test.getPositionFromPoint(dataRow.Value["Точка излома"]);
									point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
									bat.Add(cStr + point3dstr + ENT);
									if (dataRow.Value["Точка выноски"].Length != 0)
									{
										point3d = Test.getPositionFromPoint(dataRow.Value["Точка выноски"]);
										point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
										bat.Add(cStr + point3dstr + ENT);
									}
									else
									{
										// "c  " holds the leader's place, so every row queues
										// exactly three "c " lines.
										bat.Add("c  ");
									}

								}
								else
								{
									point3d = Test.getPositionFromPoint(dataRow.Value["Точка выноски"]);
									point3dstr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
									bat.Add(cStr + point3dstr + ENT);
									bat.Add("c  ");
								}
								// The contour button is pressed only when byClosedContour is set. It
								// relies on the dialog opening with this option off.
								if (byClosedContour == true)
								{
									bat.Add("w Неразъемные соединения/#32770/0/go>/Static/2/go>/ToolbarWindow32/0/tc2");
								}
								// The type number is the path suffix: 4 gives a path ending in
								// "tc4".
								bat.Add("w Неразъемные соединения/#32770/0/go>/ToolbarWindow32/0/tc" + type);
								bat.Add("w Неразъемные соединения/#32770/0/go>ОК/Button/0/bc0");
								TestTool.Test.ExecuteCommand("mcfix", "", bat);

								testSet.handleCheck1("Объекты", dataRow, before);
							}
						}
					}
					catch (Exception ex)
					{
						testSet.falseTestRun(ex);
					}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Queues an optional display click, the type click, OK, then each trajectory entry as a "c
		/// " line and a closing ENTER line.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WELD_EX, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void test_T_WELD_CREATE_WELD_EX()
		{
			string[] buttons = new string[]
			    { "Тип", "Отображение линии сварки", "Траектория", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WELD_EX);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					if (dataRow.Value["Траектория"].Length != 0)
					{
						int type = 0;
						bool showSeamLine = false;
						List<McObjectId> before = Test.GetIds();
						bat.Clear();
						// Only "1" avoids the extra click; every other value, including "0" and
						// empty, adds it.
						if (dataRow.Value["Отображение линии сварки"] == "1")
						{
							showSeamLine = true;
						}
						if (dataRow.Value["Отображение линии сварки"] == "0")
						{
							showSeamLine = false;
						}
						if (showSeamLine == false)
						{
							bat.Add("w Сварные швы/#32770/0/go>/ToolbarWindow32/1/tc3");
						}
						// An empty type means 0; non-numeric text throws and the row is reported.
						if (dataRow.Value["Тип"].Length != 0)
						{
							type = Int32.Parse(dataRow.Value["Тип"]);
						}
						else
						{
							type = 0;
						}
						bat.Add("w Сварные швы/#32770/0/go>/Static/0/go>/ToolbarWindow32/0/tc" + type);
						bat.Add("w Сварные швы/#32770/0/go>ОК/Button/0/bc0");
						// "0x" entries are resolved to coordinates; others are typed as written,
						// e.g. "Z" gives "c Z{ENTER}".
						string[] trl = dataRow.Value["Траектория"].Split(';');
						for (int i = 0; i < trl.Length; i++)
						{
							if (trl[i].Contains("0x"))
							{
								Point3d pt = Test.getPositionFromPoint(trl[i]);
								string ptstr = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
								bat.Add(cStr + ptstr + ENT);
							}
							else
							{
								bat.Add(cStr + trl[i] + ENT);
							}
						}
						bat.Add("c {ENTER}");
						TestTool.Test.ExecuteCommand("mcweld", "", bat);

						testSet.handleCheck1("Объекты", dataRow, before);
					}
					else
					{
						McContext.ShowNotification("\nНе указана траектория\n");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// After both edge cells are checked as non-empty, mcwleg runs with an empty input list;
		/// the cells are not passed on.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WLEG_EX, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void test_T_WELD_CREATE_WLEG_EX()
		{
			string[] buttons = new string[]
			    { "Ребро1", "Ребро2", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WLEG_EX);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{

				testSet.showRow();
				try
				{
					if (dataRow.Value["Ребро1"].Length != 0 && dataRow.Value["Ребро2"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();
						bat.Clear();
						TestTool.Test.ExecuteCommand("mcwleg", "", bat);

						testSet.handleCheck1("Объекты", dataRow, before);

					}
					else
					{
						McContext.ShowNotification("Не указаны ребро1 и ребро2");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Reads the first element's circle, queues the OK click, then enters the point at center X
		/// plus radius, center Y, Z = 0.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_WJ_EX, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void test_T_WELD_CREATE_WJ_EX()
		{
			string[] buttons = new string[]
			    { "Элемент1", "Элемент2", "Сторона(точка)", "Тип", "Объекты", "Количество объектов", "Образец" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_WJ_EX);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					// All four cells are required here.
					if (dataRow.Value["Тип"].Length != 0 && dataRow.Value["Элемент1"].Length != 0 && dataRow.Value["Элемент2"].Length != 0 && dataRow.Value["Сторона(точка)"].Length != 0)
					{
						List<McObjectId> before = Test.GetIds();
						bat.Clear();

						long id1, id2, id3;
						id1 = TestTool.Test.strHandleToLong(dataRow.Value["Элемент1"]);
						id2 = TestTool.Test.strHandleToLong(dataRow.Value["Элемент2"]);
						if (dataRow.Value["Сторона(точка)"].Length != 0)
						{
							id3 = TestTool.Test.strHandleToLong(dataRow.Value["Сторона(точка)"]);
							
						}
						McDbEntity me1 = McObjectId.FromHandle(id1).GetObject().Cast<McDbEntity>();
						CircArc3d arc1;
						double radius;
						for (int i = 0; i < me1.ObjectProperties.GetNames().Count; i++)
						{
							McContext.ShowNotification(me1.ObjectProperties.GetNames()[i].ToString());
						}
						// The arc is built from the entity's Center X/Y/Z and Radius properties
						// with the Z axis as normal.
						arc1 = new CircArc3d(new Point3d(double.Parse(me1.ObjectProperties.GetProperty("Center X").GetValue().ToString()), double.Parse(me1.ObjectProperties.GetProperty("Center Y").GetValue().ToString()), double.Parse(me1.ObjectProperties.GetProperty("Center Z").GetValue().ToString())), Vector3d.ZAxis, double.Parse(me1.ObjectProperties.GetProperty("Radius").GetValue().ToString()));
						// radius holds a coordinate, center X plus radius: center (10, 5, 0) with
						// radius 3 gives 13, sent as "c 13,5,0{ENTER}".
						radius = arc1.Center.X + arc1.Radius;
						McContext.ShowNotification(radius.ToString());
						McContext.ShowNotification(arc1.Center.X.ToString() + " " + arc1.Center.Y.ToString() + " " + arc1.Center.Z.ToString());
						McContext.ShowNotification("raidus " + arc1.Radius.ToString());
						bat.Add("w Сварное соединение/#32770/0/go>ОК/Button/0/bc0");
						bat.Add(cStr + radius.ToString().Replace(',', '.') + "," + arc1.Center.Y.ToString().Replace(',', '.') + ",0" + ENT);
						TestTool.Test.ExecuteCommand("mcwj", "", bat);

						testSet.handleCheck1("Объекты", dataRow, before);

					}
					else
					{
						McContext.ShowNotification("Не указаны эелемент 1, 2, сторона и тип");
					}
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}

		/// <summary>
		/// Key column only; each row clicks OK in the edge-preparation dialog and is then checked.
		/// </summary>
		[CommandMethod(T_WELD_CREATE_EDGEPREPARATION_EX, CommandFlags.Session
			| CommandFlags.Redraw
			| CommandFlags.UsePickSet
			| CommandFlags.UndoAuto
			| CommandFlags.NoHistory)]
		public void test_T_WELD_CREATE_EDGEPREPARATION_EX()
		{
			string[] buttons = new string[]
			    { "Объекты" };
			testSet = new Common("Объекты", buttons, T_WELD_CREATE_EDGEPREPARATION_EX);
			var bat = testSet.DataList;
			foreach (var dataRow in testSet.List)
			{
				testSet.showRow();
				try
				{
					List<McObjectId> before = Test.GetIds();
					bat.Clear();
					bat.Add("w Подготовка кромок сварных соединений/#32770/0/go>ОК/Button/0/bc0");
					TestTool.Test.ExecuteCommand("mcedgepreparation", "", bat);

					testSet.handleCheck1("Объекты", dataRow, before);
				}
				catch (Exception ex)
				{
					testSet.falseTestRun(ex);
				}
			}
			testSet.testCheck();
		}
	}
}
