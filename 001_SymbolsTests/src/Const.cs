/*
 * Runs table-driven checks of the construction-line commands mcconsthor, mcconstver, mcconstcrs,
 * mcconstz, mcconsthb and mcconsthw. The plain tests build a " KEY=value" option string for each
 * row and run it with McContext.TestExecuteCommand. The _EX tests instead fill the row list with
 * "c value{ENTER}" keystroke entries and hand it to TestTool.Test.ExecuteCommand. Every test
 * creates a new Common from its columns and code, calls showRow per row, sends exceptions to
 * falseTestRun and finishes with one testCheck call. The catalogue command only prints codes and
 * descriptions.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TestTool;
using static TestTool.Test;

namespace SymbolsTests
{
    /// <summary>
    /// Контрольные проверки геометрических команд.
    /// </summary>
    public class Const
    {
        /// <summary>
        /// Псевдонимы команд.
        /// </summary>
        private const string T_CONST_CREATE = "T_CONST_CREATE";

        /// <summary>
        /// Each code is the name its test command is registered under and the third argument given
        /// to Common. CONSTPAR through CONSTCIRCLE are printed only by test000, and no method is
        /// registered under them.
        /// </summary>
        private const string T_CONST_CREATE_CONSTHOR = "T_CONST_CREATE_CONSTHOR";
        private const string T_CONST_CREATE_CONSTVER = "T_CONST_CREATE_CONSTVER";
        private const string T_CONST_CREATE_CONSTCRS = "T_CONST_CREATE_CONSTCRS";
        private const string T_CONST_CREATE_CONSTZ = "T_CONST_CREATE_CONSTZ";
        private const string T_CONST_CREATE_CONSTHB = "T_CONST_CREATE_CONSTHB";
        private const string T_CONST_CREATE_CONSTHW = "T_CONST_CREATE_CONSTHW";
        private const string T_CONST_CREATE_CONSTPAR = "T_CONST_CREATE_CONSTPAR";
        private const string T_CONST_CREATE_CONSTPAR2 = "T_CONST_CREATE_CONSTPAR2";
        private const string T_CONST_CREATE_CONSTLOT2 = "T_CONST_CREATE_CONSTLOT2";
        private const string T_CONST_CREATE_CONSTLOT = "T_CONST_CREATE_CONSTLOT";
        private const string T_CONST_CREATE_CONSTHM = "T_CONST_CREATE_CONSTHM";
        private const string T_CONST_CREATE_CONSTXRAY = "T_CONST_CREATE_CONSTXRAY";
        private const string T_CONST_CREATE_CONSTXLINE = "T_CONST_CREATE_CONSTXLINE";
        private const string T_CONST_CREATE_CONSTTAN = "T_CONST_CREATE_CONSTTAN";
        private const string T_CONST_CREATE_CONSTCC = "T_CONST_CREATE_CONSTCC";
        private const string T_CONST_CREATE_CONSTC2 = "T_CONST_CREATE_CONSTC2";
        private const string T_CONST_CREATE_CONSTKR = "T_CONST_CREATE_CONSTKR";
        private const string T_CONST_CREATE_CONST3T = "T_CONST_CREATE_CONST3T";
        private const string T_CONST_CREATE_CONSTCIRCLI = "T_CONST_CREATE_CONSTCIRCLI";
        private const string T_CONST_CREATE_CONSTTC = "T_CONST_CREATE_CONSTTC";
        private const string T_CONST_CREATE_CONSTCIRCLE = "T_CONST_CREATE_CONSTCIRCLE";

        /// <summary>
        /// The _EX codes register the keystroke-list variants of the first six tests; test000 does
        /// not print them.
        /// </summary>
        private const string T_CONST_CREATE_CONSTHOR_EX = "T_CONST_CREATE_CONSTHOR_EX";
        private const string T_CONST_CREATE_CONSTVER_EX = "T_CONST_CREATE_CONSTVER_EX";
        private const string T_CONST_CREATE_CONSTZ_EX = "T_CONST_CREATE_CONSTZ_EX";
        private const string T_CONST_CREATE_CONSTCRS_EX = "T_CONST_CREATE_CONSTCRS_EX";
        private const string T_CONST_CREATE_CONSTHB_EX = "T_CONST_CREATE_CONSTHB_EX";
        private const string T_CONST_CREATE_CONSTHW_EX = "T_CONST_CREATE_CONSTHW_EX";

        /// <summary>
        /// Для String.Concat
        /// </summary>
        private const string cStr = "c ";

        private const string wStr = "w ";
        /// <summary>
        /// ENT closes every keystroke entry built as cStr + value + ENT; for example, point 10,20
        /// becomes "c 10,20{ENTER}".
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Контейнер для сохранения данных по образцу и контроля результатов.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Список тестов.
        /// </summary>
        [CommandMethod(T_CONST_CREATE, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public void test000()
        {
            // Only this catalogue command carries CommandFlags.Session; the tests use the same
            // other flags without it. It prints codes 001 to 021 in constant order, and entries
            // from 007 on are described as "Нет".
            McContext.ShowNotification("001 T_CONST_CREATE_CONSTHOR - Горизонтальная вспомогательная линия");

            McContext.ShowNotification("002 T_CONST_CREATE_CONSTVER - Вертикальная вспомогательная линия");

            McContext.ShowNotification("003 T_CONST_CREATE_CONSTCRS - Пересекающиеся вспомогательные линии");

            McContext.ShowNotification("004 T_CONST_CREATE_CONSTZ - Вспомогательная линия в направлении Z");

            McContext.ShowNotification("005 T_CONST_CREATE_CONSTHB - Вспомогательная линия по двум точкам и углу");

            McContext.ShowNotification("006 T_CONST_CREATE_CONSTHW - Вспомогательная линия под углом к отрезку");

            McContext.ShowNotification("007 T_CONST_CREATE_CONSTPAR - Нет");

            McContext.ShowNotification("008 T_CONST_CREATE_CONSTPAR2 - Нет");

            McContext.ShowNotification("009 T_CONST_CREATE_CONSTLOT2 - Нет");

            McContext.ShowNotification("010 T_CONST_CREATE_CONSTLOT - Нет");

            McContext.ShowNotification("011 T_CONST_CREATE_CONSTHM - Нет");

            McContext.ShowNotification("012 T_CONST_CREATE_CONSTXRAY - Нет");

            McContext.ShowNotification("013 T_CONST_CREATE_CONSTXLINE - Нет");

            McContext.ShowNotification("014 T_CONST_CREATE_CONSTTAN - Нет");

            McContext.ShowNotification("015 T_CONST_CREATE_CONSTCC - Нет");

            McContext.ShowNotification("016 T_CONST_CREATE_CONSTC2 - Нет");

            McContext.ShowNotification("017 T_CONST_CREATE_CONSTKR - Нет");

            McContext.ShowNotification("018 T_CONST_CREATE_CONST3T - Нет");

            McContext.ShowNotification("019 T_CONST_CREATE_CONSTCIRCLI - Нет");

            McContext.ShowNotification("020 T_CONST_CREATE_CONSTTC - Нет");

            McContext.ShowNotification("021 T_CONST_CREATE_CONSTCIRCLE - Нет");
        }

        /// <summary>
        /// Тестирование mcconsthor
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHOR, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void TEST_CONST_CREATE_CONSTHOR()
        {
            // This is the column header given to Common. "Точка вставки" and "Повернуть на 180"
            // are read for each row through p.Value, and "Объекты" is also Common's first
            // argument.
            string[] columns = { "Точка вставки",
                                 "Повернуть на 180",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTHOR);
            // CeckList is taken once before the loop and cleared for each row; this option-string
            // test never adds to it.
            List<string> CeckList = testSet.DataList;
            // For each row the order is showRow, then GetIds and the reset, then building and
            // running the string; testCheck follows the loop once.
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // This runs before the insertion-point check, so even a row without a point
                    // calls GetIds and clears the list.
                    TestTool.Test.GetIds();
                    CeckList.Clear();
                    string opt = "";
                    // A non-empty point cell is the only requirement; the rotate cell may be
                    // empty.
                    if (p.Value["Точка вставки"].Length > 0)
                    {
                        string r = p.Value["Повернуть на 180"];
                        // The rotate cell matches either its short code or its full label;
                        // anything else adds no option.
                        if (r == "R" || r == "R-повернуть луч на 180 градусов")
                        {
                            opt += " OPT=r";
                        }

                        string pt = p.Value["Точка вставки"];
                        opt += " PT=" + pt;

                        // Every option string ends with an empty OPT= pair. Rotate R with point
                        // 10,20 gives " OPT=r PT=10,20 OPT=".
                        opt += " OPT=";
                        McContext.ShowNotification($"mcconsthor {opt}");
                        // The same string is shown and then executed, so the notification records
                        // exactly what the command received.
                        McContext.TestExecuteCommand("mcconsthor", opt);
                    }
                    else
                    {
                        // A row without a point gets only this message; it is neither run nor
                        // reported through falseTestRun.
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (Exception ex)
                {
                    // An exception is recorded for the current row, and the loop continues with
                    // the next one.
                    testSet.falseTestRun(ex);
                }
            }
            // This is called once, after every row has been processed, skipped rows included.
            testSet.testCheck();
        }

        /// <summary>
        /// Тестирование mcconstver
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTVER, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void TEST_CONST_CREATE_CONSTVER()
        {
            string[] columns = { "Точка вставки",
                                 "Повернуть на 180",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTVER);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Here the check comes before GetIds and the reset, so a skipped row calls
                    // neither of them.
                    if (p.Value["Точка вставки"].Length > 0)
                    {
                        string opt = "";

                        TestTool.Test.GetIds();
                        CeckList.Clear();
                        string r = p.Value["Повернуть на 180"];
                        if (r == "R" || r == "R-повернуть луч на 180 градусов")
                        {
                            // This appends an uppercase R. With point 10,20 the string is " OPT=R
                            // PT=10,20 OPT=".
                            opt += " OPT=R";
                        }

                        string pt = p.Value["Точка вставки"];
                        opt += " PT=" + pt;
                        opt += " OPT=";
                        McContext.ShowNotification($"mcconstver {opt}");
                        McContext.TestExecuteCommand("mcconstver", opt);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// Тестирование mcconstcrs
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTCRS, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void TEST_CONST_CREATE_CONSTCRS()
        {
            string[] columns = { "Точка вставки",
                                 "Четверть",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTCRS);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both point and quadrant are required. The message below mentions only the
                    // point, even when it is the quadrant that is missing.
                    if (p.Value["Точка вставки"].Length > 0 && p.Value["Четверть"].Length > 0)
                    {
                        string opt = "";

                        TestTool.Test.GetIds();
                        CeckList.Clear();
                        string r = p.Value["Четверть"];
                        // The short code or full label of each quadrant maps to one letter among
                        // F, S, T and O; any other value adds no OPT pair.
                        switch (r)
                        {
                            case "F-первая четверть":
                            case "F":
                                opt += " OPT=F";
                                break;

                            case "S-вторая четверть":
                            case "S":
                                opt += " OPT=S";
                                break;

                            case "T-третья четверть":
                            case "T":
                                opt += " OPT=T";
                                break;

                            case "O-четвёртая четверть":
                            case "O":
                                opt += " OPT=O";
                                break;
                        }

                        string pt = p.Value["Точка вставки"];
                        // The quadrant goes before the point: T with point 10,20 gives " OPT=T
                        // PT=10,20 OPT=". A quadrant that matches no case gives " PT=10,20 OPT=".
                        opt += " PT=" + pt;

                        opt += " OPT=";
                        McContext.ShowNotification($"mcconstcrs {opt}");
                        McContext.TestExecuteCommand("mcconstcrs", opt);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// Тестирование mcconstz
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTZ, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void TEST_CONST_CREATE_CONSTZ()
        {
            string[] columns = { "Точка вставки",
                                 "Повернуть на 180",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTZ);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // As in the horizontal test, GetIds and the reset run before the check, so
                    // skipped rows run them too.
                    TestTool.Test.GetIds();
                    CeckList.Clear();
                    string opt = "";
                    if (p.Value["Точка вставки"].Length > 0)
                    {
                        string r = p.Value["Повернуть на 180"];
                        if (r == "R" || r == "R-повернуть луч на 180 градусов")
                        {
                            opt += " OPT=R";
                        }

                        string pt = p.Value["Точка вставки"];
                        opt += " PT=" + pt;

                        opt += " OPT=";
                        McContext.ShowNotification($"mcconstz {opt}");
                        // The layout matches the vertical test: rotation R with point 10,20 sends
                        // " OPT=R PT=10,20 OPT=" to mcconstz.
                        McContext.TestExecuteCommand("mcconstz", opt);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// Тестирование mcconsthb
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHB, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void TEST_CONST_CREATE_CONSTHB()
        {
            string[] columns = { "Точка вставки",
                                 "Угол",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTHB);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both cells are required. There is no else branch, so a row missing either
                    // one is skipped with no message.
                    if (p.Value["Точка вставки"].Length > 0 && p.Value["Угол"].Length > 0)
                    {
                        string opt = "";

                        TestTool.Test.GetIds();
                        CeckList.Clear();

                        string pt = p.Value["Точка вставки"];
                        opt += " PT=" + pt;

                        string angle = p.Value["Угол"];
                        // The length test stops an empty or one-character cell from being indexed
                        // past its end. A cell starting with 0x is converted; all others go out as
                        // NUM.
                        if (angle.Length > 1 && angle[0] == '0' && angle[1] == 'x')
                        {
                            // getStringPositionFromPoint is called unqualified through the using
                            // static TestTool.Test directive, and its result follows a second PT
                            // key.
                            opt += " PT=" + getStringPositionFromPoint(angle);
                        }
                        else
                        {
                            // Point 10,20 with angle 45 gives " PT=10,20 NUM=45 OPT=".
                            opt += " NUM=" + angle;
                        }

                        opt += " OPT=";
                        McContext.ShowNotification($"mcconsthb {opt}");
                        McContext.TestExecuteCommand("mcconsthb", opt);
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
        /// Тестирование mcconsthw
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHW, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void TEST_CONST_CREATE_CONSTHW()
        {
            string[] columns = { "Точка вставки",
                                 "Базовый угол",
                                 "Угол",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTHW);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Any one filled cell lets the row run. An empty cell still adds its key: an
                    // empty base angle fails the length test and adds " NUM=" with nothing after
                    // it.
                    if (p.Value["Точка вставки"].Length > 0 || p.Value["Базовый угол"].Length > 0 || p.Value["Угол"].Length > 0)
                    {
                        string opt = "";

                        TestTool.Test.GetIds();
                        CeckList.Clear();

                        string pt = p.Value["Точка вставки"];
                        opt += " PT=" + pt;

                        string baseAngle = p.Value["Базовый угол"];
                        // Base angle and angle each choose between 0x and NUM independently, so PT
                        // and NUM pairs may be mixed.
                        if (baseAngle.Length > 1 && baseAngle[0] == '0' && baseAngle[1] == 'x')
                        {
                            opt += " PT=" + getStringPositionFromPoint(baseAngle);
                        }
                        else
                        {
                            opt += " NUM=" + baseAngle;
                        }

                        string angle = p.Value["Угол"];
                        if (angle.Length > 1 && angle[0] == '0' && angle[1] == 'x')
                        {
                            opt += " PT=" + getStringPositionFromPoint(angle);
                        }
                        else
                        {
                            opt += " NUM=" + angle;
                        }

                        // Point 10,20, base angle 0 and angle 30 give " PT=10,20 NUM=0 NUM=30
                        // OPT=".
                        opt += " OPT=";
                        McContext.ShowNotification($"mcconsthw {opt}");
                        McContext.TestExecuteCommand("mcconsthw", opt);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// mcconsthor через Test.ExecuteCommand.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHOR_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void test_T_CONST_CREATE_CONSTHOR_EX()
        {
            string[] columns = { "Точка вставки",
                                 "Повернуть на 180",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTHOR_EX);
            // In the keystroke tests CeckList is the script itself: it is cleared for each row,
            // filled in typing order and handed to Test.ExecuteCommand.
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // This runs before the point check, so a skipped row also resets the list.
                    TestTool.Test.GetIds();
                    CeckList.Clear();
                    if (p.Value["Точка вставки"].Length > 0)
                    {
                        string r = p.Value["Повернуть на 180"];
                        if (r == "R" || r == "R-повернуть луч на 180 градусов")
                        {
                            // A row value of "R-повернуть луч на 180 градусов" is typed as just
                            // "R", as in the option-string check for the same command.
                            CeckList.Add("c R{ENTER}");
                        }

                        string pt = p.Value["Точка вставки"];
                        // The interpolation is simply cStr + pt + ENT. After the optional rotate
                        // entry, point 10,20 gives "c 10,20{ENTER}".
                        CeckList.Add($"{cStr + pt + ENT}");

                        // This ESC entry ends every script that runs; the literal matches cStr +
                        // ESC.
                        CeckList.Add("c {ESC}");

                        // The empty second argument leaves all input to the entries in CeckList.
                        TestTool.Test.ExecuteCommand("mcconsthor", "", CeckList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// mcconstver через Test.ExecuteCommand.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTVER_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void test_T_CONST_CREATE_CONSTVER_EX()
        {
            string[] columns = {"Точка вставки",
                                 "Повернуть на 180",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTVER_EX);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The check comes before GetIds and the reset, so a skipped row calls neither
                    // of them.
                    if (p.Value["Точка вставки"].Length > 0)
                    {
                        TestTool.Test.GetIds();
                        CeckList.Clear();

                        string r = p.Value["Повернуть на 180"];
                        // The raw rotate cell is shown for every row that runs, whatever it holds.
                        McContext.ShowNotification(r);
                        if (r == "R" || r == "R-повернуть луч на 180 градусов")
                        {
                            CeckList.Add("c R{ENTER}");
                        }

                        string pt = p.Value["Точка вставки"];
                        // A rotated row with point 10,20 ends up as "c R{ENTER}", "c 10,20{ENTER}"
                        // and "c {ESC}".
                        string add = ($"{cStr + pt + ENT}");
                        CeckList.Add(add);

                        CeckList.Add("c {ESC}");

                        TestTool.Test.ExecuteCommand("mcconstver", "", CeckList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// mcconstz через Test.ExecuteCommand.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTZ_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void test_T_CONST_CREATE_CONSTZ_EX()
        {
            string[] columns = { "Точка вставки",
                                 "Повернуть на 180",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTZ_EX);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // As in the horizontal keystroke test, GetIds and the reset run before the
                    // check, so skipped rows still empty the list.
                    TestTool.Test.GetIds();
                    CeckList.Clear();
                    if (p.Value["Точка вставки"].Length > 0)
                    {
                        string r = p.Value["Повернуть на 180"];
                        if (r == "R" || r == "R-повернуть луч на 180 градусов")
                        {
                            CeckList.Add("c R{ENTER}");
                        }

                        string pt = p.Value["Точка вставки"];
                        CeckList.Add($"{cStr + pt + ENT}");

                        CeckList.Add("c {ESC}");

                        // The script has the same shape as in the horizontal keystroke test, run
                        // under mcconstz.
                        TestTool.Test.ExecuteCommand("mcconstz", "", CeckList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// mcconstcrs через Test.ExecuteCommand.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTCRS_EX, CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void test_T_CONST_CREATE_CONSTCRS_EX()
        {
            string[] columns = { "Точка вставки",
                                 "Четверть",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTCRS_EX);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both cells are required, and GetIds and the reset run only after the check
                    // passes.
                    if (p.Value["Точка вставки"].Length > 0 && p.Value["Четверть"].Length > 0)
                    {
                        TestTool.Test.GetIds();
                        CeckList.Clear();

                        string r = p.Value["Четверть"];
                        // The quadrant entry is typed before the point. A quadrant that matches no
                        // case types nothing, so the script starts with the point entry.
                        switch (r)
                        {
                            case "F-первая четверть":
                            case "F":
                                CeckList.Add("c F{ENTER}");
                                break;

                            case "S-вторая четверть":
                            case "S":
                                CeckList.Add("c S{ENTER}");
                                break;

                            case "T-третья четверть":
                            case "T":
                                CeckList.Add("c T{ENTER}");
                                break;

                            case "O-четвёртая четверть":
                            case "O":
                                CeckList.Add("c O{ENTER}");
                                break;
                        }

                        string pt = p.Value["Точка вставки"];
                        CeckList.Add($"{cStr + pt + ENT}");

                        CeckList.Add("c {ESC}");

                        // Quadrant O with point 10,20 sends "c O{ENTER}", "c 10,20{ENTER}" and "c
                        // {ESC}".
                        TestTool.Test.ExecuteCommand("mcconstcrs", "", CeckList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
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
        /// Тестирование mcconsthb через Test.ExecuteCommand.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHB_EX, CommandFlags.Redraw | CommandFlags.UsePickSet
                                                    | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void test_T_CONST_CREATE_CONSTHB_EX()
        {
            string[] columns = { "Точка вставки",
                                 "Угол",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTHB_EX);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // There is no else branch, so rows missing the point or the angle are passed
                    // over without a message.
                    if (p.Value["Точка вставки"].Length > 0 && p.Value["Угол"].Length > 0)
                    {
                        TestTool.Test.GetIds();
                        CeckList.Clear();

                        string pt;
                        string angle;

                        pt = p.Value["Точка вставки"];
                        CeckList.Add($"{cStr + pt + ENT}");

                        angle = p.Value["Угол"];
                        // Both branches type the angle, but only a value containing a comma gets
                        // an ESC entry after it. Angle 10,20 makes three entries; angle 45 makes
                        // two, with no ESC.
                        if (angle.Contains(","))
                        {
                            CeckList.Add($"{cStr + angle + ENT}");
                            CeckList.Add("c {ESC}");
                        }
                        else
                        {
                            CeckList.Add($"{cStr + angle + ENT}");
                        }

                        TestTool.Test.ExecuteCommand("mcconsthb", "", CeckList);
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
        /// Тестирование mcconsthw через Test.ExecuteCommand.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHW_EX, CommandFlags.Redraw | CommandFlags.UsePickSet
                                                    | CommandFlags.NoHistory | CommandFlags.NoPrefix | CommandFlags.NoUndoMarker
            )]
        public void test_T_CONST_CREATE_CONSTHW_EX()
        {
            string[] columns = { "Точка вставки",
                                 "Базовый угол",
                                 "Угол",
                                 "Объекты", "Образец" };
            testSet = new Common("Объекты", columns, T_CONST_CREATE_CONSTHW_EX);
            List<string> CeckList = testSet.DataList;
            foreach (Param p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // The row runs if any one of the three cells is filled. Each cell is typed as
                    // given, so an empty angle becomes "c {ENTER}".
                    if (p.Value["Точка вставки"].Length > 0 || p.Value["Базовый угол"].Length > 0 || p.Value["Угол"].Length > 0)
                    {
                        TestTool.Test.GetIds();
                        CeckList.Clear();

                        string pt; // Точка вставки
                        string baseAngle; // Базовый угол
                        string angle; // Угол

                        pt = p.Value["Точка вставки"];
                        CeckList.Add($"{cStr + pt + ENT}");

                        baseAngle = p.Value["Базовый угол"];
                        CeckList.Add($"{cStr + baseAngle + ENT}");

                        angle = p.Value["Угол"];
                        CeckList.Add($"{cStr + angle + ENT}");

                        // Each row gets four entries in fixed order: point, base angle, angle,
                        // ESC. The angles are typed raw, without the 0x conversion used in the
                        // option-string test.
                        CeckList.Add("c {ESC}");

                        TestTool.Test.ExecuteCommand("mcconsthw", "", CeckList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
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
