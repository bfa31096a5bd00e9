/*
 * Drives the construction-line commands mcconsthor, mcconstver, mcconstcrs, mcconstz, mcconsthb
 * and mcconsthw from table rows, in two ways. In the plain tests each row becomes one option
 * string of " KEY=value" pairs, which McContext.TestExecuteCommand runs. In the _EX tests the same
 * columns become a list of keystroke entries, which Test.ExecuteCommand runs. Each test builds a
 * new Common from its column header and code, walks its List, calls showRow for each row, passes
 * exceptions to falseTestRun, and calls testCheck once at the end. A separate command only prints
 * the numbered list of test codes.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using TestTool;


namespace SymbolsTests
{
    /// <summary>
    /// The class holds only test entry points registered through CommandMethod. Every test method
    /// overwrites the single testSet field when it starts, so the field refers to the rows of the
    /// test that started last.
    /// </summary>
    public class Const
    {
        // коды команд тестов
        private const string T_CONST_CREATE = "T_CONST_CREATE"; // создание вспомогательных линий
        /// <summary>
        /// Each code is used twice: as the name its test is registered under, and as the third
        /// argument to Common for that test. Codes from CONSTPAR to CONSTCIRCLE appear only in the
        /// list printed by test000, and no method in this class is registered under them.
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

        // параметры-строки для тестовых нажатий
        private const string cStr = "c ";
        private const string wStr = "w ";
        /// <summary>
        /// Keystroke entries are built as cStr + value + ENT, so a point cell of 10,20 becomes the
        /// entry "c 10,20{ENTER}". The literal entries "c R{ENTER}" and "c {ESC}" below have the
        /// same shape but are written out in full.
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";

        /// <summary>
        /// Every test method sets this anew from its column header and code. The method then reads
        /// its rows from List, reports each through showRow, records failures with falseTestRun and
        /// finishes with one testCheck call.
        /// </summary>
        private Common testSet;

        // тестовая комманда. Вывод списка тестов по работе с командами "Вспомогательные линии".
        [CommandMethod(T_CONST_CREATE, Test.notPlot)]
        public void test000()
        {
            // Prints one notification per code, numbered 001 to 021 in the order of the constants.
            // Entries 007 to 021 carry the description "Нет" and have no test method in this
            // class.
            McContext.ShowNotification($"001 {T_CONST_CREATE_CONSTHOR} - Горизонтальная вспомогательная линия");
            McContext.ShowNotification($"002 {T_CONST_CREATE_CONSTVER} - Вертикальная вспомогательная линия");
            McContext.ShowNotification($"003 {T_CONST_CREATE_CONSTCRS} - Пересекающиеся вспомогательные линии");
            McContext.ShowNotification($"004 {T_CONST_CREATE_CONSTZ} - Вспомогательная линия в направлении Z");
            McContext.ShowNotification($"005 {T_CONST_CREATE_CONSTHB} - Вспомогательная линия по двум точкам и углу");
            McContext.ShowNotification($"006 {T_CONST_CREATE_CONSTHW} - Вспомогательная линия под углом к отрезку");
            McContext.ShowNotification($"007 {T_CONST_CREATE_CONSTPAR} - Нет");
            McContext.ShowNotification($"008 {T_CONST_CREATE_CONSTPAR2} - Нет");
            McContext.ShowNotification($"009 {T_CONST_CREATE_CONSTLOT2} - Нет");
            McContext.ShowNotification($"010 {T_CONST_CREATE_CONSTLOT} - Нет");
            McContext.ShowNotification($"011 {T_CONST_CREATE_CONSTHM} - Нет");
            McContext.ShowNotification($"012 {T_CONST_CREATE_CONSTXRAY} - Нет");
            McContext.ShowNotification($"013 {T_CONST_CREATE_CONSTXLINE} - Нет");
            McContext.ShowNotification($"014 {T_CONST_CREATE_CONSTTAN} - Нет");
            McContext.ShowNotification($"015 {T_CONST_CREATE_CONSTCC} - Нет");
            McContext.ShowNotification($"016 {T_CONST_CREATE_CONSTC2} - Нет");
            McContext.ShowNotification($"017 {T_CONST_CREATE_CONSTKR} - Нет");
            McContext.ShowNotification($"018 {T_CONST_CREATE_CONST3T} - Нет");
            McContext.ShowNotification($"019 {T_CONST_CREATE_CONSTCIRCLI} - Нет");
            McContext.ShowNotification($"020 {T_CONST_CREATE_CONSTTC} - Нет");
            McContext.ShowNotification($"021 {T_CONST_CREATE_CONSTCIRCLE} - Нет");
        }

        /// <summary>
        /// Every test is registered with Test.notPlot combined with Common.notInChainComand, while
        /// test000 uses Test.notPlot alone.
        /// </summary>
        [CommandMethod(T_CONST_CREATE_CONSTHOR, Test.notPlot + Common.notInChainComand)]
        public void TEST_CONST_CREATE_CONSTHOR()
        {
            // These are the column names the rows are read by. This method reads the first two
            // through p.Value, and "Объекты" is also the first argument to Common.
            string[] header = { "Точка вставки", "Повернуть на 180", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTHOR);
            // The list is cleared for each row, but this method never adds to it, because its
            // input goes to the command as an option string.
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                // This is called first for every row, before the insertion-point check, so rows
                // that are then skipped are shown too.
                testSet.showRow();

                try
                {
                    // GetIds and the list reset run before the insertion-point check, so they
                    // happen even for a row that is then skipped.
                    Test.GetIds();
                    dataList.Clear();
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string pirParam = "";
                        string rot = p.Value["Повернуть на 180"];
                        // The rotate cell matches either its short code or its full label. Any
                        // other value, including an empty one, adds no option.
                        if (rot == "R" || rot == "R-повернуть луч на 180 градусов")
                        {
                            pirParam += " OPT=r";
                        }

                        string pir = p.Value["Точка вставки"];
                        pirParam += $" PT={pir}";

                        // Every string ends with an OPT= pair that has an empty value. With rotate
                        // "R" and point 10,20 the finished string is " OPT=r PT=10,20 OPT=";
                        // without rotation it is " PT=10,20 OPT=".
                        pirParam += " OPT=";

                        McContext.ShowNotification($"mcconsthor {pirParam}");
                        // The notification shows exactly the string that is then executed, so the
                        // log matches what the command received.
                        McContext.TestExecuteCommand("mcconsthor", pirParam);
                    }
                    else
                    {
                        // A row without an insertion point runs no command and is not passed to
                        // falseTestRun; it only produces this message.
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception from building or running the command goes to falseTestRun, and
                    // the loop continues with the next row.
                    testSet.falseTestRun(ex);
                }
            }

            // This runs once, after every row, including rows that were skipped or threw.
            testSet.testCheck();
        }

        // Вертикальная вспомогательная линия
        [CommandMethod(T_CONST_CREATE_CONSTVER, Test.notPlot + Common.notInChainComand)]
        public void TEST_CONST_CREATE_CONSTVER()
        {
            string[] header = { "Точка вставки", "Повернуть на 180", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTVER);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Here the check comes before GetIds and the list reset, so a skipped row
                    // calls neither of them.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string ver = "";

                        Test.GetIds();
                        dataList.Clear();
                        string rot = p.Value["Повернуть на 180"];
                        if (rot == "R" || rot == "R-повернуть луч на 180 градусов")
                        {
                            // This appends an uppercase R. With point 10,20 the string becomes "
                            // OPT=R PT=10,20 OPT=".
                            ver += " OPT=R";
                        }

                        string pir = p.Value["Точка вставки"];
                        ver += $" PT={pir}";

                        ver += " OPT=";

                        McContext.ShowNotification($"mcconstver {ver}");
                        McContext.TestExecuteCommand("mcconstver", ver);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        // Пересекающиеся вспомогательные линии
        [CommandMethod(T_CONST_CREATE_CONSTCRS, Test.notPlot + Common.notInChainComand)]
        public void TEST_CONST_CREATE_CONSTCRS()
        {
            string[] header = { "Точка вставки", "Четверть", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTCRS);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Both the insertion point and the quadrant must be filled. If either is
                    // empty, the row is skipped with the insertion-point message, even when only
                    // the quadrant is missing.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Четверть"].Length != 0)
                    {
                        string cros = "";

                        Test.GetIds();
                        dataList.Clear();
                        string q = p.Value["Четверть"];
                        // The short code or full label of each quadrant maps to one of F, S, T or
                        // O. A value that matches no case adds no OPT pair, which leaves only "
                        // PT=... OPT=".
                        switch (q)
                        {
                            case "F-первая четверть":
                            case "F":
                                cros += " OPT=F";
                                break;
                            case "S-вторая четверть":
                            case "S":
                                cros += " OPT=S";
                                break;
                            case "T-третья четверть":
                            case "T":
                                cros += " OPT=T";
                                break;
                            case "O-четвёртая четверть":
                            case "O":
                                cros += " OPT=O";
                                break;
                        }

                        string pir = p.Value["Точка вставки"];
                        // The quadrant option goes before the point, so quadrant S with point
                        // 10,20 gives " OPT=S PT=10,20 OPT=".
                        cros += $" PT={pir}";

                        cros += " OPT=";

                        McContext.ShowNotification($"mcconstcrs {cros}");
                        McContext.TestExecuteCommand("mcconstcrs", cros);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        // Вспомогательная линия в направлении Z
        [CommandMethod(T_CONST_CREATE_CONSTZ, Test.notPlot + Common.notInChainComand)]
        public void TEST_CONST_CREATE_CONSTZ()
        {
            string[] header = { "Точка вставки", "Повернуть на 180", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTZ);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // As in the horizontal test, GetIds and the reset come before the check and
                    // also run for skipped rows.
                    Test.GetIds();
                    dataList.Clear();
                    if (p.Value["Точка вставки"].Length != 0)
                    {

                        string pirZ = "";
                        string rot = p.Value["Повернуть на 180"];
                        if (rot == "R" || rot == "R-повернуть луч на 180 градусов")
                        {
                            pirZ += " OPT=R";
                        }

                        string pir = p.Value["Точка вставки"];
                        pirZ += $" PT={pir}";

                        pirZ += " OPT=";

                        McContext.ShowNotification($"mcconstz {pirZ}");
                        // The string layout is the same as in the vertical test, sent to mcconstz.
                        // Rotation R with point 10,20 gives " OPT=R PT=10,20 OPT=".
                        McContext.TestExecuteCommand("mcconstz", pirZ);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        // Вспомогательная линия по двум точкам и углу
        [CommandMethod(T_CONST_CREATE_CONSTHB, Test.notPlot + Common.notInChainComand)]
        public void TEST_CONST_CREATE_CONSTHB()
        {
            string[] header = { "Точка вставки", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTHB);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Both the point and the angle must be filled. There is no else branch, so a
                    // row missing either one runs nothing and shows no message.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Угол"].Length != 0)
                    {
                        string hb = "";
                        Test.GetIds();
                        dataList.Clear();

                        string p11 = p.Value["Точка вставки"];
                        hb += $" PT={p11}";

                        string ang3 = p.Value["Угол"];
                        // An angle cell that starts with "0x" is converted by
                        // Test.getStringPositionFromPoint and sent as a second PT pair. Any other
                        // text is passed through unchanged as NUM. Point 10,20 with angle 45 gives
                        // " PT=10,20 NUM=45 OPT=".
                        if (ang3.StartsWith("0x"))
                        {
                            hb += $" PT={Test.getStringPositionFromPoint(ang3)}";
                        }
                        else
                        {
                            hb += $" NUM={ang3}";
                        }

                        hb += " OPT=";

                        McContext.ShowNotification($"mcconsthb {hb}");
                        McContext.TestExecuteCommand("mcconsthb", hb);
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        // Вспомогательная линия под углом к отрезку
        [CommandMethod(T_CONST_CREATE_CONSTHW, Test.notPlot + Common.notInChainComand)]
        public void TEST_CONST_CREATE_CONSTHW()
        {
            string[] header = { "Точка вставки", "Базовый угол", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTHW);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The row runs if any one of the three cells is filled. An empty cell still
                    // adds its key with no value: an empty base angle does not start with "0x", so
                    // it contributes " NUM=".
                    if (p.Value["Точка вставки"].Length != 0 || p.Value["Базовый угол"].Length != 0 || p.Value["Угол"].Length != 0)
                    {
                        string hw = "";
                        Test.GetIds();
                        dataList.Clear();

                        string p11 = p.Value["Точка вставки"];
                        hw += $" PT={p11}";

                        string ang2 = p.Value["Базовый угол"];
                        // Each angle cell follows the same 0x rule as the two-point test,
                        // independently of the other, so one string can mix PT and NUM pairs.
                        if (ang2.StartsWith("0x"))
                        {
                            hw += $" PT={Test.getStringPositionFromPoint(ang2)}";
                        }
                        else
                        {
                            hw += $" NUM={ang2}";
                        }

                        string ang3 = p.Value["Угол"];
                        if (ang3.StartsWith("0x"))
                        {
                            hw += $" PT={Test.getStringPositionFromPoint(ang3)}";
                        }
                        else
                        {
                            hw += $" NUM={ang3}";
                        }

                        // The string order is point, base angle, angle, then the closing OPT=.
                        // Point 10,20 with angles 0 and 30 gives " PT=10,20 NUM=0 NUM=30 OPT=".
                        hw += " OPT=";

                        McContext.ShowNotification($"mcconsthw {hw}");
                        McContext.TestExecuteCommand("mcconsthw", hw);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }



        [CommandMethod(T_CONST_CREATE_CONSTHOR_EX, Test.notPlot + Common.notInChainComand)]
        public void test_T_CONST_CREATE_CONSTHOR_EX()
        {
            string[] header = { "Точка вставки", "Повернуть на 180", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTHOR_EX);
            // In the _EX tests this list is the keystroke script. It is cleared for each row,
            // filled in the order the entries are typed, and passed as the third argument to
            // Test.ExecuteCommand.
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // GetIds and the reset run before the check, so a skipped row still empties
                    // the list.
                    Test.GetIds();
                    dataList.Clear();
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string rot = p.Value["Повернуть на 180"];
                        if (rot == "R" || rot == "R-повернуть луч на 180 градусов")
                        {
                            // Either form of the cell types the key R, as the vertical variant
                            // does.
                            dataList.Add($"{cStr}R{ENT}");
                        }

                        string pir = p.Value["Точка вставки"];
                        // The point entry follows the optional rotate entry. A rotated row with
                        // point 10,20 produces "c R{ENTER}", "c 10,20{ENTER}" and "c {ESC}", in
                        // that order.
                        dataList.Add($"{cStr}{pir}{ENT}");

                        // Every row that runs ends its script with this ESC entry, which is the
                        // same text as cStr followed by ESC.
                        dataList.Add("c {ESC}");

                        // The command starts with an empty second argument, so all its input comes
                        // from the list.
                        Test.ExecuteCommand("mcconsthor", "", dataList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod(T_CONST_CREATE_CONSTVER_EX, Test.notPlot + Common.notInChainComand)]
        public void test_T_CONST_CREATE_CONSTVER_EX()
        {
            string[] header = { "Точка вставки", "Повернуть на 180", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTVER_EX);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The check comes before GetIds and the reset, so a skipped row calls neither
                    // of them.
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        Test.GetIds();
                        dataList.Clear();
                        string rot = p.Value["Повернуть на 180"];
                        // The raw rotate cell is shown before the entries are built, whatever its
                        // value, including an empty one.
                        McContext.ShowNotification(rot);
                        if (rot == "R" || rot == "R-повернуть луч на 180 градусов")
                        {
                            // This literal is the same entry as cStr + "R" + ENT used in the
                            // horizontal variant.
                            dataList.Add("c R{ENTER}");
                        }

                        string pir = p.Value["Точка вставки"];
                        dataList.Add($"{cStr}{pir}{ENT}");

                        dataList.Add("c {ESC}");

                        Test.ExecuteCommand("mcconstver", "", dataList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod(T_CONST_CREATE_CONSTZ_EX, Test.notPlot + Common.notInChainComand)]
        public void test_T_CONST_CREATE_CONSTZ_EX()
        {
            string[] header = { "Точка вставки", "Повернуть на 180", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTZ_EX);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    Test.GetIds();
                    dataList.Clear();
                    if (p.Value["Точка вставки"].Length != 0)
                    {
                        string rot = p.Value["Повернуть на 180"];
                        if (rot == "R" || rot == "R-повернуть луч на 180 градусов")
                        {
                            dataList.Add($"{cStr}R{ENT}");
                        }

                        string pir = p.Value["Точка вставки"];
                        dataList.Add($"{cStr}{pir}{ENT}");

                        dataList.Add("c {ESC}");

                        // The script has the same shape as in the horizontal keystroke test; only
                        // the command, mcconstz, differs.
                        Test.ExecuteCommand("mcconstz", "", dataList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod(T_CONST_CREATE_CONSTCRS_EX, Test.notPlot + Common.notInChainComand)]
        public void test_T_CONST_CREATE_CONSTCRS_EX()
        {
            string[] header = { "Точка вставки", "Четверть", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTCRS_EX);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Both cells are required, and GetIds and the reset run only after this check
                    // passes.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Четверть"].Length != 0)
                    {
                        Test.GetIds();
                        dataList.Clear();
                        string q = p.Value["Четверть"];
                        // One quadrant entry is typed first. A value that matches no case adds
                        // none, so the script starts directly with the point.
                        switch (q)
                        {
                            case "F-первая четверть":
                            case "F":
                                dataList.Add("c F{ENTER}");
                                break;
                            case "S-вторая четверть":
                            case "S":
                                dataList.Add("c S{ENTER}");
                                break;
                            case "T-третья четверть":
                            case "T":
                                dataList.Add("c T{ENTER}");
                                break;
                            case "O-четвёртая четверть":
                            case "O":
                                dataList.Add("c O{ENTER}");
                                break;
                        }

                        string pir = p.Value["Точка вставки"];
                        // Quadrant F with point 10,20 yields "c F{ENTER}", "c 10,20{ENTER}" and "c
                        // {ESC}".
                        dataList.Add($"{cStr}{pir}{ENT}");

                        dataList.Add("c {ESC}");

                        Test.ExecuteCommand("mcconstcrs", "", dataList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod(T_CONST_CREATE_CONSTHB_EX, Test.notPlot + Common.notInChainComand)]
        public void test_T_CONST_CREATE_CONSTHB_EX()
        {
            string[] header = { "Точка вставки", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTHB_EX);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // There is no else branch, so a row missing either cell is skipped without a
                    // message.
                    if (p.Value["Точка вставки"].Length != 0 && p.Value["Угол"].Length != 0)
                    {
                        Test.GetIds();
                        dataList.Clear();

                        string pir = p.Value["Точка вставки"];
                        dataList.Add($"{cStr}{pir}{ENT}");

                        string angl = p.Value["Угол"];
                        // Both branches type the angle cell, but only a value containing a comma
                        // is followed by an ESC entry. Angle 10,20 gives three entries ending in
                        // "c {ESC}"; angle 45 gives just the point and angle entries.
                        if (angl.Contains(','))
                        {
                            dataList.Add($"{cStr}{angl}{ENT}");
                            dataList.Add("c {ESC}");
                        }
                        else
                        {
                            dataList.Add($"{cStr}{angl}{ENT}");
                        }

                        Test.ExecuteCommand("mcconsthb", "", dataList);
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }

        [CommandMethod(T_CONST_CREATE_CONSTHW_EX, Test.notPlot + Common.notInChainComand)]
        public void test_T_CONST_CREATE_CONSTHW_EX()
        {
            string[] header = { "Точка вставки", "Базовый угол", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", header, T_CONST_CREATE_CONSTHW_EX);
            var dataList = testSet.DataList;

            foreach (Param p in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The row runs if any cell is filled. Each of the three cells is typed even
                    // when empty, so an empty base angle becomes the entry "c {ENTER}".
                    if (p.Value["Точка вставки"].Length != 0 || p.Value["Базовый угол"].Length != 0 || p.Value["Угол"].Length != 0)
                    {
                        Test.GetIds();
                        dataList.Clear();

                        string pir = p.Value["Точка вставки"];
                        dataList.Add($"{cStr}{pir}{ENT}");

                        string ang2 = p.Value["Базовый угол"];
                        dataList.Add($"{cStr}{ang2}{ENT}");

                        string ang3 = p.Value["Угол"];
                        dataList.Add($"{cStr}{ang3}{ENT}");

                        // Each row gets four entries: point, base angle, angle, then ESC. The
                        // angles are typed as given, without the 0x conversion used in the
                        // option-string test.
                        dataList.Add("c {ESC}");

                        Test.ExecuteCommand("mcconsthw", "", dataList);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указана точка вставки");
                    }
                }
                catch (System.Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }

            testSet.testCheck();
        }
    }

}
