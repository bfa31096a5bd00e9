/*
 * Holds the shared state of one table-driven test run: the parameter rows, the answer list, the
 * pass or fail flag and the last error text. The constructor initialises Test, loads the rows for
 * the given column names and empties one result column. The caller then calls showRow for each row
 * and runs its command. Then it calls a handleCheck* method, which colours the new objects and
 * appends their handles to the row's cell, or falseTestRun on an exception. At the end the caller
 * calls testCheck. Failure is sticky, because testRun only ever changes from true to false, and
 * testString keeps only the most recent failure message.
 */
using System;
using System.Collections.Generic;
using TestTool;
using PelviraApp = Pelvira.AplicationServices.McContext;
using Pelvira.Geometry;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.Symbols.Tables;

namespace SymbolsTests
{
    /// <summary>
    /// Содержит общие методы для тестов
    /// </summary>

    [ContainsCommandsAttribute()]
    class Common : IExtensionApplication
    {
		#region Поля
        /// <summary>
        ///Строки значения таблицы 
        /// </summary>
        List<Param> list;
        /// <summary>
        /// Данные для проверки, тестового сравнения
        /// </summary>
        List<string> dataList;
        /// <summary>
        /// Имя теста
        /// </summary>
        string testName;
        /// <summary>
        /// Текущий статус вызова команд, считывания, чтения
        /// </summary>
        bool localStatus;
        /// <summary>
        /// Результат теста
        /// </summary>
        bool testRun;
        /// <summary>
        /// Информация результата теста
        /// </summary>
        string testString;
        /// <summary>
        /// Номер строки для выполнения теста
        /// </summary>
        int rowNumber;
        /// <summary>Колонки таблицы: созданные объекты и образец</summary>
        public const string OBJOUT = "Объекты", OBJSAMPLE = "Образец";
		#endregion
	
        #region Свойства
        /// <summary>
        /// Only shows a startup notification. Terminate does nothing.
        /// </summary>
        public void Initialize()
        {
            PelviraApp.ShowNotification("\r\nSYMBOLSTESTS INITIALIZED\r\n");
        }

        public void Terminate()
        {
        }

        public String TestName
        {
            get { return testName; }
            set { testName = value; }
        }

        /// <summary>
        /// The getter returns the same list instance, so callers that clear or fill it change this
        /// object's state.
        /// </summary>
        public List<string> DataList
        {
            get { return dataList; }
            set { dataList = value; }
        }

        /// <summary>
        /// Table rows returned by Test.getParams. clearHandles and callers iterate over these.
        /// </summary>
        public List<Param> List
        {
            get { return list; }
            set { list = value; }
        }

        public Boolean LocalStatus
        {
            get { return localStatus; }
            set { localStatus = value; }
        }
		#endregion

        #region Методы
        /// <summary>
        /// Конструктор
        /// </summary>
        public Common(string objectStr, string[] parameters, string testName)
        {
            // Test.Initialize runs before the rows are read. clearHandles must run after List is
            // assigned, because it iterates over List.
            Test.Initialize();
            // The column names are joined into one ';'-separated string for Test.getParams.
            List = Test.getParams(paramToString(parameters));
            DataList = new List<string>();
            testString = "";
            // The test starts as passed. handleCheck* failures and falseTestRun set this to false,
            // and nothing sets it back.
            testRun = true;
            // Starts at zero so that the first showRow displays "Строка 1".
            rowNumber = 0;
            // Read once from the platform's boolean parameter store, and exposed through
            // LocalStatus.
            localStatus = Pelvira.AplicationServices.McParamManager.GetBoolParam(1054); // выставление глобального статуса
            this.testName = testName;
            // Empties the result column of every row, so that handles appended later in this run
            // are not mixed with earlier ones.
            clearHandles(objectStr);
        }
		
