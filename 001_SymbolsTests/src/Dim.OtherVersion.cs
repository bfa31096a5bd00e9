using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System;
using TestTool;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.ApplicationServices;
using Pelvira;
using System.Collections.Generic;
using System.Drawing;

namespace SymbolsTests
{
    /// <summary>
    /// Test commands for the dimension tools. Each public method is registered as a command by its
    /// CommandMethod attribute and runs one dimension command once for every row of its parameter
    /// table. Methods without the _EX suffix send all input as one option string through
    /// McContext.TestExecuteCommand. The _EX methods, and the mdim* ones, build a list of simulated
    /// input lines and run the command through Test.ExecuteCommand. Every row goes through the same
    /// steps: check the required cells, snapshot the existing ids, build the input, run the
    /// command, then compare the new objects with the row's sample.
    /// </summary>
    class Dim
    {
        /// <summary>
        /// Command names under which the methods below are registered. Each name is also passed to
        /// the Common constructor of its own test.
        /// </summary>
        const string T_DIM_CREATE = "T_DIM_CREATE";
        const string T_DIM_CREATE_LDIM = "T_DIM_CREATE_LDIM";

        const string T_DIM_CREATE_DIM_EX = "T_DIM_CREATE_DIM_EX";
        const string T_DIM_CREATE_DIM = "T_DIM_CREATE_DIM";
        const string T_DIM_CREATE_DIM1_EX = "T_DIM_CREATE_DIM1_EX";
        const string T_DIM_CREATE_DIM1 = "T_DIM_CREATE_DIM1";
        const string T_DIM_CREATE_DIMALIGNED_EX = "T_DIM_CREATE_DIMALIGNED_EX";
        const string T_DIM_CREATE_DIMALIGNED = "T_DIM_CREATE_DIMALIGNED";
        const string T_DIM_CREATE_DIMHORIZONTAL_EX = "T_DIM_CREATE_DIMHORIZONTAL_EX";
        const string T_DIM_CREATE_DIMHORIZONTAL = "T_DIM_CREATE_DIMHORIZONTAL";
        const string T_DIM_CREATE_DIMVERTICAL_EX = "T_DIM_CREATE_DIMVERTICAL_EX";
        const string T_DIM_CREATE_DIMVERTICAL = "T_DIM_CREATE_DIMVERTICAL";
        const string T_DIM_CREATE_DIMANGULAR_EX = "T_DIM_CREATE_DIMANGULAR_EX";
        const string T_DIM_CREATE_DIMANGULAR = "T_DIM_CREATE_DIMANGULAR";
        const string T_DIM_CREATE_DIMRADIUS_EX = "T_DIM_CREATE_DIMRADIUS_EX";
        const string T_DIM_CREATE_DIMRADIUS = "T_DIM_CREATE_DIMRADIUS";
        const string T_DIM_CREATE_DIMAORD_EX = "T_DIM_CREATE_DIMAORD_EX";
        const string T_DIM_CREATE_DIMAORD = "T_DIM_CREATE_DIMAORD";
        const string T_DIM_CREATE_DIMARC_EX = "T_DIM_CREATE_DIMARC_EX";
        const string T_DIM_CREATE_DIMARC = "T_DIM_CREATE_DIMARC";
        const string T_DIM_CREATE_DIMDIAMETER_EX = "T_DIM_CREATE_DIMDIAMETER_EX";
        const string T_DIM_CREATE_DIMDIAMETER = "T_DIM_CREATE_DIMDIAMETER";
        const string T_DIM_CREATE_DIMGROUP_EX = "T_DIM_CREATE_DIMGROUP_EX";
        const string T_DIM_CREATE_DIMGROUP = "T_DIM_CREATE_DIMGROUP";
        const string T_DIM_CREATE_DIMHRAD_EX = "T_DIM_CREATE_DIMHRAD_EX";
        const string T_DIM_CREATE_DIMHRAD = "T_DIM_CREATE_DIMHRAD";
        const string T_DIM_CREATE_DIMJOGGED_EX = "T_DIM_CREATE_DIMJOGGED_EX";
        const string T_DIM_CREATE_DIMJOGGED = "T_DIM_CREATE_DIMJOGGED";
        const string T_DIM_CREATE_DIMLINEAR_EX = "T_DIM_CREATE_DIMLINEAR_EX";
        const string T_DIM_CREATE_DIMLINEAR = "T_DIM_CREATE_DIMLINEAR";
        const string T_DIM_CREATE_DIMOFFSET_EX = "T_DIM_CREATE_DIMOFFSET_EX";
        const string T_DIM_CREATE_DIMOFFSET = "T_DIM_CREATE_DIMOFFSET";
        const string T_DIM_CREATE_DIMORDINATE_EX = "T_DIM_CREATE_DIMORDINATE_EX";
        const string T_DIM_CREATE_DIMORDINATE = "T_DIM_CREATE_DIMORDINATE";

        /// <summary>
        /// Names of the mdim* tests without the _EX suffix. test000 lists them under the numbers
        /// 017 to 024.
        /// </summary>
        const string T_DIM_CREATE_MDIM = "T_DIM_CREATE_MDIM";
        const string T_DIM_CREATE_MDIMALI = "T_DIM_CREATE_MDIMALI";
        const string T_DIM_CREATE_MDIMHOR = "T_DIM_CREATE_MDIMHOR";
        const string T_DIM_CREATE_MDIMVER = "T_DIM_CREATE_MDIMVER";
        const string T_DIM_CREATE_MDIMANG = "T_DIM_CREATE_MDIMANG";
        const string T_DIM_CREATE_MDIMDIA = "T_DIM_CREATE_MDIMDIA";
        const string T_DIM_CREATE_MDIMARC = "T_DIM_CREATE_MDIMARC";
        const string T_DIM_CREATE_MDIMRAD = "T_DIM_CREATE_MDIMRAD";

        const string T_DIM_CREATE_MDIM_EX = "T_DIM_CREATE_MDIM_EX";
        const string T_DIM_CREATE_MDIMALI_EX = "T_DIM_CREATE_MDIMALI_EX";
        const string T_DIM_CREATE_MDIMHOR_EX = "T_DIM_CREATE_MDIMHOR_EX";
        const string T_DIM_CREATE_MDIMVER_EX = "T_DIM_CREATE_MDIMVER_EX";
        const string T_DIM_CREATE_MDIMANG_EX = "T_DIM_CREATE_MDIMANG_EX";
        const string T_DIM_CREATE_MDIMDIA_EX = "T_DIM_CREATE_MDIMDIA_EX";
        const string T_DIM_CREATE_MDIMARC_EX = "T_DIM_CREATE_MDIMARC_EX";
        const string T_DIM_CREATE_MDIMRAD_EX = "T_DIM_CREATE_MDIMRAD_EX";

