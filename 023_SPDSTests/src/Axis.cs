/*
 * Defines axis test commands that read rows of a Common data set and run the axis drawing commands
 * with parameters built from the cells. Helpers such as GetIds, getPositionFromPoint and zoom come
 * from TestTool.Test through the static import. Each processed row first calls showRow and takes
 * the current ids, then builds a parameter string and sometimes a list of dialog steps. It runs
 * the command and checks the result against the earlier ids, with exceptions sent to falseTestRun
 * per row. testSet is shared: each test replaces it, and its DataList serves as the step list that
 * every row clears and refills.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Geometry;
using TestTool;
using static TestTool.Test;

namespace SPDSTests
{
    /// <summary>
    /// Every command method reassigns testSet, so the field holds only the data set of the test
    /// currently or last run.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// Each name is used in its method's CommandMethod attribute and passed as the last Common
        /// argument, so renaming one affects both.
        /// </summary>
        const string T_AXIS = "T_AXIS";
        const string T_AXIS_CLINE = "T_AXIS_CLINE"; // отдельная ось
        const string T_AXIS_ARCCLINE = "T_AXIS_ARCCLINE"; // отдельная дуговая ось
        const string T_AXIS_CIRCCLINE = "T_AXIS_CIRCCLINE"; // отдельная круговая ось
        const string T_AXIS_ADDMARKER = "T_AXIS_ADDMARKER"; // добавление маркера
        const string T_AXIS_SIMILARCLINE = "T_AXIS_SIMILARCLINE"; // подобная ось
        const string T_AXIS_SPSEPARATEMARKERS = "T_AXIS_SPSEPARATEMARKERS"; // раздвинуть маркеры
        const string T_AXIS_CLINEORIENT = "T_AXIS_CLINEORIENT"; // указатели ориентации

        /// <summary>
        /// строка для кодов символов окна консоли
        /// </summary>
        const string cStr = "c ";

        /// <summary>
        /// строка для имени диалога
        /// </summary>
        const string wStr = "w ";

        /// <summary>
        /// строка для имени контрола
        /// </summary>
        const string sStr = "s ";

        /// <summary>
        /// строка для кода нажатия "Ввод"
        /// </summary>
        const string ENT = "{ENTER}"; // код нажатия "Ввод"

        /// <summary>
        /// строка для кода нажатия стрелки влево
        /// </summary>
        const string LEFT = "{Left}"; // код нажатия стрелки влево

        /// <summary>
        /// строка для кода нажатия Esc
        /// </summary>
        const string ESC = "{ESC}"; // код символа ESC

        /// <summary>
        /// специальный класс наборов данных для тестов
        /// </summary>
        Common testSet;

        /// <summary>
        /// выводит подсказку про альтернативные команды группы T_
        /// </summary>
        [CommandMethod(Axis.T_AXIS, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test()
        {
            // Only prints the seven test names with their numbers; no test runs from here.
            McContext.ShowNotification("001 T_AXIS_CLINE - Отдельная ось");
            McContext.ShowNotification("002 T_AXIS_ARCCLINE - Отдельная дуговая ось");
            McContext.ShowNotification("003 T_AXIS_CIRCCLINE - Отдельная круговая ось");
            McContext.ShowNotification("004 T_AXIS_ADDMARKER - Добавление маркера");
            McContext.ShowNotification("005 T_AXIS_SIMILARCLINE - Подобные оси");
            McContext.ShowNotification("006 T_AXIS_SPSEPARATEMARKERS - Раздвинуть маркеры");
            McContext.ShowNotification("007 T_AXIS_CLINEORIENT - Указатель ориентации оси");
        }

        /// <summary>
        /// тест команды добавления маркера
        /// </summary>
        [CommandMethod(Axis.T_AXIS_ADDMARKER, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_ADDMARKER()
        {
            // These strings are the keys that param.Value is indexed with for each row, so they
            // must match the lookups below exactly.
            string[] headers = { "Стек", "Объекты", "Маркер1", "Маркер2", "Образец" };
            // The first argument is empty here, while handleCheckFull still names Объекты after
            // each run.
            testSet = new Common("", headers, Axis.T_AXIS_ADDMARKER);

            // One list object, reused for every row and cleared at the start of each processed
            // row.
            List<String> commandLine = testSet.DataList;

            foreach (Param param in testSet.List)
            {
                // Outside the try, so the row is announced before any of its cells are parsed.
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    if (param.Value["Объекты"].Length > 0) // сработает при вводе хотя бы одного числа
                    {
                        // Ids from before the command, later handed to handleCheckFull together
                        // with the row.
                        List<McObjectId> idsBefore = GetIds();
                        // Drops the steps of the previous row; without this they would be sent
                        // again with this row's steps.
                        commandLine.Clear();

                        string paramString = "";
                        string objString = param.Value["Объекты"];
                        Point3d position = getPositionFromPoint(param.Value["Объекты"]);
                        // The object cell text is sent unchanged after obj=.
                        paramString = "obj=" + objString;

                        string marker1 = param.Value["Маркер1"];
                        string marker2 = param.Value["Маркер2"];
                        // "#" skips typing the marker text but still queues OK, so the first
                        // dialog is always confirmed.
                        if (marker1 != "#")
                            commandLine.Add(wStr + "Дополнительные маркеры/#32770/0/go>/RICHEDIT/0/st" + marker1 + "");
                        commandLine.Add(wStr + "Дополнительные маркеры/#32770/0/go>ОК/Button/0/bc0");

                        // An empty Маркер2 queues Отмена for the second dialog. A non-empty one
                        // repeats the first pattern, with "#" again meaning OK without text.
                        // Example: Маркер1 "A" and Маркер2 "B" give four steps: type A, OK, type
                        // B, OK.
                        if (marker2.Length > 0)
                        {
                            if (marker2 != "#")
                                commandLine.Add(wStr + "Дополнительные маркеры/#32770/0/go>/RICHEDIT/0/st" + marker2 + "");
                            commandLine.Add(wStr + "Дополнительные маркеры/#32770/0/go>ОК/Button/0/bc0");
                        }
                        else
                        {
                            commandLine.Add(wStr + "Дополнительные маркеры/#32770/0/go>Отмена/Button/0/bc0");
                        }

                        // Echoes the parameter string and then each queued step in order, before
                        // execution.
                        McContext.ShowNotification(paramString);
                        for (int i = 0; i < commandLine.Count; i++)
                        {
                            McContext.ShowNotification(commandLine[i]);
                        }
                        // The parameters and the whole step list are passed together to
                        // Test.ExecuteCommand.
                        Test.ExecuteCommand("spaddmarker", paramString, commandLine);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                        McContext.ShowNotification("Не указаны объекты");
                }
                catch (Exception ex)
                {
                    // The failure is recorded for this row, and the loop continues with the next
                    // one.
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            // Called once after the loop, whatever the individual rows did.
            testSet.testCheck();
        }

        /// <summary>
        /// тест команды создания дуговой оси осей
        /// </summary> 
        [CommandMethod(Axis.T_AXIS_ARCCLINE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_ARCCLINE()
        {
            // The cells are read in this order to build the string: Центр, Радиус, Угол1, Угол2,
            // then Построения.
            string[] headers = { "Стек", "Центр", "Радиус", "Угол1", "Угол2", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, Axis.T_AXIS_ARCCLINE);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    // All four values are required; Построения may be empty.
                    if ((param.Value["Центр"].Length > 0) && (param.Value["Радиус"].Length > 0) && (param.Value["Угол1"].Length > 0) && (param.Value["Угол2"].Length > 0)) // сработает при вводе хотя бы одного числа
                    {
                        List<String> commandLine = testSet.DataList;
                        List<McObjectId> idsBefore = GetIds();
                        commandLine.Clear();
                        string str;

                        // center holds the whole parameter string, not just the centre; every
                        // later part is appended to it after a space.
                        string center = "";
                        str = "pt=" + getStringPositionFromPoint(param.Value["Центр"]);
                        center += str;

                        string rad = "";
                        string net = "";

                        // A radius longer than one character that starts with "0x" is turned into
                        // a point; any other radius goes unchanged as num=, so "2.5" gives "
                        // num=2.5".
                        if ((param.Value["Радиус"].Length > 1) && (param.Value["Радиус"][0] == '0') && param.Value["Радиус"][1] == 'x')
                        {
                            str = "pt=" + getStringPositionFromPoint(param.Value["Радиус"]);
                            center += " " + str;
                        }
                        else
                        {
                            rad = "num=" + param.Value["Радиус"];
                            center += " " + rad;
                        }

                        // A one-character angle skips the prefix test and goes to num= directly,
                        // so "5" gives " num=5"; a longer "0x" value becomes a point.
                        if (param.Value["Угол1"].Length > 1)
                        {
                            if ((param.Value["Угол1"][0] == '0') && param.Value["Угол1"][1] == 'x')
                            {
                                str = "pt=" + getStringPositionFromPoint(param.Value["Угол1"]);
                                center += " " + str;
                            }
                            else
                            {
                                net = "num=" + param.Value["Угол1"];
                                center += " " + net;
                            }
                        }
                        else
                        {
                            net = "num=" + param.Value["Угол1"];
                            center += " " + net;
                        }

                        // Угол2 follows the same rules and comes after Угол1 in the string.
                        if (param.Value["Угол2"].Length > 1)
                        {
                            if ((param.Value["Угол2"][0] == '0') && param.Value["Угол2"][1] == 'x')
                            {
                                str = "pt=" + getStringPositionFromPoint(param.Value["Угол2"]);
                                center += " " + str;
                            }
                            else
                            {
                                net = "num=" + param.Value["Угол2"];
                                center += " " + net;
                            }
                        }
                        else
                        {
                            net = "num=" + param.Value["Угол2"];
                            center += " " + net;
                        }

                        // Tokens are appended in their order in the cell; "3;abc" adds " num=3
                        // opt=abc".
                        if (param.Value["Построения"].Length > 0)
                        {
                            string[] split = param.Value["Построения"].Split(';');
                            string opt = "";
                            for (int i = 0; i < split.Length; i++)
                            {
                                if ((split[i][0] == '0') && split[i][1] == 'x')
                                {
                                    str = "pt=" + getStringPositionFromPoint(split[i]);
                                    center += " " + str;
                                }
                                else
                                {
                                    // Only whole integers become num=, written from the parsed
                                    // value. "007" is sent as num=7, while "2.5" fails the parse
                                    // and is sent as opt=2.5.
                                    if (int.TryParse(split[i], out int value))
                                    {
                                        net = "num=" + value;
                                        center += " " + net;
                                    }
                                    else
                                    {
                                        opt = "opt=" + split[i];
                                        center += " " + opt;
                                    }
                                }
                            }
                        }
                        // The string always ends with an empty opt=, e.g. "pt=... num=10 num=0
                        // num=90 opt=" for a row without Построения.
                        center += " opt=";
                        McContext.ShowNotification(center);
                        // Executed with parameters only; commandLine gets no steps in this test.
                        McContext.TestExecuteCommand("SPARCCLINE ", center);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                        McContext.ShowNotification("Не указаны центр, радиус, угол1 и угол2");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            testSet.testCheck();
        }

        /// <summary>
        /// тест круговой дуговой оси
        /// </summary> 
        [CommandMethod(Axis.T_AXIS_CIRCCLINE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_CIRCCLINE()
        {
            // The cells are read in this order: Центр, Радиус, Угол, then Построения.
            string[] headers = { "Стек", "Центр", "Радиус", "Угол", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, Axis.T_AXIS_CIRCCLINE);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    // The centre, radius and angle must be non-empty for the row to run.
                    if ((param.Value["Центр"].Length > 0) && (param.Value["Радиус"].Length > 0) && (param.Value["Угол"].Length > 0)) // сработает при вводе хотя бы одного числа
                    {
                        List<McObjectId> idsBefore = GetIds();

                        string center = "";
                        Point3d position = getPositionFromPoint(param.Value["Центр"]);
                        // Coordinates are printed with the current culture, any decimal comma is
                        // replaced by a dot, and the values are joined by commas. (1.5, 2, 0)
                        // printed as "1,5" in a comma culture becomes pt=1.5,2,0.
                        string str = "pt=" + position.X.ToString().Replace(',', '.') + "," + position.Y.ToString().Replace(',', '.') + "," + position.Z.ToString().Replace(',', '.');
                        center = str;

                        string rad = "";
                        string net = "";

                        // A "0x" radius longer than one character becomes a point triple;
                        // everything else is sent as num= with its text unchanged.
                        if (param.Value["Радиус"].Length > 1)
                        {
                            if ((param.Value["Радиус"][0] == '0') && param.Value["Радиус"][1] == 'x')
                            {
                                position = getPositionFromPoint(param.Value["Радиус"]);
                                str = "pt=" + position.X.ToString().Replace(',', '.') + "," + position.Y.ToString().Replace(',', '.') + "," + position.Z.ToString().Replace(',', '.');
                                center += " " + str;
                            }
                            else
                            {
                                rad = "num=" + param.Value["Радиус"];
                                center += " " + rad;
                            }
                        }
                        else
                        {
                            rad = "num=" + param.Value["Радиус"];
                            center += " " + rad;
                        }

                        // The angle uses the radius rule: "90" gives " num=90", and a "0x" value
                        // gives a pt= triple.
                        if (param.Value["Угол"].Length > 1)
                        {
                            if ((param.Value["Угол"][0] == '0') && param.Value["Угол"][1] == 'x')
                            {
                                position = getPositionFromPoint(param.Value["Угол"]);
                                str = "pt=" + position.X.ToString().Replace(',', '.') + "," + position.Y.ToString().Replace(',', '.') + "," + position.Z.ToString().Replace(',', '.');
                                center += " " + str;
                            }
                            else
                            {
                                net = "num=" + param.Value["Угол"];
                                center += " " + net;
                            }
                        }
                        else
                        {
                            net = "num=" + param.Value["Угол"];
                            center += " " + net;
                        }

                        // Each token becomes pt= for a "0x" prefix, num= for a whole integer, or
                        // opt= otherwise.
                        if (param.Value["Построения"].Length > 0)
                        {
                            string[] split = param.Value["Построения"].Split(';');
                            string opt = "";
                            for (int i = 0; i < split.Length; i++)
                            {
                                if ((split[i][0] == '0') && split[i][1] == 'x')
                                {
                                    position = getPositionFromPoint(split[i]);
                                    str = "pt=" + position.X.ToString().Replace(',', '.') + "," + position.Y.ToString().Replace(',', '.') + "," + position.Z.ToString().Replace(',', '.');
                                    center += " " + str;
                                }
                                else
                                {
                                    if (int.TryParse(split[i], out int value))
                                    {
                                        net = "num=" + value;
                                        center += " " + net;
                                    }
                                    else
                                    {
                                        opt = "opt=" + split[i];
                                        center += " " + opt;
                                    }
                                }
                            }
                        }
                        // The empty opt= follows everything, including any opt= tokens from
                        // Построения.
                        center += " opt=";
                        McContext.ShowNotification(center);
                        // Executed with the parameter string only; no dialog steps are scripted
                        // here.
                        McContext.TestExecuteCommand("SPCIRCCLINE", center);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                        McContext.ShowNotification("Не указаны цуентр, радиус и угол");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            testSet.testCheck();
        }

        /// <summary>
        /// тест команды изменения ориентации направления оси
        /// </summary>
        [CommandMethod(Axis.T_AXIS_CLINEORIENT, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_CLINEORIENT()
        {
            // Only Основа and Построения feed the command; Объекты is used in the check after it.
            string[] headers = { "Стек", "Основа", "Построения", "Объекты", "Образец" };
            testSet = new Common("", headers, Axis.T_AXIS_CLINEORIENT);

            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    // Both cells must be non-empty, or the row only prints a notice.
                    if ((param.Value["Построения"].Length > 0) && param.Value["Основа"].Length > 0)// сработает при вводе хотя бы одного числа
                    {
                        List<McObjectId> idsBefore = GetIds();
                        string paramString = "";
                        string objString = param.Value["Основа"];
                        // The base cell is sent unchanged after obj=.
                        paramString = "obj=" + objString;

                        string pt = "";
                        Point3d position;
                        string str;
                        string option = param.Value["Построения"];
                        // Only one value is read, with no splitting on ';'. A "0x" value longer
                        // than one character becomes a point, and anything else, such as "5",
                        // becomes " num=5".
                        if ((option.Length > 1) && (option[0] == '0') && option[1] == 'x')
                        {
                            position = getPositionFromPoint(option);
                            str = position.X.ToString().Replace(',', '.') + "," + position.Y.ToString().Replace(',', '.') + "," + position.Z.ToString().Replace(',', '.');
                            // The leading space separates the value from obj= already in
                            // paramString.
                            pt = " pt=" + str;
                            paramString += pt;
                        }
                        else
                        {
                            pt = " num=" + option;
                            paramString += pt;
                        }
                        // For Основа "B" and Построения "90" the final string is "obj=B num=90
                        // opt=".
                        paramString += " opt=";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spclineorient", paramString);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                        McContext.ShowNotification("Не указаны основа и построения");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            testSet.testCheck();
        }

        /// <summary>
        /// тест функции 'Раздвинуть маркеры'
        /// </summary>
        [CommandMethod(Axis.T_AXIS_SPSEPARATEMARKERS, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_SPSEPARATEMARKERS()
        {
            // Only Объекты feeds the command here.
            string[] headers = { "Стек", "Объекты", "Образец" };
            testSet = new Common("", headers, Axis.T_AXIS_SPSEPARATEMARKERS);

            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    if (param.Value["Объекты"].Length > 0) // сработает при вводе хотя бы одного числа
                    {
                        List<McObjectId> idsBefore = GetIds();

                        string paramString = "objset=";
                        // Split on ';' and rejoined with commas: "a;b;c" becomes objset=a,b,c.
                        string[] splitObj = param.Value["Объекты"].Split(';');

                        for (int i = 0; i < splitObj.Length; i++)
                        {
                            paramString += splitObj[i];
                            // No comma follows the last entry, so a single object gives objset=a.
                            if (i != splitObj.Length - 1)
                                paramString += ",";
                        }

                        McContext.ShowNotification(paramString);
                        // The string ends after the object list, with no trailing opt=.
                        McContext.TestExecuteCommand("spseparatemarkers", paramString);
                    }
                    else
                        McContext.ShowNotification("Не указаны объекты");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            testSet.testCheck();
        }

        /// <summary>
        /// тест подобной оси осей
        /// </summary>
        [CommandMethod(Axis.T_AXIS_SIMILARCLINE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_SIMILARCLINE()
        {
            // Основа and Построения build the parameters; Объекты names the column that is
            // checked.
            string[] headers = { "Стек", "Основа", "Построения", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, Axis.T_AXIS_SIMILARCLINE);

            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    // Both the base and the construction cells are required.
                    if ((param.Value["Основа"].Length > 0) && (param.Value["Построения"].Length > 0)) // сработает при вводе хотя бы одного числа
                    {
                        List<McObjectId> idsBefore = GetIds();

                        string paramString = "";
                        string objString = param.Value["Основа"];
                        paramString = "obj=" + objString;

                        string option = param.Value["Построения"];
                        // Each ';'-separated token is appended in order after the obj= part.
                        string[] split = option.Split(';');
                        for (int i = 0; i < split.Length; i++)
                        {
                            // A "0x" token becomes a point triple. Every other token is sent as
                            // num= without parsing, so "abc" becomes num=abc.
                            if ((split[i][0] == '0') && split[i][1] == 'x')
                            {
                                Point3d point = getPositionFromPoint(split[i]);
                                string pos = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                                paramString += " pt=" + pos;
                            }
                            else
                            {
                                string num = split[i];
                                paramString += " num=" + num;
                            }
                        }
                        // The trailing empty opt= closes the string after the last token.
                        paramString += " opt=";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("spsimilarcline", paramString);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                        McContext.ShowNotification("Не указаны основа и построения");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            testSet.testCheck();
        }

        /// <summary>
        /// тест отдельной оси
        /// </summary>
        [CommandMethod(Axis.T_AXIS_CLINE, CommandFlags.Session | CommandFlags.Redraw | CommandFlags.NoPrefix)]
        public void test_T_AXIS_CLINE()
        {
            // Most of these columns drive dialog steps; Построение builds the parameter string,
            // and Объекты is used by the check.
            string[] headers = { "Стек", "Построение", "Имя", "Размерная цепь", "Группировать размеры", "Общий размер", "Обозначение пикетажа",
                "ПК/КМ", "Номер", "Расстояние1", "Расстояние2", "Объекты", "Образец" };
            testSet = new Common("Объекты", headers, Axis.T_AXIS_CLINE);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try // блок отлавливания ошибок тестов
                {
                    // Only Построение is required; an empty dialog cell just changes which steps
                    // are queued.
                    if (param.Value["Построение"].Length > 0) // сработает при вводе хотя бы одного числа
                    {
                        List<String> commandLine = testSet.DataList;
                        List<McObjectId> idsBefore = GetIds();
                        commandLine.Clear();

                        // Only the first ';'-separated entry of Стек is passed; an empty Стек
                        // gives "".
                        zoom(param.Value["Стек"].Split(';')[0]); // запрос изменения размера вида

                        string name = param.Value["Имя"];
                        // The name step is always queued, even when Имя is empty.
                        commandLine.Add(wStr + "Отдельная ось/#32770/0/go>/RICHEDIT/0/st" + name + "");

                        // A checkbox is clicked when its cell is not an integer or equals 0, and
                        // left alone for any other integer. "" and "0" add the click; "1" does
                        // not.
                        if (int.TryParse(param.Value["Размерная цепь"], out int dimChain))
                        {
                            if (dimChain == 0)
                                commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Размерная цепь/Button/0/bc0");
                        }
                        else
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Размерная цепь/Button/0/bc0");

                        // The checkbox steps are queued in this fixed order: Размерная цепь, Общий
                        // размер, Группировать размеры, Обозначение пикетажа.
                        if (int.TryParse(param.Value["Общий размер"], out int dimSize))
                        {
                            if (dimSize == 0)
                                commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Общий размер/Button/0/bc0");
                        }
                        else
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Общий размер/Button/0/bc0");

                        if (int.TryParse(param.Value["Группировать размеры"], out int dimGroup))
                        {
                            if (dimGroup == 0)
                                commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Группировать размеры/Button/0/bc0");
                        }
                        else
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Группировать размеры/Button/0/bc0");

                        if (int.TryParse(param.Value["Обозначение пикетажа"], out int picChain))
                        {
                            if (picChain == 0)
                                commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Обозначение пикетажа/Button/0/bc0");
                        }
                        else
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>Обозначение пикетажа/Button/0/bc0");

                        // Each text field is typed only when its cell is non-empty; an empty cell
                        // adds no step for that field.
                        string PK = param.Value["ПК/КМ"];
                        if (PK != "")
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>/ComboBox/1/go>/Edit/0/st" + PK + "");

                        string dist1 = param.Value["Расстояние1"];
                        if (dist1 != "")
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>/Edit/2/st" + dist1 + "");

                        string dist2 = param.Value["Расстояние2"];
                        if (dist2 != "")
                            commandLine.Add(wStr + "Отдельная ось/#32770/0/go>/Edit/3/st" + dist2 + "");

                        // OK is always queued after all field steps.
                        commandLine.Add(wStr + "Отдельная ось/#32770/0/go>ОК/Button/0/bc0");

                        // Tokens starting with "0x" become pt=; every other token becomes opt=,
                        // with no num= branch. Each piece starts with a space, so "L" gives "
                        // opt=L".
                        string[] split = param.Value["Построение"].Split(';');
                        Point3d position;
                        string str;
                        string lat1 = "";
                        for (int i = 0; i < split.Length; i++)
                        {
                            if ((split[i][0] == '0') && split[i][1] == 'x')
                            {
                                position = getPositionFromPoint(split[i]);
                                str = "pt=" + position.X.ToString().Replace(',', '.') + "," + position.Y.ToString().Replace(',', '.') + "," + position.Z.ToString().Replace(',', '.');
                                lat1 += " " + str;
                            }
                            else
                            {
                                lat1 += " opt=" + split[i];
                            }
                        }
                        // Esc is queued last, after OK, with the console prefix cStr instead of a
                        // dialog step.
                        commandLine.Add(cStr + "" + ESC + "");

                        McContext.ShowNotification(lat1);
                        // The parameter string and the full step list are passed together to
                        // Test.ExecuteCommand.
                        Test.ExecuteCommand("spcline", lat1, commandLine);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                        McContext.ShowNotification("Не указано построение");
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                };
            }; //foreach (Param param in testSet.List)
            testSet.testCheck();
        }
    }
}