        public string paramToString(string[] parameters)
        {
            // Joins with ';' and adds no trailing separator, e.g. {"A","B","C"} gives "A;B;C". An
            // empty array gives "".
            string st = "";
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i == parameters.Length - 1)
                {
                    st += parameters[i];
                }
                else
                {
                    st += parameters[i] + ";";
                }
            }
            return st;
        }

        /// <summary>
        /// Отображения строки
        /// </summary>
        public void showRow()
        {
            // Incremented before display, so the number counts calls to showRow starting at 1 and
            // is not read from the table row.
            rowNumber++;
            PelviraApp.ShowNotification("Строка " + rowNumber.ToString());
        }
		
        /// <summary>
        /// Отображения данных выполнения команд
        /// </summary>
        public void showDatalist(List<string> dataList)
        {
            // Prints each entry with its index, e.g. "0: c 1.5,2,0{ENTER}".
            for (int dataListRow = 0; dataListRow < dataList.Count; dataListRow++)
            {
                PelviraApp.ShowNotification(dataListRow.ToString() + ": " + dataList[dataListRow]);
            }
        }

        /// <summary>
        /// Создание точки из данных
        /// </summary>
        public static Point3d setPoint(string[] pointArray)
        {
            // Uses the first three elements and ignores the rest. Fewer than three throws, and
            // Double.Parse follows the current culture's decimal separator.
            return new Point3d(Double.Parse(pointArray[0]), Double.Parse(pointArray[1]), Double.Parse(pointArray[2]));
        }

        /// <summary>
        /// Добавление в таблицу результата теста для штриховок
        /// </summary>
        public void handleCheckFill(string objectFillStr, string objectDiamStr, Param param, List<McObjectId> idsBefore)
        {
            // The ids returned by Test.GetIds for idsBefore are used as the command's new objects,
            // and their count appears in the failure message.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            // The test fails only when the list is empty. If there are objects but none of them
            // has a matching type, nothing is written and the test still passes.
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    // Objects are matched by the name of their runtime type, so a subclass with a
                    // different name does not match.
                    if (idsAfter[i].GetObject().GetType().Name == "McHoleFill")
                    {
                        McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                        // New objects are recoloured with Test.trueColor, and Update commits the
                        // change.
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long hanlde = 0;
                        McObjectId outherDbId = McObjectId.Null;
                        // ToHandle writes the object's handle into hanlde. Only the handle is used
                        // afterwards.
                        ent.ID.ToHandle(ref hanlde, ref outherDbId);
                        McTable table = param.Table.GetObject() as McTable;
                        // Appends the handle in hex with a trailing ';', e.g. handle 255 gives
                        // "0xFF;". Two objects give "0xFF;0x100;".
                        table[param.Row, param.Column[objectFillStr]].Value += "0x" + hanlde.ToString("X") + ";";
                        PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                    // This is an independent check, so the same list can fill both the fill column
                    // and the dimension column.
                    if (idsAfter[i].GetObject().GetType().Name == "McDiametralDimension")
                    {
                        McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long hanlde = 0;
                        McObjectId outherDbId = McObjectId.Null;
                        ent.ID.ToHandle(ref hanlde, ref outherDbId);
                        McTable table = param.Table.GetObject() as McTable;
                        table[param.Row, param.Column[objectDiamStr]].Value += "0x" + hanlde.ToString("X") + ";";
                    }
                }
            }
            else
            {
                // Marks the test failed with the message "Создано объектов: 0".
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ 0\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста для базовой системы
        /// </summary>
        public void handleCheckDatum(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Same flow as handleCheckFill, but only McDatumIdentifier objects are recorded, all
            // in one column.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    if (idsAfter[i].GetObject().GetType().Name == "McDatumIdentifier")
                    {
                        McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long hanlde = 0;
                        McObjectId outherDbId = McObjectId.Null;
                        ent.ID.ToHandle(ref hanlde, ref outherDbId);
                        McTable table = param.Table.GetObject() as McTable;
                        table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                        PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ 0\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста для конического отверстия
        /// </summary>
        public void handleCheckCone(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Same flow, but only McConeAngle objects are recorded.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    if (idsAfter[i].GetObject().GetType().Name == "McConeAngle")
                    {
                        McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long hanlde = 0;
                        McObjectId outherDbId = McObjectId.Null;
                        ent.ID.ToHandle(ref hanlde, ref outherDbId);
                        McTable table = param.Table.GetObject() as McTable;
                        table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                        PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ 0\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста для локальной системы
        /// </summary>
        public void handleCheckCoordSystem(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Same flow, but only McCoordSystem objects are recorded.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            if (idsAfter.Count > 0)
            {
                for (int i = 0; i < idsAfter.Count; i++)
                {
                    if (idsAfter[i].GetObject().GetType().Name == "McCoordSystem")
                    {
                        McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                        ent.Color = Test.trueColor;
                        ent.Update();
                        long hanlde = 0;
                        McObjectId outherDbId = McObjectId.Null;
                        ent.ID.ToHandle(ref hanlde, ref outherDbId);
                        McTable table = param.Table.GetObject() as McTable;
                        table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                        PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                    }
                }
            }
            else
            {
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ 0\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста для оболочек
        /// </summary>
        public void handleCheckFull(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            // Records every new object whatever its type, and never marks a failure, so an empty
            // result leaves the test state unchanged.
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            for (int i = 0; i < idsAfter.Count; i++)
            {
                // Every id is read as McDbEntity before it is recoloured.
                McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long hanlde = 0;
                McObjectId outherDbId = McObjectId.Null;
                ent.ID.ToHandle(ref hanlde, ref outherDbId);
                McTable table = param.Table.GetObject() as McTable;
                table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста для структур и групп
        /// </summary>
        public void handleCheck(string objectStr, Param param, List<McObjectId> idsBefore, int count)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            // The number of new objects must equal count exactly. If it does, all of them are
            // recorded in one column.
            if (idsAfter.Count == count)
            {
                for (int i = 0; i < count; i++)
                {
                    McDbEntity ent = idsAfter[i].GetObjectOfType<McDbEntity>();
                    ent.Color = Test.trueColor;
                    ent.Update();
                    long hanlde = 0;
                    McObjectId outherDbId = McObjectId.Null;
                    ent.ID.ToHandle(ref hanlde, ref outherDbId);
                    McTable table = param.Table.GetObject() as McTable;
                    table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                    PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                }
                PelviraApp.ShowNotification("\nСОЗДАЛ " + count.ToString() + "\n");
            }
            else
            {
                // On a count mismatch the actual count is stored as the failure text and shown.
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification(testString);
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста 1 объект
        /// </summary>
        public void handleCheck1(string objectStr, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            // Passes only when exactly one new object appears.
            if (idsAfter.Count == 1)
            {
                McDbEntity ent = idsAfter[0].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long hanlde = 0;
                McObjectId outherDbId = McObjectId.Null;
                ent.ID.ToHandle(ref hanlde, ref outherDbId);
                McTable table = param.Table.GetObject() as McTable;
                // Assigns the value instead of appending it, and adds no trailing ';', e.g.
                // "0xFF". Any earlier value in the cell is replaced.
                table[param.Row, param.Column[objectStr]].Value = "0x" + hanlde.ToString("X");
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста 2 объекта
        /// </summary>
        public void handleCheck2(string objectStr, string objectStr2, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            // Passes only when exactly two new objects appear.
            if (idsAfter.Count == 2)
            {
                // The order is reversed: idsAfter[1] goes to objectStr and idsAfter[0] goes to
                // objectStr2.
                McDbEntity ent = idsAfter[1].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long hanlde = 0;
                McObjectId outherDbId = McObjectId.Null;
                ent.ID.ToHandle(ref hanlde, ref outherDbId);
                McTable table = param.Table.GetObject() as McTable;
                table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                McDbEntity ent2 = idsAfter[0].GetObjectOfType<McDbEntity>();
                ent2.Color = Test.trueColor;
                ent2.Update();
                hanlde = 0;
                outherDbId = McObjectId.Null;
                ent2.ID.ToHandle(ref hanlde, ref outherDbId);
                table = param.Table.GetObject() as McTable;
                table[param.Row, param.Column[objectStr2]].Value += "0x" + hanlde.ToString("X") + ";";
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
            #endregion
        }

        /// <summary>
        /// Добавление в таблицу результата теста 3 объекта
        /// </summary>
        public void handleCheck3(string objectStr, string objectStr2, string objectStr3, Param param, List<McObjectId> idsBefore)
        {
            List<McObjectId> idsAfter = Test.GetIds(idsBefore);
            #region Добавление в таблицу результата
            // Needs exactly three objects. idsAfter[2], [1] and [0] go to objectStr, objectStr2
            // and objectStr3 in that order.
            if (idsAfter.Count == 3)
            {
                McDbEntity ent = idsAfter[2].GetObjectOfType<McDbEntity>();
                ent.Color = Test.trueColor;
                ent.Update();
                long hanlde = 0;
                McObjectId outherDbId = McObjectId.Null;
                ent.ID.ToHandle(ref hanlde, ref outherDbId);
                McTable table = param.Table.GetObject() as McTable;
                table[param.Row, param.Column[objectStr]].Value += "0x" + hanlde.ToString("X") + ";";
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                McDbEntity ent2 = idsAfter[1].GetObjectOfType<McDbEntity>();
                ent2.Color = Test.trueColor;
                ent2.Update();
                hanlde = 0;
                outherDbId = McObjectId.Null;
                ent2.ID.ToHandle(ref hanlde, ref outherDbId);
                table = param.Table.GetObject() as McTable;
                table[param.Row, param.Column[objectStr2]].Value += "0x" + hanlde.ToString("X") + ";";
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
                McDbEntity ent3 = idsAfter[0].GetObjectOfType<McDbEntity>();
                ent3.Color = Test.trueColor;
                ent3.Update();
                hanlde = 0;
                outherDbId = McObjectId.Null;
                ent3.ID.ToHandle(ref hanlde, ref outherDbId);
                table = param.Table.GetObject() as McTable;
                table[param.Row, param.Column[objectStr3]].Value += "0x" + hanlde.ToString("X") + ";";
                PelviraApp.ShowNotification("\nСОЗДАЛ 1\n");
            }
            else
            {
                testString = "Создано объектов: " + idsAfter.Count.ToString();
                testRun = false;
                PelviraApp.ShowNotification("\nСОЗДАЛ НЕСКОЛЬКО\n");
            }
            #endregion
        }

        /// <summary>
        /// Очистка ячеек для будущих объектов
        /// </summary>
        public void clearHandles(string objectStr)
        {
            // An empty column name skips the clearing, so existing cell values are kept.
            if (objectStr.Length > 0)
            {
                #region Очистка таблицы
                foreach (Param item in List)
                {
    		        McTable table = item.Table.GetObject() as McTable;
                    // Reset to "" because the handleCheck* methods append with +=.
                    table[item.Row, item.Column[objectStr]].Value = "";
                }
                #endregion
            }
        }

        /// <summary>
        /// Получение значения из строки или значения по умолчанию
        /// </summary>
        public static int setValue(int defaultValue, string oldValue)
        {
            int newValue;
            // An empty string or a value of zero or less gives the default. For example,
            // setValue(3, "0") is 3 and setValue(3, "7") is 7.
            if (oldValue == "")
            {
                newValue = defaultValue;
            }
            else
            {
                // A non-numeric string makes int.Parse throw a FormatException, which is passed up
                // to the caller.
                newValue = int.Parse(oldValue);
                if (newValue <= 0)
                {
                    newValue = defaultValue;
                };
            }
            return newValue;
        }

        /// <summary>
        /// Результат выполнения теста
        /// </summary>
        public void testCheck()
        {
            // Reports a single result for the whole run. The error text is the last message
            // stored, not a list of every failed row.
            if (!testRun)
            {
                Test.testError(testString);
                PelviraApp.ShowNotification(testString);
            }
            else
            {
                Test.testSuccess("Success");
            }
        }

        /// <summary>
        /// Добавление в базу
        /// </summary>
        /// <param name="entity"></param>
        public static void addObject(McDbEntity entity)
        {
            ((McDbObject)entity).AddToCurrentDocument();
            ((McDbObject)entity).Update();
        }

        /// <summary>
        /// Отобразить фатальную ошибку
        /// </summary>
        public void falseTestRun(Exception e)
        {
            // Marks the run failed and replaces testString with the full exception text, including
            // its stack trace.
            testRun = false;
            testString = "Exception " + e.ToString();
            PelviraApp.ShowNotification(testString);
        }
        #endregion
    }
}