        /// <summary>
        /// Line prefixes for the lists handed to Test.ExecuteCommand. In this file, typed keywords,
        /// values and coordinates always go behind "c ", dialog control paths behind "w ", and
        /// positions for the simulated mouse behind "s ".
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        /// <summary>
        /// Key tokens appended to input lines. ENT closes a typed value, LEFT follows a mouse
        /// position, and ESC ends several sequences. Some lines write "{ENTER}" literally instead
        /// of using ENT, which produces the same text.
        /// </summary>
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";

        /// <summary>
        /// Every test command assigns this field before reading it, so a value left over from an
        /// earlier command is never used.
        /// </summary>
        Common testSet;

        #region T_DIM_CREATE
        /// <summary>
        /// Only shows a numbered list of the test command names without the _EX suffix, each with
        /// its caption. It reads no table and runs no test.
        /// </summary>
        [CommandMethod(T_DIM_CREATE, CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void test000()
        {
            McContext.ShowNotification("001 " + T_DIM_CREATE_DIM + " - Размеры");
            McContext.ShowNotification("002 " + T_DIM_CREATE_DIM1 + " - Размер");
            McContext.ShowNotification("003 " + T_DIM_CREATE_DIMALIGNED + " - Параллельный");
            McContext.ShowNotification("004 " + T_DIM_CREATE_DIMHORIZONTAL + " - Горизонтальный");
            McContext.ShowNotification("005 " + T_DIM_CREATE_DIMVERTICAL + " - Вертикальный");
            McContext.ShowNotification("006 " + T_DIM_CREATE_DIMANGULAR + " - Угловой");
            McContext.ShowNotification("007 " + T_DIM_CREATE_DIMRADIUS + " - Радиальный");
            McContext.ShowNotification("008 " + T_DIM_CREATE_DIMAORD + " - Ординатный");
            McContext.ShowNotification("009 " + T_DIM_CREATE_DIMARC + " - Дуговой");
            McContext.ShowNotification("010 " + T_DIM_CREATE_DIMDIAMETER + " - Диаметральный");
            McContext.ShowNotification("011 " + T_DIM_CREATE_DIMGROUP + " - Групповой");
            McContext.ShowNotification("012 " + T_DIM_CREATE_DIMHRAD + " - Большой радиус");
            McContext.ShowNotification("013 " + T_DIM_CREATE_DIMJOGGED + " - С изломом");
            McContext.ShowNotification("014 " + T_DIM_CREATE_DIMLINEAR + " - Линейный");
            McContext.ShowNotification("015 " + T_DIM_CREATE_DIMOFFSET + " - Размер-подобие");
            McContext.ShowNotification("016 " + T_DIM_CREATE_DIMORDINATE + " - Ординатный");
            McContext.ShowNotification("017 " + T_DIM_CREATE_MDIM + " - Нет");
            McContext.ShowNotification("018 " + T_DIM_CREATE_MDIMALI + " - Нет");
            McContext.ShowNotification("019 " + T_DIM_CREATE_MDIMHOR + " - Нет");
            McContext.ShowNotification("020 " + T_DIM_CREATE_MDIMVER + " - Нет");
            McContext.ShowNotification("021 " + T_DIM_CREATE_MDIMANG + " - Нет");
            McContext.ShowNotification("022 " + T_DIM_CREATE_MDIMDIA + " - Нет");
            McContext.ShowNotification("023 " + T_DIM_CREATE_MDIMARC + " - Нет");
            McContext.ShowNotification("024 " + T_DIM_CREATE_MDIMRAD + " - Нет");
        }
        #endregion

        #region T_DIM_CREATE_DIM
        /// <summary>
        /// Runs the dim command from one option string. Each entry in «Объекты размера» is a point
        /// name: it is sent as the obj value and, resolved to coordinates, as the pt value. Example
        /// with «Объекты размера» = "P1;P2", «Положение знака» = "P3", «тЕкст» = "50", P1 at
        /// (0,0,0), P2 at (100,0,0) and P3 at (50,20,0): "obj=P1,pt=0,0,0 obj=P2,pt=100,0,0 opt=T
        /// num=50 obj=P3,pt=50,20,0".
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIM, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIM()
        {
            // Columns read from each row. Every key used with param.Value in this method appears
            // in this list, spelled the same way, including the mixed case of "тЕкст".
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIM);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // DataList belongs to testSet and is the same list from row to row.
                    List<string> dataList = testSet.DataList;

                    // Both cells must be filled. «Стек» is not checked here, yet its first entry
                    // is still passed to the zoom below.
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        // The snapshot is taken before anything is run for this row, so that
                        // handleCheckFull can tell the objects this command adds from those
                        // already in the drawing. It must stay ahead of TestExecuteCommand; taken
                        // afterwards, the new objects would count as old ones.
                        List<McObjectId> ids_before = Test.GetIds();

                        // Cleared so that lines from the previous row do not carry over into this
                        // one.
                        dataList.Clear();
                        // Only the first ';'-separated entry of «Стек» chooses the zoom area, and
                        // any later entries are ignored. The zoom happens after the id snapshot
                        // and before any point is resolved.
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";
                        // Entries are separated by ';' and sent in table order, one obj/pt token
                        // per entry.
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            // double.ToString() follows the current culture, so under a culture
                            // with a comma decimal separator 12.5 prints as "12,5". Replacing ','
                            // with '.' keeps the comma free to separate X, Y and Z. For example,
                            // the point (12.5, -3, 0) becomes "12.5,-3,0" rather than "12,5,-3,0",
                            // which would have four comma-separated parts. Every point_str line in
                            // this file relies on the same replacement.
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + objectPoints[i] + ",pt=" + point_str + " ";
                        }
                        // Optional modifiers go after the measured points and before the placement
                        // point, always in the order T, M, N regardless of column order. Each one
                        // is a pair of tokens, the option letter and then its value after num=. An
                        // empty cell adds nothing. Example: «тЕкст» = "50" adds "opt=T num=50 ".
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            options = options + "opt=T num=" + textLine + " ";
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            options = options + "opt=M num=" + textMulti + " ";
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            // This test sends the text angle as option N; the aligned, horizontal
                            // and vertical tests send the same column as option A.
                            options = options + "opt=N num=" + textAngle + " ";
                        }

                        // The placement point is always the last token. It has no trailing space,
                        // unlike the tokens before it.
                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str;

