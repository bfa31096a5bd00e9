/*
 * Runs table-driven tests of the fix, weld, weld-leg, weld-joint and edge-preparation commands
 * inside the host CAD session. Each test command builds a Common from its column names and walks
 * its rows. For each usable row it snapshots the drawing's object ids, creates objects in one of
 * three ways, then hands the row and snapshot to handleCheck1. The three ways are a parameter
 * string for McContext.TestExecuteCommand, direct construction of McConnectionFix or McWeldJoint
 * followed by Common.addObject, or a list of "c "/"w " input lines for Test.ExecuteCommand. A
 * row's exception goes to falseTestRun and the loop moves on; testCheck runs once after all rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.EditorInput;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.Geometry;
using TestTool;

namespace SymbolsTests
{
    /// <summary>
    /// Each instance command replaces the shared testSet with a fresh Common before its loop, so
    /// every run works on its own row list and ends with its own testCheck.
    /// </summary>
    public class Weld
    {
        /// <summary>
        /// Each name below is used twice: as the command name in CommandMethod and as the test name
        /// passed to the Common constructor, so renaming one changes both.
        /// </summary>
        const string T_WELD_CREATE = "T_WELD_CREATE";

        /// <summary>
        /// These five tests drive the commands through McContext.TestExecuteCommand with one
        /// parameter string built per row.
        /// </summary>
        const string T_WELD_CREATE_FIX = "T_WELD_CREATE_FIX";
        const string T_WELD_CREATE_WELD = "T_WELD_CREATE_WELD";
        const string T_WELD_CREATE_WLEG = "T_WELD_CREATE_WLEG";
        const string T_WELD_CREATE_WJ = "T_WELD_CREATE_WJ";
        const string T_WELD_CREATE_EDGEPREPARATION = "T_WELD_CREATE_EDGEPREPARATION";

        /// <summary>
        /// The _MCAD tests run no command string; the FIX, WLEG and WJ ones build objects through
        /// the API and add them to the drawing themselves.
        /// </summary>
        const string T_WELD_CREATE_FIX_MCAD = "T_WELD_CREATE_FIX_MCAD";
        const string T_WELD_CREATE_WELD_MCAD = "T_WELD_CREATE_WELD_MCAD";
        const string T_WELD_CREATE_WLEG_MCAD = "T_WELD_CREATE_WLEG_MCAD";
        const string T_WELD_CREATE_WJ_MCAD = "T_WELD_CREATE_WJ_MCAD";
        const string T_WELD_CREATE_EDGEPREPARATION_MCAD = "T_WELD_CREATE_EDGEPREPARATION_MCAD";

        /// <summary>
        /// The _EX tests fill testSet.DataList with "c " and "w " input lines and run the command
        /// with Test.ExecuteCommand, passing an empty second argument.
        /// </summary>
        const string T_WELD_CREATE_FIX_EX = "T_WELD_CREATE_FIX_EX";
        const string T_WELD_CREATE_WELD_EX = "T_WELD_CREATE_WELD_EX";
        const string T_WELD_CREATE_WLEG_EX = "T_WELD_CREATE_WLEG_EX";
        const string T_WELD_CREATE_WJ_EX = "T_WELD_CREATE_WJ_EX";
        const string T_WELD_CREATE_EDGEPREPARATION_EX = "T_WELD_CREATE_EDGEPREPARATION_EX";

        //symbols
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        /// <summary>
        /// ENT closes each coordinate or text entry, e.g. "c " + "1.5,2,0" + ENT gives "c
        /// 1.5,2,0{ENTER}".
        /// </summary>
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";

        /// <summary>
        /// LineEquation writes all three on every call and the caller must copy them before calling
        /// again, since the second call overwrites the first line's coefficients.
        /// </summary>
        static double A, B, C;


        /// <summary>
        /// Computes the line A·x + B·y + C = 0 through two points, using only X and Y. For (0,0)
        /// and (2,2): A = 2, B = −2, C = 0, i.e. 2x − 2y = 0. Identical points give A = B = C = 0,
        /// which later makes CrossingPoint divide zero by zero.
        /// </summary>
        public static void LineEquation(Point3d point1, Point3d point2)//Уравнение прямой по точкам
        {

            A = point2.Y - point1.Y;
            B = point1.X - point2.X;
            // C equals −(A·x1 + B·y1), because x2 − x1 is −B; this is what makes point1 satisfy
            // the equation. For (0,2) and (2,0): A = −2, B = −2, C = 0 + 2·2 = 4.
            C = -point1.X * A + point1.Y * (point2.X - point1.X);

        }
        //расчет точки пересечения прямых
        public static Point3d CrossingPoint(double a1, double b1, double c1, double a2, double b2, double c2)
        {
            Point3d xy;
            xy = new Point3d();
            // Solves the two equations by Cramer's rule, each read as a·x + b·y = −c. Parallel or
            // identical lines give det = 0; double division then yields infinity or NaN instead of
            // throwing, and that value is returned as the point.
            double det = a1 * b2 - b1 * a2;
            double detX = -c1 * b2 + b1 * c2;
            double detY = -a1 * c2 + c1 * a2;
            // With 2x − 2y = 0 and −2x − 2y + 4 = 0: det = −4 − 4 = −8, detX = 0 + (−2)(4) = −8,
            // detY = −8 + 0 = −8, so the point is (1, 1). Only X and Y are set; Z stays as the new
            // Point3d was built.
            xy.X = detX / det;
            xy.Y = detY / det;
            return xy;
        }

        /// <summary>
        /// Only prints five numbered lines, one per subtest name; it reads no rows and touches no
        /// drawing.
        /// </summary>
        [CommandMethod(T_WELD_CREATE, CommandFlags.NoUndoMarker |
                                      CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public static void TEST_WELD_CREATE()
        {
            McContext.ShowNotification("001 T_WELD_CREATE_FIX - Нет. ");            
            McContext.ShowNotification("002 T_WELD_CREATE_WELD - Нет. ");            
            McContext.ShowNotification("003 T_WELD_CREATE_WLEG - Нет. ");           
            McContext.ShowNotification("004 T_WELD_CREATE_WJ - Нет. ");            
            McContext.ShowNotification("005 T_WELD_CREATE_EDGEPREPARATION - Нет. ");
        }

        /// <summary>
        /// Holds the Common of whichever test command is running; each test method assigns a new
        /// one before its loop and calls testCheck on it at the end.
        /// </summary>
        Common testSet;

        /// <summary>
        /// For each row, turns the connection, break and leader points into an mcfix parameter
        /// string, adds the type and closed-contour settings and the OK action, runs it, then
        /// checks the new objects.
        /// </summary>
        [CommandMethod(T_WELD_CREATE_FIX, CommandFlags.NoUndoMarker |
                                 CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_FIX()
        {
            // Every key looked up in row.Value below is one of these names, plus "Объекты", which
            // is also the key column handed to Common and handleCheck1.
            string[] pars = { "Точка соединения", "Точка излома", "Точка выноски", "По замкнутому контуру", "Тип", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_FIX);
            // An exception inside the try block is caught and reported by falseTestRun, so the
            // loop goes on to the next row and testCheck still runs after the last one.
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    
                    // A row needs the connection point and at least one of the break and leader
                    // points; otherwise it is skipped without any notification or check.
                    if ((row.Value["Точка соединения"].Length != 0) && ((row.Value["Точка излома"].Length != 0) || (row.Value["Точка выноски"].Length != 0)))
                    {
                        // Id snapshot taken before the command, so handleCheck1 receives the
                        // drawing's object list from before this row's objects exist.
                        List<McObjectId> bef = Test.GetIds();
                        string strToExec = "";
                        Point3d pt;
                        string pts;
                        pt = Test.getPositionFromPoint(row.Value["Точка соединения"]);
                        // A decimal comma is turned into a dot because commas separate the three
                        // coordinates: X = 1,5, Y = 2, Z = 0 in a comma-decimal culture becomes
                        // "1.5,2,0".
                        pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        strToExec += " pt=" + pts + " ";


                        // Points go in the order connection, break, leader. If only the leader is
                        // missing, " OPT=" follows the break point; with no break point, the
                        // leader takes the second slot and " OPT=" follows it.
                        if (row.Value["Точка излома"].Length != 0)
                        {
                            pt = Test.getPositionFromPoint(row.Value["Точка излома"]);
                            pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            strToExec += " pt=" + pts + " ";

                            if (row.Value["Точка выноски"].Length != 0)
                            {
                                pt = Test.getPositionFromPoint(row.Value["Точка выноски"]);
                                pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                strToExec += " pt=" + pts + " ";
                            }
                            else
                            {
                                strToExec += " OPT=";
                            }
                        }
                        else
                        {
                            // Reached only when a leader point exists, because the guard above
                            // required break or leader.
                            pt = Test.getPositionFromPoint(row.Value["Точка выноски"]);
                            pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            strToExec += " pt=" + pts + " ";
                            strToExec += " OPT=";
                        }

                       


                        // Values "0" to "7" each append one dialog setting; any other value,
                        // including an empty cell, appends nothing for the type.
                        switch (row.Value["Тип"])
                        {
                            case "0": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B4E,1 "; break;
                            case "1": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B4F,1 "; break;
                            case "2": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B50,1 "; break;
                            case "3": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B51,1 "; break;
                            case "4": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B52,1 "; break;
                            case "5": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B53,1 "; break;
                            case "6": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B4C,1 "; break;
                            case "7": strToExec += " WM=DLG/0x3B6E/0xA,0x402,0x3B4D,1 "; break;

                        }
                     

                        // Only the exact text "1" turns the closed-contour setting on; "0", an
                        // empty cell or anything else sends the off value.
                        if (row.Value["По замкнутому контуру"] == "1")
                        {
                            strToExec += " WM=DLG/0x3B6F/0xB,0x402,0x3B85,1 "; 
                        }
                        else
                        {
                            strToExec += " WM=DLG/0x3B6F/0xB,0x402,0x3B85,0 "; //-без замыкания

                        }
                        
                        // The OK action goes last, after every dialog setting in the string.
                        strToExec += " WM=DLG,WM_COMMAND,IDOK";

                        // Echoes the exact command text before it runs, so a failing row can be
                        // matched to the parameters that were sent.
                        McContext.ShowNotification("mcfix " + strToExec);

                        McContext.TestExecuteCommand("mcfix", strToExec);

                        // Passes the key column, the row and the snapshot taken before the
                        // command.
                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else continue;
                }
                catch (Exception ex)
                {
                    // Reports this row's exception; the loop then continues with the next row.
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        /// <summary>
        /// Builds an mcweld string per row: line-display setting, weld type, OK, then the
        /// trajectory entries, and checks the result.
        /// </summary>
        [CommandMethod(T_WELD_CREATE_WELD, CommandFlags.NoUndoMarker |
                         CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_WELD()
        {
            string[] pars = { "Тип", "Отображение линии сварки", "Траектория", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WELD);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Rows without a trajectory are announced and skipped without a check.
                    if (row.Value["Траектория"].Length != 0)
                    {
                        List<McObjectId> bef = Test.GetIds();
                        Point3d pt;
                        string pts;

                        string strToExec = "";

                        // "1" sends the on value; every other value, including an empty cell,
                        // sends 0.
                        if (row.Value["Отображение линии сварки"] == "1")
                        {
                            strToExec += " WM=DLG/0x3B72/0x15,0x402,0x3CF7,1 ";
                        }
                        else
                        {
                            strToExec += " WM=DLG/0x3B72/0x15,0x402,0x3CF7,0 "; //-отобразить только граф представление
                        }

                 

                        // Types "0" to "15" map to one setting each; other values add no type
                        // token.
                        switch (row.Value["Тип"])
                        {
                            case "0": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B88,1 "; break;
                            case "1": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B89,1 "; break;
                            case "2": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B8A,1 "; break;
                            case "3": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B8B,1 "; break;
                            case "4": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B8C,1 "; break;
                            case "5": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B8D,1 "; break;
                            case "6": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B8E,1 "; break;
                            case "7": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B8F,1 "; break;
                            case "8": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B90,1 "; break;
                            case "9": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B91,1 "; break;
                            case "10": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B92,1 "; break;
                            case "11": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B93,1 "; break;
                            case "12": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B94,1 "; break;
                            case "13": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B95,1 "; break;
                            case "14": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B96,1 "; break;
                            case "15": strToExec += " WM=DLG/0x3B71/0x14,0x402,0x3B97,1 "; break;
                        }
                        // Here OK comes before the trajectory, so all dialog settings and the OK
                        // action precede the points in the string.
                        strToExec += " WM=DLG,WM_COMMAND,IDOK";

                        // Entries are split on ';'. An entry containing "0x" is resolved with
                        // getPositionFromPoint and sent as " pt=x,y,z "; any other entry is sent
                        // as " OPT=" plus its text, e.g. "Z" gives " OPT=Z". A trailing ';' adds
                        // an empty " OPT=".
                        string[] traj = row.Value["Траектория"].Split(';');
                        for (int j = 0; j < traj.Length; j++)
                        {
                            if (traj[j].Contains("0x") == true)
                            {
                                pt = Test.getPositionFromPoint(traj[j]);
                                pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                strToExec += " pt=" + pts + " ";
                            }
                            else
                            {
                                strToExec += " OPT=" + traj[j];
                            }
                        }



                        McContext.ShowNotification("mcweld " + strToExec);

                        McContext.TestExecuteCommand("mcweld", strToExec);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("\nНе указана траектория\n");
                        continue;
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
        /// Passes the two edge cells to mcwleg as obj= tokens and checks the new objects.
        /// </summary>
        [CommandMethod(T_WELD_CREATE_WLEG, CommandFlags.NoUndoMarker |
                       CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_WLEG()
        {
            string[] pars = { "Ребро1", "Ребро2", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WLEG);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Ребро1"].Length != 0 && row.Value["Ребро2"].Length != 0)
                    {
                        List<McObjectId> bef = Test.GetIds();
                        string strToExec = "";

                        // Cell values are passed verbatim; no handle conversion or point lookup
                        // happens here.
                        strToExec += " obj=" + row.Value["Ребро1"];
                        strToExec += " obj=" + row.Value["Ребро2"];
                        McContext.ShowNotification("mcwleg " + strToExec);

                        McContext.TestExecuteCommand("mcwleg", strToExec);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        // Shown when either edge cell is empty; the row is then skipped.
                        McContext.ShowNotification("Не указаны ребро1 и ребро2");
                        continue;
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
        /// Runs mcwj with a joint-type setting, OK, then both elements and the side cell as obj=
        /// tokens.
        /// </summary>
        [CommandMethod(T_WELD_CREATE_WJ, CommandFlags.NoUndoMarker |
                                        CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_WJ()
        {
            string[] pars = { "Элемент1", "Элемент2", "Сторона(точка)", "Тип", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WJ);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    
                    // The side cell is not part of this guard; an empty side still produces a bare
                    // " obj=" token below.
                    if ((row.Value["Тип"].Length != 0) && (row.Value["Элемент1"].Length != 0) && (row.Value["Элемент2"].Length != 0))
                    {
                        List<McObjectId> bef = Test.GetIds();
                        string strToExec = "";

                        // Types "0" to "14" map to one setting each; other values add no type
                        // token.
                        switch (row.Value["Тип"])
                        {
                            case "0": strToExec += " WM=DLG/0x402,0x3E9,1 "; break;
                            case "1": strToExec += " WM=DLG/0x402,0x3EA,1 "; break;
                            case "2": strToExec += " WM=DLG/0x402,0x3EB,1 "; break;
                            case "3": strToExec += " WM=DLG/0x402,0x3ED,1 "; break;
                            case "4": strToExec += " WM=DLG/0x402,0x3EE,1 "; break;
                            case "5": strToExec += " WM=DLG/0x402,0x3EF,1 "; break;
                            case "6": strToExec += " WM=DLG/0x402,0x3F0,1 "; break;
                            case "7": strToExec += " WM=DLG/0x402,0x3F1,1 "; break;
                            case "8": strToExec += " WM=DLG/0x402,0x3F2,1 "; break;
                            case "9": strToExec += " WM=DLG/0x402,0x3F3,1 "; break;
                            case "10": strToExec += " WM=DLG/0x402,0x3F4,1 "; break;
                            case "11": strToExec += " WM=DLG/0x402,0x3F5,1 "; break;
                            case "12": strToExec += " WM=DLG/0x402,0x3F6,1 "; break;
                            case "13": strToExec += " WM=DLG/0x402,0x3F7,1 "; break;
                            case "14": strToExec += " WM=DLG/0x402,0x3F8,1 "; break;
                        }

                        // OK comes before the three object tokens, as in the weld test.
                        strToExec += " WM=DLG,WM_COMMAND,IDOK";

                        strToExec += " obj=" + row.Value["Элемент1"];
                        strToExec += " obj=" + row.Value["Элемент2"];
                        strToExec += " obj=" + row.Value["Сторона(точка)"];
                        strToExec += " opt=";

                        McContext.ShowNotification("mcwj " + strToExec);

                        McContext.TestExecuteCommand("mcwj", strToExec);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны эелемент 1, 2, сторона и тип");
                        continue;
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
        /// Runs mcedgepreparation for every row with OK and the edge and direction cells; there is
        /// no guard, so empty cells are sent as they are.
        /// </summary>
        [CommandMethod(T_WELD_CREATE_EDGEPREPARATION, CommandFlags.NoUndoMarker |
                                CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_EDGEPREPARATION()
        {
            string[] pars = { "ГОСТ", "Тип", "Подтип", "Кромка", "Направление(точка)", "Объекты" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_EDGEPREPARATION);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> bef = Test.GetIds();
                    string strToExec = "";

                    strToExec += " WM=DLG,WM_COMMAND,IDOK";

                    // Edge and direction are joined with a comma into one OBJSET token, e.g. cells
                    // "A" and "B" give " OBJSET=A,B".
                    strToExec += " OBJSET=" + row.Value["Кромка"] + "," + row.Value["Направление(точка)"];
                    strToExec += " OPT=";

                    McContext.ShowNotification("mcedgepreparation " + strToExec);

                    McContext.TestExecuteCommand("mcedgepreparation", strToExec);

                    testSet.handleCheck1("Объекты", row, bef);
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }



        //PELVIRA// /////////////////////////////////////////////////////

        [CommandMethod(T_WELD_CREATE_FIX_MCAD, CommandFlags.NoUndoMarker |
                                 CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_FIX_MCAD()
        {
            // Builds an McConnectionFix directly from the row's points, type and contour flag,
            // adds its entity to the drawing, then checks the new objects.
            string[] pars = { "Точка соединения", "Точка излома", "Точка выноски", "По замкнутому контуру", "Тип", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_FIX_MCAD);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Same guard as the command-driven fix test, but here a failing row is
                    // announced before it is skipped.
                    if ((row.Value["Точка соединения"].Length != 0) && ((row.Value["Точка излома"].Length != 0) || (row.Value["Точка выноски"].Length != 0)))
                    {
                        List<McObjectId> bef = Test.GetIds();

                        bool boundry = false;

                        McConnectionFix fix = new McConnectionFix();

                        // Mapping: connection → BasePoint, break → BreakPoint, leader → FixPoint;
                        // with no break point the leader goes to BreakPoint and FixPoint is not
                        // set.
                        fix.BasePoint = Test.getPositionFromPoint(row.Value["Точка соединения"]);
                        if (row.Value["Точка излома"].Length != 0)
                        {
                            fix.BreakPoint = Test.getPositionFromPoint(row.Value["Точка излома"]);

                            if (row.Value["Точка выноски"].Length != 0)
                            {
                                fix.FixPoint = Test.getPositionFromPoint(row.Value["Точка выноски"]);
                            }

                        }
                        else if (row.Value["Точка выноски"].Length != 0)
                        {
                            fix.BreakPoint = Test.getPositionFromPoint(row.Value["Точка выноски"]);
                        }



                        // "0" and "1" set the flag; any other value keeps the false it started
                        // with.
                        if (row.Value["По замкнутому контуру"] == "0")
                        {
                            boundry = false;
                        }
                        if (row.Value["По замкнутому контуру"] == "1")
                        {
                            boundry = true;
                        }

                        fix.Boundary = boundry;


                        // "0" to "7" pick a FixType member by name; another value leaves FixType
                        // as the new McConnectionFix holds it.
                        switch (row.Value["Тип"])
                        {
                            case "0": fix.FixType = McConnectionFix.FixTypes.SingleDashDot; break;
                            case "1": fix.FixType = McConnectionFix.FixTypes.SingleDash; break;
                            case "2": fix.FixType = McConnectionFix.FixTypes.Dash; break;
                            case "3": fix.FixType = McConnectionFix.FixTypes.DashThreeDot; break;
                            case "4": fix.FixType = McConnectionFix.FixTypes.DashThreeDotTwoLineFromStartEnd; break;
                            case "5": fix.FixType = McConnectionFix.FixTypes.DashTwoDot; break;
                            case "6": fix.FixType = McConnectionFix.FixTypes.MandrelStarter; break;
                            case "7": fix.FixType = McConnectionFix.FixTypes.DoubleDash; break;
                        }

                        // Logs every value the fix will be created with, including FixPoint even
                        // when no cell set it.
                        McContext.ShowNotification("------------------------\nBasePoint: " + fix.BasePoint.ToString());
                        McContext.ShowNotification("\nBreakPoint: " + fix.BreakPoint.ToString());
                        McContext.ShowNotification("\nFixPoint: " + fix.FixPoint.ToString());
                        McContext.ShowNotification("\nFixType: " + fix.FixType.ToString());
                        McContext.ShowNotification("\nBoundry: " + fix.Boundary.ToString() + "\n");

                        // The object enters the drawing only here, after the snapshot above was
                        // taken.
                        TestTool.Common.addObject(fix.DbEntity);//добавление в чертеж

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("\nНет координат начала\n");
                        continue;
                    }


                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        [CommandMethod(T_WELD_CREATE_WELD_MCAD, CommandFlags.NoUndoMarker |
                         CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_WELD_MCAD()
        {
            // Each row only takes a snapshot and passes it straight to handleCheck1; nothing is
            // created between the two calls.
            string[] pars = { "Тип", "Отображение линии сварки", "Траектория", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WELD_MCAD);
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> bef = Test.GetIds();


                    testSet.handleCheck1("Объекты", row, bef);
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_WELD_CREATE_WLEG_MCAD, CommandFlags.NoUndoMarker |
                       CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_WLEG_MCAD()
        {
            // Reads two edge entities by handle, intersects their lines in XY, and adds a fix at
            // that point with the first edge's start as break point and the second edge's end as
            // leader point.
            string[] pars = { "Ребро1", "Ребро2", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WLEG_MCAD);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Ребро1"].Length != 0 && row.Value["Ребро2"].Length != 0)
                    {
                        List<McObjectId> bef = Test.GetIds();
                        // The cells hold handles as text; strHandleToLong turns each into the
                        // number McObjectId.FromHandle takes.
                        long hnd1 = Test.strHandleToLong(row.Value["Ребро1"]);
                        long hnd2 = Test.strHandleToLong(row.Value["Ребро2"]);
                        McDbEntity en1;
                        McDbEntity en2;
                        McObjectId pline1Id = McObjectId.FromHandle(hnd1);
                        // Both edges are opened as McDbEntity before any property is read, so
                        // their ObjectProperties can be queried by name below.
                        en1 = pline1Id.GetObject().Cast<McDbEntity>();
                        McObjectId pline2Id = McObjectId.FromHandle(hnd2);
                        en2 = pline2Id.GetObject().Cast<McDbEntity>();



                        // Lists every property name of the first edge; GetNames() is called again
                        // on each pass of the loop.
                        for (int i = 0; i < en1.ObjectProperties.GetNames().Count; i++)
                        {
                            McContext.ShowNotification(en1.ObjectProperties.GetNames()[i].ToString());
                        }

                        // These reads only log values; the parsing below reads the same named
                        // properties again.
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("Start X").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("End X").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("End Y").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("Delta Z").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("Delta Y").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("Length").GetValue().ToString());
                        McContext.ShowNotification(en1.ObjectProperties.GetProperty("Angle").GetValue().ToString());

                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("Start X").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("End X").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("End Y").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("Delta Z").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("Delta Y").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("Length").GetValue().ToString());
                        McContext.ShowNotification(en2.ObjectProperties.GetProperty("Angle").GetValue().ToString());

                        // Boundary and type are fixed here rather than taken from the row.
                        McConnectionFix fix = new McConnectionFix();

                        fix.Boundary = false;
                        fix.FixType = McConnectionFix.FixTypes.MandrelStarter;

                        Point3d start1, end1, start2, end2;
                        start1 = new Point3d();
                        end1 = new Point3d();
                        start2 = new Point3d();
                        end2 = new Point3d();

                        // Each value is turned into text and parsed back as a double; only X and Y
                        // are taken, so the line math works in the XY plane.
                        start1.X = Double.Parse(en1.ObjectProperties.GetProperty("Start X").GetValue().ToString());
                        start1.Y = Double.Parse(en1.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
                        end1.X = Double.Parse(en1.ObjectProperties.GetProperty("End X").GetValue().ToString());
                        end1.Y = Double.Parse(en1.ObjectProperties.GetProperty("End Y").GetValue().ToString());
                        start2.X = Double.Parse(en2.ObjectProperties.GetProperty("Start X").GetValue().ToString());
                        start2.Y = Double.Parse(en2.ObjectProperties.GetProperty("Start Y").GetValue().ToString());
                        end2.X = Double.Parse(en2.ObjectProperties.GetProperty("End X").GetValue().ToString());
                        end2.Y = Double.Parse(en2.ObjectProperties.GetProperty("End Y").GetValue().ToString());

                        McContext.ShowNotification("start1 " + start1.X.ToString() + " " + start1.Y.ToString());
                        McContext.ShowNotification("end1 " + end1.X.ToString() + " " + end1.Y.ToString());

                        McContext.ShowNotification("start2 " + start2.X.ToString() + " " + start2.Y.ToString());
                        McContext.ShowNotification("end2 " + end2.X.ToString() + " " + end2.Y.ToString());


                        double a1, b1, c1, a2, b2, c2;

                        Point3d crossPt;

                        // Order matters: A, B, C are copied after each call because the second
                        // LineEquation call overwrites them. Edges (0,0)-(2,2) and (0,2)-(2,0)
                        // give (2, −2, 0) and (−2, −2, 4), crossing at (1, 1).
                        LineEquation(start1, end1);
                        a1 = A;
                        b1 = B;
                        c1 = C;
                        LineEquation(start2, end2);
                        a2 = A;
                        b2 = B;
                        c2 = C;

                        // Parallel edges make det zero, so BasePoint becomes infinite or NaN
                        // rather than raising an error.
                        crossPt = CrossingPoint(a1, b1, c1, a2, b2, c2);

                        fix.BasePoint = crossPt;
                        McContext.ShowNotification(crossPt.X.ToString() + " " + crossPt.Y.ToString());
                        McContext.ShowNotification(fix.BasePoint.ToString());
                        // Break and leader points come straight from edge ends: the start of the
                        // first edge and the end of the second, not from row cells.
                        fix.BreakPoint = start1;
                        fix.FixPoint = end2;
                        McContext.ShowNotification("Breakpoint=" + fix.BreakPoint.ToString());
                        McContext.ShowNotification("Fixpoint=" + fix.FixPoint.ToString());
                        TestTool.Common.addObject(fix.DbEntity);//добавление в чертеж
                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны ребро1 и ребро2");
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_WELD_CREATE_WJ_MCAD, CommandFlags.NoUndoMarker |
                                        CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_WJ_MCAD()
        {
            // Builds an McWeldJoint with the row's joint type, fills its before-cut geometry from
            // the first element's geometry cache, and adds it to the drawing.
            string[] pars = { "Элемент1", "Элемент2", "Сторона(точка)", "Тип", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WJ_MCAD);
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if ((row.Value["Тип"].Length != 0) && (row.Value["Элемент1"].Length != 0) && (row.Value["Элемент2"].Length != 0))
                    {
                        List<McObjectId> bef = Test.GetIds();

                       
                        McWeldJoint wj = new McWeldJoint();

                        // A placeholder empty polyline is added so count and capacity can be
                        // logged; Clear() below removes it.
                        wj.BeforeCutGeometry.Capacity = 3;
                        wj.BeforeCutGeometry.Add(new EntityGeometry(new Polyline3d()));
                        McContext.ShowNotification("wj count " + wj.BeforeCutGeometry.Count.ToString() + " " + wj.BeforeCutGeometry.Capacity.ToString());

                        // The cell must be an integer; the number is cast to WeldJointTypes as is,
                        // so a value with no named member is still accepted. Non-numeric text
                        // makes int.Parse throw and the row is reported.
                        wj.JointType = (McWeldJoint.WeldJointTypes)int.Parse(row.Value["Тип"]);
                                   
                        // Preparation and seam types are fixed, not read from the row.
                        wj.PreparationType = McWeldJoint.WeldPartPreparationTypes.None;
                        wj.SeamType = McWeldJoint.WeldSeamTypes.TwoLayerBackside;

                        

                        long hnd1 = Test.strHandleToLong(row.Value["Элемент1"]);
                        long hnd2 = Test.strHandleToLong(row.Value["Элемент2"]);
                        if (row.Value["Сторона(точка)"].Length != 0)
                        {
                            long hnd3 = Test.strHandleToLong(row.Value["Сторона(точка)"]);
                        }



                        // Only the first element's handle is opened as an entity in this method.
                        McDbEntity en1;
                        McObjectId pline1Id = McObjectId.FromHandle(hnd1);
                        en1 = pline1Id.GetObject().Cast<McDbEntity>();


                        
                        // Clearing drops the placeholder, so the list then holds exactly the
                        // entries copied from the cache.
                        wj.BeforeCutGeometry.Clear();
                        
						// Each cached geometry entry of the first element is logged with its type
						// and appended in cache order.
						for (int i = 0; i < en1.Entity.GeometryCache.Count; i++)
						{
							McContext.ShowNotification("count ent list " + en1.Entity.GeometryCache.Count.ToString() + ", geo " + i.ToString() + "  " + en1.Entity.GeometryCache[i].GeometryType.ToString());
						   wj.BeforeCutGeometry.Add(en1.Entity.GeometryCache[i]);
						}
						McContext.ShowNotification("count weldj " + wj.BeforeCutGeometry.Count.ToString());

						for (int e = 0; e < wj.BeforeCutGeometry.Count; e++)
						{
							McContext.ShowNotification(wj.BeforeCutGeometry[e].ToString());
						}

                       
                        // The overlay option is set before the entity is added to the drawing.
                        wj.OverlayOptions = Pelvira.Constants.ObjectOverlays.OverlayOptionsEnum.TracingLine;
                        TestTool.Common.addObject(wj.DbEntity);//добавление в чертеж
                        // This point geometry is appended after addObject, and the count is logged
                        // once more.
                        wj.BeforeCutGeometry.Add(new EntityGeometry(new Point3d(0.0, 0.0, 0.0)));
                        McContext.ShowNotification("wj count " + wj.BeforeCutGeometry.Count.ToString());
                        testSet.handleCheck1("Объекты", row, bef);

                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны эелемент 1, 2, сторона и тип");
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_WELD_CREATE_EDGEPREPARATION_MCAD, CommandFlags.NoUndoMarker |
                                CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void TEST_WELD_CREATE_EDGEPREPARATION_MCAD()
        {
            // Parses ГОСТ, type and subtype as integers and resolves both handles, then lists the
            // edge entity's property names; nothing is created. An empty or non-numeric cell makes
            // int.Parse throw, and the row is reported.
            string[] pars = { "ГОСТ", "Тип", "Подтип", "Кромка", "Направление(точка)", "Объекты" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_EDGEPREPARATION_MCAD);
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> bef = Test.GetIds();


                    int type = int.Parse(row.Value["Тип"]);
                    int gost = int.Parse(row.Value["ГОСТ"]);
                    int subtype = int.Parse(row.Value["Подтип"]);

                    long hnd = Test.strHandleToLong(row.Value["Кромка"]);
                    long hnd2 = Test.strHandleToLong(row.Value["Направление(точка)"]);

                    // Only the edge handle is opened as an entity; its property names are printed
                    // one per notification.
                    McObjectId entId = McObjectId.FromHandle(hnd);
                    McDbEntity en = entId.GetObject().Cast<McDbEntity>();

                    for (int i = 0; i < en.ObjectProperties.GetNames().Count; i++)
                    {
                        McContext.ShowNotification(en.ObjectProperties.GetNames()[i].ToString());
                    }


                    testSet.handleCheck1("Объекты", row, bef);
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }



        /// <summary>
        /// Scripts mcfix through input lines: points as "c " entries, then "w " clicks for contour,
        /// type and OK.
        /// </summary>
        [CommandMethod(T_WELD_CREATE_FIX_EX, CommandFlags.NoUndoMarker |
                                    CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void test_T_WELD_CREATE_FIX_EX()
        {
            string[] pars = { "Точка соединения", "Точка излома", "Точка выноски", "По замкнутому контуру", "Тип", "Объекты", "Количество объектов", "Образец", "Примечание" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_FIX_EX);
            // The list belongs to testSet and is reused across rows, which is why it is cleared
            // before each row's lines are added.
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if ((row.Value["Точка соединения"].Length != 0) && ((row.Value["Точка излома"].Length != 0) || (row.Value["Точка выноски"].Length != 0)))
                    {
                        List<McObjectId> bef = Test.GetIds();
                        data.Clear();

                        Point3d pt;
                        string pts;
                        int type;
                        bool boundry = false;


                        if (row.Value["По замкнутому контуру"] == "0")
                        {
                            boundry = false;
                        }
                        if (row.Value["По замкнутому контуру"] == "1")
                        {
                            boundry = true;
                        }

                        // Parsed before the points, so a missing or non-numeric type aborts the
                        // row before any input line is queued.
                        type = int.Parse(row.Value["Тип"]);

                        pt = Test.getPositionFromPoint(row.Value["Точка соединения"]);
                        pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                        // The connection point is always the first queued line.
                        data.Add(cStr + pts + ENT);

                        if (row.Value["Точка излома"].Length != 0)
                        {
                            pt = Test.getPositionFromPoint(row.Value["Точка излома"]);
                            pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            data.Add(cStr + pts + ENT);

                            if (row.Value["Точка выноски"].Length != 0)
                            {
                                pt = Test.getPositionFromPoint(row.Value["Точка выноски"]);
                                pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                data.Add(cStr + pts + ENT);
                            }
                            else
                            {
                                // This entry with no coordinates holds the leader's place, so
                                // every row queues exactly three "c " lines before the dialog
                                // clicks.
                                data.Add("c " + " ");
                            }
                        }
                        else
                        {
                            pt = Test.getPositionFromPoint(row.Value["Точка выноски"]);
                            pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            data.Add(cStr + pts + ENT);
                            data.Add("c " + " ");//пропускается точка излома
                        }



                        // The contour button is clicked only for "1"; "0", empty or other text add
                        // no click.
                        if (boundry == true)
                        {
                            data.Add("w " + "Неразъемные соединения/#32770/0/go>/Static/2/go>/ToolbarWindow32/0/tc2");
                        }

                        // The type number is appended to the control path, so type 3 gives a path
                        // ending in "tc3"; it is not range-checked here.
                        data.Add("w " + "Неразъемные соединения/#32770/0/go>/ToolbarWindow32/0/tc" + type.ToString());
                        // OK is clicked last, after the optional contour click and the type click.
                        data.Add("w " + "Неразъемные соединения/#32770/0/go>ОК/Button/0/bc0");


                        Test.ExecuteCommand("mcfix", "", data);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else continue;
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_WELD_CREATE_WELD_EX, CommandFlags.NoUndoMarker |
                         CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void test_T_WELD_CREATE_WELD_EX()
        {
            // Scripts mcweld: an optional display click, the type click, OK, then one "c " line
            // per trajectory entry and a final bare ENTER.
            string[] pars = { "Тип", "Отображение линии сварки", "Траектория", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WELD_EX);
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Траектория"].Length != 0)
                    {
                        int type = 0;
                        bool traj = false;
                        Point3d pt;
                        string pts;
                        List<McObjectId> bef = Test.GetIds();
                        data.Clear();


                        
                        // Only "1" leaves the extra click out; "0", empty or other text all cause
                        // it, since traj starts false.
                        if (row.Value["Отображение линии сварки"] == "1")
                        {
                            traj = true;
                        }
                        if (row.Value["Отображение линии сварки"] == "0")
                        {
                            traj = false;
                        }

                        if (traj == false)
                        {
                            data.Add("w " + "Сварные швы/#32770/0/go>/ToolbarWindow32/1/tc3");
                        }

                        // An empty type cell falls back to 0; non-numeric text makes int.Parse
                        // throw and the row is reported.
                        if (row.Value["Тип"].Length != 0)
                        {
                            type = int.Parse(row.Value["Тип"]);
                        }
                        else
                        {
                            type = 0;
                        }

                        // The type number becomes the suffix of the button path, e.g. 5 gives
                        // "tc5".
                        data.Add("w " + "Сварные швы/#32770/0/go>/Static/0/go>/ToolbarWindow32/0/tc" + type.ToString());
                        data.Add("w " + "Сварные швы/#32770/0/go>ОК/Button/0/bc0");


                        // Entries with "0x" are resolved to coordinates; others are typed as
                        // given, e.g. "Z" becomes "c Z{ENTER}".
                        string[] tr = row.Value["Траектория"].Split(';');
                        for (int j = 0; j < tr.Length; j++)
                        {
                            if (tr[j].Contains("0x") == true)
                            {
                                pt = Test.getPositionFromPoint(tr[j]);
                                pts = pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                data.Add(cStr + pts + ENT);
                            }
                            else
                            {
                                data.Add(cStr + tr[j] + ENT);
                            }
                        }
                        data.Add("c {ENTER}");




                        Test.ExecuteCommand("mcweld", "", data);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("\nНе указана траектория\n");
                        continue;
                    }
                    
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }


        [CommandMethod(T_WELD_CREATE_WLEG_EX, CommandFlags.NoUndoMarker |
                       CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void test_T_WELD_CREATE_WLEG_EX()
        {
            // Checks that both edge cells are filled, then runs mcwleg with an empty input list;
            // the cell values themselves are not sent.
            string[] pars = { "Ребро1", "Ребро2", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WLEG_EX);
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Ребро1"].Length != 0 && row.Value["Ребро2"].Length != 0)
                    {
                        List<McObjectId> bef = Test.GetIds();

                        data.Clear();

                        Test.ExecuteCommand("mcwleg", "", data);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны ребро1 и ребро2");
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_WELD_CREATE_WJ_EX, CommandFlags.NoUndoMarker |
                                        CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void test_T_WELD_CREATE_WJ_EX()
        {
            // Reads the first element's center and radius, then scripts mcwj with the dialog OK
            // and one point on that circle.
            string[] pars = { "Элемент1", "Элемент2", "Сторона(точка)", "Тип", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_WJ_EX);
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Unlike the other joint tests, the side cell is required here.
                    if ((row.Value["Тип"].Length != 0) && (row.Value["Элемент1"].Length != 0) && (row.Value["Элемент2"].Length != 0) && (row.Value["Сторона(точка)"].Length != 0))
                    {
                        List<McObjectId> bef = Test.GetIds();

                        data.Clear();

                        long hnd1 = Test.strHandleToLong(row.Value["Элемент1"]);
                        long hnd2 = Test.strHandleToLong(row.Value["Элемент2"]);
                        if (row.Value["Сторона(точка)"].Length != 0)
                        {
                            long hnd3 = Test.strHandleToLong(row.Value["Сторона(точка)"]);
                        }

                        McDbEntity en;

                        McObjectId entId = McObjectId.FromHandle(hnd1);
                        en = entId.GetObject().Cast<McDbEntity>();


                        for (int i = 0; i < en.ObjectProperties.GetNames().Count; i++)
                        {
                            McContext.ShowNotification(en.ObjectProperties.GetNames()[i].ToString());
                        }

                        // Center X, Y, Z and Radius are read by property name and parsed from
                        // their text as doubles.
                        CircArc3d circle = new CircArc3d();
                        circle.Center = new Point3d(double.Parse(en.ObjectProperties.GetProperty("Center X").GetValue().ToString()), double.Parse(en.ObjectProperties.GetProperty("Center Y").GetValue().ToString()), double.Parse(en.ObjectProperties.GetProperty("Center Z").GetValue().ToString()));
                        circle.Radius = double.Parse(en.ObjectProperties.GetProperty("Radius").GetValue().ToString());

                        // x is the X of the circle's point in the +X direction from the center:
                        // center (10, 5, 0) with radius 3 gives 13, and the line sent is "c
                        // 13,5,0{ENTER}".
                        double x = circle.Center.X + circle.Radius;

                        McContext.ShowNotification(x.ToString());
                        McContext.ShowNotification(circle.Center.X.ToString() + " " + circle.Center.Y.ToString() + " " + circle.Center.Z.ToString());
                        McContext.ShowNotification("raidus " + circle.Radius.ToString());

                        // The OK click is queued before the point line.
                        data.Add("w " + "Сварное соединение/#32770/0/go>ОК/Button/0/bc0");

                        // Z is always sent as 0, whatever the center's Z.
                        data.Add("c " + x.ToString().Replace(',', '.') + "," + circle.Center.Y.ToString().Replace(',', '.') + ",0{ENTER}");

                        Test.ExecuteCommand("mcwj", "", data);

                        testSet.handleCheck1("Объекты", row, bef);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны эелемент 1, 2, сторона и тип");
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_WELD_CREATE_EDGEPREPARATION_EX, CommandFlags.NoUndoMarker |
                                CommandFlags.Session | CommandFlags.InternalNonPosted)]
        public void test_T_WELD_CREATE_EDGEPREPARATION_EX()
        {
            // Has only the key column; every row runs mcedgepreparation with a single OK click and
            // is then checked.
            string[] pars = {"Объекты" };
            testSet = new Common("Объекты", pars, T_WELD_CREATE_EDGEPREPARATION_EX);
            List<string> data = testSet.DataList;
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<McObjectId> bef = Test.GetIds();
                    data.Clear();

                        data.Add("w " + "Подготовка кромок сварных соединений/#32770/0/go>ОК/Button/0/bc0");

                        Test.ExecuteCommand("mcedgepreparation", "", data);
                        testSet.handleCheck1("Объекты", row, bef);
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
