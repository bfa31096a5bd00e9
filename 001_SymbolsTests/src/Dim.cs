using System;
using System.Drawing;
using System.Collections.Generic;

using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using static TestTool.Test;
using TestTool;

namespace SymbolsTests
{
    /// <summary>
    /// Regression tests for dimension commands. Each public method is a command that loads its own
    /// data sheet through Common, runs the dimension command once per usable row and checks the
    /// created objects. Methods without the _EX suffix pass a parameter string to
    /// TestExecuteCommand; the _EX ones replay an input list through ExecuteCommand.
    /// </summary>
    class Dim
    {
        const string T_DIM_CREATE_LDIM = "T_DIM_CREATE_LDIM";
        /// <summary>
        /// Prefixes for entries in the replay lists; every entry handed to ExecuteCommand starts
        /// with one of these, including its trailing space.
        /// </summary>
        const string cStr = "c ";
        const string wStr = "w ";
        const string sStr = "s ";
        /// <summary>
        /// Key tokens in SendKeys-style brace notation, appended to the end of an entry.
        /// </summary>
        const string ENT = "{ENTER}";
        const string LEFT = "{Left}";
        const string ESC = "{ESC}";
        /// <summary>
        /// Each test overwrites this with its own Common at the start, so it only ever holds the
        /// state of the test currently running.
        /// </summary>
        Common testSet;

