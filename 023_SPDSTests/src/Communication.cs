/*
 * Defines the communication test commands. T_COMM only names the three tests; T_COMM_EQUIPMENT,
 * T_COMM_PORT and T_COMM_TRACE each run one drawing command (SPEQUIPMENT, spport, sptrace) per
 * table row. Each test creates a Common over its column list, which also blanks the Объекты
 * (objects) column. For every row with usable input it saves the ids from Test.GetIds, builds a
 * space-separated command string from the cells and runs it through McContext.TestExecuteCommand.
 * handleCheckFull then appends the new objects' handles to that column. A row's exception is
 * passed to falseTestRun without stopping the loop, and testCheck gives the verdict once every row
 * is done.
 */
#region Command Namespaces
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
// using Pelvira.DatabaseServices.TypedValues; (not in the API; nothing here uses it)
using Pelvira.Geometry;
// using Pelvira.LtsxServices; (not in the API; nothing here uses it)
// using Pelvira.Ltsx3dServices; (not in the API; nothing here uses it)
using Pelvira.Runtime;
using Pelvira.Symbols;
// using Pelvira.Symbols.Paths.SpecSignals; (not in the API; nothing here uses it)
// using Pelvira.Symbols.StandardSymbols; (not in the API; nothing here uses it)
using Pelvira.Symbols.Tables;
// using Pelvira.Symbols.Trace.Channels; (not in the API; nothing here uses it)
using TestTool;
#endregion

namespace SPDSTests
{
    internal class Communication
    {
        private const string T_COMM = "T_COMM";
        private const string T_COMM_EQUIPMENT = "T_COMM_EQUIPMENT";
        private const string T_COMM_PORT = "T_COMM_PORT";
        private const string T_COMM_TRACE = "T_COMM_TRACE";
        /// <summary>
        /// Created anew by every test command, so state never carries over from one command to the
        /// next.
        /// </summary>
        private Common testSet;

        [CommandMethod(T_COMM, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Transparent | CommandFlags.Session)]
        public void test()
        {
            McContext.ShowNotification(@"001 T_COMM_EQUIPMENT - Вставка оборудования");
            McContext.ShowNotification(@"002 T_COMM_PORT - Вставка коннектора");
            McContext.ShowNotification(@"003 T_COMM_TRACE - Вставка трассы");
        }

