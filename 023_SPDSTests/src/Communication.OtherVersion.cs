/*
 * Registers the communication test commands. T_COMM prints the list of tests, and each of the
 * other three drives one drawing command, SPEQUIPMENT, spport or sptrace, once per table row. Each
 * test builds a Common over its column names. For each row with enough input, it captures the
 * current ids, turns the row's cells into a command string of obj= and pt= tokens, and runs the
 * command with McContext.TestExecuteCommand. It then hands the captured ids to handleCheckFull,
 * which records new handles in the Объекты (objects) column. A row's exception is recorded through
 * falseTestRun and the loop goes on; testCheck reports once all rows are done.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using Pelvira.Symbols;
using Pelvira.Symbols.Tables;
using Pelvira.Model;
using System;
using System.Collections.Generic;
using Pelvira.AinReplace.Ain;
using TestTool;

namespace SPDSTests
{
    class Communication
    {
        private const string T_COMM = "T_COMM";
        private const string T_COMM_EQUIPMENT = "T_COMM_EQUIPMENT";
        private const string T_COMM_PORT = "T_COMM_PORT";
        private const string T_COMM_TRACE = "T_COMM_TRACE";
        /// <summary>
        /// Replaced at the start of each test command, so it holds only the latest run's state.
        /// </summary>
        private Common testSet;
        [CommandMethodAttribute(T_COMM, (CommandFlags)34603012)]
        public void test()
        {
            // 001
            McContext.ShowNotification("001 " + T_COMM_EQUIPMENT + " - Вставка оборудования");

            // 002
            McContext.ShowNotification("002 " + T_COMM_PORT + " - Вставка коннектора");

            // 003
            McContext.ShowNotification("003 " + T_COMM_TRACE + " - Вставка трассы");
        }
        [CommandMethodAttribute(T_COMM_EQUIPMENT, (CommandFlags)34603012)]
        public void test_T_COMM_EQUIPMENT()
        {
            // Column names read for every row. "Объекты" is also the result column that the
            // constructor blanks and handleCheckFull fills.
            string[] parameters = { "Стек", "Объект привязки", "Точка вставки", "Направление", "Объекты", "Образец" };
            testSet = new Common("Объекты", parameters, T_COMM_EQUIPMENT);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // A row runs when it has a binding object, or both an insertion point and a
                    // direction. Otherwise it only shows a notice and does not fail the run.
                    if (param.Value["Объект привязки"].Length > 0 || (param.Value["Точка вставки"].Length > 0 && param.Value["Направление"].Length > 0))
                    {
                        // Baseline ids, taken before the command runs and passed to
                        // handleCheckFull afterwards.
                        List<McObjectId> idsBefore = Test.GetIds();

                        string command = "";

                        Point3d pt = new Point3d();

                        string oBind = param.Value["Объект привязки"];
                        string ptInsert = param.Value["Точка вставки"];
                        string ptDir = param.Value["Направление"];
                        // A binding value starting with 0x makes the command just "obj=" plus that
                        // value. A one-character value, or a longer one without the prefix, leaves
                        // the command empty. Only an empty binding cell builds the two pt= tokens.
                        if (oBind.Length > 1)
                        {
                            if (oBind[0] == '0' && oBind[1] == 'x')
                            {
                                pt = Test.getPositionFromPoint(ptInsert);
                                string str1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                command += "obj=" + oBind;
                            }
                        }
                        else if (oBind.Length == 0)
                        {
                            pt = Test.getPositionFromPoint(ptInsert);
                            // Coordinates print in the current culture, and any decimal comma
                            // becomes a dot because commas separate X, Y and Z. A point 1,5 / 2 /
                            // 0 gives "pt=1.5,2,0".
                            string str1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            command = command + " " + str1;

                            pt = Test.getPositionFromPoint(ptDir);
                            str1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            command = command + " " + str1;
                        }

                        McContext.ShowNotification(command);
                        // The command runs even when the built string is empty.
                        McContext.TestExecuteCommand("SPEQUIPMENT", command);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }
                }
                catch (Exception e)
                {
                    // Records the failure and lets the loop continue with the next row.
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }
        [CommandMethodAttribute(T_COMM_PORT, (CommandFlags)34603012)]
        public void test_T_COMM_PORT()
        {
            string[] parameters = { "Стек", "Точка вставки", "Направление", "Объекты", "Образец" };
            testSet = new Common("Объекты", parameters, T_COMM_PORT);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both cells must be non-empty for the row to run.
                    if (param.Value["Точка вставки"].Length > 0 && param.Value["Направление"].Length > 0)
                    {
                        List<McObjectId> idsBefore = Test.GetIds();

                        string command = "";

                        Point3d pt = new Point3d();

                        string ptInsert = param.Value["Точка вставки"];
                        string ptDir = param.Value["Направление"];
                        if (ptInsert.Length > 1 && ptDir.Length > 1)
                        {
                            // Both values must start with 0x for the two pt= tokens to be added;
                            // otherwise spport runs with an empty string.
                            if (ptInsert[0] == '0' && ptInsert[1] == 'x' && ptDir[0] == '0' && ptDir[1] == 'x')
                            {
                                pt = Test.getPositionFromPoint(ptInsert);
                                string str1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                command = command + " " + str1;

                                pt = Test.getPositionFromPoint(ptDir);
                                str1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                command = command + " " + str1;
                            }
                        }

                        McContext.ShowNotification(command);
                        McContext.TestExecuteCommand("spport", command);
                        testSet.handleCheckFull("Объекты", param, idsBefore);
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


        [CommandMethodAttribute(T_COMM_TRACE, (CommandFlags)34603012)]
        public void test_T_COMM_TRACE()
        {
            string[] parameters = { "Стек", "Траектория", "Объекты", "Образец" };
            testSet = new Common("Объекты", parameters, T_COMM_TRACE);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Траектория"].Length > 0)
                    {
                        List<McObjectId> idsBefore = Test.GetIds();
                        string command = "";
                        Point3d pt = new Point3d();
                        // Splits on single spaces, so two spaces in a row produce an empty token.
                        // Indexing that token's first character then throws, and the catch below
                        // fails the run.
                        string[] placeTrace = param.Value["Траектория"].Split(' ');


                        for (int i = 0; i < placeTrace.Length; i++)
                        {
                            // A token starting with PT is a point: its first three characters are
                            // dropped before it is resolved, so "PT=0x2A" is resolved from "0x2A".
                            // Other tokens pass through unchanged. A one-character token throws on
                            // the [1] index.
                            if (placeTrace[i][0] == 'P' && placeTrace[i][1] == 'T')
                            {
                                pt = Test.getPositionFromPoint(placeTrace[i].Remove(0, 3));
                                string str1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                command = command + " " + str1;
                            }
                            else
                            {
                                command = command + " " + placeTrace[i];
                            }

                        }



                        McContext.ShowNotification(command);
                        McContext.TestExecuteCommand("sptrace", command);
                        // handleCheckFull accepts any number of new objects, so only an exception
                        // fails a row here.
                        testSet.handleCheckFull("Объекты", param, idsBefore);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }
                }
                catch (Exception e)
                {
                    // The exception text becomes the run's message; the remaining rows still run.
                    testSet.falseTestRun(e);
                }
            }
            testSet.testCheck();
        }

    }
}