        const string T_DIM_CREATE = "T_DIM_CREATE";
        [CommandMethod(T_DIM_CREATE, CommandFlags.Modal | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void test000()
        {
            // Lists the numbered test commands with their labels as notifications. It only
            // displays them and runs none of them.
            McContext.ShowNotification($"001 {T_DIM_CREATE_DIM} - Размеры");
            McContext.ShowNotification($"002 {T_DIM_CREATE_DIM1} - Размер");
            McContext.ShowNotification($"003 {T_DIM_CREATE_DIMALIGNED} - Параллельный");
            McContext.ShowNotification($"004 {T_DIM_CREATE_DIMHORIZONTAL} - Горизонтальный");
            McContext.ShowNotification($"005 {T_DIM_CREATE_DIMVERTICAL} - Вертикальный");
            McContext.ShowNotification($"006 {T_DIM_CREATE_DIMANGULAR} - Угловой");
            McContext.ShowNotification($"007 {T_DIM_CREATE_DIMRADIUS} - Радиальный");
            McContext.ShowNotification($"008 {T_DIM_CREATE_DIMAORD} - Ординатный");
            McContext.ShowNotification($"009 {T_DIM_CREATE_DIMARC} - Дуговой");
            McContext.ShowNotification($"010 {T_DIM_CREATE_DIMDIAMETER} - Диаметральный");
            McContext.ShowNotification($"011 {T_DIM_CREATE_DIMGROUP} - Групповой");
            McContext.ShowNotification($"012 {T_DIM_CREATE_DIMHRAD} - Большой радиус");
            McContext.ShowNotification($"013 {T_DIM_CREATE_DIMJOGGED} - С изломом");
            McContext.ShowNotification($"014 {T_DIM_CREATE_DIMLINEAR} - Линейный");
            McContext.ShowNotification($"015 {T_DIM_CREATE_DIMOFFSET} - Размер-подобие");
            McContext.ShowNotification($"016 {T_DIM_CREATE_DIMORDINATE} - Ординатный");
            McContext.ShowNotification($"017 {T_DIM_CREATE_MDIM} - Нет");
            McContext.ShowNotification($"018 {T_DIM_CREATE_MDIMALI} - Нет");
            McContext.ShowNotification($"019 {T_DIM_CREATE_MDIMHOR} - Нет");
            McContext.ShowNotification($"020 {T_DIM_CREATE_MDIMVER} - Нет");
            McContext.ShowNotification($"021 {T_DIM_CREATE_MDIMANG} - Нет");
            McContext.ShowNotification($"022 {T_DIM_CREATE_MDIMDIA} - Нет");
            McContext.ShowNotification($"023 {T_DIM_CREATE_MDIMARC} - Нет");
            McContext.ShowNotification($"024 {T_DIM_CREATE_MDIMRAD} - Нет");

        }
        const string T_DIM_CREATE_DIM = "T_DIM_CREATE_DIM";
        [CommandMethod(T_DIM_CREATE_DIM, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIM()
        {
            // Lookups below use these header spellings exactly, including the mixed case of тЕкст.
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIM);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    // A row missing either column only shows a notice, and nothing is run or
                    // checked for it.
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        // Captured before the command runs, so it cannot contain anything this row
                        // creates.
                        List<McObjectId> Ids = GetIds();
                        // Drops whatever DataList already holds. This test sends parameters, not
                        // replayed input.
                        SendCash.Clear();
                        // Only the first ';'-separated Стек entry sets the zoom, and any further
                        // entries are ignored.
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        // Entries are ';'-separated, and each one is also used as the obj= name.
                        // For example, entry P1 at (10.5, 20, 0) adds "obj=P1,pt=10.5,20,0 ".
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            // double.ToString() follows the current culture, so under a
                            // comma-decimal culture 10.5 prints as "10,5". Turning each comma back
                            // into a dot keeps it from being read as a coordinate separator. The
                            // point (10.5, 20, 0) therefore becomes "10.5,20,0".
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + ssRegions[i] + ",pt=" + pointString + " ";
                        }
                        // Optional parts are appended only when their column is non-empty, always
                        // in the order text, mtext, angle, and always before the sign position.
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            paramString += "opt=T num=" + text + " ";
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            paramString += "opt=M num=" + Mtext + " ";
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            // The text angle goes as option N for dim and dim1. The aligned,
                            // horizontal and vertical tests send it as option A.
                            paramString += "opt=N num=" + angle + " ";
                        }
                        // The sign position is always the last part of the string.
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString;
                        McContext.TestExecuteCommand("dim", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            // Runs once after all rows, including rows that failed or were skipped.
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIM1 = "T_DIM_CREATE_DIM1";
        [CommandMethod(T_DIM_CREATE_DIM1, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIM1()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец"};
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIM1);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + ssRegions[i] + ",pt=" + pointString + " ";
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            paramString += "opt=T num=" + text + " ";
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            paramString += "opt=M num=" + Mtext + " ";
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            paramString += "opt=N num=" + angle + " ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString;
                        // Only the command name differs from the dim test.
                        McContext.TestExecuteCommand("dim1", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMALIGNED = "T_DIM_CREATE_DIMALIGNED";
        [CommandMethod(T_DIM_CREATE_DIMALIGNED, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMALIGNED()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMALIGNED);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            // Unlike dim and dim1, no obj= name precedes the measured points here.
                            paramString += "pt=" + pointString + " ";
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            paramString += "opt=T num=" + text + " ";
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            paramString += "opt=M num=" + Mtext + " ";
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            paramString += "opt=A num=" + angle + " ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString;
                        McContext.TestExecuteCommand("dimaligned", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMANGULAR = "T_DIM_CREATE_DIMANGULAR";
        [CommandMethod(T_DIM_CREATE_DIMANGULAR, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMANGULAR()
        {
            var Headers = new string[] { "Тип", "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMANGULAR);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        // Type "3" starts with an empty option and then sends bare points. Every
                        // other type sends object-and-point pairs.
                        if (p.Value["Тип"] == "3")
                        {
                            paramString = "opt= ";
                        }
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            if (p.Value["Тип"] == "3")
                            {
                                var pointFromattr = getPositionFromPoint(ssRegions[i]);
                                var pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                                paramString += "pt=" + pointString + " ";
                            }
                            else
                            {
                                // Outside type "3" each entry must be "objectId,point". An entry
                                // with no comma makes objectAndPoint[1] throw, and the catch below records
                                // that row as failed before the loop moves on.
                                var objectAndPoint = ssRegions[i].Split(',');
                                var objId = objectAndPoint[0];
                                var pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                                var pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                                paramString += "obj=" + objId + ",pt=" + pointString + " ";
                            }
                        }
                        Point3d pointFromattr1;
                        pointFromattr1 = getPositionFromPoint(p.Value["Положение знака"]);
                        string pointString1 = pointFromattr1.X.ToString().Replace(',', '.') + "," + pointFromattr1.Y.ToString().Replace(',', '.') + "," + pointFromattr1.Z.ToString().Replace(',', '.');
                        // Only type "3" names the sign position as an object as well. Other types
                        // send its coordinates alone.
                        if (p.Value["Тип"] == "3")
                        {
                            paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString1 + " ";
                        }
                        else
                        {
                            paramString += "pt=" + pointString1 + " ";
                        }
                        // Shows the finished string before running, so a failing row's parameters
                        // stay visible on screen.
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimangular", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }

            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMAORD = "T_DIM_CREATE_DIMAORD";
        [CommandMethod(T_DIM_CREATE_DIMAORD, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMAORD()
        {
            var Headers = new string[] { "Тип", "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMAORD);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            // Type "0" sends bare points. Any other value expects each entry as
                            // "objectId,point".
                            if (p.Value["Тип"] == "0")
                            {
                                var pointFromattr = getPositionFromPoint(ssRegions[i]);
                                var pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                                paramString += "pt=" + pointString + " ";
                            }
                            else
                            {
                                var objectAndPoint = ssRegions[i].Split(',');
                                var objId = objectAndPoint[0];
                                var pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                                var pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                                paramString += "obj=" + objId + ",pt=" + pointString + " ";
                            }
                        }
                        Point3d pointFromattr1;
                        pointFromattr1 = getPositionFromPoint(p.Value["Положение знака"]);
                        string pointString1 = pointFromattr1.X.ToString().Replace(',', '.') + "," + pointFromattr1.Y.ToString().Replace(',', '.') + "," + pointFromattr1.Z.ToString().Replace(',', '.');
                        // The sign position always goes last, as a bare point.
                        paramString += "pt=" + pointString1 + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimaord", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMARC = "T_DIM_CREATE_DIMARC";
        [CommandMethod(T_DIM_CREATE_DIMARC, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMARC()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Частичный", "Выноска", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMARC);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            {
                                var objectAndPoint = ssRegions[i].Split(',');
                                var objId = objectAndPoint[0];
                                var pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                                var pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                                paramString += "obj=" + objId + ",pt=" + pointString + " ";
                            }
                        }
                        Point3d pointFromattr1;
                        pointFromattr1 = getPositionFromPoint(p.Value["Положение знака"]);
                        string pointString1 = pointFromattr1.X.ToString().Replace(',', '.') + "," + pointFromattr1.Y.ToString().Replace(',', '.') + "," + pointFromattr1.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString1 + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimarc", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMDIAMETER = "T_DIM_CREATE_DIMDIAMETER";
        [CommandMethod(T_DIM_CREATE_DIMDIAMETER, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMDIAMETER()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMDIAMETER);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        Point3d pointFromattr;
                        string pointString = "";
                        // Anything after the second comma-separated field is ignored.
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        var objId = objectAndPoint[0];
                        pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + objId + ",pt=" + pointString + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimdiameter", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMGROUP = "T_DIM_CREATE_DIMGROUP";
        [CommandMethod(T_DIM_CREATE_DIMGROUP, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMGROUP()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMGROUP);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        // The ids are appended directly after "objset=", separated by commas and
                        // with no spaces.
                        string paramString = "objset=";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            var objectAndPoint = ssRegions[i].Split(',');
                            var objId = objectAndPoint[0];
                            pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            // Only the id half of each entry goes into the objset list.
                            paramString += objId + ",";

                        }
                        // Every entry appended "id,", so the string always ends in a comma here,
                        // and dropping the last one turns "objset=a,b," into "objset=a,b". The
                        // non-empty check on Объекты размера guarantees at least one entry, so
                        // LastIndexOf never returns -1 here.
                        paramString = paramString.Remove(paramString.LastIndexOf(','), 1);
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        // The leading space separates the sign position from the objset list.
                        paramString += " pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimgroup", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMHORIZONTAL = "T_DIM_CREATE_DIMHORIZONTAL";
        [CommandMethod(T_DIM_CREATE_DIMHORIZONTAL, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMHORIZONTAL()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMHORIZONTAL);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    // Here an empty Стек also skips the row, unlike the dim and dim1 tests.
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + ssRegions[i] + ",pt=" + pointString + " ";
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            paramString += "opt=T num=" + text + " ";
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            paramString += "opt=M num=" + Mtext + " ";
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            paramString += "opt=A num=" + angle + " ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString;
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimhorizontal", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();

        }
        const string T_DIM_CREATE_DIMHRAD = "T_DIM_CREATE_DIMHRAD";
        [CommandMethod(T_DIM_CREATE_DIMHRAD, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMHRAD()
        {
            var Headers = new string[] { "Объекты размера", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMHRAD);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение линии"].Length != 0 && p.Value["Положение излома"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        Point3d pointFromattr;
                        string pointString = "";
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        var objId = objectAndPoint[0];
                        pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + objId + ",pt=" + pointString + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение линии"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение излома"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimhrad", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMJOGGED = "T_DIM_CREATE_DIMJOGGED";
        [CommandMethod(T_DIM_CREATE_DIMJOGGED, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMJOGGED()
        {
            var Headers = new string[] { "Объекты размера", "Положение центра", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMJOGGED);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение центра"].Length != 0 && p.Value["Положение линии"].Length != 0 && p.Value["Положение излома"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        Point3d pointFromattr;
                        string pointString = "";
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        var objId = objectAndPoint[0];
                        pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                        // The object goes by id alone, with no pt= after it.
                        paramString += "obj=" + objId + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение центра"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение линии"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение излома"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimjogged", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();

        }
        const string T_DIM_CREATE_DIMLINEAR = "T_DIM_CREATE_DIMLINEAR";
        [CommandMethod(T_DIM_CREATE_DIMLINEAR, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMLINEAR()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Горизонтальный", "Вертикальный", "Повернутый", "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMLINEAR);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        // The sign position is sent both before the object entries and again after
                        // the options.
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString + " ";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + ssRegions[i] + ",pt=" + pointString + " ";
                            // With exactly one object entry, an empty option follows it at once.
                            // With two or more entries nothing extra is sent between them.
                            if (ssRegions.Length == 1)
                            {
                                paramString += "opt= ";
                            }
                        }
                        // Горизонтальный and Вертикальный act only on the exact value "1".
                        // Повернутый is sent as the rotation value whenever it is non-empty.
                        if (p.Value["Горизонтальный"] == "1")
                        {
                            paramString += "opt=H ";
                        }
                        if (p.Value["Вертикальный"] == "1")
                        {
                            paramString += "opt=V ";
                        }
                        if (p.Value["Повернутый"].Length != 0)
                        {
                            paramString += "opt=R num=" + p.Value["Повернутый"] + " ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimlinear", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMOFFSET = "T_DIM_CREATE_DIMOFFSET";
        [CommandMethod(T_DIM_CREATE_DIMOFFSET, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMOFFSET()
        {
            var Headers = new string[] { "Стек", "Тип", "Объекты размера", "Начальная точка", "Конечная точка", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMOFFSET);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            // Objects are sent by name only, without coordinates.
                            paramString += "obj=" + ssRegions[i] + " ";
                        }
                        if (p.Value["Начальная точка"].Length != 0)
                        {
                            pointFromattr = getPositionFromPoint(p.Value["Начальная точка"]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + p.Value["Начальная точка"] + ",pt=" + pointString + " ";
                        }
                        else
                        {
                            // With no start point, an empty option takes its place, so the end
                            // point and sign position keep their positions in the sequence.
                            paramString += "opt= ";
                        }
                        // A missing end point is simply left out, with no placeholder.
                        if (p.Value["Конечная точка"].Length != 0)
                        {
                            pointFromattr = getPositionFromPoint(p.Value["Конечная точка"]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + p.Value["Конечная точка"] + ",pt=" + pointString + " ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimoffset", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMORDINATE = "T_DIM_CREATE_DIMORDINATE";
        [CommandMethod(T_DIM_CREATE_DIMORDINATE, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMORDINATE()
        {
            var Headers = new string[] { "Стек", "Точка вставки", "Положение полки", "X/Y значение", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMORDINATE);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Точка вставки"].Length != 0 && p.Value["Положение полки"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        Point3d pointFromattr;
                        string pointString = "";
                        pointFromattr = getPositionFromPoint(p.Value["Точка вставки"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Точка вставки"] + ",pt=" + pointString + " ";
                        // X/Y значение forces an axis only when it is exactly "X" or "Y". Any
                        // other value sends no axis option.
                        if (p.Value["X/Y значение"] == "X")
                        {
                            paramString += "opt=X ";
                        }
                        if (p.Value["X/Y значение"] == "Y")
                        {
                            paramString += "opt=Y ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение полки"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение полки"] + ",pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimordinate", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMRADIUS = "T_DIM_CREATE_DIMRADIUS";
        [CommandMethod(T_DIM_CREATE_DIMRADIUS, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMRADIUS()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMRADIUS);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        string paramString = "";
                        Point3d pointFromattr;
                        string pointString = "";
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        var objId = objectAndPoint[0];
                        pointFromattr = getPositionFromPoint(objectAndPoint[1]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + objId + ",pt=" + pointString + " ";
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "pt=" + pointString + " ";
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimradius", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMVERTICAL = "T_DIM_CREATE_DIMVERTICAL";
        [CommandMethod(T_DIM_CREATE_DIMVERTICAL, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void test_T_DIM_CREATE_DIMVERTICAL()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMVERTICAL);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        string paramString = "";
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        string pointString = "";
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                            paramString += "obj=" + ssRegions[i] + ",pt=" + pointString + " ";
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            paramString += "opt=T num=" + text + " ";
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            paramString += "opt=M num=" + Mtext + " ";
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            paramString += "opt=A num=" + angle + " ";
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        pointString = pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.');
                        paramString += "obj=" + p.Value["Положение знака"] + ",pt=" + pointString;
                        McContext.ShowNotification(paramString);
                        McContext.TestExecuteCommand("dimvertical", paramString);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIM = "T_DIM_CREATE_MDIM";
        [CommandMethod(T_DIM_CREATE_MDIM, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIM()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIM);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            // Each dialog field takes its own round of three entries: the option
                            // keyword with ENT, the field value, then OK. A row with both Текст
                            // and Префикс set therefore queues six entries before the first point.
                            SendCash.Add(cStr + "С" + ENT);
                            // Each column goes to a fixed RichEdit20W index: Текст to 1, Посфикс
                            // to 5, Префикс to 0 and Подразмерный текст to 3.
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        // Рамка is acted on only for the exact value "1". Any other value leaves
                        // the toolbar control untouched.
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        // Here the whole entry is passed to getWorldPositionFromPoint, not a
                        // "objectId,point" pair.
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            // Each clicked point goes into the list twice, and the second copy
                            // ends with LEFT. Every replay test in this class keeps that pair
                            // together and in this order.
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        // The sequence ends with a bare space entry, while the other mdim variants
                        // end with ESC.
                        SendCash.Add(cStr + " ");
                        // Shows the queued entries before the replay starts.
                        testSet.showDatalist(SendCash);
                        ExecuteCommand("mdim", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                        // The loop stops after the first row that has data, so later rows of this
                        // sheet are never run. testCheck below still runs once.
                        break;
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMALI = "T_DIM_CREATE_MDIMALI";
        [CommandMethod(T_DIM_CREATE_MDIMALI, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMALI()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMALI);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        // The aligned, horizontal and vertical variants type ЛИ before the points.
                        // The angular, arc, diameter and radius variants go straight to the
                        // points.
                        SendCash.Add(cStr + "ЛИ" + ENT);
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        // ESC is the last entry, after the sign position has been clicked.
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimali", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMHOR = "T_DIM_CREATE_MDIMHOR";
        [CommandMethod(T_DIM_CREATE_MDIMHOR, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMHOR()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMHOR);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        SendCash.Add(cStr + "ЛИ" + ENT);
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimhor", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMVER = "T_DIM_CREATE_MDIMVER";
        [CommandMethod(T_DIM_CREATE_MDIMVER, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMVER()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMVER);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        SendCash.Add(cStr + "ЛИ" + ENT);
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimver", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMANG = "T_DIM_CREATE_MDIMANG";
        [CommandMethod(T_DIM_CREATE_MDIMANG, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMANG()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMANG);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        testSet.showDatalist(SendCash);
                        ExecuteCommand("mdimang", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMARC = "T_DIM_CREATE_MDIMARC";
        [CommandMethod(T_DIM_CREATE_MDIMARC, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMARC()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMARC);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimarc", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMDIA = "T_DIM_CREATE_MDIMDIA";
        [CommandMethod(T_DIM_CREATE_MDIMDIA, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMDIA()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMDIA);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimdia", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);

                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMRAD = "T_DIM_CREATE_MDIMRAD";
        [CommandMethod(T_DIM_CREATE_MDIMRAD, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMRAD()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMRAD);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimrad", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIM_EX = "T_DIM_CREATE_DIM_EX";
        [CommandMethod(T_DIM_CREATE_DIM_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIM_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIM_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            // Uses the same dot-decimal "x,y,z" text as the parameter tests, typed
                            // and ended with ENT rather than passed as pt=.
                            SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            // Each option is two entries, the keyword and then its value, each
                            // ended with ENT.
                            SendCash.Add(cStr + "E" + ENT);
                            SendCash.Add(cStr + text + ENT);
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            SendCash.Add(cStr + "Мтекст" + ENT);
                            SendCash.Add(cStr + Mtext + ENT);
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            SendCash.Add(cStr + "Г" + ENT);
                            SendCash.Add(cStr + angle + ENT);
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        SendCash.Add(cStr + ESC);

                        ExecuteCommand("dim", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);

                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIM1_EX = "T_DIM_CREATE_DIM1_EX";
        [CommandMethod(T_DIM_CREATE_DIM1_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIM1_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIM1_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            SendCash.Add(cStr + "E" + ENT);
                            SendCash.Add(cStr + text + ENT);
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            SendCash.Add(cStr + "Мтекст" + ENT);
                            SendCash.Add(cStr + Mtext + ENT);

                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            SendCash.Add(cStr + "Г" + ENT);
                            SendCash.Add(cStr + angle + ENT);
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        ExecuteCommand("dim1", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMALIGNED_EX = "T_DIM_CREATE_DIMALIGNED_EX";
        [CommandMethod(T_DIM_CREATE_DIMALIGNED_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMALIGNED_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMALIGNED_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            SendCash.Add(cStr + "Тeкст" + ENT);
                            SendCash.Add(cStr + text + ENT);
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            // The keyword is typed including its quote marks.
                            SendCash.Add(cStr + "\"Угол\"" + ENT);
                            SendCash.Add(cStr + angle + ENT);
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        ExecuteCommand("dimaligned", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMANGULAR_EX = "T_DIM_CREATE_DIMANGULAR_EX";
        [CommandMethod(T_DIM_CREATE_DIMANGULAR_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMANGULAR_EX()
        {
            var Headers = new string[] { "Тип", "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMANGULAR_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        if (p.Value["Тип"] == "3")
                        {
                            // Plays the same role as the empty option in the scripted angular
                            // test.
                            SendCash.Add(cStr + "" + ENT);
                        }
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            if (p.Value["Тип"] == "3")
                            {
                                pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                            }
                            else
                            {
                                var objectAndPoint = ssRegions[i].Split(',');
                                // Only the point half of each "objectId,point" entry is clicked,
                                // and the id is not used in the replay.
                                pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                            }
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("dimangular", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMAORD_EX = "T_DIM_CREATE_DIMAORD_EX";
        [CommandMethod(T_DIM_CREATE_DIMAORD_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMAORD_EX()
        {
            var Headers = new string[] { "Тип", "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMAORD_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            if (p.Value["Тип"] == "0")
                            {
                                pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                            }
                            else
                            {
                                var objectAndPoint = ssRegions[i].Split(',');
                                pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                                SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                            }
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ENT);
                        ExecuteCommand("dimaord", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMARC_EX = "T_DIM_CREATE_DIMARC_EX";
        [CommandMethod(T_DIM_CREATE_DIMARC_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMARC_EX()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Частичный", "Выноска", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMARC_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            var objectAndPoint = ssRegions[i].Split(',');
                            pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("dimarc", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMDIAMETER_EX = "T_DIM_CREATE_DIMDIAMETER_EX";
        [CommandMethod(T_DIM_CREATE_DIMDIAMETER_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMDIAMETER_EX()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Квадрант", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMDIAMETER_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        System.Drawing.Point pointFromattr;
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("dimdiameter", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMGROUP_EX = "T_DIM_CREATE_DIMGROUP_EX";
        [CommandMethod(T_DIM_CREATE_DIMGROUP_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMGROUP_EX()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMGROUP_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            var objectAndPoint = ssRegions[i].Split(',');
                            pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        // ENT ends the object selection before the sign position is clicked.
                        SendCash.Add(cStr + ENT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        ExecuteCommand("dimgroup", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMHORIZONTAL_EX = "T_DIM_CREATE_DIMHORIZONTAL_EX";
        [CommandMethod(T_DIM_CREATE_DIMHORIZONTAL_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMHORIZONTAL_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMHORIZONTAL_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            SendCash.Add(cStr + "тEкст" + ENT);
                            SendCash.Add(cStr + text + ENT);
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            SendCash.Add(cStr + "Мтекст" + ENT);
                            SendCash.Add(cStr + Mtext + ENT);
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            SendCash.Add(cStr + "Угол текста" + ENT);
                            SendCash.Add(cStr + angle + ENT);

                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("dimhorizontal", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();

        }
        const string T_DIM_CREATE_DIMHRAD_EX = "T_DIM_CREATE_DIMHRAD_EX";
        [CommandMethod(T_DIM_CREATE_DIMHRAD_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMHRAD_EX()
        {
            var Headers = new string[] { "Объекты размера", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Количество объектов", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMHRAD_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение линии"].Length != 0 && p.Value["Положение излома"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        System.Drawing.Point pointFromattr;
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение линии"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение излома"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("dimhrad", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMJOGGED_EX = "T_DIM_CREATE_DIMJOGGED_EX";
        [CommandMethod(T_DIM_CREATE_DIMJOGGED_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMJOGGED_EX()
        {
            var Headers = new string[] { "Объекты размера", "Положение центра", "Положение линии", "Положение излома", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMJOGGED_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение центра"].Length != 0 && p.Value["Положение линии"].Length != 0 && p.Value["Положение излома"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        System.Drawing.Point pointFromattr;
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение центра"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение линии"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение излома"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        ExecuteCommand("dimjogged", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMLINEAR_EX = "T_DIM_CREATE_DIMLINEAR_EX";
        [CommandMethod(T_DIM_CREATE_DIMLINEAR_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMLINEAR_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Горизонтальный", "Вертикальный", "Повернутый", "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMLINEAR_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                            // Mirrors the scripted dimlinear test: a single object entry is
                            // followed by a bare ENT, and two or more are not.
                            if (ssRegions.Length == 1)
                            {
                                SendCash.Add(cStr + ENT);
                            }
                        }
                        if (p.Value["Горизонтальный"] == "1")
                        {
                            SendCash.Add(cStr + "H" + ENT);
                        }
                        if (p.Value["Вертикальный"] == "1")
                        {
                            SendCash.Add(cStr + "V" + ENT);
                        }
                        if (p.Value["Повернутый"].Length != 0)
                        {
                            // R is followed by the rotation value as its own entry.
                            SendCash.Add(cStr + "R" + ENT);
                            SendCash.Add(cStr + p.Value["Повернутый"] + ENT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        ExecuteCommand("dimlinear", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMOFFSET_EX = "T_DIM_CREATE_DIMOFFSET_EX";
        [CommandMethod(T_DIM_CREATE_DIMOFFSET_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMOFFSET_EX()
        {
            var Headers = new string[] { "Стек", "Тип", "Объекты размера", "Начальная точка", "Конечная точка", "Положение знака", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMOFFSET_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        if (p.Value["Начальная точка"].Length != 0)
                        {
                            pointFromattr = getWorldPositionFromPoint(p.Value["Начальная точка"]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        else
                        {
                            // Stands in for the start point so that the following clicks stay in
                            // sequence.
                            SendCash.Add(cStr + ENT);
                        }

                        if (p.Value["Конечная точка"].Length != 0)
                        {
                            pointFromattr = getWorldPositionFromPoint(p.Value["Конечная точка"]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);

                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ENT);
                        ExecuteCommand("dimoffset", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMORDINATE_EX = "T_DIM_CREATE_DIMORDINATE_EX";
        [CommandMethod(T_DIM_CREATE_DIMORDINATE_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMORDINATE_EX()
        {
            var Headers = new string[] { "Стек", "Точка вставки", "Положение полки", "X/Y значение", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMORDINATE_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Точка вставки"].Length != 0 && p.Value["Положение полки"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        Point3d pointFromattr;
                        pointFromattr = getPositionFromPoint(p.Value["Точка вставки"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        if (p.Value["X/Y значение"] == "X")
                        {
                            SendCash.Add(cStr + "X" + ENT);
                        }
                        if (p.Value["X/Y значение"] == "Y")
                        {
                            SendCash.Add(cStr + "Y" + ENT);
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение полки"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        testSet.showDatalist(SendCash);
                        ExecuteCommand("dimordinate", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMRADIUS_EX = "T_DIM_CREATE_DIMRADIUS_EX";
        [CommandMethod(T_DIM_CREATE_DIMRADIUS_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMRADIUS_EX()
        {
            var Headers = new string[] { "Объекты размера", "Положение знака", "Мтекст", "Текст", "Угол", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMRADIUS_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        System.Drawing.Point pointFromattr;
                        var objectAndPoint = p.Value["Объекты размера"].Split(',');
                        pointFromattr = getWorldPositionFromPoint(objectAndPoint[1]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        ExecuteCommand("dimradius", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_DIMVERTICAL_EX = "T_DIM_CREATE_DIMVERTICAL_EX";
        [CommandMethod(T_DIM_CREATE_DIMVERTICAL_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_DIMVERTICAL_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Мтекст", "тЕкст", "Угол текста", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_DIMVERTICAL_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    List<string> SendCash = testSet.DataList;
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        Point3d pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getPositionFromPoint(ssRegions[i]);
                            SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        }
                        var text = p.Value["тЕкст"];
                        if (text != "")
                        {
                            SendCash.Add(cStr + "тEкст" + ENT);
                            SendCash.Add(cStr + text + ENT);
                        }
                        var Mtext = p.Value["Мтекст"];
                        if (Mtext != "")
                        {
                            SendCash.Add(cStr + "Мтекст" + ENT);
                            SendCash.Add(cStr + Mtext + ENT);
                        }
                        var angle = p.Value["Угол текста"];
                        if (angle != "")
                        {
                            SendCash.Add(cStr + "A" + ENT);
                            SendCash.Add(cStr + angle + ENT);
                        }
                        pointFromattr = getPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(cStr + pointFromattr.X.ToString().Replace(',', '.') + "," + pointFromattr.Y.ToString().Replace(',', '.') + "," + pointFromattr.Z.ToString().Replace(',', '.') + ENT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("dimvertical", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны точки");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIM_EX = "T_DIM_CREATE_MDIM_EX";
        [CommandMethod(T_DIM_CREATE_MDIM_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIM_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIM_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "С" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + " ");
                        testSet.showDatalist(SendCash);
                        ExecuteCommand("mdim", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                        // As in the scripted mdim test, only the first row with data is replayed
                        // before the loop stops.
                        break;
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMALI_EX = "T_DIM_CREATE_MDIMALI_EX";
        [CommandMethod(T_DIM_CREATE_MDIMALI_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMALI_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMALI_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        SendCash.Add(cStr + "ЛИ" + ENT);
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimali", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMHOR_EX = "T_DIM_CREATE_MDIMHOR_EX";
        [CommandMethod(T_DIM_CREATE_MDIMHOR_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMHOR_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMHOR_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        SendCash.Add(cStr + "ЛИ" + ENT);
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimhor", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMVER_EX = "T_DIM_CREATE_MDIMVER_EX";
        [CommandMethod(T_DIM_CREATE_MDIMVER_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMVER_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMVER_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        SendCash.Add(cStr + "ЛИ" + ENT);
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimver", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMANG_EX = "T_DIM_CREATE_MDIMANG_EX";
        [CommandMethod(T_DIM_CREATE_MDIMANG_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMANG_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMANG_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        testSet.showDatalist(SendCash);
                        ExecuteCommand("mdimang", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMARC_EX = "T_DIM_CREATE_MDIMARC_EX";
        [CommandMethod(T_DIM_CREATE_MDIMARC_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMARC_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMARC_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimarc", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMDIA_EX = "T_DIM_CREATE_MDIMDIA_EX";
        [CommandMethod(T_DIM_CREATE_MDIMDIA_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMDIA_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка1", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMDIA_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimdia", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }
        const string T_DIM_CREATE_MDIMRAD_EX = "T_DIM_CREATE_MDIMRAD_EX";
        [CommandMethod(T_DIM_CREATE_MDIMRAD_EX, CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.Undoable | CommandFlags.Transparent)]
        public void TEST_DIM_CREATE_MDIMRAD_EX()
        {
            var Headers = new string[] { "Стек", "Объекты размера", "Положение знака", "Префикс", "Символ", "Текст", "Посфикс", "Подразмерный текст", "Стрелка2", "Полка", "Рамка", "Объекты", "Образец" };
            testSet = new Common("Объекты", Headers, T_DIM_CREATE_MDIMRAD_EX);
            foreach (var p in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (p.Value["Стек"].Length != 0 && p.Value["Объекты размера"].Length != 0 && p.Value["Положение знака"].Length != 0)
                    {
                        List<string> SendCash = testSet.DataList;
                        List<McObjectId> Ids = GetIds();
                        SendCash.Clear();
                        zoom(p.Value["Стек"].Split(';')[0]);
                        var text = p.Value["Текст"];
                        if (text.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/1/st" + text);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var suffix = p.Value["Посфикс"];
                        if (suffix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/5/st" + suffix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var prefix = p.Value["Префикс"];
                        if (prefix.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/0/st" + prefix);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var underText = p.Value["Подразмерный текст"];
                        if (underText.Length != 0)
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/RichEdit20W/3/st" + underText);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        if (p.Value["Рамка"] == "1")
                        {
                            SendCash.Add(cStr + "P" + ENT);
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>/ToolbarWindow32/2/tc1");
                            SendCash.Add(wStr + "Редактировать размер/#32770/0/go>ОК/Button/0/bc0");
                        }
                        var ssRegions = p.Value["Объекты размера"].Split(';');
                        System.Drawing.Point pointFromattr;
                        for (int i = 0; i < ssRegions.Length; i++)
                        {
                            pointFromattr = getWorldPositionFromPoint(ssRegions[i]);
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                            SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        }
                        pointFromattr = getWorldPositionFromPoint(p.Value["Положение знака"]);
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString());
                        SendCash.Add(sStr + pointFromattr.X.ToString() + "," + pointFromattr.Y.ToString() + LEFT);
                        SendCash.Add(cStr + ESC);
                        ExecuteCommand("mdimrad", "", SendCash);
                        testSet.handleCheckFull("Объекты", p, Ids);
                    }
                    else
                    {
                        McContext.ShowNotification($"Не указаны данные");
                    }
                }
                catch (System.Exception notOnTest)
                {
                    testSet.falseTestRun(notOnTest);
                }
            }
            testSet.testCheck();
        }

    }
}
