/*
 * Registers host commands that run table-driven tests of the architectural sp-commands. Each
 * handler builds a Common from a column list and walks its rows. For every row it turns the cells
 * into a parameter string of opt=, pt=, obj= or objset= tokens and passes that string to
 * McContext.TestExecuteCommand. Point cells go through TestTool.Test.getPositionFromPoint and are
 * written as x,y,z with '.' as the decimal mark. Ids fetched with TestTool.Test.GetIds before each
 * command are handed, after it, to handleCheckFull with the row. Every handler reuses the shared
 * testSet field and ends with testCheck; T_ARCH only prints the command list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.ObjectModel;
using Pelvira.ObjectModel.DatabaseServices.StandardObjects;

using TestTool;

namespace SPDSTests
{
    /// <summary>
    /// Every handler below repeats one row loop: showRow, a check that the required cells are
    /// non-empty, building the parameter string, echoing it with ShowNotification, running the
    /// command, then handleCheckFull. An exception anywhere in that sequence is passed to
    /// falseTestRun, and the loop goes on to the next row.
    /// </summary>
    public class Arch 
    {
        /// <summary>
        /// Test names given to Common as its third argument. The CommandMethod attributes in this
        /// class repeat the same text as string literals, so renaming a test means changing both
        /// places.
        /// </summary>
        private const string T_ARCH = "T_ARCH";
        private const string T_ARCH_ROOM = "T_ARCH_ROOM";
        private const string T_ARCH_WALLADD = "T_ARCH_WALLADD";
        private const string T_ARCH_POLYWALLADD = "T_ARCH_POLYWALLADD";
        private const string T_ARCH_WALLCONV = "T_ARCH_WALLCONV";
        private const string T_ARCH_WALLMODCONV = "T_ARCH_WALLMODCONV";
        private const string T_ARCH_WALLBREAK = "T_ARCH_WALLBREAK";
        private const string T_ARCH_WALLJOIN = "T_ARCH_WALLJOIN";
        private const string T_ARCH_WALLCORNER = "T_ARCH_WALLCORNER";
        private const string T_ARCH_WINDOWADD = "T_ARCH_WINDOWADD";
        private const string T_ARCH_DOORADD = "T_ARCH_DOORADD";
        private const string T_ARCH_COLUMNADD = "T_ARCH_COLUMNADD";
        private const string T_ARCH_OBJECTADD = "T_ARCH_OBJECTADD";
        private const string T_ARCH_WALLMODADD = "T_ARCH_WALLMODADD";
        private const string T_ARCH_STAIRADD= "T_ARCH_STAIRADD";

        
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";


        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        
        /// <summary>
        /// Shared by all handlers. Each test assigns a new Common here before its loop, and
        /// showRow, handleCheckFull, falseTestRun and testCheck are then called on that instance,
        /// so the assignment has to come first in every handler.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Registered as the T_ARCH command. It runs no test and only lists the fourteen test
        /// commands, one ShowNotification per line, in alphabetical order with a three-digit
        /// number.
        /// </summary>
        [CommandMethod("T_ARCH", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test()
        {
            McContext.ShowNotification("001 T_ARCH_COLUMNADD - Создание колонны");
            McContext.ShowNotification("002 T_ARCH_DOORADD - Создание двери");
            McContext.ShowNotification("003 T_ARCH_OBJECTADD - Создание объекта плана");
            McContext.ShowNotification("004 T_ARCH_POLYWALLADD - Создание полигональной стены");
            McContext.ShowNotification("005 T_ARCH_ROOM - Создание помещения");
            McContext.ShowNotification("006 T_ARCH_STAIRADD - Создание лестницы");
            McContext.ShowNotification("007 T_ARCH_WALLADD - Создание стены");
            McContext.ShowNotification("008 T_ARCH_WALLBREAK - Разбить стену");
            McContext.ShowNotification("009 T_ARCH_WALLCONV - Преобразовывание в стену");
            McContext.ShowNotification("010 T_ARCH_WALLCORNER - Сформировать угол");
            McContext.ShowNotification("011 T_ARCH_WALLJOIN - Объеденить стены");
            McContext.ShowNotification("012 T_ARCH_WALLMODADD - Создание модификатора");
            McContext.ShowNotification("013 T_ARCH_WALLMODCONV - Преобразование в модификатор стены");
            McContext.ShowNotification("014 T_ARCH_WINDOWADD - Создание окна");
        }

        [CommandMethod("T_ARCH_COLUMNADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_COLUMNADD()
        {
            // Column names handed to Common. The handler reads the "Угол" and "Точка вставки"
            // cells by these exact names, and it names "Объекты" again both in the Common
            // constructor and in handleCheckFull.
            string[] columns = new string[] { "Угол", "Точка вставки", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_COLUMNADD);
            // One iteration per row from Common.List. A row that fails the cell check or throws
            // does not stop the loop, so later rows still run before testCheck.
            foreach (TestTool.Param param in testSet.List)
            {
                // Takes no argument, so nothing about param is passed to it. It sits before the
                // try, so an exception it raised would not be routed to falseTestRun.
                testSet.showRow();
                try
                {
                    // Both the angle cell and the insertion cell are required. If either is empty
                    // the command is skipped and only a notification is shown, with no
                    // handleCheckFull or falseTestRun call for that row. The cells are read inside
                    // the try, so an exception while reading them reaches falseTestRun.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Угол"].Length != 0)
                    {
                        // Fetched before TestExecuteCommand and handed to handleCheckFull after
                        // it. Moving this call below the command would give handleCheckFull a list
                        // taken after the command ran.
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        Point3d p = TestTool.Test.getPositionFromPoint(param.Value["Угол"]);
                        // double.ToString follows the current culture, so with a comma decimal
                        // separator X=1,5 prints "1,5". The Replace turns it into "1.5", which
                        // leaves ',' free to separate the components: (1.5, 2, 0) becomes
                        // "1.5,2,0".
                        string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        // The "У" option comes first, then the angle point, then the insertion
                        // point. For angle (1,2,0) and insertion (3,4,0) the finished string is "
                        // opt=У pt=1,2,0  pt=3,4,0 opt=".
                        val += " opt=У pt=" + point + " ";

                        p = TestTool.Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point;
                        // Ends the string with an empty opt= token. The object handler below
                        // builds the same string without it.
                        val += " opt=";
                        // Shows the exact parameter string before it is run, so a failing row
                        // leaves a record of what was sent.
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spcolumnadd", val);
                        // Checks the "Объекты" column of this row against the ids fetched before
                        // the command.
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    // Reports any exception for this row, whether it came from reading cells,
                    // resolving points, running the command or checking. The loop then continues
                    // with the next row.
                    testSet.falseTestRun(e);
                }
            }
            // Runs once, after the loop has gone through every row.
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_STAIRADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_STAIRADD()
        {
            // The handler reads "Построения" and "Напрявляющая" by exactly these spellings, so the
            // table headers have to match them character for character.
            string[] columns = new string[] { "Напрявляющая", "Построения", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_STAIRADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the construction cell is required. "Напрявляющая" may be empty, and
                    // then neither Y nor N is added.
                    if (param.Value["Построения"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        // Every ';'-separated segment is resolved as a point, with no test for
                        // "0x". An empty segment, such as one left by a trailing ';', is passed to
                        // getPositionFromPoint as well.
                        foreach (string pair in param.Value["Построения"].Split(';'))
                        {
                            Point3d p = TestTool.Test.getPositionFromPoint(pair);
                            string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                            // Each point token carries a trailing space, so consecutive point
                            // tokens end up separated by two spaces.
                            val += " pt=" + point + " ";
                        }
                        // An empty opt= always follows the points. Then "Да" adds " opt=Y", "Нет"
                        // adds " opt=N", and any other text adds nothing. Points (1,2,0) and
                        // (3,4,0) with "Да" give " pt=1,2,0  pt=3,4,0  opt= opt=Y".
                        val += " opt=";
                        if (param.Value["Напрявляющая"] == "Да")
                        {
                            val += " opt=Y";
                        } else if (param.Value["Напрявляющая"] == "Нет")
                        {
                            val += " opt=N";
                        }
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spstairadd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_DOORADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_DOORADD()
        {
            string[] columns = new string[] { "Основа", "Точка отсчета", "Точка вставки", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_DOORADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // All three cells are required: the insertion point, the reference point and
                    // the base object.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка отсчета"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        // The "Основа" cell is copied unchanged into the obj= token. Unlike the
                        // point cells, it does not go through getPositionFromPoint.
                        string enResult = param.Value["Основа"];
                        // The tokens run in this order: "П" option, base object, "Т" option,
                        // reference point, insertion point. With base W and points (1,2,0) and
                        // (3,4,0) the result is " opt=П  obj=W opt=Т  pt=1,2,0  pt=3,4,0 ".
                        val = " opt=П ";
                        val += " obj=" + enResult;
                        val += " opt=Т ";
                        // The reference point is resolved and appended before the insertion point.
                        // Swapping these two blocks would swap the points the command receives.
                        Point3d p = TestTool.Test.getPositionFromPoint(param.Value["Точка отсчета"]);
                        string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point + " ";

                        p = TestTool.Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point + " ";

                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spdooradd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_OBJECTADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_OBJECTADD()
        {
            string[] columns = new string[] { "Угол", "Точка вставки", "Объекты", "Количество объектов", "Количество объектов", "Образец", "Образец параметров" };
            testSet = new Common("Объекты", columns, T_ARCH_OBJECTADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Same requirement as the column handler: both the angle cell and the
                    // insertion cell must be non-empty.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Угол"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        Point3d p = TestTool.Test.getPositionFromPoint(param.Value["Угол"]);
                        string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        // Same leading tokens as the column handler: the "У" option followed by
                        // the angle point.
                        val += " opt=У pt=" + point + " ";

                        p = TestTool.Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        // No trailing " opt=" is added here, so the string ends with the insertion
                        // point, for example " opt=У pt=1,2,0  pt=3,4,0".
                        val += " pt=" + point;
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spobjectadd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_POLYWALLADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_POLYWALLADD()
        {
            string[] columns = new string[] { "Построение", "Объекты", "Количество объектов", "Образец"};
            testSet = new Common("Объекты", columns, T_ARCH_POLYWALLADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the construction cell is required. If it is empty, the row only shows
                    // "Не указаны объекты".
                    if (param.Value["Построение"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        // Segments containing "0x" anywhere are resolved as points, and all others
                        // pass through as option text. "A;B" with no "0x" gives " opt=A opt=B",
                        // and an empty segment gives a bare " opt=".
                        foreach (string pair in param.Value["Построение"].Split(';'))
                        {
                            if (pair.Contains("0x"))
                            {
                                Point3d p = TestTool.Test.getPositionFromPoint(pair);
                                string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                                val += " pt=" + point;
                            }
                            else
                            {
                                val += " opt=" + pair;
                            }

                        }
                        // No empty option is appended after the segments, so the string ends with
                        // whatever token the last segment produced.
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("sppolywalladd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_ROOM", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_ROOM()
        {
            string[] columns = new string[] { "Тип", "Построение", "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_ROOM);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the construction cell and the type cell have to be non-empty.
                    if (param.Value["Построение"].Length != 0 && param.Value["Тип"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        // The type cell picks the leading option. "0", "1", "2", "3" and "5" map
                        // to the option words below, with no leading space because this is the
                        // first token. Any other value, "4" included, adds nothing, and the string
                        // then starts with the first segment's token.
                        switch (param.Value["Тип"])
                        {
                            case "1":
                                val += "opt=поЛная";
                                break;
                            case "2":
                                val += "opt=пРямоугольник";
                                break;
                            case "3":
                                val += "opt=Контур";
                                break;
                            case "0":
                                val += "opt=Чистая";
                                break;
                            case "5":
                                val += "opt=Полилиния";
                                break;
                        }
                        foreach (string pair in param.Value["Построение"].Split(';'))
                        {
                            // A segment counts as a point only when its first two characters are
                            // '0' and 'x'. Both characters are read directly, so an empty or
                            // one-character segment throws, and the row ends in falseTestRun.
                            if (pair[0] == '0' && pair[1] == 'x')
                            {
                                Point3d p = TestTool.Test.getPositionFromPoint(pair);
                                string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                                val += " pt=" + point;
                            }
                            else
                            {
                                val += " opt=" + pair;
                            }
                        }
                        // A trailing empty opt= follows the last segment. Type "2" with segments
                        // "P;Q" and no "0x" gives "opt=пРямоугольник opt=P opt=Q opt=".
                        val += " opt=";
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("sproom", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны тип и объекты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_WALLADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLADD()
        {
            string[] columns = new string[] { "Стек", "Построение", "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the construction cell is required here. The other listed columns are
                    // passed to Common but not read by this handler.
                    if (param.Value["Построение"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";

                        foreach (string pair in param.Value["Построение"].Split(';'))
                        {
                            // The length check comes before indexing. Segments of zero or one
                            // character therefore skip the "0x" test and go straight to option
                            // text.
                            if (pair.Length > 1)
                            {
                                // Segments of two or more characters that start with "0x" are
                                // resolved as points; the rest become option tokens.
                                if (pair[0] == '0' && pair[1] == 'x')
                                {
                                    Point3d p = TestTool.Test.getPositionFromPoint(pair);
                                    string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                                    val += " pt=" + point;
                                }
                                else
                                {
                                    val += " opt=" + pair;
                                }
                            }
                            else
                            {
                                val += " opt=" + pair;
                            }
                        }
                        // Two empty opt= tokens are appended after the segments. "AB;;C" gives "
                        // opt=AB opt= opt=C opt= opt=".
                        val += " opt=";
                        val += " opt=";
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwalladd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_WALLBREAK", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLBREAK()
        {
            string[] columns = new string[] { "Стек", "Основа", "Точка разбиения", "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLBREAK);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the break point and the base object are required.
                    if (param.Value["Точка разбиения"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string enResult = param.Value["Основа"];
                        string val = "";
                        Point3d p = TestTool.Test.getPositionFromPoint(param.Value["Точка разбиения"]);
                        string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        // This string is assigned rather than appended, and its parts are joined
                        // with a comma instead of spaces. Base W with point (1.5,2,0) gives
                        // "obj=W,pt=1.5,2,0". The point's own commas separate its components,
                        // which is why decimal commas are replaced first.
                        val = "obj=" + enResult + ",pt=" + point;
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwallbreak", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указан объект или координата");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
               
        [CommandMethod("T_ARCH_WALLCONV", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLCONV()
        {
            string[] columns = new string[] { "Стек", "Основа", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLCONV);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the base object is required.
                    if (param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string enResult = param.Value["Основа"];
                        string val = "";

                        // The string is " obj=" plus the base cell followed by " opt=N", with N
                        // fixed for every row.
                        val += " obj=" + enResult;
                        val += " opt=N";
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwallconv", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указан объект");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_WALLCORNER", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLCORNER()
        {
            string[] columns = new string[] { "Стек", "Объект1", "Объект2", "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLCORNER);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объект1"].Length != 0 && param.Value["Объект2"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string enResult = param.Value["Объект1"];
                        string enResult1 = param.Value["Объект2"];
                        string val = "";

                        // The two object cells are joined with a space as "obj=A obj=B", and both
                        // must be non-empty.
                        val = "obj=" + enResult + " obj=" + enResult1;
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwallcorner", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_WALLJOIN", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLJOIN()
        {
            string[] columns = new string[] { "Стек", "Объект1", "Объект2", "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLJOIN);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объект1"].Length != 0 && param.Value["Объект2"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string enResult = param.Value["Объект1"];
                        string enResult1 = param.Value["Объект2"];
                        string val = "";

                        // Same string shape as the corner handler; only the command name
                        // "spwalljoin" differs.
                        val = "obj=" + enResult + " obj=" + enResult1;
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwalljoin", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        
        [CommandMethod("T_ARCH_WALLMODADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLMODADD()
        {
            string[] columns = new string[] { "Стек", "Основа", "Точка отсчета", "Точка вставки", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLMODADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка отсчета"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        string enResult = param.Value["Основа"];
                        // Same token sequence as the door handler: "П", base object, "Т",
                        // reference point, insertion point. Here it is sent to "spwallmodadd".
                        val = " opt=П ";
                        val += " obj=" + enResult;
                        val += " opt=Т ";
                        Point3d p = TestTool.Test.getPositionFromPoint(param.Value["Точка отсчета"]);
                        string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point + " ";

                        p = TestTool.Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point + " ";

                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwallmodadd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        
        [CommandMethod("T_ARCH_WALLMODCONV", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WALLMODCONV()
        {
            string[] columns = new string[] { "Стек", "Объекты преобразования", "Основа", "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WALLMODCONV);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объекты преобразования"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string enResult = param.Value["Основа"];
                        // The objects to convert are ';'-separated, and each is appended after the
                        // base with a comma. Base W with "A;B" gives "objset=W,A,B"; a trailing
                        // ';' leaves a trailing comma, as in "objset=W,A,".
                        string[] massKey = param.Value["Объекты преобразования"].Split(';');
                        string val = "";
                        val += "objset=" + enResult;
                        for (int i = 0; i < massKey.Length; i++)
                        {
                            val += "," + massKey[i];
                        }
                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwallmodconv", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты и основа");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

        [CommandMethod("T_ARCH_WINDOWADD", CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.UsePickSet)]
        public void test_T_ARCH_WINDOWADD()
        {
            string[] columns = new string[] { "Стек", "Основа", "Точка отсчета", "Точка вставки", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", columns, T_ARCH_WINDOWADD);
            foreach (TestTool.Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка отсчета"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = TestTool.Test.GetIds();
                        string val = "";
                        string enResult = param.Value["Основа"];
                        // Same sequence as the door and wall-modifier handlers, sent to
                        // "spwindowadd". All three cells are required by the check above.
                        val = " opt=П ";
                        val += " obj=" + enResult;
                        val += " opt=Т ";
                        Point3d p = TestTool.Test.getPositionFromPoint(param.Value["Точка отсчета"]);
                        string point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point + " ";

                        p = TestTool.Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        point = p.X.ToString().Replace(',', '.') + "," + p.Y.ToString().Replace(',', '.') + "," + p.Z.ToString().Replace(',', '.');
                        val += " pt=" + point + " ";

                        McContext.ShowNotification(val);
                        McContext.TestExecuteCommand("spwindowadd", val);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны координаты");
                    }
                }
                catch (Exception e)
                {
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
    }
}
