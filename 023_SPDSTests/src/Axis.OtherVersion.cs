/*
 * Defines test commands for axis drawing commands; each test reads rows from a Common data set and
 * turns their cells into a parameter string for the command under test. For each row the method
 * calls showRow. It then checks that the required cells are non-empty and takes the current object
 * ids with GetIds. It builds the parameters, and for the marker and single-axis tests also a list
 * of dialog steps, then runs the command and passes the earlier ids to handleCheckFull. An
 * exception in a row goes to falseTestRun and the loop moves on; testCheck runs once after the
 * last row. The testSet field is shared: each test replaces it, and its DataList is reused as the
 * step list.
 */
using System;
using TestTool;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;

namespace SPDSTests
{
    /// <summary>
    /// Holds one test command per axis command plus T_AXIS, which only prints the list. Every test
    /// method assigns a new Common to testSet, so the field keeps the data set of whichever test
    /// ran last.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// Each name is used both in its method's CommandMethod attribute and as the third argument
        /// of that test's Common, so renaming one changes both.
        /// </summary>
        private const
            string T_AXIS = "T_AXIS",
            T_AXIS_CLINE = "T_AXIS_CLINE",
            T_AXIS_ARCCLINE = "T_AXIS_ARCCLINE",
            T_AXIS_CIRCCLINE = "T_AXIS_CIRCCLINE",
            T_AXIS_ADDMARKER = "T_AXIS_ADDMARKER",
            T_AXIS_SIMILARCLINE = "T_AXIS_SIMILARCLINE",
            T_AXIS_SPSEPARATEMARKERS = "T_AXIS_SPSEPARATEMARKERS",
            T_AXIS_CLINEORIENT = "T_AXIS_CLINEORIENT";
        /// <summary>
        /// Prefixes and key codes for the step lists: wStr starts every dialog step, and cStr
        /// starts the closing Esc step in test_T_AXIS_CLINE.
        /// </summary>
        private const
            string cStr = "c ",
            wStr = "w ",
            sStr = "s ",
            ENT = "{ENTER}",
            LEFT = "{Left}",
            ESC = "{ESC}";

        /// <summary>
        /// Its List supplies the rows and its DataList is the step list. Its showRow, falseTestRun,
        /// handleCheckFull and testCheck calls frame every test run.
        /// </summary>
        Common testSet;

        /// <summary>
        /// Prints the numbered names of the seven test commands in this class; it executes none of
        /// them.
        /// </summary>
        [CommandMethod(
            "T_AXIS",
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
            )]
        public void test()
        {
            McContext.ShowNotification("001 T_AXIS_CLINE - Отдельная ось");
            McContext.ShowNotification("002 T_AXIS_ARCCLINE - Отдельная дуговая ось");
            McContext.ShowNotification("003 T_AXIS_CIRCCLINE - Отдельная круговая ось");
            McContext.ShowNotification("004 T_AXIS_ADDMARKER - Добавление маркера");
            McContext.ShowNotification("005 T_AXIS_SIMILARCLINE - Подобные оси");
            McContext.ShowNotification("006 T_AXIS_SPSEPARATEMARKERS - Раздвинуть маркеры");
            McContext.ShowNotification("007 T_AXIS_CLINEORIENT - Указатель ориентации оси");
        }

