/*
 * Serves both as the SPDS test module's extension entry point and as the per-run state holder for
 * its table-driven tests. Initialize and Terminate implement IExtensionApplication; Initialize
 * only prints a load notice and Terminate is empty. A test command constructs Common with a result
 * column name, the column names to read and a test name. Per row, it runs a drawing command and
 * calls a handleCheck method, which finds the new ids through Test.GetIds, recolors those entities
 * and appends their hex handles to the row's cell. Wrong object counts and caught exceptions set
 * testRun to false and fill testString. testCheck turns that state into the final result after the
 * loop.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
// using Pelvira.LtsServices; (not in the API; nothing here uses it)
// using Pelvira.Ltsx3dServices; (not in the API; nothing here uses it)
using Pelvira.Runtime;
using Pelvira.Symbols;
// using Pelvira.Symbols.Settings; (not in the API; nothing here uses it)
using Pelvira.Symbols.Tables;
using Pelvira.AplicationServices;
using TestTool;

namespace SPDSTests
{
    [ContainsCommands]
    internal class Common : IExtensionApplication
    {
        /// <summary>
        /// Created empty by the constructor and exposed through DataList; showDatalist prints the
        /// list it is given rather than this field.
        /// </summary>
        private List<string> dataList;
        /// <summary>
        /// Filled by the constructor from Test.getParams. clearHandles and the test commands
        /// iterate it, so it has to exist before clearHandles is called.
        /// </summary>
        private List<Param> list;
        private string testName;
        private bool localStatus;
        /// <summary>
        /// True from construction until the first failure. No method other than the constructor
        /// sets it back to true, so a single bad row fails the whole run.
        /// </summary>
        private bool testRun;
        /// <summary>
        /// Overwritten by every failure, so only the last failure's text reaches testCheck.
        /// </summary>
        private string testString;
        /// <summary>
        /// Incremented before it is shown, so the rows are numbered from 1.
        /// </summary>
        private int rowNumber;

        /// <summary>
        /// Only displays a notification that the module has loaded.
        /// </summary>
        public void Initialize()
        {
            McContext.ShowNotification("\rSPDSTests INITIALIZED\r\n");
        }

        public void Terminate()
        {

        }

        public string TestName
        {
            get { return testName; }
            set { testName = value; }
        }

        public List<string> DataList
        {
            get { return dataList; }
            set { dataList = value; }
        }

        public List<Param> List
        {
            get { return list; }
            set { list = value; }
        }

        public bool LocalStatus
        {
            get { return localStatus; }
            set { localStatus = value; }
        }

        /// <summary>
        /// Order matters: Test.Initialize first, then the column names joined by paramToString go
        /// to Test.getParams. Fields are reset, and clearHandles runs last because it iterates
        /// List. LocalStatus comes from McParamManager.GetBoolParam(1054).
        /// </summary>
        public Common(string objectStr, string[] parameters, string testName)
        {
            Test.Initialize();
            List = Test.getParams(paramToString(parameters));
            DataList = new List<string>();
            testString = "";
            testRun = true;
            rowNumber = 0;
            this.LocalStatus = McParamManager.GetBoolParam(1054);
            this.TestName = testName;
            // Blanks the result column so the appending handleCheck methods never add to handles
            // left from an earlier run.
            clearHandles(objectStr);
        }

        public string paramToString(string[] parameters)
        {
            // Produces names separated by ';' with none at the end. {"A", "B", "C"} becomes
            // "A;B;C", and an empty array gives "".
            string str = "";
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i == parameters.Length - 1)
                {
                    str += parameters[i];
                }
                else
                {
                    str += parameters[i] + ";";
                }
            }
            return str;
        }

        public void showRow()
        {
            rowNumber++;
            McContext.ShowNotification("Строка " + rowNumber.ToString());
        }

        public void showDatalist(List<string> dataList)
        {
            // The parameter hides the dataList field. Each entry is printed as its index, a colon
            // and the entry, e.g. "2: <entry>".
            for (int i = 0; i < dataList.Count; i++) 
            {
                McContext.ShowNotification(i.ToString() + ": " + dataList[i]);
            }
        }

        public static Point3d setPoint(string[] pointArray)
        {
            // Needs at least three elements; elements 0, 1 and 2 become X, Y and Z. The parse
            // follows the current culture and throws FormatException on text that is not a number.
            return new Point3d(double.Parse(pointArray[0]), double.Parse(pointArray[1]), double.Parse(pointArray[2]));
        }

        public void handleCheckFill(string objectFillStr, string objectDiamStr, Param param, List<McObjectId> idsBefore)
        {
            // Two target types go to two columns: McHoleFill handles are appended to objectFillStr
            // and McDiametralDimension handles to objectDiamStr. New objects of other types are
            // ignored. The run fails only when Test.GetIds returns nothing.
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count > 0)
            {
                for (int i = 0; i < after.Count; i++)
                {
                    // Compares the short runtime class name, not the namespace-qualified one.
                    if (after[i].GetObject().GetType().Name == "McHoleFill")
                    {
                        McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long handle = 0;
                        McObjectId handleID = McObjectId.Null;
                        // The numeric handle comes back through the first ref argument; handleID
                        // only fills the second ref parameter and is not used later.
                        ent.ID.ToHandle(ref handle, ref handleID);
                        McTable table = (param.Table.GetObject() as McTable);
                        // Appends "0x", the upper-case hex handle and ';' to whatever the cell
                        // already holds. For example, handles 26 and 27 leave "0x1A;0x1B;".
                        table[param.Row, param.Column[objectFillStr]].Value = table[param.Row, param.Column[objectFillStr]].Value + "0x" + handle.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                    // Checked independently of the McHoleFill test above, and this branch writes
                    // without showing a notification.
                    if (after[i].GetObject().GetType().Name == "McDiametralDimension")
                    {
                        McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long handle = 0;
                        McObjectId handleID = McObjectId.Null;
                        ent.ID.ToHandle(ref handle, ref handleID);
                        McTable table = (param.Table.GetObject() as McTable);
                        table[param.Row, param.Column[objectDiamStr]].Value = table[param.Row, param.Column[objectDiamStr]].Value + "0x" + handle.ToString("X") + ";";
                    }
                }
            }
            else
            {
                // Only an empty result gets here, so the stored message always reports 0.
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }

        /// <summary>
        /// Handles only McDatumIdentifier objects, each appended to objectStr. An empty result
        /// fails the run. A non-empty result with no matching type passes and writes nothing.
        /// </summary>
        public void handleCheckDatum(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count > 0)
            {
                for (int i = 0; i < after.Count; i++)
                {
                    if (after[i].GetObject().GetType().Name == "McDatumIdentifier")
                    {
                        McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long handle = 0;
                        McObjectId handleID = McObjectId.Null;
                        ent.ID.ToHandle(ref handle, ref handleID);
                        McTable table = (param.Table.GetObject() as McTable);
                        table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }

        /// <summary>
        /// Same rule for McConeAngle objects: only an empty result fails, and non-matching objects
        /// are skipped.
        /// </summary>
        public void handleCheckCone(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count > 0)
            {
                for (int i = 0; i < after.Count; i++)
                {
                    if (after[i].GetObject().GetType().Name == "McConeAngle")
                    {
                        McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long handle = 0;
                        McObjectId handleID = McObjectId.Null;
                        ent.ID.ToHandle(ref handle, ref handleID);
                        McTable table = (param.Table.GetObject() as McTable);
                        table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }

        /// <summary>
        /// Same rule for McCoordSystem objects.
        /// </summary>
        public void handleCheckCoordSystem(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count > 0)
            {
                for (int i = 0; i < after.Count; i++)
                {
                    if (after[i].GetObject().GetType().Name == "McCoordSystem")
                    {
                        McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long handle = 0;
                        McObjectId handleID = McObjectId.Null;
                        ent.ID.ToHandle(ref handle, ref handleID);
                        McTable table = (param.Table.GetObject() as McTable);
                        table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }

        public void handleCheckFull(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Takes every new object regardless of type and leaves testRun alone. Zero new objects
            // therefore writes nothing and does not fail the run.
            List<McObjectId> after = Test.GetIds(idsBefore);
            for (int i = 0; i < after.Count; i++)
            {
                McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long handle = 0;
                McObjectId handleID = McObjectId.Null;
                ent.ID.ToHandle(ref handle, ref handleID);
                McTable table = (param.Table.GetObject() as McTable);
                table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
        }

        public void handleCheck(string objectStr, Param param, List<McObjectId> idsBefore, int count)
        {
            // The object count must equal count exactly, otherwise nothing is written and the run
            // fails. With count 3 and four new objects, testString becomes "Создано объектов: 4".
            // On a match each object is appended in returned order, then one summary notification
            // shows the total.
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count == count)
            {
                for (int i = 0; i < count; i++)
                {
                    McDbEntity ent = (McDbEntity)after[i].GetObjectOfType<McDbEntity>();
                    ent.Color = Test.trueColor;
                    ent.Update();
                    long handle = 0;
                    McObjectId handleID = McObjectId.Null;
                    ent.ID.ToHandle(ref handle, ref handleID);
                    McTable table = (param.Table.GetObject() as McTable);
                    table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                    McContext.ShowNotification("\nСОЗДАЛ 1\n");
                }
                McContext.ShowNotification("\nСОЗДАЛ " + count.ToString() + "\n");
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                // This failure path displays testString itself rather than a fixed text.
                McContext.ShowNotification(testString);
            }
        }

        public void handleCheck1(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Exactly one object is required. The cell is overwritten, not appended to, and gets
            // no trailing ';', e.g. "0x1A". Both zero and more than one object reach the else
            // branch and its "several" notification.
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count == 1)
            {
                McDbEntity ent = (McDbEntity)after[0].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long handle = 0;
                McObjectId handleID = McObjectId.Null;
                ent.ID.ToHandle(ref handle, ref handleID);
                McTable table = (param.Table.GetObject() as McTable);
                // Assignment replaces any earlier cell text, unlike the other handleCheck methods.
                table[param.Row, param.Column[objectStr]].Value = "0x" + handle.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
        }

        public void handleCheck2(string objectStr, string objectStr2, Param param, List<McObjectId> idsBefore)
        {
            // Exactly two objects are required and they are written in reverse order: after[1] to
            // objectStr, then after[0] to objectStr2.
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count == 2)
            {
                McDbEntity ent = (McDbEntity)after[1].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long handle = 0;
                McObjectId handleID = McObjectId.Null;
                ent.ID.ToHandle(ref handle, ref handleID);
                McTable table = (param.Table.GetObject() as McTable);
                table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
                // The second object follows the same steps, reusing handle and handleID after
                // resetting them.
                McDbEntity ent2 = (McDbEntity)after[0].GetObjectOfType<McDbEntity>();
                ent2.Color = Test.trueColor;
                ent2.Update();
                handle = 0;
                handleID = McObjectId.Null;
                ent2.ID.ToHandle(ref handle, ref handleID);
                table = (param.Table.GetObject() as McTable);
                table[param.Row, param.Column[objectStr2]].Value = table[param.Row, param.Column[objectStr2]].Value + "0x" + handle.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
        }

        public void handleCheck3(string objectStr, string objectStr2, string objectStr3, Param param, List<McObjectId> idsBefore)
        {
            // Exactly three objects are required, written in reverse: after[2] to objectStr,
            // after[1] to objectStr2, after[0] to objectStr3.
            List<McObjectId> after = Test.GetIds(idsBefore);
            if (after.Count == 3)
            {
                McDbEntity ent = (McDbEntity)after[2].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long handle = 0;
                McObjectId handleID = McObjectId.Null;
                ent.ID.ToHandle(ref handle, ref handleID);
                McTable table = (param.Table.GetObject() as McTable);
                table[param.Row, param.Column[objectStr]].Value = table[param.Row, param.Column[objectStr]].Value + "0x" + handle.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
                McDbEntity ent2 = (McDbEntity)after[1].GetObjectOfType<McDbEntity>();
                ent2.Color = Test.trueColor;
                ent2.Update();
                handle = 0;
                handleID = McObjectId.Null;
                ent2.ID.ToHandle(ref handle, ref handleID);
                table = (param.Table.GetObject() as McTable);
                table[param.Row, param.Column[objectStr2]].Value = table[param.Row, param.Column[objectStr2]].Value + "0x" + handle.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
                McDbEntity ent3 = (McDbEntity)after[0].GetObjectOfType<McDbEntity>();
                ent3.Color = Test.trueColor;
                ent3.Update();
                handle = 0;
                handleID = McObjectId.Null;
                ent3.ID.ToHandle(ref handle, ref handleID);
                table = (param.Table.GetObject() as McTable);
                table[param.Row, param.Column[objectStr3]].Value = table[param.Row, param.Column[objectStr3]].Value + "0x" + handle.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = "Создано объектов: " + after.Count.ToString();
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
        }

        public void clearHandles(string objectStr)
        {
            // Empty text means no column to clear. A null objectStr throws NullReferenceException
            // here, which makes the constructor throw.
            if (objectStr.Length != 0)
            {
                foreach (Param param in List)
                {
                    McTable table = (param.Table.GetObject() as McTable);
                    table[param.Row, param.Column[objectStr]].Value = "";
                }
            }
        }

        public static int setValue(int defaultValue, string oldValue)
        {
            // Empty text and any value of zero or below yield defaultValue. For example,
            // setValue(10, "0") gives 10 and setValue(10, "4") gives 4. Text that is not an
            // integer throws FormatException, and null throws ArgumentNullException because null
            // does not equal "".
            int value;
            if (oldValue == "")
            {
                value = defaultValue;
            }
            else
            {
                value = int.Parse(oldValue);
                if (value <= 0) value = defaultValue;
            }
            return value;
        }

        public void testCheck()
        {
            // Runs after the row loop. It reports success only if no row cleared testRun;
            // otherwise the last stored message goes to Test.testError and is shown.
            if (testRun)
            {
                Test.testSuccess("Success");
            }
            else
            {
                Test.testError(testString);
                McContext.ShowNotification(testString);
            }
        }

        public static void addObject(McDbEntity entity)
        {
            // The entity goes into the current document first, and Update is called after that.
            entity.AddToCurrentDocument();
            entity.Update();
        }

        public void falseTestRun(Exception e)
        {
            // Used by the catch blocks of the test commands. The full exception text, including
            // its stack trace, replaces any earlier message.
            testRun = false;
            testString = "Exception " + e.ToString();
            McContext.ShowNotification(testString);
        }
    }
}
