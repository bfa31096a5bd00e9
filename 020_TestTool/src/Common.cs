/*
 * Runs one table-driven test step inside the host CAD application. The constructor initialises
 * Test, turns the parameter names into the Param rows that drive the test, and can empty one
 * handle column in every row. After the step creates entities, a handleCheck method checks what
 * Test.GetIds returns, recolours those entities with Test.trueColor and writes their hexadecimal
 * handles into the step's table cell. A mismatch or a caught exception (falseTestRun) clears
 * testRun and sets testString. testCheck, called last, then reports that message as an error or
 * reports success.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Symbols.Tables;
using System;
using System.Collections.Generic;

namespace TestTool
{
    /// <summary>
    /// ОСНОВНОЙ КЛАСС
    /// 
    /// В КОНСТРУКТОРЕ УКАЗАТЬ:
    /// STRING - ИМЯ СТОЛБЦА С ХЭНДЕЛАМИ, ЕСЛИ НЕ ПУСТОЕ - ХЭНДЕЛЫ В НЁМ ОЧИЩАЮТСЯ
    /// STRING[] - НАШИ ПАРАМЕТРЫ В ПОРЯДКЕ КАК В ЭКСЕЛЕ - ОБЯЗАТЕЛЬНО!
    /// STRING - ИМЯ НАШЕГО ТЕСТА - ОБЯЗАТЕЛЬНО!
    /// 
    /// 
    /// ПРИ КАЖДОМ ЗАПУСКЕ ТЕСТА НАДО ВОЗВРАЩАТЬ ДАННЫЕ В ВИДЕ
    /// List<string> dataList ДЛЯ БУДУЩЕЙ ГЕНЕРАЦИИ ЭТАЛОННЫХ ХЭНДЕЛОВ
    /// 
    /// МЕТОДЫ ДЛЯ ТЕСТА
    /// void handleCheck(string objectStr, Param param, List<McObjectId> idsBefore, int count) - ОБРАБОТКА ID СОЗДАННЫХ ОБЪЕКТОВ 
    /// void handleCheck1(string objectStr, Param param, List<McObjectId> idsBefore) - ОБРАБОТКА ID СОЗДАННЫХ ОБЪЕКТОВ
    /// void testCheck() - ПРОВЕРКА НА ОШИБКИ
    /// void falseTestRun(Exception e) - ЛОГГИРОВАНИЕ ОШИБКИ В КОНСОЛЬ
    /// List<Param> List - СПИСОК ПАРАМЕТРОВ 
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Название теста
        /// </summary>
        private string testName;
        /// <summary>
        /// Список значений как из экселя
        /// </summary>
        private List<string> dataList;
        /// <summary>
        /// Список параметров
        /// </summary>
        private List<Param> list;

        /// <summary>
        /// Boolean read from application parameter 1054 in the constructor and exposed through
        /// LocalStatus; nothing in this class reads it afterwards.
        /// </summary>
        private bool localStatus;
        /// <summary>
        /// Результат теста
        /// </summary>
        private bool testRun;
        /// <summary>
        /// Строка сообщения об ошибке
        /// </summary>
        private string testString;
        /// <summary>
        /// Счетчик строк
        /// </summary>
        private int rowNumber;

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
        /// Order matters: List must be filled by Test.getParams before clearHandles walks it, so
        /// clearHandles runs last. testRun starts true, and only the failure paths below set it to
        /// false.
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

            clearHandles(objectStr);
        }

        /// <summary>
        /// Joins the entries with ';' and adds no trailing separator. For example, {"A","B","C"}
        /// gives "A;B;C", and an empty array gives an empty string.
        /// </summary>
        public string paramToString(string[] parameters)
        {
            string str = "";
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i == parameters.Length - 1)
                    str = str + parameters[i];
                else
                    str = str + parameters[i]+";";
            }
            return str;
        }

        /// <summary>
        /// rowNumber is incremented before it is displayed, so the first call shows row 1 and each
        /// later call shows the next number.
        /// </summary>
        public void showRow()
        {
            rowNumber++;
            McContext.ShowNotification("Строка " + rowNumber);
        }

        public void showDatalist(List<string> dataList)
        {
            for(int i = 0; i < dataList.Count; i++)
                McContext.ShowNotification(i + ": " + dataList[i]);
        }

        /// <summary>
        /// Expects at least three numeric strings (x, y, z). double.Parse uses the current culture,
        /// so text that culture cannot parse throws FormatException, and fewer than three entries
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static Point3d setPoint(string[] pointArray)
        {
            return new Point3d(double.Parse(pointArray[0]), double.Parse(pointArray[1]), double.Parse(pointArray[2]));
        }

        /// <summary>
        /// Handles a step that yields both hole fills and diametral dimensions. Each id from
        /// Test.GetIds is matched by runtime type name, and its handle is appended to the column
        /// for its kind. Ids of other types are ignored, and a non-empty result with no matching
        /// type still counts as success; only an empty result marks the test failed.
        /// </summary>
        public void handleCheckFill(string objectFillStr, string objectDiamStr, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count > 0)
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    // Matching uses the exact runtime class name, so a subclass with a different
                    // name is not matched.
                    if (ids[i].GetObject().GetType().Name == "McHoleFill")
                    {
                        var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                        entity.Color = Test.trueColor;
                        entity.Update();
                        // ToHandle fills handleLong with the numeric handle, which is written as
                        // hex with a "0x" prefix and a ";" terminator; handles 255 and 256 leave
                        // the cell as "0xFF;0x100;".
                        long handleLong = 0L;
                        McObjectId handle = McObjectId.Null;
                        entity.ID.ToHandle(ref handleLong, ref handle);
                        var table = param.Table.GetObject() as McTable;

                        table[param.Row, param.Column[objectFillStr]].Value += "0x" + handleLong.ToString("X") + ";";
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }

                    if (ids[i].GetObject().GetType().Name == "McDiametralDimension")
                    {
                        var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                        entity.Color = Test.trueColor;
                        entity.Update();
                        long handleLong = 0L;
                        McObjectId handle = McObjectId.Null;
                        entity.ID.ToHandle(ref handleLong, ref handle);
                        var table = param.Table.GetObject() as McTable;

                        table[param.Row, param.Column[objectDiamStr]].Value += "0x" + handleLong.ToString("X") + ";";
                    }
                }

                return;
            }

            // This point is reached only when Test.GetIds returned no ids, so the message always
            // reports 0 created objects.
            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ 0\n");
        }

        /// <summary>
        /// Same pattern as handleCheckFill, but for one type and one column. The cell is
        /// overwritten rather than appended, so if several datum identifiers appear, only the last
        /// one's handle remains.
        /// </summary>
        public void handleCheckDatum(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count > 0)
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    if (ids[i].GetObject().GetType().Name == "McDatumIdentifier")
                    {
                        var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                        entity.Color = Test.trueColor;
                        entity.Update();
                        long handleLong = 0L;
                        McObjectId handle = McObjectId.Null;
                        entity.ID.ToHandle(ref handleLong, ref handle);
                        var table = param.Table.GetObject() as McTable;

                        table[param.Row, param.Column[objectStr]].Value = "0x" + handleLong.ToString("X");
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }

                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ 0\n");
        }

        /// <summary>
        /// Same pattern as handleCheckDatum, for McConeAngle entities: the cell is overwritten, the
        /// last match wins and an empty result fails.
        /// </summary>
        public void handleCheckCone(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count > 0)
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    if (ids[i].GetObject().GetType().Name == "McConeAngle")
                    {
                        var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                        entity.Color = Test.trueColor;
                        entity.Update();
                        long handleLong = 0L;
                        McObjectId handle = McObjectId.Null;
                        entity.ID.ToHandle(ref handleLong, ref handle);
                        var table = param.Table.GetObject() as McTable;

                        table[param.Row, param.Column[objectStr]].Value = "0x" + handleLong.ToString("X");
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }

                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ 0\n");
        }

        /// <summary>
        /// Same pattern for McCoordSystem entities; ids of other types are skipped without
        /// affecting the result.
        /// </summary>
        public void handleCheckCoordSystem(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count > 0)
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    if (ids[i].GetObject().GetType().Name == "McCoordSystem")
                    {
                        var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                        entity.Color = Test.trueColor;
                        entity.Update();
                        long handleLong = 0L;
                        McObjectId handle = McObjectId.Null;
                        entity.ID.ToHandle(ref handleLong, ref handle);
                        var table = param.Table.GetObject() as McTable;

                        table[param.Row, param.Column[objectStr]].Value = "0x" + handleLong.ToString("X");
                        McContext.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }

                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ 0\n");
        }

        /// <summary>
        /// Records every id returned by Test.GetIds, whatever its type, by appending to one column.
        /// There is no count check and no failure path, so an empty result leaves both the cell and
        /// testRun unchanged.
        /// </summary>
        public void handleCheckFull(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            for (int i = 0; i < ids.Count; i++)
            {
                var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                long handleLong = 0L;
                McObjectId handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                var table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr]].Value += "0x" + handleLong.ToString("X") + ";";
            }
        }

        /// <summary>
        /// Does not call Test.GetIds: it records the ids it is given directly and appends each
        /// handle, so the caller decides which entities are included.
        /// </summary>
        public void handleCheckWithCount(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // The table is fetched once, because every id goes to the same row and column.
            var table = param.Table.GetObject() as McTable;

            for (int i = 0; i < idsBefore.Count; i++)
            {
                var entity = idsBefore[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                long handleLong = 0L;
                McObjectId handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);

                table[param.Row, param.Column[objectStr]].Value += "0x" + handleLong.ToString("X") + ";";
            }
        }

        /// <summary>
        /// Succeeds only when exactly count ids come back. For example, count 2 with 2 ids appends
        /// both handles and shows the count, while 3 ids writes nothing and records the actual
        /// count as the failure message. A count of 0 with no ids counts as success and writes
        /// nothing.
        /// </summary>
        public void handleCheck(string objectStr, Param param, List<McObjectId> idsBefore, int count)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count == count)
            {
                for (int i = 0; i < count; i++)
                {
                    var entity = ids[i].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                    entity.Color = Test.trueColor;
                    entity.Update();
                    long handleLong = 0L;
                    McObjectId handle = McObjectId.Null;
                    entity.ID.ToHandle(ref handleLong, ref handle);
                    var table = param.Table.GetObject() as McTable;

                    table[param.Row, param.Column[objectStr]].Value += "0x" + handleLong.ToString("X") + ";";
                }

                McContext.ShowNotification("\nСОЗДАЛ " + count + "\n");
                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification(testString);
        }

        /// <summary>
        /// Single-object variant: it requires exactly one id and overwrites the cell rather than
        /// appending. Zero ids also fail, and the same notification is shown for zero ids as for
        /// several.
        /// </summary>
        public void handleCheck1(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count == 1)
            {
                var entity = ids[0].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                long handleLong = 0L;
                McObjectId handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                var table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr]].Value = "0x" + handleLong.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
        }

        /// <summary>
        /// Requires exactly two ids and maps them in reverse: ids[1] goes to objectStr and ids[0]
        /// to objectStr2, each overwriting its cell. Callers must pass the column names in this
        /// order for the handles to land in the intended columns.
        /// </summary>
        public void handleCheck2(string objectStr, string objectStr2, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count == 2)
            {
                var entity = ids[1].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                long handleLong = 0L;
                McObjectId handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                var table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr]].Value = "0x" + handleLong.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");

                entity = ids[0].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                handleLong = 0L;
                handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr2]].Value = "0x" + handleLong.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
        }

        /// <summary>
        /// Three-id version of handleCheck2, again reversed: ids[2] goes to objectStr, ids[1] to
        /// objectStr2 and ids[0] to objectStr3, each overwriting its cell.
        /// </summary>
        public void handleCheck3(string objectStr, string objectStr2, string objectStr3, Param param, List<McObjectId> idsBefore)
        {
            var ids = Test.GetIds(idsBefore);
            if (ids.Count == 3)
            {
                var entity = ids[2].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                long handleLong = 0L;
                McObjectId handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                var table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr]].Value = "0x" + handleLong.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");

                entity = ids[1].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                handleLong = 0L;
                handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr2]].Value = "0x" + handleLong.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");

                entity = ids[0].GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();

                entity.Color = Test.trueColor;
                entity.Update();
                handleLong = 0L;
                handle = McObjectId.Null;
                entity.ID.ToHandle(ref handleLong, ref handle);
                table = param.Table.GetObject() as McTable;

                table[param.Row, param.Column[objectStr3]].Value = "0x" + handleLong.ToString("X");
                McContext.ShowNotification("\nСОЗДАЛ 1\n");
                return;
            }

            testString = "Создано объектов: " + ids.Count;
            testRun = false;
            McContext.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
        }

        /// <summary>
        /// An empty objectStr skips clearing, so the constructor can leave existing handles in
        /// place. Otherwise the named column is emptied in every Param row, so the appending
        /// handleCheck methods start from a blank cell.
        /// </summary>
        public void clearHandles(string objectStr)
        {
            if (objectStr.Length != 0)
                foreach (var param in List)
                {
                    var table = param.Table.GetObject() as McTable;
                    table[param.Row, param.Column[objectStr]].Value = "";
                }
        }

        /// <summary>
        /// Returns defaultValue for an empty string or for any value of zero or below, and the
        /// parsed number otherwise: ("", 5) gives 5, ("-3", 5) gives 5 and ("7", 5) gives 7. A
        /// non-numeric string throws from int.Parse, and null is not treated as empty, so it throws
        /// too.
        /// </summary>
        public static int setValue(int defaultValue, string oldValue)
        {
            int value;

            if (oldValue == "")
                value = defaultValue;
            else
            {
                value = int.Parse(oldValue);
                if (value <= 0)
                    value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Reports the outcome once, at the end. testString holds the message from the last
        /// recorded failure, because each failure path overwrites it.
        /// </summary>
        public void testCheck()
        {
            if (!testRun)
            {
                Test.testError(testString);
                McContext.ShowNotification(testString);
            }
            else
                Test.testSuccess("Success");
        }

        /// <summary>
        /// The entity is added to the current document before Update is called, the same Update the
        /// handleCheck methods make after changing colour.
        /// </summary>
        public static void addObject(Pelvira.DatabaseServices.McDbEntity entity)
        {
            entity.AddToCurrentDocument();
            entity.Update();
        }

        /// <summary>
        /// Takes a caught exception and replaces any earlier failure message with the full
        /// exception text, so testCheck then reports the exception rather than a count mismatch.
        /// </summary>
        public void falseTestRun(Exception e)
        {
            testRun = false;
            testString = "Exception " + e.ToString();
            McContext.ShowNotification(testString);
        }
    }
}
