/*
 * Defines host commands, named by the class constants, that drive table-based tests of the
 * architectural sp-commands. A handler creates a Common for its test and then handles each row in
 * turn. It checks the required cells and converts point cells through Test.getPositionFromPoint
 * into x,y,z text with '.' decimals. It then assembles opt=, pt=, obj= or objset= tokens, shows
 * the string and runs it with McContext.TestExecuteCommand. Finally it calls handleCheckFull with
 * ids fetched by Test.GetIds before the command. Exceptions in a row go to falseTestRun, and
 * testCheck follows the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using TestTool;

namespace SPDSTests
{
    /// <summary>
    /// Every handler shares one shape. It assigns testSet, calls showRow per row, skips the row
    /// with a notification when a required cell is empty, runs one sp-command with the built
    /// string, and checks the result with handleCheckFull. An exception inside a row is reported by
    /// falseTestRun without ending the loop.
    /// </summary>
    public class Arch
    {
        /// <summary>
        /// Used both as CommandMethod names and as Common's test name. Attribute arguments must be
        /// compile-time constants, so these have to stay const.
        /// </summary>
        const string T_ARCH = "T_ARCH";
        const string T_ARCH_ROOM = "T_ARCH_ROOM";
        const string T_ARCH_WALLADD = "T_ARCH_WALLADD";
        const string T_ARCH_POLYWALLADD = "T_ARCH_POLYWALLADD";
        const string T_ARCH_WALLCONV = "T_ARCH_WALLCONV";
        const string T_ARCH_WALLMODCONV = "T_ARCH_WALLMODCONV";
        const string T_ARCH_WALLBREAK = "T_ARCH_WALLBREAK";
        const string T_ARCH_WALLJOIN = "T_ARCH_WALLJOIN";
        const string T_ARCH_WALLCORNER = "T_ARCH_WALLCORNER";
        const string T_ARCH_WINDOWADD = "T_ARCH_WINDOWADD";
        const string T_ARCH_DOORADD = "T_ARCH_DOORADD";
        const string T_ARCH_COLUMNADD = "T_ARCH_COLUMNADD";
        const string T_ARCH_OBJECTADD = "T_ARCH_OBJECTADD";
        const string T_ARCH_WALLMODADD = "T_ARCH_WALLMODADD";
        const string T_ARCH_STAIRADD = "T_ARCH_STAIRADD";
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";
        /// <summary>
        /// Replaced by every handler before its row loop. showRow, handleCheckFull, falseTestRun
        /// and testCheck all act on the instance set there, so the assignment must come first.
        /// </summary>
        Common testSet;

        /// <summary>
        /// The T_ARCH command runs no test; it prints the fourteen test commands, one notification
        /// per line, in alphabetical order with a three-digit number.
        /// </summary>
        [CommandMethod(T_ARCH, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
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
    
        [CommandMethod(T_ARCH_COLUMNADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_COLUMNADD()
        {
            // Column names for Common. "Угол" and "Точка вставки" are read below by exactly these
            // names, and "Объекты" is named again in the constructor and in handleCheckFull.
            string[] args = new string[] { "Угол", "Точка вставки", "Объекты", "Количество объектов","Образец", };
            testSet = new Common("Объекты", args, T_ARCH_COLUMNADD);
            // A row that fails the cell check or throws does not end the loop, so later rows still
            // run before testCheck.
            foreach (Param param in testSet.List)
            {
                // Called before the try with no argument, so an exception from it would not reach
                // falseTestRun.
                testSet.showRow();
                try
                {
                    // An empty angle or insertion cell skips the command, and the row only gets a
                    // notification, without handleCheckFull or falseTestRun.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Угол"].Length != 0)
                    {
                        // Taken before the command and given to handleCheckFull afterwards. Keep
                        // this call above TestExecuteCommand, or the list handed over will be one
                        // fetched after the command.
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";
                        
                        Point3d point3d = Test.getPositionFromPoint(param.Value["Угол"]);
                        // ToString follows the current culture, so a comma decimal separator is
                        // possible. Replace turns 2,5 into 2.5, and (2.5, 1, 0) is sent as
                        // "2.5,1,0", with commas only between components.
                        string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        // Adds the "У" option and the angle point, each followed by a space. With
                        // angle (1,2,0) and insertion (3,4,0) the full string becomes " opt=У
                        // pt=1,2,0  pt=3,4,0 opt=".
                        paramString = paramString + " opt=" + "У" + " pt=" + pStr + " ";

                        point3d = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                         pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr;
                        // Appends a final empty opt=; the object handler below leaves this token
                        // out.
                        paramString += " opt=";
                        // Shows the exact string before it is run, which makes a failing row
                        // traceable to its input.
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spcolumnadd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны координаты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            // Runs once, after every row has been handled.
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_STAIRADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_STAIRADD()
        {
            // "Напрявляющая" and "Построения" are read below by exactly these spellings, so the
            // table headers have to match.
            string[] args = new string[] { "Напрявляющая", "Построения", "Объекты", "Количество объектов", "Образец", };
            testSet = new Common("Объекты", args, T_ARCH_STAIRADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the construction cell is required; an empty "Напрявляющая" just adds no
                    // Y or N.
                    if (param.Value["Построения"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";

                        // Every segment is treated as a point; there is no "0x" test here. A
                        // trailing ';' leaves an empty segment that still reaches
                        // getPositionFromPoint.
                        string[] steps = param.Value["Построения"].Split(';');
                        foreach (string str in steps)
                        {
                            Point3d point3d = Test.getPositionFromPoint(str);
                            string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                            // The trailing space on each point token leaves two spaces between
                            // consecutive points.
                            paramString = paramString + " pt=" + pStr + " ";
                        }
                        
                        // An empty opt= always follows the points, then " opt=Y" for "Да", "
                        // opt=N" for "Нет", and nothing for other text. Points (1,2,0) and (3,4,0)
                        // with "Нет" give " pt=1,2,0  pt=3,4,0  opt= opt=N".
                        paramString = paramString + " opt=";
                        if (param.Value["Напрявляющая"] == "Да")
                        {
                            paramString = paramString + " opt=" + "Y";
                        }
                        else if (param.Value["Напрявляющая"] == "Нет")
                        {
                            paramString = paramString + " opt=" + "N";
                        }

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spstairadd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны координаты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_DOORADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_DOORADD()
        {
            string[] args = new string[] { "Основа", "Точка отсчета", "Точка вставки", "Объекты", "Количество объектов","Образец", };
            testSet = new Common("Объекты", args, T_ARCH_DOORADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Insertion point, reference point and base object are all required.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка отсчета"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";

                        // The base cell is used unchanged in the obj= token; only the point cells
                        // are resolved through getPositionFromPoint.
                        string wall = param.Value["Основа"];
                        // Assigned rather than appended, so the string starts with the "П" option.
                        // Base W with points (1,2,0) and (3,4,0) yields " opt=П  obj=W opt=Т
                        // pt=1,2,0  pt=3,4,0 ".
                        paramString = " opt=П ";
                        paramString = paramString + " obj=" + wall;

                        paramString = paramString + " opt=Т ";
                        // The reference point comes before the insertion point; reordering these
                        // blocks swaps the points the command receives.
                        Point3d point3d = Test.getPositionFromPoint(param.Value["Точка отсчета"]);
                        string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr + " ";

                        point3d = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr + " ";

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spdooradd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны координаты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_OBJECTADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_OBJECTADD()
        {
            string[] args = new string[] { "Угол", "Точка вставки", "Объекты", "Количество объектов","Количество объектов","Образец","Образец параметров" };
            testSet = new Common("Объекты", args, T_ARCH_OBJECTADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the angle cell and the insertion cell must be non-empty, as in the
                    // column handler.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Угол"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";

                        Point3d point3d = Test.getPositionFromPoint(param.Value["Угол"]);
                        string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        // Same leading tokens as the column handler: the "У" option and the angle
                        // point.
                        paramString = paramString + " opt=" + "У" + " pt=" + pStr + " ";

                        point3d = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        // No trailing " opt=" follows the insertion point here. Angle (1,2,0) and
                        // insertion (3,4,0) give " opt=У pt=1,2,0  pt=3,4,0".
                        paramString = paramString + " pt=" + pStr;
                        
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spobjectadd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны координаты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_POLYWALLADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_POLYWALLADD()
        {
            string[] args = new string[] { "Построение", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_POLYWALLADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the construction cell is required.
                    if (param.Value["Построение"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";

                        // A segment with "0x" anywhere in it, not only at its start, is resolved
                        // as a point; any other segment becomes option text. "A;B" without "0x"
                        // gives " opt=A opt=B".
                        string[] steps = param.Value["Построение"].Split(';');
                        for (int i = 0; i < steps.Length; i++)
                        {
                            if (steps[i].Contains("0x"))
                            {
                                Point3d point3d = Test.getPositionFromPoint(steps[i]);
                                string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                                paramString = paramString + " pt=" + pStr;
                            }
                            else
                                paramString = paramString + " opt=" + steps[i];
                        }
                        // No trailing empty option is added; the string ends with the last
                        // segment's token.
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("sppolywalladd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны объекты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_ROOM, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_ROOM()
        {
            string[] args = new string[] { "Тип", "Построение", "Объекты", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_ROOM);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the construction cell and the type cell are required.
                    if (param.Value["Построение"].Length != 0 && param.Value["Тип"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";

                        // "0", "1", "2", "3" and "5" choose the leading option word, written
                        // without a leading space. Any other value adds nothing, so the string
                        // then begins with the first segment's token.
                        string type = param.Value["Тип"];
                        switch (type)
                        {
                            case ("1"):
                                paramString = paramString + "opt=" + "поЛная";
                                break;
                            case ("2"):
                                paramString = paramString + "opt=" + "пРямоугольник";
                                break;
                            case ("3"):
                                paramString = paramString + "opt=" + "Контур";
                                break;
                            case ("0"):
                                paramString = paramString + "opt=" + "Чистая";
                                break;
                            case ("5"):
                                paramString = paramString + "opt=" + "Полилиния";
                                break;
                        }
                    
                        string[] steps = param.Value["Построение"].Split(';');
                        for (int i = 0; i < steps.Length; i++)
                        {
                            // The length test runs first, so a segment shorter than two characters
                            // is never indexed and is sent as option text.
                            if (steps[i].Length > 1 && steps[i][0] == '0' && steps[i][1] == 'x')
                            {
                                Point3d point3d = Test.getPositionFromPoint(steps[i]);
                                string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                                paramString = paramString + " pt=" + pStr;
                            }
                            else
                                paramString = paramString + " opt=" + steps[i];

                        }
                        // Closes with an empty opt=. Type "0" with segments "A;;B" gives
                        // "opt=Чистая opt=A opt= opt=B opt=".
                        paramString += " opt=";

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("sproom", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны тип и объекты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLADD()
        {
            string[] args = new string[] { "Стек", "Построение", "Объекты", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the construction cell is required here.
                    if (param.Value["Построение"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string paramString = "";
                        
                        string[] steps = param.Value["Построение"].Split(';');
                        for (int i = 0; i < steps.Length; i++)
                        {
                            // Segments of zero or one character skip the "0x" prefix test and go
                            // straight to option text.
                            if (steps[i].Length > 1)
                            {
                                if (steps[i][0] == '0' && steps[i][1] == 'x')
                                {
                                    Point3d point3d = Test.getPositionFromPoint(steps[i]);
                                    string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                                    paramString = paramString + " pt=" + pStr;
                                }
                                else
                                    paramString = paramString + " opt=" + steps[i];
                            }
                            else
                                paramString = paramString + " opt=" + steps[i];
                        }
                        // Two empty opt= tokens follow the segments: "AB;;C" becomes " opt=AB opt=
                        // opt=C opt= opt=".
                        paramString = paramString + " opt=";
                        paramString = paramString + " opt=";
                        
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwalladd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны объекты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLBREAK, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLBREAK()
        {
            string[] args = new string[] { "Стек", "Основа", "Точка разбиения", "Объекты", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLBREAK);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the break point and the base object are required.
                    if (param.Value["Точка разбиения"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string wall = param.Value["Основа"];
                        string paramString = "";
                        Point3d point3d = Test.getPositionFromPoint(param.Value["Точка разбиения"]);
                        string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        // Joined with a comma, not spaces. Base W and point (1.5,2,0) give
                        // "obj=W,pt=1.5,2,0", so the decimal commas must already have been
                        // replaced by this point.
                        paramString = "obj=" + wall + ",pt=" + pStr;
                        
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwallbreak", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указан объект или координата"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLCONV, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLCONV()
        {
            string[] args = new string[] { "Стек", "Основа", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLCONV);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only the base object is required.
                    if (param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string wall = param.Value["Основа"];

                        string paramString = "";
                        // Produces " obj=" plus the base cell, followed by a fixed " opt=N" for
                        // every row.
                        paramString = paramString + " obj=" + wall;
                        paramString += " opt=" + "N";

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwallconv", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указан объект"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLCORNER, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLCORNER()
        {
            string[] args = new string[] { "Стек", "Объект1", "Объект2", "Объекты", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLCORNER);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both object cells are required.
                    if (param.Value["Объект1"].Length != 0 && param.Value["Объект2"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();

                        string wall1 = param.Value["Объект1"];
                        string wall2 = param.Value["Объект2"];

                        // Space-separated object tokens, as in "obj=A obj=B"; the join handler
                        // builds the same shape.
                        string paramString = "obj=" + wall1 + " obj=" + wall2;
                        
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwallcorner", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны объекты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLJOIN, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLJOIN()
        {
            string[] args = new string[] { "Стек", "Объект1", "Объект2", "Объекты", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLJOIN);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Объект1"].Length != 0 && param.Value["Объект2"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string wall1 = param.Value["Объект1"];
                        string wall2 = param.Value["Объект2"];

                        // Same format as the corner handler, sent to "spwalljoin" instead.
                        string paramString = "obj=" + wall1 + " obj=" + wall2;

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwalljoin", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны объекты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLMODADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLMODADD()
        {
            string[] args = new string[] { "Стек", "Основа", "Точка отсчета", "Точка вставки", "Объекты","Количество объектов","Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLMODADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // All three cells are required, as for doors and windows.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка отсчета"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string wall = param.Value["Основа"];

                        string paramString = "";
                        // Same sequence as the door handler, sent to "spwallmodadd": "П", base
                        // object, "Т", reference point, insertion point.
                        paramString = " opt=" + "П ";
                        paramString = paramString + " obj=" + wall;

                        paramString = paramString + " opt=" + "Т ";
                        Point3d point3d = Test.getPositionFromPoint(param.Value["Точка отсчета"]);
                        string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr + " ";

                        point3d = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr + " ";

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwallmodadd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны координаты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WALLMODCONV, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WALLMODCONV()
        {
            string[] args = new string[] { "Стек", "Объекты преобразования", "Основа", "Объекты", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WALLMODCONV);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the objects to convert and the base must be non-empty.
                    if (param.Value["Объекты преобразования"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string wall = param.Value["Основа"];
                        // Each ';'-separated entry is added after the base with a comma. Base W
                        // with "A;B" gives "objset=W,A,B", and "A;" gives "objset=W,A,".
                        string[] objs = param.Value["Объекты преобразования"].Split(';');

                        string paramString = "";
                        paramString = paramString + "objset=" + wall;
                        for (int i = 0; i < objs.Length; i++)
                        {
                            paramString = paramString + "," + objs[i];
                        }

                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwallmodconv", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны объекты и основа"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_ARCH_WINDOWADD, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_ARCH_WINDOWADD()
        {
            string[] args = new string[] { "Стек", "Основа", "Точка отсчета", "Точка вставки", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", args, T_ARCH_WINDOWADD);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Точка отсчета"].Length != 0 && param.Value["Основа"].Length != 0)
                    {
                        List<McObjectId> ids = Test.GetIds();
                        string wall = param.Value["Основа"];

                        string paramString = "";
                        // Same token sequence as the door and wall-modifier handlers, sent to
                        // "spwindowadd".
                        paramString = " opt=" + "П ";
                        paramString = paramString + " obj=" + wall;

                        paramString = paramString + " opt=" + "Т ";
                        Point3d point3d = Test.getPositionFromPoint(param.Value["Точка отсчета"]);
                        string pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr + " ";

                        point3d = Test.getPositionFromPoint(param.Value["Точка вставки"]);
                        pStr = point3d.X.ToString().Replace(',', '.') + "," + point3d.Y.ToString().Replace(',', '.') + "," + point3d.Z.ToString().Replace(',', '.');
                        paramString = paramString + " pt=" + pStr + " ";


                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spwindowadd", paramString);
                        testSet.handleCheckFull("Объекты", param, ids);
                    }
                    else { McContext.ShowNotification("Не указаны координаты"); }
                }
                catch (Exception e) { testSet.falseTestRun(e); }
            }
            testSet.testCheck();
        }
    }
}