                        // All input travels in this one string; no simulated key lines are used by
                        // the option-based tests.
                        McContext.TestExecuteCommand("dim", options);
                        // Compares the objects created since ids_before with this row's sample,
                        // using the «Объекты» column.
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        // A row missing a required cell is only reported. It runs nothing and is
                        // never passed to handleCheckFull.
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown while building the input or running the command is
                    // reported for this row alone, and the loop carries on with the next row.
                    testSet.falseTestRun(ex);
                }
            }
            // Called once, after every row has been tried, including rows that threw or were
            // skipped.
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIM1
        /// <summary>
        /// Runs dim1 with the same option layout as the dim test: each point name as obj with its
        /// coordinates, then the T, M and N modifiers, then the placement point last with no
        /// trailing space.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIM1, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIM1()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIM1);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        // Only the first ';'-separated entry of «Стек» is used for the zoom.
                        // «Стек» is not among the required cells of this test.
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            // Dot as decimal separator for the same reason as in the dim test,
                            // because the comma separates X, Y and Z.
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + objectPoints[i] + ",pt=" + point_str + " ";
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            options = options + "opt=T num=" + textLine + " ";
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            options = options + "opt=M num=" + textMulti + " ";
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            // The text angle goes out as option N, as in the dim test; the
                            // aligned, horizontal and vertical tests use A for the same column.
                            options = options + "opt=N num=" + textAngle + " ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        // The placement point closes the string without a trailing space.
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str;

                        McContext.TestExecuteCommand("dim1", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMALIGNED
        /// <summary>
        /// Runs dimaligned. Unlike dim and dim1, the measured points go out as bare pt= tokens
        /// without a name, and only the placement point keeps its obj= name. Example: P1 at (0,0,0)
        /// and P2 at (30,40,0) give "pt=0,0,0 pt=30,40,0 " before any modifier.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMALIGNED, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMALIGNED()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMALIGNED);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            // Only the coordinates are written for a measured point; its name is
                            // not sent.
                            options = options + "pt=" + point_str + " ";
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            options = options + "opt=T num=" + textLine + " ";
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            options = options + "opt=M num=" + textMulti + " ";
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            // The text angle goes out as option A here, whereas the dim and dim1
                            // tests use N for the same column.
                            options = options + "opt=A num=" + textAngle + " ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        // The placement point keeps its name, sent as obj together with its
                        // coordinates, and closes the string without a trailing space.
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str;

                        McContext.TestExecuteCommand("dimaligned", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMANGULAR
        /// <summary>
        /// Runs dimangular. «Тип» chooses the input form. "3" sends an empty option and then bare
        /// points. Any other value treats each entry as an "object,point" pair. This test reads no
        /// «Стек» column and makes no zoom.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMANGULAR, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMANGULAR()
        {
            string[] paramNames = { "Тип", "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMANGULAR);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        // Exact string match, so only "3" takes this form and an empty «Тип» takes
                        // the pair form. The empty option is written before any point, making it
                        // the first token of the string.
                        if (param.Value["Тип"] == "3")
                        {
                            options = "opt= ";
                        }
                        Point3d pt;
                        string point_str;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            // «Тип» is tested again for each entry, but it does not change within
                            // a row, so all entries take the same branch.
                            if (param.Value["Тип"] == "3")
                            {
                                pt = Test.getPositionFromPoint(objectPoints[i]);
                                point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                                options = options + "pt=" + point_str + " ";
                            }
                            else
                            {
                                // A pair is written "object,point". [0] is sent as the obj name
                                // and [1] is resolved to coordinates for pt. Anything after a
                                // second comma is ignored. An entry with no comma makes
                                // objectData[1] throw IndexOutOfRangeException, and the catch
                                // below reports that as a failed row. Example: "L1,P1" with P1 at
                                // (5,0,0) gives "obj=L1,pt=5,0,0 ".
                                string[] objectData = objectPoints[i].Split(new char[] { ',' });
                                string obj = objectData[0];
                                pt = Test.getPositionFromPoint(objectData[1]);
                                point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                                options = options + "obj=" + obj + ",pt=" + point_str + " ";
                            }
                        }     

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        // With «Тип» "3" the placement point keeps its obj name; in the pair form
                        // only its coordinates are sent.
                        if (param.Value["Тип"] == "3")
                        {
                            options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str + " ";
                        }
                        else
                        {
                            options = options + "pt=" + point_str + " ";
                        }
                        // Shows the final option string, so that a failing row can be matched with
                        // the exact input it produced.
                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimangular", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMAORD
        /// <summary>
        /// Runs dimaord. «Тип» "0" selects bare points and every other value selects "object,point"
        /// pairs. The placement point is always a bare pt= token with a trailing space.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMAORD, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMAORD()
        {
            string[] paramNames = { "Тип", "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMAORD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            // Exact match on "0". Any other value, an empty cell included, takes
                            // the pair branch below. The angular test does the reverse and
                            // reserves its bare-point form for "3".
                            if (param.Value["Тип"] == "0")
                            {
                                pt = Test.getPositionFromPoint(objectPoints[i]);
                                point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                                options = options + "pt=" + point_str + " ";
                            }
                            else
                            {
                                // Same pair format as in the angular test, object name first and
                                // point name second. A missing comma throws and fails the row.
                                string[] objectData = objectPoints[i].Split(new char[] { ',' });
                                string obj = objectData[0];
                                pt = Test.getPositionFromPoint(objectData[1]);
                                point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                                options = options + "obj=" + obj + ",pt=" + point_str + " ";
                            }
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";
                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimaord", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMARC
        /// <summary>
        /// Runs dimarc. Every entry must be an "object,point" pair, because this test has no
        /// bare-point form. Each entry becomes "obj=&lt;name&gt;,pt=x,y,z ", and the placement
        /// follows as "pt=x,y,z ".
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMARC, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMARC()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Частичный", "Выноска", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMARC);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            // [0] is the object name and [1] the point name to resolve. An entry
                            // with no comma throws here and the catch reports the row as failed.
                            string[] objectData = objectPoints[i].Split(new char[] { ',' });
                            string obj = objectData[0];
                            pt = Test.getPositionFromPoint(objectData[1]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + obj + ",pt=" + point_str + " ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";
                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimarc", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMDIAMETER
        /// <summary>
        /// Runs dimdiameter for a single object: one "object,point" pair sent as obj/pt, then the
        /// placement point as a bare pt= token.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMDIAMETER, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMDIAMETER()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMDIAMETER);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";
                        Point3d pt;
                        string point_str = "";

                        // The cell is split on ',' only, never on ';', so it must hold exactly one
                        // "object,point" pair. For "A,P1;B,P2" the parts are "A", "P1;B" and "P2",
                        // and "P1;B" is then resolved as the point name.
                        string[] objectData = param.Value["Объекты размера"].Split(new char[] { ',' });
                        string obj = objectData[0];
                        pt = Test.getPositionFromPoint(objectData[1]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + obj + ",pt=" + point_str + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimdiameter", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMGROUP
        /// <summary>
        /// Runs dimgroup. All object names go into one objset= token, joined by commas, and only
        /// the placement point carries coordinates. Example: «Объекты размера» = "A,P1;B,P2" with
        /// «Положение знака» at (5,5,0) gives "objset=A,B pt=5,5,0 ".
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMGROUP, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMGROUP()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMGROUP);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        // The token starts here with no trailing space; the names are appended
                        // straight after the '='.
                        string options = "objset=";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            // Each entry must still be an "object,point" pair, because
                            // objectData[1] is read, but only the object name goes into the list.
                            string[] objectData = objectPoints[i].Split(new char[] { ',' });
                            string obj = objectData[0];
                            pt = Test.getPositionFromPoint(objectData[1]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            // Every name is followed by a comma, so when the loop ends the string
                            // finishes with one surplus comma.
                            options = options + obj + ",";
                        }

                        // Drops the surplus comma left by the loop, so "objset=A,B," becomes
                        // "objset=A,B". The required-cell check leaves at least one entry. An
                        // entry without a comma has already thrown at objectData[1], and object
                        // names come from splitting on ',' so they hold no comma. As a result,
                        // LastIndexOf always lands on this trailing comma.
                        options = options.Remove(options.LastIndexOf(','), 1);

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        // Leading space, because the objset token ends without one once its last
                        // comma has been removed.
                        options = options + " pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimgroup", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMHORIZONTAL
        /// <summary>
        /// Runs dimhorizontal with the dim layout: obj/pt per point, T, M and A modifiers,
        /// placement last without a trailing space. Unlike the dim test, «Стек» is a required cell
        /// here.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMHORIZONTAL, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMHORIZONTAL()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMHORIZONTAL);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    // All three cells are required, unlike the dim test, where «Стек» may be
                    // empty.
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            // The point name is sent as obj and its resolved coordinates as pt,
                            // the same as in the dim test.
                            options = options + "obj=" + objectPoints[i] + ",pt=" + point_str + " ";
                        }

                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            options = options + "opt=T num=" + textLine + " ";
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            options = options + "opt=M num=" + textMulti + " ";
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            // Option A carries the text angle here, as in the aligned and vertical
                            // tests.
                            options = options + "opt=A num=" + textAngle + " ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str;
                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimhorizontal", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMHRAD
        /// <summary>
        /// Runs dimhrad. Three inputs in a fixed order: the object as an "object,point" pair sent
        /// as obj/pt, then «Положение линии», then «Положение излома», each as a bare pt= token.
        /// All three cells must be filled.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMHRAD, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMHRAD()
        {
            string[] paramNames = { "Объекты размера", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMHRAD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 &&
                         param.Value["Положение линии"].Length != 0 &&
                          param.Value["Положение излома"].Length != 0
                        )
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";
                        Point3d pt;
                        string point_str = "";

                        // Split on ',' only, so the cell must hold one pair; [0] is the object and
                        // [1] the point name. A second pair after ';' would end up inside the
                        // point name.
                        string[] objectData = param.Value["Объекты размера"].Split(new char[] { ',' });
                        string obj = objectData[0];
                        pt = Test.getPositionFromPoint(objectData[1]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + obj + ",pt=" + point_str + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение линии"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение излома"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimhrad", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMJOGGED
        /// <summary>
        /// Runs dimjogged. Four inputs in this order: the object name alone as obj=, then the
        /// center, line and jog positions as bare pt= tokens. All four cells must be filled.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMJOGGED, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMJOGGED()
        {
            string[] paramNames = { "Объекты размера", "Положение центра", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMJOGGED);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (
                        param.Value["Объекты размера"].Length != 0 &&
                         param.Value["Положение центра"].Length != 0 &&
                          param.Value["Положение линии"].Length != 0 &&
                           param.Value["Положение излома"].Length != 0
                        )
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";
                        Point3d pt;
                        string point_str = "";

                        // The cell is an "object,point" pair, and only [0] is written to the
                        // options. A cell without a comma still throws at objectData[1] and fails
                        // the row.
                        string[] objectData = param.Value["Объекты размера"].Split(new char[] { ',' });
                        string obj = objectData[0];
                        pt = Test.getPositionFromPoint(objectData[1]);
                        options = options + "obj=" + obj + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение центра"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение линии"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение излома"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimjogged", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMLINEAR
        /// <summary>
        /// Runs dimlinear. The string runs: placement point, measured points (followed by an empty
        /// option when there is just one), the H, V and R modifiers, then the placement point
        /// again. Example with one entry "P1" at (0,0,0), placement "P3" at (0,20,0) and
        /// «Повернутый» = "30": "obj=P3,pt=0,20,0 obj=P1,pt=0,0,0 opt= opt=R num=30
        /// obj=P3,pt=0,20,0 ".
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMLINEAR, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMLINEAR()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Горизонтальный", "Вертикальный", "Повернутый",
                "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMLINEAR);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 &&
                         param.Value["Объекты размера"].Length != 0 &&
                          param.Value["Положение знака"].Length != 0
                        )
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        // Zoom to the first ';'-separated entry of «Стек» before any point is
                        // resolved; later entries are ignored.
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";

                        // The placement point is sent first as well as last. The block near the
                        // end of the method appends the same obj/pt token a second time.
                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str + " ";

                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + objectPoints[i] + ",pt=" + point_str + " ";

                            // This is true only when the cell holds a single entry, so the empty
                            // option is added once, straight after that one point. With two or
                            // more entries nothing is inserted between the points.
                            if (objectPoints.Length == 1)
                            {
                                options = options + "opt= ";
                            }
                        }

                        // A flag counts only when its cell is exactly "1". H and V are
                        // independent, so both may be sent, H first.
                        if (param.Value["Горизонтальный"] == "1")
                        {
                            options = options + "opt=H ";
                        }
                        if (param.Value["Вертикальный"] == "1")
                        {
                            options = options + "opt=V ";
                        }
                        // Any non-empty «Повернутый» adds option R, with the cell copied unchanged
                        // as its value.
                        if (param.Value["Повернутый"].Length != 0)
                        {
                            options = options + "opt=R num=" + param.Value["Повернутый"] + " ";
                        }

                        // Second occurrence of the placement point. The first was appended before
                        // the measured points, so the string begins and ends with the same token.
                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimlinear", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMOFFSET
        /// <summary>
        /// Runs dimoffset. Base objects are sent by name only. The start point is sent with its
        /// coordinates, or as an empty option when its cell is empty. The end point is sent only
        /// when present. The placement point always comes last.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMOFFSET, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMOFFSET()
        {
            string[] paramNames = { "Стек", "Тип", "Объекты размера", "Начальная точка", "Конечная точка", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMOFFSET);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 &&
                         param.Value["Объекты размера"].Length != 0 &&
                          param.Value["Положение знака"].Length != 0
                        )
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string options = "";

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            // Only the name is written for each base object; no coordinates follow
                            // it.
                            options = options + "obj=" + objectPoints[i] + " ";
                        }

                        if (param.Value["Начальная точка"].Length != 0)
                        {
                            pt = Test.getPositionFromPoint(param.Value["Начальная точка"]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + param.Value["Начальная точка"] + ",pt=" + point_str + " ";
                        }
                        else
                        {
                            // An empty start point is not simply left out: an empty option goes in
                            // its place, and the end point and placement tokens follow it.
                            options = options + "opt= ";
                        }

                        // An empty end point adds nothing, so the placement token follows the
                        // start point or empty option directly.
                        if (param.Value["Конечная точка"].Length != 0)
                        {
                            pt = Test.getPositionFromPoint(param.Value["Конечная точка"]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + param.Value["Конечная точка"] + ",pt=" + point_str + " ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimoffset", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMORDINATE
        /// <summary>
        /// Runs dimordinate. The order is: insertion point, then the optional axis choice, then the
        /// leader position. Both points are sent as obj/pt with their names.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMORDINATE, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMORDINATE()
        {
            string[] paramNames = { "Стек", "Точка вставки", "Положение полки", "X/Y значение", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMORDINATE);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Стек"].Length != 0 && param.Value["Точка вставки"].Length != 0 && param.Value["Положение полки"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";

                        Point3d pt;
                        string point_str = "";
                        pt = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Точка вставки"] + ",pt=" + point_str + " ";

                        // Exact, case-sensitive comparison: only "X" or "Y" adds an option. Any
                        // other value, "x" included, adds nothing.
                        if (param.Value["X/Y значение"] == "X")
                        {
                            options = options + "opt=X ";
                        }
                        if (param.Value["X/Y значение"] == "Y")
                        {
                            options = options + "opt=Y ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение полки"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение полки"] + ",pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimordinate", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMRADIUS
        /// <summary>
        /// Runs dimradius for one object given as a single "object,point" pair, followed by the
        /// placement point as a bare pt= token.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMRADIUS, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMRADIUS()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMRADIUS);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        string options = "";

                        Point3d pt;
                        string point_str = "";

                        // Split on ',' only, so the cell must hold exactly one pair. "A,P1;B,P2"
                        // would resolve "P1;B" as the point name.
                        string[] objectData = param.Value["Объекты размера"].Split(new char[] { ',' });
                        string obj = objectData[0];
                        pt = Test.getPositionFromPoint(objectData[1]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + obj + ",pt=" + point_str + " ";

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "pt=" + point_str + " ";

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimradius", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMVERTICAL
        /// <summary>
        /// Runs dimvertical with the same layout as the horizontal test: obj/pt per point, T, M and
        /// A modifiers, placement last without a trailing space. «Стек» is required.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMVERTICAL, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void test_T_DIM_CREATE_DIMVERTICAL()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMVERTICAL);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        // The zoom uses only the first ';'-separated entry of «Стек» and comes
                        // before any point is resolved.
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);
                        string options = "";
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point3d pt;
                        string point_str = "";
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getPositionFromPoint(objectPoints[i]);
                            point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                            options = options + "obj=" + objectPoints[i] + ",pt=" + point_str + " ";
                        }

                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            options = options + "opt=T num=" + textLine + " ";
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            options = options + "opt=M num=" + textMulti + " ";
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            options = options + "opt=A num=" + textAngle + " ";
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        point_str = pt.X.ToString().Replace(',', '.') + ',' + pt.Y.ToString().Replace(',', '.') + ',' + pt.Z.ToString().Replace(',', '.');
                        options = options + "obj=" + param.Value["Положение знака"] + ",pt=" + point_str;

                        McContext.ShowNotification(options);
                        McContext.TestExecuteCommand("dimvertical", options);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_МDIM
        /// <summary>
        /// Runs mdim through simulated input. The text-related cells go first, each through its own
        /// pass of the «Редактировать размер» dialog. Then every point is given as a mouse
        /// position, and two ESC end the sequence. Only the first row that passes the check is run,
        /// because of the break at the end of the block.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIM, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIM()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIM);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        // The zoom comes before any mouse position is worked out, so every
                        // position below is taken after the view has changed.
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        // The blocks run in the order Текст, Посфикс, Префикс, Подразмерный текст,
                        // Рамка, not in column order. Each non-empty cell adds its own three
                        // lines: the keyword, a write into one control of the «Редактировать
                        // размер» dialog, and the line addressing its ОК button. Two filled cells
                        // therefore give six lines before the first point.
                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            // Текст writes to RichEdit20W index 1. Below, Посфикс uses 5, Префикс
                            // 0 and Подразмерный текст 3. The index is the only thing separating
                            // the fields in these paths, so each one must stay paired with its
                            // column.
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        // Only the exact value "1" adds this step. It addresses a toolbar control
                        // of the dialog instead of an edit control, and then uses the same ОК line
                        // as the text blocks.
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        // Positions for the simulated mouse, not typed coordinates.
                        // getWorldPositionFromPoint returns a System.Drawing.Point, and no keyword
                        // is sent before the first point in this test.
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            // Each point yields two lines: the bare position, then the same
                            // position followed by {Left}. For example, a point at (320, 240)
                            // gives "s 320,240" and then "s 320,240{Left}". The values are integer
                            // System.Drawing.Point coordinates, so they contain no decimal
                            // separator and need no replacement.
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        // The placement point is sent the same way as the measured points, as a
                        // bare position line followed by the {Left} line.
                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        // Two ESC in one line end the mdim sequence; the other mdim* tests send
                        // one.
                        dataList.Add("c " + ESC + ESC);

                        // Shows the list before it runs, so the exact input of a failing row stays
                        // visible.
                        testSet.showDatalist(dataList);
                        Test.ExecuteCommand("mdim", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                        // Leaves the row loop after the first row that reaches the command. Later
                        // rows are neither run nor reported as skipped; testCheck below runs
                        // straight after this one row.
                        break;
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_МDIMALI
        /// <summary>
        /// Runs mdimali. Same dialog steps as mdim, but with the keyword "P", a "ЛИ" keyword line
        /// before the points, a single ESC at the end, and no early exit from the row loop.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMALI, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMALI()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMALI);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        // Same dialog blocks and control indices as the mdim test, but each block
                        // starts with the keyword "P" instead of "С".
                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        // Sent once, after all dialog steps and before the first point.
                        dataList.Add("c ЛИ{ENTER}");
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        // Unlike mdim, the list is not shown before it runs.
                        Test.ExecuteCommand("mdimali", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMHOR
        /// <summary>
        /// Runs mdimhor with the same sequence as mdimali: dialog blocks with the keyword "P", the
        /// "ЛИ" line, the mouse positions, then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMHOR, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMHOR()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMHOR);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        // Sent once, after the dialog steps and before the first point, as in
                        // mdimali.
                        dataList.Add("c ЛИ{ENTER}");
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimhor", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_МDIMVER
        /// <summary>
        /// Runs mdimver with the same sequence as mdimali and mdimhor.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMVER, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMVER()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMVER);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        // Sent once, after the dialog steps and before the first point.
                        dataList.Add("c ЛИ{ENTER}");
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimver", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMANG
        /// <summary>
        /// Runs mdimang. Same dialog steps as mdimali, but with no keyword line before the points;
        /// the list is shown before it runs, and one ESC ends it.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMANG, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMANG()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMANG);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        // Points go straight after the dialog blocks, because this test sends no
                        // keyword before them.
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        testSet.showDatalist(dataList);
                        Test.ExecuteCommand("mdimang", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMARC
        /// <summary>
        /// Runs mdimarc: dialog blocks with the keyword "P", then the mouse positions with no
        /// keyword before them, then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMARC, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMARC()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMARC);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimarc", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMDIA
        /// <summary>
        /// Runs mdimdia: dialog blocks with the keyword "P", then the mouse positions with no
        /// keyword before them, then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMDIA, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMDIA()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMDIA);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimdia", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMRAD
        /// <summary>
        /// Runs mdimrad: dialog blocks with the keyword "P", then the mouse positions with no
        /// keyword before them, then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMRAD, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMRAD()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMRAD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimrad", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region EX

        #region T_DIM_CREATE_DIM_EX
        /// <summary>
        /// Runs dim from simulated input instead of an option string. Points are typed as "x,y,z",
        /// each closed with {ENTER}. Each modifier is a keyword line followed by its value line.
        /// Example with P1 at (0,0,0), P2 at (100,0,0), P3 at (50,20,0) and «тЕкст» = "50": "c
        /// 0,0,0{ENTER}", "c 100,0,0{ENTER}", "c E{ENTER}", "c 50{ENTER}", "c 50,20,0{ENTER}", "c
        /// {ESC}".
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIM_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIM_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIM_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        Point3d pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getPositionFromPoint(point);
                            // Typed coordinates come from Point3d doubles, so they need the same
                            // ',' to '.' replacement as the option strings. Otherwise, under a
                            // comma-decimal culture, 12.5 would be typed as "12,5" inside a line
                            // that already uses commas between X, Y and Z. Example: (12.5, -3, 0)
                            // is typed as "c 12.5,-3,0{ENTER}".
                            dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            // Keyword then value, two lines per modifier. The order is single-line
                            // text, multiline text, angle, the same as in the option-based dim
                            // test. Each keyword is typed exactly as written.
                            dataList.Add("c E" + ENT);
                            dataList.Add(cStr + textLine + ENT);
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            dataList.Add("c Мтекст" + ENT);
                            dataList.Add(cStr + textMulti + ENT);
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            dataList.Add("c Г" + ENT);
                            dataList.Add(cStr + textAngle + ENT);
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        // ESC after the placement point ends the sequence; the dim1 EX test sends
                        // none.
                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dim", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIM1_EX
        /// <summary>
        /// Same typed input as the dim EX test, sent to dim1. The list ends with the placement
        /// point and has no final ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIM1_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIM1_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIM1_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        Point3d pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getPositionFromPoint(point);
                            dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            dataList.Add("c E" + ENT);
                            dataList.Add(cStr + textLine + ENT);
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            dataList.Add("c Мтекст" + ENT);
                            dataList.Add(cStr + textMulti + ENT);
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            dataList.Add("c Г" + ENT);
                            dataList.Add(cStr + textAngle + ENT);
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        Test.ExecuteCommand("dim1", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMALIGNED_EX
        /// <summary>
        /// Runs dimaligned from typed coordinates. The modifiers typed here are the single-line
        /// text and then the angle. Each keyword is typed exactly as written, including the quotes
        /// around the angle keyword. The list ends with the placement point.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMALIGNED_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMALIGNED_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMALIGNED_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        Point3d pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getPositionFromPoint(point);
                            dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            dataList.Add("c Тeкст" + ENT);
                            dataList.Add(cStr + textLine + ENT);
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            dataList.Add("c \"Угол\"" + ENT);
                            dataList.Add(cStr + textAngle + ENT);
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        Test.ExecuteCommand("dimaligned", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMANGULAR_EX
        /// <summary>
        /// Runs dimangular by mouse picks. With «Тип» "3" the list starts with a bare ENTER and
        /// each entry is picked as a point. Any other value picks the point part of each
        /// "object,point" pair, so no object name is sent. ESC follows the placement pick.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMANGULAR_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMANGULAR_EX()
        {
            string[] paramNames = { "Тип", "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMANGULAR_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        // Exact match on "3". A bare ENTER goes in before any pick, the keyboard
                        // counterpart of the empty option that the option-based angular test sends
                        // first.
                        if (param.Value["Тип"] == "3")
                        {
                            dataList.Add("c {ENTER}");
                        }
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            if (param.Value["Тип"] == "3")
                            {
                                pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                            }
                            else
                            {
                                // Only [1], the point name, is used. A pair without a comma throws
                                // here and fails the row.
                                pt = Test.getWorldPositionFromPoint(objectPoints[i].Split(new char[] { ',' })[1]);
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                            }
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dimangular", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMAORD_EX
        /// <summary>
        /// Runs dimaord by mouse picks. «Тип» "0" means bare points; any other value means
        /// "object,point" pairs, of which only the point is picked. The sequence ends with ENTER,
        /// not ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMAORD_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMAORD_EX()
        {
            string[] paramNames = { "Тип", "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMAORD_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            // Exact match on "0", the same rule as in the option-based ordinate
                            // test; every other value picks the point part of an "object,point"
                            // pair.
                            if (param.Value["Тип"] == "0")
                            {
                                pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                            }
                            else
                            {
                                pt = Test.getWorldPositionFromPoint(objectPoints[i].Split(new char[] { ',' })[1]);
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                                dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                            }
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        // ENTER, not ESC, follows the placement pick in this test.
                        dataList.Add("c " + ENT);
                        Test.ExecuteCommand("dimaord", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMARC_EX
        /// <summary>
        /// Runs dimarc by mouse picks. Only the point part of each "object,point" pair is picked,
        /// then the placement point, then ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMARC_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMARC_EX()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Частичный", "Выноска", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMARC_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Point pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            // [1] is the point name. An entry without a comma throws here and
                            // fails the row.
                            pt = Test.getWorldPositionFromPoint(point.Split(new char[] { ',' })[1]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dimarc", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMDIAMETER_EX
        /// <summary>
        /// Runs dimdiameter by mouse picks: the point part of the single pair, then the placement,
        /// then ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMDIAMETER_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMDIAMETER_EX()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMDIAMETER_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        // Split on ',' only, so the cell must hold one pair, and only its point
                        // part is picked.
                        Point pt = Test.getWorldPositionFromPoint(param.Value["Объекты размера"].Split(new char[] { ',' })[1]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dimdiameter", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMGROUP_EX
        /// <summary>
        /// Runs dimgroup by mouse picks. There is one pick per pair (its point part), then ENTER,
        /// then the placement pick, with no ESC after it.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMGROUP_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMGROUP_EX()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMGROUP_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Point pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getWorldPositionFromPoint(point.Split(new char[] { ',' })[1]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        // Sits between the last object pick and the placement pick, so it must
                        // stay after the loop and before the placement lines.
                        dataList.Add("c " + ENT);
                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        Test.ExecuteCommand("dimgroup", "", dataList);

                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMHORIZONTAL_EX
        /// <summary>
        /// Runs dimhorizontal from typed coordinates. «Стек» must be filled, though this test makes
        /// no zoom. Modifier keywords are typed exactly as written, and ESC follows the placement
        /// point.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMHORIZONTAL_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMHORIZONTAL_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMHORIZONTAL_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();

                        Point3d pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getPositionFromPoint(point);
                            dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            dataList.Add("c тEкст" + ENT);
                            dataList.Add(cStr + textLine + ENT);
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            dataList.Add("c Мтекст" + ENT);
                            dataList.Add(cStr + textMulti + ENT);
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            dataList.Add("c Угол текста" + ENT);
                            dataList.Add(cStr + textAngle + ENT);
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dimhorizontal", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMHRAD_EX
        /// <summary>
        /// Runs dimhrad by mouse picks in a fixed order: the point part of the object pair, the
        /// line position, the jog position, then ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMHRAD_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMHRAD_EX()
        {
            string[] paramNames = { "Объекты размера", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMHRAD_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 &&
                         param.Value["Положение линии"].Length != 0 &&
                          param.Value["Положение излома"].Length != 0
                        )
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        // Split on ',' only, so the cell must hold one pair, of which only the
                        // point part is picked.
                        Point pt = Test.getWorldPositionFromPoint(param.Value["Объекты размера"].Split(new char[] { ',' })[1]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение линии"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение излома"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dimhrad", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMJOGGED_EX
        /// <summary>
        /// Runs dimjogged by mouse picks in this order: the point part of the object pair, the
        /// center, the line position, the jog position. No key line follows the last pick.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMJOGGED_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMJOGGED_EX()
        {
            string[] paramNames = { "Объекты размера", "Положение центра", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMJOGGED_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 && param.Value["Положение центра"].Length != 0 && param.Value["Положение линии"].Length != 0 && param.Value["Положение излома"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Point pt = Test.getWorldPositionFromPoint(param.Value["Объекты размера"].Split(new char[] { ',' })[1]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение центра"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение линии"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение излома"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        Test.ExecuteCommand("dimjogged", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMLINEAR_EX
        /// <summary>
        /// Runs dimlinear by mouse picks. The placement is picked once, at the end. A single
        /// measured point is followed by a bare ENTER. H, V and R are typed as keywords, and R is
        /// followed by its angle.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMLINEAR_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMLINEAR_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Горизонтальный", "Вертикальный", "Повернутый",
                "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMLINEAR_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 &&
                         param.Value["Объекты размера"].Length != 0 &&
                          param.Value["Положение знака"].Length != 0
                        )
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                            // Only when the cell holds exactly one entry is a bare ENTER added
                            // after that point's pick. With two or more points, the picks follow
                            // one another directly.
                            if (objectPoints.Length == 1)
                            {
                                dataList.Add("c {ENTER}");
                            }
                        }
                        // Only an exact "1" counts. H and V are independent, so both keyword lines
                        // may be sent, H first.
                        if (param.Value["Горизонтальный"] == "1")
                        {
                            dataList.Add("c H" + ENT);
                        }
                        if (param.Value["Вертикальный"] == "1")
                        {
                            dataList.Add("c V" + ENT);
                        }
                        // Any non-empty value is typed as the angle. Example: «Повернутый» = "30"
                        // adds "c R{ENTER}" and then "c 30{ENTER}".
                        if (param.Value["Повернутый"].Length != 0)
                        {
                            dataList.Add("c R" + ENT);
                            dataList.Add(cStr + param.Value["Повернутый"] + ENT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        Test.ExecuteCommand("dimlinear", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMOFFSET_EX
        /// <summary>
        /// Runs dimoffset by mouse picks. Base objects are picked at their own point names. An
        /// empty start point becomes a bare ENTER. The end point is picked only when present. ENTER
        /// follows the placement pick.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMOFFSET_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMOFFSET_EX()
        {
            string[] paramNames = { "Стек", "Тип", "Объекты размера", "Начальная точка", "Конечная точка", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMOFFSET_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 &&
                         param.Value["Объекты размера"].Length != 0 &&
                          param.Value["Положение знака"].Length != 0
                        )
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        Point pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }
                        if (param.Value["Начальная точка"].Length != 0)
                        {
                            pt = Test.getWorldPositionFromPoint(param.Value["Начальная точка"]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }
                        else
                        {
                            // An empty start point is answered with a bare ENTER rather than a
                            // pick; the optional end point and the placement pick follow it.
                            dataList.Add("c {ENTER}");
                        }
                        if (param.Value["Конечная точка"].Length != 0)
                        {
                            pt = Test.getWorldPositionFromPoint(param.Value["Конечная точка"]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        // ENTER, not ESC, closes this sequence after the placement pick.
                        dataList.Add("c " + ENT);
                        Test.ExecuteCommand("dimoffset", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMORDINATE_EX
        /// <summary>
        /// Runs dimordinate from typed coordinates: insertion point, optional axis keyword, leader
        /// position. Nothing follows the last point.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMORDINATE_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMORDINATE_EX()
        {
            string[] paramNames = { "Стек", "Точка вставки", "Положение полки", "X/Y значение", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMORDINATE_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 &&
                         param.Value["Точка вставки"].Length != 0 &&
                          param.Value["Положение полки"].Length != 0
                        )
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        Point3d pt;
                        pt = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                        // Exact, case-sensitive match: only "X" or "Y" types an axis keyword, and
                        // any other value types nothing.
                        if (param.Value["X/Y значение"] == "X")
                        {
                            dataList.Add("c X" + ENT);
                        }
                        if (param.Value["X/Y значение"] == "Y")
                        {
                            dataList.Add("c Y" + ENT);
                        }
                        pt = Test.getPositionFromPoint(param.Value["Положение полки"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        testSet.showDatalist(dataList);
                        Test.ExecuteCommand("dimordinate", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMRADIUS_EX
        /// <summary>
        /// Runs dimradius by mouse picks: the point part of the single pair, then the placement. No
        /// key line follows the last pick.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMRADIUS_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMRADIUS_EX()
        {
            string[] paramNames = { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMRADIUS_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты размера"].Length != 0 &&
                         param.Value["Положение знака"].Length != 0
                        )
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        // Split on ',' only, so the cell must hold one pair, and only its point
                        // part is picked.
                        Point pt = Test.getWorldPositionFromPoint(param.Value["Объекты размера"].Split(new char[] { ',' })[1]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        Test.ExecuteCommand("dimradius", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_DIMVERTICAL_EX
        /// <summary>
        /// Runs dimvertical from typed coordinates. It zooms first, types the angle under the
        /// keyword "A", and ends with ESC after the placement point.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_DIMVERTICAL_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_DIMVERTICAL_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_DIMVERTICAL_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> dataList = testSet.DataList;

                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> ids_before = Test.GetIds();

                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        Point3d pt;
                        foreach (string point in param.Value["Объекты размера"].Split(new char[] { ';' }))
                        {
                            pt = Test.getPositionFromPoint(point);
                            dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);
                        }
                        string textLine = param.Value["тЕкст"];
                        if (textLine != "")
                        {
                            dataList.Add("c тEкст" + ENT);
                            dataList.Add(cStr + textLine + ENT);
                        }
                        string textMulti = param.Value["Мтекст"];
                        if (textMulti != "")
                        {
                            dataList.Add("c Мтекст" + ENT);
                            dataList.Add(cStr + textMulti + ENT);
                        }
                        string textAngle = param.Value["Угол текста"];
                        if (textAngle != "")
                        {
                            dataList.Add("c A" + ENT);
                            dataList.Add(cStr + textAngle + ENT);
                        }

                        pt = Test.getPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(cStr + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.') + ENT);

                        dataList.Add("c " + ESC);
                        Test.ExecuteCommand("dimvertical", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны точки");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_МDIM_EX
        /// <summary>
        /// Same sequence as the mdim test: dialog blocks with the keyword "С", mouse positions, two
        /// ESC, and a break after the first row that runs.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIM_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIM_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIM_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c С{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC + ESC);

                        testSet.showDatalist(dataList);
                        Test.ExecuteCommand("mdim", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                        // Leaves the row loop after the first row that reaches the command, as the
                        // non-EX mdim test does. Later rows are neither run nor reported as
                        // skipped.
                        break;
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_МDIMALI_EX
        /// <summary>
        /// Same sequence as mdimali. The keyword line before the points is built with ENT, which
        /// gives the same text, "c ЛИ{ENTER}".
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMALI_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMALI_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMALI_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        dataList.Add("c ЛИ" + ENT);
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimali", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMHOR_EX
        /// <summary>
        /// Same sequence as mdimhor, with the "ЛИ" line built with ENT.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMHOR_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMHOR_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMHOR_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        dataList.Add("c ЛИ" + ENT);
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimhor", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_МDIMVER_EX
        /// <summary>
        /// Same sequence as mdimver, with the "ЛИ" line built with ENT.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMVER_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMVER_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMVER_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        dataList.Add("c ЛИ" + ENT);
                        Point pt;
                        for (int i = 0; i < objectPoints.Length; i++)
                        {
                            pt = Test.getWorldPositionFromPoint(objectPoints[i]);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimver", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMANG_EX
        /// <summary>
        /// Same sequence as mdimang: dialog blocks, mouse positions with no keyword before them,
        /// the list shown, then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMANG_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMANG_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMANG_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        testSet.showDatalist(dataList);
                        Test.ExecuteCommand("mdimang", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMARC_EX
        /// <summary>
        /// Same sequence as mdimarc: dialog blocks, mouse positions with no keyword before them,
        /// then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMARC_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMARC_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMARC_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimarc", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMDIA_EX
        /// <summary>
        /// Same sequence as mdimdia: dialog blocks, mouse positions with no keyword before them,
        /// then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMDIA_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMDIA_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка1", "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMDIA_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimdia", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion

        #region T_DIM_CREATE_MDIMRAD_EX
        /// <summary>
        /// Same sequence as mdimrad: dialog blocks, mouse positions with no keyword before them,
        /// then one ESC.
        /// </summary>
        [CommandMethod(T_DIM_CREATE_MDIMRAD_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.MapCommand)]
        public void TEST_DIM_CREATE_MDIMRAD_EX()
        {
            string[] paramNames = { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст",
            "Стрелка2", "Полка", "Рамка",
            "Объекты", "Образец"};
            testSet = new Common("Объекты", paramNames, T_DIM_CREATE_MDIMRAD_EX);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Стек"].Length != 0 && param.Value["Объекты размера"].Length != 0 && param.Value["Положение знака"].Length != 0)
                    {
                        List<string> dataList = testSet.DataList;
                        List<McObjectId> ids_before = Test.GetIds();
                        dataList.Clear();
                        Test.zoom(param.Value["Стек"].Split(new char[] { ';' })[0]);

                        string text = param.Value["Текст"];
                        if (text.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string post = param.Value["Посфикс"];
                        if (post.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + post);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string pre = param.Value["Префикс"];
                        if (pre.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + pre);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        string subObject = param.Value["Подразмерный текст"];
                        if (subObject.Length != 0)
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + subObject);
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (param.Value["Рамка"] == "1")
                        {
                            dataList.Add("c P{ENTER}");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            dataList.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }

                        string[] objectPoints = param.Value["Объекты размера"].Split(new char[] { ';' });
                        Point pt;
                        foreach (string point in objectPoints)
                        {
                            pt = Test.getWorldPositionFromPoint(point);
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                            dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);
                        }

                        pt = Test.getWorldPositionFromPoint(param.Value["Положение знака"]);
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString());
                        dataList.Add(sStr + pt.X.ToString() + "," + pt.Y.ToString() + LEFT);

                        dataList.Add("c " + ESC);

                        Test.ExecuteCommand("mdimrad", "", dataList);
                        testSet.handleCheckFull("Объекты", param, ids_before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны данные");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }
        #endregion
        #endregion
    }
}