        /// <summary>
        /// Tests the add-marker command: each row names the objects and up to two marker texts,
        /// which drive two passes through the marker dialog.
        /// </summary>
        [CommandMethod(
            T_AXIS_ADDMARKER,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_ADDMARKER()
        {
            // Row cells are read through iter.Value by these exact strings, so a mismatch with the
            // table headers makes the lookup fail inside the try.
            string[] Param = {
                "Стек", "Объекты",
                "Маркер1", "Маркер2", "Образец"
            };
            // The first argument is empty for this test, while the check after execution still
            // names the Объекты column.
            testSet = new(string.Empty, Param, T_AXIS_ADDMARKER);
            // Taken once before the loop; every processed row clears and refills this same list
            // object.
            var CommandList = testSet.DataList;
            foreach (var iter in testSet.List)
            {
                // Called before the try, so the row is announced even if building its input
                // throws.
                testSet.showRow();
                try
                {
                    // A row with an empty Объекты cell only prints a notice; nothing is executed
                    // or checked for it.
                    if (iter.Value["Объекты"].Length != 0)
                    {
                        // Ids from before the command runs; handleCheckFull receives them after
                        // execution.
                        var ids = TestTool.Test.GetIds();
                        // The clear is needed because the list is shared across rows; without it
                        // the previous row's steps would be sent again.
                        CommandList.Clear(); var sitTemp = string.Empty;
                        var objset = iter.Value["Объекты"];
                        TestTool.Test.getPositionFromPoint(iter.Value["Объекты"]);
                        // The object cell text goes to the command unchanged after obj=.
                        sitTemp = "obj=" + objset;
                        var mark1 = iter.Value["Маркер1"]; var mark2 = iter.Value["Маркер2"];
                        // A marker of "#" skips typing text but still queues OK, so the first
                        // dialog is always confirmed; Маркер1 "#" adds only the OK step.
                        if (mark1 != "#")
                            CommandList.Add(wStr + @"Дополнительные маркеры/#32770/0/go>/RICHEDIT/0/st" + mark1);
                        CommandList.Add(wStr + @"Дополнительные маркеры/#32770/0/go>ОК/Button/0/bc0");
                        // An empty Маркер2 queues Отмена for the second dialog instead. Otherwise
                        // the first dialog's pattern repeats, with "#" again meaning OK without
                        // text. For example, Маркер1 "A" and Маркер2 "" give three steps: type A,
                        // OK, Отмена.
                        if (mark2.Length != 0)
                        {
                            if (mark2 != "#")
                                CommandList.Add(wStr + @"Дополнительные маркеры/#32770/0/go>/RICHEDIT/0/st" + mark2);
                            CommandList.Add(wStr + @"Дополнительные маркеры/#32770/0/go>ОК/Button/0/bc0");
                        }
                        else CommandList.Add(wStr + @"Дополнительные маркеры/#32770/0/go>Отмена/Button/0/bc0");
                        // Echoes the parameter string and then every queued step, in list order,
                        // before anything runs.
                        McContext.ShowNotification(sitTemp);
                        for (int i = 0; i < CommandList.Count; i++)
                            McContext.ShowNotification(CommandList[i]);
                        // The command gets obj=<cell> as its parameters and the queued dialog
                        // steps as a separate list.
                        TestTool.Test.ExecuteCommand("spaddmarker", sitTemp, CommandList);
                        testSet.handleCheckFull("Объекты", iter, ids);
                    }
                    else McContext.ShowNotification("Не указаны объекты");
                }
                catch (Exception ex)
                {
                    // A failure is recorded for this row only, and the loop continues with the
                    // next row.
                    testSet.falseTestRun(ex);
                }
            }
            // Runs once after every row has been tried.
            testSet.testCheck();
        }

        /// <summary>
        /// Tests the arc axis command. The parameter string holds the centre, the radius, two
        /// angles and any extra tokens, in that order, and ends with an empty opt=.
        /// </summary>
        [CommandMethod(
            T_AXIS_ARCCLINE,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_ARCCLINE()
        {
            string[] Param = {
                "Стек", "Центр", "Радиус",
                "Угол1", "Угол2", "Построения",
                "Объекты", "Образец"
            };
            testSet = new("Объекты", Param, T_AXIS_ARCCLINE);
            foreach (var iter in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The centre, radius and both angles must be non-empty; Построения is
                    // optional.
                    if (iter.Value["Центр"].Length != 0 && iter.Value["Радиус"].Length != 0 &&
                        iter.Value["Угол1"].Length != 0 && iter.Value["Угол2"].Length != 0)
                    {
                        var CommandList = testSet.DataList;
                        var ids = Test.GetIds();
                        CommandList.Clear(); string sitTemp = string.Empty;
                        string tempind;
                        //центр
                        // Built as "pt=X,Y,Z" with any decimal comma turned into a dot.
                        tempind = "pt=" + TestTool.Test.getStringPositionFromPoint(iter.Value["Центр"]);
                        sitTemp += tempind;
                        //радиус
                        string tempind1 = string.Empty, tempind2 = string.Empty;
                        // A radius starting with "0x" is resolved to a point and sent as pt=;
                        // anything else is sent unchanged as num=. Example: "2.5" gives "
                        // num=2.5". The Length > 1 guard keeps the [1] read inside a one-character
                        // value.
                        if (iter.Value["Радиус"].Length > 1 && iter.Value["Радиус"][0] == '0' && iter.Value["Радиус"][1] == 'x')
                        {
                            tempind = "pt=" + TestTool.Test.getStringPositionFromPoint(iter.Value["Радиус"]);
                            sitTemp += " " + tempind;
                        }
                        else
                        {
                            tempind1 = "num=" + iter.Value["Радиус"];
                            sitTemp += " " + tempind1;
                        }
                        //ywol1
                        if (iter.Value["Угол1"].Length > 1)
                        {
                            if (iter.Value["Угол1"][0] == '0' && iter.Value["Угол1"][1] == 'x')
                            {
                                tempind = "pt=" + TestTool.Test.getStringPositionFromPoint(iter.Value["Угол1"]);
                                sitTemp += " " + tempind;
                            }
                            else
                            {
                                tempind1 = "num=" + iter.Value["Угол1"];
                                sitTemp += " " + tempind1;
                            }
                        }
                        else
                        {
                            tempind1 = "num=" + iter.Value["Угол1"];
                            sitTemp += " " + tempind1;
                        }
                        //ywol2
                        if (iter.Value["Угол2"].Length > 1)
                        {
                            if (iter.Value["Угол2"][0] == '0' && iter.Value["Угол2"][1] == 'x')
                            {
                                tempind = "pt=" + TestTool.Test.getStringPositionFromPoint(iter.Value["Угол2"]);
                                sitTemp += " " + tempind;
                            }
                            else
                            {
                                tempind1 = "num=" + iter.Value["Угол2"];
                                sitTemp += " " + tempind1;
                            }
                        }
                        else
                        {
                            tempind1 = "num=" + iter.Value["Угол2"];
                            sitTemp += " " + tempind1;
                        }
                        //построения
                        if (iter.Value["Построения"].Length != 0)
                        {
                            var tempArr = iter.Value["Построения"].Split(';');
                            for (int j = 0; j < tempArr.Length; j++)
                            {
                                if (tempArr[j][0] == '0' && tempArr[j][1] == 'x')
                                {
                                    tempind = "pt=" + TestTool.Test.getStringPositionFromPoint(tempArr[j]);
                                    sitTemp += " " + tempind;
                                }
                                else if (int.TryParse(tempArr[j], out int tempNum))
                                {
                                    // The parsed int is written back, not the raw text, so "007"
                                    // is sent as num=7 and "+3" as num=3.
                                    tempind1 = "num=" + tempNum;
                                    sitTemp += " " + tempind1;
                                }
                                else
                                {
                                    tempind2 = "opt=" + tempArr[j];
                                    sitTemp += " " + tempind2;
                                }
                            }
                        }
                        // Every string ends with an empty opt= after all values. A row without
                        // Построения gives "pt=... num=10 num=0 num=90 opt=".
                        sitTemp += " opt=";
                        McContext.ShowNotification(sitTemp);
                        // Run without a step list, so no dialog input is scripted for this
                        // command.
                        McContext.TestExecuteCommand("SPARCCLINE ", sitTemp);
                        testSet.handleCheckFull("Объекты", iter, ids);

                    }
                    else McContext.ShowNotification("Не указаны центр, радиус, угол1 и угол2");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Tests the circular axis command with a centre, a radius, one angle and optional
        /// Построения; the point text is built here from the Point3d coordinates.
        /// </summary>
        [CommandMethod(
            T_AXIS_CIRCCLINE,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_CIRCCLINE()
        {
            string[] Param = {
                "Стек", "Центр", "Радиус",
                "Угол", "Построения",
                "Объекты", "Образец"
            };
            testSet = new("Объекты", Param, T_AXIS_CIRCCLINE);
            foreach (var iter in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The centre, radius and angle must all be non-empty.
                    if (iter.Value["Центр"].Length != 0 && iter.Value["Радиус"].Length != 0 && iter.Value["Угол"].Length != 0)
                    {
                        var ids = Test.GetIds();
                        string sitTemp = string.Empty;
                        Point3d tempPoint;
                        string tempind;
                        //центр
                        tempPoint = TestTool.Test.getPositionFromPoint(iter.Value["Центр"]);
                        // Each coordinate is printed with the current culture, any decimal comma
                        // is turned into a dot, and the three are joined by commas. X = 1.5
                        // printed as "1,5" becomes "1.5", so (1.5, 2, 0) gives pt=1.5,2,0.
                        tempind = "pt=" + tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                        sitTemp = tempind;
                        //радиус
                        string tempind1 = string.Empty, tempind2 = string.Empty;
                        // A radius longer than one character that starts with "0x" becomes a
                        // point; every other radius is sent as num= with its text unchanged.
                        if (iter.Value["Радиус"].Length > 1)
                        {
                            if (iter.Value["Радиус"][0] == '0' && iter.Value["Радиус"][1] == 'x')
                            {
                                tempPoint = TestTool.Test.getPositionFromPoint(iter.Value["Радиус"]);
                                tempind = "pt=" + tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                                sitTemp += " " + tempind;
                            }
                            else
                            {
                                tempind1 = "num=" + iter.Value["Радиус"];
                                sitTemp += " " + tempind1;
                            }
                        }
                        else
                        {
                            tempind1 = "num=" + iter.Value["Радиус"];
                            sitTemp += " " + tempind1;
                        }
                        //угол
                        if (iter.Value["Угол"].Length > 1)
                        {
                            if (iter.Value["Угол"][0] == '0' && iter.Value["Угол"][1] == 'x')
                            {
                                tempPoint = TestTool.Test.getPositionFromPoint(iter.Value["Угол"]);
                                tempind = "pt=" + tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                                sitTemp += " " + tempind;
                            }
                            else
                            {
                                tempind1 = "num=" + iter.Value["Угол"];
                                sitTemp += " " + tempind1;
                            }
                        }
                        else
                        {
                            tempind1 = "num=" + iter.Value["Угол"];
                            sitTemp += " " + tempind1;
                        }
                        //построения
                        if (iter.Value["Построения"].Length != 0)
                        {
                            var tempArr = iter.Value["Построения"].Split(';');
                            for (int j = 0; j < tempArr.Length; j++)
                            {
                                if (tempArr[j][0] == '0' && tempArr[j][1] == 'x')
                                {
                                    tempPoint = TestTool.Test.getPositionFromPoint(tempArr[j]);
                                    tempind = "pt=" + tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                                    sitTemp += " " + tempind;
                                }
                                else if (int.TryParse(tempArr[j], out int tempNum))
                                {
                                    tempind1 = "num=" + tempNum;
                                    sitTemp += " " + tempind1;
                                }
                                else
                                {
                                    tempind2 = "opt=" + tempArr[j];
                                    sitTemp += " " + tempind2;
                                }
                            }
                        }
                        // The empty opt= comes after all tokens, including any opt= that
                        // Построения produced.
                        sitTemp += " opt=";
                        McContext.ShowNotification(sitTemp);
                        // Only the name and the parameter string are passed; DataList is not used
                        // in this test.
                        McContext.TestExecuteCommand("SPCIRCCLINE", sitTemp);
                        testSet.handleCheckFull("Объекты", iter, ids);

                    }
                    else McContext.ShowNotification("Не указаны цуентр, радиус и угол");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Tests the axis orientation command on one base object and one construction value.
        /// </summary>
        [CommandMethod(
            T_AXIS_CLINEORIENT,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_CLINEORIENT()
        {
            string[] Param = {
                "Стек", "Основа", "Построения",
                "Объекты", "Образец"
            };
            testSet = new(string.Empty, Param, T_AXIS_CLINEORIENT);
            foreach (var iter in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the construction value and the base object are required; a row missing
                    // either only prints a notice.
                    if (iter.Value["Построения"].Length != 0 && iter.Value["Основа"].Length != 0)
                    {
                        var ids = Test.GetIds();
                        string sitTemp = string.Empty;
                        var objTemp = iter.Value["Основа"];
                        // The base cell is sent unchanged after obj=, and the value below is
                        // appended after a space.
                        sitTemp = "obj=" + objTemp;
                        var tempstr = iter.Value["Построения"];
                        // Only one value is read here, with no ';' splitting. A value of one
                        // character is passed through as "num=".
                        if (tempstr.Length > 1 && tempstr[0] == '0' && tempstr[1] == 'x')
                        {
                            var tempPoint = TestTool.Test.getPositionFromPoint(tempstr);
                            var sitTempp = tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                            sitTemp += " " + "pt=" + sitTempp;
                        }
                        else sitTemp += " " + "num=" + tempstr;
                        // The empty option is always appended after the value.
                        sitTemp += " opt=";
                        McContext.ShowNotification(sitTemp);
                        Pelvira.ApplicationServices.McContext.TestExecuteCommand("spclineorient", sitTemp);
                        testSet.handleCheckFull("Объекты", iter, ids);
                    }
                    else McContext.ShowNotification("Не указаны основа и построения");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Tests the separate-markers command, which takes only a set of objects.
        /// </summary>
        [CommandMethod(
            T_AXIS_SPSEPARATEMARKERS,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_SPSEPARATEMARKERS()
        {
            string[] Param = {
                "Стек", "Объекты", "Образец"
            };
            testSet = new(string.Empty, Param, T_AXIS_SPSEPARATEMARKERS);
            foreach (var iter in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (iter.Value["Объекты"].Length != 0)
                    {
                        var ids = TestTool.Test.GetIds();
                        string sitTemp = "objset=";
                        // The cell is split on ';' and rejoined with commas: "a;b;c" becomes
                        // objset=a,b,c, and a single object gives objset=a.
                        var tempString = iter.Value["Объекты"].Split(';');
                        for (int i = 0; i < tempString.Length; i++)
                        {
                            sitTemp += tempString[i];
                            // The comma goes between entries only, never after the last one.
                            if (i != tempString.Length - 1)
                                sitTemp += ",";
                        }
                        McContext.ShowNotification(sitTemp);
                        // No empty opt= is appended here, unlike the other parameter strings.
                        Pelvira.ApplicationServices.McContext.TestExecuteCommand("spseparatemarkers", sitTemp);
                    }
                    else McContext.ShowNotification("Не указаны объекты");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }

            }

            testSet.testCheck();
        }

        /// <summary>
        /// Tests the similar-axis command: a base object followed by one or more construction
        /// tokens.
        /// </summary>
        [CommandMethod(
            T_AXIS_SIMILARCLINE,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_SIMILARCLINE()
        {
            string[] Param = {
                "Стек", "Основа", "Построения",
                "Объекты", "Образец"
            };
            testSet = new("Объекты", Param, T_AXIS_SIMILARCLINE);
            foreach (var iter in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (iter.Value["Основа"].Length != 0 && iter.Value["Построения"].Length != 0)
                    {
                        var ids = TestTool.Test.GetIds();
                        string sitTemp = string.Empty;
                        var objTemp = iter.Value["Основа"];
                        sitTemp = "obj=" + objTemp;
                        // Each token is either a point, with the "0x" prefix, or num=. There is no
                        // integer parsing and no opt= branch, so "abc" is sent as num=abc.
                        var tempstr = iter.Value["Построения"].Split(';');
                        for (int i = 0; i < tempstr.Length; i++)
                        {
                            if (tempstr[i][0] == '0' && tempstr[i][1] == 'x')
                            {
                                var tempPoint = TestTool.Test.getPositionFromPoint(tempstr[i]);
                                var sitTempp = tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                                sitTemp += " " + "pt=" + sitTempp;
                            }
                            else sitTemp += " " + "num=" + tempstr[i];
                        }
                        // The trailing empty opt= follows all the tokens.
                        sitTemp += " opt=";
                        McContext.ShowNotification(sitTemp);
                        Pelvira.ApplicationServices.McContext.TestExecuteCommand("spsimilarcline", sitTemp);
                        testSet.handleCheckFull("Объекты", iter, ids);
                    }
                    else McContext.ShowNotification("Не указаны основа и построения");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Tests the single-axis command, the only test here that fills in dialog fields and
        /// checkboxes before the points are given.
        /// </summary>
        [CommandMethod(
            T_AXIS_CLINE,
            CommandFlags.Modal
            | CommandFlags.Undoable
            | CommandFlags.InCopy
        )]
        public void test_T_AXIS_CLINE()
        {
            string[] Param = {
                "Стек", "Построение", "Имя", "Размерная цепь",
                "Группировать размеры", "Общий размер", "Обозначение пикетажа",
                "ПК/КМ", "Номер", "Расстояние1", "Расстояние2",
                "Объекты", "Образец"
            };
            testSet = new("Объекты", Param, T_AXIS_CLINE);
            foreach (var iter in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (iter.Value["Построение"].Length != 0)
                    {
                        var CommandList = testSet.DataList;
                        var ids = Test.GetIds();
                        // Zooms using the first ';'-separated entry of Стек before any input. An
                        // empty Стек gives an empty string to zoom.
                        CommandList.Clear(); TestTool.Test.zoom(iter.Value["Стек"].Split(';')[0]);
                        var name = iter.Value["Имя"];
                        // The name step is always queued, even when Имя is empty.
                        CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>/RICHEDIT/0/st" + name);
                        // A checkbox button is clicked when its cell is not an integer or is 0,
                        // and left alone for any other integer. "" or "0" adds the click; "1" or
                        // "2" does not.
                        if (!int.TryParse(iter.Value["Размерная цепь"], out int tempInt))
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Размерная цепь/Button/0/bc0");
                        else if (tempInt == 0)
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Размерная цепь/Button/0/bc0");

                        // The checkbox steps are queued in a fixed order: Размерная цепь, Общий
                        // размер, Группировать размеры, Обозначение пикетажа. This order does not
                        // follow the order of the columns.
                        if (!int.TryParse(iter.Value["Общий размер"], out tempInt))
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Общий размер/Button/0/bc0");
                        else if (tempInt == 0)
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Общий размер/Button/0/bc0");

                        if (!int.TryParse(iter.Value["Группировать размеры"], out tempInt))
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Группировать размеры/Button/0/bc0");
                        else if (tempInt == 0)
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Группировать размеры/Button/0/bc0");

                        if (!int.TryParse(iter.Value["Обозначение пикетажа"], out tempInt))
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Обозначение пикетажа/Button/0/bc0");
                        else if (tempInt == 0)
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>Обозначение пикетажа/Button/0/bc0");

                        // Each text field is typed only when its cell is non-empty; an empty cell
                        // adds no step for that field.
                        string tempstring = iter.Value["ПК/КМ"];
                        if (tempstring != "")
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>/ComboBox/1/go>/Edit/0/st" + tempstring);
                        tempstring = iter.Value["Расстояние1"];
                        if (tempstring != "")
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>/Edit/2/st" + tempstring);
                        tempstring = iter.Value["Расстояние2"];
                        if (tempstring != "")
                            CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>/Edit/3/st" + tempstring);
                        // OK is queued after all field steps, whatever the row contains.
                        CommandList.Add(wStr + @"Отдельная ось/#32770/0/go>ОК/Button/0/bc0");


                        // Tokens starting with "0x" become pt=, and every other token becomes
                        // opt=, since this command gets no num= values. Each piece starts with a
                        // space, so the token "L" gives " opt=L".
                        var tempStrArr = iter.Value["Построение"].Split(';');
                        Point3d tempPoint;
                        string sitTemp = string.Empty;
                        for (int i = 0; i < tempStrArr.Length; i++)
                        {
                            if (tempStrArr[i][0] == '0' && tempStrArr[i][1] == 'x')
                            {
                                tempPoint = TestTool.Test.getPositionFromPoint(tempStrArr[i]);
                                var sitTempp = tempPoint.X.ToString().Replace(',', '.') + "," + tempPoint.Y.ToString().Replace(',', '.') + "," + tempPoint.Z.ToString().Replace(',', '.');
                                sitTemp += " " + "pt=" + sitTempp;
                            }
                            else sitTemp += " " + "opt=" + tempStrArr[i];
                        }
                        // Esc is queued last, after OK, with the cStr prefix rather than as a
                        // dialog step.
                        CommandList.Add(cStr + ESC);
                        McContext.ShowNotification(sitTemp);
                        // The parameter string and the full step list go to ExecuteCommand
                        // together.
                        TestTool.Test.ExecuteCommand("spcline", sitTemp, CommandList);
                        testSet.handleCheckFull("Объекты", iter, ids);
                    }
                    else McContext.ShowNotification("Не указано построение");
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
