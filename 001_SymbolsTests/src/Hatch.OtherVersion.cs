/*
 * Registers commands that run the hatch tools spbhatch, spdband, sphisol, spwisol and spgborder
 * against rows of test data. Each test method except test000 builds a Common from its column names
 * and a command name, then walks testSet.List. For each row it checks that the needed columns are
 * filled, assembles the input, executes the tool and sends any exception to falseTestRun, so one
 * failing row does not end the run. Rows that fail the checks only raise a notification. The EX
 * methods also zoom to the first Стек entry before typing input.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using MakeReport;
using TestTool;


namespace SymbolsTests
{
    /// <summary>
    /// Test commands for the hatch tools. Each test reads parameter rows through Common, runs one
    /// command per row and calls testCheck once for the whole set. Tests without the EX suffix send
    /// their input as one token string and the side click, if any, as a dialog click. The EX tests
    /// build a list of typed input and dialog clicks for Test.ExecuteCommand.
    /// </summary>
    public class Hatch
    {
        #region коды команд
        /// <summary>
        /// Names under which the test methods are registered through CommandMethod; test000 prints
        /// the five names without the EX suffix. The string value is the command name itself, so
        /// changing a value renames the command and not only the constant.
        /// </summary>
        const string T_HATCH_CREATE = "T_HATCH_CREATE";
        const string T_HATCH_CREATE_BHATCH = "T_HATCH_CREATE_BHATCH";
        const string T_HATCH_CREATE_DBAND = "T_HATCH_CREATE_DBAND";
        const string T_HATCH_CREATE_HISOL = "T_HATCH_CREATE_HISOL";
        const string T_HATCH_CREATE_WISOL = "T_HATCH_CREATE_WISOL";
        const string T_HATCH_CREATE_GBORDER = "T_HATCH_CREATE_GBORDER";
        const string T_HATCH_CREATE_BHATCH_EX = "T_HATCH_CREATE_BHATCH_EX";
        const string T_HATCH_CREATE_DBAND_EX = "T_HATCH_CREATE_DBAND_EX";
        const string T_HATCH_CREATE_HISOL_EX = "T_HATCH_CREATE_HISOL_EX";
        const string T_HATCH_CREATE_WISOL_EX = "T_HATCH_CREATE_WISOL_EX";
        const string T_HATCH_CREATE_GBORDER_EX = "T_HATCH_CREATE_GBORDER_EX";
        #endregion
        #region символы
        /// <summary>
        /// Prefixes for entries in the list given to Test.ExecuteCommand. An entry starting with
        /// cStr carries typed input and one starting with wStr names a dialog control by path.
        /// Every typed entry in this class ends with ENT, for example "c 5,0,0{ENTER}".
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";
        #endregion
        /// <summary>
        /// Each test method replaces this field at its start and then calls showRow, falseTestRun
        /// and testCheck through it, so those calls always act on the Common built by the same
        /// method.
        /// </summary>
        Common testSet = null;

        #region тесты
        /// <summary>
        /// Создание графики - Штриховки - Граничная штриховка, Штриховая полоса, Теплоизоляция, Гидроизоляция, Граница грунта
        /// </summary>
        [CommandMethod(T_HATCH_CREATE, CommandFlags.Modal |
                                       CommandFlags.Transparent |
                                       CommandFlags.NoTileMode |
                                       CommandFlags.NoPaperSpace)]
        public void test000()
        {
            // Prints one line per window-driven test so the user can see which names to run; it
            // reads no data and executes nothing.
            McContext.ShowNotification("001 T_HATCH_CREATE_BHATCH - Граничная штриховка");
            McContext.ShowNotification("002 T_HATCH_CREATE_DBAND - Штриховая полоса");
            McContext.ShowNotification("003 T_HATCH_CREATE_HISOL - Теплоизоляция");
            McContext.ShowNotification("004 T_HATCH_CREATE_WISOL - Гидроизоляция");
            McContext.ShowNotification("005 T_HATCH_CREATE_GBORDER - Граница грунта");
        }
        /// <summary>
        /// 001 - Граничная штриховка
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_BHATCH, CommandFlags.Modal |
                                              CommandFlags.UsePickSet |
                                              CommandFlags.Redraw |
                                              CommandFlags.NoPaperSpace)]
        public void TEST_HATCH_CREATE_BHATCH()
        {
            // Column names for this test. They go to Common, and each Param below is read with
            // these same literal strings, so a renamed column must be changed both here and at
            // every lookup.
            string[] requireds = { "Траектория", "Полилиния", "Тип", "Сторона"
                                   , "Объекты", "Образец"
            };
            // Common receives the column list and the command name; the rows it yields in
            // testSet.List drive the loop, and its DataList supplies the list used for dialog
            // clicks.
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_BHATCH);

            // One list is taken before the loop and reused for every row; it is emptied at the
            // start of each row so clicks added for one row are not sent with the next command.
            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                // showRow is called outside the try, so the row is announced even when its checks
                // fail or its command throws.
                testSet.showRow();

                try
                {
                    // Here Test.GetIds and the clear run before the column check, so they happen
                    // for rows that are rejected as well.
                    Test.GetIds();
                    dataList.Clear();

                    // A row is usable when it has a trajectory or a polyline. When both are filled
                    // the trajectory wins and the polyline is ignored, because the polyline branch
                    // below is an else-if.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        // Collects space-led KEY=value tokens for the tool; for example a
                        // trajectory "10,20;AB" produces " OPT=10,20 OPT=AB" before the OK token
                        // is added.
                        string outputStr = "";

                        // Split on ';' keeps empty pieces, so "10,20;" gives two entries and the
                        // trailing empty one becomes a bare " OPT=" token.
                        string[] points = param.Value["Траектория"].Split(';');
                        string polyline = param.Value["Полилиния"];
                        string Type = param.Value["Тип"];
                        // Сторона is compared below with the exact string "1"; values such as " 1"
                        // or "1.0" do not add the extra click.
                        string side = param.Value["Сторона"];
                        if (param.Value["Траектория"].Length != 0)
                        {
                            for (int i = 0; i < points.Length; i++)
                            {
                                // Pieces shorter than two characters skip the prefix test, since
                                // reading points[i][1] on them would throw
                                // IndexOutOfRangeException. They are sent as an empty " OPT="
                                // token, so in this token-string path a one-character piece such
                                // as "P" does not carry its text.
                                if (points[i].Length > 1)
                                {
                                    // A piece that begins with "0x" is resolved through
                                    // Test.getStringPositionFromPoint and sent as a PT= token; any
                                    // other piece of two or more characters passes unchanged as an
                                    // OPT= token.
                                    if (points[i][0] == '0' && points[i][1] == 'x')
                                    {
                                        outputStr += " PT=" + Test.getStringPositionFromPoint(points[i]);
                                    }
                                    else
                                    {
                                        outputStr += " OPT=" + points[i];
                                    }
                                }
                                else
                                {
                                    outputStr += " OPT=";
                                }
                            }
                        }
                        else if (polyline.Length != 0)
                        {

                            // Polyline rows send the option word Полилиния followed by OBJ= and
                            // the raw column value, without resolving it to a point as the EX test
                            // does.
                            outputStr += " OPT=Полилиния OBJ=" + polyline;
                        }

                        // The side click goes into dataList, not into outputStr, so it reaches the
                        // dialog through the list argument of Test.ExecuteCommand while all other
                        // input travels in the token string.
                        if (side == "1")           // 1 по внешнему контуру
                        {
                            dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                        }
                        // Appended after every point and object token, so it is always the final
                        // token whatever branch ran above; a polyline value "X" yields "
                        // OPT=Полилиния OBJ=X WM=DLG,WM_COMMAND,IDOK".
                        outputStr += " WM=DLG,WM_COMMAND,IDOK";               // добавили ОК в конец
                        // Echoes the tool name and the exact string sent, so the log shows what
                        // each row passed even when the command then throws.
                        McContext.ShowNotification("spbhatch " + outputStr);
                        // The token string and the click list are passed together in one call.
                        Test.ExecuteCommand("spbhatch", outputStr, dataList);
                    }
                    else
                    {
                        // Rows with neither trajectory nor polyline only notify; the tool is not
                        // run and nothing is reported through falseTestRun for them.
                        McContext.ShowNotification("Не указаны траектория, тип, полилиния");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from reading the row, resolving a point or running the tool is
                    // recorded for this row only, and the loop moves on to the next row.
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 002 - Штриховая полоса
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_DBAND, CommandFlags.Modal |
                                             CommandFlags.UsePickSet |
                                             CommandFlags.Redraw |
                                             CommandFlags.NoPaperSpace)]
        public void TEST_HATCH_CREATE_DBAND()
        {
            // Adds Высота and Шаг штриха; both must be non-empty, as well as a trajectory or
            // polyline, before the tool runs.
            string[] requireds = { "Траектория", "Полилиния", "Сторона", "Высота", "Шаг штриха"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_DBAND_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // As in the boundary hatch test, GetIds and the clear run before the checks,
                    // so they happen for rejected rows too.
                    Test.GetIds();
                    dataList.Clear();

                    // Both checks must pass to reach the continue below; if either fails, control
                    // drops out of both ifs to the single notification after them.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        if (param.Value["Шаг штриха"].Length != 0 && param.Value["Высота"].Length != 0)
                        {

                            string outputStr = "";

                            string[] points = param.Value["Траектория"].Split(';');
                            string polyline = param.Value["Полилиния"];
                            string height = param.Value["Высота"];
                            string step = param.Value["Шаг штриха"];
                            string side = param.Value["Сторона"];

                            // Height goes first and step second, each as a NUM= token ahead of the
                            // path tokens; height 5 and step 2 start the string as " NUM=5 NUM=2".
                            // The EX test enters the two values in the same order.
                            outputStr += " NUM=" + height;
                            outputStr += " NUM=" + step;

                            if (param.Value["Траектория"].Length != 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    if (points[i].Length > 1)
                                    {
                                        if (points[i][0] == '0' && points[i][1] == 'x')
                                        {
                                            outputStr += " PT=" + Test.getStringPositionFromPoint(points[i]);
                                        }
                                        else
                                        {
                                            outputStr += " OPT=" + points[i];
                                        }
                                    }
                                    else
                                    {
                                        outputStr += " OPT=";
                                    }
                                }
                            }
                            else if (param.Value["Полилиния"].Length != 0)
                            {
                                outputStr += " OPT=Полилиния OBJ=" + polyline;
                            }

                            outputStr += " WM=DLG,WM_COMMAND,IDOK";               // добавили ОК в конец
                            McContext.ShowNotification("spdband " + outputStr);
                            // This call takes no click list, so all input for spdband, the OK
                            // token included, travels in outputStr.
                            McContext.TestExecuteCommand("spdband", outputStr);

                            // continue skips the notification below, which is therefore reached
                            // only when a check above fails.
                            continue;
                        }
                    }
                    // One message covers every rejected row, whether the path, the step or the
                    // height is missing.
                    McContext.ShowNotification("Не указаны траектория, шаг, высота");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 003 - Теплоизоляция
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_HISOL, CommandFlags.Modal |
                                             CommandFlags.UsePickSet |
                                             CommandFlags.Redraw |
                                             CommandFlags.NoPaperSpace)]
        public void TEST_HATCH_CREATE_HISOL()
        {
            string[] requireds = { "Стек", "Траектория", "Полилиния", "Сторона", "Высота"
                                   , "Объекты" , "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_HISOL_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {

                    // A trajectory or polyline is required first, then a non-empty Высота.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        if (param.Value["Высота"].Length != 0)
                        {

                            // GetIds and the clear run only for rows that pass both checks, unlike
                            // the boundary hatch and band tests.
                            Test.GetIds();
                            dataList.Clear();

                            string outputStr = "";

                            string[] points = param.Value["Траектория"].Split(';');
                            string polyline = param.Value["Полилиния"];
                            string height = param.Value["Высота"];
                            string side = param.Value["Сторона"];

                            // Height is the only NUM= token and precedes the path; height 40 with
                            // trajectory "0,0;100,0" gives " NUM=40 OPT=0,0 OPT=100,0".
                            outputStr += " NUM=" + height;

                            if (param.Value["Траектория"].Length != 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    if (points[i].Length > 1)
                                    {
                                        if (points[i][0] == '0' && points[i][1] == 'x')
                                        {
                                            outputStr += " PT=" + Test.getStringPositionFromPoint(points[i]);
                                        }
                                        else
                                        {
                                            outputStr += " OPT=" + points[i];
                                        }
                                    }
                                    else
                                    {
                                        outputStr += " OPT=";
                                    }
                                }
                            }
                            else if (param.Value["Полилиния"].Length != 0)
                            {
                                outputStr += " OPT=Полилиния OBJ=" + polyline;
                            }

                            // The side click is kept in dataList, so this tool is run through
                            // Test.ExecuteCommand, the call that also accepts a list.
                            if (side == "1")           // 1 по внешнему контуру
                            {
                                dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                            }

                            outputStr += " WM=DLG,WM_COMMAND,IDOK";               // добавили ОК в конец
                            McContext.ShowNotification("sphisol " + outputStr);
                            Test.ExecuteCommand("sphisol", outputStr, dataList);
                            // Skips the notification, which only rejected rows reach.
                            continue;
                        }

                    }
                    // Shown when the path is missing or Высота is empty.
                    McContext.ShowNotification("Не указаны траектория, высота");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 004 - Гидроизоляция
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_WISOL, CommandFlags.Modal |
                                             CommandFlags.UsePickSet |
                                             CommandFlags.Redraw |
                                             CommandFlags.NoPaperSpace)]
        public void TEST_HATCH_CREATE_WISOL()
        {
            string[] requireds = { "Траектория", "Полилиния", "Сторона", "Радиус"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_WISOL_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Needs a trajectory or polyline and then a Радиус.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        if (param.Value["Радиус"].Length != 0)
                        {
                            string outputStr = "";

                            // GetIds and the clear run only after both checks pass, as in the heat
                            // insulation test.
                            Test.GetIds();
                            dataList.Clear();

                            string[] points = param.Value["Траектория"].Split(';');
                            string polyline = param.Value["Полилиния"];
                            string radius = param.Value["Радиус"];
                            string side = param.Value["Сторона"];

                            // The radius is the single NUM= token, placed before the path; radius
                            // 3 starts the string as " NUM=3".
                            outputStr += " NUM=" + radius;

                            if (param.Value["Траектория"].Length != 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    if (points[i].Length > 1)
                                    {
                                        if (points[i][0] == '0' && points[i][1] == 'x')
                                        {
                                            outputStr += " PT=" + Test.getStringPositionFromPoint(points[i]);
                                        }
                                        else
                                        {
                                            outputStr += " OPT=" + points[i];
                                        }
                                    }
                                    else
                                    {
                                        outputStr += " OPT=";
                                    }
                                }
                            }
                            else if (param.Value["Полилиния"].Length != 0)
                            {
                                outputStr += " OPT=Полилиния OBJ=" + polyline;
                            }

                            outputStr += " WM=DLG,WM_COMMAND,IDOK";               // добавили ОК в конец
                            McContext.ShowNotification("spwisol " + outputStr);
                            // Run without a click list, so the radius, the path and the OK token
                            // all travel in outputStr.
                            McContext.TestExecuteCommand("spwisol", outputStr);
                            continue;
                        }
                    }
                    // Shown when the path is missing or Радиус is empty.
                    McContext.ShowNotification("Не указаны траектория, радиус");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 005 - Граница грунта
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_GBORDER, CommandFlags.Modal |
                                               CommandFlags.UsePickSet |
                                               CommandFlags.Redraw |
                                               CommandFlags.NoPaperSpace)]
        public void TEST_HATCH_CREATE_GBORDER()
        {
            string[] requireds = { "Траектория", "Полилиния", "Сторона"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_GBORDER_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The only requirement is a trajectory or polyline; no numeric column is read,
                    // so the string holds only path tokens and the OK token.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        Test.GetIds();
                        dataList.Clear();

                        string outputStr = "";

                        string[] points = param.Value["Траектория"].Split(';');
                        string polyline = param.Value["Полилиния"];
                        string side = param.Value["Сторона"];

                        if (param.Value["Траектория"].Length != 0)
                        {
                            for (int i = 0; i < points.Length; i++)
                            {
                                if (points[i].Length > 1)
                                {
                                    if (points[i][0] == '0' && points[i][1] == 'x')
                                    {
                                        outputStr += " PT=" + Test.getStringPositionFromPoint(points[i]);
                                    }
                                    else
                                    {
                                        outputStr += " OPT=" + points[i];
                                    }
                                }
                                else
                                {
                                    outputStr += " OPT=";
                                }
                            }
                        }
                        else if (param.Value["Полилиния"].Length != 0)
                        {
                            outputStr += " OPT=Полилиния OBJ=" + polyline;
                        }

                        outputStr += " WM=DLG,WM_COMMAND,IDOK";               // добавили ОК в конец
                        McContext.ShowNotification("spgborder " + outputStr);
                        // Run through McContext.TestExecuteCommand with the token string alone.
                        McContext.TestExecuteCommand("spgborder", outputStr);
                        continue;
                    }
                    // Reached only when Траектория and Полилиния are both empty.
                    McContext.ShowNotification("Не указана траектория");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 001 - Граничная штриховка
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_BHATCH_EX, CommandFlags.Modal |
                                                 CommandFlags.UsePickSet |
                                                 CommandFlags.Redraw |
                                                 CommandFlags.NoPaperSpace)]
        public void test_T_HATCH_CREATE_BHATCH_EX()
        {
            // Adds Стек, whose first ';'-separated entry is used to zoom before any input is
            // typed.
            string[] requireds = { "Стек", "Траектория", "Полилиния", "Тип", "Сторона"
                                   , "Объекты"
                                   , "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_BHATCH_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // GetIds and the clear run before the check, so they happen for rejected rows
                    // too.
                    Test.GetIds();
                    dataList.Clear();

                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        // Only the first entry is used, so "A;B" zooms with "A". Split always
                        // returns at least one element, so indexing [0] does not throw.
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        string[] points = param.Value["Траектория"].Split(';');
                        string Type = param.Value["Тип"];
                        string side = param.Value["Сторона"];

                        // Each trajectory piece becomes one typed entry "c <text>{ENTER}" in list
                        // order. Unlike the token-string test, short pieces keep their text, so
                        // "P" becomes "c P{ENTER}" and an empty piece becomes "c {ENTER}".
                        if (param.Value["Траектория"].Length != 0)
                        {
                            for (int i = 0; i < points.Length; i++)
                            {
                                if (points[i].Length > 1)
                                {
                                    if (points[i][0] == '0' && points[i][1] == 'x')
                                    {
                                        // The point is typed as X,Y,Z. Each coordinate is printed
                                        // with the current culture and then has ',' turned into
                                        // '.', because ',' separates the coordinates; under a
                                        // decimal-comma culture (12.5, 3, 0) prints X as "12,5"
                                        // and the entry ends up "c 12.5,3,0{ENTER}".
                                        Point3d p = Test.getPositionFromPoint(points[i]);
                                        dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                          + p.Y.ToString().Replace(',', '.') + ","
                                                          + p.Z.ToString().Replace(',', '.') + ENT);
                                    }
                                    else
                                    {
                                        // Other pieces are typed exactly as written, so they must
                                        // already be valid input, for example "100,200".
                                        dataList.Add(cStr + points[i] + ENT);
                                    }
                                }
                                else
                                {
                                    dataList.Add(cStr + points[i] + ENT);
                                }
                            }
                        }
                        else if (param.Value["Полилиния"].Length != 0)
                        {
                            // Polyline rows type the option P first and then the point resolved
                            // from the Полилиния value, formatted the same way as trajectory
                            // points.
                            dataList.Add("c P" + ENT);
                            Point3d p = Test.getPositionFromPoint(param.Value["Полилиния"]);
                            dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                              + p.Y.ToString().Replace(',', '.') + ","
                                              + p.Z.ToString().Replace(',', '.') + ENT);
                        }

                        // The type click is the first dialog entry and uses Тип verbatim as the
                        // end of the control path; Тип "2" ends the path in "tc2".
                        dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/1/tc" + Type);

                        // Side "1" adds one more click after the type click; any other value adds
                        // nothing.
                        if (side == "1")           // 1 по внешнему контуру
                        {
                            dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                        }
                        // The OK button click is always the last list entry, after every typed
                        // value and other click.
                        dataList.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
                        // The token string is empty; all input is in dataList and is consumed in
                        // list order.
                        Test.ExecuteCommand("spbhatch", "", dataList);
                        continue;
                    }
                    // Shown for rows with neither trajectory nor polyline.
                    McContext.ShowNotification("Не указаны траектория, тип, полилиния");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 002 - Штриховая полоса
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_DBAND_EX, CommandFlags.Modal |
                                                CommandFlags.UsePickSet |
                                                CommandFlags.Redraw |
                                                CommandFlags.NoPaperSpace)]
        public void test_T_HATCH_CREATE_DBAND_EX()
        {
            string[] requireds = { "Стек", "Траектория", "Полилиния", "Сторона", "Высота", "Шаг штриха"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_DBAND_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    Test.GetIds();
                    dataList.Clear();

                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        // Both Шаг штриха and Высота must be non-empty; only then does the zoom
                        // run.
                        if (param.Value["Шаг штриха"].Length != 0 && param.Value["Высота"].Length != 0)
                        {
                            Test.zoom(param.Value["Стек"].Split(';')[0]);

                            string[] points = param.Value["Траектория"].Split(';');
                            string height = param.Value["Высота"];
                            string step = param.Value["Шаг штриха"];
                            string side = param.Value["Сторона"];

                            // Height and step are each entered as two typed points, 0,0,0 and
                            // value,0,0, whose distance along X equals the value; height 5 and
                            // step 2 give "c 0,0,0", "c 5,0,0", "c 0,0,0", "c 2,0,0", each with
                            // {ENTER}. These values are inserted raw and are not converted from
                            // ',' to '.', so they must use '.' as the decimal mark.
                            dataList.Add("c 0,0,0" + ENT);
                            dataList.Add(cStr + height + ",0,0" + ENT);
                            dataList.Add("c 0,0,0" + ENT);
                            dataList.Add(cStr + step + ",0,0" + ENT);

                            // The path follows the two values, with the same per-piece rules as
                            // the boundary hatch EX test.
                            if (param.Value["Траектория"].Length != 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    if (points[i].Length > 1)
                                    {
                                        if (points[i][0] == '0' && points[i][1] == 'x')
                                        {
                                            Point3d p = Test.getPositionFromPoint(points[i]);
                                            dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                              + p.Y.ToString().Replace(',', '.') + ","
                                                              + p.Z.ToString().Replace(',', '.') + ENT);
                                        }
                                        else
                                        {
                                            dataList.Add(cStr + points[i] + ENT);
                                        }
                                    }
                                    else
                                    {
                                        dataList.Add(cStr + points[i] + ENT);
                                    }
                                }
                            }
                            else if (param.Value["Полилиния"].Length != 0)
                            {
                                dataList.Add("c P" + ENT);
                                Point3d p = Test.getPositionFromPoint(param.Value["Полилиния"]);
                                dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                  + p.Y.ToString().Replace(',', '.') + ","
                                                  + p.Z.ToString().Replace(',', '.') + ENT);
                            }
                            // Side "1" adds its click after the path and before OK.
                            if (side == "1")           // 1 по внешнему контуру
                            {
                                dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                            }
                            dataList.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
                            // The token string is empty; the list holds the values, the path and
                            // the clicks in that order.
                            Test.ExecuteCommand("spdband", "", dataList);
                            continue;
                        }
                    }
                    // Shown when the path is missing or step or height is empty.
                    McContext.ShowNotification("Не указаны траектория, шаг, высота");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 003 - Теплоизоляция
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_HISOL_EX, CommandFlags.Modal |
                                                CommandFlags.UsePickSet |
                                                CommandFlags.Redraw |
                                                CommandFlags.NoPaperSpace)]
        public void test_T_HATCH_CREATE_HISOL_EX()
        {
            string[] requireds = { "Стек", "Траектория", "Полилиния", "Сторона", "Высота"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_HISOL_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // A path is required first, then a non-empty Высота.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        if (param.Value["Высота"].Length != 0)
                        {
                            // GetIds, the clear and then the zoom run only after both checks pass.
                            Test.GetIds();
                            dataList.Clear();

                            Test.zoom(param.Value["Стек"].Split(';')[0]);

                            string[] points = param.Value["Траектория"].Split(';');
                            string height = param.Value["Высота"];
                            string side = param.Value["Сторона"];

                            // Height is entered as the distance from 0,0,0 to height,0,0; 40 gives
                            // "c 0,0,0{ENTER}" and "c 40,0,0{ENTER}". It is typed raw, so it must
                            // use '.' for decimals.
                            dataList.Add("c 0,0,0" + ENT);
                            dataList.Add(cStr + height + ",0,0" + ENT);

                            if (param.Value["Траектория"].Length != 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    if (points[i].Length > 1)
                                    {
                                        if (points[i][0] == '0' && points[i][1] == 'x')
                                        {
                                            Point3d p = Test.getPositionFromPoint(points[i]);
                                            dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                              + p.Y.ToString().Replace(',', '.') + ","
                                                              + p.Z.ToString().Replace(',', '.') + ENT);
                                        }
                                        else
                                        {
                                            dataList.Add(cStr + points[i] + ENT);
                                        }
                                    }
                                    else
                                    {
                                        dataList.Add(cStr + points[i] + ENT);
                                    }
                                }
                            }
                            else if (param.Value["Полилиния"].Length != 0)
                            {
                                dataList.Add("c P" + ENT);
                                Point3d p = Test.getPositionFromPoint(param.Value["Полилиния"]);
                                dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                  + p.Y.ToString().Replace(',', '.') + ","
                                                  + p.Z.ToString().Replace(',', '.') + ENT);
                            }
                            if (side == "1")           // 1 по внешнему контуру
                            {
                                dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                            }
                            dataList.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
                            // All input, including the OK click, goes in the list; the token
                            // string stays empty.
                            Test.ExecuteCommand("sphisol", "", dataList);
                            continue;
                        }
                    }
                    // Shown when the path is missing or Высота is empty.
                    McContext.ShowNotification("Не указаны траектория, высота");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 004 - Гидроизоляция
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_WISOL_EX, CommandFlags.Modal |
                                                CommandFlags.UsePickSet |
                                                CommandFlags.Redraw |
                                                CommandFlags.NoPaperSpace)]
        public void test_T_HATCH_CREATE_WISOL_EX()
        {
            string[] requireds = { "Стек", "Траектория", "Полилиния", "Сторона", "Радиус"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_WISOL_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // A path is required first, then a non-empty Радиус.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        if (param.Value["Радиус"].Length != 0)
                        {
                            // Here the zoom runs before Test.GetIds, the reverse of the heat
                            // insulation EX test.
                            Test.zoom(param.Value["Стек"].Split(';')[0]);

                            Test.GetIds();
                            dataList.Clear();

                            string[] points = param.Value["Траектория"].Split(';');
                            string radius = param.Value["Радиус"];
                            string side = param.Value["Сторона"];

                            // The radius is entered as the distance from 0,0,0 to radius,0,0; 3
                            // gives "c 0,0,0{ENTER}" and "c 3,0,0{ENTER}". It is typed raw, so it
                            // must use '.' for decimals.
                            dataList.Add("c 0,0,0" + ENT);
                            dataList.Add(cStr + radius + ",0,0" + ENT);

                            if (param.Value["Траектория"].Length != 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    if (points[i].Length > 1)
                                    {
                                        if (points[i][0] == '0' && points[i][1] == 'x')
                                        {
                                            Point3d p = Test.getPositionFromPoint(points[i]);
                                            dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                              + p.Y.ToString().Replace(',', '.') + ","
                                                              + p.Z.ToString().Replace(',', '.') + ENT);
                                        }
                                        else
                                        {
                                            dataList.Add(cStr + points[i] + ENT);
                                        }
                                    }
                                    else
                                    {
                                        dataList.Add(cStr + points[i] + ENT);
                                    }
                                }
                            }
                            else if (param.Value["Полилиния"].Length != 0)
                            {
                                dataList.Add("c P" + ENT);
                                Point3d p = Test.getPositionFromPoint(param.Value["Полилиния"]);
                                dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                  + p.Y.ToString().Replace(',', '.') + ","
                                                  + p.Z.ToString().Replace(',', '.') + ENT);
                            }
                            if (side == "1")           // 1 по внешнему контуру
                            {
                                dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                            }
                            dataList.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
                            // All input goes in the list, ending with the OK click.
                            Test.ExecuteCommand("spwisol", "", dataList);
                            continue;
                        }
                    }
                    // Shown when the path is missing or Радиус is empty.
                    McContext.ShowNotification("Не указаны траектория, радиус");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        /// <summary>
        /// 005 - Граница грунта
        /// </summary>
        [CommandMethod(T_HATCH_CREATE_GBORDER_EX, CommandFlags.Modal |
                                                  CommandFlags.UsePickSet |
                                                  CommandFlags.Redraw |
                                                  CommandFlags.NoPaperSpace)]
        public void test_T_HATCH_CREATE_GBORDER_EX()
        {
            string[] requireds = { "Стек", "Траектория", "Полилиния", "Сторона"
                                   , "Объекты", "Образец"
            };
            testSet = new Common("Объекты", requireds, T_HATCH_CREATE_GBORDER_EX);

            List<string> dataList = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Only a trajectory or polyline is required; no numeric value is entered
                    // before the path.
                    if (param.Value["Траектория"].Length != 0 || param.Value["Полилиния"].Length != 0)
                    {
                        Test.GetIds();
                        dataList.Clear();

                        // Zooms after GetIds and the clear, using the first Стек entry.
                        Test.zoom(param.Value["Стек"].Split(';')[0]);

                        string[] points = param.Value["Траектория"].Split(';');
                        string side = param.Value["Сторона"];

                        if (param.Value["Траектория"].Length != 0)
                        {
                            for (int i = 0; i < points.Length; i++)
                            {
                                if (points[i].Length > 1)
                                {
                                    if (points[i][0] == '0' && points[i][1] == 'x')
                                    {
                                        Point3d p = Test.getPositionFromPoint(points[i]);
                                        dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                                          + p.Y.ToString().Replace(',', '.') + ","
                                                          + p.Z.ToString().Replace(',', '.') + ENT);
                                    }
                                    else
                                    {
                                        dataList.Add(cStr + points[i] + ENT);
                                    }
                                }
                                else
                                {
                                    dataList.Add(cStr + points[i] + ENT);
                                }
                            }
                        }
                        else if (param.Value["Полилиния"].Length != 0)
                        {
                            dataList.Add("c P" + ENT);
                            Point3d p = Test.getPositionFromPoint(param.Value["Полилиния"]);
                            dataList.Add(cStr + p.X.ToString().Replace(',', '.') + ","
                                              + p.Y.ToString().Replace(',', '.') + ","
                                              + p.Z.ToString().Replace(',', '.') + ENT);
                        }
                        // Side "1" adds its click between the path and OK.
                        if (side == "1")           // 1 по внешнему контуру
                        {
                            dataList.Add(wStr + "Граничные формы/#32770/0/go>/ToolbarWindow32/0/tc4");
                        }
                        dataList.Add(wStr + "Граничные формы/#32770/0/go>ОК/Button/0/bc0");
                        // All input goes in the list; the token string stays empty.
                        Test.ExecuteCommand("spgborder", "", dataList);
                        continue;
                    }
                    // Reached only when Траектория and Полилиния are both empty.
                    McContext.ShowNotification("Не указана траектория");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // проверка после теста
            testSet.testCheck();
        }
        #endregion
    }
}