        [CommandMethod(T_COMM_EQUIPMENT, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Transparent | CommandFlags.Session)]
        public void test_T_COMM_EQUIPMENT()
        {
            // The names of the columns read from the table; "Объекты" doubles as the result
            // column.
            string[] parameters = { "Стек", "Объект привязки", "Точка вставки", "Направление", "Объекты", "Образец" };
            testSet = new Common("Объекты", parameters, T_COMM_EQUIPMENT);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Needs a binding object, or else both an insertion point and a direction. A
                    // row with neither is only announced and does not fail the run.
                    if(param.Value["Объект привязки"].Length != 0 || (param.Value["Точка вставки"].Length != 0 && param.Value["Направление"].Length != 0))
                    {
                        // Captured before the command so that handleCheckFull can compare against
                        // it.
                        List<McObjectId> before = Test.GetIds();
                        string str = "";

                        // Declared without a value; each branch assigns it before reading it.
                        Point3d pt;
                        string objectStr = param.Value["Объект привязки"];
                        string pointStr = param.Value["Точка вставки"];
                        string directionStr = param.Value["Направление"];
                        // A value of two or more characters starting with 0x becomes "obj="
                        // followed by that value, with no pt= token added. An empty cell uses the
                        // insertion point and then the direction as two pt= tokens. Any other
                        // value leaves str empty.
                        if (objectStr.Length > 1)
                        {
                            if (objectStr[0] == '0' && objectStr[1] == 'x')
                            {
                                pt = Test.getPositionFromPoint(pointStr);
                                str += "obj=" + objectStr;
                            }
                        }
                        else if (objectStr.Length == 0)
                        {
                            pt = Test.getPositionFromPoint(pointStr);
                            // Commas in the current culture's number text turn into dots so they
                            // cannot be confused with the commas between X, Y and Z. For example,
                            // 3,25 becomes 3.25.
                            string point1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            str += " " + point1;
                            pt = Test.getPositionFromPoint(directionStr);
                            string point2 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                            str += " " + point2;
                        }
                        McContext.ShowNotification(str);
                        // Runs even when str is empty.
                        McContext.TestExecuteCommand("SPEQUIPMENT", str);
                        testSet.handleCheckFull("Объекты", param, before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }

                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                    // This is the last statement of the loop body, so the next row would follow
                    // anyway.
                    continue;
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_COMM_PORT, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Transparent | CommandFlags.Session)]
        public void test_T_COMM_PORT()
        {
            string[] parameters = { "Стек", "Точка вставки", "Направление", "Объекты", "Образец" };
            testSet = new Common("Объекты", parameters, T_COMM_PORT);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both the insertion point and the direction cells must be filled.
                    if (param.Value["Точка вставки"].Length != 0 && param.Value["Направление"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";

                        Point3d pt;
                        string pointStr = param.Value["Точка вставки"];
                        string directionStr = param.Value["Направление"];
                        if (pointStr.Length > 1 && directionStr.Length > 1)
                        {
                            // Both values need the 0x prefix; otherwise no pt= token is built and
                            // spport receives an empty string.
                            if (pointStr[0] == '0' && pointStr[1] == 'x' && directionStr[0] == '0' && directionStr[1] == 'x')
                            {
                                pt = Test.getPositionFromPoint(pointStr);
                                string point1 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                str += " " + point1;
                                pt = Test.getPositionFromPoint(directionStr);
                                string point2 = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                str += " " + point2;
                            }
                        }

                        McContext.ShowNotification(str);
                        McContext.TestExecuteCommand("spport", str);
                        testSet.handleCheckFull("Объекты", param, before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }

                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                    continue;
                }
            }
            testSet.testCheck();
        }

        [CommandMethod(T_COMM_TRACE, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.Transparent | CommandFlags.Session)]
        public void test_T_COMM_TRACE()
        {
            string[] parameters = { "Стек", "Траектория", "Объекты", "Образец" };
            testSet = new Common("Объекты", parameters, T_COMM_TRACE);
            foreach (Param param in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (param.Value["Траектория"].Length != 0)
                    {
                        List<McObjectId> before = Test.GetIds();
                        string str = "";


                        Point3d pt;
                        // Splits on single spaces. Consecutive spaces yield an empty token, and
                        // reading its first character throws, which the catch turns into a failed
                        // run.
                        string[] pointArray = param.Value["Траектория"].Split(' ');
                        for (int i = 0; i < pointArray.Length; i++)
                        {
                            // точка
                            if (pointArray[i][0] == 'P' && pointArray[i][1] == 'T')
                            {
                                // Remove(0, 3) drops the PT prefix and the one character after it,
                                // so "PT=0x1F" is resolved from "0x1F". A bare "P" token throws on
                                // index 1.
                                pt = Test.getPositionFromPoint(pointArray[i].Remove(0,3));
                                string ptStr = "pt=" + pt.X.ToString().Replace(',', '.') + "," + pt.Y.ToString().Replace(',', '.') + "," + pt.Z.ToString().Replace(',', '.');
                                str += " " + ptStr;
                            }
                            else
                            {
                                // Tokens that are not points are passed to sptrace unchanged.
                                str += " " + pointArray[i];
                            }
                        }
                        McContext.ShowNotification(str);
                        McContext.TestExecuteCommand("sptrace", str);
                        // Records whatever the command created; an empty result does not fail the
                        // row.
                        testSet.handleCheckFull("Объекты", param, before);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны объекты");
                    }

                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                    continue;
                }
            }
            // Gives the verdict for all rows, reporting the last stored failure message if any row
            // failed.
            testSet.testCheck();
        }
    }
}
