/*
 * Shared helper for the table-driven SPDS command tests. The constructor loads the Param entries
 * for the given column names and blanks the result column. Each test command then runs a drawing
 * command per entry and calls one of the handleCheck methods. Those methods take the ids
 * Test.GetIds returns for the ids captured before the command, recolor the matching entities with
 * Test.trueColor and write their handles as hex text into the entry's cell. Count mismatches and
 * exceptions passed to falseTestRun clear the shared testRun flag and store a message in
 * testString. testCheck reads both once, after the last entry, to report the run.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Symbols.Tables;
using Pelvira.AinReplace.Ain;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using TestTool;
using System.Runtime.CompilerServices;

namespace SPDSTests
{
    [ContainsCommandsAttribute]
    class Common
    {
        private List<string> dataList;//содержит данные из таблицты в этом формате: имя колонки + ":" + значение
        /// <summary>
        /// Assigned once by the constructor from Test.getParams. clearHandles iterates it, so it
        /// must be set before clearHandles runs. Test commands loop over it through List.
        /// </summary>
        private List<Param> list; //получить Парам
        private string testName;
        /// <summary>
        /// Read from McParamManager.GetBoolParam(1054) at construction; this class only exposes it
        /// through LocalStatus.
        /// </summary>
        private bool localStatus;
        public string TestName { get => testName; set => testName = value; }
        public List<string> DataList { get => dataList; set => dataList = value; }
        public List<Param> List { get => list; set => list = value; }

        /// <summary>
        /// Shared pass flag. Only the constructor sets it to true. A handleCheck failure or
        /// falseTestRun sets it to false and nothing resets it, so one failing row fails the whole
        /// run when testCheck reads it.
        /// </summary>
        bool testRun = true;
        /// <summary>
        /// Message of the latest failure. Each failure overwrites it, so testCheck reports only the
        /// last one, e.g. "Создано объектов: 0" (objects created: 0) or an exception's text.
        /// </summary>
        string testString = "";
        /// <summary>
        /// Starts at 0, so the first showRow call displays row 1.
        /// </summary>
        int rowNumber = 0;//подсчет строки
        public bool LocalStatus { get => localStatus; set => localStatus = value; }

        /// <summary>
        /// objectStr is the result column to blank, parameters the column names to load, and
        /// testName is stored as TestName. Test.Initialize runs before Test.getParams, which
        /// receives the names joined by ';'. List must be assigned before clearHandles, which loops
        /// over it.
        /// </summary>
        public Common(string objectStr, string[] parameters, string testName)
        {
            Test.Initialize();
            List = Test.getParams(paramToString(parameters));

            DataList = new List<string>();
            testString = "";
            testRun = true;
            rowNumber = 0;
            localStatus = McParamManager.GetBoolParam(1054);
            this.testName = testName;
            // Empties the result column in every row so that the appending handleCheck methods
            // start from blank cells on each run.
            clearHandles(objectStr);
        }
        //перевод в строку параметров для списка
        public string paramToString(string[] parameters)
        {
            // Joins the names with ';' and adds no trailing separator. {"Стек", "Объекты"} gives
            // "Стек;Объекты", a single name gives just that name, and an empty array gives an
            // empty string.
            string str = "";
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i == parameters.Length - 1)
                    str += parameters[i];
                else
                    str = str + parameters[i] + ";";
            }
            return str;
        }
        //подсчет строки
        public void showRow()
        {
            rowNumber++;
            McContext.ShowNotification("Строка " + rowNumber.ToString());
        }
        //вывод списка параметров в отдельности
        public void showDatalist(List<string> dataList)
        {
            // Uses the list passed in, not the dataList field, and prefixes each entry with its
            // zero-based index, e.g. "0: <entry>".
            for (int i = 0; i < dataList.Count; i++)
            {
                McContext.ShowNotification(i.ToString() +": "+dataList[i]);       
            }
        }
        //перевод сишной points в Point3d объект
        public static Point3d setPoint(string[] pointArray)
        {
            // Reads elements 0, 1 and 2 as X, Y and Z using double.Parse in the current culture
            // and ignores any extra elements. Fewer than three elements throws
            // IndexOutOfRangeException, and non-numeric text throws FormatException.
            Point3d point = new Point3d(double.Parse(pointArray[0]), double.Parse(pointArray[1]), double.Parse(pointArray[2]));
            return point;
        }
        //запись ИД созданных объектов в ячейки таблицы
        public void handleCheckFill(string objectFillStr, string objectDiamStr, Param param, List<McObjectId> idsBefore)
        {
            // Each new object whose runtime type name is McHoleFill gets its handle appended to
            // the objectFillStr column, and each McDiametralDimension gets its handle appended to
            // objectDiamStr. Other types are skipped. Only an empty result counts as a failure.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    // The type is matched by its short class name, and GetObject is called again
                    // for the second test below.
                    if (idsAfter[i].GetObject().GetType().Name == "McHoleFill")
                    {
                        McDbEntity mcb = idsAfter[i].GetObjectOfType<McDbEntity>();
                        mcb.Color = Test.trueColor;
                        mcb.Update();
                        long hi = 0;
                        McObjectId hobj = McObjectId.Null;
                        // ToHandle fills hi with the numeric handle through the ref argument; hobj
                        // is passed as the second ref argument and is not read afterwards.
                        mcb.ID.ToHandle(ref hi, ref hobj);
                        McTable mt = param.Table.GetObject() as McTable;
                        // Appends rather than overwrites: the handle goes in as upper-case hex
                        // with a 0x prefix and a ';' after it. Handle 255 adds "0xFF;", and a
                        // second object with handle 256 leaves "0xFF;0x100;" in the cell.
                        mt[param.Row, param.Column[objectFillStr]].Value = mt[param.Row, param.Column[objectFillStr]].Value + "0x" + hi.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                    // This is a separate if, not an else branch. One object cannot carry both type
                    // names, though, so at most one branch writes for it. This branch shows no
                    // notification.
                    if (idsAfter[i].GetObject().GetType().Name == "McDiametralDimension")
                    {
                        McDbEntity mcb = idsAfter[i].GetObjectOfType<McDbEntity>();
                        mcb.Color = Test.trueColor;
                        mcb.Update();
                        long hi = 0;
                        McObjectId hobj = McObjectId.Null;
                        mcb.ID.ToHandle(ref hi, ref hobj);
                        McTable mt = param.Table.GetObject() as McTable;
                        mt[param.Row, param.Column[objectDiamStr]].Value = mt[param.Row, param.Column[objectDiamStr]].Value + "0x" + hi.ToString("X") + ";";
                    }
                }
            }
            else
            {
                // Reached only when no new object exists, so the stored count is always 0.
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }
        /// <summary>
        /// Follows the steps of handleCheckFill with a single target type, McDatumIdentifier. A
        /// result that holds only other types passes without writing anything. Only an empty result
        /// fails the run.
        /// </summary>
        public void handleCheckDatum(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    if (idsAfter[i].GetObject().GetType().Name == "McDatumIdentifier")
                    {
                        McDbEntity mcb = idsAfter[i].GetObjectOfType<McDbEntity>();
                        mcb.Color = Test.trueColor;
                        mcb.Update();
                        long hi = 0;
                        McObjectId hobj = McObjectId.Null;
                        mcb.ID.ToHandle(ref hi, ref hobj);
                        McTable mt = param.Table.GetObject() as McTable;
                        mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }
        /// <summary>
        /// Same steps for McConeAngle. An empty result fails the run, but a result with no
        /// McConeAngle in it does not.
        /// </summary>
        public void handleCheckCone(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    if (idsAfter[i].GetObject().GetType().Name == "McConeAngle")
                    {
                        McDbEntity mcb = idsAfter[i].GetObjectOfType<McDbEntity>();
                        mcb.Color = Test.trueColor;
                        mcb.Update();
                        long hi = 0;
                        McObjectId hobj = McObjectId.Null;
                        mcb.ID.ToHandle(ref hi, ref hobj);
                        McTable mt = param.Table.GetObject() as McTable;
                        mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }
        /// <summary>
        /// Same steps for McCoordSystem objects, with the same pass rule.
        /// </summary>
        public void handleCheckCoordSystem(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    if (idsAfter[i].GetObject().GetType().Name == "McCoordSystem")
                    {
                        McDbEntity mcb = idsAfter[i].GetObjectOfType<McDbEntity>();
                        mcb.Color = Test.trueColor;
                        mcb.Update();
                        long hi = 0;
                        McObjectId hobj = McObjectId.Null;
                        mcb.ID.ToHandle(ref hi, ref hobj);
                        McTable mt = param.Table.GetObject() as McTable;
                        mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ 0\n");
            }
        }
        /// <summary>
        /// Writes every new object whatever its type, in the order Test.GetIds returns them. It
        /// never changes testRun, so a command that creates nothing leaves the cell blank and the
        /// run still passing.
        /// </summary>
        public void handleCheckFull(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            for (int j = 0; j < idsAfter.Count; j++)
            {
                McDbEntity mcb = idsAfter[j].GetObjectOfType<McDbEntity>();
                mcb.Color = Test.trueColor;
                mcb.Update();
                long hi = 0;
                McObjectId hobj = McObjectId.Null;
                mcb.ID.ToHandle(ref hi, ref hobj);
                McTable mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
        }
        //для добавления создаваемых объектов в ячейки таблицы, также проверка на кол-во созданных объектов 
        public void handleCheck(string objectStr, Param param, List<McObjectId> idsBefore, int count)
        {
            // Needs exactly count new objects. Only then is each one colored and appended to
            // objectStr, followed by one summary notification with the count. Any other number
            // writes nothing and fails the run. For example, count 2 with three new objects stores
            // "Создано объектов: 3".
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count == count)
            {
                // Looping to count is the same as looping over every id here, because the branch
                // is entered only when the two are equal.
                for (int j = 0; j < count; j++)
                {
                    McDbEntity mcb = idsAfter[j].GetObjectOfType<McDbEntity>();
                    mcb.Color = Test.trueColor;
                    mcb.Update();
                    long hi = 0;
                    McObjectId hobj = McObjectId.Null;
                    mcb.ID.ToHandle(ref hi, ref hobj);
                    McTable mt = param.Table.GetObject() as McTable;
                    mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                    McContext.ShowNotification("\nСОЗДАЛ 1\n");
                }
                McContext.ShowNotification("\nСОЗДАЛ " + count.ToString() + "\n");
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                // Unlike the single-type methods, this failure shows the stored message itself.
                McContext.ShowNotification(testString);
            }
        }
        //для записи 1 значения
        public void handleCheck1(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Needs exactly one new object. This is the only method that overwrites the cell
            // instead of appending, and it adds no trailing ';', e.g. "0xFF". Zero objects also
            // take the else branch, whose notification says several were created.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count == 1)
            {
                McDbEntity mcb = idsAfter[0].GetObjectOfType<McDbEntity>();
                mcb.Color = Test.trueColor;
                mcb.Update();
                long hi = 0;
                McObjectId hobj = McObjectId.Null;
                mcb.ID.ToHandle(ref hi, ref hobj);
                McTable mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr]].Value = "0x" + hi.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
        }
        //для записи 2-х значений
        public void handleCheck2(string objectStr, string objectStr2, Param param, List<McObjectId> idsBefore)
        {
            // Needs exactly two new objects and maps them in reverse: index 1 goes to objectStr
            // and index 0 to objectStr2. Which column gets which object therefore depends on the
            // order Test.GetIds returns them in.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count == 2)
            {
                McDbEntity mcb = idsAfter[1].GetObjectOfType<McDbEntity>();
                mcb.Color = Test.trueColor;
                mcb.Update();
                long hi = 0;
                McObjectId hobj = McObjectId.Null;
                mcb.ID.ToHandle(ref hi, ref hobj);
                McTable mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");

                McDbEntity mcb2 = idsAfter[0].GetObjectOfType<McDbEntity>();
                mcb2.Color = Test.trueColor;
                mcb2.Update();
                hi = 0;
                hobj = McObjectId.Null;
                mcb2.ID.ToHandle(ref hi, ref hobj);
                // The table is fetched again from the same param before the second write.
                mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr2]].Value = mt[param.Row, param.Column[objectStr2]].Value + "0x" + hi.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
        }
        //для записи 3-х значений
        public void handleCheck3(string objectStr, string objectStr2, string objectStr3, Param param, List<McObjectId> idsBefore)
        {
            // Needs exactly three new objects, mapped in reverse: index 2 to objectStr, index 1 to
            // objectStr2 and index 0 to objectStr3.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            if (idsAfter.Count == 3)
            {
                McDbEntity mcb = idsAfter[2].GetObjectOfType<McDbEntity>();
                mcb.Color = Test.trueColor;
                mcb.Update();
                long hi = 0;
                McObjectId hobj = McObjectId.Null;
                mcb.ID.ToHandle(ref hi, ref hobj);
                McTable mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr]].Value = mt[param.Row, param.Column[objectStr]].Value + "0x" + hi.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");

                McDbEntity mcb2 = idsAfter[1].GetObjectOfType<McDbEntity>();
                mcb2.Color = Test.trueColor;
                mcb2.Update();
                hi = 0;
                hobj = McObjectId.Null;
                mcb2.ID.ToHandle(ref hi, ref hobj);
                mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr2]].Value = mt[param.Row, param.Column[objectStr2]].Value + "0x" + hi.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");

                McDbEntity mcb3 = idsAfter[0].GetObjectOfType<McDbEntity>();
                mcb3.Color = Test.trueColor;
                mcb3.Update();
                hi = 0;
                hobj = McObjectId.Null;
                mcb3.ID.ToHandle(ref hi, ref hobj);
                mt = param.Table.GetObject() as McTable;
                mt[param.Row, param.Column[objectStr3]].Value = mt[param.Row, param.Column[objectStr3]].Value + "0x" + hi.ToString("X") + ";";
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = ("Создано объектов: " + (idsAfter.Count));
                testRun = false;
                McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
        }
        //очистка записи в ячейках
        public void clearHandles(string objectStr)
        {
            // An empty objectStr skips clearing. Otherwise the named column is set to empty text
            // for every entry in List. A null objectStr throws NullReferenceException on Length.
            if (objectStr.Length > 0)
            {
                foreach (Param param in List)
                {
                    McTable mt = param.Table.GetObject() as McTable;
                    mt[param.Row, param.Column[objectStr]].Value = "";
                }
            }
        }
        //если значения не введены, то будет выставлены значения по умолчанию
        public static int setValue(int defaultValue, string oldValue)
        {
            // Falls back to defaultValue for empty text and for any parsed value of zero or below.
            // setValue(5, "") and setValue(5, "-2") give 5, and setValue(5, "12") gives 12.
            // Non-numeric text makes int.Parse throw FormatException, and null is not equal to "",
            // so int.Parse throws ArgumentNullException.
            int result = 0;
            if (oldValue == "")
                result = defaultValue;
            else
            {
                result = int.Parse(oldValue);
                if (result <= 0)
                    result = defaultValue;
            }
            return result;
        }
        //проверка на провал
        public void testCheck()
        {
            // Called once after all rows. A failed run passes the last stored message to
            // Test.testError and also shows it. Otherwise Test.testSuccess receives "Success".
            if (!testRun)
            {
                Test.testError(testString);
                McContext.ShowNotification(testString);
            }
            else
                Test.testSuccess("Success");
        }
        //добавление элемента в чертеж
        public static void addObject(McDbEntity entity)
        {
            //добавление
            entity.AddToCurrentDocument();
            // The entity is added to the current document first and updated afterwards.
            entity.Update();
        }

        public void falseTestRun(Exception e)
        {
            // Called from the test commands' catch blocks. It fails the run and replaces
            // testString with the full exception text, so a later failure overwrites an earlier
            // one.
            testRun = false;
            testString = ("Exception " + e.ToString());
            McContext.ShowNotification(testString);
        }
    }
}
